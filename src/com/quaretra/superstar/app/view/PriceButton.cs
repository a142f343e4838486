/*
 * Extends CommonButton with price visuals, tying the visibility of the price box and icon to the
 * enabled state.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    /**
     * 画像差し替え可能ボタン
     */
    public class PriceButton : CommonButton
    {
        //=======================================================================
        // メンバ
        //=======================================================================
        public UICache PriceBase;
        public UICache PriceBox;
        public UICache PriceIcon;
        public UILabel  PriceLabel;
        //=======================================================================
        // プロパティ
        //=======================================================================
        public override bool IsEnable
        {
            get
            {
                return base.IsEnable;
            }
            set
            {
                // The base setter runs first, so CommonButton's own enable handling applies before
                // the price box and icon are shown or hidden; PriceBase and PriceLabel are left
                // untouched.
                base.IsEnable = value;
                PriceBox.gameObject.SetActive(value);
                PriceIcon.gameObject.SetActive(value);
            }
        }
    }
}
