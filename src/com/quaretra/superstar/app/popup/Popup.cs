/*
 * Loads popup prefabs or single-popup scenes into a shared parent, caches one instance per name,
 * and drives each instance through open, build, show, result callback and delayed destruction.
 * Static methods load or look up an instance in Map and then call its instance Open, Close, Ok or
 * Abort. Open waits for Start before building, and Build applies a Params object to the labels,
 * buttons, icon, image and blind before revealing the popup. Static counters, the Opened list and
 * Focused are shared by all instances. Show state changes are broadcast through BroadcastTunnel
 * under the SCREEN_LOCK, SCENE_HIDE and SCENE_SHOW keys.
 */
namespace com.quaretra.superstar.app.popup
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    /// <summary>
    /// Subclasses customise behaviour through the protected virtual hooks (OnAwake, OnStart,
    /// OnBuild, OnClose, OnClickOverride, AllocResultType) rather than the Unity messages, which
    /// this class keeps private so its own ordering always runs first.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        #region constants
        /// <summary>
        /// These three values are only used as keys for BroadcastTunnel&lt;int, bool&gt;.Notify;
        /// listeners must subscribe with the same numbers.
        /// </summary>
        public const int SCREEN_LOCK = 7771;
        public const int SCENE_HIDE = 8001;
        public const int SCENE_SHOW = 8002;

        /// <summary>
        /// Get appends the popup name to this prefix to build the Resources path, so "Confirm"
        /// loads "Prefabs/Popup/Confirm".
        /// </summary>
        public const string STR_BASE = "Prefabs/Popup/";
        #endregion

        // 扱うデータ構造 /////////////////////////////
        public class Params
        {
            /// <summary>
            /// Build and OnRefresh read this object field by field; a null bgColor falls back to
            /// black with alpha 204 of 255, roughly 80% opaque.
            /// </summary>
            public Color32? bgColor;

            public string btnOkText;
            public string btnCancelText;
            public bool btnOkIsImage;
            public bool btnCancelIsImage;
            public string icon;
            public UIAtlas.Sprite iconSprite;
            public string title;
            public string message;
            public string[] messageList;
            public Texture texture;
            public string textureUriQuery;
            public bool textureMakePixelPerfect;

            public bool useBlind;
            public bool useBackTouchClose;
            public bool overrideButtonSound;
            public bool backBtnIsOk;
            public bool backBtnLock;
            public bool isFastRepaint;

            /// <summary>
            /// Field initializers copy the static defaults when a Params is constructed, so
            /// changing Popup.DefaultSound* later does not affect Params objects that already
            /// exist.
            /// </summary>
            public string closeSound = Popup.DefaultSoundClose;
            public string cancelSound = Popup.DefaultSoundCancel;
            public string decideSound = Popup.DefaultSoundDecide;
            public string selectSound = Popup.DefaultSoundSelect;

            /// <summary>
            /// Build assigns this straight to BtnXVisible, so the X button shows unless a caller
            /// sets it to false.
            /// </summary>
            public bool useBtnX = true;
            /// <summary>
            /// When true, Build broadcasts SCENE_HIDE and Close broadcasts SCENE_SHOW, and the
            /// Active setter re-sends them whenever popups are hidden or revealed as a group.
            /// </summary>
            public bool isInvisibleScene = Popup.DefaultInsivibleScene;
        };
        /// <summary>
        /// An instance is allocated twice per popup through AllocResultType, so subclasses can
        /// return a derived Result carrying extra fields.
        /// </summary>
        public class Result
        {
            /// <summary>
            /// Stays false unless Ok or an OK-button click sets it, so a plain Close, back key or
            /// outside touch reports a cancel.
            /// </summary>
            public bool isOk;
            public bool isUserAction;

            /// <summary>
            /// Close calls this on the result after the callback returns; overrides must reset any
            /// added fields too, or stale values leak into the next result.
            /// </summary>
            public virtual void Clear()
            {
                this.isOk = false;
                this.isUserAction = false;
            }
        };

        // コールバック用のデリゲート /////////////////////
        public delegate void OnResultCallback(Popup thiz, Result btn);

        // UIパーツ ///////////////////////////////////
        public UICache Bg;
        /// <summary>
        /// Not read by any code in this class.
        /// </summary>
        public float BgDefaultHeight;
        public UICache IconBase;
        public UISprite Icon;
        public UICache TitleBase;
        public UILabel TitleLabel;
        public UICache MessageBase;
        public UILabel[] MessageLabel;
        public UICache ImageBase;
        public UITexture Image;
        public UICache BtnOkBase;
        public UILabel BtnOkLabel;
        public UICache BtnCancelBase;
        public UILabel BtnCancelLabel;
        public UICache BtnXBase;
        public UIWidget BlindWidget;
        public UIDraggablePanel DraggablePanel;
        public UICache DraggableArea;
        public float DraggableAreaBottomPadding;

        // デフォルトのサウンド
        public static string DefaultSoundClose;
        /// <summary>
        /// Empty or null values make OnClick skip the sound; Params copies these at construction.
        /// </summary>
        public static string DefaultSoundCancel;
        public static string DefaultSoundDecide;
        public static string DefaultSoundSelect;

        /// <summary>
        /// Set by Open and cleared by Close; Ok, Abort, Hide, Show, OnClick and BackTouch all do
        /// nothing while it is false.
        /// </summary>
        public bool IsOpened { get; private set; } // 自身がOpenしたいるか

        /// <summary>
        /// 開かれているポップアップの総数
        /// </summary>
        public static int OpenCount { get { return OpenCount_; } private set { if (value == OpenCount_) { return; } if (0 > value) { throw new System.Exception("LOGIC_ERROR:BAD_POPUP_COUNT:" + value + ", CURRENT:" + OpenCount_); } OpenCount_ = value; if (0 == value) { IsShow = false; } else { IsShow = Active; } } }
        /// <summary>
        /// Backing store for OpenCount. Its setter throws on a negative value and keeps IsShow in
        /// step: zero forces IsShow false, any other count copies Active.
        /// </summary>
        static int OpenCount_ = 0;
        /// <summary>
        /// 表示状態
        /// </summary>
        public static bool IsShow { get { return IsShow_; } private set { if (value == IsShow_) { return; } IsShow_ = value; BroadcastTunnel<int, bool>.Notify(Popup.SCREEN_LOCK, value); } }
        /// <summary>
        /// Changed only through IsShow's setter, except in Purge, which writes it directly. The
        /// setter broadcasts SCREEN_LOCK only when the value actually changes.
        /// </summary>
        static bool IsShow_ = false;
        /// <summary>
        /// Counts pending opens of this instance; Close's delayed check destroys the object only if
        /// it has dropped back to zero, so a reopen within the delay keeps the instance alive.
        /// </summary>
        public int ThisOpenCount { get; private set; }

        /// <summary>
        /// Wraps this component's own GameObject and is created in Awake, so Open, Close, Hide and
        /// Show must not run before Awake.
        /// </summary>
        public UICache Base { get; private set; }
        /// <summary>
        /// Cleared before being invoked in Close, and cleared by Abort, so each Open's callback
        /// fires at most once.
        /// </summary>
        public OnResultCallback Callback { get; protected set; } // Openした際のコールバック
        /// <summary>
        /// Set by Build, Show and ShowTransformExternal; cleared when the focused instance is
        /// destroyed and by CloseAll and ClearEnv.
        /// </summary>
        public static Popup Focused { get; protected set; }      // 最後に開かれたPopup

        /// <summary>
        /// 使用しないポップアップリソースをメモリから解放する
        /// </summary>
        public static bool IsGarbagePopupResources = false;

        /// <summary>
        /// One cached instance per key. Get and loadScene add entries, the delayed cleanup in Close
        /// removes them, and CloseAll and ClearEnv clear them.
        /// </summary>
        public static Dictionary<string, Popup> Map = new Dictionary<string, Popup>(16);
        /// <summary>
        /// Shared static builder preloaded with STR_BASE; Get truncates it back to the prefix
        /// before each append, so callers must not assume its contents between calls.
        /// </summary>
        public static StringBuilder SBPathMaker = new StringBuilder(STR_BASE, 1024);

        // キャッシュ
        protected Params ParamBuffer;
        /// <summary>
        /// RetBuffer collects the result of the current open; Close swaps it with RetBufferTemp so
        /// the callback's result object is separate from the buffer the next open will fill.
        /// </summary>
        protected Result RetBuffer;
        Result RetBufferTemp;

        // フラグ
        bool IsStart;
        /// <summary>
        /// Set by Open when Start has not run yet; Start then runs the deferred Build once and
        /// clears it.
        /// </summary>
        bool IsBuild;

        /// <summary>
        /// Created lazily by RegistOpened and set to null by CloseAll and Purge, so every reader
        /// checks for null first.
        /// </summary>
        public static LinkedList<Popup> Opened { get; protected set; }
        /// <summary>
        /// Contains keeps an instance from being listed twice when Build runs again for a reopened
        /// popup; the check is a linear scan.
        /// </summary>
        static void RegistOpened(Popup pop) { if (null == Opened) { Opened = new LinkedList<Popup>(); } if (!Opened.Contains(pop)) { Opened.AddLast(pop); } }
        /// <summary>
        /// Does nothing once CloseAll has nulled the list, which is the case when a popup's delayed
        /// cleanup runs after CloseAll.
        /// </summary>
        static void UnregistOpened(Popup pop) { if (null != Opened) { Opened.Remove(pop); } } // removeは本来、使用してはいけないLinkedList機能

        /// <summary>
        /// Initial value for Params.isInvisibleScene, read each time a Params is constructed.
        /// </summary>
        public static bool DefaultInsivibleScene = true;
        /// <summary>
        /// Purge writes this directly to true, bypassing the setter and so skipping the show
        /// broadcasts and the per-popup scene notifications.
        /// </summary>
        private static bool Active_ = true;
        /// <summary>
        /// Toggles all popups at once by showing or hiding the shared Popups parent transform,
        /// without closing anything or changing OpenCount.
        /// </summary>
        public static bool Active {
            get {
                return Active_;
            }
            set {
                if(Active_ != value) {
                    Active_ = value;

                    // On reactivation IsShow goes true only if something is open; e.g. with
                    // OpenCount 0 nothing is broadcast.
                    if(value) { // 表示アクティブ化
                        view.GamePanels.Instance.Popups.ShowTransform();
                        
                        if(0 < OpenCount) {
                            IsShow = true;
                        }
                    }
                    else { // 表示非アクティブ化
                        view.GamePanels.Instance.Popups.HideTransform();
                        
                        IsShow = false;
                    }

                    // Each open popup that hides the scene gets the matching notification again:
                    // SCENE_HIDE when popups come back, SCENE_SHOW when they go away.
                    if(null != Opened) {
                        var node = Opened.First;
                        while(null != node) {
                            // Unity's bool conversion is false for destroyed objects, so entries
                            // whose popup was destroyed are unlinked here while walking.
                            if(node.Value) {
                                if(node.Value.ParamBuffer.isInvisibleScene) {
                                    if(value) {
                                        BroadcastTunnel<int, bool>.Notify(Popup.SCENE_HIDE, false);
                                    }
                                    else {
                                        BroadcastTunnel<int, bool>.Notify(Popup.SCENE_SHOW, false);
                                    }
                                }
                                
                                node = node.Next;
                            }
                            else {
                                // Next is read before Remove because a removed node no longer
                                // links to the rest of the list.
                                var next = node.Next;
                                Opened.Remove(node);
                                node = next;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 開かれているポップアップの全消去.
        /// </summary>
        /// <param name='isAbort'>
        /// コールバック設定を破棄.
        /// </param>
        public static void CloseAll(bool isAbort)
        {
            // With isAbort true, callbacks are dropped; otherwise each open popup's callback fires
            // with its current result, normally a cancel.
            if (null != Opened)
            {
                var node = Opened.First;

                // 列挙の途中でNodeが除去されても大丈夫なようにTempに保持しながら進む
                while (null != node)
                {
                    Popup pop = node.Value;
                    node = node.Next;

                    if (pop)
                    {
                        if (isAbort)
                        {
                            pop.Abort();
                        }
                        else
                        {
                            pop.Close();
                        }
                    }
                }

                // The list is dropped after the walk, so the per-popup delayed cleanups later find
                // no list to unregister from.
                Opened.Clear();
                Opened = null;
            }

            // Forced to zero even though each Close already decremented it, which also forces
            // IsShow false through the setter.
            OpenCount = 0;
            Popup.Focused = null;
            // Clearing the cache means the next Get for any name loads a fresh instance, even
            // while closed instances are still waiting for their delayed destruction.
            Popup.Map.Clear();
        }
        public static void ClearEnv() {
            // Purge already nulls Focused and clears Map through CloseAll; these two lines repeat
            // that.
            Popup.Purge();
            Popup.Focused = null;
            Popup.Map.Clear();
        }

        #region 単体アクセス
        /// <summary>
        /// ポップアップを取得する。
        /// </summary>
        /// <returns>ポップアップ.</returns>
        /// <param name="name">ポップアップの名前.</param>
        public static Popup Get(string name)
        {
            // 未ロードのポップアップか
            Popup pop = null;
            // A cached instance is returned as is, open or not, so loading, reparenting and hiding
            // happen only on the first request for a name.
            if (!Popup.Map.TryGetValue(name, out pop))
            {
                // パスの作成
                SBPathMaker.Length = STR_BASE.Length;
                // The builder was truncated to STR_BASE.Length, so the path is always the prefix
                // plus this name only.
                SBPathMaker.Append(name);
                string path = SBPathMaker.ToString();

                // リソースのロードを行う
                GameObject prefab = Resources.Load<GameObject>(path);
                // A missing prefab returns null without caching anything, so every later call for
                // that name retries the load.
                if (null == prefab)
                {
                    return null;
                }

                // インスタンスの作成を行う
                GameObject go = GameObject.Instantiate(prefab) as GameObject;
                // Instantiate fails here only in rare cases; the prefab is destroyed before
                // returning.
                if (null == go)
                {
                    UnityExtension.Destroy(prefab);
                    return null;
                }

                // Popupコンポーネントのアタッチを行う
                pop = go.GetComponent<Popup>();
                // A prefab without a Popup component on its root is rejected and both objects are
                // destroyed.
                if (null == pop)
                {
                    UnityExtension.Destroy(go);
                    UnityExtension.Destroy(prefab);
                    return null;
                }

                // 参照をキャッシュ
                pop.savePrefab = prefab;
                // The key is the requested name, so later lookups by name find it.
                pop.mapKey = name;
                Popup.Map.Add(name, pop);

                // ポジションの再設定
                Vector3 pos = pop.transform.localPosition;
                // x and y are zeroed to centre the popup under the Popups parent, while z comes
                // from the prefab so its stacking depth is kept.
                pos.x = 0;
                pos.y = 0;
                // Reparenting comes before the localPosition write below, so the position is
                // applied in the Popups parent's space.
                pop.transform.parent = view.GamePanels.Instance.Popups;
                // Reading z from savePrefab rather than the instance gives the prefab's authored
                // value.
                pos.z = pop.savePrefab.transform.localPosition.z;
                pop.transform.localPosition = pos;

                // スケールの再設定
                pop.transform.localScale = Vector3.one;

                // デフォルト状態は非表示
                pop.transform.HideTransform();                

                // ガベージを有効化する
                IsGarbagePopupResources = true;
            }
            return pop;
        }
        /// <summary>
        /// Openする
        /// </summary>
        /// <param name='name'>名前.</param>
        /// <param name='p'>パラメータ.</param>
        /// <param name='callback'>コールバック.</param>
        public static Popup Open(string name, Params p, OnResultCallback callback = null)
        {
            // Open returns null only when Get fails to load; otherwise the instance is opened and
            // returned to the caller.
            Popup pop = Popup.Get(name);
            if (null != pop)
            {
                pop.Open(p, callback);
                return pop;
            }

            return null;
        }
        
        public static void OpenByScene(string name, Params p, OnResultCallback callback = null)
        {
            // A cached popup opens at once; an uncached one is loaded as a scene on a coroutine,
            // so the popup opens later and this method returns before that happens.
            Popup pop = null;
            // Only a cache hit opens synchronously; the caller gets no instance either way.
            if(Map.TryGetValue(name, out pop)) {
                pop.Open(p, callback);
                return;
            }

            // Two calls for the same uncached name before the first load finishes start two loads,
            // and loadScene's Map.Add throws on the duplicate key.
            CoroutineTaskManager.AddTask(loadScene(name, p, callback));
        }

        /// <summary>
        /// シーン（ポップアップ単体のみの構成）をロードし、Openする.
        /// </summary>
        /// <returns>コルーチン.</returns>
        /// <param name="name">名前.</param>
        /// <param name="p">パラメータ.</param>
        /// <param name="callback">コールバック.</param>
        static IEnumerator loadScene(string name, Params p, OnResultCallback callback)
        {
            // ロード演出スタート
            view.LoadingIndicator.Active();

            // シーンのロード
            AsyncOperation async = UnityExtension.LoadSceneAsync(name, true);
            // Yielding the AsyncOperation suspends the coroutine until the scene has finished
            // loading additively.
            yield return async;

            // ロード演出終了
            view.LoadingIndicator.Complete();

            // ポップアップオブジェクトを参照
            GameObject go = GameObject.Find(name);
            // The scene's root object must carry the same name as the scene, because it is located
            // with GameObject.Find(name); without a Popup component the coroutine just ends.
            Popup pop = go.GetComponent<Popup>();
            if (null == pop)
            {
                yield break;
            }

            // 参照をキャッシュ
            pop.savePrefab = go;
            pop.mapKey = go.name;
            // Dictionary.Add throws if the key is already present, so the name must not have been
            // cached during the load.
            Popup.Map.Add(go.name, pop);

            // ポジションの再設定
            Vector3 pos = pop.transform.localPosition;
            pos.x = 0;
            pos.y = 0;
            // z is kept as read before reparenting, unlike Get, which takes it from the prefab.
            pos.z = pop.transform.localPosition.z;

            // The scene's root object is moved under the shared Popups parent, so it is shown and
            // hidden together with prefab popups.
            pop.transform.parent = view.GamePanels.Instance.Popups;
            pop.transform.localPosition = pos;

            // スケールの再設定
            pop.transform.localScale = Vector3.one;

            // デフォルト状態は非表示
            pop.transform.HideTransform();

            // UIPanelのDepth調整
            var panel = pop.GetComponent<UIPanel>();
            // GetComponentsInChildren with true includes inactive children, so every nested
            // UIPanel has ResetRoot called after the reparent, including the root panel itself.
            var panels = panel.GetComponentsInChildren<UIPanel>(true);
            foreach(var inPanel in panels) {
                inPanel.ResetRoot();
            }

            // ガベージを有効化する
            IsGarbagePopupResources = true;

            // Open runs with the Params and callback captured when OpenByScene was called.
            pop.Open(p, callback);
        }

        /// <summary>
        /// Closeする
        /// </summary>
        /// <param name='name'>名前.</param>
        public static bool Close(string name)
        {
            // Get loads and caches the popup if it is not cached yet; Close then returns at once
            // because the new instance is not open, yet the method still reports true.
            Popup pop = Popup.Get(name);
            if (null != pop)
            {
                pop.Close();
                return true;
            }

            return false;
        }

        /// <summary>
        /// OKとしてCloseする
        /// </summary>
        /// <param name='name'>名前.</param>
        public static bool Ok(string name)
        {
            // Same lookup as Close; Ok marks the result as OK before closing, and only if the
            // popup is open.
            Popup pop = Popup.Get(name);
            if (null != pop)
            {
                pop.Ok();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cancelとしてアボートする
        /// </summary>
        /// <param name='name'>名前.</param>
        public static bool Abort(string name)
        {
            // Abort drops the callback before closing, so the caller is not notified.
            Popup pop = Popup.Get(name);
            if (null != pop)
            {
                pop.Abort();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Popup領域のかたづけを行う　CloseAllを行い、各自ローカルキャッシュを無効化する.
        /// </summary>
        public static void Purge()
        {
            // Aborting means no callbacks fire during the teardown.
            Popup.CloseAll(true);
            Popup.IsGarbagePopupResources = false;

            if(null != Opened) {
                Opened.Clear();
            }
            Opened = null;

            // Active_ and IsShow_ are written directly so no SCENE notifications are sent;
            // SCREEN_LOCK false is then broadcast unconditionally, even if IsShow_ was already
            // false.
            Active_ = true;
            view.GamePanels.Instance.Popups.ShowTransform();

            IsShow_ = false;
            BroadcastTunnel<int, bool>.Notify(Popup.SCREEN_LOCK, false);
        }
        #endregion

        /// <summary>
        /// 各自ポップアップアイコンセッター
        /// </summary>
        public string IconName {
            get {
                // A missing sprite widget yields an empty name rather than null, so callers can
                // use string.IsNullOrEmpty.
                if (null != Icon) {
                    return Icon.spriteName;
                }

                return string.Empty;
            }

            set {
                if (null != Icon) {
                    // Null is stored as an empty string so the widget never holds a null sprite
                    // name.
                    Icon.spriteName = (null == value) ? string.Empty : value;
                }
            }
        }
        public UIAtlas.Sprite IconSprite
        {
            get {
                // Takes precedence over IconName in Build when Params.iconSprite is set.
                if (null != Icon) {
                    return Icon.sprite;
                }

                return null;
            }

            set {
                if (null != Icon) {
                    Icon.sprite = value;
                }
            }
        }
        public bool IconVisible {
            get {
                // The *Visible properties all read or toggle the activeSelf of their UICache's
                // GameObject and report false when the part is absent.
                if(null != this.IconBase && null != this.IconBase.gameObject) {
                    return this.IconBase.gameObject.activeSelf;
                }
                else {
                    return false;
                }
            }

            set {
                if (null != this.IconBase && null != this.IconBase.gameObject)
                {
                    this.IconBase.gameObject.SetActive(value);
                }
            }
        }
        /// <summary>
        /// 各自ポップアップタイトルテキストセッター
        /// </summary>
        public string TitleText {
            get {
                if (null != TitleLabel) {
                    return TitleLabel.text;
                }

                return string.Empty;
            }

            set {
                if (null != TitleLabel) {
                    TitleLabel.text = (null == value) ? string.Empty : value;
                }
            }
        }
        public bool TitleVisible {
            get {
                if(null != this.TitleBase && null != this.TitleBase.gameObject) {
                    return this.TitleBase.gameObject.activeSelf;
                }
                else {
                    return false;
                }
            }
            
            set {
                if (null != this.TitleBase && null != this.TitleBase.gameObject)
                {
                    this.TitleBase.gameObject.SetActive(value);
                }
            }
        }

        public void ResetIconTitlePosition() {
            // Runs only when both icon and title exist and are visible; otherwise their positions
            // are left unchanged.
            if(Icon && IconVisible && TitleLabel && TitleVisible) {
                // Right and left pivots make the icon end and the title start at the points
                // computed below, so the pair can sit centred together.
                Icon.pivot = UIWidget.Pivot.Right;
                TitleLabel.pivot = UIWidget.Pivot.Left;
                
                // posA and posB are x positions; they are applied to the parent bases, not to the
                // widgets themselves.
                var pos = Icon.CalculateCenterLeftRight(TitleLabel);
                IconBase.transform.SetLocalPositionX(pos.posA);
                TitleBase.transform.SetLocalPositionX(pos.posB);
            }
        }

        /// <summary>
        /// 各自ポップアップコンテンツテキストセッター
        /// </summary>
        public string MessageText {
            get {
                // Index 0 is the single-message label; MessageLabel must have at least one entry
                // for this to show anything.
                return MessageTextAt(0);
            }

            set {
                MessageTextSet(0, value);
            }
        }
        public void MessageTextClear() {
            // Only hides each label; the texts stay until MessageTextSet overwrites them.
            if(null != this.MessageLabel) {
                for(int i = 0; i < this.MessageLabel.Length; i++) {
                    if(this.MessageLabel[i]) {
                        // Hidden labels stay hidden until MessageTextSet gives them non-empty
                        // text.
                        this.MessageLabel[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        public void MessageTextSet(int idx, string text) {
            // An index at or past the array length, or a null label slot, is ignored, so extra
            // messageList entries are silently dropped.
            if(null != this.MessageLabel && idx < this.MessageLabel.Length && null != this.MessageLabel[idx]) {
                this.MessageLabel[idx].text = (null == text) ? string.Empty : text;
                // The label is shown only if its text is non-empty; e.g. "" hides it, while "Hi"
                // shows it.
                this.MessageLabel[idx].gameObject.SetActive(!string.IsNullOrEmpty(this.MessageLabel[idx].text));
            }
        }
        public string MessageTextAt(int idx) {
            // Out-of-range indexes and missing labels return an empty string rather than throwing.
            if(null != this.MessageLabel && idx < this.MessageLabel.Length && null != this.MessageLabel[idx]) {
                return this.MessageLabel[idx].text;
            }
            else {
                return string.Empty;
            }
        }
        public bool MessageVisible {
            get {
                if(null != this.MessageBase && null != this.MessageBase.gameObject) {
                    return this.MessageBase.gameObject.activeSelf;
                }
                else {
                    return false;
                }
            }
            
            set {
                if (null != this.MessageBase && null != this.MessageBase.gameObject)
                {
                    this.MessageBase.gameObject.SetActive(value);
                }
            }
        }
        /// <summary>
        /// 各自ポップアップOKボタンテキストセッター
        /// </summary>
        public string BtnOkText {
            get {
                if (null != BtnOkLabel) {
                    return BtnOkLabel.text;
                }

                return string.Empty;
            }

            set {
                if (null != BtnOkLabel) {
                    BtnOkLabel.text = (null == value) ? string.Empty : value;
                }
            }
        }
        public bool BtnOkVisible {
            get {
                if(null != this.BtnOkBase && null != this.BtnOkBase.gameObject) {
                    return this.BtnOkBase.gameObject.activeSelf;
                }
                else {
                    return false;
                }
            }
            
            set {
                if (null != this.BtnOkBase && null != this.BtnOkBase.gameObject)
                {
                    this.BtnOkBase.gameObject.SetActive(value);
                }
            }
        }
        /// <summary>
        /// Returns null when the OK base is absent or has no CommonButton component.
        /// </summary>
        public view.CommonButton BtnOkAsCommon {
            get {
                if(null != this.BtnOkBase && null != this.BtnOkBase.gameObject) {
                    return this.BtnOkBase.gameObject.GetComponent<view.CommonButton>();
                }
                return null;
            }
        }
        /// <summary>
        /// The enabled state comes from a CommonButton if present, else from an NGUI UIButton; a
        /// base with neither reports true, and a missing base reports false.
        /// </summary>
        public bool BtnOkEnable {
            get {
                if(null != this.BtnOkBase && null != this.BtnOkBase.gameObject) {
                    view.CommonButton btn = BtnOkAsCommon;
                    if(btn) {
                        return btn.IsEnable;
                    }
                    else {
                        var btnDefault = this.BtnOkBase.gameObject.GetComponent<UIButton>();
                        if(btnDefault) {
                            return btnDefault.isEnabled;
                        }
                        else {
                            return true;
                        }
                    }
                }
                else {
                    return false;
                }
            }
            
            // With neither button component on the base, the value is dropped, so reading it back
            // still gives true.
            set {
                if(null != this.BtnOkBase && null != this.BtnOkBase.gameObject) {
                    view.CommonButton btn = BtnOkAsCommon;
                    if(btn) {
                        btn.IsEnable = value;
                    }
                    else {
                        var btnDefault = this.BtnOkBase.gameObject.GetComponent<UIButton>();
                        if(btnDefault) {
                            btnDefault.isEnabled = value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 各自ポップアップCancelボタンテキストセッター
        /// </summary>
        public string BtnCancelText {
            get {
                if (null != BtnCancelLabel) {
                    return BtnCancelLabel.text;
                }

                return string.Empty;
            }

            set {
                if (null != BtnCancelLabel) {
                    BtnCancelLabel.text = (null == value) ? string.Empty : value;
                }
            }
        }
        public bool BtnCancelVisible {
            get {
                if(null != this.BtnCancelBase && null != this.BtnCancelBase.gameObject) {
                    return this.BtnCancelBase.gameObject.activeSelf;
                }
                else {
                    return false;
                }
            }
            
            set {
                if (null != this.BtnCancelBase && null != this.BtnCancelBase.gameObject)
                {
                    this.BtnCancelBase.gameObject.SetActive(value);
                }
            }
        }
        /// <summary>
        /// Cancel counterpart of BtnOkAsCommon, with the same null cases.
        /// </summary>
        public view.CommonButton BtnCancelAsCommon {
            get {
                if(null != this.BtnCancelBase && null != this.BtnCancelBase.gameObject) {
                    return this.BtnCancelBase.gameObject.GetComponent<view.CommonButton>();
                }
                return null;
            }
        }
        /// <summary>
        /// Same lookup order as BtnOkEnable: CommonButton, then UIButton, then true; false when the
        /// base is absent.
        /// </summary>
        public bool BtnCancelEnable {
            get {
                if(null != this.BtnCancelBase && null != this.BtnCancelBase.gameObject) {
                    view.CommonButton btn = BtnCancelAsCommon;
                    if(btn) {
                        return btn.IsEnable;
                    }
                    else {
                        var btnDefault = this.BtnCancelBase.gameObject.GetComponent<UIButton>();
                        if(btnDefault) {
                            return btnDefault.isEnabled;
                        }
                        else {
                            return true;
                        }
                    }
                }
                else {
                    return false;
                }
            }
            
            set {
                if(null != this.BtnCancelBase && null != this.BtnCancelBase.gameObject) {
                    view.CommonButton btn = BtnCancelAsCommon;
                    if(btn) {
                        btn.IsEnable = value;
                    }
                    else {
                        var btnDefault = this.BtnCancelBase.gameObject.GetComponent<UIButton>();
                        if(btnDefault) {
                            btnDefault.isEnabled = value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 各自ポップアップXボタンセッター
        /// </summary>
        public bool BtnXVisible {
            // Build sets this from Params.useBtnX on every open.
            get {
                if(null != this.BtnXBase && null != this.BtnXBase.gameObject) {
                    return this.BtnXBase.gameObject.activeSelf;
                }
                else {
                    return false;
                }
            }
            
            set {
                if (null != this.BtnXBase && null != this.BtnXBase.gameObject)
                {
                    this.BtnXBase.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// 各自ポップアップテクスチャ画像セッター
        /// </summary>
        public Texture ImageTexture {
            // Returns null when no UITexture is assigned.
            get {
                if (null != Image) {
                    return Image.mainTexture;
                }
                
                return null;
            }
            
            set {
                if (null != Image) {
                    Image.mainTexture = value;
                }
            }
        }
        public bool ImageVisible {
            get {
                if(null != this.ImageBase && null != this.ImageBase.gameObject) {
                    return this.ImageBase.gameObject.activeSelf;
                }
                else {
                    return false;
                }
            }
            
            set {
                if (null != this.ImageBase && null != this.ImageBase.gameObject)
                {
                    this.ImageBase.gameObject.SetActive(value);
                }
            }
        }
        /// <summary>
        /// Loads the texture through the UITexture extension using the query string; nothing
        /// happens when Image is absent.
        /// </summary>
        public void SetImageUriQuery(string query, bool isMakePixelPerfect) {
            if(null != Image) {
                Image.SetTextureWithQuery(query, isMakePixelPerfect);
            }
        }
        
        /// <summary>
        /// ブラインドのオンオフ制御プロパティ
        /// </summary>
        public bool Blind {
            // Toggles the blind widget's enabled flag, not its GameObject, so the object stays
            // active.
            get {
                if (null != BlindWidget) {
                    return BlindWidget.enabled;
                }
                
                return false;
            }
            
            set {
                if (null != BlindWidget) {
                    BlindWidget.enabled = value;
                }
            }
        }

        /// <summary>
        /// Does nothing when no DraggablePanel is assigned, so popups without scrolling skip it.
        /// </summary>
        public virtual void UpdateDragArea() {
            if(DraggablePanel) {
                // The area's height is zeroed before ResetPosition and the bounds read, so the
                // area's previous size is not part of the measurement.
                var temp = DraggableArea.transform.localScale;
                temp.y = 0;
                DraggableArea.transform.localScale = temp;

                DraggablePanel.ResetPosition();
                // The measured content size plus DraggableAreaBottomPadding becomes the new scale;
                // e.g. bounds 600x420 with padding 40 gives (600, 460).
                var bounds = DraggablePanel.bounds;
                var size = (Vector2)bounds.size;
                size.y += DraggableAreaBottomPadding;

                // Converting a Vector2 to a Vector3 sets z to 0, so the area's z scale becomes 0
                // as well.
                DraggableArea.transform.localScale = size;
            }
        }

        /// <summary>
        /// ポップアップを開く
        /// </summary>
        /// <param name='p'>ポップアップのパラメータ.</param>
        /// <param name='callback'>制御終了後に返すコールバック.</param>
        public void Open(Params p, OnResultCallback callback)
        {
            // Both counters rise before the reopen Close below decrements them. Reopening an open
            // popup thus goes 1→2→1, so OpenCount never touches zero, IsShow does not flicker and
            // ThisOpenCount stays above zero for the delayed cleanup check.
            OpenCount++;
            ThisOpenCount++;

            // Reopening an already open popup first closes it, which fires the previous callback
            // with its current result, normally a cancel.
            if (IsOpened)
            {
                Close();
            }

            // IsOpened and Callback are set only after that Close, so the new callback is not
            // consumed by it.
            IsOpened = true;
            Callback = callback;

            // ポップアップオブジェクト自体をアクティブにする
            Base.gameObject.SetActive(true);

            // パラメータを保持する
            ParamBuffer = p;

            // Startが終了しているならば...
            if (this.IsStart)
            {
                // When Start has already run, the popup is built immediately, in the same call.
                Build();
            }
            else
            {
                // Activating Base above lets Unity call Start, which then runs this deferred
                // Build.
                this.IsBuild = true;
            }
        }
        public bool IsAutoSetup;
        GameObject savePrefab;
        string mapKey;

        /// <summary>
        /// ポップアップを閉じる
        /// </summary>
        public void Close()
        {
            // A second Close, or a Close after Abort has already closed, returns here without
            // touching the counters, so they cannot go negative through repeated calls.
            if (!IsOpened)
            {
                return;
            }

            // The transform is hidden at once, but the object is destroyed only after the delayed
            // check below.
            IsOpened = false;
            Base.transform.HideTransform();

            // The callback is taken and cleared before being invoked, so a Close, Ok or Abort
            // reached from inside the callback does not call it again.
            OnResultCallback cb = Callback;
            Callback = null;

            // コールバックへ通知する結果を作成
            Result ret = RetBuffer;
            // After the swap, RetBuffer is the spare buffer, cleared earlier, ready for a reopen
            // triggered from the callback.
            RetBuffer = RetBufferTemp;
            RetBufferTemp = ret;

            // Abort cleared Callback, so an aborted popup skips this and only runs OnClose.
            if (null != cb)
            {
                cb(this, ret);
            }

            // OnClose runs after the callback, so a subclass's cleanup sees whatever the callback
            // changed.
            OnClose();

            // The result is cleared only after the callback returns; callers must not keep the
            // Result object beyond the callback.
            ret.Clear();

            // When this reaches zero, the OpenCount setter turns IsShow off and broadcasts
            // SCREEN_LOCK false.
            OpenCount--;

            // The scene is shown again only while popups as a whole are active; otherwise the
            // Active setter sends SCENE_SHOW when they become active again.
            if (ParamBuffer.isInvisibleScene && Active) {
                BroadcastTunnel<int, bool>.Notify(Popup.SCENE_SHOW, false);
            }

            // Read by the delayed check below; e.g. open, close, then reopen within the delay
            // leaves it at 1, so the check skips destruction.
            ThisOpenCount--;

            // Destruction waits 0.1 seconds; a popup reopened during that window keeps its
            // instance and cached Map entry.
            view.Wait.Active(0.1f, false, (h) =>
                             {
                // ただし、０になっている数が現在のOpenカウントと同じならば...
                if(0 >= this.ThisOpenCount)
                {
                    // ポップアップの無効化を行う
                    ParamBuffer = null;
                    // Map is keyed by the key stored when the popup was cached in Get or
                    // loadScene, so a later Get reloads a fresh instance.
                    Popup.Map.Remove(this.mapKey);
                    // Dropping the prefab reference lets the loaded resource be released
                    // separately.
                    savePrefab = null;

                    // Removes the instance from Opened so the Active setter and CloseAll no longer
                    // visit it.
                    Popup.UnregistOpened(this);

                    if(Focused == this) {
                        Focused = null;
                    }
                    // The GameObject is destroyed; a later Get for the same name reloads and
                    // instantiates the prefab again.
                    UnityExtension.Destroy(gameObject);
                }
            });
        }

        /// <summary>
        /// ポップアップを閉じる(OKとして)
        /// </summary>
        public void Ok()
        {
            if(!IsOpened) {
                return;
            }

            // isUserAction is false because this is a programmatic OK, unlike a button click in
            // OnClick.
            RetBuffer.isOk = true;
            RetBuffer.isUserAction = false;
            this.Close();
        }

        /// <summary>
        /// ポップアップを閉じる(コールバックを設定しない)
        /// </summary>
        public void Abort()
        {
            if(!IsOpened) {
                return;
            }

            // Clearing the callback first means Close skips the notification, though OnClose still
            // runs and the counters still drop.
            this.Callback = null;
            Close();
        }

        /// <summary>
        /// ポップアップを一時的に非アクティブにする.Closeとは多少異なる
        /// </summary>
        public void Hide() {
            if(!IsOpened) {
                return;
            }

            // Unlike Close, this keeps IsOpened, the counters, the callback and Focused unchanged;
            // Show reverses it.
            Base.gameObject.SetActive(false);
        }
        /// <summary>
        /// ポップアップを再アクティブにする.
        /// </summary>
        public void Show() {
            if(!IsOpened) {
                return;
            }

            // Also takes focus, since Build set Focused to whichever popup was built last.
            Base.gameObject.SetActive(true);

            if(Focused != this) {
                Focused = this;
            }
        }
        
        public void HideTransfromExternal() {
            // No IsOpened check here, so it hides the transform of a closed popup as well.
            Base.transform.HideTransform();
        }
        public void ShowTransformExternal() {
            // Also takes focus, mirroring Show, but without any IsOpened check.
            Base.transform.ShowTransform();

            if(Focused != this) {
                Focused = this;
            }
        }

        /// <summary>
        /// ボタンクリック検知
        /// </summary>
        /// <param name='go'>クリックしたボタン.</param>
        protected void OnClick(GameObject go)
        {
            if(!IsOpened) {
                return;
            }

            // A null go counts as not OK; only the OK button is recognised here, so any other
            // clicked object closes as a cancel.
            RetBuffer.isOk = (null != go) ? (go == BtnOkBase.gameObject || go == BtnOkLabel) : false;
            RetBuffer.isUserAction = true;

            // 音制御
            if(!ParamBuffer.overrideButtonSound) {
                // OK plays decideSound in a two-button dialog, where Cancel is visible, and
                // selectSound when OK is the only choice.
                if(RetBuffer.isOk) {
                    // Visibility is read when the click happens, so a subclass that hides Cancel
                    // changes which sound plays.
                    if(BtnCancelVisible) {
                        if(!string.IsNullOrEmpty(ParamBuffer.decideSound)) {
                            SoundFx.Play(ParamBuffer.decideSound);
                        }
                    }
                    else {
                        if(!string.IsNullOrEmpty(ParamBuffer.selectSound)) {
                            SoundFx.Play(ParamBuffer.selectSound);
                        }
                    }
                }
                else {
                    // Cancel and X get distinct sounds; other clicked objects play nothing here.
                    if(go == BtnCancelBase.gameObject || go == BtnCancelLabel) {
                        if(!string.IsNullOrEmpty(ParamBuffer.cancelSound)) {
                            SoundFx.Play(ParamBuffer.cancelSound);
                        }
                    }
                    else if(go == BtnXBase.gameObject) {
                        // Empty sound names are skipped, so a Params can silence one button by
                        // setting its sound to "".
                        if(!string.IsNullOrEmpty(ParamBuffer.closeSound)) {
                            SoundFx.Play(ParamBuffer.closeSound);
                        }
                    }
                }
            }

            // クリック時処理
            bool isClose = OnClickOverride(go);
            // The base OnClickOverride returns true, so any click reaching here closes the popup
            // unless a subclass returns false.
            if(isClose) {
                Close();
            }
        }

        /// <summary>
        /// ポップアップ上での、戻るキー押下を検知する
        /// </summary>
        public virtual void OnBack() {
            // Not guarded by IsOpened, but Ok and Close both return early when the popup is
            // closed.
            if(ParamBuffer.backBtnLock) {
                // キーイベント自体をロックする
                return;
            }

            // With backBtnIsOk the back key reports OK with isUserAction false, exactly like a
            // call to Ok.
            if(ParamBuffer.backBtnIsOk) {
                this.Ok(); // OKとしてClose
            }
            else {
                // The result keeps whatever isOk holds, normally false after the last Clear.
                Close(); // コールバックがCancelとして実行される
            }
        }

        /// <summary>
        /// ポップアップの領域外押下検知(領域外クリックのコライダ必要)
        /// </summary>
        /// <param name='go'>クリックした領域外コライダ.</param>
        void BackTouch(GameObject go)
        {
            if(!IsOpened) {
                return;
            }

            // Outside touches close only when Params.useBackTouchClose is set, and report a cancel
            // through the callback.
            if(ParamBuffer.useBackTouchClose) {
                Close();
            }
        }
        
        /// <summary>
        /// シーン上に配置した際の処置
        /// </summary>
        void Awake()
        {
            // Everything below must be ready before OnAwake, so subclasses can use Base and the
            // result buffers in their hooks.
            Base = new UICache(this.gameObject);

            // Both buffers come from the virtual AllocResultType, so a subclass override decides
            // the result type for the popup's whole lifetime.
            RetBuffer = AllocResultType();
            RetBuffer.Clear();

            RetBufferTemp = AllocResultType();
            RetBufferTemp.Clear();

            // Added as a child on every Awake, so each instance carries its own collider.
            MakeTouchLock();

            // Subclass initialisation runs last, after the base setup.
            OnAwake();
        }
        void MakeTouchLock() {
            // The child sits at local z 100 with x and y scale 999999 and a BoxCollider, so the
            // collider extends far beyond the visible popup.
            GameObject go = new GameObject("touch_lock");
            go.transform.parent = transform;
            Vector3 temp = Vector3.zero;
            temp.z = 100.0f;
            go.transform.localPosition = temp;
            temp = Vector3.one;
            temp.x = 999999;
            temp.y = 999999;
            go.transform.localScale = temp;

            // The collider uses its default unit size, stretched by the parent scale set above.
            BoxCollider touchCollider = go.AddComponent<BoxCollider>();
        }

        /// <summary>
        /// 開始処置
        /// </summary>
        void Start()
        {
            // IsStart is set before OnStart, so an Open called from OnStart builds immediately
            // rather than deferring.
            IsStart = true;            
            OnStart();

            // もし、待機中ならば...
            if(IsBuild)
            {
                // The flag is cleared before Build so the deferred build runs only once.
                IsBuild = false;
                Build();
            }
        }

        /// <summary>
        /// ポップアップの再構成
        /// </summary>
        void Build()
        {
            // デフォルト状態は非表示
            if(!Base.transform.IsHideTransform()) {
                // The popup stays hidden while it is rebuilt, so stale content from a previous
                // open is never shown.
                Base.transform.HideTransform();
            }

            // Only the colour changes; with no bgColor the default translucent black is reapplied,
            // overriding any colour left by a previous open.
            if(Bg.gameObject) {
                if(ParamBuffer.bgColor != null) {
                    Bg.sprite.color = ParamBuffer.bgColor.Value;
                }
                else {
                    // 204 of 255 alpha is about 80% opacity.
                    Bg.sprite.color = new Color32(0, 0, 0, 204);
                }
            }

            // A sprite object takes precedence over the icon name; with neither, the icon hides
            // because the name is empty.
            if(null != ParamBuffer.iconSprite) {
                IconSprite = ParamBuffer.iconSprite;
                IconVisible = true;
            }
            else {
                IconName = ParamBuffer.icon;
                IconVisible = !string.IsNullOrEmpty(IconName);
            }

            TitleText = ParamBuffer.title;
            TitleVisible = !string.IsNullOrEmpty(TitleText);
            ResetIconTitlePosition();

            MessageTextClear();
            // A non-empty messageList wins over message and forces MessageVisible true; e.g. {"A",
            // ""} shows label 0 with "A", hides label 1, and still shows the message area.
            if(null != ParamBuffer.messageList &&
               0 < ParamBuffer.messageList.Length) {
                for(int i = 0; i < ParamBuffer.messageList.Length; i++) {
                    MessageTextSet(i, ParamBuffer.messageList[i]);
                }
                // The area stays visible even if every list entry is empty.
                MessageVisible = true;
            }
            else {
                MessageText = ParamBuffer.message;
                MessageVisible = !string.IsNullOrEmpty(MessageText);
            }

            // An image button is shown regardless of its text; a text button shows only when
            // btnOkText is non-empty.
            if(ParamBuffer.btnOkIsImage) {
                BtnOkVisible = true;
            }
            else {
                BtnOkText = ParamBuffer.btnOkText;
                BtnOkVisible = !string.IsNullOrEmpty(BtnOkText);
            }

            if(ParamBuffer.btnCancelIsImage) {
                BtnCancelVisible = true;
            }
            else {
                BtnCancelText = ParamBuffer.btnCancelText;
                BtnCancelVisible = !string.IsNullOrEmpty(BtnCancelText);
            }

            // The X button is independent of the OK and Cancel settings.
            BtnXVisible = ParamBuffer.useBtnX;

            // A URI query takes precedence over a texture; in that branch ImageVisible is not
            // changed and keeps its previous state.
            if(!string.IsNullOrEmpty(ParamBuffer.textureUriQuery)) {
                SetImageUriQuery(ParamBuffer.textureUriQuery, ParamBuffer.textureMakePixelPerfect);
            }
            else {
                // With no query and no texture, the image area is hidden.
                ImageTexture = ParamBuffer.texture;
                ImageVisible = null != ImageTexture;
                
                // Pixel-perfect sizing applies only to a directly supplied texture; for the URI
                // path it is passed on to SetImageUriQuery.
                if(Image && ParamBuffer.texture && ParamBuffer.textureMakePixelPerfect) {
                    Image.MakePixelPerfect();
                }
            }

            if(BlindWidget) {
                BlindWidget.enabled = ParamBuffer.useBlind;
            }

            // SCENE_HIDE is sent only while popups are active; the Active setter sends it later
            // otherwise.
            if(ParamBuffer.isInvisibleScene && Active) {
                BroadcastTunnel<int, bool>.Notify(Popup.SCENE_HIDE, false);
            }

            // OnBuild runs after the standard content has been applied but before registration,
            // focus and the drag-area update.
            OnBuild();

            // Registration happens on each build; RegistOpened skips an instance that is already
            // listed.
            RegistOpened(this);

            // The most recently built popup becomes Focused, even if another popup was built
            // earlier and is still open.
            Focused = this;

            // --- 以下、強制表示シーケンス開始

            // ドラッグエリアを明示的に表示する
            if(DraggablePanel) {
                // The drag area is sized while the popup is still hidden, so the first visible
                // frame already has the right size.
                UpdateDragArea();
            }

            // 表示を強制する
            if(ParamBuffer.isFastRepaint) {
                // isFastRepaint reveals the popup in the same frame; otherwise it appears after a
                // 0.1-second wait.
                Base.transform.ShowTransform();
            }
            else {
                // If the popup is closed during this wait, the delayed reveal still calls
                // ShowTransform on its transform.
                view.Wait.Active(0.1f, true, (h) =>
                                 {
                    Base.transform.ShowTransform();
                });
            }
        }

        /// <summary>
        /// OKボタンまたはCancelボタンを押した際の処理
        /// </summary>
        /// <returns>true...戻るためのガードが必要なポップアップ。 false...戻るを許可する</returns>
        /// <param name='go'>クリックしたボタン.</param>
        protected virtual bool OnClickOverride(GameObject go)
        {
            // Returning false keeps the popup open after the click; the sound and result fields
            // have already been set by OnClick.
            return true;
        }

        /// <summary>
        /// アロケーション用
        /// </summary>
        protected virtual Result AllocResultType()
        {
            // Called twice in Awake, once for each result buffer.
            return new Result();
        }

        /// <summary>
        /// Awakeで呼ばれるイベント
        /// </summary>
        protected virtual void OnAwake() {}

        /// <summary>
        /// Startで呼ばれるイベント(Awakeで実行した初期状態が見えてしまわないように、Startで処理する)
        /// </summary>
        protected virtual void OnStart() {}

        /// <summary>
        /// 表示イベント(UpdateDragAreaが呼ばれた後、描画直前に呼ばれる)
        /// </summary>
        protected virtual void OnBuild() {}

        /// <summary>
        /// 非表示イベント
        /// </summary>
        protected virtual void OnClose() {}

        /// <summary>
        /// コンテンツ更新時呼ばれるイベント
        /// </summary>
        protected virtual void OnRefresh()
        {
            // Repeats Build's content steps for the current ParamBuffer, without hiding, scene
            // notifications, registration, focus or the reveal, so it is meant for an already open
            // popup.
            var p = ParamBuffer;

            if(Bg.gameObject) {
                if(p.bgColor != null) {
                    Bg.sprite.color = p.bgColor.Value;
                }
                else {
                    Bg.sprite.color = new Color32(0, 0, 0, 204);
                }
            }

            if(null != p.iconSprite) {
                IconSprite = p.iconSprite;
                IconVisible = true;
            }
            else {
                IconName = p.icon;
                IconVisible = !string.IsNullOrEmpty(IconName);
            }

            TitleText = p.title;
            TitleVisible = !string.IsNullOrEmpty(TitleText);

            ResetIconTitlePosition();

            // Same rules as in Build: a non-empty messageList wins and forces the message area
            // visible.
            MessageTextClear();
            if(null != p.messageList &&
               0 < p.messageList.Length) {
                for(int i = 0; i < p.messageList.Length; i++) {
                    MessageTextSet(i, p.messageList[i]);
                }
                MessageVisible = true;
            }
            else {
                MessageText = p.message;
                MessageVisible = !string.IsNullOrEmpty(MessageText);
            }
            
            if(p.btnOkIsImage) {
                BtnOkVisible = true;
            }
            else {
                BtnOkText = p.btnOkText;
                BtnOkVisible = !string.IsNullOrEmpty(BtnOkText);
            }
            
            if(p.btnCancelIsImage) {
                BtnCancelVisible = true;
            }
            else {
                BtnCancelText = p.btnCancelText;
                BtnCancelVisible = !string.IsNullOrEmpty(BtnCancelText);
            }
            
            BtnXVisible = p.useBtnX;

            // As in Build, the URI query path leaves ImageVisible unchanged.
            if(!string.IsNullOrEmpty(p.textureUriQuery)) {
                SetImageUriQuery(p.textureUriQuery, p.textureMakePixelPerfect);
            }
            else {
                ImageTexture = p.texture;
                ImageVisible = null != ImageTexture;
                
                if(Image && p.texture && p.textureMakePixelPerfect) {
                    Image.MakePixelPerfect();
                }
            }
            
            if(BlindWidget) {
                BlindWidget.enabled = p.useBlind;
            }
        }
    }
}
