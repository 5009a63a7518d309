// Stand-in for Unity's Transform and RectTransform: a flat hierarchy with position, z rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's Transform as a parent-child tree with position, scale and one z angle in
	/// degrees, and composes world values recursively through the parents.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition;
		Vector3 m_LocalScale = Vector3.one;
		float m_Angle;

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Quaternion localRotation { get => Quaternion.Euler(0, 0, m_Angle); set => m_Angle = value.z; }
		public Vector3 localEulerAngles { get => new Vector3(0, 0, m_Angle); set => m_Angle = Mathf.Repeat(value.z, 360); }
		float WorldAngle => m_Angle + (m_Parent ? m_Parent.WorldAngle : 0);

		public Vector3 lossyScale => m_Parent ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale;

		public Vector3 position
		{
			get => m_Parent ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition;
			set => m_LocalPosition = m_Parent ? m_Parent.InverseTransformPoint(value) : value;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			float rad = m_Angle * Mathf.PI / 180, c = (float)System.Math.Cos(rad), s = (float)System.Math.Sin(rad);
			float x = p.x * m_LocalScale.x, y = p.y * m_LocalScale.y;
			var local = new Vector3(m_LocalPosition.x + x * c - y * s, m_LocalPosition.y + x * s + y * c, m_LocalPosition.z + p.z * m_LocalScale.z);
			return m_Parent ? m_Parent.TransformPoint(local) : local;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent) p = m_Parent.InverseTransformPoint(p);
			float rad = -m_Angle * Mathf.PI / 180, c = (float)System.Math.Cos(rad), s = (float)System.Math.Sin(rad);
			var d = p - m_LocalPosition;
			float x = d.x * c - d.y * s, y = d.x * s + d.y * c;
			return new Vector3(Div(x, m_LocalScale.x), Div(y, m_LocalScale.y), Div(d.z, m_LocalScale.z));
		}

		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		/// <summary>
		/// The x and y arguments are ignored. Unity rotates about all three axes.
		/// </summary>
		public void Rotate(float x, float y, float z) => m_Angle = Mathf.Repeat(m_Angle + z, 360);

		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public Transform root => m_Parent ? m_Parent.root : this;
		public int childCount => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if (newParent == null) newParent = null;
			if (m_Parent == newParent) return;
			Vector3 pos = position, scale = lossyScale;
			float angle = WorldAngle;
			if (m_Parent) m_Parent.m_Children.Remove(this);
			else Engine.s_Roots.Remove(gameObject);
			m_Parent = newParent;
			if (m_Parent) m_Parent.m_Children.Add(this);
			else Engine.s_Roots.Add(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				m_Angle = Mathf.Repeat(angle - (m_Parent ? m_Parent.WorldAngle : 0), 360);
				var ps = m_Parent ? m_Parent.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.Refresh(gameObject);
		}

		List<Transform> Siblings => m_Parent ? m_Parent.m_Children : null;
		/// <summary>
		/// On a root object both calls do nothing, whereas Unity reorders the roots in the scene.
		/// </summary>
		public void SetAsLastSibling() { if (Siblings != null) { Siblings.Remove(this); Siblings.Add(this); } }
		public void SetAsFirstSibling() { if (Siblings != null) { Siblings.Remove(this); Siblings.Insert(0, this); } }

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.m_Children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
		/// <summary>
		/// The rect is centred on the pivot and sized from sizeDelta alone. Unity gives that result
		/// only when the anchors are collapsed and the pivot is centred.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
	}
}
