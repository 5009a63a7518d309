// Stand-in for Unity's Input, Debug, Application, PlayerPrefs, Screen, Resources, WWW and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum KeyCode { Escape }
	public enum TouchPhase { Began, Moved }
	public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static bool s_Held, s_PrevHeld, s_Down, s_Up;
		static Vector3 s_Position;
		static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_PendingKeys = new HashSet<KeyCode>();
		static Touch[] s_Touches = new Touch[0];

		public static bool multiTouchEnabled = true;
		public static Vector3 mousePosition => s_Position;
		/// <summary>
		/// Only button 0 is tracked in this stub; Unity also reports button 1 (right) and button 2
		/// (middle).
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && s_Held;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
		public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);
		public static int touchCount => s_Touches.Length;
		public static Touch[] touches => s_Touches;
		public static Touch GetTouch(int index) => s_Touches[index];

		internal static void SetPointer(Vector2 position, bool pressed)
		{
			s_Position = position;
			s_Held = pressed;
		}

		internal static void PressKey(KeyCode key) => s_PendingKeys.Add(key);
		internal static void SetTouches(Touch[] touches) => s_Touches = touches;

		internal static void BeginFrame()
		{
			s_Down = s_Held && !s_PrevHeld;
			s_Up = !s_Held && s_PrevHeld;
			s_PrevHeld = s_Held;
			s_Keys = s_PendingKeys;
			s_PendingKeys = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			s_Held = s_PrevHeld = s_Down = s_Up = false;
			s_Position = Vector3.zero;
			s_Keys.Clear(); s_PendingKeys.Clear();
			s_Touches = new Touch[0];
			multiTouchEnabled = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Print("log: " + message);
		public static void LogWarning(object message) => Engine.Print("warning: " + message);
		public static void LogError(object message)
		{
			Engine.errorCount++;
			Engine.Print("error: " + message);
		}
		public static void LogException(Exception exception)
		{
			Engine.errorCount++;
			Engine.Print("exception: " + exception);
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>
		/// Always LinuxPlayer in this stub; Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string dataPath => Engine.dataPath;
		public static string streamingAssetsPath => Engine.dataPath + "/StreamingAssets";
		public static string persistentDataPath => Engine.persistentDataPath;

		public static void OpenURL(string url)
		{
			Engine.openedUrls.Add(url);
			Engine.Print("open url: " + url);
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.hasQuit = true;
			Engine.Print("quit");
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> s_Ints;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, int> Ints
		{
			get
			{
				if (s_Ints != null) return s_Ints;
				s_Ints = new Dictionary<string, int>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						int eq = line.LastIndexOf('=');
						if (eq > 0 && int.TryParse(line.Substring(eq + 1), out var v)) s_Ints[line.Substring(0, eq)] = v;
					}
				return s_Ints;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Ints[key] = value;

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var pair in Ints) sb.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, sb.ToString());
		}

		internal static void Reset() => s_Ints = null;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1136 by 768 in this stub; Unity gives the current window or display size.
		/// </summary>
		public static int width => 1136;
		public static int height => 768;
	}

	public static class Resources
	{
		/// <summary>
		/// Only GameObject prefabs and AudioClips from .wav files load in this stub, so other types
		/// give null; Unity loads any asset type under Resources.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(GameObject)) return Engine.Prefab(path) as T;
			var file = Application.dataPath + "/Resources/" + path + ".wav";
			if (typeof(T) == typeof(AudioClip) && File.Exists(file)) return AudioClip.FromWav(path, File.ReadAllBytes(file)) as T;
			return null;
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly string m_Url;
		readonly int m_Frame = Time.frameCount;
		public byte[] bytes { get; }
		public string error { get; }
		public bool isDone => Time.frameCount > m_Frame;
		public override bool keepWaiting => !isDone;

		public WWW(string url)
		{
			m_Url = url;
			var path = url.StartsWith("file://") ? url.Substring(7) : url;
			try { bytes = File.ReadAllBytes(path); }
			catch (Exception e) { error = e.Message; }
		}

		public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				if (!isDone) return tex;
				tex.LoadImage(bytes);
				tex.name = m_Url;
				return tex;
			}
		}

		public Texture2D textureNonReadable => texture;
		public void Dispose() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
	}
}
