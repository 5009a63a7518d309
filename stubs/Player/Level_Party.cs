// Stand-in for Unity's scene and prefab files: the pool party level and its popups.
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		static void RegisterParty()
		{
			Engine.RegisterScene("Level_Party", PartyScene);
			Engine.RegisterPrefab("PumpPopup", PumpPopupPrefab);
			Engine.RegisterPrefab("MakeDrinkPopup", MakeDrinkPopupPrefab);
			Engine.RegisterPrefab("FloorPaintPopup", FloorPaintPopupPrefab);
		}

		static void PartyScene()
		{
			var manager = Go<PartyDecoaManager>("PartyDecoaManager");
			manager.preloadFolders = new[] { "Level_Party" };
			Particles(manager);
			var music = Resources.Load<AudioClip>("Level_Party/storybg");

			var view = manager.viewController = Go<PartyDecoaViewController>("PartyView");
			var v = view.transform;
			view.bg = Go<SpriteRenderer>("Bg", v);
			view.bgColorSprite = Shiny("BgColor", v, 0, -2.8f);
			view.bgPaintSprite = Go<SpriteRenderer>("BgPaint", v, 0, -2.8f);
			view.m_Rubbish1 = Rubbish(v, 1, -2.5f, -0.5f);
			view.m_Rubbish2 = Rubbish(v, 2, 2.5f, 2.6f);
			view.m_Rubbish3 = Rubbish(v, 3, 4.2f, 0.8f);
			view.m_Decorate1 = Shiny("Image", Go("Decorate1", v).transform).transform.parent;
			view.m_Decorate2 = Shiny("Image", Go("Decorate2", v).transform).transform.parent;
			view.m_Decorate3 = Shiny("Image", Go("Decorate3", v).transform).transform.parent;
			view.m_SwimRing = Target("SwimRing", v, 0.98f, 1.13f, 1.6f, 1);
			Shiny("Image", view.m_SwimRing);
			var desk = Target("Desk", v, 3.5f, -1.5f, 2, 1.2f);
			view.m_DrinkDecorate = Go("Drink", desk, 0, 0.8f).transform;
			for (int i = 1; i <= 3; i++)
				Go<SpriteRenderer>("Color" + i, view.m_DrinkDecorate, 0, 0.2f * i - 0.4f);
			view.m_DrinkDecorate.gameObject.SetActive(false);
			view.m_DeskMesh = Go<SpriteRenderer>("DeskMesh", desk);
			view.m_DeskMesh.gameObject.SetActive(false);
			var floor = Target("Floor", v, 0, -2.8f, 6, 1.4f);
			float[] corners = { -2.5f, 0.5f, 2.5f, 0.5f, 2.5f, -0.5f, -2.5f, -0.5f };
			for (int i = 0; i < 4; i++)
				Go("P" + (i + 1), floor, corners[2 * i], corners[2 * i + 1]);
			view.m_WaterAnimationMat = new Material("WaterAnimation");
			view.m_DrinkColors = new Color32[18];
			for (int i = 0; i < 18; i++)
				view.m_DrinkColors[i] = new Color32((byte)(i / 3 * 50), (byte)(i % 3 * 100), 200, 255);
			view.anim = Go<SkeletonAnimation>("Anim", v);
			view.storyBgMusic = music;

			var canvas = Canvas("Canvas", 0);
			var ui = manager.uiController = canvas.gameObject.AddComponent<PartyDecoaUIController>();
			var left = Ui("Left", canvas, -568, 0, 0, 0);
			ui.firstBar = Ui("FirstBar", left, -90, 0, 120, 600);
			Ui<Image>("Bg", ui.firstBar, 0, 0, 120, 600);
			var rubbishTool = Tool(ui.firstBar, "Tool1", 220, view.OnTool1HoverRubbish, view.m_Rubbish1.Find("Image"), view.m_Rubbish2.Find("Image"), view.m_Rubbish3.Find("Image"));
			rubbishTool.onStartDrag.AddListener(view.OnTool1StartDrag);
			Ui<Image>("Icon", rubbishTool.transform, 0, 0, 90, 90).raycastTarget = false;
			rubbishTool.drager.dragTarget.Find("Icon").gameObject.SetActive(false);
			Tool(ui.firstBar, "Tool2", 110, view.OnTool2Hover, view.m_SwimRing);
			Tool(ui.firstBar, "Tool3", 0, view.OnTool3Hover, desk);
			Tool(ui.firstBar, "Tool4", -110, view.OnTool4Hover, floor);
			Button<Image>("BtnFlower", ui.firstBar, 0, -220, 90, 90, () => ui.ShowSecondBar(ui.flowerIcons));

			ui.secondBar = Ui("SecondBar", left, -120, 0, 120, 760);
			Ui<Image>("Bg", ui.secondBar, 0, 0, 120, 760);
			Ui("Content", Ui("Viewport", Ui("ScrollBar", ui.secondBar, 0, 30, 120, 700), 0, 0, 120, 700), 0, 0, 120, 700);
			Button<Image>("BtnClose", ui.secondBar, 0, -350, 80, 50, () => ui.HideSecondBar());
			ui.flowerIcons = Icons("FlowerIcons", canvas, "Flower_", 1, 9, (icon, i) =>
			{
				var flower = icon.Click(view.ChangeFlower);
				if (i < 7)
					return;
				flower.iapShopType = IapPopUp.IapShopType.All_Content;
				Ui<Image>("Lock", icon.transform, 20, -20, 30, 30);
			}, true);
			ui.lightColorIcons = Ui("LightColorIcons", canvas, 2000, 2000, 0, 0);

			var top = Ui("Top", canvas, 0, 384, 0, 0);
			ui.btnHome = Ui<Image>("BtnHome", top, -380, 60, 100, 100).rectTransform;
			ui.btnMoregame = Ui<Image>("BtnMoregame", top, -270, 60, 100, 100).rectTransform;
			ui.btnStore = Ui<Image>("BtnStore", top, 380, 60, 100, 100).rectTransform;
			ui.btnProgress = Button<Image>("BtnProgress", Ui("Right", canvas, 568, 0, 0, 0), 88, 200, 100, 100, () => ui.ShowChecklistPopup(ui.btnProgress)).rectTransform;
			var skip = Button<Image>("BtnSkip", canvas, 480, -320, 140, 70, view.OnClickSkip).transform;
			skip.localScale = Vector3.zero;
			view.btnSkip = skip;
			ui.m_WhiteMask = FullScreen("WhiteMask", canvas, new Color(1, 1, 1, 0));
			ui.m_WhiteMask.raycastTarget = false;
			ui.m_WhiteMask.gameObject.SetActive(false);
			view.talkController = Ui<TalkUIController>("Talk", canvas, 0, 0, 0, 0);
			view.talkController.gameObject.SetActive(false);

			var story = manager.storyController = Go<PartyDecoaStoryController>("Story");
			story.preloadFolders = new[] { "Level_Party" };
			story.m_Bg = Go<SpriteRenderer>("Bg", story.transform);
			story.m_Bg2 = Go<SpriteRenderer>("Bg2", story.transform);
			story.m_StoryAnimator = Go<Animator>("Drowning", story.transform);
			story.m_EndAnimMat1 = new Material("EndAnim1");
			story.m_StoryBgMusic = music;
			story.btnSkip = skip;
			story.gameObject.SetActive(false);
		}

		// A sprite with the particles its scripts play under it.
		static SpriteRenderer Shiny(string name, Transform parent, float x = 0, float y = 0)
		{
			var sr = Go<SpriteRenderer>(name, parent, x, y);
			sr.gameObject.AddComponent<ParticleSystem>();
			return sr;
		}

		static Transform Rubbish(Transform parent, int index, float x, float y)
		{
			var rubbish = Go<Animation>("Rubbish" + index, parent, x, y).transform;
			Go<SpriteRenderer>("Image", rubbish).gameObject.AddComponent<BoxCollider2D>();
			return rubbish;
		}

		// A world object a tool is dragged onto.
		static Transform Target(string name, Transform parent, float x, float y, float w, float h) =>
			Go<BoxCollider2D>(name, parent, x, y).With(c => c.size = new Vector2(w, h)).transform;

		// A drag tool in a bar: its DragTarget follows the pointer and its trigger point, at the pointer, hovers the targets.
		static CollisionTriggerTool Tool(Transform bar, string name, float y, UnityAction<CollisionTriggerTool> onHover, params Transform[] targets)
		{
			var tool = Ui<Image>(name, bar, 0, y, 100, 100).gameObject.AddComponent<CollisionTriggerTool>();
			var drag = tool.drager = tool.gameObject.AddComponent<UGUIDrag>();
			drag.dragTarget = Ui("DragTarget", tool.transform, 0, 0, 100, 100);
			Ui<Image>("Icon", drag.dragTarget, 0, 0, 90, 90).raycastTarget = false;
			drag.triggerPos = Ui("TriggerPos", drag.dragTarget, 0, 0, 0, 0);
			tool.colliders = Array.ConvertAll(targets, t => t.GetComponent<Collider2D>());
			tool.onHover.AddListener(onHover);
			return tool;
		}

		// A bar of icons named prefix+N (N counted from first), in a row or a column, kept aside until a bar shows it.
		static RectTransform Icons(string name, Transform parent, string prefix, int first, int count, Action<Image, int> each, bool column = false)
		{
			var bar = Ui(name, parent, 2000, 2000, column ? 100 : count * 110, column ? count * 80 : 100);
			for (int i = 0; i < count; i++)
			{
				float offset = (i - (count - 1) / 2f) * (column ? -80 : 110);
				each(Ui<Image>(prefix + (first + i), bar, column ? 0 : offset, column ? offset : 0, 70, 70), first + i);
			}
			return bar;
		}

		static ToolIconButton Click(this Graphic icon, UnityAction<GameObject> onClick)
		{
			var button = icon.gameObject.AddComponent<ToolIconButton>();
			button.onClick.AddListener(onClick);
			return button;
		}

		static GameObject PumpPopupPrefab()
		{
			var popup = Popup<PumpPopup>("PumpPopup", 20);
			popup.ring = Ui<Image>("Ring", popup.container, 150, 20, 240, 240);
			var pump = Button<Image>("Pump", popup.container, -180, 0, 120, 220, popup.OnClickPump);
			popup.pump = pump.rectTransform;
			popup.styleButtons = Ui("Styles", popup.container, 0, -190, 440, 100);
			for (int i = 1; i <= 4; i++)
			{
				int style = i;
				Button<Image>("Style" + i, popup.styleButtons, i * 110 - 275, 0, 100, 100, () => popup.OnClickStyle(style)).sprite = Art("Pump/style" + i);
			}
			popup.animDisables = new Graphic[] { pump };
			return popup.gameObject;
		}

		static GameObject MakeDrinkPopupPrefab()
		{
			var popup = Popup<MakeDrinkPopup>("MakeDrinkPopup", 20, 900, 600);
			var c = popup.container;
			popup.Bg = c.Find("Bg").GetComponent<Image>();
			popup.DrinkBg = new Image[3];
			for (int i = 0; i < 3; i++)
				popup.DrinkBg[i] = Ui<Image>("External" + (i + 1), c, i * 150 - 300, 150, 120, 160);
			popup.Cup = Ui("Cup", c, 250, 40, 160, 240);
			popup.WaterSprite = new Image[3];
			for (int i = 0; i < 3; i++)
				popup.WaterSprite[i] = Ui<Image>("Water" + (i + 1), popup.Cup, 0, i * 70 - 80, 140, 70).With(w => w.fillAmount = 0);
			Ui<Image>("Straw", popup.Cup, 80, 200, 20, 200).gameObject.SetActive(false);
			popup.DropWaterAnimNode = Ui<Image>("DropWater", c, 250, 220, 30, 120).transform;
			popup.DropWaterAnimNode.gameObject.SetActive(false);
			popup.Tips = Ui<Image>("Tips", c, -260, -100, 60, 60).gameObject;
			popup.Tips.SetActive(false);
			popup.Sounds = new[] { "Common/nice", "Common/great", "Common/perfect" };

			// The carousel: the item at x = ItemWidth + ItemSpace in its Content is the one poured.
			var loop = popup.loopView = Ui<LoopView>("LoopView", c, -390, -200, 0, 0);
			loop.Content = Ui("Content", loop.transform, 0, 0, 0, 0);
			loop.ItemWidth = 130;
			loop.Tips = popup.Tips;
			loop.DragSound = "UI/RopeSwing";
			popup.m_IconButtonList = new List<ToolIconButton>();
			for (int i = 0; i < 6; i++)
				popup.m_IconButtonList.Add(Ui<Image>("Water_" + (i + 1), loop.Content, i * 130, 0, 110, 110).Click(go => popup.OnClickWaterOpen(go.transform)));
			return popup.gameObject;
		}

		static GameObject FloorPaintPopupPrefab()
		{
			var popup = Popup<FloorPaintPopupController>("FloorPaintPopup", 20, 1080, 720);
			var root = popup.transform;
			var c = popup.container;
			popup.gameObject.AddComponent<SpriteLayerInputManager>().layerMask = LayerMask.GetMask("SpriteLayer");
			popup.bg = Ui<Image>("Floor", c, -60, 40, 800, 500).With(i => i.color = new Color32(248, 121, 167, 255));
			popup.m_Mesh = Ui<Image>("Mesh", c, -60, 40, 800, 500);
			popup.m_Mesh.gameObject.SetActive(false);
			popup.paintCanvas = Ui<RenderTexturePainter>("PaintCanvas", c, -60, 40, 800, 500);
			popup.paintCanvas.canvasMat = new Material("FloorPaint");
			popup.paintCanvas.gameObject.layer = LayerMask.NameToLayer("UI");
			popup.paintCanvas.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(800, 500);
			popup.stickerContainer = Go("Stickers", c, -60, 40).transform;
			popup.stickerContainer.localScale = Vector3.one * 100;
			popup.stickerContainer.gameObject.layer = LayerMask.NameToLayer("SpriteLayer");
			popup.maskMat = new Material("StickerMask");
			popup.rect = Go("Rect", c, -60, 40).transform;
			Go("TopLeft", popup.rect, -400, 250);
			Go("BottomRight", popup.rect, 400, -250);
			popup.screenShotCamera = Go<Camera>("ScreenShotCamera", root);
			popup.screenShotCamera.gameObject.SetActive(false);
			popup.secondContent = Ui("Content", Ui("Viewport", Ui("ScrollBar", c, -60, -290, 800, 100), 0, 0, 800, 100), 0, 0, 800, 100);

			Color[] colors = { Color.white, new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0) };
			popup.penIcons = Icons("PenIcons", root, "Item_", 0, 4, (icon, i) =>
			{
				icon.Click(popup.ChangePenColor);
				if (i > 0)
					Ui<Image>("Color", icon.transform, 0, 0, 40, 40).color = colors[i];
			});
			popup.stickerIcons = Icons("StickerIcons", root, "Sticker_", 1, 3, (icon, i) =>
			{
				icon.Click(popup.AddSticker);
				Ui<Image>("Icon", icon.transform, 0, 0, 60, 60).sprite = Art("Sticker" + i);
			});
			popup.bgColorIcons = Icons("BgColorIcons", root, "BgColor_", 1, 3, (icon, i) =>
			{
				var toggle = icon.gameObject.AddComponent<Toggle>();
				Ui<Image>("Color", icon.transform, 0, 0, 50, 50).color = colors[i];
				toggle.graphic = Ui<Image>("Check", icon.transform, 25, 25, 20, 20);
				toggle.onValueChanged.AddListener(on => { if (on) popup.ChangeBgColor(toggle.gameObject); });
			});
			popup.m_DeskMeshIcons = Icons("DeskMeshIcons", root, "Mesh_", 1, 3, (icon, i) => icon.Click(go => popup.ChangeDeskMesh(i)));

			var bars = new[] { popup.penIcons, popup.stickerIcons, popup.bgColorIcons, popup.m_DeskMeshIcons };
			string[] tabs = { "BtnPen", "BtnSticker", "BtnBgColor", "BtnDesk" };
			for (int i = 0; i < 4; i++)
			{
				var bar = bars[i];
				Button<Image>(tabs[i], c, 470, 200 - i * 100, 90, 90, () => popup.ShowSecondBar(bar));
			}
			Button<Image>("BtnClear", c, 470, -200, 90, 90, popup.Clear);
			popup.animDisables = new Graphic[] { Button<Image>("BtnClose", c, 470, 310, 70, 70, popup.Close) };
			return popup.gameObject;
		}
	}
}
