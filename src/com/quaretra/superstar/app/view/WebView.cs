/*
 * Opens web pages through a WebViewObject held by the static Instance that OnAwake sets. The
 * static Show(url) is separate from the inherited instance Show. It destroys any existing view
 * object, creates a new one on a fresh game object, and initialises it with a callback that logs
 * messages coming from page JavaScript. It then loads the URL and makes the view visible.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    /**
     * WebViewドンブラコ
     */
    public class WebView : GamePanelContents
    {
        // 非公開
        private static WebView Instance;
        public WebViewObject ViewObject;
        // このシーン限定のシングルトン削除
        public static void Purge()
        {
            // Only the static reference is cleared; the view object stays in place.
            Instance = null;
        }
        protected override void OnAwake()
        {
            Instance = this;
        }
        protected override void OnStart()
        {
        }
        public static void Show(string url)
        {
            // WebViewObjectを生成する
            if (Instance.ViewObject != null)
            {
                // Replacing rather than reusing keeps Instance.ViewObject pointing at a single
                // live WebViewObject.
                GameObject.Destroy(Instance.ViewObject.gameObject);
            }
            // Show(url) reads Instance, so OnAwake must have run first.
            Instance.ViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
            Instance.ViewObject.Init(
                (msg) =>
                {
                    Debug.Log(string.Format("CallFromJS[{0}]", msg)); // JS側からコールバックが飛ぶ
                },
                false
            );
            Instance.ViewObject.LoadURL(url);
            Instance.ViewObject.SetVisibility(true);
        }

        public static void Hide()
        {
        }
    }
}
