/*
 * Base class for panel contents that switch their own game object and a shared backing panel on
 * and off together. Awake forwards to the subclass's OnAwake; Start then forces the object hidden
 * before OnStart runs. Show and Hide are guarded by IsVisibled, so repeated calls do nothing. Each
 * Show pairs one SharedPanel.Show with one later SharedPanel.Hide, which keeps that panel's
 * reference count balanced before the OnShow and OnHide hooks run.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    /**
     * ゲームのバックグラウンドメニュー
     */
    public abstract class GamePanelContents : View
    {
        //=======================================================================
        // メンバ
        //=======================================================================
        public UISharedPanel SharedPanel;
        protected abstract void OnAwake();
        protected abstract void OnStart();
        //=======================================================================
        // メソッド
        //======================================================================
        // ゲームオブジェクトのアクティブのステータス
        public bool IsVisibled{get; private set;}
        // 最初のエントリ
        private void Awake()
        {
            OnAwake();
        }
        private void Start()
        {
            IsVisibled = false;
			// The object is deactivated whatever its state in the scene, so after Start the first
			// Show passes the IsVisibled guard.
			gameObject.SetActive(false);
            OnStart();
        }
        // 背景を表示する
        public void Show()
        {
            // 表示中なら彷徨わないのでスルー
            if(IsVisibled){return;}
            // パネルのセットアップ
            if(SharedPanel)
            {
                // SharedPanel is optional; when it is set, the matching Hide below releases this
                // reference.
                SharedPanel.Show();
            }
            gameObject.SetActive(true);
            IsVisibled = true;
            OnShow();
        }
        // パネルを非表示
        public void Hide()
        {
            // 非表示中なら彷徨わないのでスルー
            if(!IsVisibled){return;}
            // パネルの破棄
            if(SharedPanel)
            {
                SharedPanel.Hide();
            }
            gameObject.SetActive(false);
            IsVisibled = false;
            OnHide();
        }
        protected virtual void OnShow(){}
        protected virtual void OnHide(){}
    }
}
