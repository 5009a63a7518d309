// Stand-in for Unity's scene and prefab files: the makeup level and its popups.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		static void RegisterMakeup()
		{
			Engine.RegisterScene("Level_Makeup", Makeup.Scene);
			Engine.RegisterPrefab("MakeupEyePopup", Makeup.EyePopupPrefab);
			Engine.RegisterPrefab("MakeupMouthPopup", Makeup.MouthPopupPrefab);
			Engine.RegisterPrefab("BagPopup", Makeup.BagPopupPrefab);
		}

		// The makeup builders and their helpers, in a class of their own beside the other levels' files.
		static class Makeup
		{
			public static void Scene()
			{
				var page = Go<MakeupPageManager>("MakeupPage");
				page.preloadFolders = new[] { "Level_Makeup" };
				Particles(page);

				// Bella comes in from the right (ShowBella) to x 0.9: her face is then at (0.75, 1).
				var view = page.gameViewController = Go<MakeupGameViewController>("GameView");
				view.preloadFolders = new[] { "Level_Makeup" };
				view.m_Bg = Go<SpriteRenderer>("Bg", view.transform);
				view.bella = Go<Animator>("Bella", view.transform, 10, 0).transform;
				var face = Go("face", Go("body", Go("root", view.bella).transform).transform, -0.15f, 1).transform;
				var backHair = Go("backhair1", face).transform;
				view.m_BackHair1 = Sr("backhair1", backHair, 0, 0.8f);
				view.m_BackHair2 = Sr("backhair2", backHair, 0, 0.8f, false);
				view.m_BackHair3 = Sr("backhair3", backHair, 0, 0.8f, false);
				var zafa1 = Go("zafa1", face).transform;
				Sr("hair2", zafa1, 0, 1.2f, false);
				Sr("zafa3", zafa1, 0, 1.2f, false);
				var hair = Go("hair", face).transform;
				var front = Go("hair", hair).transform;
				Sr("hairfront_1", front, 0, 1.3f);
				Sr("hairfront_2", front, 0, 1.3f, false);
				Sr("hairfront_3", front, 0, 1.3f, false);
				Sr("zafa2", Go("zafa2", Go("zafa2", hair).transform).transform, 0.6f, 1.2f, false);
				view.m_IdleAnimMat1 = new Material("IdleAnim1");
				view.m_IdleAnimMat2 = new Material("IdleAnim2");
				view.m_IdleAnimMat3 = new Material("IdleAnim3");
				view.m_IdleAnimMat4 = new Material("IdleAnim4");
				view.m_IdleAnimMat5 = new Material("IdleAnim5");
				view.m_IdleAnimMat6 = new Material("IdleAnim6");

				view.leftEyeShadow = Painter("LeftEyeShadow", face, -0.45f, 0.5f, 60, 30);
				view.rightEyeshadow = Painter("RightEyeShadow", face, 0.45f, 0.5f, 60, 30);
				view.leftEyelash = Sr("LeftEyelash", face, -0.45f, 0.55f);
				view.rightEyelash = Sr("RightEyelash", face, 0.45f, 0.55f);
				view.leftSticker = Sr("LeftSticker", face, -0.5f, 0.3f);
				view.rightSticker = Sr("RightSticker", face, 0.5f, 0.3f);
				view.eyeContainer = Go("EyeContainer", face, 0, 0.5f).transform;
				view.eyeContainer.localScale = Vector3.one * 0.15f;
				view.m_BlusherRoot = Go("Blusher", face, 0, -0.3f).transform;
				for (int i = 1; i <= 4; i++)
					Sr("blusher_" + i, view.m_BlusherRoot, 0, 0, false);
				view.lipstickCanvas = Painter("Lipstick", face, 0, -0.46f, 50, 20);
				view.mouthLight = Sr("MouthLight", face, 0, -0.46f);
				view.mouthLight.material = new Material("MouthLight");
				view.mouthSticker = Sr("MouthSticker", face, 0.2f, -0.46f);
				view.mouthContainer = Go("MouthContainer", face, 0, -0.46f).transform;

				var canvas = Canvas("Canvas", 0);
				var ui = page.uiController = canvas.gameObject.AddComponent<MakeupUIController>();
				RectTransform left = Ui("Left", canvas, -568, 0, 0, 0), topLeft = Ui("TopLeft", canvas, -568, 384, 0, 0), topRight = Ui("TopRight", canvas, 568, 384, 0, 0);
				ui.btnHome = Ui<Image>("BtnHome", topLeft, 200, 60, 100, 100).rectTransform;
				ui.btnMoregame = Ui<Image>("BtnMoregame", topLeft, 200, 60, 100, 100).rectTransform;
				ui.btnStore = Ui<Image>("BtnStore", topRight, -60, 60, 100, 100).rectTransform;
				ui.btnProgress = Button<Image>("BtnProgress", topRight, 100, -170, 100, 100, () => ui.ShowChecklistPopup(ui.btnProgress)).rectTransform;

				ui.firstBar = Ui("FirstBar", left, -90, 0, 170, 680);
				Ui<Image>("Bg", ui.firstBar, 0, 0, 170, 680);
				Tool("HairTool", ui.firstBar, 240, Zone("HairZone", face, 0, 1.4f, 2.4f, 0.8f, false), view.OnTool1Hover);
				Tool("EyeshadowTool", ui.firstBar, 120, Zone("EyeZone", face, 0, 0.5f, 1.8f, 0.5f, true), view.OnHoverEyeshadowZone);
				Tool("BlusherTool", ui.firstBar, 0, Zone("CheekZone", face, 0, -0.2f, 1.8f, 0.3f, true), view.OnHoverFaceshadowZone);
				Tool("LipstickTool", ui.firstBar, -120, Zone("MouthZone", face, 0, -0.5f, 0.8f, 0.3f, true), view.OnHoverMouthZone);
				Tool("BagTool", ui.firstBar, -240, Zone("BagZone", view.bella, -1.4f, -2, 1, 1, false), view.OnHoverBagZone);

				ui.secondBar = Ui("SecondBar", left, -120, 0, 170, 680);
				Ui<Image>("Bg", ui.secondBar, 0, 0, 170, 680);
				Ui("Content", Ui("Viewport", Ui("ScrollBar", ui.secondBar, 0, 40, 170, 560), 0, 0, 170, 560), 0, 0, 170, 0);
				Button<Image>("BtnBack", ui.secondBar, 0, -300, 80, 60, () => ui.HideSecondBar());
				ui.blusherIcons = Ui("BlusherIcons", canvas, 0, 0, 150, 500);
				for (int i = 1; i <= 4; i++)
					Icon("blusher_" + i, ui.blusherIcons, 0, 300 - 120 * i, i == 4, view.ChangeBlusher);
			}

			// A tool's target: a box collider, with the four points a tool strokes through when asked.
			static BoxCollider2D Zone(string name, Transform parent, float x, float y, float w, float h, bool points)
			{
				var zone = Go<BoxCollider2D>(name, parent, x, y);
				zone.size = new Vector2(w, h);
				for (int i = 0; points && i < 4; i++)
					Go("P" + (i + 1), zone.transform, (i - 1.5f) * w / 5, 0);
				return zone;
			}

			// A tool in a bar, its dragging tip beside the slot.
			static void Tool(string name, Transform bar, float y, Collider2D zone, UnityAction<CollisionTriggerTool> onHover)
			{
				var tool = Trigger(name, bar, 0, y, 100, onHover, true, zone);
				tool.draggingTip = Ui<Image>("Tip", tool.transform, 60, 0, 40, 40).With(i => i.raycastTarget = false).gameObject;
			}

			static ToolIconButton Icon(string name, Transform parent, float x, float y, bool locked, UnityAction<GameObject> onClick)
			{
				var icon = Ui<Image>(name, parent, x, y, 80, 80).gameObject.AddComponent<ToolIconButton>();
				icon.onClick.AddListener(onClick);
				if (locked)
				{
					icon.iapShopType = IapPopUp.IapShopType.All_Content;
					Ui<Image>("Lock", icon.transform, 25, -25, 30, 30).raycastTarget = false;
				}
				return icon;
			}

			// A row of icons: colour icons hold a "Color" image, the others an "Icon" image with their sprite; the last one is locked.
			static void Icons(Transform parent, string name, int count, float x, float y, UnityAction<GameObject> onClick)
			{
				for (int i = 1; i <= count; i++)
				{
					var inner = Ui<Image>(name == "Color" ? "Color" : "Icon", Icon(name + i, parent, x + 90 * i, y, i == count, onClick).transform, 0, 0, 60, 60);
					inner.raycastTarget = false;
					inner.color = name == "Color" ? new Color(1, 0.3f * i, 0.6f) : Color.white;
					inner.sprite = Art(name + i);
				}
			}

			// The eye and mouth popups' working area, in world units (the Canvas scale undone), with a close button.
			static Transform Area<T>(T popup, string name) where T : BasePopUp
			{
				popup.animDisables = new Graphic[] { Button<Image>("BtnClose", popup.container, 420, 270, 60, 60, popup.Close) };
				var area = Go(name, popup.container, 0, 60).transform;
				area.localScale = Vector3.one * 100;
				return area;
			}

			// Diamonds the player drags onto the eye or the lips, in a "Diamods" group.
			static Transform Diamonds(string name, Transform area)
			{
				var container = Go(name, area).transform;
				var diamods = Go("Diamods", container).transform;
				for (int i = 0; i < 3; i++)
				{
					var diamond = Sr("Diamond" + (i + 1), diamods, 2.4f, 0.8f - 0.8f * i);
					diamond.sprite = Art("Diamond");
					diamond.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.4f;
					diamond.gameObject.AddComponent<SpriteDrag>().dragCheckUGUI = false;
				}
				return container;
			}

			public static GameObject EyePopupPrefab()
			{
				var popup = Popup<MakeupEyePopupController>("MakeupEyePopup", 20, 900, 600);
				var area = Area(popup, "Eye");
				popup.eyeshadowPaint = Painter("Eyeshadow", area, 0, 0.3f, 300, 120);
				popup.eyelash = Sr("Eyelash", area, 0, 0.5f);
				popup.stick = Sr("Sticker", area, 1, -0.2f);
				popup.eyeContainer = Diamonds("EyeContainer", area);
				Icons(popup.container, "Color", 3, -400, -220, popup.ChangeEyeshadowColor);
				Icons(popup.container, "Lash", 2, -90, -220, popup.ChangeEyelash);
				Icons(popup.container, "Sticker", 2, 130, -220, popup.ChangeSticker);
				return popup.gameObject;
			}

			public static GameObject MouthPopupPrefab()
			{
				var popup = Popup<MakeupLisptickPopupController>("MakeupMouthPopup", 20, 900, 600);
				var area = Area(popup, "Mouth");
				popup.lisptickPaint = Painter("Lipstick", area, 0, 0.3f, 300, 120);
				popup.sticker = Sr("Sticker", area, 1, -0.2f);
				popup.mouthContainer = Diamonds("MouthContainer", area);
				Icons(popup.container, "Color", 3, -400, -220, popup.ChangeLipstickColor);
				Icons(popup.container, "Sticker", 2, 0, -220, popup.ChangeSticker);
				return popup.gameObject;
			}

			// Each part in the basket is a tool whose target is the chip of its name in the bag.
			public static GameObject BagPopupPrefab()
			{
				var popup = Popup<BagPopup>("BagPopup", 20, 1000, 640);
				popup.preloadFolders = new[] { "Level_Makeup/BagPopup" };
				popup.m_Bg = popup.container.Find("Bg").GetComponent<Image>();
				popup.m_Basket = Button<Image>("Basket", popup.container, -260, -40, 360, 300, popup.ShakeBasket).transform;
				popup.m_Bag = Button<Image>("Bag", popup.container, 260, -40, 360, 300, popup.ShakeBag).transform;
				popup.m_TargetPoints = Ui("TargetPoints", popup.container, 260, -40, 0, 0);
				popup.m_Parts = Ui("Parts", popup.container, -260, -40, 0, 0);
				string[] parts = { "Lipstick", "Mirror", "Perfume", "Phone" };
				popup.m_Chilps = new Chip[parts.Length];
				for (int i = 0; i < parts.Length; i++)
				{
					float x = -60 + 120 * (i % 2), y = 60 - 120 * (i / 2);
					var chip = Ui<Image>(parts[i], popup.m_TargetPoints, x, y, 80, 80).With(c => c.raycastTarget = false);
					var place = chip.gameObject.AddComponent<BoxCollider2D>();
					place.size = new Vector2(80, 80);
					popup.m_Chilps[i] = new Chip { m_ImageName = "Level_Makeup/BagPopup/" + parts[i] + ".png", m_Chilp = chip };
					var part = Ui<Image>(parts[i], popup.m_Parts, x, y, 80, 80).gameObject;
					var tool = part.AddComponent<CollisionTriggerTool>();
					tool.drager = part.AddComponent<UGUIDrag>();
					tool.colliders = new Collider2D[] { place };
					tool.onHover.AddListener(popup.OnPartHover);
				}
				popup.handTip = Ui<Image>("HandTip", popup.container, -260, -40, 80, 80).With(h => h.raycastTarget = false).rectTransform;
				popup.handTip.gameObject.SetActive(false);
				popup.animDisables = new Graphic[] { Button<Image>("BtnClose", popup.container, 470, 290, 60, 60, popup.ClosePopup) };
				return popup.gameObject;
			}
		}
	}
}
