// Stand-in for Unity's scene and prefab files: the car repair level and its popups.
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		static void RegisterCarRepair()
		{
			Engine.RegisterScene("Level_CarRepair", CarRepairScene);
			Engine.RegisterPrefab("ChangeTyrePopup", ChangeTyrePopupPrefab);
			Engine.RegisterPrefab("RepairLightPopup", RepairLightPopupPrefab);
			Engine.RegisterPrefab("CarWirePopup", CarWirePopupPrefab);
		}

		// A collider (world units in the level, UI units in a popup) with marker children at the given offsets.
		static BoxCollider2D Box(string name, Transform parent, float x, float y, float size, params float[] points)
		{
			var box = Go<BoxCollider2D>(name, parent, x, y).With(b => b.size = new Vector2(size, size));
			for (int i = 0; i < points.Length; i += 2)
				Go("p" + (i / 2 + 1), box.transform, points[i], points[i + 1]);
			return box;
		}

		static Image Hint(string name, Transform parent, float x, float y) => Hidden(Ui<Image>(name, parent, x, y, 60, 60).With(i => i.raycastTarget = false));

		static void CarRepairScene()
		{
			var page = Go<CarRepairManager>("Level_CarRepair");
			page.preloadFolders = new[] { "Level_CarRepair" };
			page.m_animMat = new Material("CarRepairAnimation");
			Particles(page);

			var story = page.storyController = Go<CarRepairStoryController>("Story");
			story.m_Bg = Go<SpriteRenderer>("Bg", story.transform);
			story.m_Cotainer = Go("Container", story.transform).transform;
			story.carAnim = Go<SkeletonAnimation>("CarAnim", story.m_Cotainer);
			story.carAnim.transform.localScale = Vector3.zero;
			story.m_Car = Go<SpriteRenderer>("Car", story.carAnim.transform);
			story.m_OriginalCar = Go<SpriteRenderer>("OriginalCar", story.carAnim.transform).transform;

			var view = page.viewController = Go<CarRepairViewController>("CarView");
			view.preloadFolders = new[] { "Level_CarRepair/car" };
			view.m_Bg = Go<SpriteRenderer>("Bg", view.transform);
			var car = view.m_Cotainer = Go("Container", view.transform).transform;
			view.carBody = Go<SpriteRenderer>("CarBody", car, 0.5f, 0);
			view.carBody.transform.localEulerAngles = new Vector3(0, 0, 3);
			view.colourCar = Go<SpriteRenderer>("ColourCar", car, 0.5f, 0);
			view.carcover = Go<SpriteRenderer>("CarCover", car, -1.3f, 0.5f);
			var hood = view.carcover.gameObject.AddComponent<BoxCollider2D>().With(b => b.size = new Vector2(1.2f, 0.8f));
			Go<ParticleSystem>("Smoke", hood.transform).Play();
			view.cardirty = Go<RenderTexturePainter>("Dirty", car, 0.5f, 0);
			view.cardirty.transform.localScale = new Vector3(8, 5, 1);
			view.cardirty.brushRadius = 0.5f;
			view.carLight = Go<SpriteRenderer>("CarLight", car, 2.6f, 0.2f).transform;
			var light = view.carLight.gameObject.AddComponent<BoxCollider2D>().With(b => b.size = new Vector2(0.6f, 0.6f));
			var tyre = Box("TyreOld", car, 1.9f, -1.1f, 0.8f, -0.3f, 0.3f, 0.3f, 0.3f, 0.3f, -0.3f, -0.3f, -0.3f);
			view.carRightTyreOld = tyre.gameObject.AddComponent<SpriteRenderer>();
			view.carRightTyreNew = Hidden(Go<SpriteRenderer>("TyreNew", car, 1.9f, -1.1f).With(s => s.enabled = false));
			var stains = new Collider2D[] { Box("Stain1", car, -0.6f, -0.7f, 0.6f, -0.2f, 0, 0.2f, 0), Box("Stain2", car, 0.6f, 0.6f, 0.6f, -0.2f, 0, 0.2f, 0), Box("Stain3", car, 1.1f, -0.5f, 0.6f, -0.2f, 0, 0.2f, 0) };
			view.bgm = Resources.Load<AudioClip>("Level_CarRepair/bgm");
			view.replaceParticle = Go<ParticleSystem>("ReplaceParticle", car);
			view.gameObject.SetActive(false);

			var canvas = Canvas("Canvas", 0);
			var ui = page.uiController = canvas.gameObject.AddComponent<CarRepairUIController>();
			// Holders standing in for the left, right and top anchors of the screen.
			var left = Ui("Left", canvas, -Screen.width / 2, 0, 0, 0);
			var right = Ui("Right", canvas, Screen.width / 2, 0, 0, 0);
			var top = Ui("Top", canvas, 0, Screen.height / 2, 0, 0);
			ui.btnHome = Ui<Image>("BtnHome", top, -480, 100, 100, 100).rectTransform;
			ui.btnStore = Ui<Image>("BtnStore", top, 480, 100, 100, 100).rectTransform;
			ui.btnMoregame = Ui<Image>("BtnMoregame", top, 480, 100, 100, 100).rectTransform;
			ui.btnProgress = Button<Image>("BtnProgress", right, 100, 0, 100, 100, () => ui.ShowChecklistPopup(ui.btnProgress)).rectTransform;

			ui.firstBar = Ui("FirstBar", left, -90, -20, 130, 580);
			Ui<Image>("Bg", ui.firstBar, 0, 0, 130, 580);
			Tool<ScribbleCleanTool>("Dirt", ui.firstBar, 0, 220, 100).With(t => t.painterCanvas = new[] { view.cardirty }).onComplete.AddListener(view.OnDirtyComplete);
			Trigger("Tyre", ui.firstBar, 0, 110, 100, ui.ShowTyrePopup, true, tyre);
			Trigger("Light", ui.firstBar, 0, 0, 100, ui.ShowLightPopup, true, light);
			Trigger("Wire", ui.firstBar, 0, -110, 100, ui.ShowWirePopup, true, hood);
			Trigger("Stain", ui.firstBar, 0, -220, 100, view.OnHoverStain, true, stains);

			ui.secondBar = Ui("SecondBar", left, -120, 0, 150, 680);
			Ui<Image>("Bg", ui.secondBar, 0, 0, 150, 680);
			Ui("Content", Ui("Viewport", Ui("ScrollBar", ui.secondBar, 0, 0, 150, 680), 0, 0, 150, 680), 0, 0, 120, 600);
			ui.repairColorIcons = Ui("ColourIcons", canvas, 0, 0, 120, 600);
			for (int i = 1; i <= 4; i++)
			{
				var icon = Ui<Image>("Colour_" + i, ui.repairColorIcons, 0, 345 - 120 * i, 100, 100).gameObject.AddComponent<ToolIconButton>();
				icon.onClick.AddListener(view.ChangeColourCar);
				if (i > 2)
				{
					icon.iapShopType = IapPopUp.IapShopType.All_Content;
					Ui<Image>("Lock", icon.transform, 30, -30, 40, 40).raycastTarget = false;
				}
			}
			Button<Image>("Finish", ui.repairColorIcons, 0, -245, 110, 70, ui.OnClickFinish);

			story.btnSkip = Button<Image>("BtnSkip", canvas, 480, -320, 140, 70, story.OnClickSkip).transform;
			story.btnSkip.localScale = Vector3.zero;
			story.talkUIController = Hidden(Ui<TalkUIController>("Talk", canvas, 0, 0, 0, 0));
			ui.m_WhiteMask = Hidden(FullScreen("WhiteMask", canvas, Color.white).With(i => i.raycastTarget = false));
			page.mask = Hidden(FullScreen("Mask", canvas, Color.white));
		}

		static GameObject ChangeTyrePopupPrefab()
		{
			var popup = Popup<ChangeTyrePopupController>("ChangeTyrePopup", 20, 900, 600);
			popup.preloadFolders = new[] { "Level_CarRepair/tyre" };
			var c = popup.container;
			popup.part1 = c.Find("Bg").GetComponent<Image>();
			popup.part2 = Ui<Image>("CarBody", c, 0, -20, 600, 300);
			popup.carBody = popup.part2.rectTransform;
			var screws = new float[] { 0, 0, -30, 30, 30, 30, 30, -30, -30, -30 };
			popup.part3 = Ui<Image>("TyreOld", popup.carBody, 67, 20, 160, 160);
			popup.tyreOld = popup.part3.rectTransform;
			var oldHub = Box("Hub", popup.tyreOld, 0, 0, 100, screws);
			var wheel = Box("Wheel", popup.carBody, 67, 20, 120);
			popup.jackIn = Ui<Image>("JackIn", c, -561, -39, 120, 60).rectTransform;
			popup.jackOut = Ui<Image>("JackOut", c, -537, -111, 160, 60).rectTransform;
			var handle = Ui<Image>("Handle", popup.jackOut, -60, 20, 100, 20);
			var btn = Button<Image>("btn", popup.jackOut, 0, 0, 80, 80, () => popup.JackMouseDown(handle.transform)).With(b => b.raycastTarget = false);
			Hint("Hint", btn.transform, 0, 50);

			var screw = Trigger("ScrewTool", c, 385, -352, 100, popup.OnScrewHoverTyre, false, oldHub);
			screw.drager.enabled = false;
			popup.screwTool = Hidden(screw).drager.dragTarget;
			var tyreNew = Trigger("TyreNew", c, 700, -126, 160, popup.OnNewTyreHover, false, wheel);
			popup.part4 = tyreNew.GetComponent<Image>();
			popup.tyreNew = popup.part4.rectTransform;
			Box("Hub", popup.tyreNew, 0, 0, 100, screws);
			popup.handTip = Hint("HandTip", c, 0, 0).rectTransform;
			return popup.gameObject;
		}

		static GameObject RepairLightPopupPrefab()
		{
			var popup = Popup<RepairLightPopupController>("RepairLightPopup", 20, 900, 600);
			popup.preloadFolders = new[] { "Level_CarRepair/lightpopup" };
			var c = popup.container;
			popup.bg = c.Find("Bg").GetComponent<Image>();
			popup.bg2 = Ui<Image>("Bg2", c, 0, 0, 900, 600);
			popup.part1 = Ui<Image>("Bulb", c, -150, 100, 200, 200);
			var socket = Box("Socket", c, -150, 100, 120);
			var broken = Trigger("Broken", c, -150, 100, 120, popup.OnBrokenHover, false, socket);
			popup.broken = broken.GetComponent<Image>();
			popup.brokenTip = Hint("BrokenTip", c, 0, 0);
			var slot = Box("Step2Slot", c, 150, -60, 120);
			var step2 = Trigger("Step2", c, 150, -60, 120, popup.OnStep2Hover, false, slot);
			step2.drager.enabled = false;
			step2.GetComponent<Image>().raycastTarget = false;
			popup.step2 = step2.drager.dragTarget;
			popup.step2up = Ui("Step2Up", c, 150, 40, 10, 10);
			popup.step2Tip = Hint("Step2Tip", c, 150, -60);
			popup.animDisables = new Graphic[] { popup.broken };

			(Graphic wire, GameObject wireTip, Graphic button, GameObject buttonTip) Side(string side, float x, UnityAction<RectTransform> onWire, UnityAction<RectTransform> onButton)
			{
				Image wire = null, button = null;
				wire = Button<Image>(side + "Wire", c, x, -200, 120, 40, () => onWire(wire.rectTransform)).With(w => w.raycastTarget = false);
				button = Button<Image>(side + "WireBtn", c, x + 100, -260, 80, 60, () => onButton(button.rectTransform)).With(b => b.raycastTarget = false);
				Go<ParticleSystem>("Spark", button.transform);
				return (wire, Hint(side + "WireTip", c, x, -150).gameObject, button, Hint(side + "WireBtnTip", c, x + 100, -210).gameObject);
			}
			(popup.leftWire, popup.leftWireTip, popup.leftWireBtn, popup.leftWireBtnTip) = Side("Left", -300, popup.OnClickLeftWire, popup.OnClickLeftWireBtn);
			(popup.rightWire, popup.rightWireTip, popup.rightWireBtn, popup.rightWireBtnTip) = Side("Right", 50, popup.OnClickRightWire, popup.OnClickRightWireBtn);
			popup.lighting = Ui<Image>("Lighting", c, -150, 100, 300, 300).With(i => { i.raycastTarget = false; i.color = new Color(1, 1, 1, 0); });
			return popup.gameObject;
		}

		static GameObject CarWirePopupPrefab()
		{
			var popup = Popup<CarWirePopupController>("CarWirePopup", 20, 900, 600);
			var wires = Ui("Wires", popup.container, 0, 0, 900, 600);
			popup.lines = new Image[6];
			for (int i = 1; i <= 6; i++)
			{
				float y = 250 - 80 * i;
				popup.lines[i - 1] = Ui<Image>(i + "_1", wires, 0, y, 600, 20).With(l => l.enabled = false);
				var tool = Trigger(i.ToString(), wires, -320, y, 70, popup.OnWireHoverHole, true, Box("Hole" + i, wires, 320, 250 - 80 * (7 - i), 70));
				tool.drager.onEndDrag.AddListener(d => popup.OnToolBack(d.transform as RectTransform));
			}
			popup.handTip = Hint("HandTip", popup.container, -320, 170).rectTransform;
			return popup.gameObject;
		}
	}
}
