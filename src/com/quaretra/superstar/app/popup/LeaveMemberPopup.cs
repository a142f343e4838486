/*
 * Runs the account-leave confirmation. The user types their nickname, and each label update checks
 * it for emptiness, length and spaces, enabling the delete button only when it passes. On delete,
 * the entered name is compared with the signed-in nickname. On a match, the leave request is sent
 * with the stored login credentials, and on success the local session is cleared and a notice
 * opens whose dismissal runs OnComplete. OnComplete closes the popup and fires the caller's
 * deletedCallback. A mismatch or a failed request brings this popup back for another try.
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

namespace com.quaretra.superstar.app.popup {
	public class LeaveMemberPopup : Popup {
		public class Params : Popup.Params {
			public OnDeletedCallback deletedCallback;
			public Params() {}
		}
		public delegate void OnDeletedCallback();

		#region Leave
		protected override void OnBuild ()
		{
			base.OnBuild ();
			Params pms = (Params)ParamBuffer;

			NicknameInput.text = string.Empty;
			NicknameDummy.text = LocaleControl.GetString(112203002);

			// Limits are copied here once per build, so OnUpdateValidation keeps using the values
			// that were current when the popup opened.
			NicknameMinCount = LoginControl.NicknameMinLength;
			NicknameMaxCount = LoginControl.NicknameMaxLength;
		}					
		#endregion
		
		#region Leave - Accessor
		public string BtnDeleteText {
			set {
				if (BtnDeleteLabel != null) {
					BtnDeleteLabel.text = value ?? string.Empty;
				}
			}
			get {
				return (BtnDeleteLabel != null) ? BtnDeleteLabel.text : string.Empty;
			}
		}
		/// <summary>
		/// Returns null when BtnDeleteBase or its GameObject is missing, or when the object has no
		/// CommonButton.
		/// </summary>
		public CommonButton BtnDeleteAsCommon {
			get {
				if (BtnDeleteBase != null && BtnDeleteBase.gameObject) {
					return BtnDeleteBase.gameObject.GetComponent<CommonButton>();
				}
				return null;
			}
		}			
		#endregion
		
		#region Leave - Members
		public UIInput NicknameInput;
		public UILabel NicknameLabel;
		public UILabel NicknameDummy;
		public UILabel Verify;
		
		public UICache BtnDeleteBase;
		public UILabel BtnDeleteLabel;
		
		private int NicknameMinCount;
		private int NicknameMaxCount;
		#endregion

		#region Leave - Evnet Handler
		protected override void OnAwake ()
		{
			NicknameInput.onUpdateLabel += OnUpdateValidation;
		}

		private void OnDestroy ()
		{
			NicknameInput.onUpdateLabel -= OnUpdateValidation;
		}

		/// <summary>
		/// Rules are checked in the order empty, length, space, and the first that fails sets its
		/// message in Verify and disables the button; a too-short name containing a space shows
		/// only the length message.
		/// </summary>
		private void OnUpdateValidation(UILabel lb) {
			if (string.IsNullOrEmpty(NicknameInput.text)) {
				Verify.text = string.Empty;
				BtnDeleteAsCommon.IsEnable = false;
			}
			else if (!MUtilString.IsValidLengthEx(NicknameInput.text, NicknameMinCount, NicknameMaxCount)) {
				Verify.text = LocaleControl.GetString(113303001);
				BtnDeleteAsCommon.IsEnable = false;
			}
			else if (NicknameInput.text.Contains(" ")) {
				Verify.text = LocaleControl.GetString(113303002);
				BtnDeleteAsCommon.IsEnable = false;
			}
			else {
				Verify.text = string.Empty;
				BtnDeleteAsCommon.IsEnable = true;
			}
		}
		#endregion
		
		#region Leave - OnClick
		private void OnDelete(GameObject go) {
			// sound
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			string nickName = NicknameLabel.text;
			// ok
			Hide();
			
			// check nickname
			if (UserControl.Nickname.Equals(nickName)) {
				LoadingIndicator.Active();
				Account.leave(delegate(Client.NetworkHandler handle) {
					LoadingIndicator.Complete();
					
					if (handle.isSucceed) {
						// The session and stored account are cleared before the notice opens, so
						// OnComplete later runs with no account signed in.
						UserControl.Close();
						LoginControl.ClearAccount();

						Popup.Params p = new Popup.Params();
						p.icon = LocaleControl.GetString(112001001);
						p.title = LocaleControl.GetString(112002001);
						p.message = LocaleControl.GetString(112003001);
						p.btnOkText = LocaleControl.GetString(112004001);
						Popup.Open("Popup_Notice_1Btn", p, delegate(Popup pop2, Popup.Result btn2) {
							OnComplete();
						});
					}
					else {
						// show
						Show();
					}
				}, LoginControl.Auth, LoginControl.AccountCode, LoginControl.LoginAccessToken);
			}
			else {
				Popup.Params p1 = new Popup.Params();
				p1.icon = LocaleControl.GetString(112101001);
				p1.title = LocaleControl.GetString(112102001);
				p1.message = LocaleControl.GetString(112103001);
				p1.btnOkText = LocaleControl.GetString(112104001);
				Popup.Open("Popup_Notice_1Btn", p1, delegate(Popup pop, Popup.Result btn) {
					// show
					Show();
					// The input is emptied after reshowing, so the button returns to disabled on
					// the next label update.
					NicknameInput.text = string.Empty;
				});
			}
		}
		
		private void OnComplete() {

			// The callback is read before Ok() runs, so it is still held once the popup has
			// closed; a null callback is skipped.
			LeaveMemberPopup.OnDeletedCallback cb = ((Params)ParamBuffer).deletedCallback;
			
			SYSALIXTapjoyControl.TrackEvent("User", "Leave", null, null, "Member", 1, null, 0, null, 0);
			Ok();
			
			if (cb != null) {
				cb.Invoke();
			}
		}
		#endregion
	}
}
