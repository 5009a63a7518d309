/*
 * Samples a Bézier curve of any degree at 21 even steps of t from 0 to 1, using de Casteljau
 * lerping on a fresh copy of the control points each time.
 */
using UnityEngine;
using System.Collections.Generic;

public class BezierPath
{
	const int SEGMENTS = 20;

	public List<Vector3> CreateCurve(List<Vector3> controlPoints)
	{
		var curve = new List<Vector3>();
		for (int i = 0; i <= SEGMENTS; i++)
		{
			var points = new List<Vector3>(controlPoints);
			float t = i / (float)SEGMENTS;
			for (int n = points.Count - 1; n > 0; n--)
				for (int j = 0; j < n; j++)
					points[j] = Vector3.Lerp(points[j], points[j + 1], t);
			curve.Add(points[0]);
		}
		return curve;
	}
}
