/*
 * Builds the rhythm point store catalog from every RhythmPointStoreData row in storage and derives
 * the list of entries currently on display. Open clears old state, wraps each row in a Data,
 * queues its product image through AssetControl and finally calls UpdateDisplayList, which orders
 * entries by Index and keeps the ones whose display term contains the current time. State is
 * static and shared by all callers; Find and UpdateDisplayList have nothing to work with until
 * Open has run, and Close drops both collections. Every row is taken in without filtering.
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
	public class RhythmPointStoreControl
	{
		//==========================================================
		private const string CLASSNAME = "RhythmPointStoreControl";
		//==========================================================
        public static Dictionary<short, Data> Map { get; private set; }
        /// <summary>
        /// Index-ordered entries whose display term held the current time when UpdateDisplayList
        /// last ran; null while closed.
        /// </summary>
        public static FastArray<Data> DisplayList { get; private set; }
		//----------------------------------------------------------
		public static bool IsOpened { get; private set; }

		//----------------------------------------------------------
		public static void Open()
		{
			// Drops any earlier catalog so a repeat Open rebuilds rather than appends.
			Close();

			// Needed before UpdateDisplayList, which does nothing while IsOpened is false.
			IsOpened = true;

			Device device = VersionControl.TargetDevice;
			int length = Storage<short, RhythmPointStoreData>.Count;
            Map = new Dictionary<short, Data>(length);
            foreach (KeyValuePair<short, RhythmPointStoreData> pair in Storage<short, RhythmPointStoreData>.KeyValues)
            {
                // One Data per storage row, keyed by the storage key.
                Data data = new Data(pair.Value);
                Map.Add(pair.Key, data);

                // Data caches this path, so the queued object is the same one returned on later
                // reads.
                AssetControl.AddDownloadPath(data.ProductImageDownloadPath);
            }

            UpdateDisplayList();
		}

        public static Data Find(short code)
        {
            Data data = null;
            // Gives null if the store is closed or the key is unknown.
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
            // One slot per entry, so Index values are expected to cover 0 to Count-1; indexes 0,
            // 1, 2 fill three slots in that order.
            Data[] tmpArray = new Data[length];
            foreach (Data data in Map.Values)
            {
                try
                {
                    // An Index outside the array throws and is logged, and that entry is left out;
                    // if two share an Index, the later one enumerated keeps the slot.
                    tmpArray[data.Index] = data;
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning(e);
                }
            }

            DisplayList = new FastArray<Data>(tmpArray.Length);
            for (int cnt = 0; cnt < tmpArray.Length; cnt++)
            {
                try
                {
                    Data data = tmpArray[cnt];
                    // A slot left empty holds null, so this throws; the log names the slot and the
                    // loop carries on.
                    if (data.IsDisplayed(now))
                    {
                        DisplayList.Add(data);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning(e);
                    Debug.LogWarning("IDX:" + cnt);
                }
            }
        }
		//----------------------------------------------------------
		public static void Close()
		{
			// Only the first Close after an Open does anything.
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
                DisplayList = null;
			}
		}

        public class Data
        {
            //----------------------------------------------------------
            private RhythmPointStoreData Asset { get; set; }
            /// <summary>
            /// Filled lazily on the first read of ProductImageDownloadPath, then reused.
            /// </summary>
            private WWWFile.DownloadPath ProductImageDownloadPath_ = null;

            //----------------------------------------------------------
            public Data(RhythmPointStoreData asset)
            {
                this.Asset = asset;
                // Each Open creates new Data objects, so this flag starts true again after every
                // reopen.
                this.IsFirstPurchase = true;
            }

            //----------------------------------------------------------
            public short Code { get { return this.Asset.code; } }
            /// <summary>
            /// Derived from the asset row on each read, not stored.
            /// </summary>
            public Term DisplayTerm { get { return TypeUtility.ToTerm(this.Asset, 5, -5); } }
            public int Index { get { return this.Asset.index; } }
            public int Quantity { get { return this.Asset.quantity; } }
            public int BonusQuantity { get { return this.Asset.bonusQuantity; } }
            public int Price { get { return this.Asset.price; } }
            private string ProductImageURL { get { return this.Asset.productImage; } }
            private string ProductImageFile { get { return AssetControl.MakeRhythmPointStoreImageFilePath(this.Code); } }
            public WWWFile.DownloadPath ProductImageDownloadPath
            {
                get
                {
                    if (this.ProductImageDownloadPath_ == null)
                    {
                        // Built from the remote URL, the local file path derived from Code and the
                        // query text of that URL.
                        this.ProductImageDownloadPath_ = new WWWFile.DownloadPath(this.ProductImageURL, this.ProductImageFile, UriQuery.ExtractQueryText(this.ProductImageURL), false);
                    }
                    return this.ProductImageDownloadPath_;
                }
            }
            
            //----------------------------------------------------------
            public bool IsFirstPurchase { get; set; }

            /// <summary>Asset毎の限定時間、DIや期間などをチェック</summary>
            public bool IsDisplayed(System.DateTime now)
            {
                return this.DisplayTerm.Contains(now);
	        }
        }
	}
}
