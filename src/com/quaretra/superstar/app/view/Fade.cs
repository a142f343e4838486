using System;
using UnityEngine;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view
{
    /**
     * 画面フェード: Out は色で覆い (透明 -> 不透明)、In は覆いを外す (不透明 -> 透明)
     * Out の後は Close (次のシーンの OnOpen) か In まで覆ったまま。その間 SCREEN_LOCK_FADE を通知
     */
    public class Fade : View
    {
        //=======================================================================
        // メンバ
        //=======================================================================
        public UITexture Screen;
        static Fade Instance;
        static bool IsLocked;
        Color Col;
        float From, To, Seconds, Elapsed;
        Action Done;
        bool IsRunning;
        //=======================================================================
        // メソッド
        //=======================================================================
        private void Awake()
        {
            Instance = this;
            Show(false, 0f);
        }
        public static void Out(Color color, float seconds, Action done)
        {
            Begin(color, 0f, 1f, seconds, done);
        }
        public static void In(Color color, float seconds, Action done)
        {
            Begin(color, 1f, 0f, seconds, done);
        }
        // 覆いを外す (途中のフェードは done を呼ばずに終わる)
        public static void Close()
        {
            if (Instance)
            {
                Instance.IsRunning = false;
                Instance.Done = null;
                Instance.Show(false, 0f);
            }
            Lock(false);
        }
        public static void Purge()
        {
            Close();
            Instance = null;
        }
        static void Begin(Color color, float from, float to, float seconds, Action done)
        {
            // Lock comes before the instance check, so even the instant path sends the lock event.
            // An Out with no instance stays locked until Close or an In.
            Lock(true);
            // 表示先が無い時はすぐ終わる
            if (!Instance)
            {
                // With no instance, an In unlocks before done runs, matching the order used at the
                // end of a normal In.
                if (0f == to) Lock(false);
                if (null != done) done();
                return;
            }
            Fade f = Instance;
            f.Col = color;
            f.From = from;
            f.To = to;
            f.Seconds = seconds;
            f.Elapsed = 0f;
            f.Done = done;
            f.IsRunning = true;
            // Shown at the starting alpha right away, so the first frame does not show the
            // previous alpha.
            f.Show(true, from);
        }
        static void Lock(bool on)
        {
            // Repeated Out or In calls notify only on an actual change.
            if (IsLocked == on) return;
            IsLocked = on;
            BroadcastTunnel<int, bool>.Notify((int)EVENT_TYPE.SCREEN_LOCK_FADE, on);
        }
        void Show(bool visible, float alpha)
        {
            if (!Screen) return;
            Color c = Col;
            c.a = alpha;
            Screen.color = c;
            Screen.gameObject.SetActive(visible);
        }
        private void Update()
        {
            if (!IsRunning) return;
            Elapsed += Time.deltaTime;
            // A zero or negative duration finishes on the first Update.
            float t = (0f < Seconds) ? Mathf.Clamp01(Elapsed / Seconds) : 1f;
            Show(true, Mathf.Lerp(From, To, t));
            if (1f > t) return;
            IsRunning = false;
            // In の終わりで覆いを外す
            if (0f == To) Close();
            Action done = Done;
            // Cleared before the call, so a fade started inside done keeps its own callback.
            Done = null;
            if (null != done) done();
        }
    }
}
