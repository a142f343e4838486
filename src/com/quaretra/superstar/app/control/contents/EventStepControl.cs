/*
 * Builds an in-memory lookup of event step entries from the stored EventStepData table and serves
 * them by code. Open discards any earlier map, wraps each stored row in a Data object and keys it
 * by its storage key. Find returns null before Open and after Close. Each Data gathers up to five
 * valid reward items and derives a header icon from them: a single item supplies the header
 * directly, while several items take the header from the row's own header type. GiftBoxCode and
 * ExtraResourceControl are both read while Data is constructed, so both must be ready before Open
 * runs.
 */
namespace com.quaretra.superstar.app.control.contents
{
    using System.Collections.Generic;
    using ClientLib.LogUtil;
    using com.quaretra.superstar.app.control.contents.model;
    using com.quaretra.superstar.client.model.asset;
    using com.quaretra.superstar.client.model.type;
    using com.quaretra.superstar.client.storage;

    public class EventStepControl
    {
        private const string CLASSNAME = "EventStepControl";

        public static bool IsOpened
        {
            get;
            private set;
        }

        public static Dictionary<short, Data> Map
        {
            get;
            private set;
        }

        public static short GiftBoxCode
        {
            get;
            set;
        }

        public static void Open()
        {
            // Clearing first means a repeated Open rebuilds from current storage instead of
            // keeping stale entries.
            Close();
            IsOpened = true;

            int capacity = Storage<short, EventStepData>.Count;
            // Sized to the storage row count so filling the map never triggers a resize.
            Map = new Dictionary<short, Data>(capacity);
            foreach (KeyValuePair<short, EventStepData> kv in Storage<short, EventStepData>.KeyValues)
            {
                Data data = new Data(kv.Value);
                Map.Add(kv.Key, data);
            }
        }

        public static Data Find(short code)
        {
            Data data;
            // The IsOpened check keeps Find from touching Map while it is null.
            if (IsOpened && Map.TryGetValue(code, out data)) {
                return data;
            }

            return null;
        }

        public static void Close()
        {
            if (IsOpened) {
                IsOpened = false;
                Map = null;
            }
        }

        public class Data
        {
            private EventStepData Raw;

            public Data(EventStepData raw)
            {
                Raw = raw;
                Item = new List<PackageItem>();
                AddItem(raw.iconType1, raw.icon1, raw.quantity1);
                AddItem(raw.iconType2, raw.icon2, raw.quantity2);
                AddItem(raw.iconType3, raw.icon3, raw.quantity3);
                AddItem(raw.iconType4, raw.icon4, raw.quantity4);
                AddItem(raw.iconType5, raw.icon5, raw.quantity5);
                HeaderQuantity = 0;
                // With two or more items, HeaderQuantity stays 0 and the header comes from the
                // row's header fields; if headerIconType is null, the header type, icon and
                // download path all keep their defaults.
                if (1 < Item.Count) {
                    if (raw.headerIconType.HasValue) {
                        HeaderIconType = (IconType) raw.headerIconType.Value;
                        switch (HeaderIconType)
                        {
                            // Only GIFT_BOX sets HeaderIcon, copying the static GiftBoxCode as it
                            // stands at construction; other types leave HeaderIcon at its default
                            // before the lookup below.
                            case IconType.GIFT_BOX:
                                HeaderIcon = GiftBoxCode;
                                break;
                            default:
                                break;
                        }

                        ExtraResourceControl.Data extraResource = ExtraResourceControl.Find(HeaderIcon);
                        // Only extra resources in the icon code range supply a header path;
                        // otherwise HeaderIconDownloadPath stays null.
                        if (extraResource != null && extraResource.IsIcon) {
                            HeaderIconDownloadPath = extraResource.DownloadPath;
                        }
                    }
                } else if (0 < Item.Count) {
                    PackageItem item = Item[0];
                    if (item != null) {
                        HeaderIconType   = (IconType) item.IconType.Value;
                        HeaderIcon       = item.Icon.Value;
                        HeaderQuantity   = item.Quantity.Value;
                        HeaderIconDownloadPath = item.IconDownloadPath;
                    }
                }
            }

            public short Code
            {
                get { return Raw.code;  }
            }

            public int Value
            {
                get { return Raw.value; }
            }

            public IconType HeaderIconType
            {
                get;
                private set;
            }

            public short HeaderIcon
            {
                get;
                private set;
            }

            public int HeaderQuantity
            {
                get;
                private set;
            }

            public WWWFile.DownloadPath HeaderIconDownloadPath
            {
                get;
                private set;
            }

            public string StepDescription
            {
                get {
                    // Returns null when the row carries no locale key for a step description.
                    if (Raw.localeStepDesc.HasValue) {
                        return LocaleControl.GetString(Raw.localeStepDesc.Value);
                    }
                    return null;
                }
            }

            public List<PackageItem> Item
            {
                get;
                private set;
            }

            /// <summary>
            /// Only items that PackageItem reports as valid are added, so empty slots are skipped
            /// and the list closes the gaps, e.g. only slots 1 and 3 filled gives an Item list with
            /// two entries.
            /// </summary>
            private void AddItem(short? iconType, short? icon, int? quantity)
            {
                PackageItem item = new PackageItem(iconType, icon, quantity);
                if (item.IsValid) {
                    Item.Add(item);
                }
            }
        }

    }
}
