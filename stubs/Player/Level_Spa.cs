// Stand-in for Unity's scene and prefab files: the spa level.
using MILELOR;
using UnityEngine;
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
			Tipped(Trigger("Brush", bar, 0, 300, 80, view.OnHoverHair, true, hairDirty));
			Tipped(Trigger("Tissue", bar, 0, 215, 80, view.OnHoverTear, true, tears));
			Tipped(Trigger("Towel", bar, 0, 130, 80, view.OnHoverWater, true, waters));
			Tipped(Trigger("EyeDrops", bar, 0, 45, 80, view.OnHoverEye, true, eyes));
			Go<ParticleSystem>("Puff", Tipped(Trigger("Powder", bar, 0, -40, 80, view.OnHoverBlood, true, bloods)).drager.dragTarget);
			var wipe = Tipped(Tool<ScribbleCleanTool>("Wipe", bar, 0, -125, 80));
			wipe.painterCanvas = new[] { view.makeupDirty };
			wipe.onComplete.AddListener(view.OnTool4Complete);
			var foam = view.foamTool = Tipped(Tool<FoamTool>("Cream", bar, 0, -210, 80));
			foam.painterCanvas = cream;
			foam.onComplete.AddListener(view.OnTool5Complete);
			var clean = Tipped(Tool<FoamCleanTool>("Tool6", bar, 0, -210, 80));
			clean.painterCanvas = cream;
			clean.onComplete.AddListener(view.OnTool6Complete);
			clean.gameObject.SetActive(false);
			var shower = Drag("Shower", bar, 0, -295, 80);
			Go<ParticleSystem>("Water", shower.dragTarget);
			shower.onBeginDrag.AddListener(view.OnTool1StartDrag);
			shower.onDrag.AddListener(view.OnTool1Drag);
			shower.onEndDrag.AddListener(view.OnTool1EndDrag);

			ui.handTip = Ui<Image>("HandTip", canvas, 0, 0, 80, 80).With(i => i.raycastTarget = false).rectTransform;
			ui.handTip.gameObject.SetActive(false);

			// A bar tool with the tip it shows while dragged.
			T Tipped<T>(T tool) where T : BaseTool
			{
				tool.draggingTip = Ui<Image>("Tip", tool.drager.dragTarget, 0, 0, 100, 100).With(i => i.raycastTarget = false).gameObject;
				return tool;
			}
		}

		// A face spot a tool works on: a sprite with its box collider.
		static BoxCollider2D Spot(string name, Transform parent, float x, float y, float w = 0.2f, float h = 0.2f) =>
			Sr(name, parent, x, y).gameObject.AddComponent<BoxCollider2D>().With(c => c.size = new Vector2(w, h));
	}
}
