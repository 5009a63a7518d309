// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model. Object makes destroyed objects compare equal to null,
	/// GameObject owns its transform and component list, and the component types forward lookups to
	/// their GameObject, while creation, destruction and messaging are handed to Engine.
	/// </summary>
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get => m_Name; set => m_Name = value; }

		static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// This gives only the name. Unity appends the type in parentheses.
		/// </summary>
		public override string ToString() => name;
		internal Object CloneObject() => (Object)MemberwiseClone();

		public static void Destroy(Object obj, float t = 0) => Engine.ScheduleDestroy(obj, t);
		/// <summary>
		/// allowDestroyingAssets is ignored here. In Unity it decides whether assets may be
		/// destroyed.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Engine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			var go = original as GameObject ?? (original as Component).gameObject;
			Engine.BeginBuild();
			var copy = go.m_Factory != null ? go.m_Factory() : Engine.Clone(go);
			copy.m_PrefabName = go.m_PrefabName;
			if (parent) copy.transform.SetParent(parent, false);
			Engine.EndBuild();
			Engine.Instantiated?.Invoke(copy);
			if (original is GameObject) return copy as T;
			return copy.GetComponent(original.GetType()) as T;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		internal Func<GameObject> m_Factory;
		internal string m_PrefabName;
		Transform m_Transform;

		/// <summary>
		/// This is a plain field with no range check. Unity rejects layers outside 0 to 31.
		/// </summary>
		public int layer;
		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		public bool activeInHierarchy => m_ActiveSelf && !m_Destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			m_Transform = rect ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.s_Roots.Add(this);
			foreach (var t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb)
			{
				Engine.s_Behaviours.Add(mb);
				Engine.RefreshComponent(mb);
			}
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => m_Components.Find(c => !c.m_Destroyed && type.IsInstanceOfType(c));
		public T[] GetComponents<T>() => new List<T>(ComponentsOf<T>()).ToArray();
		internal IEnumerable<T> ComponentsOf<T>() { foreach (var c in m_Components.ToArray()) if (!c.m_Destroyed && c is T t) yield return t; }

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			foreach (var c in GetComponentsInChildren<T>(includeInactive)) return c;
			return default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.ComponentsOf<T>());
			foreach (var child in go.transform.m_Children.ToArray()) Collect(child.gameObject, includeInactive, list);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var mb in ComponentsOf<MonoBehaviour>())
				received |= Engine.Send(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string path)
		{
			var parts = path.Trim('/').Split('/');
			foreach (var root in Engine.s_Roots.ToArray())
			{
				if (root.m_Destroyed || root.transform.parent != null) continue;
				var found = parts.Length == 1 ? FindByName(root.transform, parts[0]) : root.name == parts[0] ? root.transform.Find(string.Join("/", parts, 1, parts.Length - 1)) : null;
				if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
			}
			return null;
		}

		static Transform FindByName(Transform t, string name)
		{
			if (t.name == name && t.gameObject.activeInHierarchy) return t;
			foreach (var child in t.m_Children.ToArray())
			{
				var found = FindByName(child, name);
				if (found != null) return found;
			}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb) Engine.RefreshComponent(mb);
			}
		}
		public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Live, m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines() => Engine.StopCoroutines(this);

		public void Invoke(string methodName, float time) => Engine.s_Invokes.Add((this, methodName, Engine.s_Time + time));
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// Space, Header and Range all drop their arguments. Unity keeps the height, the header text
	/// and the min and max in readonly fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
