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
			Assert.True(ToNickname() && Nickname("Mira"));
			Assert.True(Until(() => SceneControl.SceneId != SCENE.Title));
			for (short step = 0; step < 2; ++step)
			{
				bool ok = false, done = false;
				Game.tutorialStepComplete((Handler h) => { ok = h.isSucceed; done = true; }, step);
				Assert.True(Until(() => done) && ok);
			}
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
