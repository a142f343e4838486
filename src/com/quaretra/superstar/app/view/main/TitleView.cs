/*
 * Title screen view for the intro, build number, terms agreement, download, update and loading
 * gauge, loading tips, touch prompts and login menus. Each area is a cached object whose active
 * state is set by its Show and Hide methods and read back by the matching IsShow property. Start
 * hides the main areas. The terms flow calls ShowTerms, which stores two sprite names, before
 * OnCheckClick switches between them. The gauge flow calls ShowLoadingGauge and StartLoadingGauge,
 * then UpdateLoadingGauge repeatedly.
 */
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.view.main
{
	public class TitleView : MainView
	{
		/// <summary>ローディングタイプ</summary>
		public enum LOADING_TYPE
		{
			/// <summary>ファーストダウンロード</summary>
			First,
			/// <summary>データ更新</summary>
			Updating,
			/// <summary>ロード中</summary>
			Loading
		}

		/// <summary>
		/// Member order fixes the codes, from CheckTerms = 0 to TriggerTutorial = 7. The login, new
		/// game and tutorial handlers send them with a null sender.
		/// </summary>
		public enum EVENT
		{
			CheckTerms,
			UncheckTerms,
			VisitTerms,
			AgreeTerms,
			NewGame,
			SSNetLogin,
			Kameleon5DSYLogin,
            TriggerTutorial
		}


		/// <summary>メインパネル</summary>
		public UIPanel MainPanel;

		/// <summary>バージョンラベル</summary>
		public UILabel Version;

		/// <summary>イントロ用キャッシュ</summary>
		public UICache IntroBase;

		/// <summary>イントロアニメーション用キャッシュ</summary>
		public UICache IntroAnim;

		/// <summary>ローディング値表示レイアウトを格納したキャッシュ</summary>
		public UICache LoadingBase;

		/// <summary>次回起動レイアウト</summary>
		public UICache FirstDownload;

		/// <summary>次回起動メッセージ</summary>
		public UILabel FirstDownloadLabel;

		/// <summary>次回起動ロード済みサイズ-回線速度一定タイプ</summary>
		public UILabel FirstDownloadBytesLabel;

		/// <summary>次回起動ロード済みサイズ-推定残り時間タイプ</summary>
		public UILabel FirstDownloadWaitLabel;

		/// <summary>更新レイアウト</summary>
		public UICache Updating;

		/// <summary>更新メッセージ</summary>
		public UILabel UpdatingLabel;

		/// <summary>ロード済みサイズ</summary>
		public UILabel UpdatingBytesLabel;

		/// <summary>進捗レイアウト</summary>
		public UICache Loading;

		/// <summary>進捗メッセージ</summary>
		public UILabel LoadingLabel;

		/// <summary>進捗率</summary>
		public UILabel LoadingBytesLabel;

		/// <summary>利用規約レイアウト</summary>
		public UICache PolicyBase;

		/// <summary>利用規約確認レイアウト</summary>
		public UICache CheckBase;

		/// <summary>利用規約テキスト</summary>
		public UISprite LinkTextSprite;

		/// <summary>利用規約同意ボタン</summary>
		public CommonButton AgreeCommonBtn;

		/// <summary>ぱすわーど君ボタンレイアウト</summary>
		public UICache SelectBase;

		/// <summary>初回タッチ促進</summary>
		public UICache TextTouch;

		/// <summary>初回タッチ促進（Kameleon5を含む）</summary>
		public UICache TextTouchKameleon5DSY;

		/// <summary>ローディングゲージ</summary>
		public UIFrameAnimationGauge LoadingGauge;

		/// <summary>ログインメニューボタン</summary>
		public UICache BtnLogin;

		/// <summary>ログインメニューボタン</summary>
		public UICache BtnKameleon5DSYLogin;

		/// <summary>ローディング時のください画面不具合対応シェーダー準備用</summary>
		public TitleEmblem TitleEmblem;

		public Tip tip;



		/// <summary>同意ボタン押下かどうかの真偽値</summary>
		private bool isCheck = false;

		/// <summary>
		/// Set by ShowTerms and read by OnCheckClick, so ShowTerms must run before the first
		/// checkbox click.
		/// </summary>
		private string termsCheckedSpriteName;
		private string termsUnchekedSpriteName;

		/// <summary>ゲージの進行率を格納する変数</summary>
		private float progressCur = 0;

        private void Awake()
        {
			// Clears the tip text when the object wakes, before Start hides the other areas.
			this.tip.SetText(string.Empty);
        }

		/// <summary>処理の開始</summary>
		// 一番はじめのお作法処理
		private void Start(){
			this.HideWidgets();
		}

		/// <summary>ロゴ表示とローディングの表示のすべてが不可視になっている</summary>
		public void HideWidgets(){
			// The touch prompts, login buttons and tip are left as they are; only the version, the
			// gauge and the four base layouts are hidden.
			this.Version.gameObject.SetActive( false );

			this.LoadingGauge.Value = 0f;
			this.LoadingGauge.gameObject.SetActive( false );

			this.IntroBase.gameObject.SetActive( false );
			this.LoadingBase.gameObject.SetActive( false );
			this.SelectBase.gameObject.SetActive( false );
			this.PolicyBase.gameObject.SetActive( false );
		}

		/// <summary>タイトルイントロ表示開始</summary>
		public void ShowTitleIntro( bool useEmblem = true )
		{
			// TitleEmblem.Init runs only when useEmblem is true and the emblem is not yet
			// initialised.
			if( !this.TitleEmblem.IsInit && useEmblem ){
				this.TitleEmblem.Init();
			}

			this.IntroBase.gameObject.SetActive( true );
			this.IntroAnim.AnimationPlayAndShow( true, true );
		}

		/// <summary>タイトルイントロ非表示</summary>
		public void HideTitleIntro()
		{
			this.IntroBase.gameObject.SetActive( false );
		}

		/// <summary>イントロ画面表示中か</summary>
		public bool IsShowTitleIntro
		{
			get{ return this.IntroBase.gameObject.activeSelf; }
		}
        public bool IsShowTitleIntroCompleted
        {
            // True whenever the intro animation is not playing, which includes the time before it
            // has started.
            get { return !this.IntroAnim.animation.isPlaying; }
        }

		/// <summary>利用規約</summary>
		public void ShowTerms( string agreeButtonText, string termsCheckedSpriteName, string termsUnchekedSpriteName )
		{
			this.termsCheckedSpriteName = termsCheckedSpriteName;
			this.termsUnchekedSpriteName = termsUnchekedSpriteName;

			this.isCheck = false;
			this.CheckBase.gameObject.SetActive( false );

			this.AgreeCommonBtn.Text = agreeButtonText;
			this.AgreeCommonBtn.IsEnable = false;

		    // The link sprite starts with the unchecked image and its collider on, so the link can
		    // be clicked until the box is checked. A missing BoxCollider on LinkTextSprite makes
		    // the next lines throw.
		    this.LinkTextSprite.spriteName = this.termsUnchekedSpriteName;
            this.LinkTextSprite.MakePixelPerfect();
    		var collider = this.LinkTextSprite.transform.GetComponent<BoxCollider>();
            collider.enabled = true;

			this.PolicyBase.gameObject.SetActive( true );
		}

		/// <summary>利用規約非表示</summary>
		public void HideTerms(){
			this.PolicyBase.gameObject.SetActive( false );
			this.CheckBase.gameObject.SetActive( false );
		}

		/// <summary>利用規約表示中か</summary>
		public bool IsShowTerms{
			get{ return this.PolicyBase.gameObject.activeSelf; }
		}

		/// <summary>利用規約ページのHTTP遷移</summary>
		private void OnLinkClick( GameObject go ){
			DoEvent( (int)EVENT.VisitTerms, go );
		}

		/// <summary>利用規約同意ボタン</summary>
		private void OnCheckClick( GameObject go ){
			// Each click flips the state, and the check mark, the agree button, the link sprite
			// and the link collider all follow it. The terms link can therefore be clicked only
			// while the box is unchecked. The event sent is CheckTerms (0) or UncheckTerms (1).
			isCheck = !isCheck;
			this.CheckBase.gameObject.SetActive( isCheck );
			this.AgreeCommonBtn.IsEnable = isCheck;

            this.LinkTextSprite.spriteName = this.isCheck 
                ? this.termsCheckedSpriteName
                : this.termsUnchekedSpriteName;
            this.LinkTextSprite.MakePixelPerfect();

		    var collider = this.LinkTextSprite.transform.GetComponent<BoxCollider>();
            collider.enabled = !this.isCheck;

			this.DoEvent( this.isCheck ? (int)EVENT.CheckTerms : (int)EVENT.UncheckTerms, go );
		}

		/// <summary>利用規約確認</summary>
		private void OnAgreeClick( GameObject go ){
			DoEvent( (int)EVENT.AgreeTerms, go );
		}

		/// <summary>ビルド番号表示</summary>
		public void ShowVersion( string text )
		{
			this.Version.text = text;
			this.Version.gameObject.SetActive( true );
		}

		/// <summary>ビルド番号非表示</summary>
		public void HideVersion()
		{
			this.Version.gameObject.SetActive( false );
		}

		/// <summary>ビルド番号画面表示中か</summary>
		public bool IsShowVersion
		{
			get{ return this.Version.gameObject.activeSelf; }
		}

		/// <summary>ロードゲージ表示</summary>
		public void ShowLoadingGauge( LOADING_TYPE loadingType )
		{
			this.LoadingBase.gameObject.SetActive( true );

			// The three comparisons leave exactly one sub-layout active, chosen by loadingType.
			// Only First and Updating have a percentage label to lay out.
			this.FirstDownload.gameObject.SetActive( LOADING_TYPE.First == loadingType );
			this.Updating.gameObject.SetActive( LOADING_TYPE.Updating == loadingType );
			this.Loading.gameObject.SetActive( LOADING_TYPE.Loading == loadingType );

			if( LOADING_TYPE.First == loadingType || LOADING_TYPE.Updating == loadingType ){
				this.InitLoadingText();
			}
		}

		/// <summary>
		/// Centres the message label and the percentage label as one row. The message is placed at
		/// minus half the combined width, and the percentage starts right after the message's
		/// width. Example: widths of 200 and 60 give a total of 260, so the message sits at x =
		/// -130 and the percentage at x = 70. When the Loading layout is active, neither label is
		/// chosen and nothing moves.
		/// </summary>
		private void InitLoadingText(){
			UILabel bytesLabel = null;
			UILabel adviceLabel = null;

			if( this.FirstDownload.gameObject.activeSelf ){
				bytesLabel = this.FirstDownloadBytesLabel;
				adviceLabel = this.FirstDownloadLabel;
			}else if( this.Updating.gameObject.activeSelf ){
				bytesLabel = this.UpdatingBytesLabel;
				adviceLabel = this.UpdatingLabel;
			}

			if( null != bytesLabel ){
				float bytesWidth = adviceLabel.relativeSize.x;
				float adviceWidth = ( bytesLabel ? bytesLabel.relativeSize.x : 0 );
				float width = bytesWidth + adviceWidth;

				var adviceLocalPos = adviceLabel.transform.localPosition;
				adviceLocalPos.x = -1 * ( width / 2 );
				adviceLabel.transform.localPosition = adviceLocalPos;

				var bytesLocalPos = bytesLabel.transform.localPosition;
				bytesLocalPos.x = adviceLocalPos.x + bytesWidth;
				bytesLabel.transform.localPosition = bytesLocalPos;
			}
		}

		/// <summary>ロードゲージ非表示</summary>
		public void HideLoadingGauge()
		{
			this.LoadingBase.gameObject.SetActive( false );
		}

		/// <summary>ゲームデータローディングバー表示開始</summary>
		public void StartLoadingGauge()
		{
			this.MainPanel.Refresh();
			this.progressCur = 0;
			this.LoadingGauge.gameObject.SetActive( true );
			// progressCur is then set to -1, so the first UpdateLoadingGauge call, even with
			// progress 0, passes its progressCur < progress test and writes the label.
			this.LoadingGauge.Value = 0;

			// ゲージ演出用に値を調製
			this.progressCur = -1;
		}

		/// <summary>ゲームデータローディングバー更新</summary>
		public void UpdateLoadingGauge( float progress )
		{
			//値の取得
			progress = Mathf.Clamp01( progress );

			// The input is clamped to 0..1, and only values above the last shown one are applied,
			// so the gauge never moves back. A repeated or lower value changes nothing, not even
			// the label.
			if( this.progressCur < progress ){
				//値の反映
				this.LoadingGauge.Value = progress;
				this.progressCur = progress;

				UILabel bytesLabel = null;
				UILabel adviceLabel = null;

				if( this.FirstDownload.gameObject.activeSelf ){
					bytesLabel = this.FirstDownloadBytesLabel;
					adviceLabel = this.FirstDownloadLabel;
				}else if( this.Updating.gameObject.activeSelf ){
					bytesLabel = this.UpdatingBytesLabel;
					adviceLabel = this.UpdatingLabel;
				}

				if( null != bytesLabel ){
					// The "0.#%" format multiplies by 100 and keeps at most one decimal, so 0.4567
					// shows as 45.7% and 0.5 as 50%. The row is re-centred afterwards because the
					// label width changes with its text.
					bytesLabel.text = this.progressCur.ToString( "0.#%" );

					float bytesWidth = adviceLabel.relativeSize.x;
					float adviceWidth = ( bytesLabel ? bytesLabel.relativeSize.x : 0 );
					float width = bytesWidth + adviceWidth;

					var adviceLocalPos = adviceLabel.transform.localPosition;
					adviceLocalPos.x = -1 * ( width / 2 );
					adviceLabel.transform.localPosition = adviceLocalPos;

					var bytesLocalPos = bytesLabel.transform.localPosition;
					bytesLocalPos.x = adviceLocalPos.x + bytesWidth;
					bytesLabel.transform.localPosition = bytesLocalPos;
				}
			}
		}

		/// <summary>ローディング画面表示中か</summary>
		public bool IsShowLoadingGauge
		{
			get{ return this.LoadingBase.gameObject.activeSelf; }
		}

		/// <summary>TIPを表示する文章を用意</summary>
		public String SetLoadingTipText( String text )
		{
			return this.tip.SetText(text);
		}

		/// <summary>TIP表示中か</summary>
		public bool IsShowLoadingTip
		{
			get{ return this.tip.TipBase.gameObject.activeSelf; }
		}

		/// <summary>ぱすわーど君メニュー表示</summary>
		public void ShowTitleMenu()
		{
			this.SelectBase.gameObject.SetActive( true );
		}

		/// <summary>ぱすわーど君メニュー表示非表示</summary>
		public void HideTitleMenu()
		{
			this.SelectBase.gameObject.SetActive( false );
		}

		/// <summary>ぱすわーど君メニュー表示中か</summary>
		public bool IsShowTitleMenu
		{
			get{ return this.SelectBase.gameObject.activeSelf; }
		}

		/// <summary>初回タッチ促進表示</summary>
		public void ShowTouchText()
		{
			// TextTouch and TextTouchKameleon5DSY are toggled separately, so both can be visible
			// at the same time.
			this.TextTouch.gameObject.SetActive( true );
		}

		/// <summary>初回タッチ促進非表示</summary>
		public void HideTouchText()
		{
			this.TextTouch.gameObject.SetActive( false );
		}

		/// <summary>初回タッチ促進表示</summary>
		public void ShowTouchKameleon5DSYText()
		{
			this.TextTouchKameleon5DSY.gameObject.SetActive( true );
		}

		/// <summary>初回タッチ促進非表示</summary>
		public void HideTouchKameleon5DSYText()
		{
			this.TextTouchKameleon5DSY.gameObject.SetActive( false );
		}

		/// <summary>ログインメニュー表示</summary>
		public void ShowLoginButton()
		{
			// The login buttons are shown and hidden independently of the title menu in
			// SelectBase.
			this.BtnLogin.gameObject.SetActive( true );
		}

		/// <summary>ログインメニュー非表示</summary>
		public void HideLoginButton()
		{
			this.BtnLogin.gameObject.SetActive( false );
		}
	
		/// <summary>ログインメニュー押下</summary>
		private void OnClickLogin(){
			DoEvent( (int)EVENT.SSNetLogin, null );
		}

		/// <summary>ログインメニュー表示</summary>
		public void ShowKameleon5DSYLoginButton()
		{
			this.BtnKameleon5DSYLogin.gameObject.SetActive( true );
		}

		/// <summary>ログインメニュー非表示</summary>
		public void HideKameleon5DSYLoginButton()
		{
			this.BtnKameleon5DSYLogin.gameObject.SetActive( false );
		}
	
		/// <summary>ログインメニュー押下</summary>
		private void OnClick5DSYLogin(){
			DoEvent( (int)EVENT.Kameleon5DSYLogin, null );
		}

		/// <summary>ぱすわ-ど君 のニューゲームボタンがクリックされた</summary>
		private void OnClickNewGame(){
			DoEvent( (int)EVENT.NewGame, null );
		}

        /// <summary>チュートリアルを呼び出す</summary>
		private void OnClickTutorial(){
			DoEvent( (int)EVENT.TriggerTutorial, null );
		}
	}
}
