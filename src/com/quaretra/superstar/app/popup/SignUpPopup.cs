/*
 * Runs a three-panel sign-up flow for guest members: an intro panel, a form panel where email and
 * password are checked as they are typed, and a confirmation panel that submits them through
 * LoginControl.ChangeAuth. OnBuild checks guest status first; other users get a notice popup
 * instead. Validation runs through onUpdateLabel handlers that are hooked in OnAwake and removed
 * in OnDestroy. OnUpdateValidation colours the field headers and gates BtnNext. State records the
 * visible panel so that OnBack can choose between going back to the form and skipping. A
 * successful sign-up leads through a success popup and a reward popup to loginCallback.
 */
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
    public class SignUpPopup : Popup
    {
        /// <summary>
        /// Header colours for the form panel: grey is the neutral state restored on every
        /// validation pass, and red marks the fields that currently fail.
        /// </summary>
        public static readonly Color LabelColorGrey = new Color(0.7f, 0.7f, 0.7f);     // #b3b3b3
        public static readonly Color LabelColorValid = new Color(0.2f, 1f, 0.2f);      // #33ff33
        public static readonly Color LabelColorInvalid = new Color(1f, 0f, 0f);        // #ff0000

        public UILabel GiftLabel;
        public UILabel SaveLabel;

        /// <summary>
        /// Set only by the three Show methods, so it always names the panel that was activated
        /// last.
        /// </summary>
        public STATE State { get; private set; }

        /// <summary>
        /// Root objects of the three panels; each Show method activates one and deactivates the
        /// other two.
        /// </summary>
        public UICache Register1;
        public UICache Register2;
        public UICache Register3;

        public UILabel SignUpNewLabel;
        public CommonButton BtnOk;
        public CommonButton BtnSkip;

        public UIInput EmailInput;
        public UILabel EmailHeader;
        public UILabel EmailDummy;
        public UIInput PWInput;
        public UILabel PWHeader;
        public UILabel PWDummy;
        public UIInput PWRetypeInput;
        public UILabel PWRetypeHeader;
        public UILabel PWRetypeDummy;
        public UILabel SignUpInputLabel;
        public UILabel VerifyLabel;
        public CommonButton BtnNext;

        public UILabel SignUpConfirmLabel;
        public UILabel ConfirmMessage1;
        public UILabel ConfirmMessage2;
        public UILabel EmailConfirmLabel;
        public CommonButton BtnYes;
        public CommonButton BtnNo;

        protected override void OnAwake()
        {
            // Every label update on any of the three inputs re-runs the full validation, so the
            // result always reflects all fields together.
            EmailInput.onUpdateLabel += OnUpdateValidation;
            PWInput.onUpdateLabel += OnUpdateValidation;
            PWRetypeInput.onUpdateLabel += OnUpdateValidation;
        }

        private void OnDestroy()
        {
            EmailInput.onUpdateLabel -= OnUpdateValidation;
            PWInput.onUpdateLabel -= OnUpdateValidation;
            PWRetypeInput.onUpdateLabel -= OnUpdateValidation;
        }

        protected override void OnBuild()
        {
            base.OnBuild();
            // Only guest members can sign up; everyone else is redirected before any panel is
            // shown.
            if (LoginControl.IsGuestMember)
            {
                GiftLabel.text = LocaleControl.GetString(110403001);
                SaveLabel.text = LocaleControl.GetString(110403002);

                ShowRegister1();
            }
            else
            {
                // Callback is copied into a local before Abort, and the notice popup is opened
                // with that copy, so the opener's callback is still notified through the notice.
                var callback = Callback;
                Abort();

                var param = new Popup.Params();
                param.icon = LocaleControl.GetString(112401001);
                param.title = LocaleControl.GetString(112402001);
                param.message = LocaleControl.GetString(112403001);
                param.btnOkText = LocaleControl.GetString(112404001);

                Open("Popup_Notice_1Btn", param, callback);
            }
        }

        private void ShowRegister1()
        {
            State = SignUpPopup.STATE.Register1;
            Register1.gameObject.SetActive(true);
            Register2.gameObject.SetActive(false);
            Register3.gameObject.SetActive(false);

            SignUpNewLabel.text = LocaleControl.GetString(110403004);

            BtnOk.Text = LocaleControl.GetString(110404001);
            BtnSkip.Text = LocaleControl.GetString(110404002);
        }

        private void OnRegister1(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_DECIDE);
            ShowRegister2();
        }

        private void OnSkip(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_CANCEL);

            // ParamBuffer is expected to hold a SignUpPopup.Params. The callback is read before
            // Close and invoked after it, so it runs once this popup is closed.
            var callback = ((Params)ParamBuffer).skipCallback;
            Close();
            if (null != callback) callback();
        }

        public override void OnBack()
        {
            // On the confirmation panel, back acts like No and returns to the form with the email
            // kept. Elsewhere it acts like Skip when the skip button exists, and otherwise it only
            // closes.
            if (STATE.Register3 == State) OnNo();
            else if (null != BtnSkip && null != BtnSkip.gameObject) OnSkip(BtnSkip.gameObject);
            else Close();
        }

        private void ShowRegister2()
        {
            State = SignUpPopup.STATE.Register2;
            Register1.gameObject.SetActive(false);
            Register2.gameObject.SetActive(true);
            Register3.gameObject.SetActive(false);

            // The form always starts with empty inputs, grey headers, no message and Next
            // disabled. Validation has to pass again before Next is usable.
            EmailInput.text = string.Empty;
            EmailHeader.text = LocaleControl.GetString(110503002);
            EmailDummy.text = LocaleControl.GetString(111803001);
            PWInput.text = string.Empty;
            PWHeader.text = LocaleControl.GetString(110503003);
            PWDummy.text = LocaleControl.GetString(111803002);
            PWRetypeInput.text = string.Empty;
            PWRetypeHeader.text = LocaleControl.GetString(110503004);
            PWRetypeDummy.text = LocaleControl.GetString(111803002);

            EmailHeader.color = LabelColorGrey;
            PWHeader.color = LabelColorGrey;
            PWRetypeHeader.color = LabelColorGrey;

            SignUpInputLabel.text = LocaleControl.GetString(110503001);
            VerifyLabel.text = string.Empty;
            BtnNext.Text = LocaleControl.GetString(110504001);
            BtnNext.IsEnable = false;
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure stops them: an empty email, a
        /// malformed email, a missing password, mismatched passwords, then password length. For
        /// example, a valid email with passwords "abc" and "abd" shows message 111703003, turns
        /// both password headers red and disables Next. The lb argument is not used.
        /// </summary>
        private void OnUpdateValidation(UILabel lb)
        {
            // Colours are reset first so that only the field failing on this pass ends up red.
            EmailHeader.color = LabelColorGrey;
            PWHeader.color = LabelColorGrey;
            PWRetypeHeader.color = LabelColorGrey;

            // An empty email disables Next silently, without a message, so an untouched form shows
            // no error.
            if (string.IsNullOrEmpty(EmailInput.text))
            {
                VerifyLabel.text = string.Empty;
                BtnNext.IsEnable = false;
                return;
            }

            if (false == EmailInput.text.IsValidEmail())
            {
                VerifyLabel.text = LocaleControl.GetString(111703002);
                BtnNext.IsEnable = false;

                EmailHeader.color = LabelColorInvalid;

                return;
            }

            var min = LoginControl.PasswordMinLength;
            var max = LoginControl.PasswordMaxLength;

            // No message appears while either password box is still empty, which avoids flagging a
            // password that is only partly entered.
            if (string.IsNullOrEmpty(PWInput.text) || string.IsNullOrEmpty(PWRetypeInput.text))
            {
                VerifyLabel.text = string.Empty;
                BtnNext.IsEnable = false;
            }
            else if (PWInput.text != PWRetypeInput.text)
            {
                VerifyLabel.text = LocaleControl.GetString(111703003);
                BtnNext.IsEnable = false;

                PWHeader.color = LabelColorInvalid;
                PWRetypeHeader.color = LabelColorInvalid;
            }
            else if (false != MUtilString.IsValidLengthEx(PWInput.text, min, max) && false != MUtilString.IsValidLengthEx(PWRetypeInput.text, min, max))
            {
                VerifyLabel.text = string.Empty;
                BtnNext.IsEnable = true;
            }
            else
            {
                // The passwords match but fail IsValidLengthEx with LoginControl's minimum and
                // maximum.
                VerifyLabel.text = LocaleControl.GetString(111703004);
                BtnNext.IsEnable = false;

                PWHeader.color = LabelColorInvalid;
                PWRetypeHeader.color = LabelColorInvalid;
            }
        }

        private void OnNext()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            ShowRegister3();
        }

        private void ShowRegister3()
        {
            State = SignUpPopup.STATE.Register3;
            Register1.gameObject.SetActive(false);
            Register2.gameObject.SetActive(false);
            Register3.gameObject.SetActive(true);

            SignUpConfirmLabel.text = LocaleControl.GetString(110603001);
            ConfirmMessage1.text = LocaleControl.GetString(110603002);
            ConfirmMessage2.text = LocaleControl.GetString(110603003);
            // The entered email is shown back to the user so it can be confirmed before
            // submission.
            EmailConfirmLabel.text = EmailInput.text;
            BtnYes.Text = LocaleControl.GetString(110604001);
            BtnNo.Text = LocaleControl.GetString(110604002);
        }

        private void OnNo()
        {
            SoundFx.Play(AssetControl.SOUND_CANCEL);
            
            // ShowRegister2 clears every input, so the email is saved and written back afterwards.
            // The passwords must be typed again.
            var beforeEmail = EmailInput.text;
            ShowRegister2();
            EmailInput.text = beforeEmail;
        }

        private void OnYes()
        {
            SoundFx.Play(AssetControl.SOUND_DECIDE);
           
            // Both values are read before Hide, while the inputs still hold what was confirmed.
            var email = EmailInput.text;
            var password = PWInput.text;
            Hide();
            LoadingIndicator.Active();

            // The LOCAL provider call receives a result code, plus a list that the success branch
            // turns into rewards.
            LoginControl.ChangeAuth(com.quaretra.superstar.client.model.type.AuthProvider.LOCAL, email, password, (result, list) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case LoginControl.CHANGE_RESULT.Ok:
                        // On success, the reward popup opens only after the success popup's
                        // callback fires. Earlier ProvideControl content is cleared before the new
                        // rewards and texts are added, and OnComplete runs when the reward popup
                        // finishes.
                        ViewControl.OpenSignUpSuccessPopup(()=>
                        {
                            var datas = ProvideControl.CreateList(list);
                            ProvideControl.Clear();
                            ProvideControl.AddRewards(datas, string.Empty);

                            var title = LocaleControl.GetString(120101001);
                            var subtitle = LocaleControl.GetString(120102001);
                            var text = LocaleControl.GetString(120104001);
                            ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, subtitle, text, null, null));
                            ProvideControl.Open(() => OnComplete(), string.Empty);
                        });
                        break;
                    case LoginControl.CHANGE_RESULT.Duplicated:
                    case LoginControl.CHANGE_RESULT.Failed:
                    case LoginControl.CHANGE_RESULT.Invalid:
                        // All three failure kinds share this callback. It redisplays the hidden
                        // popup and returns to the form through OnNo, so the email survives and
                        // the passwords are cleared.
                        System.Action callback = () =>
                        {
                            Show();
                            OnNo();
                        };
                        switch (result)
                        {
                            case LoginControl.CHANGE_RESULT.Duplicated:
                                ViewControl.OpenSignUpEmailDuplicatedPopup(email, callback);
                                break;
                            case LoginControl.CHANGE_RESULT.Failed:
                                ViewControl.OpenSignUpServerErrorPopup(callback);
                                break;
                            case LoginControl.CHANGE_RESULT.Invalid:
                                ViewControl.OpenSignUpEmailInvalidPopup(callback);
                                break;
                        }
                        break;
                    // Exceptions and any unlisted result are handed to ApiExceptControl. The popup
                    // stays hidden on this path, and OnComplete is not called.
                    case LoginControl.CHANGE_RESULT.Except:
                    default:
                        ApiExceptControl.Except(0, null);
                        break;
                }
            });
        }

        private void OnComplete()
        {
            // This follows the same pattern as OnSkip: the callback is taken from the params
            // before Ok, then invoked afterwards if it is set.
            var callback = ((Params)ParamBuffer).loginCallback;
            Ok();
            if (null != callback) callback();
        }

        /// <summary>
        /// Each value matches the panel of the same name shown by the ShowRegister methods.
        /// </summary>
        public enum STATE
        {
            Register1,
            Register2,
            Register3,
        }

        /// <summary>
        /// Extends the base popup parameters with two callbacks. loginCallback runs after a
        /// completed sign-up and reward display, and skipCallback runs after Skip or back.
        /// </summary>
        public class Params : Popup.Params
        {
            public Action loginCallback = null;
            public Action skipCallback = null;
        }
    }
}
