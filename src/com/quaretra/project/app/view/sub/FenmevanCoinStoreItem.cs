/*
 * Store item for a coin product that can also be used. OnRefresh rebuilds its visuals from the
 * buffered Param, switching the sprites and the use button on isUse and showing a time-limit
 * header when flagged. RefreshRemainingTime updates the countdown text separately, and three click
 * handlers raise the Detail, Buy and Use events.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.ENUM;
using Ext.Unity3D.UI;

using com.quaretra.project.app.view.based;

namespace com.quaretra.project.app.view.sub
{
    public class FenmevanCoinStoreItem : StoreItem
    {
        public new class Param : StoreItem.Param
        {
            public bool igonre;
            public bool isUse;
            public bool isTimeLimit;
            public string timeLimitHeader;
            public int count;
        }

        public enum EVENT { Detail = 20, Buy = 21, Use = 22};

        public ButtonCache BtnDetail { get { return btnDetail; } }
        public ButtonCache BtnUse { get { return btnUse; } }

        //---------------------------------------------------------------
        #region - Inspector -
        [SerializeField] GameObject objTimeLimit;
        [SerializeField] Text headerTimeLimit;
        [SerializeField] Text textTimeLimit;
        [SerializeField] SpritesComponent countSprits;
        [SerializeField] Image countBackground;
        [SerializeField] NumberBox countNumber;
        
        [SerializeField] SpritesComponent useSprits;
        [SerializeField] ButtonCache btnDetail;
        [SerializeField] ButtonCache btnUse;
        #endregion
        //---------------------------------------------------------------

        protected override void OnRefresh()
        {
            Param p = paramBuffer as Param;
            // With igonre set, the item keeps whatever it showed before.
            if (p.igonre) { return; }

            Interactable(true);
            rawImageBox.SetAlpha(1f);
            rawImageBox.gameObject.SetActive(true);
            textPrice.SetAlpha(1f);
            textPrice.gameObject.SetActive(true);

            // Hidden first so the time-limit block appears only when isTimeLimit is set.
            objTimeLimit.SetActive(false);
            btnDetail.gameObject.SetActive(true);
            // isUse drives three things together: the use button's interactable state, and sprite
            // index 1 versus 0 in both sprite sets.
            btnUse.Button.interactable = p.isUse;
            btnUse.Box.sprite = p.isUse ? useSprits.GetSprite(1) : useSprits.GetSprite(0);
            countBackground.sprite = p.isUse ? countSprits.GetSprite(1) : countSprits.GetSprite(0);

            // count is cast to uint, so it is expected to be zero or more.
            countNumber.SetValue((uint)p.count);

            if (p.isTimeLimit)
            {
                objTimeLimit.SetActive(true);
                headerTimeLimit.text = p.timeLimitHeader;
                
            }
        }

        void Interactable(bool value)
        {

        }

        public void RefreshRemainingTime(string text)
        {
            textTimeLimit.text = text;
			// Places the countdown 15 units right of the header's rect width, e.g. a 120-wide
			// header puts it at x 135.
			textTimeLimit.transform.SetLocalPositionX( headerTimeLimit.rectTransform.rect.width + 15 );
        }

        public void OnClick(GameObject go)
        {
            DoEvent<EVENT>(EVENT.Detail, go);
        }

        public void OnClickBuy(GameObject go)
        {
            DoEvent<EVENT>(EVENT.Buy, go);
        }

        public void OnClickUse(GameObject go)
        {
            DoEvent<EVENT>(EVENT.Use, go);
        }
    }
}
