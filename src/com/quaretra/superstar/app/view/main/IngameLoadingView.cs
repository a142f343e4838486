/*
 * Loading screen for a song, with three layouts that the Show methods switch between: normal, sync
 * and hidden. Each Show turns the other two off, and DefaultBase is shown only for the normal one.
 * A frame gauge shows load progress, which StartProgress resets, UpdateProgress only raises and
 * HideProgress hides. As an IWaitable, IsDone reports false only while the view is active and its
 * Album texture is disabled.
 */
using UnityEngine;
using com.quaretra.superstar.app.view.ingame;

namespace com.quaretra.superstar.app.view.main
{
    public class IngameLoadingView : MainView, IWaitable
    {
        public UIPanel RearPanel;
        public UIPanel FrontPanel;

        public UIFrameAnimationGauge LoadingGauge;

        public UICache DefaultBase;

        public UICache TopBox;
        public UITexture Album;
        public UILabel MusicName;
        public UILabel GroupName;
        public UILabel Difficult;

        public UICache NormalBase;

        public IngameLoadingRecord WorldRecord;
        public IngameLoadingRecord MyRecord;

        public UICache Bottom;
        public UICache Mission;
        public UICache Challenge;
        public UILabel ClearHeader;
        public UILabel MissionText;
        public UILabel ChallengeText;
        public UILabel ChallengeFooter;

        public UICache RewardUnlock;
        public UILabel RewardUnlockHeader_0;
        public UILabel RewardUnlockHeader_1;
        public UICache RewardTicket;
        public UILabel RewardTicketHeader_0;
        public UILabel RewardTicketHeader_1;

        public UICache SyncBase;
        public UICache SyncTutorial;
        public UICache SyncCheckYour;

        public UICache HiddenBase;
        public UITexture HiddenImage;

        void Awake()
        {
            // Both record views are added under the same "rank" key.
            AddView("rank", WorldRecord);
            AddView("rank", MyRecord);
        }

        void Start()
        {
            LoadingGauge.Value = 0;
            (LoadingGauge as FrameGauge).gameObject.SetActive(false);

            // 넘치는 부분을 짤라줌.
            Rect uv = Album.uvRect;
            // param is 1/256, so the album keeps the inner 254/256 of its texture, trimming 1/256
            // from each edge.
            const float param = 1024f / 262144f;
            float xy = param;
            uv.y = uv.x = xy;
            xy = 1f - param * 2;
            uv.height = uv.width = xy;
            Album.uvRect = uv;
        }

        public void ShowNormalLayout()
        {
            DefaultBase.gameObject.SetActive(true);

            NormalBase.gameObject.SetActive(true);
            SyncBase.gameObject.SetActive(false);
            HiddenBase.gameObject.SetActive(false);
        }

        public void HideNormalLayout()
        {
            NormalBase.gameObject.SetActive(false);
        }

        public void ShowSyncLayout(bool isTutorial)
        {
            DefaultBase.gameObject.SetActive(false);

            SyncBase.gameObject.SetActive(true);
            HiddenBase.gameObject.SetActive(false);
            NormalBase.gameObject.SetActive(false);

            // Exactly one of the two sync panels shows, chosen by isTutorial.
            SyncTutorial.gameObject.SetActive(isTutorial);
            SyncCheckYour.gameObject.SetActive(!isTutorial);
        }

        public void HideSyncLayout()
        {
            SyncBase.gameObject.SetActive(false);
        }

        public void ShowHiddenLayout(TexturePath loadingImagePath)
        {
            DefaultBase.gameObject.SetActive(false);

            SyncBase.gameObject.SetActive(false);
            HiddenBase.gameObject.SetActive(true);
            NormalBase.gameObject.SetActive(false);
            HiddenImage.SetTexture(loadingImagePath, true, true, null);
        }

        public void HideHidden()
        {
            HiddenBase.gameObject.SetActive(false);
        }

        /// <summary>
        /// 초기 게이지 바 초기화
        /// </summary>
        public void StartProgress()
        {
            // Resetting progressPrev to 0 lets the gauge fill again from empty after an earlier
            // load.
            LoadingGauge.Value = progressPrev = 0f;
            (LoadingGauge as FrameGauge).gameObject.SetActive(true);
            RearPanel.Refresh();
        }

        /// <summary>
        /// 로드가 완료될 시 불리는 메소드
        /// </summary>        
        public void HideProgress()
        {
            (LoadingGauge as FrameGauge).gameObject.SetActive(false);
        }

        protected float progressPrev = 0;
        public void UpdateProgress(float progress)
        {
            progress = Mathf.Clamp01(progress);
            // The gauge never moves back: with 0.4 shown, 0.3 is ignored, and 1.2 is clamped and
            // shown as 1.
            if (progressPrev < progress)
            {
                progressPrev = progress;
                LoadingGauge.Value = progress;
            }
        }

        private bool isNetworkDone = false;
        private bool isNetworkFailed = false;

        private float networkProgress = 0.0f;
        private float networkProgressSpeed = 0.2f;

        // Implementation IWaitable
        public bool IsDone
        {
            get
            {
                // Destroyed objects compare as false in Unity, so a destroyed or inactive view, or
                // a missing Album, reports done; only an active view with a disabled Album waits.
                return (this && gameObject && gameObject.activeSelf && Album && !Album.enabled) ? false : true;
            }
        }
    }
}
