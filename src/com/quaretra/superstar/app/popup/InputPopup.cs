/*
 * Shows a popup with an array of text inputs, configured per index from parallel parameter arrays:
 * background text, default text, auto-clear flags, and submit and label-update callbacks. With
 * isAutoDisableIfEmpty, the OK button stays enabled only while every input holds text. An OK click
 * goes through TryConfirmCallback when one is given. OnClose clears submit handlers and text and
 * detaches the label callbacks that OnBuild added.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
    public class InputPopup : Popup
    {
        /// <summary>
        /// Its return value becomes OnClickOverride's result for an OK click.
        /// </summary>
        public delegate bool OnTryConformCallback(InputPopup pop);

        new public class Params : Popup.Params
        {
            public bool useVerify;
            /// <summary>
            /// Each non-null per-index array is read at every index of Input, so it needs at least
            /// Input.Length entries.
            /// </summary>
            public bool[] isAutoTextClear;
            public bool isAutoDisableIfEmpty;
            public string[] inputDefault;
            public string[] inputBackground;
            public UIInput.OnSubmit[] submitCallback;
            public UIInput.OnUpdateLabel[] updateLabelCallback;
            public OnTryConformCallback TryConfirmCallback;
        }

        public UICache           InputBase;
        public UIInput[]           Input;
        public UILabel      Verify;


        /// <summary>
        /// Ignores the text argument and rechecks all inputs; for example, with two inputs and one
        /// empty, OK is disabled.
        /// </summary>
        void OnButtonCheckEvent(string text)
        {
            bool isSomethingIn = true;
            for(int i = 0 ; i < this.Input.Length ; ++i)
            {
                if(string.IsNullOrEmpty(Input[i].text))
                {
                    isSomethingIn = false;
                    break;
                }
            }
            
            BtnOkEnable = isSomethingIn;
        }

        protected override void OnBuild()
        {
            base.OnBuild();
            var param = ParamBuffer as Params;

            Verify.gameObject.SetActive(param.useVerify);
            
            for(int i = 0 ; i < this.Input.Length ; ++i)
            {
                // The else branch unsubscribes so a handler added by an earlier build doesn't stay
                // when the flag is off; removing a handler that isn't subscribed is a no-op for C#
                // events.
                if(param.isAutoDisableIfEmpty)
                {
                    Input[i].onUpdateText += OnButtonCheckEvent;
                }
                else
                {
                    Input[i].onUpdateText -= OnButtonCheckEvent;
                }
            }
            
            // With backgrounds given, each background becomes placeholder text and is cleared,
            // then any default text is written over it; isAutoTextClear is not read on this path.
            if(param.inputBackground != null)
            {
                for(int i = 0 ; i < this.Input.Length ; ++i)
                {
                    this.Input[i].ForceSetDefaultTextAndClear(param.inputBackground[i]);
                    
                    if(param.inputDefault != null)
                    {
                        this.Input[i].text = param.inputDefault[i];
                    }
                }
            }
            else if(param.inputDefault != null)
            {
                for(int i = 0 ; i < this.Input.Length ; ++i)
                {
                    // Without backgrounds, a set auto-clear flag makes the default text a
                    // clearable placeholder instead of real content.
                    if(param.isAutoTextClear != null && param.isAutoTextClear[i])
                    {
                        this.Input[i].ForceSetDefaultTextAndClear(param.inputDefault[i]);
                    }
                    else
                    {
                        this.Input[i].text = param.inputDefault[i];
                    }
                }
            }
            
            if(param.submitCallback != null)
            {
                for(int i = 0 ; i < this.Input.Length ; ++i)
                {
                    // Submit handlers replace the previous one, whereas label callbacks are added
                    // with +=, which is why OnClose removes them one by one.
                    this.Input[i].onSubmit = param.submitCallback[i];
                }
            }
            
            if(param.updateLabelCallback != null)
            {
                for(int i = 0 ; i < this.Input.Length ; ++i)
                {
                    this.Input[i].onUpdateLabel += param.updateLabelCallback[i];
                }
            }
        }

        protected override bool OnClickOverride(GameObject go)
        {
            // Only an OK click consults the callback; every other click returns true.
            if(RetBuffer.isOk)
            {
                var param = ParamBuffer as Params;
                
                if(param.TryConfirmCallback != null)
                {
                    return param.TryConfirmCallback(this);
                }
            }
            
            return true;
        }

        protected override void OnClose()
        {
            base.OnClose();
            
            for(int i = 0 ; i < this.Input.Length ; ++i)
            {
                // Resets each input so the next opening starts from empty text and no submit
                // handler.
                this.Input[i].onSubmit = null;
                this.Input[i].text = string.Empty;
            }
            
            var param = ParamBuffer as Params;
            
            // Removes the same per-index delegates, so ParamBuffer must still hold the params used
            // in OnBuild.
            if(param.updateLabelCallback != null)
            {
                for(int i = 0 ; i < this.Input.Length ; ++i)
                {
                    this.Input[i].onUpdateLabel -= param.updateLabelCallback[i];
                }
            }
        }
    }
}
