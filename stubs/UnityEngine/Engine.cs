// Stand-in for the Unity player loop: the host's entry points, messages, coroutines, Invoke, destruction and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60;
		public static TextWriter output = Console.Out;
		public static int errorCount;
		public static bool hasQuit;
		public static List<string> openedUrls = new List<string>();
		public static event Action onUpdate;
		public static event Action onReset;
		public static Action<GameObject> Instantiated;
		public static Action<GameObject> Destroyed;

		internal static List<GameObject> s_Roots = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static List<(MonoBehaviour mb, string method, double at)> s_Invokes = new List<(MonoBehaviour, string, double)>();
		internal static double s_Time;
		internal static int s_Frame;
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<(Object obj, double at)> s_PendingDestroy = new List<(Object, double)>();
		static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		static string s_PendingScene;
		static int s_BuildDepth;

		public static string dataPath = "", persistentDataPath = "";

		public static void Print(string line) => output.WriteLine(line);

		public static void SetPointer(Vector2 screenPosition, bool pressed) => Input.SetPointer(screenPosition, pressed);
		public static void PressKey(KeyCode key) => Input.PressKey(key);
		public static void SetTouches(params Touch[] touches) => Input.SetTouches(touches);

		public static void RegisterScene(string name, Action build) => s_Scenes[name] = build;

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			var asset = new GameObject(path) { m_Factory = build, m_PrefabName = path };
			s_Roots.Remove(asset);
			s_Prefabs[path] = asset;
		}

		public static GameObject[] Roots() => s_Roots.ToArray();

		internal static GameObject Prefab(string path) => s_Prefabs.TryGetValue(path, out var go) ? go : null;

		// Everything back to a fresh start: no objects, no time, no scenes or prefabs; the host registers them again.
		public static void Reset()
		{
			foreach (var root in s_Roots.ToArray()) DestroyNow(root);
			s_Roots.Clear(); s_Behaviours.Clear(); s_Invokes.Clear(); s_Coroutines.Clear(); s_PendingDestroy.Clear();
			s_Scenes.Clear(); s_Prefabs.Clear();
			s_Time = 0; s_Frame = 0; s_PendingScene = null; s_BuildDepth = 0;
			errorCount = 0; hasQuit = false; openedUrls.Clear();
			Instantiated = null; Destroyed = null;
			onReset?.Invoke();
			Input.Reset();
			EventSystem.current = new EventSystem();
			PlayerPrefs.Reset();
			Camera.s_Main = null;
			RenderTexture.active = null;
			AudioListener.volume = 1;
			SA.IOSNative.NewStore.Billing.Reset();
		}

		public static void LoadFirstScene(string name)
		{
			SceneManager.LoadScene(name);
			LoadPendingScene();
		}

		public static void Step()
		{
			s_Frame++;
			s_Time += FrameTime;
			Input.BeginFrame();
			EventSystem.current.Process();
			foreach (var mb in s_Behaviours.ToArray())
				if (mb.m_Live && !mb.m_Started)
				{
					mb.m_Started = true;
					Send(mb, "Start", null);
				}
			foreach (var mb in s_Behaviours.ToArray())
				if (mb.m_Live && mb.m_Started) Send(mb, "Update", null);
			foreach (var inv in s_Invokes.ToArray())
				if (inv.at <= s_Time + 1e-4)
				{
					s_Invokes.Remove(inv);
					if (inv.mb) Send(inv.mb, inv.method, null);
				}
			Safe(() => onUpdate?.Invoke());
			ResumeCoroutines(false);
			ResumeCoroutines(true);
			foreach (var d in s_PendingDestroy.ToArray())
				if (d.at <= s_Time + 1e-4)
				{
					s_PendingDestroy.Remove(d);
					DestroyNow(d.obj);
				}
			LoadPendingScene();
		}

		static void LoadPendingScene()
		{
			if (s_PendingScene == null) return;
			var name = s_PendingScene;
			s_PendingScene = null;
			if (!s_Scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			Print("scene: " + name);
			foreach (var root in s_Roots.ToArray())
				if (!root.m_DontDestroy) DestroyNow(root);
			BeginBuild();
			Safe(build);
			EndBuild();
		}

		internal static void RequestScene(string name) => s_PendingScene = name;

		internal static void Safe(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
		}

		// --- messages ---

		static MethodInfo FindMethod(Type type, string name, Type arg)
		{
			if (s_Methods.TryGetValue((type, name + arg), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var ps = candidate.GetParameters();
					if (candidate.Name == name && (ps.Length == 0 || ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(arg))))
					{
						m = candidate;
						if (ps.Length == (arg == null ? 0 : 1)) break;
					}
				}
			return s_Methods[(type, name + arg)] = m;
		}

		internal static bool Send(MonoBehaviour mb, string name, object value)
		{
			var m = FindMethod(mb.GetType(), name, value?.GetType());
			if (m == null) return false;
			Safe(() =>
			{
				var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
			});
			return true;
		}

		// --- activation ---

		internal static void BeginBuild() => s_BuildDepth++;

		internal static void EndBuild()
		{
			if (--s_BuildDepth > 0) return;
			foreach (var root in s_Roots.ToArray()) Refresh(root);
		}

		internal static void Refresh(GameObject go)
		{
			if (s_BuildDepth > 0 || go.m_Destroyed) return;
			foreach (var mb in go.ComponentsOf<MonoBehaviour>()) RefreshComponent(mb);
			foreach (var child in go.transform.m_Children.ToArray()) Refresh(child.gameObject);
		}

		internal static void RefreshComponent(MonoBehaviour mb)
		{
			if (s_BuildDepth > 0 || mb.m_Destroyed) return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, "Awake", null);
				if (mb.m_Destroyed) return;
				active = mb.gameObject.activeInHierarchy;
			}
			bool live = active && mb.m_Awoken && mb.enabled;
			if (live == mb.m_Live) return;
			mb.m_Live = live;
			if (!active) StopCoroutines(mb);
			Send(mb, live ? "OnEnable" : "OnDisable", null);
		}

		// --- destruction ---

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if ((object)obj != null) s_PendingDestroy.Add((obj, s_Time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			// Destroying a Transform here takes its whole GameObject, unlike Unity, which logs an
			// error and leaves the object in place.
			if (obj is Transform t) obj = t.gameObject;
			if (obj is GameObject go)
			{
				if (go.m_PrefabName != null) Destroyed?.Invoke(go);
				var behaviours = go.GetComponentsInChildren<MonoBehaviour>(true);
				foreach (var mb in behaviours) Kill(mb);
				MarkDestroyed(go);
				if (go.transform.m_Parent) go.transform.m_Parent.m_Children.Remove(go.transform);
				s_Roots.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) Kill(mb);
				c.m_Destroyed = true;
				c.gameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void Kill(MonoBehaviour mb)
		{
			if (mb.m_Live) Send(mb, "OnDisable", null);
			mb.m_Live = false;
			StopCoroutines(mb);
			if (mb.m_Awoken) Send(mb, "OnDestroy", null);
			s_Behaviours.Remove(mb);
			s_Invokes.RemoveAll(i => i.mb == mb);
			mb.m_Destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (var child in go.transform.m_Children.ToArray()) MarkDestroyed(child.gameObject);
			foreach (var c in go.m_Components) c.m_Destroyed = true;
			go.m_Destroyed = true;
		}

		// --- copies ---

		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(original, null, map);
			foreach (var pair in map)
				if (pair.Value is Component c && !(c is Transform))
					for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							f.SetValue(c, Remap(f.GetValue(c), map));
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.layer = original.layer;
			go.m_ActiveSelf = original.m_ActiveSelf;
			var t = go.transform;
			t.localPosition = original.transform.localPosition;
			t.localRotation = original.transform.localRotation;
			t.localScale = original.transform.localScale;
			// Only local position, rotation, scale and a RectTransform's sizeDelta are copied
			// here, while Unity's Instantiate copies every serialized transform setting, such as
			// anchors and pivot.
			if (t is RectTransform rt) rt.sizeDelta = ((RectTransform)original.transform).sizeDelta;
			if (parent) t.SetParent(parent, false);
			map[original] = go;
			map[original.transform] = t;
			foreach (var c in original.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var copy = (Component)c.CloneObject();
				copy.m_GameObject = go;
				if (copy is MonoBehaviour mb)
				{
					mb.m_Awoken = mb.m_Live = mb.m_Started = false;
					s_Behaviours.Add(mb);
				}
				go.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in original.transform.m_Children) CloneTree(child.gameObject, t, map);
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		// --- coroutines ---

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (var c in s_Coroutines.ToArray())
				if (c.owner == (object)mb) Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			s_Coroutines.Remove(c);
		}

		static void Advance(Coroutine c)
		{
			c.lastFrame = s_Frame;
			c.waitFor = null;
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool moved = false;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) Finish(c);
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (current is Coroutine other && other.done) continue;
				if (current is WaitForSeconds w) c.resumeAt = s_Time + w.seconds;
				c.waitFor = current;
				s_Coroutines.Remove(c);
				s_Coroutines.Add(c);
				return;
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var c in s_Coroutines.ToArray())
			{
				if (c.done || !c.owner) continue;
				bool eof = c.waitFor is WaitForEndOfFrame;
				if (eof != endOfFrame || !eof && c.lastFrame == s_Frame) continue;
				bool ready = c.waitFor switch
				{
					WaitForSeconds _ => s_Time >= c.resumeAt - 1e-4,
					Coroutine other => other.done,
					_ => true,
				};
				if (ready) Advance(c);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal double resumeAt;
		internal int lastFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public static class Time
	{
		/// <summary>
		/// Time here is the number of Steps times 1/60, not elapsed real time as in Unity.
		/// </summary>
		public static float time => (float)Engine.s_Time;
		/// <summary>
		/// deltaTime is always 1/60 in this stub, unlike Unity, where it is the measured length of
		/// the last frame.
		/// </summary>
		public static float deltaTime => Engine.FrameTime;
		public static int frameCount => Engine.s_Frame;
	}
}
