/*
 * Keeps one static web view that sits under a navigation bar. Show creates the view on first use,
 * offsets it below the bar and loads a URL. Messages from the page go to EventsByWebview
 * subscribers. Before a load, LoadURL gives the URL to EventsByClient subscribers instead of
 * loading it, so a subscriber must call LoadChangedURL; with no subscriber the URL loads directly.
 * Hide destroys the view, resumes paused music and runs the stored hide callback.
 */
using System;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using Newtonsoft.Json;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.client;

public class WebViewControl
{
	public  static WebViewObject WebViewObject;
	/// <summary>
	/// Last URL passed to LoadURL or LoadChangedURL; ShowRetry loads it again.
	/// </summary>
	static string loadUrl = string.Empty;
	static bool _visibility = false;
	static bool _isPauseBgm = false;
	static event Action<string> eventsByWebview;
	static event Action<string> eventsByClient;
	static Action OnHide;
	/// <summary>
	/// Each Show resets this to 0, which allows one automatic retry through ReLoadProcess per Show.
	/// </summary>
	static int retryCount = 0;
	public static event Action<string> EventsByWebview
	{
		add{ eventsByWebview += value; }
		remove{ eventsByWebview -= value; }
	}

	public static event Action<string> EventsByClient
	{
		add{ eventsByClient += value; }
		remove{ eventsByClient -= value; }
	}

	public static int naviHeight = 64;
	public static int loadHeight = 4;

	public static bool Visibility
	{
		get { return _visibility; }
		// The flag is stored even when no web view exists, so IsShow reports it either way.
		set
		{
			_visibility = value;
			if(WebViewObject != null)
				WebViewObject.SetVisibility(value);			
		}
	}

	public static bool IsPauseBgm
	{
		get{ return _isPauseBgm; }
		set
		{
			_isPauseBgm = value;
			if(value == true)
			{
				BgmPlayer.PauseAll();
			}
			else
			{
				BgmPlayer.ResumeAll();
			}
		}
	}

	public static bool IsShow()
	{
		return Visibility;
	}

	public static void SetEtcAction( string msg )
	{
		WebViewObject.SetEtcAction(msg);
	}

	public static void Show( string url, Action onHide )
	{
		// Show(url) and Hide never clear this, so the callback stays stored until another call to
		// this overload replaces it.
		OnHide = onHide;
		Show(url);
	}

	public static void Show( string url )
	{
		retryCount = 0;
		LoadingIndicator.Active();
		if( WebViewObject == null )
		{
			WebViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
			WebViewObject.Init(
				(msg) => {
					if(WebViewControl.eventsByWebview != null)
					{
						WebViewControl.eventsByWebview(msg);
					}
				},
				false
				);
			// The top margin is the bar height scaled by ScreenEx.ratio, e.g. 64 * 1.5 = 96.
			WebViewObject.SetMargins(0, (int)(naviHeight * ScreenEx.ratio), 0, 0);

			WebViewObject.transform.parent = WebViewBar.Instance.transform;
			WebViewBar.Instance.Show(naviHeight, loadHeight);
		}


		LoadURL(url);
		Visibility = true;
	}

	/// <summary>
	/// Returns true and reloads only on the first call after a Show; later calls return false, so
	/// the caller falls back to hiding.
	/// </summary>
	public static bool ReLoadProcess()
	{
		if(retryCount == 0)
		{
			retryCount++;
			ShowRetry();
			return true;
		}

		return false;
	}

	/// <summary>
	/// After Hide has destroyed the view, Show rebuilds it; both paths go through LoadURL, so
	/// client rewriting applies again.
	/// </summary>
	public static void ShowRetry()
	{
		if( WebViewObject != null )
		{
			LoadURL(loadUrl);
		}
		else
		{
			Show(loadUrl);
		}
	}

	public static void Hide()
	{
		Visibility = false;
		if(WebViewObject != null)
		{
			WebViewObject.Destroy();
			WebViewObject = null;
		}
		
		// Music paused for the page is resumed when the view closes.
		if (IsPauseBgm == true)
			IsPauseBgm = false;

		WebViewBar.Instance.Hide();

		if(OnHide != null)
		{
			OnHide();
		}

		LoadingIndicator.Complete();
	}

	static void LoadURL( string strUrl )
	{
		loadUrl = strUrl;
		if(null != eventsByClient)
		{
			eventsByClient(strUrl);
		}
		else
		{
			LoadChangedURL(strUrl);
		}
	}

	/// <summary>
	/// This repeats Show's setup because callers such as client subscribers can reach it without
	/// Show; Visibility is set here for the same reason.
	/// </summary>
	public static void LoadChangedURL( string strUrl )
	{
		loadUrl = strUrl;
		if( WebViewObject == null )
		{
			WebViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
			WebViewObject.Init(
				(msg) => {
				if(WebViewControl.eventsByWebview != null)
				{
					WebViewControl.eventsByWebview(msg);
				}
			},
			false
				);
			WebViewObject.SetMargins(0, (int)(naviHeight * ScreenEx.ratio), 0, 0);
			WebViewObject.transform.parent = WebViewBar.Instance.transform;
			WebViewBar.Instance.Show(naviHeight, loadHeight);
			Visibility = true;
		}

		WebViewObject.LoadURL(strUrl);
	}
}
