/*
 * While dragged, it erases the painter canvas at the trigger point each frame. It fires onComplete
 * once, when one minus the painted share reaches completeShare. With 0.9, a painted share of 0.08
 * gives 0.92, which fires.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class FoamCleanTool : BaseTool
{
	[Serializable]
	public class CompleteEvent : UnityEvent<FoamCleanTool> { }

	public RenderTexturePainter painterCanvas;
	public float completeShare = 0.9f;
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
				painterCanvas.EndDraw();
			}
			return;
		}
		m_Drawing = true;
		painterCanvas.paintType = RenderTexturePainter.PaintType.Erase;
		painterCanvas.Drawing(Camera.main.WorldToScreenPoint(drager.triggerPos.position), null);
		if (!m_Complete && 1 - painterCanvas.PaintedShare() >= completeShare)
		{
			m_Complete = true;
			onComplete.Invoke(this);
		}
	}
}
