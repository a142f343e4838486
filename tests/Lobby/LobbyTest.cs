using System;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.client.command;
using Tests.Support;
using UnityEngine;
using Xunit;
using static Tests.Support.GameBoot;
using Handler = com.quaretra.superstar.client.Client.NetworkHandler;
using SCENE = com.quaretra.superstar.app.control.SceneControl.SCENE_TYPE;

namespace Tests.Lobby
{
	// A player past the tutorial, in the Lobby: the first start makes the account (as a user taps it),
	// the tutorial's steps are reported done on its session, and the next start logs in to the Lobby.
	public abstract class LobbyTest : IDisposable
	{
		protected readonly TestServer Server;

		protected LobbyTest()
		{
			Clean();
			Server = TestServer.Start();
			Boot();
			Assert.True(NewAccount("Mira") && TutorialDone());
			Shutdown();
			Boot();
			Assert.True(Until(() => Opened(SCENE.Lobby)), "no Lobby");
		}

		// The attendance popup the Lobby opens for the day's first visit: today's cell takes the day's
		// reward (its reward popup, then the attendance reward popup), OK closes the calendar.
		protected static void Attend()
		{
			AttendancePopup calendar = Shown(Popups + "Popup_Attendance(Clone)").GetComponent<AttendancePopup>();
			string today = TimeControl.CurrentTime.Day.ToString();
			Assert.True(UICamera.Click(Array.Find(calendar.CalendarObjects, c => c.DayLabel.text == today).ButtonReceive.gameObject));
			Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			Press(Popups + "Popup_AttendanceReward(Clone)/BtnOkBase");
			Press(Popups + "Popup_Attendance(Clone)/BtnOkBase");
			Assert.True(Until(() => ((LobbyScene)SceneControl.SceneInstance).State == (int)LobbyScene.STATE.LeagueDone));
		}

		// A song's score this league week, reported by the stage start and completion a finished play sends.
		protected static void Score(short music, int score)
		{
			bool ok = false, done = false;
			Game.stageStart((Handler h, com.quaretra.superstar.client.model.account.Challenge c) => { ok = h.isSucceed; done = true; }, music, 0);
			Assert.True(Until(() => done) && ok);
			done = false;
			Game.stageComplete((h, list) => { ok = h.isSucceed; done = true; }, score, 0, 0, 10, 10, 20, 0, false);
			Assert.True(Until(() => done) && ok);
		}

		public void Dispose()
		{
			Shutdown();
			Server.Dispose();
		}

		protected static void Press(string path)
		{
			Assert.True(Tap(path), "tap refused: " + path);
		}
	}
}
