/*
 * Recommended store item refreshed from a buffered Param. It resets alpha and visibility, then
 * applies the count badge, the time-limit header and the sold-out state in that order; sold-out
 * comes last, so it can dim the item and hide the count. RefreshRemainingTime updates the
 * countdown text separately, and OnClick raises Detail.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.ENUM;
using Ext.Unity3D.UI;

using com.quaretra.project.app.control;
using com.quaretra.project.app.data;
using com.quaretra.project.app.model;
using com.quaretra.project.app.view.based;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.network;

namespace com.quaretra.project.app.view.sub
{
    public class RecommendStoreItem : StoreItem
    {
        public new class Param : StoreItem.Param
        {
            public bool isCount;
            public string count;
            public bool isSoldout;
            public bool isTimeLimit;
            public string timeLimitHeader = null;
            public bool igonre;
        }

        public ButtonCache BtnDetail { get { return btnDetail; } }

        public enum EVENT { Detail = 10, }

        [SerializeField] GameObject objTimeLimit;
        [SerializeField] Text headerTimeLimit;
        [SerializeField] Text textTimeLimit;

        [SerializeField] GameObject objCount;
        [SerializeField] Text textCount;

        [SerializeField] ButtonCache btnDetail;

        [SerializeField] GameObject objSoldOut;

        protected override void OnRefresh()
        {
            var p = paramBuffer as Param;
            // With igonre set, the previous display is kept unchanged.
            if (p.igonre) { return; }

            Interactable(true);
            rawImageBox.SetAlpha(1f);
            rawImageBox.gameObject.SetActive(true);
            textPrice.SetAlpha(1f);
            textPrice.gameObject.SetActive(true);

            objSoldOut.SetActive(false);

            objTimeLimit.SetActive(false);
            objCount.SetActive(false);
            if (p.isCount)
            {
                objCount.SetActive(true);
                textCount.text = p.count;
            }

            // Full alpha is restored here because a sold-out refresh dims the header to 0.6 and
            // nothing else undoes it.
            headerTimeLimit.SetAlpha(1f);
            textTimeLimit.gameObject.SetActive(true);

            if (p.isTimeLimit)
            {
                objTimeLimit.SetActive(true);
                headerTimeLimit.text = p.timeLimitHeader;
                
            }

            btnDetail.gameObject.SetActive(true);

            // Runs after the count block, so a sold-out item hides its count even when isCount is
            // true; the image, price and header drop to 0.6 alpha.
            if(p.isSoldout)
            {
                Interactable(false);
                rawImageBox.SetAlpha(0.6f);
                textPrice.SetAlpha(0.6f);
                headerTimeLimit.SetAlpha(0.6f);

                objSoldOut.SetActive(true);
                objCount.SetActive(false);
            }
        }

        void Interactable(bool value)
        {

        }

        public void RefreshRemainingTime(string text)
        {
            textTimeLimit.text = text;
        }

        public void OnClick(GameObject go)
        {
            DoEvent<EVENT>(EVENT.Detail, go);
        }
    }
}
