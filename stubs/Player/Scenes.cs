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
	}
}
