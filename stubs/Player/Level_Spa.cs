// Stand-in for Unity's scene and prefab files: the spa level.
using System;
using MILELOR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		static void RegisterSpa()
		{
			Engine.RegisterScene("Level_Spa", SpaScene);
			Engine.RegisterPrefab("SpaEyeDrop", () => Go<SpriteRenderer>("EyeDrop").gameObject);
		}

		static void SpaScene()
		{
			var page = Go<SpaPageManager>("SpaPage");
			page.preloadFolders = new[] { "Level_Makeup", "Level_Spa" };
			Particles(page);

			// The view: Ashley comes in to x 0.95; her face spots are placed in her space, the hair styles under root/body/face.
			var view = page.viewController = Go<SpaPageViewController>("SpaView");
			view.bg = Go<SpriteRenderer>("Bg", view.transform);
			view.m_IdleMat = new Material("AshleyIdle") { mainTexture = new Texture2D(32, 32) { name = "AshleyIdle" } };
			var ashley = view.m_Ashely = Go("Ashley", view.transform, 8, 0).transform;
			var body = Sr("body", Go("root", ashley).transform).With(b => b.material = view.m_IdleMat);
			var face = Sr("face", body.transform, -0.25f, 1.5f).transform;
			var back = Go("backhair1", face).transform;
			Sr("backhair1", back);
			view.m_Hair2Back = Sr("backhair2", back, active: false);
			view.m_Hair3Back = Sr("backhair3", back, active: false);
			var hair = Go("hair", face).transform;
			Sr("hair1", hair);
			var hair2 = Sr("hair2", hair, active: false).transform;
			view.m_Hair2Front1 = Sr("Front1", hair2);
			view.m_Hair2Front2 = Sr("Front2", hair2);
			view.m_Hair2Front3 = Sr("Front3", hair2);
			var hair3 = Sr("hair3", hair, active: false).transform;
			view.m_Hair3Front1 = Sr("Front1", hair3);
			view.m_Hair3Front2 = Sr("Front2", hair3);
			Sr("zafa1", face, 0, 0.8f);

			view.faceDiry = Sr("FaceDirty", ashley, -0.25f, 1.5f);
			var hairDirty = Spot("HairDirty", ashley, -0.25f, 2.4f, 0.8f, 0.4f);
			var bloods = new[] { Spot("BloodL", ashley, -0.4f, 1.95f), Spot("BloodR", ashley, -0.1f, 1.95f) };
			var eyes = new[] { Spot("EyeL", ashley, -0.5f, 1.7f, 0.3f), Spot("EyeR", ashley, 0, 1.7f, 0.3f) };
			foreach (var eye in eyes)
				Sr("EyeRed", eye.transform);
			var tears = new[] { Spot("TearL", ashley, -0.5f, 1.45f), Spot("TearR", ashley, 0, 1.45f) };
			var waters = new[] { Spot("WaterL", ashley, -0.6f, 1.2f), Spot("WaterR", ashley, 0.1f, 1.2f) };
			view.makeupDirty = Painter("Lips", ashley, -0.25f, 1.15f, 80, 30);
			var cream = Painter("CreamFoam", ashley, -0.27f, 0.89f, 120, 60);
			view.waterPrefab = Resources.Load<GameObject>("SpaEyeDrop").transform;

			var rope = view.m_Rope = Go("Rope", view.transform).transform;
			view.m_RopeLineRander = rope.gameObject.AddComponent<LineRenderer>();
			view.m_RopeLineRander.positionCount = 3;
			rope.gameObject.AddComponent<TestLine>().m_PointList = new[]
			{
				Go("Start", rope, -4.6f, -3.7f).transform, Go("Middle", rope, -3.6f, -3.75f).transform, Go("End", rope, -2.6f, -3.6f).transform,
			};

			// The UI: anchors stand in for the edges the bars and buttons are anchored to.
			var canvas = Canvas("Canvas", 0);
			var ui = page.uiController = canvas.gameObject.AddComponent<SpaUIController>();
			var left = Ui("Left", canvas, -Screen.width / 2, 0, 0, 0);
			var top = Ui("Top", canvas, 0, Screen.height / 2, 0, 0);
			var right = Ui("Right", canvas, Screen.width / 2, Screen.height / 2, 0, 0);
			ui.btnHome = Ui<Image>("BtnHome", top, -330, 100, 100, 100).rectTransform;
			ui.btnMoregame = Ui<Image>("BtnMoregame", top, -330, 100, 100, 100).rectTransform;
			ui.btnStore = Ui<Image>("BtnStore", top, -200, 100, 120, 120).rectTransform;
			ui.btnProgress = Button<Image>("BtnProgress", right, 100, -60, 100, 100, () => ui.ShowChecklistPopup(ui.btnProgress)).rectTransform;
			ui.secondBar = Ui("SecondBar", left, -120, 0, 120, Screen.height);
			Ui("Content", Ui("Viewport", Ui("ScrollBar", ui.secondBar, 0, 0, 120, Screen.height), 0, 0, 120, Screen.height), 0, 0, 120, Screen.height);

			var bar = ui.firstBar = Ui("FirstBar", left, -90, 0, 120, Screen.height);
			Ui<Image>("Bg", bar, 0, 0, 120, Screen.height);
			Hover(bar, "Brush", 0, view.OnHoverHair, hairDirty);
			Hover(bar, "Tissue", 1, view.OnHoverTear, tears);
			Hover(bar, "Towel", 2, view.OnHoverWater, waters);
			Hover(bar, "EyeDrops", 3, view.OnHoverEye, eyes);
			Go<ParticleSystem>("Puff", Hover(bar, "Powder", 4, view.OnHoverBlood, bloods).drager.dragTarget);
			var wipe = Tool<ScribbleCleanTool>(bar, "Wipe", 5);
			wipe.painterCanvas = new[] { view.makeupDirty };
			wipe.onComplete.AddListener(view.OnTool4Complete);
			var foam = view.foamTool = Tool<FoamTool>(bar, "Cream", 6);
			foam.painterCanvas = cream;
			foam.onComplete.AddListener(view.OnTool5Complete);
			var clean = Tool<FoamCleanTool>(bar, "Tool6", 6);
			clean.painterCanvas = cream;
			clean.onComplete.AddListener(view.OnTool6Complete);
			clean.gameObject.SetActive(false);
			var shower = Tool(bar, "Shower", 7);
			Go<ParticleSystem>("Water", shower.dragTarget);
			shower.onBeginDrag.AddListener(view.OnTool1StartDrag);
			shower.onDrag.AddListener(view.OnTool1Drag);
			shower.onEndDrag.AddListener(view.OnTool1EndDrag);

			ui.handTip = Ui<Image>("HandTip", canvas, 0, 0, 80, 80).With(i => i.raycastTarget = false).rectTransform;
			ui.handTip.gameObject.SetActive(false);
		}

		static SpriteRenderer Sr(string name, Transform parent, float x = 0, float y = 0, bool active = true)
		{
			var sr = Go<SpriteRenderer>(name, parent, x, y);
			sr.gameObject.SetActive(active);
			return sr;
		}

		// A face spot a tool works on: a sprite with its box collider.
		static SpriteRenderer Spot(string name, Transform parent, float x, float y, float w = 0.2f, float h = 0.2f)
		{
			var sr = Sr(name, parent, x, y);
			sr.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
			return sr;
		}

		// A paint canvas over a sprite of w by h pixels (100 to a world unit), larger than the brush.
		static RenderTexturePainter Painter(string name, Transform parent, float x, float y, int w, int h)
		{
			var sr = Sr(name, parent, x, y);
			sr.sprite = Sprite.Create(new Texture2D(w, h) { name = name }, new Rect(0, 0, w, h), Vector2.one * 0.5f);
			return sr.gameObject.AddComponent<RenderTexturePainter>();
		}

		// A tool slot of the bar: the slot takes the press, its Icon is dragged, the trigger point at the icon's centre.
		static UGUIDrag Tool(Transform bar, string name, int slot)
		{
			var drag = Ui<Image>(name, bar, 0, 300 - slot * 85, 80, 80).gameObject.AddComponent<UGUIDrag>();
			drag.dragTarget = Ui<Image>("Icon", drag.transform, 0, 0, 80, 80).With(i => i.raycastTarget = false).rectTransform;
			drag.triggerPos = Ui("Trigger", drag.dragTarget, 0, 0, 10, 10);
			return drag;
		}

		static T Tool<T>(Transform bar, string name, int slot) where T : BaseTool
		{
			var drag = Tool(bar, name, slot);
			var tool = drag.gameObject.AddComponent<T>();
			tool.drager = drag;
			tool.draggingTip = Ui<Image>("Tip", drag.dragTarget, 0, 0, 100, 100).With(i => i.raycastTarget = false).gameObject;
			return tool;
		}

		static CollisionTriggerTool Hover(Transform bar, string name, int slot, UnityAction<CollisionTriggerTool> onHover, params SpriteRenderer[] targets)
		{
			var tool = Tool<CollisionTriggerTool>(bar, name, slot);
			tool.colliders = Array.ConvertAll(targets, t => (Collider2D)t.GetComponent<BoxCollider2D>());
			tool.onHover.AddListener(onHover);
			return tool;
		}
	}
}
