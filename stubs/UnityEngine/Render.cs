// Stand-in for Unity's rendering side, kept only as state: renderers, sprites, textures (PNG decoded), materials, cameras, animators, particles.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32, RGBA32 }
	public enum TextureWrapMode { Repeat }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color32[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		/// <summary>
		/// The format and mipChain arguments are ignored: pixels are always kept as Color32, with
		/// no mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			Resize(width, height);
		}

		void Resize(int w, int h)
		{
			width = w;
			height = h;
			m_Pixels = new Color32[w * h];
		}

		/// <summary>
		/// Out-of-range coordinates are always clamped here, whatever wrapMode says, unlike Unity,
		/// which repeats them when wrapMode is Repeat.
		/// </summary>
		public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color; }
		public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();
		public void SetPixels32(Color32[] colors) => m_Pixels = (Color32[])colors.Clone();
		/// <summary>
		/// An empty body: pixel writes are visible at once here, while Unity needs Apply to upload
		/// them to the GPU.
		/// </summary>
		public void Apply() { }

		/// <summary>
		/// With no active render texture this copies clear pixels, where Unity reads from the
		/// screen; recalculateMipMaps is ignored.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			var rt = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, rt != null ? rt.Get((int)source.x + x, (int)source.y + y) : Color.clear);
		}

		// Decodes an 8-bit grey, grey-alpha, RGB or RGBA PNG; rows are stored bottom-up as Unity does.
		public bool LoadImage(byte[] data)
		{
			// Only PNG is read here, so JPG data, palette PNGs and 16-bit PNGs give false, though
			// Unity decodes them.
			if (data == null || data.Length < 8) return false;
			int w = 0, h = 0, colorType = 0, pos = 8;
			var idat = new MemoryStream();
			while (pos + 8 <= data.Length)
			{
				int len = data[pos] << 24 | data[pos + 1] << 16 | data[pos + 2] << 8 | data[pos + 3];
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				if (type == "IHDR")
				{
					w = data[pos + 8] << 24 | data[pos + 9] << 16 | data[pos + 10] << 8 | data[pos + 11];
					h = data[pos + 12] << 24 | data[pos + 13] << 16 | data[pos + 14] << 8 | data[pos + 15];
					if (data[pos + 16] != 8) return false;
					colorType = data[pos + 17];
				}
				else if (type == "IDAT") idat.Write(data, pos + 8, len);
				pos += 12 + len;
			}
			int channels = colorType switch { 0 => 1, 4 => 2, 2 => 3, 6 => 4, _ => 0 };
			if (channels == 0 || w == 0) return false;
			idat.Position = 0;
			var raw = new MemoryStream();
			using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
			var bytes = raw.ToArray();
			int stride = w * channels;
			var prev = new byte[stride];
			Resize(w, h);
			for (int y = 0; y < h; y++)
			{
				int filter = bytes[y * (stride + 1)];
				var line = new byte[stride];
				Array.Copy(bytes, y * (stride + 1) + 1, line, 0, stride);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? line[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
					int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
					int add = filter switch { 1 => a, 2 => b, 3 => (a + b) / 2, 4 => pa <= pb && pa <= pc ? a : pb <= pc ? b : c, _ => 0 };
					line[i] = (byte)(line[i] + add);
				}
				for (int x = 0; x < w; x++)
				{
					int o = x * channels;
					byte r = line[o], g = channels >= 3 ? line[o + 1] : r, bl = channels >= 3 ? line[o + 2] : r;
					byte al = channels == 4 ? line[o + 3] : channels == 2 ? line[o + 1] : (byte)255;
					m_Pixels[(h - 1 - y) * w + x] = new Color32(r, g, bl, al);
				}
				prev = line;
			}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		Color[] m_Pixels;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		internal Color Get(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? m_Pixels[y * width + x] : Color.clear;
		internal void Fill(Color c) => Array.Fill(m_Pixels, c);
		public void Release() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture.name };
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// This never gives null: any name gives a new shader, unlike Unity, which gives null for a
		/// name it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Material(string name) { this.name = name; }
		public Material(Shader shader) : this(shader.name) { }

		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetFloat(string property, float value) => m_Floats[property] = value;
		public void SetTexture(string property, Texture value) => m_Textures[property] = value;
		public Texture GetTexture(string property) => m_Textures.TryGetValue(property, out var t) ? t : null;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.zero };

		public int positionCount
		{
			get => m_Positions.Count;
			set { while (m_Positions.Count < value) m_Positions.Add(Vector3.zero); m_Positions.RemoveRange(value, m_Positions.Count - value); }
		}

		public void SetVertexCount(int count) => positionCount = count;
		public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
	}

	public class Camera : Behaviour
	{
		internal static Camera s_Main;
		public RenderTexture targetTexture;

		// The orthographic main camera: 100 pixels to a world unit, the screen's centre at the origin.
		public static Camera main
		{
			get
			{
				// Unity gives null when no camera is tagged MainCamera; this creates a camera on
				// first use and keeps it across scene loads.
				if (!s_Main)
				{
					var go = new GameObject("Main Camera");
					DontDestroyOnLoad(go);
					go.transform.position = new Vector3(0, 0, -10);
					s_Main = go.AddComponent<Camera>();
				}
				return s_Main;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / 100, c.y + (p.y - Screen.height / 2f) / 100, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3((p.x - c.x) * 100 + Screen.width / 2f, (p.y - c.y) * 100 + Screen.height / 2f, p.z - c.z);
		}

		public void Render() { }
	}

	public static class Graphics
	{
		public static void SetRenderTarget(RenderTexture rt) => RenderTexture.active = rt;
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
			if (clearColor) RenderTexture.active?.Fill(backgroundColor);
		}
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		public string state = "";
		public void Play(string stateName) => state = stateName;
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode { One = 1 }
}
