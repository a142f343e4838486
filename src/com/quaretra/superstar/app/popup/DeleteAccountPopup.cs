/*
 * Deletes the signed-in account in two steps: a warning screen, then a screen showing the account
 * code with a password entered twice. Validation runs on every label update of either password
 * field and enables OK only when both entries match and fit the configured length. Confirming
 * hides the popup and compares the password with LoginControl.LoginAccessToken, calling
 * Account.leave only on a match. Success clears login state, shows a notice and then invokes the
 * caller's deletedCallback. A mismatch or one of the listed server codes reopens step 2 with empty
 * fields.
 */
using System;
using UnityEngine;
using com.quaretra.superstar.client.command;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup
{
	public class DeleteAccountPopup : Popup
	{
        public class Params:Popup.Params
        {
            public OnDeletedCallback deletedCallback;
        }

        /// <summary>
        /// Invoked once deletion has succeeded and the completion notice has been dismissed, after
        /// the popup's Ok().
        /// </summary>
        public delegate void OnDeletedCallback();

        public UILabel WarningFull;
        public CommonButton WarningBtnOk;
        public CommonButton WarningBtnCancel;
        public UILabel WarningSmall;
		public UILabel EmailLabel;
		public UILabel EmailHeader;
		public UIInput PWInput;
		public UILabel PWHeader;
		public UILabel PWDummy;
		public UIInput PWReInput;
		public UILabel PWReHeader;
		public UILabel PWReDummy;
		public UILabel Verify;
		public CommonButton InputBtnOk;
		public CommonButton InputBtnCancel;
        public UICache Step1;
        public UICache Step2;

        protected override void OnAwake()
        {
            PWInput.onUpdateLabel += this.OnUpdateValidation;
            PWReInput.onUpdateLabel += this.OnUpdateValidation;
        }

        private void OnDestroy()
		{
            PWInput.onUpdateLabel -= this.OnUpdateValidation;
            PWReInput.onUpdateLabel -= this.OnUpdateValidation;
        }

		/// <summary>
		/// Every build clears both password fields and returns to the warning step. Both OK buttons
		/// share one label string, and both Cancel buttons share another.
		/// </summary>
		protected override void OnBuild()
		{
            base.OnBuild();

			WarningFull.text = LocaleControl.GetString(111903001);
            WarningSmall.text = LocaleControl.GetString(111903002);
            EmailHeader.text = LocaleControl.GetString(111903003);
            EmailLabel.text = LoginControl.AccountCode;
            PWInput.text = string.Empty;
            PWHeader.text = LocaleControl.GetString(111903004);
            PWDummy.text = LocaleControl.GetString(111903006);
            PWReInput.text = string.Empty;
            PWReHeader.text = LocaleControl.GetString(111903005);
            PWReDummy.text = LocaleControl.GetString(111903006);
            WarningBtnOk.Text = InputBtnOk.Text = LocaleControl.GetString(111904001);
            WarningBtnCancel.Text = InputBtnCancel.Text = LocaleControl.GetString(111904002);

			ShowStep(1);
        }

		private void OnUpdateValidation(UILabel lb)
		{
			// Headers go back to grey on each call and turn to the invalid color only in the
			// mismatch or length branches.
			PWHeader.color = SignUpPopup.LabelColorGrey;
			PWReHeader.color = SignUpPopup.LabelColorGrey;

			// Each bound is read from its config key, with LoginControl's bound as the default.
			int minPWLength = ConfigControl.GetSafe(LoginControl.PasswordMinLength, client.model.type.GameConfig.MIN_PASSWORD_COUNT);
			int maxPWLength = ConfigControl.GetSafe(LoginControl.PasswordMaxLength, client.model.type.GameConfig.MAX_PASSWORD_COUNT);

			// Checks run in order, so an empty field shows no message and a mismatch is reported
			// before length. For example, "abc" and "abd" show the mismatch text even if both are
			// too short.
			if(string.IsNullOrEmpty(PWInput.text) || string.IsNullOrEmpty(PWReInput.text))
			{
				Verify.text = string.Empty;
				InputBtnOk.IsEnable = false;
			}
			else if(PWInput.text != PWReInput.text)
			{
				Verify.text = LocaleControl.GetString(111703003);
				InputBtnOk.IsEnable = false;
				PWHeader.color = SignUpPopup.LabelColorInvalid;
				PWReHeader.color = SignUpPopup.LabelColorInvalid;				
			}
			else if(false == PWInput.text.IsValidLengthEx(minPWLength, maxPWLength) ||
				false == PWReInput.text.IsValidLengthEx(minPWLength, maxPWLength))
			{
				Verify.text = LocaleControl.GetString(111703004);
				InputBtnOk.IsEnable = false;
				PWHeader.color = SignUpPopup.LabelColorInvalid;
				PWReHeader.color = SignUpPopup.LabelColorInvalid;
			}
			else
			{
				Verify.text = string.Empty;
				InputBtnOk.IsEnable = true;
			}
		}

        /// <summary>
        /// Activates Step1 for 1 and Step2 for 2; any other value hides both.
        /// </summary>
        private void ShowStep(int step)
        {
            Step1.gameObject.SetActive((1 == step));
            Step2.gameObject.SetActive((2 == step));
        }

        private void OnCancel(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_CANCEL);
            this.Close();
        }

        /// <summary>
        /// Step 1's OK only advances to the password step; no request is sent yet.
        /// </summary>
        private void OnDeleteStep1(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_DECIDE);

            ShowStep(2);
        }

		private void OnDeleteStep2(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_DECIDE);
			string pw = PWInput.text;
			// The popup is hidden while the request and notices run. The retry paths call Show()
			// again; the ApiExceptControl path does not.
			Hide();
            LoadingIndicator.Active();
			// Only a password equal to LoginControl.LoginAccessToken reaches the server; any other
			// input goes straight to the failure notice in the else branch.
			if(pw.CompareTo(LoginControl.LoginAccessToken) == 0)
			{
				// Account.leave receives the callback first, then the auth value, the account code
				// and the entered password.
				Account.leave(delegate(NetworkHandler handle)
				{
                    LoadingIndicator.Complete();
					if(handle.isSucceed)
					{
                        // UserControl.Close and LoginControl.ClearAccount run before the notice
                        // opens; OnComplete runs only after the notice is dismissed.
                        UserControl.Close();

                        LoginControl.ClearAccount();

                        Popup.Params parameter = new Popup.Params();
                        parameter.icon = LocaleControl.GetString(112001001);
                        parameter.title = LocaleControl.GetString(112002001);
                        parameter.message = LocaleControl.GetString(112003001);
                        parameter.btnOkText = LocaleControl.GetString(112004001);
                        
                        Popup.Open("Popup_Notice_1Btn", parameter, delegate(Popup pop2, Popup.Result btn2)
						{
                            OnComplete();
							return;
						}
						);
					}
					else
					{
						switch(handle.code)
						{
						// Only these server codes reopen step 2 with cleared fields; any other
						// code opens the shared failure popup.
						case -3002:
						case -3000:
						case -3027:
						case -3019:
							Popup.Params parameter = new Popup.Params();
                            parameter.icon = LocaleControl.GetString(112101001);
                            parameter.title = LocaleControl.GetString(112102001);
                            parameter.message = LocaleControl.GetString(112103001);
                            parameter.btnOkText = LocaleControl.GetString(112104001);
                            
                            Popup.Open("Popup_Notice_1Btn", parameter, delegate(Popup pop, Popup.Result btn)
							{
								PWInput.text = string.Empty;
								PWReInput.text = string.Empty;
								
								this.Show();
								this.ShowStep(2);
								
								return;
							}
							);
							break;
						default:
							ApiExceptControl.Except(handle.code);
							break;
						}
					}
					
					return;
				}
				, LoginControl.Auth, LoginControl.AccountCode, pw);
			}
			else
			{
                // No request was made on this path, so the indicator is completed here before
                // showing the same failure notice used for the listed server codes.
                LoadingIndicator.Complete();
				Popup.Params parameter = new Popup.Params();
				parameter.icon = LocaleControl.GetString(112101001);
				parameter.title = LocaleControl.GetString(112102001);
				parameter.message = LocaleControl.GetString(112103001);
				parameter.btnOkText = LocaleControl.GetString(112104001);
				
				Popup.Open("Popup_Notice_1Btn", parameter, delegate(Popup pop, Popup.Result btn)
				{
					// Both fields are emptied before step 2 is shown again, so the password must
					// be typed twice anew.
					PWInput.text = string.Empty;
					PWReInput.text = string.Empty;
					
					this.Show();
					this.ShowStep(2);
					
					return;
				}
				);
			}
		}

        /// <summary>
        /// Sends the tracking event first, then reads the callback from ParamBuffer before calling
        /// Ok() and invokes it afterward; a null callback is skipped.
        /// </summary>
        void OnComplete()
        {
            OnDeletedCallback callback = ((Params)ParamBuffer).deletedCallback;

            SYSALIXTapjoyControl.TrackEvent("User", "Leave", null, null, "Regular", 1, null, 0, null, 0);

            Ok();

            if (callback != null)
            {
                callback();
            }
        }
    }
}
