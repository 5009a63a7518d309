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

		public static T Hidden<T>(T c) where T : Component
		{
			c.gameObject.SetActive(false);
			return c;
		}

		public static SpriteRenderer Sr(string name, Transform parent, float x = 0, float y = 0, bool active = true)
		{
			var sr = Go<SpriteRenderer>(name, parent, x, y);
			sr.gameObject.SetActive(active);
			return sr;
		}

		// A blank placeholder sprite of w by h pixels, 100 to a world unit.
		public static Sprite Art(string name, int w = 32, int h = 32) => Sprite.Create(new Texture2D(w, h) { name = name }, new Rect(0, 0, w, h), Vector2.one * 0.5f);

		// A sprite of w by h pixels the player paints on, its canvas shown through the renderer's material.
		public static RenderTexturePainter Painter(string name, Transform parent, float x, float y, int w, int h)
		{
			var sr = Sr(name, parent, x, y);
			sr.sprite = Art(name, w, h);
			var painter = sr.gameObject.AddComponent<RenderTexturePainter>();
			sr.material = painter.canvasMat = new Material(name);
			return painter;
		}

		// A drag slot: it drags a child Icon, or itself when icon is false; the trigger point is the centre of what it drags.
		public static UGUIDrag Drag(string name, Transform parent, float x, float y, float size, bool icon = true)
		{
			var slot = Ui<Image>(name, parent, x, y, size, size);
			var drag = slot.gameObject.AddComponent<UGUIDrag>();
			drag.dragTarget = icon ? Ui<Image>("Icon", slot.transform, 0, 0, size, size).With(i => i.raycastTarget = false).rectTransform : slot.rectTransform;
			drag.triggerPos = Ui("Trigger", drag.dragTarget, 0, 0, 0, 0);
			return drag;
		}

		public static T Tool<T>(string name, Transform parent, float x, float y, float size, bool icon = true) where T : BaseTool
		{
			var drag = Drag(name, parent, x, y, size, icon);
			var tool = drag.gameObject.AddComponent<T>();
			tool.drager = drag;
			return tool;
		}

		// A tool that raises its hover event over the colliders.
		public static CollisionTriggerTool Trigger(string name, Transform parent, float x, float y, float size, UnityAction<CollisionTriggerTool> onHover, bool icon, params Collider2D[] colliders)
		{
			var tool = Tool<CollisionTriggerTool>(name, parent, x, y, size, icon);
			tool.colliders = colliders;
			tool.onHover.AddListener(onHover);
			return tool;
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
