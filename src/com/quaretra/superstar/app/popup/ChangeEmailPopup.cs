/*
 * Lets a locally authenticated user change the sign-in email. It shows the current account code,
 * checks the new email and the password on every label update, and sends them through
 * LoginControl.ChangeEmail while the popup is hidden behind a loading indicator. On success, a
 * confirmation ends the popup with Ok and the caller's changeCallback. On an invalid email,
 * invalid password or duplicate, a notice brings the popup back with the password cleared; any
 * other result goes to ApiExceptControl.Except.
 */
using System;
using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
    public class ChangeEmailPopup : Popup
    {
        public class Params : Popup.Params
        {
            public string btnChangeText;
            public Action changeCallback;
        }

        public UILabel EmailOldHeader;
        public UILabel EmailOldText;

        public UIInput EmailInput;
        public UILabel EmailHeader;
        public UILabel EmailDummy;

        public UIInput PWInput;
        public UILabel PWHeader;
        public UILabel PWDummy;

        public UILabel Verify;

        public CommonButton BtnChange;

		/// <summary>
		/// The handlers added here are removed in OnDestroy; the two lists must stay in step.
		/// </summary>
		protected override void OnAwake( ) 
        {
			EmailInput.onUpdateLabel += OnUpdateValidation;
            PWInput.onUpdateLabel += OnUpdateValidation;
		}

		void OnDestroy( ) 
        {
			EmailInput.onUpdateLabel -= OnUpdateValidation;
            PWInput.onUpdateLabel -= OnUpdateValidation;
		}

        protected override void OnBuild() 
        {
            base.OnBuild();

            // Only accounts using LOCAL auth may build this popup; any other provider throws
            // before any field is filled.
            if (LoginControl.Auth != AuthProvider.LOCAL) throw new Exception("BAD LOGIC");

            EmailOldHeader.text = LocaleControl.GetString(111003001);
            EmailOldText.text = LoginControl.AccountCode;

            EmailInput.text = string.Empty;
            EmailHeader.text = LocaleControl.GetString(111003002);
            EmailDummy.text = LocaleControl.GetString(111803001);

            PWInput.text = string.Empty;
            PWHeader.text = LocaleControl.GetString(111003003);
            PWDummy.text = LocaleControl.GetString(111803002);

            var param = (Params)ParamBuffer;

            BtnChange.Text = param.btnChangeText;
        }

        /// <summary>
        /// Runs on label updates of either field. Both headers go back to grey first, so only the
        /// field that is failing now turns red. The email is checked before the password, so a
        /// password message appears only after the email is valid, and the button is enabled only
        /// when both pass.
        /// </summary>
        void OnUpdateValidation(UILabel lb) 
        {
            EmailHeader.color = SignUpPopup.LabelColorGrey;
            PWHeader.color = SignUpPopup.LabelColorGrey;

            if (string.IsNullOrEmpty(EmailInput.text)) 
            {
                Verify.text = string.Empty;
                BtnChange.IsEnable = false;
            }
            else if (!EmailInput.text.IsValidEmail()) 
            {
                Verify.text = LocaleControl.GetString(111703002);
                BtnChange.IsEnable = false;
                EmailHeader.color = SignUpPopup.LabelColorInvalid;
            }
            else 
            {
                // Length limits come from LoginControl and are applied by
                // MUtilString.IsValidLengthEx.
                int minLen = LoginControl.PasswordMinLength;
                int maxLen = LoginControl.PasswordMaxLength;

                if (string.IsNullOrEmpty(PWInput.text))
                {
                    Verify.text = string.Empty;
                    BtnChange.IsEnable = false;
                }
                else if (!MUtilString.IsValidLengthEx(PWInput.text, minLen, maxLen)) 
                {
                    Verify.text = LocaleControl.GetString(111703004);
                    BtnChange.IsEnable = false;
                    PWHeader.color = SignUpPopup.LabelColorInvalid;
                }
                else
				{
                    Verify.text = string.Empty;
                    BtnChange.IsEnable = true;
                }
            }
        }

        void OnChange(GameObject go) 
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // The typed values are read before Hide, then passed to the request.
            var email = EmailInput.text;
            var password = PWInput.text;

            Hide();

            // Shared by the three retry notices: it shows the popup again with the typed email
            // kept and the password cleared.
            Action cb = delegate ()
            {
                Show();

                PWInput.text = string.Empty;
            };
            
            LoadingIndicator.Active();

            LoginControl.ChangeEmail(email, password, (result) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case LoginControl.CHANGE_EMAIL_RESULT.Ok:
                        {
                            // OnComplete runs only after the success confirmation is dismissed.
                            ViewControl.OpenChangeEmailSucceedPopup(OnComplete);
                        }
                        break;

                    case LoginControl.CHANGE_EMAIL_RESULT.InvalidEmail:
                        {
                            ViewControl.OpenChangeEmailInvalidEmailPopup(cb);
                        }
                        break;

                    case LoginControl.CHANGE_EMAIL_RESULT.InvalidPassword:
                        {
                            ViewControl.OpenChangeEmailInvalidPasswordPopup(cb);
                        }
                        break;

                    case LoginControl.CHANGE_EMAIL_RESULT.Duplicated:
                        {
                            ViewControl.OpenChangeEmailDuplicatedPopup(email, cb);
                        }
                        break;

                    default:
                        {
                            ApiExceptControl.Except();
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Takes changeCallback from ParamBuffer before Ok closes the popup, then calls it
        /// afterwards; a null callback is skipped.
        /// </summary>
        void OnComplete( ) 
        {
            var param = (Params)ParamBuffer;

            var cb = param.changeCallback;

            Ok();

            if (cb != null) cb();
        }
    }
}
