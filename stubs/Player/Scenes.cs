// Stand-in for Unity's scene and prefab files: the launch and home scenes and the framework's prefabs.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		public static void Register()
		{
			Engine.RegisterScene("LaunchPage", LaunchPage);
			Engine.RegisterScene("HomePage", HomePage);
			Engine.RegisterScene("StoryPage", StoryPage);
			Engine.RegisterScene("MapPage", MapPage);
			Engine.RegisterPrefab("Loading", LoadingPrefab);
			Engine.RegisterPrefab("BlockLayer2", BlockLayer2Prefab);
			Engine.RegisterPrefab("ConfirmPopUp", ConfirmPopUpPrefab);
			Engine.RegisterPrefab("RateUsPopUpAuto", RateUsPopUpAutoPrefab);
			Engine.RegisterPrefab("PresentPopup", PresentPopupPrefab);
			Engine.RegisterPrefab("IapPopUp", IapPopUpPrefab);
			Engine.RegisterPrefab("StoryBoardPopup", StoryBoardPopupPrefab);
			foreach (var name in new[] { "RepairCheckListPopup", "PartyDecCheckListPopup", "FacialCareCheckListPopup", "SpaCheckListPopup", "MakeupCheckListPopup" })
				Engine.RegisterPrefab(name, () => CheckListPopupPrefab(name));
			RegisterCarRepair();
			RegisterParty();
			RegisterFacialCare();
			RegisterSpa();
			RegisterMakeup();
		}

		static void LaunchPage()
		{
			var launch = Go<LaunchPageManager>("LaunchPage");
			launch.ios_full_version = "com.example.ashley.fullversion";
			launch.ios_all_content = "com.example.ashley.allcontent";
			launch.ios_all_level = "com.example.ashley.alllevel";
			launch.ios_no_ads = "com.example.ashley.noads";
			launch.bgVolume = 0.8f;
		}

		static void HomePage()
		{
			var home = Go<HomePageManager>("HomePage");
			home.preloadFolders = new[] { "HomePage" };
			home.privacyUrl = "https://www.example.com/privacy.html";
			home.bg = Go<SpriteRenderer>("Bg");
			home.m_LogoAnimationMat = new Material("LogoAnimation");
			home.m_StartAnimationMat1 = new Material("StartAnimation1");
			home.m_StartAnimationMat2 = new Material("StartAnimation2");

			var canvas = Canvas("Canvas", 0);
			var logo = Ui<RawImage>("Logo", canvas, 0, 150, 5, 2.5f);
			home.logoAnimator = logo.gameObject.AddComponent<Animator>();
			logo.gameObject.AddComponent<LogoController>();
			home.btnPlay = Button<RawImage>("BtnPlay", canvas, 0, -150, 260, 120, home.OnClickPlay);
			home.btnPlay.gameObject.AddComponent<UITouchScale>();
			Go<Particle2DUGUI>("Particle", home.btnPlay.transform).gameObject.AddComponent<ParticleSystem>();
			home.btnArrow = Ui<RawImage>("BtnArrow", canvas, 150, -150, 60, 60);
			home.btnArrow.raycastTarget = false;
			home.btnPrivacy = Button<RawImage>("BtnPrivacy", canvas, -460, -330, 160, 60, home.OnClickPrivacy);
			home.btnReset = Button<RawImage>("BtnReset", canvas, -280, -330, 160, 60, home.OnClickReset);
			home.btnRateUs = Button<RawImage>("BtnRateUs", canvas, 460, -330, 160, 60, home.OnClickRateus);
			home.btnStore = Ui<RawImage>("BtnStore", canvas, 460, 300, 120, 120);
		}

		static GameObject LoadingPrefab()
		{
			var root = Canvas("Loading", 100);
			var loading = root.gameObject.AddComponent<Loading>();
			loading.cover = FullScreen("Cover", root, Color.white);
			return root.gameObject;
		}

		static GameObject BlockLayer2Prefab()
		{
			var root = Canvas("BlockLayer2", 50);
			FullScreen("Block", root, Color.clear);
			return root.gameObject;
		}

		static GameObject ConfirmPopUpPrefab()
		{
			var popup = Popup<ConfirmPopUpController>("ConfirmPopUp", 20);
			popup.txtInfo = Ui<Text>("TxtInfo", popup.container, 0, 60, 600, 200);
			popup.animDisables = new Graphic[]
			{
				Button<Image>("BtnYes", popup.container, -150, -160, 200, 90, popup.OnClickYes),
				Button<Image>("BtnNo", popup.container, 150, -160, 200, 90, popup.OnClickNo),
			};
			return popup.gameObject;
		}

		static GameObject RateUsPopUpAutoPrefab()
		{
			var popup = Popup<RateUsPopUpAuto>("RateUsPopUpAuto", 20);
			popup.rateUrl = "https://www.example.com/rate.html";
			Ui<Text>("TxtInfo", popup.container, 0, 60, 600, 200).text = "Do you like the game? Rate us!";
			popup.animDisables = new Graphic[]
			{
				Button<Image>("BtnRate", popup.container, -150, -160, 200, 90, popup.OnClickRate),
				Button<Image>("BtnLater", popup.container, 150, -160, 200, 90, popup.OnClickLater),
			};
			return popup.gameObject;
		}

		static GameObject PresentPopupPrefab()
		{
			var popup = Popup<PresentPopupController>("PresentPopup", 20);
			Ui<Image>("Present", popup.container, 0, 40, 300, 300);
			popup.animDisables = new Graphic[] { Button<Image>("BtnMap", popup.container, 0, -190, 200, 90, popup.OnClickMap) };
			return popup.gameObject;
		}

		static GameObject IapPopUpPrefab()
		{
			var popup = Popup<IapPopUp>("IapPopUp", 30);
			Ui<Text>("TxtInfo", popup.container, 0, 60, 600, 200).text = "Unlock more fun!";
			popup.animDisables = new Graphic[]
			{
				Button<Image>("BtnBuy", popup.container, 0, -160, 200, 90, popup.OnClickBuy),
				Button<Image>("BtnClose", popup.container, 320, 220, 60, 60, popup.Close),
			};
			return popup.gameObject;
		}

		static GameObject StoryBoardPopupPrefab()
		{
			var popup = Popup<StoryBoardPopup>("StoryBoardPopup", 20, 1000, 700);
			popup.image = Button<Image>("Image", popup.container, 0, 60, 900, 500, popup.Close);
			popup.txtInfo = Ui<Text>("TxtInfo", popup.container, 0, -260, 900, 120);
			return popup.gameObject;
		}

		static GameObject CheckListPopupPrefab(string name)
		{
			var popup = Popup<CheckListPopup>(name, 20);
			popup.ticks = new GameObject[5];
			for (int i = 0; i < 5; i++)
				popup.ticks[i] = Ui<Image>("Tick" + (i + 1), Ui<Image>("Step" + (i + 1), popup.container, -200 + i * 100, 0, 80, 80).transform, 0, 0, 60, 60).gameObject;
			popup.animDisables = new Graphic[] { Button<Image>("BtnClose", popup.container, 320, 220, 60, 60, popup.Close) };
			return popup.gameObject;
		}
	}
}
