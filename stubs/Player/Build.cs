// Stand-in for Unity's scene and prefab files: helpers the scene builders use to make objects, UI and wirings.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
	static class Build
	{
		public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		public static T Go<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component =>
			Go(name, parent, x, y).AddComponent<T>();

		public static RectTransform Ui(string name, Transform parent, float x, float y, float w, float h)
		{
			var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
			rt.SetParent(parent, false);
			rt.anchoredPosition = new Vector2(x, y);
			rt.sizeDelta = new Vector2(w, h);
			return rt;
		}

		public static T Ui<T>(string name, Transform parent, float x, float y, float w, float h) where T : Component =>
			Ui(name, parent, x, y, w, h).gameObject.AddComponent<T>();

		public static T Button<T>(string name, Transform parent, float x, float y, float w, float h, UnityAction onClick) where T : Graphic
		{
			var graphic = Ui<T>(name, parent, x, y, w, h);
			graphic.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
			return graphic;
		}

		public static Transform Canvas(string name, int sortingOrder)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.localScale = Vector3.one * 0.01f;
			go.AddComponent<Canvas>().sortingOrder = sortingOrder;
			return go.transform;
		}

		public static Image FullScreen(string name, Transform parent, Color color) =>
			Ui<Image>(name, parent, 0, 0, Screen.width, Screen.height).With(i => i.color = color);

		public static T With<T>(this T target, System.Action<T> set)
		{
			set(target);
			return target;
		}

		// The particles every level page plays, under the page.
		public static void Particles(GamePageManager page)
		{
			page.quanpingParticle = Go<ParticleSystem>("QuanpingParticle", page.transform);
			page.quanpingsmallParticle = Go<ParticleSystem>("QuanpingSmallParticle", page.transform);
			page.togetherParticle = Go<ParticleSystem>("TogetherParticle", page.transform);
			page.levelfinishParticle = Go<ParticleSystem>("LevelFinishParticle", page.transform);
		}

		// A popup prefab: its own canvas, a dimming mask and a container for the content.
		public static T Popup<T>(string name, int sortingOrder, float w = 700, float h = 500) where T : BasePopUp
		{
			var root = Canvas(name, sortingOrder);
			var popup = root.gameObject.AddComponent<T>();
			popup.mask = FullScreen("Mask", root, Color.black);
			popup.container = Ui("Container", root, 0, 0, w, h);
			Ui<Image>("Bg", popup.container, 0, 0, w, h);
			return popup;
		}
	}
}
