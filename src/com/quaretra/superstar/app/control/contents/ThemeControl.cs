/*
 * Builds a code-keyed view of the theme assets and, while doing so, queues each theme's small and
 * large name images for download. Find returns null until Open has run, and again after Close.
 * Each Data creates its download descriptors on first read and caches them, pairing the asset URL
 * with a local file path derived from the theme code.
 */
using System.Collections.Generic;

using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.util;

namespace com.quaretra.superstar.app.control.contents {
	public partial class ThemeControl {
		private const string CLASSNAME = "ThemeControl";

		public static Dictionary<short, Data> Map { get; private set; }
		public static bool IsOpened { get; private set; }

		public static void Open() {
			Close();
			
			IsOpened = true;

			var count = Storage<short, ThemeData>.Count;
			Map = new Dictionary<short, Data>(count);
			foreach(var keyValue in Storage<short, ThemeData>.KeyValues) {
				var data = new Data(keyValue.Value);
				Map.Add(keyValue.Key, data);
				// Reading these properties here also creates the cached descriptors, so later
				// reads return the same instances.
				AssetControl.AddDownloadPath(data.SmallNameImageDownloadPath);
				AssetControl.AddDownloadPath(data.LargeNameImageDownloadPath);
			}
		}

		public static Data Find(short code) {
			Data data;
			return (IsOpened && Map.TryGetValue(code, out data) ? data : null);
		}

		public static void Close() {
			if (IsOpened) {
				IsOpened = false;
				Map = null;
			}
		}

		public class Data {
			ThemeData Asset;

			public Data(ThemeData asset) {
				Asset = asset;
			}

			public short Code {
				get { return Asset.code; }
			}

			public string Name {
				// The asset holds a locale key; the text returned depends on LocaleControl at the
				// time of the call.
				get { return LocaleControl.GetString(Asset.localeName); }
			}

			string SmallNameImageURL {
				get { return Asset.nameImageSmall; }
			}

			string SmallNameImageFile {
				get { return AssetControl.MakeThemeSmallNameImageFilePath(Code); }
			}

			string LargeNameImageURL {
				get { return Asset.nameImageLarge; }
			}

			string LargeNameImageFile {
				get { return AssetControl.MakeThemeLargeNameImageFilePath(Code); }
			}

			WWWFile.DownloadPath SmallNameImageDownloadPath_;
			public WWWFile.DownloadPath SmallNameImageDownloadPath {
				get {
					if (SmallNameImageDownloadPath_ == null) {
						// The URL's query text is extracted and passed separately, next to the
						// full URL and the code-based file path.
						SmallNameImageDownloadPath_ = new WWWFile.DownloadPath(SmallNameImageURL, SmallNameImageFile, UriQuery.ExtractQueryText(SmallNameImageURL));
					}
					return SmallNameImageDownloadPath_;
				}
			}

			WWWFile.DownloadPath LargeNameImageDownloadPath_;
			public WWWFile.DownloadPath LargeNameImageDownloadPath {
				get {
					if (LargeNameImageDownloadPath_ == null) {
						LargeNameImageDownloadPath_ = new WWWFile.DownloadPath(LargeNameImageURL, LargeNameImageFile, UriQuery.ExtractQueryText(LargeNameImageURL));
					}
					return LargeNameImageDownloadPath_;
				}
			}
		}
	}
}
