using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view
{
    /**
     * 通信中インジケーター: Active/Complete と ActiveTwo/CompleteTwo の二つのオン/オフ (回数は数えない: Complete 一回でオフ)
     * どちらかがオンの間は表示して EVENT_TYPE.SCREEN_LOCK_LOADING_INDICATOR を true で通知する
     * ActiveWithSmooth は SmoothDelay 秒経ってから表示する (ロックはすぐ)
     */
    public class LoadingIndicator : View
    {
        //=======================================================================
        // メンバ
        //=======================================================================
        public GameObject Body;
        public UITexture Emblem;
        public float SmoothDelay = 0.5f;
        // OnLoadEmblems (global::LoadingIndicator) が読み込むエンブレム
        protected static List<Texture> Emblems = new List<Texture>();
        static bool On;
        static bool OnTwo;
        static float ShowAt;
        static int EmblemIndex;
        static LoadingIndicator Instance;
        //=======================================================================
        // プロパティ
        //=======================================================================
        public static bool IsActive
        {
            get { return On || OnTwo; }
        }
        //=======================================================================
        // メソッド
        //=======================================================================
        private void Awake()
        {
            Instance = this;
            if (Body) Body.SetActive(false);
        }
        public static void Active()
        {
            Change(ref On, true, 0f);
        }
        public static void ActiveWithSmooth()
        {
            // With no instance there is no delay setting, so the indicator shows at once.
            Change(ref On, true, Instance ? Instance.SmoothDelay : 0f);
        }
        public static void Complete()
        {
            Change(ref On, false, 0f);
        }
        public static void ActiveTwo()
        {
            Change(ref OnTwo, true, 0f);
        }
        public static void CompleteTwo()
        {
            Change(ref OnTwo, false, 0f);
        }
        // シングルトン破棄 (オンも消す)
        public static void Purge()
        {
            bool was = IsActive;
            On = OnTwo = false;
            // Listeners only hear false if a lock had actually been announced.
            if (was) BroadcastTunnel<int, bool>.Notify((int)EVENT_TYPE.SCREEN_LOCK_LOADING_INDICATOR, false);
            Instance = null;
        }
        static void Change(ref bool flag, bool on, float delay)
        {
            bool was = IsActive;
            flag = on;
            // Only changes of the combined state notify. Turning on one flag while the other is
            // already on sends nothing.
            if (was == IsActive) return;
            // ShowAt is set only when the indicator becomes active. ActiveWithSmooth while already
            // active adds no delay.
            if (IsActive) ShowAt = Time.time + delay;
            BroadcastTunnel<int, bool>.Notify((int)EVENT_TYPE.SCREEN_LOCK_LOADING_INDICATOR, IsActive);
        }
        private void Update()
        {
            // Hiding is immediate. The delay applies only to showing.
            bool show = IsActive && ShowAt <= Time.time;
            if (!Body || Body.activeSelf == show) return;
            Body.SetActive(show);
            // 表示の度に次のエンブレム
            if (show && Emblem && 0 < Emblems.Count)
            {
                // Emblems rotate in order on each show. With three emblems the sequence is 0, 1,
                // 2, 0, and so on.
                Emblem.mainTexture = Emblems[EmblemIndex++ % Emblems.Count];
            }
        }
    }
}
