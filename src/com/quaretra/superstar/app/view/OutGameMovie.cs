/*
 * Plays background movies onto a UITexture, picking the source by integer key from a table of
 * Location entries. Open switches the focused key. When the new location's uri differs from the
 * one playing, it stops and disposes the old Video, passes that video's texture on, and calls
 * DoOpen. DoOpen creates the video through VideoTexCS. If creation reports an error code,
 * RetryDoOpen falls back once to LocationBuiltIn. Close disposes the video and texture and resets
 * the focus and pending open data; Purge calls it on the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.view
{
    /**
     * ゲーム外動画モジュール
     */
    public class OutGameMovie : GamePanelContents
    {
        // インナー事項
        public class Location
        {
            public string uri  = null;
            public string path = null;
            public Location(string uri, string path)
            {
                this.uri = uri;
                this.path = path;
            }
        }
        /// <summary>
        /// Pending arguments for DoOpen, kept in a field so that RetryDoOpen can rerun it with a
        /// different loc; cleared when the video reports state 102 and on Close.
        /// </summary>
        private struct DoOpenData
        {
            public Location loc;
            public bool     isAutoStart;
            public Texture2D sharedTexture;
        }
        //=======================================================================
        // メンバ
        //=======================================================================
        public UITexture Tex = null;
        public VideoTexCS.Video Video = null;
        public string CurrentPlayVideoUri;
        public Dictionary<int, Location> Locations = new Dictionary<int, Location>();
        /// <summary>
        /// Fallback location, with empty uri and path until SetBuiltIn fills them. SetBuiltIn
        /// mutates this object rather than replacing it, so the reference comparison in RetryDoOpen
        /// stays valid.
        /// </summary>
        public Location LocationBuiltIn = new Location(string.Empty, string.Empty);
        private DoOpenData _DoOpenData = default(DoOpenData);
        //=======================================================================
        // メソッド
        //======================================================================
        // 登録
        public void Add(int key, string uri, string path)
        {
            // Dictionary.Add throws if the key is already registered; Replace changes an existing
            // entry.
            Locations.Add(key, new Location(uri, path));
        }
        // データ更新
        public bool Replace(int key, string uri, string path)
        {
            if(Locations.ContainsKey(key))
            {
                // A new Location is stored, so a Location returned earlier by Find keeps its old
                // values.
                Locations[key] = new Location(uri, path);
                return true;
            }
			return false;
        }
        // データ削除
        public bool Remove(int key)
        {
            return Locations.Remove(key);
        }
        // データ取得
        public Location Find(int key)
        {
            Location v;
            if(Locations.TryGetValue(key, out v))
            {
                return v;
            }
            return null;
        }
        // 内蔵情報設定
        public void SetBuiltIn(string uri, string path)
        {
            LocationBuiltIn.uri = uri;
            LocationBuiltIn.path = path;
        }
        // オープン済みか
        public bool IsOpened
        {
            get {return null != Video;}
        }
        // このシーン限定のシングルトン削除
        public static void Purge()
        {
            if(Instance)
            {
                Instance.Close();
                Instance = null;
            }
        }
        // フォーカス中
        public int Focused{get; private set;}
        // 非公開
        public static OutGameMovie Instance;
        protected override void OnAwake()
        {
            Instance = this;
            // -1 means no focused key, so the first Open with any other key takes the new-open
            // branch.
            Focused = -1;
        }
        protected override void OnStart()
        {
            // The texture stays transparent until the video reports state 102.
            Tex.alpha = 0;
        }
        public void Open(int key, bool isAutoStart)
        {
            // 新規オープン
            if(Focused != key)
            {
                Focused = key;
                // The key must be registered, because loc.uri is read right after this.
                _DoOpenData.loc = Find(key);
                _DoOpenData.isAutoStart = isAutoStart;
                // URIが異なる場合のみオープン作業を行う。
                // ※スプラッシュ演出の場合は当メソッドが複数回呼び出されて
                //   要求したものとは違うムービーが再生されてしまう型です。
                //   その対策です。
                if(CurrentPlayVideoUri != _DoOpenData.loc.uri)
                {
                    CurrentPlayVideoUri = _DoOpenData.loc.uri;
                    Stop();
                    _DoOpenData.sharedTexture = null;
                    if(null != Video)
                    {
                        // The old video's texture is handed to DoOpen, which passes it to
                        // VideoTexCS.Create as the shared texture.
                        _DoOpenData.sharedTexture = Video.Texture;
                        Video.Dispose();
                        Video = null;
                    }
                    DoOpen();
                    // Returning here skips the play step below; whether playback starts is decided
                    // by the isAutoStart value passed to Create.
                    return;
                }
            }
            // 再生開始
            if(isAutoStart)
            {
                // Reached when the key is unchanged or the uri matches the current one; Video is
                // read here, so it must still exist.
                if(!Video.Play)
                {
                    Video.Play = true;
                }
            }
        }
        private void DoOpen()
        {
            // 取得
            int errorCodeCaptured = 0;
            Video = VideoTexCS.Create(
                    _DoOpenData.loc.uri,
                    _DoOpenData.isAutoStart,
                    true,
                    0.0d,
                    true,
                    delegate(VideoTexCS.Video v, int s) // コールバック
                    {
                        // State 102 is the one this code treats as ready: it reveals the texture,
                        // binds the video's texture and clears the pending open data.
                        if(s == 102)
                        {
                            Tex.alpha = 1;
                            Tex.mainTexture = v.Texture;
                            _DoOpenData = default(DoOpenData);
                        }
                    },
                    _DoOpenData.sharedTexture,
                    delegate(int errorCode) // エラーへのコールバック
                    {
                        errorCodeCaptured = errorCode;
                    }
                );
            // エラーの場合は対応する
            if(0 > errorCodeCaptured)
            {
                RetryDoOpen(errorCodeCaptured);
            }
        }
        private void RetryDoOpen(int errorCode)
        {
            // 内蔵動画ファイルで試します
            if((-10106 == errorCode) && (_DoOpenData.loc != LocationBuiltIn))
            {
                _DoOpenData.loc = LocationBuiltIn;
                // CurrentPlayVideoUri now names the source actually being opened, not the one
                // requested.
                CurrentPlayVideoUri = _DoOpenData.loc.uri;
                DoOpen();
            }
            else
            {
                Debug.LogWarning("OUTGAME_MOVIE:" + errorCode);
            }
        }
        // 準備完了状態か
        public bool IsPrepared
        {
            get
            {
                if(null == Video){return false;}
                return Video.IsPreparePlay;
            }
        }
        // 再生
        public void Play()
        {
            if(null == Video){return;}
            Video.Play = true;
        }
        // 再生中断
        public void Pause()
        {
            if(null == Video){return;}
            Video.Pause = true;
        }
        // 再生再開
        public void Resume()
        {
            if(null == Video){return;}
            Video.Pause = false;
        }
        // 停止
        public void Stop()
        {
            if(null == Video){return;}
            Video.Play = false;
        }
        // 終了
        public void Close()
        {
            // Stop runs first so that playback is switched off on the live Video before it is
            // disposed.
            Stop();
            if(null != Video)
            {
                Video.Dispose();
                Video = null;
            }
            if(Tex && Tex.gameObject)
            {
                // テクスチャ破棄
                if(null != Tex.mainTexture)
                {
                    // The displayed texture is destroyed here, whereas the switching path in Open
                    // passes it on to the next Create.
                    GameObject.Destroy(Tex.mainTexture);
                    Tex.mainTexture = null;
                }
                Tex.alpha = 0;
            }
            CurrentPlayVideoUri = string.Empty;
            Focused = -1;
            _DoOpenData = default(DoOpenData);
        }
        protected override void OnShow(){}
        protected override void OnHide(){}
    }
}
