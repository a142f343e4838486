using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Image loading into NGUI textures and side-by-side layout of two widgets.</summary>
public static class UIWidgetExtension
{
	/// <summary>Where CalculateCenterLeftRight puts the pivots of A and B (local x).</summary>
	public struct CenterLeftRight
	{
		public float posA;
		public float posB;
	}

	static readonly Dictionary<UITexture, WWWFile.Result> Loading = new Dictionary<UITexture, WWWFile.Result>();

	/// <summary>
	/// Shows the image of path in t: its default texture when it has no download path, else the
	/// installed file or the download (shared through the RAM cache when isCacheOnRam). t stays
	/// disabled until the image is there (IWaitable views read that as loading); on a failed load it
	/// shows the default texture. A later SetTexture or ClearTexture on t drops this one's result.
	/// done gets whether the load succeeded.
	/// </summary>
	public static void SetTexture(this UITexture t, TexturePath path, bool isMakePixelPerfect = false, bool isCacheOnRam = false, Action<bool> done = null)
	{
		Stop(t);
		WWWFile.DownloadPath dp = path.DownloadPath;
		if (null == dp)
		{
			Show(t, path.DefaultTexture, isMakePixelPerfect);
			if (null != done) done(null != path.DefaultTexture);
			return;
		}
		t.enabled = false;
		WWWFile.Result ret = null;
		WWWFile.OnResultCallback loaded = r =>
		{
			WWWFile.Result current;
			if (!Loading.TryGetValue(t, out current) || current != ret) return;
			Loading.Remove(t);
			r.Close();
			bool ok = r.Value.IsSucceed;
			if (t) Show(t, ok ? r.Value.Texture : path.DefaultTexture, isMakePixelPerfect);
			if (null != done) done(ok);
		};
		string file = WWWFile_DownloadPathExternalInterface.FilePath(dp), version = WWWFile_DownloadPathExternalInterface.Version(dp);
		WWWFile.Location[] locations = WWWFile_DownloadPathExternalInterface.Locations(dp);
		ret = isCacheOnRam
			? WWWFile.LoadFrom_Ram_or_File_or_Location(WWWFile.TYPE.Texture, dp.Url, file, version, locations, 0u, WWWFile.ORDER.OrderIn, loaded)
			: WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.Texture, file, version, locations, 0u, WWWFile.ORDER.OrderIn, loaded);
		Loading[t] = ret;
	}

	/// <summary>SetTexture of the image at a URI whose query part is its version (nothing installed).</summary>
	public static void SetTextureWithQuery(this UITexture t, string query, bool isMakePixelPerfect)
	{
		t.SetTexture(new WWWFile.DownloadPath(query, null, UriQuery.ExtractQueryText(query)), isMakePixelPerfect);
	}

	/// <summary>Removes the texture (and drops a load still running for t).</summary>
	public static void ClearTexture(this UITexture t)
	{
		Stop(t);
		t.mainTexture = null;
	}

	static void Stop(UITexture t)
	{
		WWWFile.Result ret;
		if (!Loading.TryGetValue(t, out ret)) return;
		Loading.Remove(t);
		ret.Close();
	}

	static void Show(UITexture t, Texture tex, bool isMakePixelPerfect)
	{
		t.mainTexture = tex;
		t.enabled = true;
		if (isMakePixelPerfect && tex) t.MakePixelPerfect();
	}

	/// <summary>
	/// Lays A then B side by side, gap apart, the pair centred on x = 0, and gives the x of each
	/// widget's pivot (their current pivots are taken into account).
	/// </summary>
	public static CenterLeftRight CalculateCenterLeftRight(this UIWidget a, UIWidget b, int gap = 0)
	{
		float wa = Width(a), wb = Width(b);
		float left = -(wa + gap + wb) * 0.5f;
		CenterLeftRight r;
		r.posA = left + wa * PivotX(a);
		r.posB = left + wa + gap + wb * PivotX(b);
		return r;
	}

	static float Width(UIWidget w)
	{
		return w.relativeSize.x * w.cachedTransform.localScale.x;
	}

	static float PivotX(UIWidget w)
	{
		switch (w.pivot)
		{
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Left:
		case UIWidget.Pivot.BottomLeft:
			return 0f;
		case UIWidget.Pivot.TopRight:
		case UIWidget.Pivot.Right:
		case UIWidget.Pivot.BottomRight:
			return 1f;
		default:
			return 0.5f;
		}
	}
}
