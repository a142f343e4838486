/*
 * Builds the recommend store catalog from RecommendStoreData and splits it into entries to show
 * and time-limited entries waiting off screen. Open resets state, wraps each row in a Data, queues
 * both its large and small product images with AssetControl, and calls UpdateDisplayList. An entry
 * with a valid display term counts as TIME_LIMIT and is shown only while that term contains the
 * current time, otherwise it goes to HideList; any other entry is LEVEL_LIMIT and is always shown.
 * IsUpdateDisplayList lets a caller poll whether a hidden entry has entered its term and the lists
 * need rebuilding. All state is static and shared, and Version reads -1 while the store is closed.
 */
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.data;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	public class RecommendStoreControl
	{
		//==========================================================
		private const string CLASSNAME = "RecommendStoreControl";

		/// <summary>
		/// Chosen per entry by Data.Type from whether its display term is valid.
		/// </summary>
		public enum TYPE
		{
            TIME_LIMIT = 0,
            LEVEL_LIMIT = 1,
        }
		//==========================================================
        public static Dictionary<short, Data> Map { get; private set; }
        /// <summary>
        /// Shown entries, sorted ascending by Index; null while closed.
        /// </summary>
        public static FastArray<Data> DisplayList { get; private set; }
        /// <summary>
        /// Time-limited entries whose term did not contain the current time at the last refresh;
        /// IsUpdateDisplayList scans only these.
        /// </summary>
        public static FastArray<Data> HideList { get; private set; }
		//----------------------------------------------------------
		public static bool IsOpened { get; private set; }

		//----------------------------------------------------------
		public static void Open()
		{
			// Reopening starts from an empty catalog instead of adding to the old one.
			Close();

			// Must precede UpdateDisplayList, which returns at once while IsOpened is false.
			IsOpened = true;

			Device device = VersionControl.TargetDevice;
			int length = Storage<short, RecommendStoreData>.Count;
            Map = new Dictionary<short, Data>(length);
            foreach (KeyValuePair<short, RecommendStoreData> pair in Storage<short, RecommendStoreData>.KeyValues)
            {
                Data data = new Data(pair.Value);
                Map.Add(pair.Key, data);

                AssetControl.AddDownloadPath(data.ProductImageDownloadPath);
                // Both image sizes are queued for every entry, each through its own cached path
                // object.
                AssetControl.AddDownloadPath(data.ProductSmallImageDownloadPath);
            }

            UpdateDisplayList();
		}

		//----------------------------------------------------------
		public static void Close()
		{
			// A second Close is a no-op.
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
                DisplayList = null;
                HideList = null;
			}
		}

        public static Data Find(short code)
        {
            Data data = null;
            // Null when closed or when the key is absent; keys come from storage.
            if (IsOpened && Map.TryGetValue(code, out data))
            {
                return data;
            }
            
            return null;
        }

        public static void UpdateDisplayList()
        {
            if (!IsOpened)
            {
                return;
            }

            System.DateTime now = TimeControl.CurrentTime;

            int length = Map.Count;

            // Both lists are sized to the full entry count, since each entry lands in exactly one
            // of them.
            HideList = new FastArray<Data>(length);
            FastArray<Data> array = new FastArray<Data>(length);
            foreach (Data data in Map.Values)
            {
                // Only time-limited entries are checked against the clock; level-limited ones go
                // straight to the shown list.
                if (data.Type == TYPE.TIME_LIMIT)
                {
                    if (data.IsDisplayed(now))
                    {
                        array.Add(data);
                    }
                    else if(data != null)
                    {
                        HideList.Add(data);
                    }
                }
                else
                {
                    array.Add(data);
                }
            }

            // Puts the shown list in Index order rather than dictionary order; entries indexed 3,
            // 1, 2 come out as 1, 2, 3.
            array.Sort(delegate(Data l, Data r) { return (l.Index < r.Index) ? -1 : 1; });

            // Copied into a list sized to exactly the number of shown entries.
            DisplayList = new FastArray<Data>(array.Count);
            for (int cnt=0; cnt<array.Count; cnt++) {
                try
                {
                    Data data = array[cnt];
                    DisplayList.Add(data);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning(e);
                    Debug.LogWarning("IDX:" + cnt);
                }  
            }
        }

        //----------------------------------------------------------
        public static bool IsUpdateDisplayList()
        {
            // Null before the first Open and after Close, so polling a closed store reports no
            // change.
            if (HideList == null)
            {
                return false;
            }

            System.DateTime now = TimeControl.CurrentTime;

            for (int i = 0; i < HideList.Count; i++)
            {
                Data data = HideList[i];
                // True once a hidden time-limited entry's term contains the current time; the
                // caller can then run UpdateDisplayList, which moves it to the shown list and off
                // HideList.
                if (data.Type == TYPE.TIME_LIMIT && data.IsDisplayed(now))
                {
                    return true;
                }
            }

            // No hidden entry has entered its term, so the current lists still hold.
            return false;
        }

		public static int Version
		{
			// -1 marks a closed store; the stored value is not reset by Close and shows again
			// after reopening.
			get { return (int)(IsOpened ? Version_ : -1); }
			// Writes made while the store is closed are dropped.
			set { if (IsOpened) { Version_ = value; } }
		}
		private static int Version_ = 0;

        /// <summary>
        /// View over one RecommendStoreData row, with the asset itself also exposed read-only.
        /// </summary>
        public class Data
        {
            //----------------------------------------------------------
            public Data(RecommendStoreData asset)
            {
                this.Asset = asset;
            }

            //----------------------------------------------------------
            public RecommendStoreData Asset { get; private set; }
            public short Code { get { return this.Asset.code; } }
            /// <summary>
            /// Rebuilt from the asset on every read; Type and IsDisplayed both go through it.
            /// </summary>
            public Term DisplayTerm { get { return TypeUtility.ToTerm(this.Asset, 0, 0); } }
            public int Index { get { return this.Asset.index; } }
            public string Description { get { return this.Asset.description; } }
            public int PaymentType { get { return this.Asset.paymentType; } }
            public short BuyCount { get { return this.Asset.buyCount; } }
            public int Price { get { return this.Asset.price; } }
            private string ProductImageURL { get { return this.Asset.productImage; } }
            private string ProductImageFile { get { return AssetControl.MakeRecommendStoreImageFilePath(this.Code); } }
            private string ProductSmallImageURL { get { return this.Asset.productSmallImage; } }
            private string ProductSmallImageFile { get { return AssetControl.MakeRecommendStoreSmallImageFilePath(this.Code); } }
            public WWWFile.DownloadPath ProductImageDownloadPath
            {
                get
                {
                    if (this.ProductImageDownloadPath_ == null)
                    {
			            this.ProductImageDownloadPath_ = new WWWFile.DownloadPath(this.ProductImageURL, this.ProductImageFile, UriQuery.ExtractQueryText(this.ProductImageURL), false);
                    }
                    return this.ProductImageDownloadPath_;
                }
            }
            public WWWFile.DownloadPath ProductSmallImageDownloadPath
            {
                get
                {
                    if (this.ProductSmallImageDownloadPath_ == null)
                    {
			            // Same scheme as the large image, using the small image URL and its own
			            // local file path.
			            this.ProductSmallImageDownloadPath_ = new WWWFile.DownloadPath(this.ProductSmallImageURL, this.ProductSmallImageFile, UriQuery.ExtractQueryText(this.ProductSmallImageURL), false);
                    }
                    return this.ProductSmallImageDownloadPath_;
                }
            }
            public TYPE Type
            {
                get
                {
                    // A valid term makes the entry time-limited; without one it is level-limited
                    // and UpdateDisplayList never hides it by time.
                    if (this.DisplayTerm.IsValid)
                    {
                        return TYPE.TIME_LIMIT;
                    }
                    else
                    {
                        return TYPE.LEVEL_LIMIT;
                    }
                }
            }
            
            /// <summary>Asset毎の限定時間、DIや期間などをチェック</summary>
            public bool IsDisplayed(System.DateTime now)
            {
                return this.DisplayTerm.Contains(now);
	        }
            
            //----------------------------------------------------------
            private WWWFile.DownloadPath ProductImageDownloadPath_ = null;
            /// <summary>
            /// Backing fields for the two download paths, each filled on first read of its
            /// property.
            /// </summary>
            private WWWFile.DownloadPath ProductSmallImageDownloadPath_ = null;
        }
	}
}
