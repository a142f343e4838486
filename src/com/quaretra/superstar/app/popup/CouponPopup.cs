/*
 * Collects a coupon code split across several input fields, submits it and shows the outcome. Step
 * 1 holds the inputs. On each label update, text is first spread across the fields in chunks of
 * four, and OK is enabled only when every field meets PromotionControl.CharLength. OK joins the
 * fields and calls PromotionControl.UseCoupon, whose callback moves to step 2 with a message for
 * each result. State records the visible step, and OnBack uses it either to close from step 1 or
 * to return to step 1 from step 2.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup
{
	public class CouponPopup : Popup
	{
        /// <summary>
        /// Input means step 1 is showing; every other value names the message shown on step 2.
        /// </summary>
        public enum STATE
        {
            Input, Comfirm, AlreadyUsedCoupon, NotExistCoupon, ExpiredCoupon, AlreadyUsedSameCoupon
        }

		public UICache Step1;
		public UILabel[] Step1_Msg;
		public UIInput[] Step1_Input;
		public UILabel[] Step1_InputDummy;
		public CommonButton Step1_BtnOk;
		public CommonButton Step1_BtnCancel;
		public UICache Step2;
		public UILabel Step2_Msg;
        public CommonButton Step2_BtnOk;

        public STATE State
        {
            get;
            private set;
        }

        /// <summary>
        /// Hooks the label updates of every input to validation; OnDestroy removes the same
        /// handlers.
        /// </summary>
        protected override void OnAwake()
		{
			foreach(UIInput input in this.Step1_Input)
			{
				input.onUpdateLabel += this.OnUpdateValidation;
			}
		}

		private void OnDestroy()
		{
			foreach (UIInput input in this.Step1_Input)
			{
				input.onUpdateLabel -= this.OnUpdateValidation;
			}
		}

		protected override void OnBuild()
		{
            ShowStep1();
        }

        /// <summary>
        /// Resets step 1: fills the three prompt labels and the placeholders, clears every input
        /// and disables OK until validation passes.
        /// </summary>
        private void ShowStep1()
        {
            State = STATE.Input;

            Step1.gameObject.SetActive(true);
            Step2.gameObject.SetActive(false);

            // Step1_Msg must hold at most three labels, because lo has three strings and is
            // indexed by label position.
            string[] lo = new string[]{ LocaleControl.GetString(125003001), LocaleControl.GetString(125003002), LocaleControl.GetString(125003003) };
            for (int i = 0; i < this.Step1_Msg.Length; i++)
            {
                this.Step1_Msg[i].text = lo[i];
            }
            foreach (UILabel label in this.Step1_InputDummy)
            {
                label.text = LocaleControl.GetString(125003004);
            }
            foreach (UIInput input in this.Step1_Input)
            {
                input.text = string.Empty;
            }
            this.Step1_BtnOk.IsEnable = false;
            this.Step1_BtnOk.Text = LocaleControl.GetString(125004001);
            this.Step1_BtnCancel.Text = LocaleControl.GetString(125004002);
        }

        /// <summary>
        /// Switches to step 2 and picks the message for the given state. Input has no case here, so
        /// passing it would leave the previous message text.
        /// </summary>
        private void ShowStep2(STATE state)
        {
            this.State = state;

            this.Step1.gameObject.SetActive(false);
            this.Step2.gameObject.SetActive(true);

            switch (state)
            {
                case STATE.Comfirm:
                    this.Step2_Msg.text = LocaleControl.GetString(125103001);
                    break;
                case STATE.AlreadyUsedCoupon:
                    this.Step2_Msg.text = LocaleControl.GetString(125103002);
                    break;
                case STATE.NotExistCoupon:
                    this.Step2_Msg.text = LocaleControl.GetString(125103003);
                    break;
                case STATE.ExpiredCoupon:
                    this.Step2_Msg.text = LocaleControl.GetString(125103004);
                    break;
                case STATE.AlreadyUsedSameCoupon:
                    this.Step2_Msg.text = LocaleControl.GetString(125103005);
                    break;

            }
            this.Step2_BtnOk.Text = LocaleControl.GetString(125104001);
        }

        /// <summary>
        /// Returns the position of the first selected input, or 0 when none is selected (in that
        /// case the loop ends with i equal to the array length).
        /// </summary>
        private int GetInputIndex()
        {
            int i = 0;
            foreach (UIInput input in this.Step1_Input)
            {
                if (input.selected)
                    break;

                ++i;
            }

            return i < this.Step1_Input.Length ? i : 0;
        }

        private void SetNextInput(int index)
        {
            for (int i = 0; i < this.Step1_Input.Length; ++i)
            {
                if (index == i)
                {
                    this.Step1_Input[i].selected = true;
                }
                else
                {
                    this.Step1_Input[i].selected = false;
                }
            }
        }

		/// <summary>
		/// Splits the selected field's text into four-character pieces and writes them into that
		/// field and the ones after it, so a full code pasted into one field fills the row.
		/// Example: "ABCDEFGHIJ" in field 0 gives "ABCD", "EFGH" and "IJ" for fields 0, 1 and 2.
		/// </summary>
		private void OnAutoLayout()
		{
			int index = GetInputIndex();

            UIInput sourceInput = this.Step1_Input[index];
            string inputString = sourceInput.text;
			if (inputString.Length == 0) return;

			ArrayList devideList = new ArrayList();
			for (int i = 0; i < inputString.Length; i += 4)
			{
				// True only for a final partial chunk. Because i is a multiple of four, the
				// remaining length equals inputString.Length % 4, so a length that is a multiple
				// of four never enters here.
				if (i > inputString.Length - 4)
				{
					devideList.Add((string)inputString.Substring(i, inputString.Length % 4));
					break;
				}

				devideList.Add((string)inputString.Substring(i, 4));
			}

			// Stops at whichever runs out first, the fields or the pieces; any pieces beyond the
			// last field are dropped.
			for (int i = index; i < this.Step1_Input.Length && i - index < devideList.Count; i++)
			{
				UIInput input = this.Step1_Input[i];
				string text = devideList[i - index].ToString();
				if(input.text != text) input.text = text;
			}
		}

        /// <summary>
        /// Runs on every label update of any input: it re-spreads the text first, then scans all
        /// fields.
        /// </summary>
        private void OnUpdateValidation(UILabel lb)
        {
			OnAutoLayout();

			// CharLength is passed as both the minimum and maximum to IsValidLengthEx, and a
			// single empty or failing field keeps OK disabled.
			int charLength = PromotionControl.CharLength;
            bool containEmpty = false;
            bool checkingLength = true as bool? == true;
			foreach(UIInput input in this.Step1_Input)
			{
				if(containEmpty == false)
				{
					if(string.IsNullOrEmpty(input.text))
						containEmpty = true;
				}

                if (checkingLength)
                {
                    if(false == input.text.IsValidLengthEx(charLength, charLength))
                        checkingLength = false;
                }
			}

			if (containEmpty || !checkingLength)
			{
				this.Step1_BtnOk.IsEnable = false;
			}
			else
			{
				this.Step1_BtnOk.IsEnable = true;
			}
        }

        private void OnOk_Step1()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // Fields are joined in array order with no separator to form the code sent to the
            // server.
            StringBuilder sb = new StringBuilder();
            foreach (UIInput input in this.Step1_Input)
            {
                sb.Append(input.text);
            }

            // The loading indicator stays active until the UseCoupon callback completes it.
            LoadingIndicator.Active();

            PromotionControl.UseCoupon(sb.ToString(),
                delegate(PromotionControl.USE_COUPON_RESULT result)
                {
                    LoadingIndicator.Complete();

                    // A result not listed here leaves step 1 showing, with State still Input.
                    switch(result){
                        case PromotionControl.USE_COUPON_RESULT.Ok:
                            ShowStep2(STATE.Comfirm);
                            break;
                        case PromotionControl.USE_COUPON_RESULT.AlreadyUsedCoupon:
                            ShowStep2(STATE.AlreadyUsedCoupon);
                            break;
                        case PromotionControl.USE_COUPON_RESULT.NotExistCoupon:
                            ShowStep2(STATE.NotExistCoupon);
                            break;
                        case PromotionControl.USE_COUPON_RESULT.ExpiredCoupon:
                            ShowStep2(STATE.ExpiredCoupon);
                            break;
                        case PromotionControl.USE_COUPON_RESULT.AlreadyUsedSameCoupon:
                            ShowStep2(STATE.AlreadyUsedSameCoupon);
                            break;
                    }

                    return;
                }
            );
        }

        private void OnCancel_Step1()
        {
            SoundFx.Play(AssetControl.SOUND_CANCEL);
            this.Close();
        }

        /// <summary>
        /// Step 2's OK returns to a cleared step 1 instead of closing, so another code can be
        /// entered.
        /// </summary>
        private void OnOk_Step2()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            ShowStep1();
        }

		/// <summary>
		/// Back closes the popup from step 1 and acts like step 2's OK from any step 2 state.
		/// </summary>
		public override void OnBack()
		{
            switch (State) 
            {
                case STATE.Input:
                    OnCancel_Step1();
                    break;
                case STATE.Comfirm:
                case STATE.AlreadyUsedCoupon:
                case STATE.NotExistCoupon:
                case STATE.ExpiredCoupon:
                case STATE.AlreadyUsedSameCoupon:
                    OnOk_Step2();
                    break;
            }
		}
    }
}
