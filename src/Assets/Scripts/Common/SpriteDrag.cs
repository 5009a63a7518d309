/*
 * Lets the player drag a world-space sprite by polling the mouse in Update. A press on this
 * object's own enabled Collider2D starts a drag, holding the button moves the sprite and raises
 * OnDragAction each frame, and release raises OnEndDragAction. The local position and scale read
 * in Awake are its home, which BackPosition tweens back to and SetDefaultPosition snaps to.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class SpriteDrag : MonoBehaviour
{
	const float BackDuration = 0.3f;

	public bool dragCheckUGUI = true;
	public float dragOffsetZ;
	public bool isDragOriginPoint;
	public Vector2 dragOffset;
	public int dragRayCastMask;

	public event Action<GameObject> OnDragAction;
	public event Action<SpriteDrag> OnEndDragAction;
	public event Action<SpriteDrag> OnTweenBackAction;

	Vector3 m_HomePosition;
	Vector3 m_HomeScale;
	Vector3 m_GrabOffset;
	bool m_Dragging;

	void Awake()
	{
		m_HomePosition = transform.localPosition;
		m_HomeScale = transform.localScale;
	}

	void OnDisable()
	{
		m_Dragging = false;
	}

	void Update()
	{
		Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if (Input.GetMouseButtonDown(0) && !(dragCheckUGUI && InputUtil.CheckMouseOnUI()))
		{
			var own = GetComponent<Collider2D>();
			if (own && own.enabled && own.OverlapPoint(mouse))
			{
				transform.DOKill();
				m_GrabOffset = transform.position - mouse;
				m_Dragging = true;
			}
		}
		if (!m_Dragging)
			return;
		if (Input.GetMouseButton(0))
		{
			// With isDragOriginPoint the sprite sits at dragOffset from the pointer; otherwise the
			// grab offset is kept, so the sprite doesn't jump under the cursor.
			var position = mouse + (isDragOriginPoint ? (Vector3)dragOffset : m_GrabOffset);
			// Depth is pinned to home's world z plus dragOffsetZ, whatever z the pointer maps to.
			position.z = HomeWorldZ() + dragOffsetZ;
			transform.position = position;
			if (OnDragAction != null)
				OnDragAction(gameObject);
		}
		else
		{
			m_Dragging = false;
			if (OnEndDragAction != null)
				OnEndDragAction(this);
		}
	}

	public void BackPosition()
	{
		transform.DOKill();
		transform.DOLocalMove(m_HomePosition, BackDuration);
		transform.DOScale(m_HomeScale, BackDuration).OnComplete(() =>
		{
			if (OnTweenBackAction != null)
				OnTweenBackAction(this);
		});
	}

	public void SetDefaultPosition()
	{
		transform.DOKill();
		transform.localPosition = m_HomePosition;
		transform.localScale = m_HomeScale;
	}

	float HomeWorldZ()
	{
		return transform.parent ? transform.parent.TransformPoint(m_HomePosition).z : m_HomePosition.z;
	}
}
