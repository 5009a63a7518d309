// Stand-in for the Unity player: loads the first scene, runs frames and turns typed commands into input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public class GamePlayer
	{
		readonly TextWriter m_Out;

		public GamePlayer(TextWriter output)
		{
			m_Out = output;
		}

		public static void Main(string[] args)
		{
			int save = Array.IndexOf(args, "--save");
			var folder = save >= 0 && save + 1 < args.Length ? args[save + 1]
				: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AshleyStory");
			var player = new GamePlayer(Console.Out);
			player.Boot(folder);
			player.Run(Console.In);
		}

		// A fresh start, as a new process of the game would have: the engine, the game's statics and the first scene.
		public void Boot(string saveFolder)
		{
			Engine.Reset();
			Engine.output = m_Out;
			Engine.dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
			Engine.persistentDataPath = saveFolder;
			BasePageManager.sharedData.Clear();
			Engine.Instantiated = go => { if (go.GetComponent<BasePopUp>() != null) m_Out.WriteLine("popup: " + go.name + " opened"); };
			Engine.Destroyed = go => { if (go.GetComponent<BasePopUp>() != null) m_Out.WriteLine("popup: " + go.name + " closed"); };
			Scenes.Register();
			Engine.LoadFirstScene("LaunchPage");
		}

		public void Run(TextReader input)
		{
			string line;
			while (!Engine.hasQuit && (line = input.ReadLine()) != null)
			{
				if (!Execute(line))
					break;
			}
		}

		public void Run(string commands) => Run(new StringReader(commands));

		public bool Execute(string line)
		{
			line = line.Split('#')[0].Trim();
			if (line.Length == 0)
				return true;
			m_Out.WriteLine("> " + line);
			var args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (args[0])
			{
				case "quit":
					return false;
				case "wait":
					Wait(Number(args, 1, 1));
					break;
				case "click":
					if (Press(args[1], out var at))
					{
						Engine.SetPointer(at, true);
						Engine.Step();
						Engine.SetPointer(at, false);
						Engine.Step();
					}
					break;
				case "drag":
					if (Press(args[1], out var from) && Find(args[2], out var to))
						Drag(from, to, Number(args, 3, 0.5f));
					break;
				case "pinch":
					if (Press(args[1], out var p))
						Pinch(p);
					break;
				case "key":
					Engine.PressKey(Enum.Parse<KeyCode>(args[1], true));
					Engine.Step();
					break;
				case "tree":
					Tree(args.Length > 1 ? GameObject.Find(args[1])?.transform : null);
					break;
				default:
					m_Out.WriteLine("unknown command: " + args[0]);
					break;
			}
			return !Engine.hasQuit;
		}

		static float Number(string[] args, int index, float fallback) =>
			args.Length > index ? float.Parse(args[index], CultureInfo.InvariantCulture) : fallback;

		static void Wait(float seconds)
		{
			for (int i = 0; i < Mathf.RoundToInt(seconds / Engine.FrameTime) && !Engine.hasQuit; i++)
				Engine.Step();
		}

		// A path of an active object, or x,y in world units, as a screen point.
		bool Find(string target, out Vector2 screen)
		{
			var xy = target.Split(',');
			if (xy.Length == 2)
			{
				screen = Camera.main.WorldToScreenPoint(new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
				return true;
			}
			var go = GameObject.Find(target);
			screen = go ? Camera.main.WorldToScreenPoint(go.transform.position) : Vector2.zero;
			if (!go)
				m_Out.WriteLine("no active object: " + target);
			return go;
		}

		// A press lands only on the screen.
		bool Press(string target, out Vector2 screen)
		{
			if (!Find(target, out screen))
				return false;
			if (screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height)
				return true;
			m_Out.WriteLine("off screen: " + target);
			return false;
		}

		static void Drag(Vector2 from, Vector2 to, float hold)
		{
			Engine.SetPointer(from, true);
			Engine.Step();
			const int moveFrames = 18;
			for (int i = 1; i <= moveFrames; i++)
			{
				Engine.SetPointer(Vector2.Lerp(from, to, i / (float)moveFrames), true);
				Engine.Step();
			}
			Wait(hold);
			Engine.SetPointer(to, false);
			Engine.Step();
		}

		// Two fingers put down apart, then one put down again close to the other: the press BeanPopup detects.
		static void Pinch(Vector2 at)
		{
			Engine.SetTouches(Touch(0, at.x - 120, at.y, TouchPhase.Began), Touch(1, at.x + 120, at.y, TouchPhase.Began));
			Engine.Step();
			Engine.SetTouches(Touch(0, at.x - 60, at.y, TouchPhase.Moved), Touch(1, at.x + 60, at.y, TouchPhase.Moved));
			Engine.Step();
			// The fingers leave with no TouchPhase.Ended frame: the touches are simply gone on the
			// next step. Unity on a device reports each touch as Ended in the frame its finger
			// lifts.
			Engine.SetTouches();
			Engine.Step();
		}

		static Touch Touch(int id, float x, float y, TouchPhase phase) => new Touch { fingerId = id, position = new Vector2(x, y), phase = phase };

		void Tree(Transform root)
		{
			if (root != null)
				Tree(root, 0);
			else
				foreach (var go in Engine.Roots())
					Tree(go.transform, 0);
		}

		void Tree(Transform t, int depth)
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			m_Out.WriteLine(new string(' ', depth * 2) + Describe(t.gameObject));
			foreach (Transform child in t)
				Tree(child, depth + 1);
		}

		static string Describe(GameObject go)
		{
			var sb = new StringBuilder(go.name);
			foreach (var c in go.GetComponents<Component>())
			{
				switch (c)
				{
					case Text text: sb.Append(" text=\"" + text.text + "\""); break;
					case Image image: sb.Append(" image=" + (image.sprite ? image.sprite.name : "none")); break;
					case RawImage raw: sb.Append(" image=" + (raw.texture ? raw.texture.name : "none")); break;
					case SpriteRenderer sr: sb.Append(sr.enabled ? " sprite=" + (sr.sprite ? sr.sprite.name : "none") : " hidden"); break;
					case Toggle toggle: sb.Append(toggle.isOn ? " on" : " off"); break;
					case Animator animator: sb.Append(" anim=" + animator.state); break;
					case SkeletonAnimation skeleton: sb.Append(" anim=" + skeleton.AnimationName); break;
					case ParticleSystem ps: if (ps.isPlaying) sb.Append(" playing"); break;
				}
				if (c is Graphic g && g.color != Color.white) sb.Append(" color=" + g.color);
				if (c is SpriteRenderer s && s.color != Color.white) sb.Append(" color=" + s.color);
			}
			var scale = go.transform.localScale;
			if (scale.x == 0 || scale.y == 0)
				sb.Append(" scale=0");
			return sb.ToString();
		}
	}
}
