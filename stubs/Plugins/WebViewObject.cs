// Stand-in for the web view plugin's component WebViewObject (a native browser laid over the game).
// It renders nothing: it records what it was asked to load, keeps a back history, and sends the
// page messages its callers handle ("startLoad", then "canGoBackTrue"/"canGoBackFalse", then
// "finishLoad"), one message a frame from Update, as a page loading would, and logs each address it
// loads. A load of the page on show again is a reload (no new history entry). FromPage is the host's:
// what the page (its script) or the native side sends the game besides, e.g. "reload" or "failLoad".
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callback;
	readonly Queue<string> messages = new Queue<string>();

	public readonly List<string> LoadedUrls = new List<string>();
	readonly List<string> History = new List<string>();
	public bool IsVisible { get; private set; }

	public void Init(Action<string> cb, bool transparent)
	{
		callback = cb;
	}

	public void LoadURL(string url)
	{
		LoadedUrls.Add(url);
		if (History.Count == 0 || History[History.Count - 1] != url)
			History.Add(url);
		QueueLoad();
	}

	void QueueLoad()
	{
		Debug.Log("WebViewObject: load " + History[History.Count - 1]);
		messages.Enqueue("startLoad");
		messages.Enqueue(History.Count > 1 ? "canGoBackTrue" : "canGoBackFalse");
		messages.Enqueue("finishLoad");
	}

	public void FromPage(string message)
	{
		messages.Enqueue(message);
	}

	public void SetVisibility(bool visibility)
	{
		IsVisible = visibility;
	}

	// Nothing is laid over the game, so the margins change nothing.
	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	// "back" goes one page back in the history; other actions change nothing here.
	public void SetEtcAction(string action)
	{
		if (action == "back" && History.Count > 1)
		{
			History.RemoveAt(History.Count - 1);
			QueueLoad();
		}
	}

	public void Destroy()
	{
		callback = null;
		messages.Clear();
		UnityEngine.Object.Destroy(gameObject);
	}

	void Update()
	{
		if (messages.Count > 0)
		{
			string msg = messages.Dequeue();
			if (callback != null)
			{
				callback(msg);
			}
		}
	}
}
