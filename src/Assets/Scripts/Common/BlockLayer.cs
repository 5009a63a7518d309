/*
 * Keeps a stack of blocking overlays made from Resources prefabs. Remove drops destroyed entries,
 * then destroys only the newest overlay after the delay; with no overlays left it does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BlockLayer
{
	static List<GameObject> s_Layers = new List<GameObject>();

	public static void Show(string prefabName)
	{
		s_Layers.Add(Object.Instantiate(Resources.Load<GameObject>(prefabName)));
	}

	public static void Remove(float delay = 0)
	{
		s_Layers.RemoveAll(layer => layer == null);
		if (s_Layers.Count == 0)
			return;
		var last = s_Layers[s_Layers.Count - 1];
		s_Layers.Remove(last);
		Object.Destroy(last, delay);
	}
}
