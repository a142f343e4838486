using System;
using System.Collections.Generic;

using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// Hidden bonus songs over Storage&lt;short, HiddenGameData&gt;. After a result one of the rows
	/// in their display term may be drawn, each with its own chance (rate, in percent).
	/// </summary>
	public static class HiddenGameControl
	{
		private const string CLASSNAME = "HiddenGameControl";

		public class Data
		{
			readonly HiddenGameData Raw;

			public Data(HiddenGameData raw)
			{
				Raw = raw;
			}

			public short Code
			{
				get { return Raw.code; }
			}

			public short MusicCode
			{
				get { return Raw.musicCode; }
			}

			// Null leaves the player's own difficulty choice.
			public Difficult? ForceDifficult
			{
				get { return Raw.forceDifficult; }
			}

			public float Rate
			{
				get { return Raw.rate; }
			}

			public string ConditionScript
			{
				get { return Raw.conditionScript; }
			}

			public Term DisplayTerm
			{
				get { return TypeUtility.ToTerm(Raw, 5, -5); }
			}

			WWWFile.DownloadPath LoadingImageDownloadPath_;
			public WWWFile.DownloadPath LoadingImageDownloadPath
			{
				get
				{
					if (LoadingImageDownloadPath_ == null)
					{
						string url = Raw.loadingImage;
						LoadingImageDownloadPath_ = new WWWFile.DownloadPath(url, AssetControl.MakeHiddenLoadingImageFilePath(Code), UriQuery.ExtractQueryText(url));
					}
					return LoadingImageDownloadPath_;
				}
			}
		}

		public static bool IsOpened { get; private set; }

		public static Dictionary<short, Data> Map { get; private set; }

		/// <summary>
		/// Every row queues its loading image, so a drawn hidden game can show it at once.
		/// </summary>
		public static void Open()
		{
			Close();
			IsOpened = true;

			Map = new Dictionary<short, Data>(Storage<short, HiddenGameData>.Count);
			foreach (KeyValuePair<short, HiddenGameData> kv in Storage<short, HiddenGameData>.KeyValues)
			{
				Data data = new Data(kv.Value);
				Map.Add(kv.Key, data);
				if (!string.IsNullOrEmpty(kv.Value.loadingImage))
					AssetControl.AddDownloadPath(data.LoadingImageDownloadPath);
			}
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
			}
		}

		/// <summary>
		/// True while some row is inside its display term.
		/// </summary>
		public static bool IsEnabled
		{
			get
			{
				if (IsOpened)
				{
					DateTime now = TimeControl.CurrentTime;
					foreach (Data data in Map.Values)
					{
						if (data.DisplayTerm.Contains(now))
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Draws among the rows in their display term, in code order: each row wins with its rate
		/// (percent), and the first winner is returned; null when none wins.
		/// </summary>
		public static Data GetHiddenGame()
		{
			if (!IsOpened)
				return null;

			DateTime now = TimeControl.CurrentTime;
			List<Data> list = new List<Data>(Map.Values);
			list.Sort((l, r) => l.Code.CompareTo(r.Code));
			foreach (Data data in list)
			{
				if (!data.DisplayTerm.Contains(now))
					continue;
				if (!string.IsNullOrEmpty(data.ConditionScript))
					throw new NotImplementedException("issue 7: hidden game condition scripts (" + data.Code + ")");
				if (UnityEngine.Random.Range(0f, 100f) < data.Rate)
					return data;
			}
			return null;
		}
	}
}
