/*
 * Interprets messages from the web view and URLs handed over by the client before they load. Fixed
 * status strings drive the load state, the bar's label and back button, and a progress-bar
 * coroutine. A reload message retries once through WebViewControl; a second reload or a failure
 * hides the view and offers a retry popup. Any other message is decrypted into URIs, and each URI
 * is dispatched by scheme. Client URLs can set the bar title and pause or resume music. With
 * req=data, the user's ID and a refreshed access token are encrypted into the query before the
 * page loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.control;
using Newtonsoft.Json;
using System.Text;
using com.quaretra.superstar.client;

public static class WebViewEventControl
{
	/// <summary>
	/// FAIL_RELOAD is 0, so EMPTY, LOADING and LOADED follow as 1, 2 and 3.
	/// </summary>
	public enum STATE{ FAIL = -1, FAIL_RELOAD = 0, EMPTY, LOADING, LOADED }
	static STATE stateLoad = STATE.EMPTY;

	/// <summary>
	/// This holder is shared by reference with the running ProgressBar: t1 asks for a reset, t2 is
	/// the close flag, t3 is the start gauge and t4 is the step per tick.
	/// </summary>
	static Tuple<bool, bool, float, float> signal = null;

	/// <summary>
	/// The key strings come from SystemBridgeCS and are ASCII-encoded as cipher keys: PDK encrypts
	/// outgoing data and PBK decrypts incoming messages.
	/// </summary>
	static string PDK { get { return SystemBridgeCS.CopyStringManaged(3248567, 64); } }
	static string PBK { get { return SystemBridgeCS.CopyStringManaged(5908235, 64); } }

	/// <summary>
	/// The coroutine ticks every 0.02 s and rereads the shared signal on each tick, so callers can
	/// steer a running bar.
	/// </summary>
	static IEnumerator ProgressBar( Tuple<bool, bool, float, float> signal )
	{
		WaitForSeconds wfs = new WaitForSeconds( 0.02f );
		bool isReset = signal.t1;
		bool isClose = signal.t2;
		float gauge = signal.t3;
		float move = signal.t4;

		while(true)
		{
			yield return wfs;

			if(true == isReset)
			{
				isReset = false;
				gauge = signal.t3;
				move = signal.t4;
			}

			isClose = signal.t2;
			// A hidden bar ends the coroutine; startLoad then starts a new one.
			if( false == WebViewBar.Instance.Base.gameObject.activeSelf )
			{
				isClose = true;
			}

			if(isClose == true)
			{
				break;
			}

			if(stateLoad == STATE.LOADED)
			{
				// After finishLoad, a tiny step becomes 3% of the remaining distance and then
				// stays fixed. For example, at gauge 0.5 the step becomes 0.015, so the gauge
				// passes 1 and the bar resets to 0.
				if(gauge >= 1f)
				{
					gauge = 0f;
					isClose = true;
					WebViewBar.Instance.SetProgressBar(gauge);
					break;
				}

				if(move <= 0.001f )
				{
					move = (1f - gauge) * 0.03f;
				}
				gauge += move;
			}
			else if(stateLoad == STATE.FAIL_RELOAD || stateLoad == STATE.FAIL)
			{
				gauge = 0f;
				isClose = true;
				WebViewBar.Instance.SetProgressBar(gauge);
				break;
			}
			else
			{
				// While loading, the gauge creeps by 0.001 per tick, about 0.05 per second, and
				// holds at 0.95 until the load finishes.
				gauge += move;
				if(gauge > 0.95f)
				{
					gauge = 0.95f;
				}
			}

			WebViewBar.Instance.SetProgressBar(gauge);
		}
	}

	/// <summary>
	/// The message is URL-escaped Base64 cipher text of a JSON string array. Any failure is logged,
	/// and the URIs parsed before it are returned, possibly none.
	/// </summary>
	static List<Uri> Parse( string msg )
	{
		List<Uri> result = new List<Uri>();

		try
		{
			string dataEscape = Uri.UnescapeDataString(msg);
			string dataEncrypt = CipherSimple.decryptForBase64(dataEscape, UnicodeEncoding.ASCII.GetBytes(PBK));
			string[] listDataEncrypt = JsonConvert.DeserializeObject<string[]>(dataEncrypt);
			foreach( string item in listDataEncrypt )
			{
				result.Add(new Uri(item));
			}
		}
		catch( Exception ex )
		{
			Debug.LogWarningFormat("CallFromJS Fail : {0}", ex.ToString());
		}

		return result;
	}

	public static void MessageFromWebViewProcess(string message)
	{
		switch(message)
		{
		case "startLoad":
			stateLoad = STATE.LOADING;
			WebViewBar.Instance.SetCenterLabel(WebViewBar.Instance.strLoading, false);

			// A new coroutine starts when none was ever made or when the bar is hidden, because a
			// hidden bar has already stopped the old one.
			if(signal == null || WebViewBar.Instance.Base.gameObject.activeSelf == false )
			{
				signal = new Tuple<bool, bool, float, float>( false, false, 0, 0.001f );
				CoroutineTaskManager.AddTask( ProgressBar(signal) );
			}
			else
			{
				if(signal.t2 == false)
				{
					signal.t2 = false;
					signal = new Tuple<bool, bool, float, float>( false, false, 0, 0.001f );
					CoroutineTaskManager.AddTask( ProgressBar(signal) );
				}
				else
				{
					// This branch restarts the running coroutine from 0 on its next tick.
					signal.t1 = true;
					signal.t3 = 0f;
					signal.t4 = 0.001f;
				}
			}

			break;
		case "finishLoad":
			stateLoad = STATE.LOADED;
			WebViewBar.Instance.SetCenterLabel(WebViewBar.Instance.strLoaded, true);

			break;
		case "canGoBackTrue":
			WebViewBar.Instance.SetCanGoBack(true);
			break;
		case "canGoBackFalse":
			WebViewBar.Instance.SetCanGoBack(false);
			break;
		case "reload":
			// The first reload retries and sets FAIL_RELOAD, which stops the progress bar. The
			// next reload hides the view and asks the user.
			if(true == WebViewControl.ReLoadProcess())
			{
				stateLoad = STATE.FAIL_RELOAD;
				break;
			}

			WebViewControl.Hide();
			PopupRetry();
			break;
		case "failLoad":
			WebViewControl.Hide();
			PopupRetry();
			break;
		default:
			List<Uri> output = Parse(message);
			foreach(Uri item in output)
			{
				Process(item);
			}
			break;
		}
	}

	public static void UrlFromClientProcess(string strUrl)
	{
		Uri uri = new Uri(strUrl);
		Dictionary<string, string> dic = UriQuery.ExtractKeyValues(uri.Query);

		if (dic.ContainsKey("title") == true)
		{
			WebViewBar.Instance.strLoaded = dic["title"];
		}

		if (dic.ContainsKey("bgm") == true)
		{
			if(dic["bgm"] == "pause")
			{
				WebViewControl.IsPauseBgm = true;
			}
			else if(dic["bgm"] == "resume")
			{
				WebViewControl.IsPauseBgm = false;
			}
		}

		if( dic.ContainsKey("req") == true && dic["req"] == "data" )
		{
			// The token is refreshed before the URL is built. On failure the retry popup opens and
			// nothing loads.
			LoginControl.RefreshAccessToken( (LoginControl.REFRESH_ACCESS_TOKEN_RESULT result) =>
			                                {
				switch(result)
				{
				case LoginControl.REFRESH_ACCESS_TOKEN_RESULT.Ok:
				{
					string plain = JsonConvert.SerializeObject(new string[]{Client.userObjectID.ToString(), Client.accessToken}, Formatting.Indented);
					string crypt = CipherSimple.encrypt(plain, UnicodeEncoding.ASCII.GetBytes(PDK));
					string escape = Uri.EscapeDataString(crypt);

					// Every literal "req=data" is replaced with the escaped cipher text of the
					// JSON pair of user ID and token.
					strUrl = strUrl.Replace("req=data", string.Format("req={0}", escape));
					WebViewControl.LoadChangedURL(strUrl);
					break;
				}
				case  LoginControl.REFRESH_ACCESS_TOKEN_RESULT.Except:
				default:
					PopupRetry();
					break;
				}
			});
		}
		else
		{
			WebViewControl.LoadChangedURL(strUrl);
		}
	}

	/// <summary>
	/// OK reloads the last URL through ShowRetry, which recreates the view if Hide destroyed it.
	/// </summary>
	static void PopupRetry()
	{
		Popup.Params param = new Popup.Params();
		param.icon = LocaleControl.GetString(142111001);
		param.title = LocaleControl.GetString(142112001);
		param.message = LocaleControl.GetString(142113001);
		param.btnOkText = LocaleControl.GetString(142114001);
		param.btnCancelText = LocaleControl.GetString(142114002);
		Popup.Open("Popup_Notice_2Btn", param, (Popup pop, Popup.Result btn) =>
		           {
			if(btn.isOk == true)
			{
				WebViewControl.ShowRetry();
			}
			else
			{
				SoundFx.Play(AssetControl.SOUND_CLOSE);
				pop.Hide();
			}
		});
	}

	static void Process(Uri uri)
	{
		try
		{
			// The scheme is lowercased first. wv is handled in the app, and ss, http and https go
			// to UriExecuteControl. Exceptions are logged rather than thrown.
			string scheme = uri.Scheme.ToLower();
			switch(scheme)
			{
			case "wv":
				ProcessWebView(uri);
				break;
				// 외부
			case "ss":
			case "http":
			case "https":
				UriExecuteControl.OpenUri(uri, null);
				break;
			default:
				Debug.LogWarningFormat("En defined scheme : {0}\nuri : {1}", scheme, uri.AbsoluteUri);
				break;
			}
		}
		catch(Exception ex)
		{
			Debug.LogWarningFormat("WebViewControl Event Exception :\n{0}", ex.ToString());
		}
	}

	public static void ProcessWebView(Uri uri)
	{
		// wv://play/url?sfx=wav_swipe
		string scheme = uri.Scheme.ToLower();
		// Schemes other than wv and unknown hosts do nothing; play needs an sfx query key.
		if ("wv" == scheme)
		{
			string host = uri.Host.ToLower();
			Dictionary<string, string> payload = UriQuery.ExtractKeyValues(uri.Query);
			switch (host)
			{
				// 닫기
			case "close":
				WebViewControl.Hide();
				break;
				// 소리
			case "play":
			{
				string key = "sfx";
				if (payload.ContainsKey(key) == true)
				{
					SoundFx.Play(string.Format("{0}", payload[key]));
				}
				break;
			}
				// Pause BGM
			case "pausebgm":
				WebViewControl.IsPauseBgm = true;
				break;
				// Resume BGM
			case "resumebgm":
				WebViewControl.IsPauseBgm = false;
				break;
			}
		}
	}

	/// <summary>
	/// This holder is mutable and shared by reference, which lets the coroutine see later changes
	/// to the signal.
	/// </summary>
	public class Tuple<T1, T2, T3, T4>
	{
		public Tuple(T1 t1, T2 t2, T3 t3, T4 t4)
		{
			this.t1 = t1;
			this.t2 = t2;
			this.t3 = t3;
			this.t4 = t4;
		}
		public T1 t1 { get; set; }
		public T2 t2 { get; set; }
		public T3 t3 { get; set; }
		public T4 t4 { get; set; }
	}
}
