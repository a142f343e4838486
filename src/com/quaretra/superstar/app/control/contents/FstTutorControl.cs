/*
 * Prepares the image entries for four tutorials, each as a pair of lists built with language 0 and
 * language 1. Open creates a tutorial's lists only while its PlayerPrefs key is still empty, and
 * registers each entry's download path with AssetControl as it adds the entry. Tutorials whose key
 * is set keep null lists. Close sets all eight lists back to null.
 */
using System;
using UnityEngine;
using com.quaretra.superstar.app.control.based;

namespace com.quaretra.superstar.app.control.contents
{
	public class FstTutorControl
	{
		/// <summary>
		/// The locale string code is the tutorial's base code plus the index, e.g. 26106001 with
		/// index 1 gives 26106002. That code, together with the language, yields both the URL and
		/// the local file path.
		/// </summary>
		public class Data
		{
			public Data( int index, int localecode, short lang )
			{
				Index = index;
				url = LocaleControl.GetStringWantlang(localecode + index, lang);
				path = AssetControl.MakeFstLoginTutFilePath(localecode + index, lang.ToString());
			}

			public  int Index { get; private set; }
			public string url { get; private set; }
			public string path { get; private set; }

			#region resource
			private WWWFile.DownloadPath DataDownloadPath_ = null;
			/// <summary>
			/// Created on first read and cached, so each entry builds at most one download path.
			/// </summary>
			public WWWFile.DownloadPath DataDownloadPath
			{
				get
				{
					if (null == DataDownloadPath_)
					{
						this.DataDownloadPath_ = new WWWFile.DownloadPath(this.url, this.path, UriQuery.ExtractQueryText(this.url), false);
					}
					return this.DataDownloadPath_;
				}
			}
			#endregion  // resource
		}
		public static FastArray<Data> LobbyUrlList { get; private set; }
		public static FastArray<Data> LobbyEnUrlList { get; private set; }
		public static FastArray<Data> SmUrlList { get; private set; }
		public static FastArray<Data> SmEnUrlList { get; private set; }
		public static FastArray<Data> InvenUrlList { get; private set; }
		public static FastArray<Data> InvenEnUrlList { get; private set; }
		public static FastArray<Data> MsgUrlList { get; private set; }
		public static FastArray<Data> MsgEnUrlList { get; private set; }


		public static bool IsOpened { get; private set; }
		public static void Open()
		{
			Close();

			IsOpened = true;

			// i and arraySize are shared by the blocks below and reassigned in each one.
			int i = 0;
			int arraySize = 0;

			// Two entries per language, indices 0 and 1. The lang 0 data goes into LobbyUrlList
			// and the lang 1 data into LobbyEnUrlList.
			if (PlayerPrefs.GetString("Tutorial_Lobby", string.Empty) == string.Empty)
			{
				arraySize = 2;
				LobbyUrlList = new FastArray<Data>(arraySize);
				LobbyEnUrlList = new FastArray<Data>(arraySize);
				for (i = 0; i < arraySize; i++)
				{
					Data data = new Data(i, 26106001, 0);
					LobbyUrlList.Add(data);
					AssetControl.AddDownloadPath(data.DataDownloadPath);

					data = new Data(i, 26106001, 1);
					LobbyEnUrlList.Add(data);
					AssetControl.AddDownloadPath(data.DataDownloadPath);
				}
			}

			// The loop adds indices 0 to 2 to each list, giving codes 26206001 to 26206003.
			if (string.Empty == PlayerPrefs.GetString("Tutorial_SelectMusic", string.Empty))
			{
				arraySize = 1;
				SmUrlList = new FastArray<Data>(arraySize);
				SmEnUrlList = new FastArray<Data>(arraySize);
				for (i = 0; i < 3; i++)
				{
					Data data = new Data(i, 26206001, 0);
					SmUrlList.Add(data);
					AssetControl.AddDownloadPath(data.DataDownloadPath);

					data = new Data(i, 26206001, 1);
					SmEnUrlList.Add(data);
					AssetControl.AddDownloadPath(data.DataDownloadPath);
				}
			}

			// Three entries per language, with codes 26306001 to 26306003.
			if (string.Empty == PlayerPrefs.GetString("Tutorial_Inventory", string.Empty))
			{
				arraySize = 3;
				InvenUrlList = new FastArray<Data>(arraySize);
				InvenEnUrlList = new FastArray<Data>(arraySize);
				for (i = 0; i < arraySize; i++)
				{
					Data data = new Data(i, 26306001, 0);
					InvenUrlList.Add(data);
					AssetControl.AddDownloadPath(data.DataDownloadPath);

					data = new Data(i, 26306001, 1);
					InvenEnUrlList.Add(data);
					AssetControl.AddDownloadPath(data.DataDownloadPath);
				}
			}

			// One entry per language, with code 26406001.
			if (PlayerPrefs.GetString("Tutorial_Message", string.Empty) == string.Empty)
			{
				arraySize = 1;
				MsgUrlList = new FastArray<Data>(arraySize);
				MsgEnUrlList = new FastArray<Data>(arraySize);
				for (i = 0; i < arraySize; i++)
				{
					Data data = new Data(i, 26406001, 0);
					MsgUrlList.Add(data);
					AssetControl.AddDownloadPath(data.DataDownloadPath);

					data = new Data(i, 26406001, 1);
					MsgEnUrlList.Add(data);
					AssetControl.AddDownloadPath(data.DataDownloadPath);
				}
			}
		}

		/// <summary>
		/// Lists are cleared only when the control is open, so calling Close on an unopened control
		/// leaves it unchanged.
		/// </summary>
		public static void Close()
		{
			if (IsOpened == true)
			{
				IsOpened = false;

				LobbyUrlList = null;
				LobbyEnUrlList = null;

				SmUrlList = null;
				SmEnUrlList = null;

				InvenUrlList = null;
				InvenEnUrlList = null;

				MsgUrlList = null;
				MsgEnUrlList = null;
			}
		}
	}
}
