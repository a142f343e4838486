/*
 * Wraps each stored ExtraResourceData row in a Data object keyed by code, and works out each row's
 * local file target from its code. Open rebuilds the map and registers the download path of every
 * row that has a local file with AssetControl; Find returns null while closed. Constructing Data
 * for codes 1 to 4 has a side effect: it points entries of the shared OutGameMovie instance at the
 * installed file URI for that row, so every Open replaces those movie entries again. Codes 201 to
 * 999 are icons with generated image paths, and codes with no mapping get no file and no download
 * path.
 */
namespace com.quaretra.superstar.app.control.contents
{
    using System.Collections.Generic;
    using ClientLib.LogUtil;
    using com.quaretra.superstar.app.view;
    using com.quaretra.superstar.client.model.asset;
    using com.quaretra.superstar.client.storage;

    public static class ExtraResourceControl
    {
        private const string CLASSNAME = "ExtraResourceControl";

        // The tutorial (auto-sync) play's background row.
        public enum RESOURCE_ID { TutoBG = com.quaretra.superstar.client.model.type.ExtraResourceCodes.AUTO_SYNC }

        public static bool IsOpened
        {
            get;
            private set;
        }

        public static void Open()
        {
            Close();
            IsOpened = true;

            int capacity = Storage<short, ExtraResourceData>.Count;
            Map = new Dictionary<short, Data>(capacity);
            foreach (KeyValuePair<short, ExtraResourceData> kv in Storage<short, ExtraResourceData>.KeyValues) {
                Data data = new Data(kv.Value);
                Map.Add(kv.Key, data);
                // Rows without a local file have a null DownloadPath, so only valid rows are
                // registered for download.
                if (data.IsValid) {
                    AssetControl.AddDownloadPath(data.DownloadPath);
                }
            }

        }

        public static Data Find(short code)
        {
            Data data;
            // The IsOpened check keeps Find from reading Map while it is null.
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

        public static Dictionary<short, Data> Map
        {
            get;
            private set;
        }

        public class Data
        {
            public Data(ExtraResourceData asset)
            {
                Asset = asset;

                // File must be assigned before anything reads DownloadPath, because IsValid, and
                // therefore DownloadPath, depends on it.
                File = GetFile();
                switch (Code) {
                    case 1:
                    case 2:
                    case 3:
                    case 4: {
                        WWWFile.DownloadPath dp = DownloadPath;
                        OutGameMovie movie = OutGameMovie.Instance;
                        switch (Code) {
                            case 1: {
                                // Code 1 fills two movie slots, 0 and 1, from the same installed
                                // file, paired with VIDEO_EMPTY and VIDEO_MAIN; code 4 likewise
                                // fills slots 4 and 5, and codes 2 and 3 fill one slot each.
                                movie.Replace(0, WWWFile.DownloadPath.GetFileInstalledUri(dp), AssetControl.VIDEO_EMPTY);
                                movie.Replace(1, WWWFile.DownloadPath.GetFileInstalledUri(dp), AssetControl.VIDEO_MAIN);
                            }
                            break;
                            case 2: {
                                movie.Replace(2, WWWFile.DownloadPath.GetFileInstalledUri(dp), AssetControl.VIDEO_EASY);
                            }
                            break;
                            case 3: {
                                movie.Replace(3, WWWFile.DownloadPath.GetFileInstalledUri(dp), AssetControl.VIDEO_NORMAL);
                            }
                            break;
                            case 4: {
                                movie.Replace(4, WWWFile.DownloadPath.GetFileInstalledUri(dp), AssetControl.VIDEO_HARD);
                                movie.Replace(5, WWWFile.DownloadPath.GetFileInstalledUri(dp), AssetControl.VIDEO_GEM);
                            }
                            break;
                        }
                    }
                    break;
                    default:
                        break;
                }
            }

            public ExtraResourceData Asset
            {
                get; private set;
            }

            public short Code
            {
                get { return Asset.code; }
            }

            private string Url
            {
                get { return Asset.url; }
            }

            private string File
            {
                get;
                set;
            }

            public WWWFile.DownloadPath DownloadPath
            {
                get
                {
                    if (IsValid) {
                        // Built on first access and cached, so later reads return the same
                        // DownloadPath instance.
                        if (DownloadPath_ == null) {
                            // The query text extracted from the URL is passed along with the URL
                            // and the target file.
                            DownloadPath_ = new WWWFile.DownloadPath(Url, File, UriQuery.ExtractQueryText(Url));
                        }
                        return DownloadPath_;
                    }
                    return null;
                }
            }

            private WWWFile.DownloadPath DownloadPath_;

            public bool IsValid
            {
                get { return null != File; }
            }

            public bool IsIcon
            {
                // Icon codes run from 201 to 999 inclusive, e.g. 201 and 999 are icons while 200
                // and 1000 are not.
                get { return 201 <= Code && Code < 1000; }
            }

            private string GetFile()
            {
                // Fixed codes map to named asset paths, and any other code gets a path only if it
                // is in the icon range; e.g. code 150 yields null, so IsValid is false and no
                // download is registered.
                switch (Code) {
                    case 1:   return AssetControl.VIDEO_MAIN;
                    case 2:   return AssetControl.VIDEO_EASY;
                    case 3:   return AssetControl.VIDEO_NORMAL;
                    case 4:   return AssetControl.VIDEO_HARD;
                    case 101: return AssetControl.PATH_FILE_EMBLEM_LOADING;
                    case 1002: return AssetControl.PATH_FOLDER_STORE_UNLOCK;
                    case 1004: return AssetControl.PATH_FOLDER_AUTO_SYNC;
                    default:
                        if (IsIcon) {
                            return AssetControl.MakeIconImageFilePath(Code);
                        }
                        break;
                }
                return null;
            }
        }
    }
}
