using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view
{
    /**
     * 時間待ち: 指定秒後の呼び出し、または毎フレームの進捗呼び出し (GamePanels の Wat が回す)
     * 画面ロック付きの待ちがある間は EVENT_TYPE.SCREEN_LOCK_WAIT を true で通知する
     */
    public class Wait : View
    {
        public delegate void OnProgressCallback(Data data);
        // 待ちのハンドル
        public class Data
        {
            // 0..1 (経過 / 秒数)
            public float Progress { get; internal set; }
            internal float Seconds;
            internal float StartAt;
            internal bool IsLock;
            internal bool IsProgress;
            internal bool IsStopped;
            internal OnProgressCallback Callback;
        }
        //=======================================================================
        // メンバ
        //=======================================================================
        static readonly List<Data> Waits = new List<Data>();
        static int LockCount;
        public static Wait Instance { get; private set; }
        //=======================================================================
        // メソッド
        //=======================================================================
        private void Awake()
        {
            Instance = this;
        }
        // seconds 経過後に done を一回呼ぶ
        public static void Active(float seconds, bool isLock, OnProgressCallback done)
        {
            Add(seconds, isLock, false, done);
        }
        // 毎フレーム onProgress を呼ぶ (Progress 1 で最後の呼び出し、Stop で途中終了)
        public static void ActiveWithProgress(float seconds, bool isLock, OnProgressCallback onProgress)
        {
            Add(seconds, isLock, true, onProgress);
        }
        public static void Stop(Data data)
        {
            // Repeated Stop calls are ignored, so a wait releases its lock only once.
            if (null == data || data.IsStopped) return;
            data.IsStopped = true;
            Waits.Remove(data);
            if (data.IsLock) Lock(false);
        }
        // シングルトン破棄 (待ちも全部止める)
        public static void Purge()
        {
            while (0 < Waits.Count) Stop(Waits[Waits.Count - 1]);
            Instance = null;
        }
        static void Add(float seconds, bool isLock, bool isProgress, OnProgressCallback callback)
        {
            Data d = new Data();
            d.Seconds = seconds;
            // Time.time is scaled time, so waits stretch with Time.timeScale.
            d.StartAt = Time.time;
            d.IsLock = isLock;
            d.IsProgress = isProgress;
            d.Callback = callback;
            Waits.Add(d);
            if (isLock) Lock(true);
        }
        static void Lock(bool on)
        {
            // Counted so that overlapping locked waits notify only on 0 to 1 and 1 to 0.
            LockCount += on ? 1 : -1;
            if ((on && 1 == LockCount) || (!on && 0 == LockCount))
            {
                BroadcastTunnel<int, bool>.Notify((int)EVENT_TYPE.SCREEN_LOCK_WAIT, on);
            }
        }
        private void Update()
        {
            // 呼び出し中に追加・停止されても良いように複製で回す
            foreach (Data d in Waits.ToArray())
            {
                // Skips waits stopped earlier in this same frame, since the snapshot still holds
                // them.
                if (d.IsStopped) continue;
                // A zero or negative duration gives Progress 1 on the first Update, so the wait
                // ends there.
                d.Progress = (0f < d.Seconds) ? Mathf.Clamp01((Time.time - d.StartAt) / d.Seconds) : 1f;
                bool isEnd = 1f <= d.Progress;
                // Stopped before the callback runs, so the lock is already released and a Stop
                // from inside the callback does nothing.
                if (isEnd) Stop(d);
                // Plain waits are called only at the end. Progress waits are called every frame,
                // with the last call at Progress 1.
                if ((isEnd || d.IsProgress) && null != d.Callback) d.Callback(d);
            }
        }
    }
}
