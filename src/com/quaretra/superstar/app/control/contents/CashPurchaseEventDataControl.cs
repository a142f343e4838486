/*
 * Builds a code-keyed map from the stored CashPurchaseEventData assets, wrapping each asset with a
 * purchase counter and a lazily made image download path. Open rebuilds the map and registers each
 * product image for download. GetData and GetDataWithDiamondCode read that map, so Open has to run
 * before them, and Close drops the map and resets both flags.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.control;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.model.asset;

namespace com.quaretra.superstar.app.control.contents
{
    public class CashPurchaseEventDataControl
    {
        private const string CLASSNAME = "IntensifyTimeDataControl";

        public static bool IsOpened { get; private set; }
        public static bool IsLoaded { get; private set; }

        public static Dictionary<short, Data> Map { get; private set; }

        /// <summary>
        /// PaymentCount starts at 0 and is set from outside; IsValid compares it with the asset's
        /// buyCount.
        /// </summary>
        public class Data
        {
            public Data(CashPurchaseEventData asset)
            {
                this.Asset = asset;
                PaymentCount = 0;
            }

            public CashPurchaseEventData Asset { get; private set; }

            public int PaymentCount { get; set; }

            public Term DisplayTerm
            {
                get { return Asset.ToTerm(5, -60); }
            }

            /// <summary>
            /// True only when time lies inside DisplayTerm and purchases are still below the limit:
            /// with buyCount 1, a count of 0 passes and a count of 1 fails.
            /// </summary>
            public bool IsValid(DateTime time)
            {
                return (DisplayTerm.Contains(time) && (PaymentCount < Asset.buyCount));
            }

            #region resource
            private WWWFile.DownloadPath ProductImageDownloadPath_ = null;
            #endregion  // resource

            #region resource
            private string ProductImageURL { get { return Asset.productImage; } }
            private string ProductImageFile { get { return AssetControl.MakeCashEventDataImageFilePath(this.Asset.code); } }
            /// <summary>
            /// Built on first access from the URL read at that moment, then reused on every later
            /// read.
            /// </summary>
            public WWWFile.DownloadPath ProductImageDownloadPath
            {
                get
                {
                    if (null == ProductImageDownloadPath_)
                    {
                        this.ProductImageDownloadPath_ = new WWWFile.DownloadPath(this.ProductImageURL, this.ProductImageFile, UriQuery.ExtractQueryText(this.ProductImageURL), false);
                    }
                    return this.ProductImageDownloadPath_;
                }
            }
            #endregion  // resource
        }

        public static void Open()
        {
            Close();

            IsOpened = true;

            // Map gets one entry per stored asset, under the same short key the storage uses.
            int count = Storage<short, CashPurchaseEventData>.Count;

            Map = new Dictionary<short, Data>(count);
            foreach (KeyValuePair<short, CashPurchaseEventData> kvp in Storage<short, CashPurchaseEventData>.KeyValues)
            {
                Data data = new Data(kvp.Value);
                Map.Add(kvp.Key, data);
                AssetControl.AddDownloadPath(data.ProductImageDownloadPath);
            }
            IsLoaded = true;
        }

        public static void Close()
        {
            if (IsOpened == true)
            {
                IsOpened = false;
                IsLoaded = false;

                Map = null;
            }
        }

        /// <summary>
        /// Negative codes return null without touching Map; codes with no entry also give null.
        /// </summary>
        public static Data GetData(short code)
        {
            if (0 > code) return null;

            Data data;
            if (true == Map.TryGetValue(code, out data))
            {
                return data;
            }
            return null;
        }

        /// <summary>
        /// Scans every entry and collects those whose diamondStoreCode matches. No match gives an
        /// empty array, while a negative code gives null.
        /// </summary>
        public static Data[] GetDataWithDiamondCode(short diamondCode)
        {
            if (0 > diamondCode) return null;

            List<CashPurchaseEventDataControl.Data> list = new List<CashPurchaseEventDataControl.Data>();
            foreach (CashPurchaseEventDataControl.Data data in Map.Values)
            {
                if (diamondCode == data.Asset.diamondStoreCode)
                {
                    list.Add(data);
                }
            }
            return list.ToArray();
        }
    }
}
