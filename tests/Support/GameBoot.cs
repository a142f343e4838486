// Test support: the game's start, as examples/Player runs it (its Content puts in what the scene and
// prefab files hold), on an emptied data folder; the test drives it as a user.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.client.command;
using UnityEngine;

namespace Tests.Support
{
	/// <summary>
	/// Clean() at a test's start, then Boot() (with a TestServer running, or NoServer()); Until runs
	/// frames until a condition, Shown/Tap/Type act once an object has been on screen for half a
	/// second; ToLobby makes a new account through the Title; Shutdown is closing the program.
	/// </summary>
	public static class GameBoot
	{
		public const string Popups = "GamePanels/Popups/";
		const string Input = Popups + "Popup_Input_1Btn(Clone)/";

		/// <summary>Closes the game and empties its data folder (the one the game fixed at its first use
		/// in the process, maybe by another test), which UNITY_STANDIN_DATA then names.</summary>
		public static void Clean()
		{
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", Path.Combine(Path.GetTempPath(), "game-boot-tests"));
			string persistent = Path.GetDirectoryName(AssetControl.PATH_FOLDER_DOCUMENT.TrimEnd('/'));
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", Path.GetDirectoryName(persistent));
			Shutdown();
			// A download of the last test may still be writing there: a few tries.
			foreach (string dir in new[] { persistent, Application.temporaryCachePath })
				for (int tries = 0; Directory.Exists(dir); ++tries)
				{
					try { Directory.Delete(dir, true); }
					catch (IOException) when (tries < 20) { Thread.Sleep(50); }
				}
		}

		/// <summary>What closing the program leaves: no game state but the data folder (the engine
		/// writes the preferences on closing).</summary>
		public static void Shutdown()
		{
			PlayerPrefs.Save();
			SystemControl.Close();
			Host.Reset();
		}

		/// <summary>Starts the program: scene 0 with the Startup object.</summary>
		public static void Boot()
		{
			global::Content.Install();
			Application.LoadLevel(0);
		}

		/// <summary>The game's server address, with nothing listening there.</summary>
		public static void NoServer()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			Environment.SetEnvironmentVariable(TestServer.ENV_URL, "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port);
			free.Stop();
		}

		/// <summary>Frames, a few ms apart so that network replies come in, until done (false after
		/// 60 s or at Application.Quit).</summary>
		public static bool Until(Func<bool> done)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!done())
			{
				if (clock.ElapsedMilliseconds > 60000 || Host.QuitRequested) return done();
				Host.Frame();
				Thread.Sleep(3);
			}
			return true;
		}

		public static bool Opened(SceneControl.SCENE_TYPE type)
		{
			return SceneControl.SceneId == type && null != SceneControl.SceneInstance && SceneControl.SceneInstance.IsOpened;
		}

		/// <summary>The object at path once it has been on screen for half a second; null if it never is.</summary>
		public static GameObject Shown(string path)
		{
			int seen = 0;
			if (Until(() => (seen = OnScreen(GameObject.Find(path)) ? seen + 1 : 0) > 30)) return GameObject.Find(path);
			Console.WriteLine("not on screen: " + path + " (scene " + SceneControl.SceneId + ")");
			return null;
		}

		static bool OnScreen(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return false;
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.localScale.x == 0f && t.localScale.y == 0f) return false;
			return true;
		}

		public static bool Tap(string path)
		{
			GameObject go = Shown(path);
			return go != null && UICamera.Click(go);
		}

		/// <summary>A first start up to the nickname popup: language (English, OK), both terms pages, new game, welcome.</summary>
		public static bool ToNickname()
		{
			bool ok = Tap(Popups + "Popup_Select_Language(Clone)/EnglishBase") && Tap(Popups + "Popup_Select_Language(Clone)/BtnOkBase");
			for (int page = 0; page < 2; ++page)
				ok = ok && Tap("Title/PolicyBase/BtnCheck") && Tap("Title/PolicyBase/AgreeCommonBtn");
			return ok && Tap("Title/SelectBase/BtnNewGame") && Tap(Popups + "Popup_Welcome_1Btn(Clone)/BtnOkBase") && Shown(Input + "input/field");
		}

		/// <summary>In the nickname popup: types the name, confirms it and the account question.</summary>
		public static bool Nickname(string nickname)
		{
			GameObject field = Shown(Input + "input/field");
			return field && UICamera.Type(field, nickname) && Tap(Input + "BtnOkBase") && Tap(Popups + "Popup_Notice_2Btn_3Msg(Clone)/BtnOkBase");
		}

		/// <summary>After Boot, a new account through the Title, up to the scene it opens (the tutorial song).</summary>
		public static bool NewAccount(string nickname)
		{
			return ToNickname() && Nickname(nickname) && Until(() => SceneControl.SceneId != SceneControl.SCENE_TYPE.Title);
		}

		/// <summary>The tutorial's two steps reported done on the account's session, as the tutorial reports them.</summary>
		public static bool TutorialDone()
		{
			bool ok = true;
			for (short step = 0; ok && step < 2; ++step)
			{
				bool done = false;
				Game.tutorialStepComplete(h => { ok = h.isSucceed; done = true; }, step);
				ok = Until(() => done) && ok;
			}
			return ok;
		}

		/// <summary>Boots and makes a new account, through the tutorial song up to the open Lobby (a
		/// TestServer must run).</summary>
		public static bool ToLobby(string nickname)
		{
			Boot();
			return ToNickname() && Nickname(nickname) && Tap("Ingame/BtnTutorialNext") && Until(() => Opened(SceneControl.SCENE_TYPE.Lobby));
		}
	}
}
