/*
 * Builds an in-memory diamond store catalog from the DiamondStoreData rows in storage, keeping
 * only rows whose targetDevice matches the running device, and derives from it the list to show
 * now. Open clears any earlier state, wraps each matching row in a Data, queues that row's product
 * image through AssetControl, and then calls UpdateDisplayList. Map, DisplayList and IsOpened are
 * static, so one catalog is shared by every caller, and Find and UpdateDisplayList do nothing
 * useful until Open has run. Each Data also holds the cash purchase events linked to its code and
 * can count payments against them.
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
	public class DiamondStoreControl
	{
		//==========================================================
		private const string CLASSNAME = "DiamondStoreControl";
		//==========================================================
        public static Dictionary<short, Data> Map { get; private set; }
        /// <summary>
        /// Built by UpdateDisplayList: entries placed by their Index and kept only while their
        /// display term contains the current time; null while the store is closed.
        /// </summary>
        public static FastArray<Data> DisplayList { get; private set; }
		//----------------------------------------------------------
		public static bool IsOpened { get; private set; }

		//----------------------------------------------------------
		public static void Open()
		{
			// Resetting first makes a second Open rebuild Map and DisplayList from scratch instead
			// of adding to the old ones.
			Close();

			// Must be set before UpdateDisplayList runs, because that method returns at once while
			// IsOpened is false.
			IsOpened = true;

			Device device = VersionControl.TargetDevice;
			int length = Storage<short, DiamondStoreData>.Count;
            Map = new Dictionary<short, Data>(length);
            foreach (KeyValuePair<short, DiamondStoreData> pair in Storage<short, DiamondStoreData>.KeyValues)
            {
                // Rows for any other device are skipped, so Find and the display list never see
                // them.
                if (pair.Value.targetDevice == (int)device)
                {
                    Data data = new Data(pair.Value);
                    Map.Add(pair.Key, data);

                    // The getter caches its DownloadPath, so the object queued here is the same
                    // one later reads of the property return.
                    AssetControl.AddDownloadPath(data.ProductImageDownloadPath);
                }
            }

            UpdateDisplayList();
		}

        public static Data Find(short code)
        {
            Data data = null;
            // Returns null both while the store is closed and when the code is not a key; keys are
            // the storage keys.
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
            // The array has one slot per entry, so Index values are expected to run from 0 to
            // Count-1; three entries indexed 0, 1 and 2 each fill their own slot.
            Data[] tmpArray = new Data[length];
            foreach (Data data in Map.Values)
            {
                try
                {
                    // An Index outside the array throws here and is logged, leaving that entry
                    // out; when two entries share an Index, the one enumerated later keeps the
                    // slot.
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
                    // A slot no entry filled is still null, so this call throws; the catch logs
                    // the slot number and the loop moves on to the next slot.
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
			// Guarded so closing an already closed store changes nothing.
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
                DisplayList = null;
			}
		}

        /// <summary>
        /// View over one DiamondStoreData row plus the cash purchase events linked to its code.
        /// </summary>
        public class Data
        {
            //----------------------------------------------------------
            private DiamondStoreData Asset { get; set; }
            /// <summary>
            /// Backing field for the lazily built download path; stays null until
            /// ProductImageDownloadPath is first read.
            /// </summary>
            private WWWFile.DownloadPath ProductImageDownloadPath_ = null;

            //----------------------------------------------------------
            public Data(DiamondStoreData asset)
            {
                this.Asset = asset;

                // Events are fetched once here by Code, which reads Asset, so Asset has to be
                // assigned first.
                this.Events = CashPurchaseEventDataControl.GetDataWithDiamondCode(this.Code);
            }

            //----------------------------------------------------------
            public short Code { get { return this.Asset.code; } }
            public string Sku { get { return this.Asset.sku; } }
            /// <summary>
            /// Recomputed from the asset row on every read rather than stored.
            /// </summary>
            public Term DisplayTerm { get { return TypeUtility.ToTerm(this.Asset, 5, -5); } }
            public int Index { get { return this.Asset.index; } }
            public int Quantity { get { return this.Asset.quantity; } }
            public int BonusQuantity { get { return this.Asset.bonusQuantity; } }
            public int TargetDevice { get { return this.Asset.targetDevice; } }
            public double Price { get { return this.Asset.price; } }
            private string ProductImageURL { get { return this.Asset.productImage; } }
            private string ProductImageFile { get { return AssetControl.MakeDiamondStoreImageFilePath(this.Code); } }
            public CashPurchaseEventDataControl.Data[] Events { get; private set; }
            public int DisplayIndex { get; set; }
            public WWWFile.DownloadPath ProductImageDownloadPath
            {
                get
                {
                    if (this.ProductImageDownloadPath_ == null)
                    {
                        // The remote URL, the local file path built from Code and the query text
                        // taken from the same URL go into one DownloadPath, created once.
                        this.ProductImageDownloadPath_ = new WWWFile.DownloadPath(this.ProductImageURL, this.ProductImageFile, UriQuery.ExtractQueryText(this.ProductImageURL), false);
                    }
                    return this.ProductImageDownloadPath_;
                }
            }
            //----------------------------------------------------------
            public bool IsEvent(System.DateTime time)
            {
                int result = 0;

                // Counts every event valid at the given time; one valid event out of three gives 1
                // and so true, and an empty Events array gives false.
                for (int cnt = 0, max = this.Events.Length; cnt < max; cnt++)
                {
                    CashPurchaseEventDataControl.Data data = this.Events[cnt];
                    
                    if (data.IsValid(time))
                    {
                        result++;
                    }
                }

                return (0 < result);
            }
            
            public void OnPurchase(short[] eventDataCodes)
            {
                for (int cnt = 0, max = this.Events.Length; cnt < max; cnt++)
                {
                    CashPurchaseEventDataControl.Data data = this.Events[cnt];

                    for (int cnt2 = 0, max2 = eventDataCodes.Length; cnt2 < max2; cnt2++)
                    {
                        // Each match adds one, so a code listed twice in eventDataCodes raises
                        // that event's PaymentCount by two; codes matching no event are ignored.
                        if (data.Asset.code == eventDataCodes[cnt2])
                        {
                            data.PaymentCount = data.PaymentCount + 1;
                        }
                    }
                }
            }

            /// <summary>Asset毎の限定時間、DIや期間などをチェック</summary>
            public bool IsDisplayed(System.DateTime now)
            {
                return this.DisplayTerm.Contains(now);
	        }
        }
	}
}
