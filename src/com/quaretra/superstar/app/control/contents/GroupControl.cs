/*
 * Builds group entries from stored GroupData, links each group to its artists in ArtistControl,
 * and schedules emblem downloads and updates. Open rebuilds Map keyed by storage key and registers
 * each group's emblem download paths. It then places each group into OrderList at its Index and
 * starts an asynchronous emblem update that sets IsDone when it finishes; the update's cancel
 * signal fires once Close clears IsOpened. ArtistControl must be open before Open, because each
 * Data constructor enumerates ArtistControl.Map. The emblem textures are handled separately:
 * LoadTextures loads them from Resources and UnloadTextures releases them.
 */
namespace com.quaretra.superstar.app.control.contents
{
    using System;
    using System.Collections.Generic;
    using com.quaretra.superstar.app.util;
    using com.quaretra.superstar.app.view;
    using com.quaretra.superstar.client.model.asset;
    using com.quaretra.superstar.client.model.type;
    using com.quaretra.superstar.client.storage;
    using ClientLib.LogUtil;
    using UnityEngine;
    using Object = UnityEngine.Object;

    public static class GroupControl
    {
        private const string CLASSNAME = "GroupControl";

        public static bool    IsExistCard { get; set; }

        public static Texture2D EmptyEmblemTexture;
        public static Texture2D LockEmblemTexture;
        public static Texture2D DaysEmblemTexture;

        public static void LoadTextures()
        {
            EmptyEmblemTexture = Resources.Load<Texture2D>("Texture/Emblems/empty");
            LockEmblemTexture = Resources.Load<Texture2D>("Texture/Emblems/lock");
            DaysEmblemTexture = Resources.Load<Texture2D>("Texture/Emblems/days");
        }

        public static void UnloadTextures()
        {
            UnloadTexture.Unload(ref EmptyEmblemTexture);
            UnloadTexture.Unload(ref LockEmblemTexture);
            UnloadTexture.Unload(ref DaysEmblemTexture);
        }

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

        public static FastArray<Data> OrderList {
            get;
            private set;
        }

        public static bool IsDone
        {
            get;
            private set;
        }

        public static void Open()
        {
            Close();

            IsOpened = true;
            // IsDone stays false until the emblem update callback below reports completion.
            IsDone = false;
            int count = Storage<short, GroupData>.Count;
            Map = new Dictionary<short, Data>(count);
            foreach (KeyValuePair<short, GroupData> kv in Storage<short, GroupData>.KeyValues) {
                Data data = new Data(kv.Value);
                Map.Add(kv.Key, data);

                // The shown getter always builds the normal emblem path, so it is registered
                // without a check; the large path is null when its URL is empty, so that one is
                // checked.
                AssetControl.AddDownloadPath(data.EmblemImageDownloadPath);
                if (data.EmblemLargeImageDownloadPath != null) {
                    AssetControl.AddDownloadPath(data.EmblemLargeImageDownloadPath);
                }
            }

            // Every group's Index must lie in 0..count-1, and indices must be distinct, for each
            // slot of OrderList to hold a group.
            OrderList = new FastArray<Data>(count, count);
            foreach (Data data in Map.Values) {
                OrderList[data.Index] = data;
            }

            // Only groups that have an emblem index and a download path become EmblemInfo entries
            // for the update.
            List<EmblemInfo> emblems = new List<EmblemInfo>(Map.Count);
            foreach (Data data in Map.Values) {
                if (data.EmblemIndex != null) {
                    WWWFile.DownloadPath dp = data.EmblemImageDownloadPath;
                    if (dp != null) {
                        emblems.Add(new EmblemInfo(data.EmblemBuiltInResId, data.Code, data.EmblemIndex.Value, dp.Url));
                    }
                }
            }

            IsDone = false;
            // The signal reports cancelled once IsOpened is false, for example after Close. The
            // update compares against the version read from the group asset's version file, and
            // its completion callback sets IsDone.
            EmblemInfo.UpdateNewEmblems(new CancellableSignal(() => !IsOpened),
                                        WWWFile.ReadVersion(WWWFile.MakeVersionPath(AssetControl.PATH_FILE_ASSET_GROUP)), emblems, () => IsDone = true);
        }

        public static Data Find(short code)
        {
            Data data;
            if (IsOpened && Map.TryGetValue(code, out data)) {
                return data;
            }

            return null;
        }

        public static void Close()
        {
            if (IsOpened) {
                IsOpened = false;
                // IsDone is cleared together with the data, so callers cannot see a completed
                // state for a map that no longer exists.
                IsDone = false;
                Map = null;
                OrderList = null;
            }
        }

        public class Data
        {
            private GroupData Raw;

            public Data(GroupData raw)
            {
                Raw = raw;

                // Both arrays are sized by MemberCount, and each artist of this group is stored at
                // its own Index, so artist indices must stay below MemberCount. Summary keeps
                // distinct positions in first-seen order, e.g. positions A, B, A give Summary [A,
                // B] and SummaryCount 2.
                ArtistList = new FastArray<ArtistControl.Data>(MemberCount, MemberCount);
                Summary    = new FastValueArray<PositionType>(MemberCount);
                foreach (ArtistControl.Data artist in ArtistControl.Map.Values) {
                    if (Code == artist.GroupCode) {
                        ArtistList[artist.Index] = ArtistControl.Find(artist.Code);

                        if (artist.Position != null && !Summary.Contains(artist.Position.Value)) {
                            Summary.Add(artist.Position.Value);
                        }
                    }
                }
            }

            public short Code
            {
                get { return Raw.code; }
            }

            public Term DisplayTerm
            {
                get { return TypeUtility.ToTerm(Raw, 5, -5); }
            }

            public int Index
            {
                get { return Raw.index; }
            }

            public string Name
            {
                get { return LocaleControl.GetString(Raw.localeName); }
            }

            public short MemberCount
            {
                get { return Raw.memberCount; }
            }

            public WWWFile.DownloadPath EmblemImageDownloadPath
            {
                get
                {
                    // Built on first access and cached; the target file path is derived from the
                    // group code.
                    if (EmblemImageDownloadPath_ == null) {
                        string url    = Raw.emblemImage;
                        string toFile = AssetControl.MakeEmblemImageFilePath(Code);
                        EmblemImageDownloadPath_ = new WWWFile.DownloadPath(url, toFile, UriQuery.ExtractQueryText(url));
                    }
                    return EmblemImageDownloadPath_;
                }
            }

            private WWWFile.DownloadPath EmblemImageDownloadPath_;

            public WWWFile.DownloadPath EmblemLargeImageDownloadPath
            {
                get
                {
                    if (EmblemLargeImageDownloadPath_ == null) {
                        string url    = Raw.emblemImageLarge;
                        string toFile = AssetControl.MakeEmblemLargeImageFilePath(Code);
                        // A null or empty large URL leaves the cache null, so each call retries
                        // and returns null.
                        if (!string.IsNullOrEmpty(url)) {
                            EmblemLargeImageDownloadPath_ = new WWWFile.DownloadPath(url, toFile, UriQuery.ExtractQueryText(url));
                        }
                    }
                    return EmblemLargeImageDownloadPath_;
                }
            }

            private WWWFile.DownloadPath EmblemLargeImageDownloadPath_;

            public short? EmblemIndex
            {
                get { return Raw.emblemIndex; }
            }

            public string EmblemBuiltInResId
            {
                get { return Raw.emblemBuiltInResId; }
            }

            public FastArray<ArtistControl.Data> ArtistList
            {
                get;
                private set;
            }

            public FastValueArray<PositionType> Summary
            {
                get;
                private set;
            }

            public int SummaryCount
            {
                get { return Summary.Count; }
            }

            public bool IsGroup(short code)
            {
                return Code == code;
            }

            /// <summary>
            /// Returns -1 when ArtistControl.Find yields null. The code does not check that the
            /// artist belongs to this group.
            /// </summary>
            public int GetArtistIndex(short code)
            {
                ArtistControl.Data data = ArtistControl.Find(code);
                if (data != null) {
                    return data.Index;
                }
                return -1;
            }
        }
    }
}
