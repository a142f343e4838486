/*
 * Collects an email and password for a local-account login. Both fields are revalidated on each
 * label update, and the login button is enabled only when the email is well formed and the
 * password length lies within LoginControl's limits. On submit, the popup hides and a loading
 * indicator runs while LoginControl.Login works. The result it reports chooses the follow-up: a
 * success or restart-with-sync popup, a failure popup that reopens this one with the password
 * cleared, a purchase recovery popup that resets the system, or the general exception handler.
 */
using UnityEngine;
using System;
using System.Net.Sockets;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control.contents;

using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.type;

using System.Collections.Generic;

namespace com.quaretra.superstar.app.popup {
	public class LoginPopup : Popup {
		public delegate void OnLoginCompleteCallback();
		#region Login
		protected override void OnBuild() {
			base.OnBuild();
			
			EmailInput.text = string.Empty;
			EmailHeader.text = LocaleControl.GetString(110103001);
			EmailDummy.text = LocaleControl.GetString(111803001);
			
			PWInput.text = string.Empty;
			PWHeader.text = LocaleControl.GetString(110103002);
			PWDummy.text = LocaleControl.GetString(111803002);
			
			BtnLogin.Text = LocaleControl.GetString(110104001);
		}
		#endregion
		
		#region Login - Members
		public UIInput EmailInput;
		public UILabel EmailHeader;
		public UILabel EmailDummy;
		
		public UIInput PWInput;
		public UILabel PWHeader;
		public UILabel PWDummy;
		
		public UILabel Verify;
		
		public CommonButton BtnLogin;

		// 결과값 처리
		static private Action<bool> resultCallback = null;
		#endregion

		#region Login - Event Handler
		protected override void OnAwake() {
			EmailInput.onUpdateLabel += OnUpdateValidation;
			PWInput.onUpdateLabel += OnUpdateValidation;
		}
		
		private void OnDestroy() {
			EmailInput.onUpdateLabel -= OnUpdateValidation;
			PWInput.onUpdateLabel -= OnUpdateValidation;
		}
		
		/// <summary>
		/// Both headers start grey on every call and turn to the invalid color only for the field
		/// that fails. The password block runs after the email block and writes Verify and the
		/// button again, so its outcome replaces the email message. The button is enabled only in
		/// the last branch, which needs a valid-length password and a valid email.
		/// </summary>
		private void OnUpdateValidation(UILabel lb) {
			// default value
			EmailHeader.color = SignUpPopup.LabelColorGrey;
			PWHeader.color = SignUpPopup.LabelColorGrey;
			
			if (string.IsNullOrEmpty(EmailInput.text)) {
				Verify.text = string.Empty;
				BtnLogin.IsEnable = false;
			}
			else if (!EmailInput.text.IsValidEmail()) {
				Verify.text = LocaleControl.GetString(111703002);
				BtnLogin.IsEnable = false;
				EmailHeader.color = SignUpPopup.LabelColorInvalid;
			}
			
			int min = LoginControl.PasswordMinLength;
			int max = LoginControl.PasswordMaxLength;

			if (string.IsNullOrEmpty(PWInput.text)) {
				Verify.text = string.Empty;
				BtnLogin.IsEnable = false;		
			}
			else if (!MUtilString.IsValidLengthEx(PWInput.text, min, max)) {
				Verify.text = LocaleControl.GetString(111703004);
				BtnLogin.IsEnable = false;
				PWHeader.color = SignUpPopup.LabelColorInvalid;
			}
			else if (EmailInput.text.IsValidEmail()) {
				Verify.text = string.Empty;
				BtnLogin.IsEnable = true;
			}
		}
		#endregion
		
		#region Login - OnClick
		private void OnLogin(GameObject go) {
			// sound
			SoundFx.Play(AssetControl.SOUND_SELECT);

			string email = EmailInput.text;
			string pw = PWInput.text;
			
			// ok
			Hide();
			
			LoadingIndicator.Active();

			// The title flag is computed before the request and passed to Login, while the
			// callback reads the scene id again to pick the success popup.
			bool isTitle = false;
			if( SceneControl.SceneId == SceneControl.SCENE_TYPE.Title )
				isTitle = true;

			LoginControl.Login(AuthProvider.LOCAL, email, pw, true, isTitle, delegate(LoginControl.LOGIN_RESULT result, List<ProvideControl.Data> rewardList) {
				LoadingIndicator.Complete();

				switch (result) {
				case LoginControl.LOGIN_RESULT.Ok:

					// 타이틀씬이면 그냥 팝업만 오픈 해준다.
					if( SceneControl.SceneId == SceneControl.SCENE_TYPE.Title )
					{
						ViewControl.OpenTitleLoginSuccessPopup( delegate() {

							// On the title scene this popup stays hidden until the success popup's
							// callback closes it with Ok().
							Ok();		// 바텀 로그인 팝업 닫기
						});
					}
					// 아니면 데이터 리셋을 해준다.
					else{
						ViewControl.OpenRestartWithSyncPopup();
					}

					break;
				case LoginControl.LOGIN_RESULT.UserNotFound:
					ViewControl.OpenLoginFailedPopup(delegate() {
						// show
						Show();
						// Both failure popups reshow this popup with the email kept and the
						// password cleared, which also disables the button again.
						PWInput.text = string.Empty;
					});
					break;
				case LoginControl.LOGIN_RESULT.AuthFailed:
					ViewControl.OpenLoginServerErrorPopup(delegate() {
						// show
						Show();
						PWInput.text = string.Empty;
					});
					break;
				case LoginControl.LOGIN_RESULT.IapExcept:
					// The bool argument is true once IncompletePurchaseFailedCount reaches 3.
					// Declining sets ForceFinishIncompletePurchase first, and either answer then
					// calls SystemControl.Reset().
					ViewControl.OpenIapRecoveryFaieldPopup(delegate(bool isOk) {
						
						if(!isOk)
						{
							LoginControl.ForceFinishIncompletePurchase = true;
						}
						
						SystemControl.Reset();
					}, 3 <= LoginControl.IncompletePurchaseFailedCount );

					break;
				default:
					// 각 상황에 맞추어 Exception 처리
					ApiExceptControl.Except();
					break;
				}
			});
		}
		
		#endregion
	}
}
