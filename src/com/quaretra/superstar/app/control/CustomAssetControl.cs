using System;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// Downloads a text file that is no table asset (the music-ranking JSON) from its URL.
	/// </summary>
	public static class CustomAssetControl
	{
		public enum DOWNLOAD_RESULT { Ok, Except }

		/// <summary>
		/// The callback gets the text, or Except and null; nothing is called back once the signal
		/// is canceled.
		/// </summary>
		public static void Download(CancellableSignal signal, string url, Action<DOWNLOAD_RESULT, string> callback)
		{
			WWWFile.LoadFrom_Location(WWWFile.TYPE.UTF8, WWWFile.Location.CreateNet(url, null), 0, WWWFile.ORDER.Asap, (WWWFile.Result ret) =>
			{
				if (CancellableSignal.IsCanceled(signal) || null == callback)
					return;
				if (ret.Value.IsSucceed)
					callback(DOWNLOAD_RESULT.Ok, ret.Value.Utf8);
				else
					callback(DOWNLOAD_RESULT.Except, null);
			});
		}
	}
}
