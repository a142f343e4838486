// The stand-in engine's host API (Unity has no such class): the host program and tests run frames,
// feed the input device and reset the engine through it. Game code does not call it.
using System;

namespace UnityEngine
{
	public static class Host
	{
		// Fixed frame step, so runs repeat.
		public const float FrameTime = 1f / 60f;
		static bool inFrame;

		// Called with the placeholder root of each scene that is loaded (named after the scene, or its
		// index): the host puts there what the scene file would hold (scene 0: the game's start object).
		public static Action<GameObject> SceneLoaded;

		// Called with each placeholder prefab that Resources.Load<GameObject> makes (named after the last part of its
		// path), before the caller gets it: the host puts there what the prefab file would hold.
		public static Action<GameObject> PrefabLoaded;

		// Set by Application.Quit; the host ends its frame loop.
		public static bool QuitRequested { get; internal set; }

		// One frame: advance Time, pending Starts, Update, LateUpdate, then the Destroy calls of the frame
		// take effect and the input edges end.
		// (Coroutines are the framework's: its CoroutineTaskManager runs them from Update/LateUpdate.)
		public static void Frame()
		{
			if (inFrame) throw new InvalidOperationException("Host.Frame called from inside a frame");
			inFrame = true;
			try
			{
				Time.Advance();
				Engine.Each(mb => { if (mb.awoken && !mb.started) { mb.started = true; Engine.Call(mb, "Start"); } });
				Engine.Each(mb => { if (mb.started) Engine.Call(mb, "Update"); });
				Engine.Each(mb => { if (mb.started) Engine.Call(mb, "LateUpdate"); });
				Engine.ProcessDestroys();
				Input.EndFrame();
			}
			finally { inFrame = false; }
		}

		// Runs frames until the condition holds (checked before each frame and after the last), at most
		// maxFrames, stopping early at Application.Quit; returns whether the condition was met.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !QuitRequested; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		// For tests: destroys every object (OnDisable/OnDestroy run), forgets loaded assets and scenes,
		// and resets Time, Random, Input and the in-memory PlayerPrefs (re-read from file on next use).
		public static void Reset()
		{
			Engine.Clear();
			Resources.Clear();
			Application.Reset();
			PlayerPrefs.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Random.seed = 0;
			QuitRequested = false;
			SceneLoaded = null;
			PrefabLoaded = null;
		}

		// The app goes to (true) or returns from (false) the background: OnApplicationPause(bool) is sent
		// to the active MonoBehaviours.
		public static void SetPaused(bool paused) { Engine.Each(mb => Engine.Message(mb, "OnApplicationPause", paused)); }

		// The input device: touches stay until changed (Began/Moved turn Stationary after a frame,
		// Ended/Canceled ones go); a key stays held until released.
		public static void SetTouches(params Touch[] touches) { Input.touchList = (Touch[])(touches ?? new Touch[0]).Clone(); }
		public static void SetKey(KeyCode key, bool pressed) { Input.SetKey(key, pressed); }
		// The device's connection, as Application.internetReachability reports it (Reset: local network).
		public static void SetInternetReachability(NetworkReachability value) { Application.internetReachability = value; }
	}
}
