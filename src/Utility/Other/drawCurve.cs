/*
 * Keeps a LineRenderer's vertices on a set of scene transforms. Start copies each point's position
 * into a buffer and into the renderer, and puts the line on the UI sorting layer; Update refreshes
 * both every frame. drawBezierCurve can replace the vertices with a curve built from the buffer,
 * raised 0.5 units on Y.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestLine : MonoBehaviour {

	public Transform[] m_PointList;

	private LineRenderer m_LineRenderer;

	private List<Vector3> m_PostionsBuffer; 

	// Use this for initialization
	void Start () {
		m_LineRenderer = transform.GetComponent<LineRenderer> ();
		m_PostionsBuffer = new List<Vector3>();
		for( int i = 0; i < m_PointList.Length; i++)
		{
			m_PostionsBuffer.Add(m_PointList[i].position );
			m_LineRenderer.SetPosition(i, m_PointList[i].position);
		}
		m_LineRenderer.sortingLayerName = "UI";
		m_LineRenderer.sortingOrder = 0;

	}

	// Update is called once per frame
	void Update () {
		if( m_LineRenderer != null)
		{
			for( int i = 0; i < m_PointList.Length; i++)
			{
                // Buffer index i matches point index i, because Start added exactly one entry per
                // point.
                m_PostionsBuffer[i] = m_PointList[i].position;
				m_LineRenderer.SetPosition(i, m_PointList[i].position);
			}
		}
	}

	void drawBezierCurve()
	{
		if (m_PostionsBuffer.Count > 0)
        {
            BezierPath bezierPath = new BezierPath();
            var curPath = bezierPath.CreateCurve(m_PostionsBuffer);
			m_LineRenderer.SetVertexCount(curPath.Count);
			for( int i = 0; i < curPath.Count; i++)
			{
				Vector3 pt = curPath[i];
				pt += new Vector3(0,0.5f,0);
				m_LineRenderer.SetPosition(i, pt);
			}
		}
	}
}
