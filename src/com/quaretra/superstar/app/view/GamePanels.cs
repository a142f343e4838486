/*
 * Holds the shared UI panels and the views that span scenes, and keeps itself alive across scene
 * loads as the static Instance set in Awake. Start forces each child view's Awake to run early,
 * then registers six of them under the "gp" key with AddView. ResetAll returns the panels to their
 * count-driven visibility and hides the views. DestroyAll purges each view singleton before
 * destroying this object.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    /**
     * ゲームのパネル群
     */
    public class GamePanels : View
    {
        public UISharedPanel RearPanel   = null;
        public UIPanel       FrontPanel  = null;
        public UISharedPanel EffectPanel = null;
        public Transform     Popups      = null;
        // シーン依存の描画
        public OutGameMovie   Movie   = null;
        public Background     Back    = null;
        public UserInfo       User    = null;
        public Transform      Hud     = null;
        public WebViewBar     WVBar   = null;
        public Fade           Fad     = null;
        public Wait           Wat     = null;
        public LoadingIndicator Loading = null;
        //=======================================================================
        // プロパティ
        //=======================================================================
        // シングルトンの参照
        public static GamePanels Instance{get; private set;}
        //=======================================================================
        // メソッド
        //======================================================================
        // 最初のエントリ
        private void Awake()
        {
            // こいつはシーン横断でも生きてる
            DontDestroyOnLoad(gameObject);
            // シングルトン設定
            Instance = this;
        }
        /// <summary>
        /// For GamePanelContents views, Awake runs OnAwake, which is where OutGameMovie assigns its
        /// static Instance, so forcing Awake here makes those singletons available before the views
        /// are first shown.
        /// </summary>
        private void Start()
        {
            // 予めAwake強制実行
            RearPanel.gameObject.ForceAwake();
            FrontPanel.gameObject.ForceAwake();
            Movie.gameObject.ForceAwake();
            Back.gameObject.ForceAwake();
            User.gameObject.ForceAwake();
            WVBar.gameObject.ForceAwake();
            Fad.gameObject.ForceAwake();
            Wat.gameObject.ForceAwake();
            Loading.gameObject.ForceAwake();
            // UIに登録
            AddView("gp", Movie);
            AddView("gp", Back);
            AddView("gp", User);
            AddView("gp", Fad);
            AddView("gp", Wat);
            AddView("gp", Loading);
        }
        // パネルのリセット
        public void ResetAll()
        {
            // For the shared panels, Refresh turns the panel on only while its VisibleCount is
            // above zero, so a stray activation is undone without changing the counts.
            RearPanel.Refresh();
            FrontPanel.Refresh();
            FrontPanel.gameObject.ForceAwake();
            EffectPanel.Refresh();
            Movie.Hide();
            Back.Hide();
            // User is deactivated directly rather than through Hide, so its IsVisibled flag and
            // its SharedPanel count are left as they were.
            User.gameObject.SetActive(false);
        }
        // すべてのシングルトンを破棄する
        public static void DestroyAll()
        {
            OutGameMovie.Purge();
            Background.Purge();
            UserInfo.Purge();
            Fade.Purge();
            Wait.Purge();
            LoadingIndicator.Purge();
            if(Instance)
            {
                // Instance is cleared after the destroy, so a second DestroyAll call skips this
                // branch.
                GameObject.Destroy(Instance.gameObject);
                Instance = null;
            }
        }
    }
}
