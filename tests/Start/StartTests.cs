using System;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using Tests.Support;
using UnityEngine;
using Xunit;
using static Tests.Support.GameBoot;
using SCENE = com.quaretra.superstar.app.control.SceneControl.SCENE_TYPE;

namespace Tests.Start
{
	// The start of the program, from scene 0's Startup, as examples/Player runs it.
	public class StartTests : StartTest
	{
		[Fact]
		public void FirstBootMakesAnAccountAndTheNextBootLogsInByItself()
		{
			using (TestServer server = TestServer.Start())
			{
				Boot();
				Assert.True(GameBoot.ToNickname());
				// The title's own check: OK is refused while the name is too short or empty.
				GameObject field = Shown(Popups + "Popup_Input_1Btn(Clone)/input/field");
				GameObject ok = Shown(Popups + "Popup_Input_1Btn(Clone)/BtnOkBase");
				Assert.True(UICamera.Type(field, "A"));
				Assert.False(UICamera.Click(ok));
				Assert.True(UICamera.Type(field, "\b"));
				Assert.False(UICamera.Click(ok));
				Assert.True(GameBoot.Nickname("Mira"));
				// A new account's first screen is the tutorial song; after it, the Lobby.
				Assert.True(Until(() => Opened(SCENE.IngameLoading)));
				Tap("Ingame/BtnTutorialNext");
				Assert.True(Until(() => Opened(SCENE.Lobby)));
				Assert.Equal("Mira", UserControl.Nickname);

				// A new start on the same data folder logs in with the stored account.
				Shutdown();
				Boot();
				Assert.True(Until(() => Opened(SCENE.Lobby)));
				Assert.Equal("Mira", UserControl.Nickname);
			}
		}

		[Fact]
		public void EntryEndsInItsPopupWhenTheServerCannotBeReached()
		{
			// No server: the version text cannot be read; the popup's button quits.
			NoServer();
			Boot();
			Tap(Popups + "Popup_Exception_1Btn(Clone)/BtnOkBase");
			Assert.True(Host.QuitRequested);

			// Offline: the not-connected popup; its retry, once back online, reopens the network.
			Shutdown();
			Host.SetInternetReachability(NetworkReachability.NotReachable);
			Boot();
			GameObject retry = Shown(Popups + "Popup_Exception_2Btn(Clone)/BtnOkBase");
			using (TestServer server = TestServer.Start())
			{
				Host.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
				Assert.True(UICamera.Click(retry));
				Assert.True(Until(() => Opened(SCENE.Title)));
			}
		}

		[Fact]
		public void ResetReloadsTheFirstSceneAndStartupRunsAgain()
		{
			NoServer();
			Boot();
			Assert.True(Until(() => Opened(SCENE.Entry)));
			Startup first = Startup.Instance;
			int generation = Restart.Generation;
			SystemControl.Reset();
			Assert.True(Until(() => Restart.Generation == generation + 1));
			Assert.False(first);
			Assert.True(Startup.Instance);
			Assert.True(Until(() => Opened(SCENE.Entry)));
			Shown(Popups + "Popup_Exception_1Btn(Clone)/BtnOkBase");
		}
	}
}
