using System;
using com.quaretra.superstar.app.control;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Profile
{
	// A new player in the Lobby (a first start on an emptied data folder, against the game server
	// stand-in), with the profile popups' prefabs; taps and typing as a user's.
	public abstract class ProfileTest : IDisposable
	{
		protected const string Info = GameBoot.Popups + "Popup_Info(Clone)/";
		protected readonly TestServer Server;

		protected ProfileTest()
		{
			GameBoot.Clean();
			Server = TestServer.Start();
			Start();
			Tap(GameBoot.Popups + "Popup_Select_Language(Clone)/EnglishBase");
			Assert.True(GameBoot.ToNickname() && GameBoot.Nickname("Mira"));
			GameBoot.Until(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame); if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame) SceneControl.OpenScene(SceneControl.SCENE_TYPE.Lobby);
			foreach (int id in new[] { 40504001, 40504002, 41204001, 41204002, 41204003, 41304001, 41304002, 41304003, 110304001, 110704001, 110804001, 111104001, 111204001, 111404001, 111504001, 112004001, 112104001, 112404001, 114004001, 114004002, 120104001, 124304001, 142104001, 142114001, 142114002 })
				if (!com.quaretra.superstar.client.storage.Storage<int, com.quaretra.superstar.client.model.asset.LocaleData>.Contains(id)) com.quaretra.superstar.client.storage.Storage<int, com.quaretra.superstar.client.model.asset.LocaleData>.Add(id, new com.quaretra.superstar.client.model.asset.LocaleData { code32 = id, value = new[] { "T" + id, "T" + id, "T" + id } });
			PickStar("Popup_Select_Star_Force", 0);
			for (int i = 0; i < 8 && GameBoot.Shown("GamePanels/User/Profile") == null; ++i)
				if (com.quaretra.superstar.app.popup.Popup.Focused) { System.Console.WriteLine("DBG dismiss " + com.quaretra.superstar.app.popup.Popup.Focused.name); UICamera.Click(com.quaretra.superstar.app.popup.Popup.Focused.BtnOkBase.gameObject); }
			Assert.True(GameBoot.Until(() => GameBoot.Opened(SceneControl.SCENE_TYPE.Lobby)), "DBG " + SceneControl.SceneId + " " + com.quaretra.superstar.app.popup.Popup.Focused + " " + GameControl_PlayMode());
		}
		static string GameControl_PlayMode() { return com.quaretra.superstar.app.control.contents.GameControl.PlayMode + " " + com.quaretra.superstar.app.control.contents.UserControl.TutorialStepValue; }

		public void Dispose()
		{
			GameBoot.Shutdown();
			Server.Dispose();
		}

		// The program started (again) on the same data folder.
		protected static void Start()
		{
			Prefabs.Install();
			Application.LoadLevel(0);
		}

		protected static void Restart()
		{
			GameBoot.Shutdown();
			Start();
			Assert.True(GameBoot.Until(() => GameBoot.Opened(SceneControl.SCENE_TYPE.Lobby)));
		}

		protected static GameObject Tap(string path)
		{
			GameObject go = GameBoot.Shown(path);
			Assert.True(go != null && UICamera.Click(go), "tap refused: " + path + Dbg(path));
			return go;
		}

		static string Dbg(string path) { string r = ""; GameObject g = GameObject.Find(path); var U = com.quaretra.superstar.app.view.GamePanels.Instance.User; if (g == null) { g = U.Profile.gameObject; r = " missing " + (com.quaretra.superstar.app.popup.Popup.Focused ? com.quaretra.superstar.app.popup.Popup.Focused.name : "-") + " " + com.quaretra.superstar.app.popup.Popup.OpenCount + " " + com.quaretra.superstar.app.control.SceneControl.SceneInstance.GetType().Name + ((com.quaretra.superstar.app.scene.LobbyScene)com.quaretra.superstar.app.control.SceneControl.SceneInstance).State; } for (Transform t = g.transform; t != null; t = t.parent) r += " " + t.name + ":" + t.gameObject.activeSelf + ":" + t.localScale; return r; }

		protected static void Type(string path, string keys)
		{
			Assert.True(UICamera.Type(GameBoot.Shown(path), keys), "typing refused: " + path);
		}

		// The star picker: taps the star at index, then OK.
		protected static com.quaretra.superstar.app.popup.SelectPopup PickStar(string name, int index)
		{
			string path = GameBoot.Popups + name + "(Clone)/";
			com.quaretra.superstar.app.popup.SelectPopup pop = GameBoot.Shown(path + "drag/btn_ok").transform.parent.parent.GetComponent<com.quaretra.superstar.app.popup.SelectPopup>();
			Assert.True(UICamera.Click(pop.ItemObjs[index]));
			Tap(path + "drag/btn_ok");
			return pop;
		}

		// The profile card, from the status bar.
		protected static T Profile<T>(string path = "") where T : Component
		{
			Tap("GamePanels/User/Profile");
			return GameBoot.Shown(Info + path).GetComponent<T>();
		}
	}
}
