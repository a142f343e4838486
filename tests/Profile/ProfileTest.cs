using System;
using com.quaretra.superstar.app.control;
using Tests.Support;
using UnityEngine;
using com.quaretra.superstar.app.popup;
using Xunit;

namespace Tests.Profile
{
	// A player past the tutorial in the Lobby: a first start on an emptied data folder makes the account
	// against the game server stand-in, the next start logs in; taps and typing as a user's.
	public abstract class ProfileTest : IDisposable
	{
		protected const string Info = GameBoot.Popups + "Popup_Info(Clone)/", SignUpPopup = GameBoot.Popups + "Popup_Sign_Up(Clone)/";
		protected readonly TestServer Server;

		protected ProfileTest()
		{
			GameBoot.Clean();
			Server = TestServer.Start();
			Start();
			Assert.True(GameBoot.NewAccount("Mira") && GameBoot.TutorialDone());
			Restart();
		}

		public void Dispose()
		{
			GameBoot.Shutdown();
			Server.Dispose();
		}

		// The program started (again) on the same data folder.
		protected static void Start()
		{
			GameBoot.Boot();
		}

		// The program closed and started again; the Lobby's own popups of the day (attendance,
		// league) are passed with OK.
		protected static void Restart()
		{
			GameBoot.Shutdown();
			Start();
			Through(() => GameBoot.Opened(SceneControl.SCENE_TYPE.Lobby) && Visible("GamePanels/User/Profile"));
		}

		protected static void Tap(string path)
		{
			GameObject go = GameBoot.Shown(path);
			Assert.True(go != null && UICamera.Click(go), "tap refused: " + path);
		}

		protected static void Type(string path, string keys)
		{
			Assert.True(UICamera.Type(GameBoot.Shown(path), keys), "typing refused: " + path);
		}

		// The OK button of the popup opened from the prefab of that name.
		protected static void Ok(string popup)
		{
			Tap(GameBoot.Popups + popup + "(Clone)/BtnOkBase");
		}

		// On screen now: active, no zero scale on the way up.
		protected static bool Visible(string path)
		{
			GameObject go = GameObject.Find(path);
			for (Transform t = go ? go.transform : null; t != null; t = t.parent)
				if (t.localScale.x == 0f && t.localScale.y == 0f) return false;
			return go != null;
		}

		// Taps OK on each popup that comes up (rewards, notices) until done.
		protected static void Through(Func<bool> done)
		{
			int seen = 0;
			Assert.True(GameBoot.Until(() =>
			{
				if (done()) return true;
				Popup f = Popup.Focused;
				if (f && f.IsOpened && !f.Base.transform.IsHideTransform() && ++seen > 30)
				{
					seen = 0;
					UICamera.Click(f.BtnOkBase.gameObject);
				}
				return false;
			}));
		}

		// A guest made a member through the card's sign-up (the card stays open).
		protected static void SignUp(string email, string password)
		{
			Card();
			Tap(Info + "My/Guest/BtnGuestSignUp");
			Tap(SignUpPopup + "Register1/BtnOk");
			Type(SignUpPopup + "Register2/EmailInput", email);
			Type(SignUpPopup + "Register2/PWInput", password);
			Type(SignUpPopup + "Register2/PWRetypeInput", password);
			Tap(SignUpPopup + "Register2/BtnNext");
			Tap(SignUpPopup + "Register3/BtnYes");
			Through(() => Visible(Info + "My/Login"));
		}

		// The profile card, from the status bar.
		protected static UserInfoPopup Card()
		{
			Tap("GamePanels/User/Profile");
			return GameBoot.Shown(Info).GetComponent<UserInfoPopup>();
		}
	}
}
