/*
 * Reference-counts show requests for one UIPanel that several views share. Each Show increments
 * VisibleCount and activates the panel on the step from 0 to 1. Each Hide decrements the count and
 * deactivates the panel once it reaches zero or less.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    /**
     * ゲームのパネル
     */
    public class UISharedPanel : MonoBehaviour
    {
        //=======================================================================
        // メンバ
        //=======================================================================
        public UIPanel Panel;
        //=======================================================================
        // メソッド
        //======================================================================
        public int VisibleCount{get; private set;}
        private void Awake()
        {
        }
        private void Start()
        {
            VisibleCount = 0;
        }
        // 表示更新
        public void Refresh()
        {
            Panel.gameObject.SetActive(0 < VisibleCount);
        }
        // 表示要求
        public void Show()
        {
            // Example: two views call Show and the count goes 0, 1, 2; the panel turns off only
            // after both have called Hide.
            if(0 == VisibleCount)
            {
                Panel.gameObject.SetActive(true);
            }
            ++VisibleCount;
        }
        public void Hide()
        {
            --VisibleCount;
            // 参照カウントが破綻した時の防衛線
            if(0 >= VisibleCount)
            {
                VisibleCount = 0;
                Panel.gameObject.SetActive(false);
            }
        }
    }
}
