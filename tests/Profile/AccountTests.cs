/*
 * Drives each account job of the profile card as a user would, on the account ProfileTest makes
 * and restarts into the Lobby. Each test taps buttons and types keys, where Type appends to a
 * field and '\b' erases one character. It checks the popup's verify label and button state while
 * the input is wrong, and sees a refused server request answered by a notice that leaves state
 * unchanged. Success is then checked through LoginControl, the shown section of the card, the
 * opened scene or a restart.
 */
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.client.model.type;
using Tests.Support;
using UnityEngine;
using Xunit;
using Restart_ = com.quaretra.superstar.app.Restart;

namespace Tests.Profile
{
	// The account jobs of the profile card, each through its popup, LoginControl and the game server stand-in.
	public class AccountTests : ProfileTest
	{
		/// <summary>
		/// The credentials the members here sign up with; a refused attempt uses a value that
		/// differs from one of them.
		/// </summary>
		const string Email = "mira@example.com", Password = "secret1";

		[Fact]
		public void SignUpChecksItsFieldsThenMakesTheGuestAMember()
		{
			UserInfoPopup card = Card();
			// A new account is a guest, so the card shows the Guest section and hides the Login
			// section.
			Assert.True(card.Guest.gameObject.activeSelf && !card.Login.gameObject.activeSelf);
			Tap(Info + "My/Guest/BtnGuestSignUp");
			Tap(SignUpPopup + "Register1/BtnOk");
			// The popup's component sits on the parent of its Register2 page.
			SignUpPopup pop = GameObject.Find(SignUpPopup + "Register2").transform.parent.GetComponent<SignUpPopup>();
			Type(SignUpPopup + "Register2/EmailInput", "mira@");
			Assert.Equal(LocaleControl.GetString(111703002), pop.VerifyLabel.text);
			// Type appends, so this completes the address begun above.
			Type(SignUpPopup + "Register2/EmailInput", "example.com");
			Type(SignUpPopup + "Register2/PWInput", Password);
			// The retyped password differs from Password in its last character, so the verify
			// label shows its message and Next stays disabled.
			Type(SignUpPopup + "Register2/PWRetypeInput", "secret2");
			Assert.Equal(LocaleControl.GetString(111703003), pop.VerifyLabel.text);
			Assert.False(pop.BtnNext.IsEnable);
			// One backspace and "1" make the retyped text equal to Password.
			Type(SignUpPopup + "Register2/PWRetypeInput", "\b1");
			Assert.True(pop.BtnNext.IsEnable);
			Tap(SignUpPopup + "Register2/BtnNext");
			// The confirmation page shows the whole address, though it was typed in two parts.
			Assert.Equal(Email, pop.EmailConfirmLabel.text);

			Tap(SignUpPopup + "Register3/BtnYes");
			// Through taps OK on each popup that comes up until the Login section is visible.
			Through(() => Visible(Info + "My/Login"));
			Assert.False(card.Guest.gameObject.activeSelf);
			Assert.Equal(Email, card.LoginHeader1.text);
			// After sign-up, LoginControl holds local auth with the e-mail as account code.
			Assert.Equal(AuthProvider.LOCAL, LoginControl.Auth);
			Assert.Equal(Email, LoginControl.AccountCode);
		}

		[Fact]
		public void EmailAndPasswordChangesRefuseWrongInputAndHoldAfterARestart()
		{
			// SignUp leaves the card open on its Login section.
			SignUp(Email, Password);
			const string E = GameBoot.Popups + "Popup_Info_ChangeEmail(Clone)/";
			Tap(Info + "My/Login/BtnLoginChangeEmail");
			ChangeEmailPopup email = GameBoot.Shown(E + "BtnChange").transform.parent.GetComponent<ChangeEmailPopup>();
			Assert.Equal(Email, email.EmailOldText.text);
			Type(E + "EmailInput", "nova@");
			Assert.Equal(LocaleControl.GetString(111703002), email.Verify.text);
			Assert.False(email.BtnChange.IsEnable);
			Type(E + "EmailInput", "example.com");
			Type(E + "PWInput", "secret9");
			// The password is wrong, so the server refuses the change: a notice comes up, and
			// after OK the password field is empty.
			Tap(E + "BtnChange");
			Ok("Popup_Notice_1Btn");
			Assert.Equal("", GameBoot.Shown(E + "PWInput").GetComponent<UIInput>().text);
			Type(E + "PWInput", Password);
			Tap(E + "BtnChange");
			Through(() => LoginControl.AccountCode == "nova@example.com" && Visible(Info + "My/Login"));

			const string P = GameBoot.Popups + "Popup_Info_ChangePassword(Clone)/";
			Tap(Info + "My/Login/BtnLoginChangePassword");
			ChangePasswordPopup password = GameBoot.Shown(P + "BtnChange").transform.parent.GetComponent<ChangePasswordPopup>();
			Type(P + "PWInput", "sec");
			Assert.Equal(LocaleControl.GetString(111703005), password.Verify.text);
			Type(P + "PWInput", "ret9");
			Type(P + "PWNewInput", "newpass1");
			Type(P + "PWNewReInput", "newpass2");
			Assert.Equal(LocaleControl.GetString(111703006), password.Verify.text);
			Assert.False(password.BtnChange.IsEnable);
			Type(P + "PWNewReInput", "\b1");
			Tap(P + "BtnChange");
			Ok("Popup_Notice_1Btn");
			Type(P + "PWInput", Password);
			Tap(P + "BtnChange");
			// The test expects LoginControl.LoginAccessToken to hold the new password once the
			// change succeeds.
			Through(() => LoginControl.LoginAccessToken == "newpass1" && Visible(Info + "My/Login"));

			// the next start logs in with the changed e-mail and password
			Restart();
			// Restart logs in from the stored data, so these values show the changes were saved.
			Assert.Equal("nova@example.com", LoginControl.AccountCode);
			Assert.Equal("Mira", UserControl.Nickname);
		}

		[Fact]
		public void LoginRefusesAnUnknownAccountOrAWrongPasswordThenRestartsAsTheMember()
		{
			SignUp(Email, Password);
			const string L = GameBoot.Popups + "Popup_Info_Login(Clone)/";
			Tap(Info + "My/Login/BtnLoginAnotherLogin");
			LoginPopup login = GameBoot.Shown(L + "BtnLogin").transform.parent.GetComponent<LoginPopup>();
			Type(L + "PWInput", Password);
			Type(L + "EmailInput", "nova@");
			Assert.Equal(LocaleControl.GetString(111703002), login.Verify.text);
			Assert.False(login.BtnLogin.IsEnable);
			// An unknown account, then the right account with a wrong password; each is refused
			// with a notice and a cleared password field.
			foreach ((string email, string pw) in new[] { ("nova@example.com", Password), (Email, "secret9") })
			{
				// Twenty backspaces erase whatever address the field holds before the next one is
				// typed.
				Type(L + "EmailInput", new string('\b', 20) + email);
				Type(L + "PWInput", pw);
				Tap(L + "BtnLogin");
				Ok("Popup_Notice_1Btn");
				Assert.Equal("", GameBoot.Shown(L + "PWInput").GetComponent<UIInput>().text);
			}
			Type(L + "PWInput", Password);
			Tap(L + "BtnLogin");
			// Generation is read before the notice's OK so that the wait below can see the restart
			// that follows.
			int generation = Restart_.Generation;
			Ok("Popup_Notice_1Btn");
			Assert.True(GameBoot.Until(() => Restart_.Generation > generation && GameBoot.Opened(SceneControl.SCENE_TYPE.Lobby)));
			Assert.Equal(Email, LoginControl.AccountCode);
			Assert.Equal("Mira", UserControl.Nickname);
		}

		[Fact]
		public void LogoutConfirmedLeavesNoAccountAndGoesBackToTheTitle()
		{
			// The card never shows the section that holds the logout button (GuestWithLogout), so its
			// message is sent as the button would send it.
			UserInfoPopup card = Card();
			// RequireReceiver makes SendMessage report an error if the card has no OnLogout
			// handler; the first confirmation is canceled and must leave the account.
			card.SendMessage("OnLogout", card.BtnGuestWithLogoutLogout.gameObject, SendMessageOptions.RequireReceiver);
			Tap(GameBoot.Popups + "Popup_Notice_2Btn(Clone)/BtnCancelBase");
			Assert.True(LoginControl.IsAccountExists);
			card.SendMessage("OnLogout", card.BtnGuestWithLogoutLogout.gameObject, SendMessageOptions.RequireReceiver);
			Ok("Popup_Notice_2Btn");
			Assert.True(GameBoot.Until(() => GameBoot.Opened(SceneControl.SCENE_TYPE.Title)));
			Assert.False(LoginControl.IsAccountExists);
		}

		[Fact]
		public void GuestLeavesOnlyWithItsOwnNickname()
		{
			Card();
			const string M = GameBoot.Popups + "Popup_MemberLeave(Clone)/";
			Tap(Info + "My/Guest/BtnLeave");
			LeaveMemberPopup leave = GameBoot.Shown(M + "BtnDeleteBase").transform.parent.GetComponent<LeaveMemberPopup>();
			// The space makes this differ from the account's nickname, so deletion stays disabled.
			Type(M + "NicknameInput", "Mi ra");
			Assert.Equal(LocaleControl.GetString(113303002), leave.Verify.text);
			Assert.False(leave.BtnDeleteAsCommon.IsEnable);
			// Five backspaces erase "Mi ra", leaving a different nickname that enables the button
			// but that the server refuses.
			Type(M + "NicknameInput", "\b\b\b\b\bNova");
			Tap(M + "BtnDeleteBase");
			Ok("Popup_Notice_1Btn");
			Assert.True(LoginControl.IsAccountExists);
			Type(M + "NicknameInput", "Mira");
			Tap(M + "BtnDeleteBase");
			Ok("Popup_Notice_1Btn");
			Assert.True(GameBoot.Until(() => GameBoot.Opened(SceneControl.SCENE_TYPE.Title)));
			Assert.False(LoginControl.IsAccountExists);
		}

		[Fact]
		public void MemberDeletesTheAccountOnlyWithItsPasswordTwice()
		{
			SignUp(Email, Password);
			const string D = GameBoot.Popups + "Popup_DeleteAccount(Clone)/";
			Tap(Info + "My/Login/BtnLeave");
			DeleteAccountPopup delete = GameBoot.Shown(D + "WarningBtnOk").transform.parent.GetComponent<DeleteAccountPopup>();
			Tap(D + "WarningBtnOk");
			Type(D + "PWInput", Password);
			Type(D + "PWReInput", "secret2");
			Assert.Equal(LocaleControl.GetString(111703003), delete.Verify.text);
			Assert.False(delete.InputBtnOk.IsEnable);
			// Each field now ends in "9": the two match, so OK is enabled, but the password is
			// wrong.
			Type(D + "PWReInput", "\b9");
			Type(D + "PWInput", "\b9");
			Tap(D + "InputBtnOk");
			Ok("Popup_Notice_1Btn");
			Assert.True(LoginControl.IsAccountExists);
			Type(D + "PWInput", Password);
			Type(D + "PWReInput", Password);
			Tap(D + "InputBtnOk");
			Ok("Popup_Notice_1Btn");
			Assert.True(GameBoot.Until(() => GameBoot.Opened(SceneControl.SCENE_TYPE.Title)));
			Assert.False(LoginControl.IsAccountExists);
		}

		[Fact]
		public void ALeaveThatFailsOnTheServerShowsTheFailurePopup()
		{
			SignUp(Email, Password);
			const string D = GameBoot.Popups + "Popup_DeleteAccount(Clone)/";
			Tap(Info + "My/Login/BtnLeave");
			Tap(D + "WarningBtnOk");
			Type(D + "PWInput", Password);
			Type(D + "PWReInput", Password);
			// With the server stopped, the request fails; the exception popup appears and the
			// account is kept.
			Server.Dispose();
			Tap(D + "InputBtnOk");
			Assert.NotNull(GameBoot.Shown(GameBoot.Popups + "Popup_Exception_1Btn(Clone)"));
			Assert.True(LoginControl.IsAccountExists);
		}
	}
}
