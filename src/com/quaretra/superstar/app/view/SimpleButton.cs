/*
 * Button whose collider is the enabled flag and whose tint shows that state. EventReceiver and
 * EventFunctionName pass through to the UIButtonMessage target and function name. Setting IsEnable
 * switches the collider and tints one element of Box white or grey.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    /**
     * 画像差し替え可能ボタン
     */
    public class SimpleButton : View
    {
        //=======================================================================
        // メンバ
        //=======================================================================
        public UICache Box;
        public BoxCollider BtnCollider;
        public UIButtonMessage BtnMessage;
        public UIButton Btn;
        //=======================================================================
        // メソッド
        //=======================================================================
        private void Start()
        {
            // Reapplies the collider's own state through the setter, so the tint matches it from
            // the start.
            IsEnable = BtnCollider.enabled;
        }
        // イベントレシーバー参照
        public GameObject EventReceiver
        {
            get {return BtnMessage.target;}
            set {BtnMessage.target = value;}
        }
        public string EventFunctionName
        {
            get {return BtnMessage.functionName;}
            set {BtnMessage.functionName = value;}
        }
        // 有効・無効を設定
        public virtual bool IsEnable
        {
            get
            {
                return BtnCollider.enabled;
            }
            set
            {
                BtnCollider.enabled = value;
                // Enabled buttons are white and disabled ones 50% grey, both at full alpha.
                Color col = BtnCollider.enabled ? new Color(1.0f, 1.0f, 1.0f, 1.0f) :
                                               new Color(0.5f, 0.5f, 0.5f, 1.0f) ;
                // Only the first non-null of sprite, texture and label is tinted, checked in that
                // order; if all are null, only the collider changes.
                if(null != Box.sprite)
                {
                    Box.sprite.color = col;
                }
                else if(null != Box.texture)
                {
                    Box.texture.color = col;
                }
                else if(null != Box.label)
                {
                    Box.label.color = col;
                }
            }
        }
    }
}
