// Stand-in for Unity's UI: Canvas, Graphic, Image, RawImage, Text, Button, Toggle, UnityEvent and the EventSystem's pointer raycast.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => m_Calls.Add(call);
		public void RemoveListener(UnityAction call) => m_Calls.Remove(call);
		public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => m_Calls.Remove(call);
		public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
	}

	public class UnityEvent<T0, T1>
	{
		List<UnityAction<T0, T1>> m_Calls = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> call) => m_Calls.Add(call);
		public void RemoveListener(UnityAction<T0, T1> call) => m_Calls.Remove(call);
		public void Invoke(T0 arg0, T1 arg1) { foreach (var c in m_Calls.ToArray()) c(arg0, arg1); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform => transform as RectTransform;

		/// <summary>
		/// An axis-aligned box centred on the position, so pivot and rotation are ignored in this
		/// stub; Unity tests the rect where its pivot and rotation place it.
		/// </summary>
		internal bool Contains(Vector3 world)
		{
			var rt = rectTransform;
			if (rt == null) return false;
			Vector3 c = rt.position, s = rt.lossyScale;
			return Mathf.Abs(world.x - c.x) < Mathf.Abs(rt.sizeDelta.x * s.x) / 2 && Mathf.Abs(world.y - c.y) < Mathf.Abs(rt.sizeDelta.y * s.y) / 2;
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;

		public void SetNativeSize()
		{
			if (sprite) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Selectable : MonoBehaviour
	{
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>
		/// Invokes onClick with no check in this stub; Unity's Button ignores the click when it is
		/// inactive or not interactable.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public Graphic graphic;
		bool m_IsOn;

		public bool isOn
		{
			get => m_IsOn;
			set
			{
				// Setting isOn never shows or hides graphic in this stub; Unity fades graphic in
				// or out to match isOn.
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			isOn = !isOn;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		public Vector2 position;
		public Vector2 pressPosition;
		public Vector2 delta;
	}

	public class EventSystem
	{
		public static EventSystem current { get; internal set; } = new EventSystem();

		const float DragThreshold = 10;
		PointerEventData m_Data;
		GameObject m_Press, m_Click, m_Drag;
		bool m_Dragging;

		public bool IsPointerOverGameObject() => Raycast(Input.mousePosition) != null;

		/// <summary>
		/// Only touches are searched in this stub, so the mouse id -1 gives false; Unity also
		/// answers for the mouse.
		/// </summary>
		public bool IsPointerOverGameObject(int pointerId)
		{
			foreach (var touch in Input.touches)
				if (touch.fingerId == pointerId)
					return Raycast(touch.position) != null;
			return false;
		}

		// The topmost active Graphic with raycastTarget under the screen point: a higher canvas sortingOrder first, then later in hierarchy order.
		internal static GameObject Raycast(Vector2 screen)
		{
			var world = Camera.main.ScreenToWorldPoint(screen);
			GameObject best = null;
			int bestOrder = int.MinValue;
			foreach (var root in Engine.s_Roots.ToArray())
				Visit(root.transform, null, world, ref best, ref bestOrder);
			return best;
		}

		static void Visit(Transform t, Canvas canvas, Vector3 world, ref GameObject best, ref int bestOrder)
		{
			if (!t.gameObject.activeInHierarchy) return;
			canvas = t.GetComponent<Canvas>() ?? canvas;
			var g = t.GetComponent<UI.Graphic>();
			if (canvas != null && g != null && g.enabled && g.raycastTarget && g.Contains(world) && canvas.sortingOrder >= bestOrder)
			{
				best = t.gameObject;
				bestOrder = canvas.sortingOrder;
			}
			foreach (Transform child in t) Visit(child, canvas, world, ref best, ref bestOrder);
		}

		static GameObject Handler<T>(GameObject go) where T : IEventSystemHandler
		{
			for (var t = go ? go.transform : null; t != null; t = t.parent)
				foreach (var h in t.gameObject.ComponentsOf<T>())
					if (!(h is Behaviour b) || b.isActiveAndEnabled) return t.gameObject;
			return null;
		}

		static void Execute<T>(GameObject go, Action<T> call) where T : IEventSystemHandler
		{
			if (go == null) return;
			foreach (var h in go.ComponentsOf<T>())
				if (!(h is Behaviour b) || b.isActiveAndEnabled) Engine.Safe(() => call(h));
		}

		/// <summary>
		/// Only the mouse's left button drives events in this stub; Unity's standalone input module
		/// also turns touches and other buttons into pointer events.
		/// </summary>
		internal void Process()
		{
			Vector2 pos = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
			{
				var hit = Raycast(pos);
				m_Data = new PointerEventData { position = pos, pressPosition = pos };
				m_Press = Handler<IPointerDownHandler>(hit) ?? Handler<IPointerClickHandler>(hit);
				m_Click = Handler<IPointerClickHandler>(hit);
				m_Drag = Handler<IDragHandler>(hit);
				m_Dragging = false;
				Execute<IPointerDownHandler>(m_Press, h => h.OnPointerDown(m_Data));
				return;
			}
			if (m_Data == null) return;
			m_Data.delta = pos - m_Data.position;
			m_Data.position = pos;
			if (Input.GetMouseButton(0))
			{
				if (m_Drag && !m_Dragging && Vector2.Distance(pos, m_Data.pressPosition) >= DragThreshold)
				{
					m_Dragging = true;
					Execute<IBeginDragHandler>(m_Drag, h => h.OnBeginDrag(m_Data));
				}
				if (m_Dragging && m_Data.delta != Vector2.zero) Execute<IDragHandler>(m_Drag, h => h.OnDrag(m_Data));
			}
			else if (Input.GetMouseButtonUp(0))
			{
				var data = m_Data;
				m_Data = null;
				Execute<IPointerUpHandler>(m_Press, h => h.OnPointerUp(data));
				if (!m_Dragging && m_Click && Handler<IPointerClickHandler>(Raycast(pos)) == m_Click)
					Execute<IPointerClickHandler>(m_Click, h => h.OnPointerClick(data));
				if (m_Dragging) Execute<IEndDragHandler>(m_Drag, h => h.OnEndDrag(data));
			}
		}
	}
}
