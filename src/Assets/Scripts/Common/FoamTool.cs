/*
 * While dragged, it paints white lines on the canvas at the trigger point. It fires onComplete
 * once when the painted share reaches completeShare, 0.6 by default. EndDraw is called once when
 * the drag stops.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class FoamTool : BaseTool
{
	[Serializable]
	public class CompleteEvent : UnityEvent<FoamTool> { }

	public RenderTexturePainter painterCanvas;
	public float completeShare = 0.6f;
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
		painterCanvas.paintType = RenderTexturePainter.PaintType.DrawLine;
		painterCanvas.penColor = Color.white;
		painterCanvas.Drawing(Camera.main.WorldToScreenPoint(drager.triggerPos.position), null);
		if (!m_Complete && painterCanvas.PaintedShare() >= completeShare)
		{
			m_Complete = true;
			onComplete.Invoke(this);
		}
	}

	/// <summary>
	/// Clears the canvas and lets onComplete fire again.
	/// </summary>
	public void ResetStatus()
	{
		m_Complete = false;
		painterCanvas.ClearCanvas();
	}
}
