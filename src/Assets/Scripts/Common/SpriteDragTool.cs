/*
 * Decides what follows a release of its SpriteDrag: onDragEnd always fires, then onHover fires
 * with the dragged object if another collider on dragRayCastMask lies under it, or else the sprite
 * goes back home.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class SpriteDragTool : MonoBehaviour
{
	[Serializable]
	public class DragEndEvent : UnityEvent<SpriteDragTool> { }

	[Serializable]
	public class HoverEvent : UnityEvent<GameObject> { }

	public SpriteDrag m_drag;
	public DragEndEvent onDragEnd = new DragEndEvent();
	public HoverEvent onHover = new HoverEvent();

	void Start()
	{
		m_drag.OnEndDragAction += OnEndDrag;
	}

	void OnEndDrag(SpriteDrag dragged)
	{
		onDragEnd.Invoke(this);
		var own = dragged.GetComponent<Collider2D>();
		foreach (var c in Physics2D.OverlapPointAll(dragged.transform.position, m_drag.dragRayCastMask))
		{
			if (c != own)
			{
				onHover.Invoke(dragged.gameObject);
				return;
			}
		}
		m_drag.BackPosition();
	}
}
