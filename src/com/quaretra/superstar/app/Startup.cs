using System;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.popup;

namespace com.quaretra.superstar.app
{
	/// <summary>
	/// The boot object of scene 0: opens the static systems and the Entry scene, then drives the
	/// network, the current scene and the back key every frame. A restart reloads scene 0, whose
	/// new Startup takes over before Restart destroys the old one.
	/// </summary>
	public class Startup : MonoBehaviour
	{
		public static Startup Instance { get; private set; }

		public UICamera MainUICamera;
		public GameObject tapjoyComponent;

		DateTime PausedAt;

		void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
			Define.InitMarketStatus();
			VersionControl.Open();
			ObserverMap.Open();
			SSP.Open();
			ViewControl.Open(MainUICamera);
			NetworkControl.Open();
			SceneControl.OpenScene(SceneControl.SCENE_TYPE.Entry);
		}

		void Update()
		{
			// The old object lives on for a few frames after a restart's reload; only the current one runs.
			if (Instance != this)
				return;
			NetworkControl.Update();
			NetworkControl.CheckTimeSync();
			SceneControl.Update();
			if (Input.GetKeyDown(KeyCode.Escape))
				OnBackKey();
		}

		static void OnBackKey()
		{
			if (0 < Popup.OpenCount)
			{
				if (Popup.Focused)
					Popup.Focused.OnBack();
			}
			else if (SceneControl.IsEnableBackButton && !ViewControl.IsScreenLocked && null != SceneControl.SceneInstance)
			{
				SceneControl.SceneInstance.Back();
			}
		}

		void OnApplicationPause(bool pause)
		{
			if (Instance != this)
				return;
			if (pause)
			{
				PausedAt = DateTime.UtcNow;
				SceneControl.AppSuspend();
			}
			// Back after more than RestartDelay seconds away (0: never) the game restarts.
			else if (0 < SystemControl.RestartDelay && SystemControl.RestartDelay < (DateTime.UtcNow - PausedAt).TotalSeconds)
				SystemControl.Reset();
			else
				SceneControl.AppResume();
		}

		void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}
	}
}
