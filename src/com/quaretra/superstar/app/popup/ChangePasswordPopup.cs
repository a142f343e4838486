/*
 * Lets the user change the password. It takes the current password and the new password entered
 * twice, checks them on every label update, and sends them through LoginControl.ChangePassword
 * while the popup is hidden behind a loading indicator. On success, a confirmation closes the
 * popup with Ok and then calls changeCallback. An invalid current password shows a failure notice
 * and brings the popup back with only the current password cleared; any other result goes to
 * ApiExceptControl.Except.
 */
using System;
using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
    public class ChangePasswordPopup : Popup
    {
        public class Params : Popup.Params
        {
            public string btnChangeText;
            public Action changeCallback;
        }

        public UIInput PWInput;
        public UILabel PWHeader;
        public UILabel PWDummy;

        public UIInput PWNewInput;
        public UILabel PWNewHeader;
        public UILabel PWNewDummy;

        public UIInput PWNewReInput;
        public UILabel PWNewReHeader;
        public UILabel PWNewReDummy;

        public UILabel Verify;

        public CommonButton BtnChange;

        /// <summary>
        /// All three inputs share one validation handler, and OnDestroy removes the same three.
        /// </summary>
        protected override void OnAwake()
        {
            PWInput.onUpdateLabel += OnUpdateValidation;
            PWNewInput.onUpdateLabel += OnUpdateValidation;
            PWNewReInput.onUpdateLabel += OnUpdateValidation;
        }

        void OnDestroy()
        {
            PWInput.onUpdateLabel -= OnUpdateValidation;
            PWNewInput.onUpdateLabel -= OnUpdateValidation;
            PWNewReInput.onUpdateLabel -= OnUpdateValidation;
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            PWInput.text = string.Empty;
            PWHeader.text = LocaleControl.GetString(111303001);
            PWDummy.text = LocaleControl.GetString(111803002);

            PWNewInput.text = string.Empty;
            PWNewHeader.text = LocaleControl.GetString(111303002);
            PWNewDummy.text = LocaleControl.GetString(111803002);

            PWNewReInput.text = string.Empty;
            PWNewReHeader.text = LocaleControl.GetString(111303003);
            PWNewReDummy.text = LocaleControl.GetString(111803002);

            var param = (Params)ParamBuffer;

            BtnChange.Text = param.btnChangeText;
        }

        /// <summary>
        /// The checks run in order, and the first that fails sets the message and which headers
        /// turn red: empty current password (no message), current length, either new field empty,
        /// mismatch, then new length. For example, a current password shorter than
        /// PasswordMinLength shows the length message even if the new fields differ.
        /// </summary>
        void OnUpdateValidation(UILabel lb)
        {
            PWHeader.color = SignUpPopup.LabelColorGrey;
            PWNewHeader.color = SignUpPopup.LabelColorGrey;
            PWNewReHeader.color = SignUpPopup.LabelColorGrey;

            int minLen = LoginControl.PasswordMinLength;
            int maxLen = LoginControl.PasswordMaxLength;
            
            if (string.IsNullOrEmpty(PWInput.text))
            {
                Verify.text = string.Empty;
                BtnChange.IsEnable = false;
            }
            else if (!MUtilString.IsValidLengthEx(PWInput.text, minLen, maxLen))
            {
                Verify.text = LocaleControl.GetString(111703005);
                BtnChange.IsEnable = false;
                PWHeader.color = SignUpPopup.LabelColorInvalid;
            }
            else if ( string.IsNullOrEmpty(PWNewInput.text) || string.IsNullOrEmpty(PWNewReInput.text) )
            {
                Verify.text = LocaleControl.GetString(111703007);
                BtnChange.IsEnable = false;
            }
            else if (PWNewInput.text != PWNewReInput.text )
            {
                Verify.text = LocaleControl.GetString(111703006);
                BtnChange.IsEnable = false;
                PWNewHeader.color = SignUpPopup.LabelColorInvalid;
                PWNewReHeader.color = SignUpPopup.LabelColorInvalid;
            }
            else if (!MUtilString.IsValidLengthEx( PWNewInput.text, minLen, maxLen )
                 ||   !MUtilString.IsValidLengthEx( PWNewReInput.text, minLen, maxLen ) )
            {
                Verify.text = LocaleControl.GetString(111703007);
                BtnChange.IsEnable = false;
                PWNewHeader.color = SignUpPopup.LabelColorInvalid;
                PWNewReHeader.color = SignUpPopup.LabelColorInvalid;
            }
            else
            {
                Verify.text = string.Empty;
                BtnChange.IsEnable = true;
            }
            
        }

        void OnChange(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // Only the first new-password field is sent; the second one only controls whether the
            // button is enabled.
            var password = PWInput.text;
            var passwordnew = PWNewInput.text;

            Hide();

            LoadingIndicator.Active();

            LoginControl.ChangePassword(password, passwordnew, (result) =>
             {
                 LoadingIndicator.Complete();

                 switch (result)
                 {
                     case LoginControl.CHANGE_PASSWORD_RESULT.Ok:
                         {
                             ViewControl.OpenChangePasswordSucceedPopup(OnComplete);
                         }
                         break;

                     case LoginControl.CHANGE_PASSWORD_RESULT.InvalidPassword:
                         {
                             // Only the current password is cleared; the new-password fields keep
                             // what was typed.
                             ViewControl.OpenChangePasswordFailedPopup(() =>
                             {
                                 Show();

                                 PWInput.text = string.Empty;
                             });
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
        /// Takes changeCallback before Ok closes the popup and calls it afterwards, skipping a null
        /// callback.
        /// </summary>
        void OnComplete()
        {
            var param = (Params)ParamBuffer;

            var cb = param.changeCallback;

            Ok();

            if (cb != null) cb();
        }
    }
}
