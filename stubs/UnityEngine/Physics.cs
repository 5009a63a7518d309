// Stand-in for Unity's 2D physics queries: box colliders, point overlaps filtered by layer, and the layer table.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's 2D point queries, with box colliders tested against a point and filtered by
	/// a layer bitmask.
	/// </summary>
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public virtual bool OverlapPoint(Vector2 point) => false;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;

		public override bool OverlapPoint(Vector2 point)
		{
			var s = transform.lossyScale;
			var c = transform.TransformPoint(offset);
			// The box stays axis-aligned and ignores rotation, unlike Unity.
			return Mathf.Abs(point.x - c.x) < Mathf.Abs(size.x * s.x) / 2 && Mathf.Abs(point.y - c.y) < Mathf.Abs(size.y * s.y) / 2;
		}
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -1)
		{
			var hits = new List<Collider2D>();
			foreach (var root in Engine.s_Roots.ToArray())
				foreach (var c in root.GetComponentsInChildren<Collider2D>())
					if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(point)) hits.Add(c);
			return hits.ToArray();
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "DropLayer", "SpriteLayer" };

		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
		public static int NameToLayer(string name) => System.Array.IndexOf(s_Names, name);

		public static int GetMask(params string[] names)
		{
			int mask = 0;
			foreach (var n in names) if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
			return mask;
		}
	}
}
