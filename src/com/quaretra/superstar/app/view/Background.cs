using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    /**
     * シーンの後ろの背景パネル (GamePanels の Back)
     */
    public class Background : GamePanelContents
    {
        public static Background Instance { get; private set; }
        // このシーン限定のシングルトン削除
        public static void Purge()
        {
            Instance = null;
        }
        protected override void OnAwake()
        {
            // The last panel to wake becomes Instance. It stays referenced until Purge runs, even
            // after the scene unloads.
            Instance = this;
        }
        protected override void OnStart()
        {
        }
    }
}
