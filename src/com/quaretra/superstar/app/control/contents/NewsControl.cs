/*
 * Loads the stored news records into a map of Data wrappers keyed by storage key, and builds the
 * list shown for the current language. Open rebuilds the map and registers each item's image
 * download path with AssetControl; Close clears the map, the display list and both flags.
 * UpdateDisplayList, which needs Open first, keeps only records whose target language matches
 * LocaleControl's. It orders them by their index field and swaps in LeagueWeeklyControl's tip
 * image for league-tip links.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.net.action;
using com.quaretra.superstar.client.net.action.response;
using com.quaretra.superstar.client.net;

using com.quaretra.superstar.app.api;

using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.api.impl;

using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.control.contents {
    //--------------------------------------------------
    /// <summary> ニュース情報管理 </summary>
    //--------------------------------------------------
    public static class NewsControl {
        private const string CLASSNAME = "NewsControl";

        public static bool IsOpened { get; private set; }

        /// <summary>
        /// Set only after every record is added. If a Data constructor throws partway through Open,
        /// IsOpened is already true while IsLoaded stays false.
        /// </summary>
        public static bool IsLoaded { get; private set; }
        //--------------------------------------------------
        /// <summary>
        /// ニュース情報ファイルを展開します
        /// </summary>
        //--------------------------------------------------
        public static void Open() {
            Close();
            IsOpened = true;

            int capa = Storage<System.Int16, NewsData>.Count;
            Map = new Dictionary<System.Int16, Data>(capa);

            foreach (var kvp in Storage<System.Int16, NewsData>.KeyValues) {
                var newsData = new Data(kvp.Value);
                Map.Add(kvp.Key, newsData);
                // Registers the path built from the record. UpdateDisplayList may later replace an
                // item's path, but the one registered here is not changed.
                AssetControl.AddDownloadPath(newsData.ImageDownloadPath);
            }
            IsLoaded = true;
        }
        //--------------------------------------------------
        /// <summary>
        /// ニュース情報ファイルの展開を終了します
        /// </summary>
        //--------------------------------------------------
        public static void Close() {
            if (IsOpened) {
                IsOpened = false;
                IsLoaded = false;
                Map = null;
                // DisplayList is cleared too, so it never outlives the map it was built from.
                DisplayList = null;
            }
        }

        //--------------------------------------------------
        // 表示中のニュースのリストです
        //--------------------------------------------------
        public static Dictionary<System.Int16, Data> Map { get; private set; }
        public static FastArray<Data> DisplayList { get; private set; }

        /// <summary>
        /// Same rule as the music lookup: negative codes give null, and Map must be open.
        /// </summary>
        public static Data GetData(System.Int16 code) {
            if (0 > code) {
                return null;
            }

            Data data;
            if (Map.TryGetValue(code, out data)) {
                return data;
            } else {
                return null;
            }
        }
        /// <summary>
        /// Does nothing unless open.
        /// </summary>
        public static void UpdateDisplayList() {
            if (IsOpened) {
                var now = TimeControl.CurrentTime;

                // 言語を絞り込んで仮リストを作る
                var ln_cnt = 0; 
                // This counts every record in the map, whatever its key.
                foreach (var item in Map.Values) {
                    if (item.Asset.targetLanguage == LocaleControl.LanguageCode) {
                        ++ln_cnt;
                    }
                }

                // Sized to the number of records in the current language, with each record stored
                // at its own Index, so one language's indexes must run 0..count-1. An index
                // outside that range throws; the exception is logged and that record is left out.
                var tmp = new Data[ln_cnt];
                foreach (var kvp in Map) {
                    try {
                        if (kvp.Value.Asset.targetLanguage == LocaleControl.LanguageCode) {
                            tmp[kvp.Value.Index] = kvp.Value;
                        }
                    } catch (Exception e) {
                        Debug.LogWarning("NEWS_UPDATE_DISPLAYLIST_EXCEPT:" + e);
                    }
                }
                int capa = tmp.Length;

                DisplayList = new FastArray<Data>(capa);
                // A slot no record filled is still null, so reading data.Asset throws. The
                // exception is logged with the slot number and the slot is skipped, which makes
                // DisplayList shorter than the array.
                for (int i = 0; i < capa; ++i) {
                    try {
                        var data = tmp[i];
                        // Items whose URI contains this link get LeagueWeeklyControl's shared tip
                        // image path instead of their own, each time the list is rebuilt.
                        if (data.Asset.uri.Contains("ss://leaguetip")) {
                            data.ImageDownloadPath = LeagueWeeklyControl.TipImageDownloadPath;
                        }
                        DisplayList.Add(data);
                    } catch (Exception e) {
                        Debug.LogWarning("NEWS_UPDATE_DISPLAYLIST_EXCEPT#2:" + e);
                        Debug.LogWarning("IDX:" + i);
                    }
                }
            }
        }

        public class Data {
            public Data(NewsData asset) {
                Asset = asset;
                // Parsed once with System.Uri, which throws on a null or malformed string, so one
                // bad record stops Open.
                Uri = new Uri(UriString);
            }
            public NewsData Asset { get; private set; }
            public System.Int16 Index {
                get {
                    return Asset.index;
                }
            }
            public Term DisplayTerm {
                get {
                    // Recomputed from the record on every read rather than cached.
                    return TypeUtility.ToTerm(Asset, 5, -5);
                }
            }

            private string ImageUrl {
                get {
                    return Asset.image;
                }
            }
            /// <summary>
            /// Depends on both index and target language, so the same index in two languages maps
            /// to different files.
            /// </summary>
            private string ImageFile {
                get {
                    return AssetControl.MakeNewsImageFilePath(Index, Asset.targetLanguage.ToString());
                }
            }
            private WWWFile.DownloadPath ImageDownloadPath_;
            public WWWFile.DownloadPath ImageDownloadPath {
                get {
                    if (ImageDownloadPath_ == null) {
                        ImageDownloadPath_ = new WWWFile.DownloadPath(ImageUrl, ImageFile, UriQuery.ExtractQueryText(ImageUrl));
                    }
                    return ImageDownloadPath_;
                }
                // Lets UpdateDisplayList replace the path; once set, the default path is no longer
                // built from the record.
                set {
                    ImageDownloadPath_ = value;
                }
            }
            public Uri Uri { get; private set; }
            public string UriString {
                get {
                    return Asset.uri;
                }
            }
            /// <summary>
            /// True when the caller-supplied time falls inside DisplayTerm; UpdateDisplayList does
            /// not filter by it.
            /// </summary>
            public bool IsDisplayed(DateTime now) {
                return DisplayTerm.Contains(now);
            }
        }
    }
}
