// Stand-in for the Unity engine's Time, Debug, Application, PlayerPrefs, Screen and Input (the engine is
// not on this machine). Time runs in fixed frames (Host.FrameTime); data folders come from
// $UNITY_STANDIN_DATA (default: <temp>/unity-standin), the streaming assets are the ones the game ships (as
// Resources: $UNITY_STANDIN_STREAMING or src/StreamingAssets); Input and the connection are fed by
// the host through Host.Set*.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
	public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Spanish, Unknown }

	public static class Time
	{
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		/// <summary>
		/// This follows the fixed-frame clock, not the wall clock as in Unity, so it moves only
		/// when the host advances a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float unscaledDeltaTime { get { return Host.FrameTime; } }
		public static float deltaTime { get { return Host.FrameTime * timeScale; } }

		internal static void Advance() { time += deltaTime; unscaledTime += unscaledDeltaTime; frameCount++; }
		internal static void Reset() { time = 0f; unscaledTime = 0f; frameCount = 0; timeScale = 1f; }
	}

	// The log goes to standard output.
	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		static void Write(string kind, object message) { Console.Out.WriteLine(kind + (message ?? "Null")); }
	}

	public static class Application
	{
		static string Folder(string sub)
		{
			string root = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
			if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), "unity-standin");
			string dir = Path.Combine(root, sub);
			Directory.CreateDirectory(dir);
			return dir;
		}
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string streamingAssetsPath { get { return Resources.Shipped("UNITY_STANDIN_STREAMING", "StreamingAssets") ?? Folder("streaming"); } }

		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;

		public static RuntimePlatform platform
		{
			get
			{
				// This never gives an editor value, unlike Unity running inside its editor.
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				// Only seven languages are known here, and any other culture gives Unknown, where
				// Unity names many more.
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "zh": return SystemLanguage.Chinese;
					case "en": return SystemLanguage.English;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					case "es": return SystemLanguage.Spanish;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		// Ends the host's frame loop (Host.QuitRequested); saves the preferences as the engine does.
		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.QuitRequested = true;
		}

		// No browser here: the request is logged.
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		// Scenes: no scene file exists, so a load makes a blank placeholder root named after the scene
		// (by index: the number). A single load ends the old scene: what is not DontDestroyOnLoad is destroyed at once,
		// as a finished load has unloaded it.
		public static void LoadLevel(string name) { Load(name, -1, false); }
		public static void LoadLevel(int index) { Load(null, index, false); }
		public static void LoadLevelAdditive(string name) { Load(name, -1, true); }
		public static void LoadLevelAdditive(int index) { Load(null, index, true); }
		/// <summary>
		/// The load is finished before this returns, unlike in Unity, which loads over later
		/// frames.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name) { Load(name, -1, false); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { Load(name, -1, true); return new AsyncOperation(); }

		static void Load(string name, int index, bool additive)
		{
			name = name ?? index.ToString(CultureInfo.InvariantCulture);
			if (!additive)
			{
				foreach (GameObject go in Engine.objects.ToArray())
					if (!go.asset && !go.dontDestroy && go.transform.parent == null) Engine.DestroyNow(go);
			}
			GameObject root = new GameObject(name) { placeholder = true };
			if (Host.SceneLoaded != null) Host.SceneLoaded(root);
		}

		internal static void Reset() { targetFrameRate = -1; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
	}

	// Kept in memory and written to <persistentDataPath>/PlayerPrefs.txt by Save (and Application.Quit).
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values()
		{
			string path = FilePath;
			if (values != null && loadedFrom == path) return values;
			values = new Dictionary<string, object>();
			loadedFrom = path;
			if (!File.Exists(path)) return values;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split(' ');
				if (p.Length != 3) continue;
				string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
				if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else values[key] = v;
			}
			return values;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values().TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values().TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values().TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Values()[key] = value; }
		public static void SetFloat(string key, float value) { Values()[key] = value; }
		public static void SetString(string key, string value) { Values()[key] = value ?? ""; }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteKey(string key) { Values().Remove(key); }
		public static void DeleteAll() { Values().Clear(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in Values())
			{
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				if (kv.Value is float f) v = f.ToString("R", CultureInfo.InvariantCulture);
				lines.Add(kind + " " + Uri.EscapeDataString(kv.Key) + " " + Uri.EscapeDataString(v));
			}
			File.WriteAllLines(FilePath, lines);
		}

		// Host.Reset: forget the memory copy; the next access reads the file again.
		internal static void Reset() { values = null; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// A screen of the game's layout size (1136x640) until SetResolution changes it.
	public static class Screen
	{
		public static int width { get; private set; } = 1136;
		public static int height { get; private set; } = 640;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		/// <summary>
		/// The fullscreen argument is ignored here, unlike Unity, which applies it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
		internal static void Reset() { width = 1136; height = 640; sleepTimeout = SleepTimeout.SystemSetting; }

		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	// The device is a stand-in: Host.SetTouches and SetKey feed it (no mouse: its button stays up).
	// Down edges last one frame; Began/Moved touches turn Stationary and Ended/Canceled ones go.
	public static class Input
	{
		internal static Touch[] touchList = new Touch[0];
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		internal static void SetKey(KeyCode key, bool pressed)
		{
			if (!pressed) held.Remove(key);
			else if (held.Add(key)) down.Add(key);
		}

		internal static void EndFrame()
		{
			down.Clear();
			List<Touch> next = new List<Touch>();
			foreach (Touch t in touchList)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
				Touch s = t;
				s.phase = TouchPhase.Stationary;
				next.Add(s);
			}
			touchList = next.ToArray();
		}

		internal static void Reset() { touchList = new Touch[0]; held.Clear(); down.Clear(); mousePosition = Vector3.zero; multiTouchEnabled = true; }
	}
}
