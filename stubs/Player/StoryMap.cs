// Stand-in for Unity's scene files: the story page and the level map.
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		static void StoryPage()
		{
			var story = Go<StoryPageManager>("StoryPage");
			story.preloadFolders = new[] { "StoryPage" };
			story.m_Page1AnimationMat = new Material("Page1Animation");
			story.m_Page2AnimationMat = new Material("Page2Animation");
			story.m_Page3AnimationMat = new Material("Page3Animation");

			story.gameView = Go("GameView").transform;
			story.m_Page3Bg = Go<SpriteRenderer>("Page3Bg", story.gameView);
			story.page1 = Go<Animator>("Page1", story.gameView);
			story.page2 = Go<SkeletonAnimation>("Page2", story.gameView);
			story.page3 = Go<SkeletonAnimation>("Page3", story.gameView);
			foreach (var page in new Component[] { story.page1, story.page2, story.page3 })
				page.transform.localScale = Vector3.zero;

			var canvas = Canvas("Canvas", 0);
			story.txtTop = Ui<RawImage>("TxtTop", canvas, 0, 300, 800, 100);
			story.m_TextInfo = Ui<Text>("TextInfo", canvas, 0, -300, 1000, 120);
			story.m_Mask = FullScreen("Mask", canvas, Color.black);
			story.m_Mask.raycastTarget = false;
			story.txtInfo = Ui<Text>("TxtInfo", canvas, 0, 0, 900, 200);
			story.btnSkip = Button<Image>("BtnSkip", canvas, 480, -320, 140, 70, story.OnClickSkip);
			story.btnSkip.raycastTarget = false;
			story.btnSkip.gameObject.SetActive(false);
		}

		static void MapPage()
		{
			var map = Go<MapPageManager>("MapPage");
			map.preloadFolders = new[] { "MapPage", "HomePage" };
			map.togetherParticle = Go<ParticleSystem>("TogetherParticle");

			var view = Go<MapPageViewController>("MapView");
			view.gameObject.AddComponent<SpriteLayerInputManager>();
			map.viewController = view;
			view.container = view.transform;
			view.animsContainer = Go("Anims", view.container).transform;
			view.bg = Go<SpriteRenderer>("Bg", view.container);
			view.m_House1AnimationMat = new Material("House1Animation");
			view.m_House2AnimationMat = new Material("House2Animation");
			view.m_House3AnimationMat = new Material("House3Animation");
			view.m_Pool1AnimationMat = new Material("Pool1Animation");
			view.m_Pool2AnimationMat = new Material("Pool2Animation");
			view.m_WaterAnimationMat = new Material("WaterAnimation");
			view.mapStatusGray = Art("gray", 64, 64);
			view.mapStatusUnlocked = Art("unlocked", 64, 64);
			view.mapStatusCurrent = Art("current", 64, 64);
			view.mapStatusClick = Art("click", 64, 64);
			view.roadLvs = Go("RoadLvs", view.container).transform;
			float[,] nodes = { { -4, -2 }, { -2, -1 }, { 0, -2 }, { 2, -1 }, { 4, 0 } };
			for (int i = 0; i < 5; i++)
			{
				var node = Go<SpriteRenderer>("L" + (i + 1), view.roadLvs, nodes[i, 0], nodes[i, 1]);
				node.sprite = view.mapStatusGray;
				node.gameObject.AddComponent<BoxCollider2D>().enabled = false;
				Go("Top", node.transform, 0, 0.6f);
			}
			view.sign = Go<SpriteRenderer>("Sign", view.container).transform;

			var canvas = Canvas("Canvas", 0);
			var ui = canvas.gameObject.AddComponent<MapUIController>();
			map.uiController = ui;
			ui.btnHome = Ui<Image>("BtnHome", canvas, -480, 60, 100, 100).rectTransform;
			ui.btnMoregame = Ui<Image>("BtnMoregame", canvas, -480, 60, 100, 100).rectTransform;
			ui.btnStore = Ui<RawImage>("BtnStore", canvas, 80, 280, 120, 120).rectTransform;
			ui.btnSound = Ui<Image>("BtnSound", canvas, 480, 60, 100, 100).gameObject.AddComponent<Toggle>();
			ui.btnSound.graphic = Ui<Image>("Off", ui.btnSound.transform, 0, 0, 100, 100);
			ui.btnSound.graphic.raycastTarget = false;
		}
	}
}
