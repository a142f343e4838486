using System;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using UnityEngine;

namespace Tests.Views
{
	// Brings up what the first scene holds (GamePanels: overlays and popup root) on the blank placeholder of scene 0,
	// and tears it down after the test.
	public abstract class ViewsTest : IDisposable
	{
		const string Tag = "Tests.Views";

		protected GamePanels Panels;

		protected ViewsTest()
		{
			SceneControl.Close();
			ViewControl.Close();
			Host.Reset();
			ObserverMap.Open();
			Host.SceneLoaded = root => { if (root.name == "0") root.GetComponent<GamePanels>(); };
			UnityExtension.LoadScene(0, false);
			Host.Frame();
			ViewControl.Open(GamePanels.Instance.gameObject.AddComponent<UICamera>());
			Panels = GamePanels.Instance;
		}

		public void Dispose()
		{
			SceneControl.Close();
			ViewControl.Close();
			DisposeMap.DisposeAllByTag(Tag);
			ObserverMap.Close();
			Host.Reset();
		}

		// Locale rows, as the asset tables would hold them.
		protected static void Texts(params (int code, string text)[] rows)
		{
			LocaleData[] data = Array.ConvertAll(rows, r => new LocaleData { code32 = r.code, value = new[] { r.text, r.text, r.text } });
			Storage<int, LocaleData>.Open(data, d => d.code32, Tag);
		}

		// Wires a click on go to target's handler, as the prefab's UIButtonMessage would.
		protected static GameObject Wire(GameObject go, Component target, string handler)
		{
			UIButtonMessage m = go.AddComponent<UIButtonMessage>();
			m.target = target.gameObject;
			m.functionName = handler;
			return go;
		}

		protected static void Frames(int n)
		{
			for (int i = 0; i < n; ++i) Host.Frame();
		}
	}
}
