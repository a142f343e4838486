/*
 * Popup that moves its message to the height given in Params. When the card store list has more
 * than two entries, it also builds a card-pack shop item under BodyBase showing the entry at index
 * 1. OnClose destroys that item only if OnBuild created it.
 */
using UnityEngine;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup
{
    public class ShopBuyTipsPopup : Popup
    {
        public new class Params : Popup.Params
        {
            public int messageHeight;
        }
        public UICache BodyBase;
        public Vector3 BodyPosition;
        private global::com.quaretra.superstar.app.view.ShopItemObject shopItem;

        protected override void OnBuild()
        {
            // ParamBuffer must hold a ShopBuyTipsPopup.Params, otherwise this cast throws.
            Params p = (Params)this.ParamBuffer;
            
            Vector3 thisPos = this.MessageBase.transform.localPosition;
            
            thisPos.y = p.messageHeight;
            this.MessageBase.transform.localPosition = thisPos;

            // A count above two guarantees that DisplayList[1] exists.
            if (CardStoreControl.DisplayList.Count > 2)
            {
                GameObject obj = Resources.Load<GameObject>(Define.ShopCardpackItemPath);
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                go.transform.parent = BodyBase.transform;
    		    // Scale and rotation are reset after parenting so the item takes on BodyBase's
    		    // local space instead of keeping its prefab world transform.
    		    go.transform.localScale = Vector3.one;
    		    go.transform.localRotation = UnityEngine.Quaternion.identity;
                go.transform.localPosition = BodyPosition;
                
                this.shopItem = go.GetComponent<global::com.quaretra.superstar.app.view.ShopItemObject>();
                
                UIButton button = this.BodyBase.gameObject.GetComponent<UIButton>();
				// Pressing BodyBase's button tweens the shop item's Effect object.
				button.tweenTarget = this.shopItem.Effect.gameObject;

                CardStoreControl.Data data = CardStoreControl.DisplayList[1];
                
                var p2 = new global::com.quaretra.superstar.app.view.CardShopItemObject.Params();

                p2.itemPath = (TexturePath)data.ProductImageDownloadPath;
                p2.isNormal = true;
                p2.packIndex = 1;

                this.shopItem.Refresh(p2);
            }
        }
        protected override void OnClose()
        {
            if (null != this.shopItem)
            {
                GameObject.Destroy(this.shopItem);
            }
        }
    }
}
