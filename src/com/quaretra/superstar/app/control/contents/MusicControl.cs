/*
 * Builds an in-memory catalogue of songs from the stored music records, wrapping each record in a
 * Data object keyed by its storage key. Open throws away any earlier state, creates one Data per
 * stored record and registers each song's album-image and preview-sound download paths with
 * AssetControl; Close drops the map. GetData and UpdateEnabledOrderList read Map, so Open must
 * have run first. ExtractFromDisplayList reads EnabledOrderList, so UpdateEnabledOrderList must
 * run before it. Each Data derives its local file paths, version strings and download paths for
 * image, sound, preview and the three difficulty sequences on first use and caches them, and
 * reports whether each resource is built in or already present.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.net.action;
using com.quaretra.superstar.client.net;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client;

namespace com.quaretra.superstar.app.control.contents {
    //--------------------------------------------------
    /// <summary> 楽曲情報管理 </summary>
    //--------------------------------------------------
    public static class MusicControl {
        private const string CLASSNAME = "MusicControl";
        public static int LockTerm = 86400000;

        /// <summary>
        /// Set by Open and cleared by Close; Close checks it to decide whether there is anything to
        /// drop.
        /// </summary>
        public static bool IsOpened { get; private set; }
        //--------------------------------------------------
        /// <summary>
        /// 管理ファイルを展開します
        /// </summary>
        //--------------------------------------------------
        public static void Open() {
            // Calling Close first lets Open be called again: the old map is discarded and rebuilt,
            // instead of Map.Add failing on keys that are already present.
            Close();
            IsOpened = true;

            // Presizes the dictionary to the number of stored records, so adding them does not
            // have to grow it.
            int capa = Storage<System.Int16, MusicData>.Count;
            Map = new Dictionary<System.Int16, Data>(capa);

            foreach (var kvp in Storage<System.Int16, MusicData>.KeyValues) {
                // The Data constructor resolves the group, colours, built-in flags and star tables
                // right away, so all of that work happens here at open time.
                var data = new Data(kvp.Value);
                Map.Add(kvp.Key, data);

                // Reading these two properties creates and caches their download paths. The same
                // instances are handed to AssetControl and are returned on every later read.
                AssetControl.AddDownloadPath(data.AlbumImageDownloadPath);
                AssetControl.AddDownloadPath(data.SoundPreviewDownloadPath);
            }
        }
        //--------------------------------------------------
        /// <summary>
        /// 管理ファイルの展開を終了します
        /// </summary>
        //--------------------------------------------------
        public static void Close() {
            // Has no effect when not open, so calling it twice or before Open changes nothing.
            if (IsOpened) {
                IsOpened = false;
                // EnabledOrderList is left untouched here, so it can still hold Data objects from
                // the map that was just dropped.
                Map = null;
            }
        }

        /// <summary>
        /// Keyed by the storage key of each record; null before Open and after Close.
        /// </summary>
        public static Dictionary<System.Int16, Data> Map { get; private set; }
        public static Data GetData(System.Int16 code) {
            // A negative code returns null without a lookup. For example, GetData(-1) is null, and
            // GetData(5) is the song stored under key 5, or null if there is none. Map must be
            // non-null, so Open must have run.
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
        /// Rebuilds EnabledOrderList with each song placed at its Index, the record's stage value,
        /// so the order follows stage and not dictionary order. Each Index must lie in
        /// 0..Map.Count-1 or the array store throws. For example, songs with stages 2, 0, 1 end up
        /// in slots 0, 1, 2 as stage 0, 1, 2.
        /// </summary>
        public static void UpdateEnabledOrderList() {
            var now = TimeControl.CurrentTime;

            var tmp = new Data[Map.Count];
            foreach (var kvp in Map) {
                tmp[kvp.Value.Index] = kvp.Value;
            }

            EnabledOrderList = new FastArray<Data>(tmp.Length);
            // Every slot is copied, so a slot that no song filled, such as when two songs share a
            // stage, goes into the list as null.
            for (int i = 0; i < tmp.Length; ++i) {
                var data = tmp[i];
                EnabledOrderList.Add(data);
            }
        }
        public static FastArray<Data> EnabledOrderList { get; private set; }

        /// <summary>
        /// Appends each song the callback accepts to the caller's collection, in EnabledOrderList
        /// order. The collection is not cleared first, so repeated calls accumulate.
        /// EnabledOrderList must already be built.
        /// </summary>
        public static void ExtractFromDisplayList(FastArray<Data> collection, IsExtractCallback callback) {
            for (int i = 0; i < EnabledOrderList.Count; ++i) {
                var md = EnabledOrderList[i];
                if (callback(md)) {
                    collection.Add(md);
                }
            }
        }

        /// <summary>
        /// Wraps one MusicData record. Most properties forward its fields, while derived values are
        /// either fixed at construction or built on first read and cached in the underscore fields.
        /// </summary>
        public class Data {
            public Data(MusicData asset) {
                Asset = asset;
                // Group is resolved once, at construction, from the record's group code.
                Group = GroupControl.Find(GroupCode);
                // Fixed to the stage value at construction; UpdateEnabledOrderList uses it as the
                // song's slot in the ordered array.
                Index = Stage;

                // Both colours are converted once here, so views can read Color32 values directly.
                AlbumColorBg = Asset.albumBgColor.ToColor32();
                AlbumColorFont = Asset.albumFontColor.ToColor32();

                // Each flag is read from a download-path property, so these five calls also create
                // and cache the image, sound and three sequence download paths during
                // construction.
                IsBuiltIn_Image = WWWFile_DownloadPathExternalInterface.IsBuiltIn(ImageDownloadPath);
                IsBuiltIn_Sound = WWWFile_DownloadPathExternalInterface.IsBuiltIn(SoundDownloadPath);
                IsBuiltIn_SeqEasy = WWWFile_DownloadPathExternalInterface.IsBuiltIn(SeqDownloadPathEasy);
                IsBuiltIn_SeqNormal = WWWFile_DownloadPathExternalInterface.IsBuiltIn(SeqDownloadPathNormal);
                IsBuiltIn_SeqHard = WWWFile_DownloadPathExternalInterface.IsBuiltIn(SeqDownloadPathHard);

                // Three rows per difficulty. The achieve type differs per difficulty, but the miss
                // limit for one, two and three stars is shared by all difficulties and truncated
                // to int. For example, a oneStarMaxMiss of 10.7 becomes 10.
                StarDatas = new Dictionary<Difficult, StarAcquireData[]>();
                StarDatas.Add(Difficult.EASY, new StarAcquireData[] {
                    new StarAcquireData(Asset.easyStarAchieveType1, (int)Asset.oneStarMaxMiss),
                    new StarAcquireData(Asset.easyStarAchieveType2, (int)Asset.twoStarMaxMiss),
                    new StarAcquireData(Asset.easyStarAchieveType3, (int)Asset.threeStarMaxMiss),
                });
                StarDatas.Add(Difficult.NORMAL, new StarAcquireData[] {
                    new StarAcquireData(Asset.normalStarAchieveType1, (int)Asset.oneStarMaxMiss),
                    new StarAcquireData(Asset.normalStarAchieveType2, (int)Asset.twoStarMaxMiss),
                    new StarAcquireData(Asset.normalStarAchieveType3, (int)Asset.threeStarMaxMiss),
                });
                StarDatas.Add(Difficult.HARD, new StarAcquireData[] {
                    new StarAcquireData(Asset.hardStarAchieveType1, (int)Asset.oneStarMaxMiss),
                    new StarAcquireData(Asset.hardStarAchieveType2, (int)Asset.twoStarMaxMiss),
                    new StarAcquireData(Asset.hardStarAchieveType3, (int)Asset.threeStarMaxMiss),
                });
            }
            public MusicData Asset { get; private set; }
            public GroupControl.Data Group { get; private set; }
            public System.Int16 Code {
                get {
                    return Asset.code;
                }
            }
            public System.Int16 GroupCode {
                get {
                    return Asset.group;
                }
            }
            public System.Int16 Stage {
                get {
                    return Asset.stage;
                }
            }
            public int Index { get; private set; }
            public Dictionary<Difficult, StarAcquireData[]> StarDatas { get; private set; }

            public MusicType MusicType {
                get {
                    return Asset.type;
                }
            }
            public bool IsLocked {
                get {
                    return Asset.isLocked;
                }
            }
            public System.Int16 LinkCode {
                get {
                    return Asset.link;
                }
            }
            /// <summary>
            /// Looked up through the outer GetData on every read. It returns null for a negative or
            /// unknown link code and needs Map to be open.
            /// </summary>
            public Data Link {
                get {
                    return GetData(Asset.link);
                }
            }
            /// <summary>
            /// Resolved through LocaleControl on every read, so it follows the current language.
            /// </summary>
            public string MusicName {
                get {
                    return LocaleControl.GetString(Asset.localeName);
                }
            }
            public string DisplayGroupName {
                get {
                    return LocaleControl.GetString(Asset.localeDisplayGroupName);
                }
            }
            public Color32 AlbumColorBg { get; private set; }
            public Color32 AlbumColorFont { get; private set; }

            /// <summary>
            /// Raw float limits; StarDatas holds their int-truncated copies.
            /// </summary>
            public float OneStarMaxMiss {
                get {
                    return Asset.oneStarMaxMiss;
                }
            }
            public float TwoStarMaxMiss {
                get {
                    return Asset.twoStarMaxMiss;
                }
            }
            public float ThreeStarMaxMiss {
                get {
                    return Asset.threeStarMaxMiss;
                }
            }

            private string AlbumImageUrl {
                get {
                    return Asset.album;
                }
            }
            /// <summary>
            /// The underscore fields cache derived values; null means not computed yet, so the
            /// getter computes it on first read. The version string is the query text of the URL.
            /// </summary>
            private string AlbumImageVer_;
            private string AlbumImageVer {
                get {
                    if (AlbumImageVer_ == null) {
                        AlbumImageVer_ = UriQuery.ExtractQueryText(AlbumImageUrl);
                    }
                    return AlbumImageVer_;
                }
            }
            private string AlbumImageFile_;
            private string AlbumImageFile {
                get {
                    if (AlbumImageFile_ == null) {
                        // The local file path is derived from the song code and not from the URL,
                        // so it does not change when the URL's query or address changes.
                        AlbumImageFile_ = AssetControl.MakeAlbumImageFilePath(Code);
                    }
                    return AlbumImageFile_;
                }
            }
            /// <summary>
            /// Combines remote URL, local file and version. It is built once and the same instance
            /// is returned afterwards, which is the object Open registers with AssetControl.
            /// </summary>
            private WWWFile.DownloadPath AlbumImageDownloadPath_;
            public  WWWFile.DownloadPath AlbumImageDownloadPath {
                get {
                    if (AlbumImageDownloadPath_ == null) {
                        AlbumImageDownloadPath_ = new WWWFile.DownloadPath(AlbumImageUrl, AlbumImageFile, AlbumImageVer);
                    }
                    return AlbumImageDownloadPath_;
                }
            }

            private string ImageUrl {
                get {
                    return Asset.image;
                }
            }
            private string ImageVer_;
            private string ImageVer {
                get {
                    if (ImageVer_ == null) {
                        ImageVer_ = UriQuery.ExtractQueryText(ImageUrl);
                    }
                    return ImageVer_;
                }
            }
            private string ImageFile_;
            private string ImageFile {
                get {
                    if (ImageFile_ == null) {
                        ImageFile_ = AssetControl.MakeMusicImageFilePath(Code);
                    }
                    return ImageFile_;
                }
            }
            private WWWFile.DownloadPath ImageDownloadPath_;
            public WWWFile.DownloadPath ImageDownloadPath {
                get {
                    if (ImageDownloadPath_ == null) {
                        ImageDownloadPath_ = new WWWFile.DownloadPath(ImageUrl, ImageFile, ImageVer);
                    }
                    return ImageDownloadPath_;
                }
            }

            private string SeqUrlEasy {
                get {
                    return Asset.seqEasy;
                }
            }
            private string SeqUrlNormal {
                get {
                    return Asset.seqNormal;
                }
            }
            private string SeqUrlHard {
                get {
                    return Asset.seqHard;
                }
            }
            /// <summary>
            /// Selects the URL for a difficulty; any Difficult value other than the three cases
            /// gives null.
            /// </summary>
            private string SeqUrl(Difficult difficult) {
                switch (difficult) {
                    case Difficult.EASY:   return SeqUrlEasy;
                    case Difficult.NORMAL: return SeqUrlNormal;
                    case Difficult.HARD:   return SeqUrlHard;
                    default:               return null;
                }
            }
            private string SeqVerEasy_;
            private string SeqVerEasy {
                get {
                    if (SeqVerEasy_ == null) {
                        SeqVerEasy_ = UriQuery.ExtractQueryText(SeqUrlEasy);
                    }
                    return SeqVerEasy_;
                }
            }
            private string SeqVerNormal_;
            private string SeqVerNormal {
                get {
                    if (SeqVerNormal_ == null) {
                        SeqVerNormal_ = UriQuery.ExtractQueryText(SeqUrlNormal);
                    }
                    return SeqVerNormal_;
                }
            }
            private string SeqVerHard_;
            private string SeqVerHard {
                get {
                    if (SeqVerHard_ == null) {
                        SeqVerHard_ = UriQuery.ExtractQueryText(SeqUrlHard);
                    }
                    return SeqVerHard_;
                }
            }
            private string SeqFileEasy_;
            private string SeqFileEasy {
                get {
                    if (SeqFileEasy_ == null) {
                        SeqFileEasy_ = AssetControl.MakeSeqEasyFilePath(Code);
                    }
                    return SeqFileEasy_;
                }
            }
            private string SeqFileNormal_;
            private string SeqFileNormal {
                get {
                    if (SeqFileNormal_ == null) {
                        SeqFileNormal_ = AssetControl.MakeSeqNormalFilePath(Code);
                    }
                    return SeqFileNormal_;
                }
            }
            private string SeqFileHard_;
            private string SeqFileHard {
                get {
                    if (SeqFileHard_ == null) {
                        SeqFileHard_ = AssetControl.MakeSeqHardFilePath(Code);
                    }
                    return SeqFileHard_;
                }
            }
            /// <summary>
            /// Same selection for local sequence files; unknown difficulties give null.
            /// </summary>
            private string SeqFile(Difficult difficult) {
                switch (difficult) {
                    case Difficult.EASY:   return SeqFileEasy;
                    case Difficult.NORMAL: return SeqFileNormal;
                    case Difficult.HARD:   return SeqFileHard;
                    default:               return null;
                }
            }
            private WWWFile.DownloadPath SeqDownloadPathEasy_;
            public WWWFile.DownloadPath SeqDownloadPathEasy {
                get {
                    if (SeqDownloadPathEasy_ == null) {
                        SeqDownloadPathEasy_ = new WWWFile.DownloadPath(SeqUrlEasy, SeqFileEasy, SeqVerEasy);
                    }
                    return SeqDownloadPathEasy_;
                }
            }
            private WWWFile.DownloadPath SeqDownloadPathNormal_;
            public WWWFile.DownloadPath SeqDownloadPathNormal {
                get {
                    if (SeqDownloadPathNormal_ == null) {
                        SeqDownloadPathNormal_ = new WWWFile.DownloadPath(SeqUrlNormal, SeqFileNormal, SeqVerNormal);
                    }
                    return SeqDownloadPathNormal_;
                }
            }
            private WWWFile.DownloadPath SeqDownloadPathHard_;
            public WWWFile.DownloadPath SeqDownloadPathHard {
                get {
                    if (SeqDownloadPathHard_ == null) {
                        SeqDownloadPathHard_ = new WWWFile.DownloadPath(SeqUrlHard, SeqFileHard, SeqVerHard);
                    }
                    return SeqDownloadPathHard_;
                }
            }
            /// <summary>
            /// Callers get null for a difficulty outside EASY, NORMAL and HARD.
            /// </summary>
            public  WWWFile.DownloadPath SeqDownloadPath(Difficult difficult) {
                switch (difficult) {
                    case Difficult.EASY:   return SeqDownloadPathEasy;
                    case Difficult.NORMAL: return SeqDownloadPathNormal;
                    case Difficult.HARD:   return SeqDownloadPathHard;
                    default:               return null;
                }
            }

            private string SoundUrl {
                get {
                    return Asset.sound;
                }
            }
            private string SoundVer_;
            private string SoundVer {
                get {
                    if (SoundVer_ == null) {
                        SoundVer_ = UriQuery.ExtractQueryText(SoundUrl);
                    }
                    return SoundVer_;
                }
            }
            private string SoundFile_;
            private string SoundFile {
                get {
                    if (SoundFile_ == null) {
                        SoundFile_ = AssetControl.MakeSoundFilePath(Code);
                    }
                    return SoundFile_;
                }
            }
            private WWWFile.DownloadPath SoundDownloadPath_;
            public WWWFile.DownloadPath SoundDownloadPath {
                get {
                    if (SoundDownloadPath_ == null) {
                        SoundDownloadPath_ = new WWWFile.DownloadPath(SoundUrl, SoundFile, SoundVer);
                    }
                    return SoundDownloadPath_;
                }
            }

            private string SoundPreviewUrl {
                get {
                    return Asset.previewSound;
                }
            }
            private string SoundPreviewVer_;
            private string SoundPreviewVer {
                get {
                    if (SoundPreviewVer_ == null) {
                        SoundPreviewVer_ = UriQuery.ExtractQueryText(SoundPreviewUrl);
                    }
                    return SoundPreviewVer_;
                }
            }
            private string SoundPreviewFile_;
            private string SoundPreviewFile {
                get {
                    if (SoundPreviewFile_ == null) {
                        SoundPreviewFile_ = AssetControl.MakeSoundPreviewFilePath(Code);
                    }
                    return SoundPreviewFile_;
                }
            }
            private WWWFile.DownloadPath SoundPreviewDownloadPath_;
            public WWWFile.DownloadPath SoundPreviewDownloadPath {
                get {
                    if (SoundPreviewDownloadPath_ == null) {
                        SoundPreviewDownloadPath_ = new WWWFile.DownloadPath(SoundPreviewUrl, SoundPreviewFile, SoundPreviewVer);
                    }
                    return SoundPreviewDownloadPath_;
                }
            }

        #region - INSTALLED -
            /// <summary>
            /// Checks the image, then the sound, then only the sequence of the requested
            /// difficulty. It logs a warning naming the first missing resource and its download
            /// path, then stops. A difficulty outside the three cases skips the sequence check, so
            /// it returns true once image and sound are present.
            /// </summary>
            public bool IsInstalled(Difficult difficult) {
                if (!IsInstalled_Image) {
                    Debug.LogWarning("RESOURCE_NOT_FOUND:IMAGE:" + Code + ", NEED:" + ImageDownloadPath);
                    return false;
                }
                if (!IsInstalled_Sound) {
                    Debug.LogWarning("RESOURCE_NOT_FOUND:SOUND:" + Code + ", NEED:" + SoundDownloadPath);
                    return false;
                }
                switch (difficult) {
                    case Difficult.EASY: {
                        if (!IsInstalled_SeqEasy) {
                            Debug.LogWarning("RESOURCE_NOT_FOUND:EASY:" + Code + ", NEED:" + SeqDownloadPathEasy);
                            return false;
                        }
                    }
                    break;
                    case Difficult.NORMAL: {
                        if (!IsInstalled_SeqNormal) {
                            Debug.LogWarning("RESOURCE_NOT_FOUND:NORMAL:" + Code + ", NEED:" + SeqDownloadPathNormal);
                            return false;
                        }
                    }
                    break;
                    case Difficult.HARD: {
                        if (!IsInstalled_SeqHard) {
                            Debug.LogWarning("RESOURCE_NOT_FOUND:HARD:" + Code + ", NEED:" + SeqDownloadPathHard);
                            return false;
                        }
                    }
                    break;
                }
                return true;
            }
            /// <summary>
            /// Stricter than IsInstalled: image, sound and all three sequences must be present, and
            /// nothing is logged.
            /// </summary>
            public bool IsInstalledAll {
                get {
                    if (!IsInstalled_Image) {
                        return false;
                    }
                    if (!IsInstalled_Sound) {
                        return false;
                    }
                    if (!IsInstalled_SeqEasy) {
                        return false;
                    }
                    if (!IsInstalled_SeqNormal) {
                        return false;
                    }
                    if (!IsInstalled_SeqHard) {
                        return false;
                    }
                    return true;
                }
            }
            /// <summary>
            /// A resource counts as installed when it is built in or WWWFile reports its download
            /// path as existing. The built-in flag is tested first, so the file check is skipped
            /// for built-in resources.
            /// </summary>
            public bool IsInstalled_Image {
                get {
                    return IsBuiltIn_Image || WWWFile.DownloadPathExists(ImageDownloadPath);
                }
            }
            public bool IsInstalled_SeqEasy {
                get {
                    return IsBuiltIn_SeqEasy || WWWFile.DownloadPathExists(SeqDownloadPathEasy);
                }
            }
            public bool IsInstalled_SeqNormal {
                get {
                    return IsBuiltIn_SeqNormal || WWWFile.DownloadPathExists(SeqDownloadPathNormal);
                }
            }
            public bool IsInstalled_SeqHard {
                get {
                    return IsBuiltIn_SeqHard || WWWFile.DownloadPathExists(SeqDownloadPathHard);
                }
            }
            public bool IsInstalled_Sound {
                get {
                    return IsBuiltIn_Sound || WWWFile.DownloadPathExists(SoundDownloadPath);
                }
            }
            /// <summary>
            /// Fixed at construction; there is no built-in flag or installed check for the album
            /// image or the preview sound.
            /// </summary>
            public bool IsBuiltIn_Image { get; private set; }
            public bool IsBuiltIn_SeqEasy { get; private set; }
            public bool IsBuiltIn_SeqNormal { get; private set; }
            public bool IsBuiltIn_SeqHard { get; private set; }
            /// <summary>
            /// Unknown difficulties give false.
            /// </summary>
            public bool IsBuiltIn_Seq(Difficult difficult) {
                switch (difficult) {
                    case Difficult.EASY:   return IsBuiltIn_SeqEasy;
                    case Difficult.NORMAL: return IsBuiltIn_SeqNormal;
                    case Difficult.HARD:   return IsBuiltIn_SeqHard;
                    default:               return false;
                }
            }
            public bool IsBuiltIn_Sound { get; private set; }
        #endregion

            public bool IsFixedTerm {
                get {
                    return OneDayLockTerm.IsValid;
                }
            }
            private Term OneDayLockTerm_;
            public Term OneDayLockTerm {
                get {
                    return OneDayLockTerm_;
                }
            }
            /// <summary>
            /// Asks the Term whether the caller-supplied time falls inside it.
            /// </summary>
            public bool IsOneDayLocked(DateTime now) {
                return OneDayLockTerm.Contains(now);
            }

            public string Composer {
                get {
                    return Asset.composer;
                }
            }
            /// <summary>
            /// Split on first read and cached. A null or empty composer becomes one empty name, and
            /// text without commas becomes one entry. Otherwise it is split on commas with no
            /// trimming, so "A,B" gives "A" and "B", while "A, B" gives "A" and " B".
            /// </summary>
            private string[] Composers_;
            public string[] Composers {
                get {
                    if (Composers_ == null) {
                        if (string.IsNullOrEmpty(Asset.composer)) {
                            Composers_ = new string[] { string.Empty };
                        } else if (Asset.composer.IndexOf(',') == -1) {
                            Composers_ = new string[] { Asset.composer };
                        } else {
                            Composers_ = Asset.composer.Split(new char[] { ',' });
                        }
                    }
                    return Composers_;
                }
            }
            /// <summary>
            /// An empty composer still yields one entry, so a song with no composer counts as solo
            /// and not as a collaboration.
            /// </summary>
            public bool IsCollaborationComposed {
                get {
                    return 1 < Composers.Length;
                }
            }
            public bool IsSoloComposed {
                get {
                    return 1 == Composers.Length;
                }
            }
            /// <summary>
            /// Exact, case-sensitive comparison with each split name. Empty names are skipped, so
            /// an empty or null composerName returns false.
            /// </summary>
            public bool IsContainsComposer(string composerName) {
                for (int i = 0; i < Composers.Length; ++i) {
                    var name = Composers[i];
                    if (!string.IsNullOrEmpty(name) && (composerName == name)) {
                        return true;
                    }
                }
                return false;
            }
            public bool IsHidden {
                get {
                    return Asset.isHidden;
                }
            }

            /// <summary>
            /// Returns the three star rows for EASY, NORMAL or HARD, or null for any other
            /// difficulty.
            /// </summary>
            public StarAcquireData[] GetStarDatas(Difficult difficult) {
                StarAcquireData[] starDatas;
                if (StarDatas.TryGetValue(difficult, out starDatas)) {
                    return starDatas;
                } else {
                    return null;
                }
            }
            //--------------------------------------------------
            // 星獲得条件
            //--------------------------------------------------
            public struct StarAcquireData {
                public StarAcquireData(StarAchieveType cond, int val) {
                    Condition = cond;
                    Value = val;
                }
                /// <summary>
                /// Condition is the per-difficulty achieve type; Value is the truncated miss limit
                /// for that star.
                /// </summary>
                public StarAchieveType Condition;
                public  int Value;
            }
        }

        /// <summary>
        /// Predicate for ExtractFromDisplayList; return true to keep the song.
        /// </summary>
        public delegate bool IsExtractCallback(Data md);
    }
}
