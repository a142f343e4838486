/*
 * Shows a purchase confirmation with an item texture, an optional price label and an optional
 * price button, and reports the user's choice through a Result subclass. OnBuild lays out the view
 * from Params and resets the result. The button handlers then set isOk and isMessagePurchase
 * before closing. In special mode the standard OK and Cancel buttons are hidden, and three labeled
 * buttons wired to OnMessagePurchase, OnOtherPurchase and OnClosePurchase take their place.
 */
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup
{
	public class ConfirmPurchasePopup : Popup
	{
        /// <summary>
        /// Hides the base Params so callers can pass the extra purchase fields. OnBuild casts
        /// ParamBuffer to this type, so a plain Popup.Params passed by a caller fails that cast.
        /// </summary>
        public new class Params:Popup.Params
        {
            public TexturePath itemPath;
            public int price;
            public bool isUsedPriceBtn;
            public string priceBtnText;

            public bool special;
            public string messageText;
            public string otherText;
            public string closeText;
        }

        /// <summary>
        /// isMessagePurchase is true only after the message button path; every other path leaves it
        /// false.
        /// </summary>
        public new class Result : Popup.Result
        {
            public bool isMessagePurchase;
        }

		public UICache BodyBase;
		public Vector3 BodyPosition;
		public UITexture Box;
		public UILabel Price;
        public PriceButton PriceBtn;
        public UICache messageBtn;
        public UICache otherBtn;
        public UICache closeBtn;
        public UILabel messageLabel;
        public UILabel otherLabel;
        public UILabel closeLabel;

		protected override void OnBuild()
		{
            Params parameter = (Params)ParamBuffer;

            // The background sprite is made fully opaque only in the in-game scene; elsewhere its
            // alpha is left as it is.
            if(SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame)
            {
                Bg.sprite.alpha = 1f;
            }
			/// 메인 박스
			Box.SetTexture(parameter.itemPath, false, true);
			Box.MakePixelPerfect();

			/// 가격
            if (0 < parameter.price)
            {
                // The price label is shown only for a positive price; a price of zero or below
                // hides it.
                Price.gameObject.SetActive(true);
                Price.text = parameter.price.ToCommaSeparatedString();
            }
            else
            {
                Price.gameObject.SetActive(false);
            }

            // The price button starts hidden. It is shown only when isUsedPriceBtn is set and
            // priceBtnText is non-empty, and its label reuses the same price value.
            PriceBtn.gameObject.SetActive(false);
            
            /// 가격버튼
            if (parameter.isUsedPriceBtn)
            {
                if(string.IsNullOrEmpty(parameter.priceBtnText) == false)
                {
                    PriceBtn.gameObject.SetActive(true);
                    PriceBtn.Text = parameter.priceBtnText;
                    PriceBtn.PriceLabel.text = parameter.price.ToCommaSeparatedString();
                }
            }
            
			Result result = (Result)RetBuffer;
            // Reset on each build so that only OnMessagePurchase can report true.
            result.isMessagePurchase = false;

            if (parameter.special)
            {
                BtnCancelVisible = false;
                BtnOkVisible = false;

                messageBtn.gameObject.SetActive(true);
                messageLabel.text = parameter.messageText;

                otherBtn.gameObject.SetActive(true);
                otherLabel.text = parameter.otherText;

                closeBtn.gameObject.SetActive(true);
                closeLabel.text = parameter.closeText;
            }
        }

        protected override void OnClose()
		{
            // Box is the UITexture component; only its texture is cleared so the next build can set a new one.
            Box.mainTexture = null;
		}

		/// <summary>
		/// The price button plays the select sound and accepts through the base Ok() path, which
		/// leaves isMessagePurchase at the false set in OnBuild.
		/// </summary>
		private void OnClickPrice()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			Ok();
		}

        /// <summary>
        /// Special-mode handlers: message accepts with isMessagePurchase true, other accepts with
        /// it false, and close declines. All three mark isUserAction false before closing.
        /// </summary>
        public void OnMessagePurchase()
        {
            Result result = (Result)RetBuffer;

            result.isOk = true;
            result.isUserAction = false;
            result.isMessagePurchase = true;

            this.Close();
        }

        public void OnOtherPurchase()
        {
            Result result = (Result)RetBuffer;

            result.isOk = true;
            result.isUserAction = false;
            result.isMessagePurchase = false;

            this.Close();
        }

        public void OnClosePurchase()
        {
            Result result = (Result)RetBuffer;

            result.isOk = false;
            result.isUserAction = false;
            result.isMessagePurchase = false;

            this.Close();
        }

        /// <summary>
        /// Supplies the Result subclass that the RetBuffer casts in this class expect.
        /// </summary>
        protected override Popup.Result AllocResultType()
        {
            return new Result();
        }
    }
}
