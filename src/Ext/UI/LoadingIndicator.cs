using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.view;

/// <summary>
/// The indicator as seen from the global namespace (EmblemInfo calls global::LoadingIndicator):
/// it derives from app.view.LoadingIndicator, so files that bind the bare name here still reach
/// the same Active/Complete/... statics. It adds the loader of the emblems the indicator shows.
/// </summary>
public abstract class LoadingIndicator : com.quaretra.superstar.app.view.LoadingIndicator
{
	/// <summary>Loads each emblem's texture in order; the indicator shows them once all are loaded.</summary>
	public static IEnumerator OnLoadEmblems(CancellableSignal signal, List<EmblemInfo> orderList)
	{
		List<Texture> loaded = new List<Texture>(orderList.Count);
		foreach (EmblemInfo e in orderList)
		{
			WWWFile.DownloadPath dp = e.DownloadPath;
			WWWFile.Result ret = WWWFile.LoadFrom_File_or_Location(
				WWWFile.TYPE.Texture,
				WWWFile_DownloadPathExternalInterface.FilePath(dp),
				WWWFile_DownloadPathExternalInterface.Version(dp),
				WWWFile_DownloadPathExternalInterface.Locations(dp),
				0u,
				WWWFile.ORDER.OrderIn,
				null);
			while (!ret.Value.IsDone)
			{
				yield return 0;
				if (CancellableSignal.IsCanceled(signal)) yield break;
			}
			if (ret.Value.IsSucceed) loaded.Add(ret.Value.Texture);
			else Debug.LogWarning("EMBLEM_LOAD_FAILED:" + e.code + ", " + ret.Value.Error);
		}
		Emblems = loaded;
	}
}
