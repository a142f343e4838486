using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// Switches screens: locks the layout, closes the current scene, loads the Unity scene named
	/// after the type in place of the old one, opens the new scene on the MainView at its root and
	/// lays out the shared panels. A request made while a switch is still loading replaces it.
	/// </summary>
	public static class SceneControl
	{
		public enum SCENE_TYPE { Entry, Title, Lobby, SelectMusic, IngameLoading, Ingame, Result, Inventory, Help }

		public delegate void OnOpenComplete();
		public delegate void OnOpenChanging();

		public static SCENE_TYPE SceneId { get; private set; }
		public static SCENE_TYPE PrevSceneId { get; private set; }
		public static Scene SceneInstance { get; private set; }
		public static int Generation { get; private set; }
		public static bool IsUpdateGC { get; set; }
		public static bool IsEnableBackButton { get; set; }

		static Coroutine Co_;
		static bool IsHidden;
		static List<UIPanel> HiddenPanels = new List<UIPanel>();

		public static void OpenScene(SCENE_TYPE type, OnOpenComplete done = null, OnOpenChanging changing = null)
		{
			if (null != Co_)
				CoroutineTaskManager.RemoveTask(Co_);
			ViewControl.HideSceneLayout();
			Co_ = CoroutineTaskManager.AddTask(OnOpenScene(type, done, changing));
		}

		static IEnumerator OnOpenScene(SCENE_TYPE type, OnOpenComplete done, OnOpenChanging changing)
		{
			// The caller's frame (often the old scene's own Update) finishes before the scene closes.
			yield return null;
			ViewControl.HideSceneLayout();
			if (null != SceneInstance)
			{
				SceneInstance.Close();
				SceneInstance = null;
				HiddenPanels.Clear();
				PrevSceneId = SceneId;
			}
			SceneId = type;
			// Grows before the new scene opens, so callbacks started by its OnOpen keep their value.
			++Generation;
			if (null != changing)
				changing();

			string name = type.ToString();
			AsyncOperation op = UnityExtension.LoadSceneAsync(name, false);
			while (!op.isDone)
				yield return null;
			if (IsUpdateGC)
			{
				IsUpdateGC = false;
				Resources.UnloadUnusedAssets();
				GC.Collect();
			}
			Co_ = null;

			GameObject root = GameObject.Find(name);
			MainView view;
			Scene scene = Create(type, root, out view);
			if (null == view)
				throw new InvalidOperationException("SceneControl: no " + type + " view at the root of scene " + name);
			SceneInstance = scene;
			Debug.Log("SceneControl: " + name + " opened");
			scene.Open(view);
			ViewControl.UpdateScene(type);
			if (IsHidden)
				HidePanels();
			ViewControl.ShowSceneLayout();
			if (null != done)
				done();
		}

		static Scene Create(SCENE_TYPE type, GameObject root, out MainView view)
		{
			switch (type)
			{
			case SCENE_TYPE.Entry: view = ViewOf<EntryView>(root); return new EntryScene();
			case SCENE_TYPE.Title: view = ViewOf<TitleView>(root); return new TitleScene();
			case SCENE_TYPE.Lobby: view = ViewOf<LobbyView>(root); return new LobbyScene();
			case SCENE_TYPE.SelectMusic: view = ViewOf<SelectMusicView>(root); return new SelectMusicScene();
			case SCENE_TYPE.IngameLoading: view = ViewOf<IngameLoadingView>(root); return new IngameLoadingScene();
			case SCENE_TYPE.Ingame: view = ViewOf<IngameView>(root); return new IngameScene();
			case SCENE_TYPE.Result: view = ViewOf<ResultView>(root); return new ResultScene();
			case SCENE_TYPE.Inventory: view = ViewOf<InventoryView>(root); return new InventoryScene();
			case SCENE_TYPE.Help: view = ViewOf<HelpView>(root); return new HelpScene();
			}
			throw new ArgumentOutOfRangeException("type", type, null);
		}

		static MainView ViewOf<T>(GameObject root) where T : MainView
		{
			return root ? root.GetComponent<T>() : null;
		}

		public static void Update()
		{
			if (null != SceneInstance && SceneInstance.IsOpened)
				SceneInstance.Update();
		}

		/// <summary>
		/// Behind a full-screen popup the scene's panels stop drawing; ShowScene turns back on only
		/// the panels HideScene turned off.
		/// </summary>
		public static void HideScene()
		{
			IsHidden = true;
			HidePanels();
		}

		public static void ShowScene()
		{
			IsHidden = false;
			foreach (UIPanel p in HiddenPanels)
			{
				if (p)
					p.enabled = true;
			}
			HiddenPanels.Clear();
		}

		static void HidePanels()
		{
			if (null == SceneInstance || !SceneInstance.IsOpened)
				return;
			foreach (UIPanel p in SceneInstance.MainViewComponent.GetComponentsInChildren<UIPanel>())
			{
				if (p.enabled)
				{
					p.enabled = false;
					HiddenPanels.Add(p);
				}
			}
		}

		public static void AppSuspend()
		{
			if (null != SceneInstance && SceneInstance.IsOpened)
				SceneInstance.AppSuspend();
		}

		public static void AppResume()
		{
			if (null != SceneInstance && SceneInstance.IsOpened)
				SceneInstance.AppResume();
		}

		/// <summary>
		/// Stops a pending switch and closes the current scene (SystemControl.Close, before a restart).
		/// </summary>
		public static void Close()
		{
			if (null != Co_)
				CoroutineTaskManager.RemoveTask(Co_);
			Co_ = null;
			if (null != SceneInstance)
				SceneInstance.Close();
			SceneInstance = null;
			HiddenPanels.Clear();
			IsHidden = false;
			IsEnableBackButton = false;
			IsUpdateGC = false;
			SceneId = PrevSceneId = SCENE_TYPE.Entry;
		}
	}
}
