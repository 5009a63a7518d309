/*
 * While its drag is active, it tests the drag's trigger point against the colliders each frame, in
 * array order. The first enabled, active collider that contains the point becomes currentCollider,
 * and onHover fires again on every frame that collider stays hit.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class CollisionTriggerTool : BaseTool
{
	[Serializable]
	public class ToolEvent : UnityEvent<CollisionTriggerTool> { }

	public Collider2D[] colliders;
	public Collider2D currentCollider;
	public ToolEvent onStartDrag = new ToolEvent();
	public ToolEvent onHover = new ToolEvent();

	void Awake()
	{
		drager.onBeginDrag.AddListener(OnDragerBeginDrag);
	}

	void OnDragerBeginDrag(UGUIDrag drag)
	{
		onStartDrag.Invoke(this);
	}

	void Update()
	{
		if (!drager.isDragging)
			return;
		Vector2 point = drager.triggerPos.position;
		foreach (var c in colliders)
		{
			if (c && c.enabled && c.gameObject.activeInHierarchy && c.OverlapPoint(point))
			{
				currentCollider = c;
				onHover.Invoke(this);
				return;
			}
		}
	}
}
