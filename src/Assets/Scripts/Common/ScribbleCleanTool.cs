/*
 * While dragged, it erases at the trigger point on every listed canvas, skipping null entries.
 * Completion is measured on the first canvas only: onComplete fires once when its cleaned share
 * reaches completeShare, 0.8 by default.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ScribbleCleanTool : BaseTool
{
	[Serializable]
	public class CompleteEvent : UnityEvent<ScribbleCleanTool> { }

	public RenderTexturePainter[] painterCanvas;
	public float completeShare = 0.8f;
	public CompleteEvent onComplete = new CompleteEvent();

	bool m_Drawing;
	bool m_Complete;

	void Update()
	{
		if (!drager.isDragging)
		{
			if (m_Drawing)
			{
				m_Drawing = false;
				foreach (var p in painterCanvas)
				{
					if (p)
						p.EndDraw();
				}
			}
			return;
		}
		m_Drawing = true;
		var screenPos = Camera.main.WorldToScreenPoint(drager.triggerPos.position);
		foreach (var p in painterCanvas)
		{
			if (p)
			{
				p.paintType = RenderTexturePainter.PaintType.Erase;
				p.Drawing(screenPos, null);
			}
		}
		if (!m_Complete && painterCanvas[0] && painterCanvas[0].CleanedShare() >= completeShare)
		{
			m_Complete = true;
			onComplete.Invoke(this);
		}
	}
}
