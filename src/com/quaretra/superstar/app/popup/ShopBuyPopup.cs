/*
 * Confirms a shop purchase. OnBuild moves the message base to messageHeight, copies the item
 * fields into ShopBuyItemObject.Params to refresh the item view, and resets isMessagePurchase. In
 * special mode the OK and cancel buttons are hidden and message, other and close buttons are
 * shown; their handlers fill in the extended Result and close the popup. AllocResultType supplies
 * that Result, which is what lets RetBuffer be cast to it.
 */
using System;
using com.quaretra.superstar.app.view;
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
    public class ShopBuyPopup : Popup
    {
        /// <summary>
        /// Tells the caller which of the two purchase buttons closed the popup.
        /// </summary>
        public new class Result : Popup.Result
        {
            public bool isMessagePurchase;
        }

        public new class Params : Popup.Params
        {
            public int messageHeight;
            public TexturePath itemPath;
            public bool isBasicItem;
            public bool isPriceMax;
            public string price;
            public string priceSymbol;
            public bool isCardPack;
            public bool isReflection;
            public bool isNormal;
            public int packIndex;
            public Action<Action> descriptionCallback;
            public bool isFirstPurchase;
            public bool special;
            public string messageText;
            public string otherText;
            public string closeText;
        }

        public UICache BodyBase;
        public Vector3 BodyPosition;
        public ShopBuyItemObject Item;
        public UICache messageBtn;
        public UICache otherBtn;
        public UICache closeBtn;
        public UILabel messageLabel;
        public UILabel otherLabel;
        public UILabel closeLabel;

        protected override void OnBuild()
        {
            Params p = (Params) ParamBuffer;

            Vector3 localPosition = MessageBase.transform.localPosition;
            // Only y changes, so x and z keep their layout values.
            localPosition.y = p.messageHeight;
            MessageBase.transform.localPosition = localPosition;

            var iop = new ShopBuyItemObject.Params();
            iop.itemPath = p.itemPath;
            iop.isCardPack = p.isCardPack;
            iop.isNormal = p.isNormal;
            iop.isReflection = p.isReflection;
            iop.packIndex = p.packIndex;
            iop.price = p.price;
            iop.priceSymbol = p.priceSymbol;
            iop.isPriceMax = p.isPriceMax;
            iop.isBasicItem = p.isBasicItem;
            // The item view receives only whether a description callback exists, not the callback
            // itself.
            iop.isDescription = p.descriptionCallback != null;
            iop.isFirstPurchase = p.isFirstPurchase;
            Item.Refresh(iop);

            var ret = (Result) RetBuffer;
            ret.isMessagePurchase = false;

            // Without special, the base OK and cancel buttons stay as they are and the three extra
            // buttons are not touched here.
            if (p.special)
            {
                BtnCancelVisible = false;
                BtnOkVisible = false;
                messageBtn.gameObject.SetActive(true);
                messageLabel.text = p.messageText;
                
                otherBtn.gameObject.SetActive(true);
                otherLabel.text = p.otherText;
                
                closeBtn.gameObject.SetActive(true);
                closeLabel.text = p.closeText;
            }
        }

        protected override void OnClose()
        {
            Destroy(Item);
        }

        private void OnRecommendDescription()
        {
            var p = (Params) ParamBuffer;
            if (p.descriptionCallback != null)
            {
                Hide();
                // The popup stays hidden until the callback invokes the action it was given, which
                // calls Show.
                p.descriptionCallback(() => { Show(); });
            }
        }
        
        public void OnMessagePurchase()
        {
            // The message and other handlers both set isOk to true and differ only in
            // isMessagePurchase, while the close handler sets isOk to false. All three set
            // isUserAction to false before closing.
            var ret = (Result) RetBuffer;
            ret.isOk = true;
            ret.isUserAction = false;
            ret.isMessagePurchase = true;
            this.Close();
        }
        
        public void OnOtherPurchase()
        {
            var ret = (Result) RetBuffer;
            ret.isOk = true;
            ret.isUserAction = false;
            ret.isMessagePurchase = false;
            this.Close();
        }
        
        public void OnClosePurchase()
        {
            var ret = (Result) RetBuffer;
            ret.isOk = false;
            ret.isUserAction = false;
            ret.isMessagePurchase = false;
            this.Close();
        }

        protected override Popup.Result AllocResultType()
        {
            return new Result();
        }
    }
}
