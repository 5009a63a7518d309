// Stand-in for Unity's scene and prefab files: the facial care level and its popups.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		static void RegisterFacialCare()
		{
			Engine.RegisterScene("Level_FacialCare", FacialCareScene);
			Engine.RegisterPrefab("BeanPopup", BeanPopupPrefab);
		}

		// Bella slides in to x 0.95, which puts her face (View/Container/Bella/Face) at world (0.68, 0.89).
		// The first bar's tools sit at world x -4.83, y 2.5 (Tool1, Tool6), 1.5, 0.5, -0.5, -1.5; the plate slides in to world (3.2, 1.5).
		static void FacialCareScene()
		{
			var page = Go<FacialCarePageManager>("FacialCarePage");
			page.preloadFolders = new[] { "Level_FacialCare" };
			Particles(page);

			var canvas = Canvas("Canvas", 0);
			var ui = page.uiController = canvas.gameObject.AddComponent<FacialCareUIController>();
			var plate = Ui<Image>("Plate", Ui("PlateRoot", canvas, 320, 150, 0, 0), 715, 0, 260, 200).With(i => i.raycastTarget = false).gameObject;
			plate.layer = LayerMask.NameToLayer("DropLayer");
			var plateDrop = plate.AddComponent<Plate>();

			var view = page.viewController = Go<FacialCarePageViewController>("View");
			view.m_EyebrowPlate = (RectTransform)plate.transform;
			view.bg = Go<SpriteRenderer>("Bg", view.transform);
			view.m_IdleMat1 = new Material("IdleAnim1");
			view.m_IdleMat2 = new Material("IdleAnim2");
			view.m_IdleMat3 = new Material("IdleAnim3");
			view.m_Container = Go("Container", view.transform).transform;
			view.m_CreamTips = Hidden(Go<Animator>("CreamTips", view.m_Container)).transform;
			view.bella = Go("Bella", view.m_Container, 8, 0).transform;
			Go<Animator>("AnimationRoot", view.bella);
			view.backHair = Go<SpriteRenderer>("BackHair", view.bella);

			var face = Go("Face", view.bella, -0.27f, 0.89f).transform;
			var faceCollider = Box(face.gameObject, 1.2f, 1.4f);
			view.m_BlackFace = Go<SpriteRenderer>("BlackFace", face).transform;
			view.m_WithFace = Hidden(Go<SpriteRenderer>("WithFace", face)).transform;
			view.faceDiry = Go<SpriteRenderer>("FaceDirty", face);
			var foam = Go<RenderTexturePainter>("Foam", face).With(p => p.sourceTexture = new Texture2D(50, 50));
			view.makeupDirty = Go<RenderTexturePainter>("MakeupDirty", face).With(p => p.sourceTexture = new Texture2D(8, 8));
			view.m_Puckers = new[] { Go<SpriteRenderer>("Pucker1", face, -0.2f, -0.35f).transform, Go<SpriteRenderer>("Pucker2", face, 0.2f, -0.35f).transform };
			view.m_TornMaskTips = Hidden(Go<SpriteRenderer>("TornMaskTips", face, 0.8f, 0.3f)).transform;

			var eyebrows = new Eyebrow[3];
			var browsAndPlate = new Collider2D[] { null, null, null, Box(plate, 260, 200) };
			var beans = new Collider2D[3];
			var spots = new Collider2D[3];
			float[] beanXY = { -0.25f, 0.15f, 0.25f, 0.15f, 0, -0.2f }, creamXY = { -0.4f, -0.15f, 0.4f, -0.15f, 0, -0.5f };
			for (int i = 0; i < 3; i++)
			{
				eyebrows[i] = Go<Eyebrow>("Eyebrow" + (i + 1), face, -0.35f + 0.35f * i, 0.61f);
				eyebrows[i].m_Eyebrow = Go<SpriteRenderer>("Hair", eyebrows[i].transform).transform;
				browsAndPlate[i] = Box(eyebrows[i].gameObject, 0.5f, 0.3f);
				beans[i] = Box(Go<SpriteRenderer>("Bean" + (i + 1), face, beanXY[2 * i], beanXY[2 * i + 1]).gameObject, 0.3f, 0.3f);

				var cream = Go<Cream>("Cream" + (i + 1), face, creamXY[2 * i], creamXY[2 * i + 1]);
				cream.gameObject.layer = LayerMask.NameToLayer("SpriteLayer");
				cream.layerMask = LayerMask.GetMask("SpriteLayer");
				Box(cream.gameObject, 0.35f, 0.35f);
				for (int s = 1; s <= 3; s++)
					Go<SpriteRenderer>("Step" + s, cream.transform);
				cream.transform.localScale = Vector3.zero;
				var spot = Go<ColliderLink>("Spot" + (i + 1), face, creamXY[2 * i], creamXY[2 * i + 1]);
				spot.m_LinkObject = Hidden(cream).transform;
				spots[i] = Box(spot.gameObject, 0.35f, 0.35f);
			}

			view.m_MaskeRoot = Go("MaskRoot", face).transform;
			for (int i = 0; i < 3; i++)
			{
				var mask = Go<SpriteRenderer>("mask_" + i, view.m_MaskeRoot).gameObject;
				mask.transform.localPosition = new Vector3(0, -0.01f, -0.045f);
				Box(mask, 1.2f, 1.4f);
				var drag = mask.AddComponent<SpriteDrag>();
				drag.dragRayCastMask = LayerMask.GetMask("DropLayer");
				var tool = mask.AddComponent<SpriteDragTool>();
				tool.m_drag = drag;
				tool.onHover.AddListener(plateDrop.OnMaskHover);
				tool.onDragEnd.AddListener(view.OnMaskDragEnd);
				mask.SetActive(false);
			}

			var left = Ui("Left", canvas, -568, 0, 0, 0);
			ui.firstBar = Ui("FirstBar", left, -90, 0, 140, 640);
			Ui<Image>("Bg", ui.firstBar, 0, 0, 140, 640);
			var foamTool = view.foamTool = Tool<FoamTool>("Tool1", ui.firstBar, 0, 250, 100);
			foamTool.painterCanvas = foam;
			foamTool.onComplete.AddListener(view.OnTool1Complete);
			var tweezers = Trigger("Tool2", ui.firstBar, 0, 150, 100, view.OnTool2Hover, true, browsAndPlate);
			tweezers.onStartDrag.AddListener(view.OnTool2StartDrag);
			tweezers.drager.dragTarget.gameObject.AddComponent<Animator>();
			for (int i = 0; i < 3; i++)
				eyebrows[i].m_UIDragEyebrow = Hidden(Ui<Image>("Eyebrow" + (i + 1), tweezers.drager.dragTarget, 0, 0, 50, 30)).rectTransform;
			Trigger("Tool3", ui.firstBar, 0, 50, 100, view.OnTool3Hover, true, beans);
			Trigger("Tool4", ui.firstBar, 0, -50, 100, view.OnTool4Hover, true, faceCollider);
			Trigger("Tool5", ui.firstBar, 0, -150, 100, view.OnTool5Hover, true, spots).onStartDrag.AddListener(_ => view.OnTool5StartDrag());
			var cleanTool = Hidden(Tool<FoamCleanTool>("Tool6", ui.firstBar, 0, 250, 100));
			cleanTool.painterCanvas = foam;
			cleanTool.onComplete.AddListener(view.OnTool6Complete);

			ui.secondBar = Ui("SecondBar", left, -120, 0, 140, 640);
			Ui("Content", Ui("Viewport", Ui("ScrollBar", ui.secondBar, 0, 0, 140, 640), 0, 0, 140, 640), 0, 0, 140, 640);
			ui.maskIcons = Ui("MaskIcons", canvas, 0, 0, 120, 500);
			for (int i = 0; i < 3; i++)
			{
				int index = i;
				Ui<Image>("Mask" + i, ui.maskIcons, 0, 190 - 110 * i, 100, 100).gameObject.AddComponent<ToolIconButton>().onClick.AddListener(_ => view.ChangeMask(index));
			}
			Button<Image>("BtnConfirm", ui.maskIcons, 0, -190, 100, 80, view.ConfirmUseMask);

			ui.btnHome = Ui<Image>("BtnHome", Ui("TopLeft", canvas, -568, 384, 0, 0), 60, 80, 100, 100).rectTransform;
			ui.btnStore = Ui<Image>("BtnStore", Ui("TopRight", canvas, 568, 384, 0, 0), -60, 80, 100, 100).rectTransform;
			ui.btnMoregame = Ui<Image>("BtnMoregame", ui.btnStore.parent, -60, 80, 100, 100).rectTransform;
			ui.btnProgress = Button<Image>("BtnProgress", Ui("Right", canvas, 568, 0, 0, 0), 100, 0, 100, 100, () => ui.ShowChecklistPopup(ui.btnProgress)).rectTransform;
			ui.handTip = Hidden(Ui<Image>("HandTip", canvas, 0, 0, 80, 80).With(i => i.raycastTarget = false)).rectTransform;

			BoxCollider2D Box(GameObject go, float w, float h) => go.AddComponent<BoxCollider2D>().With(c => c.size = new Vector2(w, h));
		}

		static GameObject BeanPopupPrefab()
		{
			var popup = Popup<BeanPopup>("BeanPopup", 20);
			popup.preloadFolders = new[] { "Level_FacialCare/BeanPopup" };
			popup.m_Bg = popup.container.Find("Bg").GetComponent<Image>();
			popup.m_Container = Ui("Content", popup.container, 0, 0, 500, 400);
			popup.m_BeanAnimator = Ui<Image>("Bean", popup.m_Container, 0, 40, 200, 200).gameObject.AddComponent<Animator>();
			popup.m_FingerAnimator = Ui<Image>("Finger", popup.m_Container, 0, -80, 300, 160).gameObject.AddComponent<Animator>();
			popup.m_FingerMat = new Material("FingerAnimation");
			return popup.gameObject;
		}
	}
}
