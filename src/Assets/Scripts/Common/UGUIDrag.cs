/*
 * Drags a UI element through the EventSystem's drag callbacks. Begin lifts dragTarget to the
 * outermost Canvas above it and on top of its siblings, drag follows the pointer, and end raises
 * OnEndDragAction and onEndDrag and then returns the element home. Home is the parent, local
 * position and scale taken in Awake and again at each drag begin. orginToTriggerOffset, refreshed
 * every frame, is the vector from triggerPos to dragTarget.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public enum DragBackEffect
	{
		TweenPosition,
		TweenScale
	}

	[Serializable]
	public class DragEvent : UnityEvent<UGUIDrag> { }

	[Serializable]
	public class DragMoveEvent : UnityEvent<UGUIDrag, PointerEventData> { }

	const float BackDuration = 0.3f;

	public RectTransform dragTarget;
	public Transform prevParent;
	public Transform triggerPos;
	public Vector3 orginToTriggerOffset;
	public DragBackEffect backEffect;
	public bool isDragging;

	public DragEvent onBeginDrag = new DragEvent();
	public DragMoveEvent onDrag = new DragMoveEvent();
	public DragEvent onEndDrag = new DragEvent();

	public event Action<UGUIDrag> OnTweenOverAction;
	public event Action<UGUIDrag, PointerEventData> OnEndDragAction;

	Transform m_HomeParent;
	Vector3 m_HomePosition;
	Vector3 m_HomeScale;
	bool m_GoingBack;

	void Awake()
	{
		if (!dragTarget)
			dragTarget = transform as RectTransform;
		if (!triggerPos)
			triggerPos = dragTarget;
		RecordHome();
		UpdateOffset();
	}

	void Update()
	{
		UpdateOffset();
	}

	void OnDisable()
	{
		isDragging = false;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		dragTarget.DOKill();
		// A drag caught during a return tween keeps the earlier home; recording now would make the
		// half-way point the new home.
		if (!m_GoingBack)
			RecordHome();
		prevParent = dragTarget.parent;
		// Keeping the world position means the lift causes no visible jump; SetAsLastSibling then
		// draws the element above the canvas's other children.
		dragTarget.SetParent(RootCanvas(), true);
		dragTarget.SetAsLastSibling();
		isDragging = true;
		MoveTo(eventData.position);
		onBeginDrag.Invoke(this);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!isDragging)
			return;
		MoveTo(eventData.position);
		onDrag.Invoke(this, eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (!isDragging)
			return;
		isDragging = false;
		if (OnEndDragAction != null)
			OnEndDragAction(this, eventData);
		onEndDrag.Invoke(this);
		BackPosition(-1);
	}

	public void BackPosition(float duration = -1)
	{
		isDragging = false;
		dragTarget.DOKill();
		dragTarget.SetParent(m_HomeParent, true);
		if (duration < 0)
			duration = BackDuration;
		// Zero snaps home at once and still calls BackOver, so OnTweenOverAction fires either way.
		if (duration == 0)
		{
			PutHome();
			BackOver();
			return;
		}
		m_GoingBack = true;
		if (backEffect == DragBackEffect.TweenScale)
		{
			// TweenScale jumps to home and grows from nothing instead of sliding there.
			dragTarget.localPosition = m_HomePosition;
			dragTarget.localScale = Vector3.zero;
			dragTarget.DOScale(m_HomeScale, duration).OnComplete(BackOver);
		}
		else
		{
			dragTarget.DOLocalMove(m_HomePosition, duration);
			dragTarget.DOScale(m_HomeScale, duration).OnComplete(BackOver);
		}
	}

	public void SetDefaultPosition()
	{
		isDragging = false;
		dragTarget.DOKill();
		dragTarget.SetParent(m_HomeParent, true);
		PutHome();
	}

	void BackOver()
	{
		m_GoingBack = false;
		UpdateOffset();
		if (OnTweenOverAction != null)
			OnTweenOverAction(this);
	}

	void PutHome()
	{
		m_GoingBack = false;
		dragTarget.localPosition = m_HomePosition;
		dragTarget.localScale = m_HomeScale;
	}

	void RecordHome()
	{
		m_HomeParent = dragTarget.parent;
		m_HomePosition = dragTarget.localPosition;
		m_HomeScale = dragTarget.localScale;
	}

	void MoveTo(Vector2 screenPosition)
	{
		var world = Camera.main.ScreenToWorldPoint(screenPosition);
		// A Vector2 screen point has z 0, which ScreenToWorldPoint maps to the camera's own depth,
		// so the target's z is kept to stop it jumping in depth.
		world.z = dragTarget.position.z;
		dragTarget.position = world;
		UpdateOffset();
	}

	void UpdateOffset()
	{
		orginToTriggerOffset = dragTarget.position - triggerPos.position;
	}

	Transform RootCanvas()
	{
		Transform canvas = dragTarget.parent;
		// Keeps the last Canvas found while walking up, so nested canvases give the outermost one;
		// with no Canvas the current parent is used.
		for (var t = dragTarget.parent; t != null; t = t.parent)
		{
			if (t.GetComponent<Canvas>())
				canvas = t;
		}
		return canvas;
	}
}
