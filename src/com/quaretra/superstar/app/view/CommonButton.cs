using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    /**
     * 共通ボタン: SimpleButton (有効・無効の色, イベント) + ラベル + 注目アニメ
     */
    public class CommonButton : SimpleButton
    {
        //=======================================================================
        // メンバ
        //=======================================================================
        public UILabel Label;
        public UICache ActiveAnim;
        //=======================================================================
        // プロパティ
        //=======================================================================
        // ボタンの文字
        public string Text
        {
            // A null value shows as empty text instead of leaving the old label.
            set { Label.text = (null == value) ? string.Empty : value; }
        }
        // 注目アニメの再生・停止 (止めると隠れる)
        public bool IsActiveAnim
        {
            set
            {
                // The Unity bool test is false when no animation is assigned, so such buttons
                // ignore this setter.
                if (ActiveAnim) ActiveAnim.AnimationPlayAndShow(value, true);
            }
        }
    }
}
