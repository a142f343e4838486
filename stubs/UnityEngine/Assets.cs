// Stand-in for the Unity engine's assets and Resources (the engine is not on this machine). No art ships:
// a prefab load gives a blank placeholder (Host.PrefabLoaded fills it), a texture load a blank texture; a TextAsset load reads the file
// the game ships under src/Resources (or $UNITY_STANDIN_RESOURCES) and is null when absent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		[SerializeField] protected int m_Width, m_Height;
		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	// Pixels are row-major with row 0 at the bottom, as in the engine.
	public sealed class Texture2D : Texture
	{
		Color32[] pixels;

		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

		public Color32[] GetPixels32() { return (Color32[])Pixels().Clone(); }
		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length != m_Width * m_Height)
				throw new ArgumentException("SetPixels32: array size does not match the texture");
			pixels = (Color32[])colors.Clone();
		}
		// Takes the size from a PNG or JPEG header; the pixels stay blank (nothing is drawn, no decoder).
		public bool LoadImage(byte[] data)
		{
			int w = 0, h = 0;
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = Be(data, 16, 4);
				h = Be(data, 20, 4);
			}
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + Be(data, i + 2, 2))
				{
					byte m = data[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = Be(data, i + 5, 2);
						w = Be(data, i + 7, 2);
						break;
					}
				}
			}
			if (w <= 0 || h <= 0) return false;
			m_Width = w;
			m_Height = h;
			pixels = null;
			return true;
		}
		static int Be(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | d[at + i]; return v; }

		// No GPU here: the pixels already live in memory, nothing to upload.
		public void Apply() { }
		internal void DropPixels() { pixels = null; }
		Color32[] Pixels() { return pixels ?? (pixels = new Color32[m_Width * m_Height]); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
	}

	public static class Resources
	{
		internal const int BlankTextureSize = 64;
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		internal static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if (cache.TryGetValue(key, out Object found) && found) return found;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			Object o;
			if (type == typeof(GameObject))
				o = new GameObject(last, true, true) { placeholder = true };
			else if (typeof(Component).IsAssignableFrom(type))
				o = Engine.GetOrAddBlank(Load<GameObject>(path), type);
			else if (typeof(Texture).IsAssignableFrom(type))
				o = new Texture2D(BlankTextureSize, BlankTextureSize) { name = last };
			else if (type == typeof(TextAsset))
				o = ReadText(path);
			else
				o = (Object)Activator.CreateInstance(type, true);
			if (o == null) return null;
			o.name = o.name ?? last;
			cache[key] = o;
			if (type == typeof(GameObject) && Host.PrefabLoaded != null) Host.PrefabLoaded((GameObject)o);
			return o;
		}

		static TextAsset ReadText(string path)
		{
			string root = Shipped("UNITY_STANDIN_RESOURCES", "Resources");
			if (root == null) return null;
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(path);
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(dir, name + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
			}
			return null;
		}

		// A folder the game ships: $env, else src/<name> found upwards from the program or the
		// working directory (null if none).
		internal static string Shipped(string env, string name)
		{
			string dir = Environment.GetEnvironmentVariable(env);
			if (!string.IsNullOrEmpty(dir)) return dir;
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string candidate = Path.Combine(d.FullName, "src", name);
					if (Directory.Exists(candidate)) return candidate;
				}
			return null;
		}

		// Nothing native to free in the stand-in; the loaded assets stay cached, as referenced ones would.
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		// Frees an asset's memory: the next Load of its path makes it anew; a texture drops its pixels.
		public static void UnloadAsset(Object asset)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(cache))
				if (ReferenceEquals(kv.Value, asset)) cache.Remove(kv.Key);
			(asset as Texture2D)?.DropPixels();
		}

		internal static void Clear() { cache.Clear(); }
	}
}
