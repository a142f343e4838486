/*
 * Draws the navigation bar laid over the web view: a top strip with back and close buttons, a
 * center label and a thin loading bar under the strip. Awake registers the singleton, hides the
 * bar and subscribes the web view event handlers, which OnDestroy removes. Show resets the label,
 * back state and progress and lays everything out from the screen size before making the bar
 * visible. OnClick sends back to the web view only when canGoBack is set, and any other click
 * closes it.
 */
using UnityEngine;
using com.quaretra.superstar.app.control;


namespace com.quaretra.superstar.app.view
{
	public class WebViewBar : MonoBehaviour
	{
		private static WebViewBar webViewMenuBar;
		public static WebViewBar Instance { get { return webViewMenuBar; } }

		// 기본 웹뷰의 컷과 화면에 들러붙는 네비바를 따로 준비한다.

		public UICache Base;

		// 함께 사용
		public int naviHeight = 64;

		// 아래 로딩 진행바
		public UICache barBase;
		public UIDynamicSprite dsBase;
		public int loadHeight = 4;

		// 중앙 라벨
		public UILabel lbBase;
		public string strLoading = "Loading...";
		public string strLoaded = " ";

		// 좌측 뒤로가기
		public UICache barBack;
		public bool canGoBack;

		// 우측 닫기
		public UICache barExit;

		public UICache barLoad;
		public UIDynamicSprite dsLoad;

		void Awake()
		{
			webViewMenuBar = this;
			Base.gameObject.SetActive( false );

			WebViewControl.EventsByWebview += WebViewEventControl.MessageFromWebViewProcess;
			WebViewControl.EventsByClient += WebViewEventControl.UrlFromClientProcess;
			return;
		}

		void OnDestroy()
		{
			WebViewControl.EventsByWebview -= WebViewEventControl.MessageFromWebViewProcess;
			WebViewControl.EventsByClient -= WebViewEventControl.UrlFromClientProcess;
			return;
		}

		public void Show( int naviHeight, int loadHeight )
		{
			this.naviHeight = naviHeight;
			this.loadHeight = loadHeight;

			strLoaded = " ";
			SetCenterLabel( " " );

			SetCanGoBack( false );

			ReSize();

			SetProgressBar( 0f );

			Base.gameObject.SetActive( true );
		}

		public void Hide()
		{
			Base.gameObject.SetActive( false );

			return;
		}

		public void SetProgressBar( float state )
		{
			if( state < 0.0f )
				state = 0.0f;

			if( state > 1.0f )
				state = 1.0f;

			Vector3 scale = dsLoad.transform.localScale;
			// Progress is clamped to 0..1 and scaled against a fixed width of 1136, so 0.5 gives
			// an x-scale of 568.
			scale.x = 1136f * state;
			dsLoad.transform.localScale = scale;
		}

		public void SetCenterLabel( string state, bool enable = false )
		{
			lbBase.text = state;

			if( enable == true )
				lbBase.color = new Color32( 255, 255, 255, 255 );
			else
				lbBase.color = new Color32( 70, 70, 70, 255 );

			return;
		}

		public void SetCanGoBack( bool canGoBack )
		{
			this.canGoBack = canGoBack;

			// Back is drawn white when usable and dark grey when not, matching the center label's
			// two colors.
			if( canGoBack == true )
				barBack.sprite.color = new Color32( 255, 255, 255, 255 );
			else
				barBack.sprite.color = new Color32( 70, 70, 70, 255 );

			return;
		}

		void OnClick( GameObject go )
		{
			// Only the back button is checked by name; any other click, such as the close button,
			// closes the web view.
			if( go == barBack.gameObject )
			{
				if( canGoBack == true )
				{
					// 이전페이지
					SoundFx.Play( AssetControl.SOUND_CANCEL );
					WebViewControl.SetEtcAction( "back" );
				}
			}
			else
			{
				// 닫기
				SoundFx.Play( AssetControl.SOUND_CLOSE );
				WebViewControl.Hide();
			}

			return;
		}

		void ReSize()
		{
			UIDynamicSprite sprite;
			UISprite buttonSprite;

			sprite = dsBase;
			// Places the strip at the top edge: y = (screen height - naviHeight) / 2, so height
			// 640 and bar 64 give 288.
			barBase.transform.localPosition = new Vector3( 0f, ( ScreenEx.heightUnreal - naviHeight ) * 0.5f, 0f );
			sprite.transform.localScale = new Vector3( ScreenEx.widthUnreal, naviHeight, 1f );

			buttonSprite = barBack.sprite;
			// Back sits 34 units in from the left edge and close 55 in from the right, both on the
			// strip's vertical center.
			barBack.transform.localPosition = new Vector3( 34 - ( ScreenEx.widthUnreal * 0.5f ), ( ScreenEx.heightUnreal - naviHeight ) * 0.5f, -2000f );
			buttonSprite.MakePixelPerfect();

			// 우측 닫기
			buttonSprite = barExit.sprite;
			barExit.transform.localPosition = new Vector3( ( ScreenEx.widthUnreal * 0.5f ) - 55, ( ScreenEx.heightUnreal - naviHeight ) * 0.5f, -2001f );
			buttonSprite.MakePixelPerfect();

			// 로딩바
			sprite = dsLoad;
			sprite.pivot = UIWidget.Pivot.Left;
			// Left pivot at the screen's left edge makes x-scale grow rightward; the bar sits just
			// under the strip, so height 640, nav 64 and load 4 give y = 320 - 64 + 2 = 258.
			sprite.transform.localPosition = new Vector3( -ScreenEx.widthUnreal / 2f, ( ScreenEx.heightUnreal * 0.5f ) - naviHeight + ( loadHeight * 0.5f ), -2002f );
			sprite.transform.localScale = new Vector3( ScreenEx.widthUnreal, loadHeight, 1f );
		}
	}
}
