/*
 * Loads the purchase popup assets for the current language and decides, per scene, whether a popup
 * should be shown now. Open keeps only entries whose language matches LocaleControl.LanguageCode
 * and queues each popup image for download. FindBySceneType compares the scene's stored
 * confirmation time with the most recent 06:00 boundary. Recording a confirmation with
 * SetPurchasePopupConfirmTimeMs suppresses that scene's popup until the next boundary passes.
 */
using System.Collections.Generic;

using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.util;

namespace com.quaretra.superstar.app.control.contents {
	public partial class PurchasePopupControl {
		private const string CLASSNAME = "PurchasePopupControl";

		public static bool IsOpened { get; private set; }
		public static Dictionary<short, Data> Map { get; private set; }

		public static void Open() {
			Close();

			IsOpened = true;

			var count = Storage<short, PurchasePopupData>.Count;
			Map = new Dictionary<short, Data>(count);
			var node = Storage<short, PurchasePopupData>.First;
			while (node != null) {
				var keyValue = node.Value;
				node = node.Next;

				// Entries for other languages are dropped entirely, so Find returns null for their
				// codes.
				if ((short)keyValue.Value.language == LocaleControl.LanguageCode) {
					var data = new Data(keyValue.Value);
					Map.Add(keyValue.Key, data);
					AssetControl.AddDownloadPath(data.PopupImageDownloadPath);
				}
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
			PurchasePopupData Asset;
			/// <summary>
			/// Built on first read and cached for the life of this Data.
			/// </summary>
			WWWFile.DownloadPath PopupImageDownloadPath_;

			public Data(PurchasePopupData asset) {
				Asset = asset;
			}

			public short Code {
				get { return Asset.code; }
			}

			public Language Language {
				get { return Asset.language; }
			}

			public ButtonType ButtonType {
				get { return (ButtonType)Asset.type; }
			}

			public UseSceneType UseSceneType {
				get { return (UseSceneType)Asset.usescene; }
			}

			public ShopPopup.TYPE ShopType {
				get { return (ShopPopup.TYPE)Asset.refer; }
			}

			public short OrderIndex {
				get { return Asset.orderIndex; }
			}

			public WWWFile.DownloadPath PopupImageDownloadPath {
				get {
					if (PopupImageDownloadPath_ == null) {
						var url = Asset.popupimgurl;
						var file = AssetControl.MakePurchasePopupImageFilePath(Code);
						// The query part of the URL is extracted and passed alongside the URL and
						// the local file path derived from Code.
						PopupImageDownloadPath_ = new WWWFile.DownloadPath(url, file, UriQuery.ExtractQueryText(url));
					}
					return PopupImageDownloadPath_;
				}
			}
		}
	}

	public partial class PurchasePopupControl {
		public enum UseSceneType {
			LOBBY,
			GAMEOVER,
			INVENTORY,
			SHOP,
		}

		public enum ButtonType {
			BUY,
			SHOP,
		}

		public static void SetPurchasePopupConfirmTimeMs(UseSceneType type, long timeMs) {
			// The key ends with the enum's integer value, e.g. PurchasePopupConfirmTimeMs1 for
			// GAMEOVER.
			UserControl.Prefs.SetString("PurchasePopupConfirmTimeMs" + ((int)type), timeMs.ToString());
		}

		private static long GetPurchasePopupConfirmTimeMs(UseSceneType type) {
			// "-1" is the default when the scene was never confirmed; a stored string that is not
			// a number makes long.Parse throw.
			return long.Parse(UserControl.Prefs.GetString("PurchasePopupConfirmTimeMs" + ((int)type), "-1"));
		}

		public static Data FindBySceneType(UseSceneType type) {
			var lastTriggerTime = System.TimeExtension.MsToDateTime(GetPurchasePopupConfirmTimeMs(type));
			// Before 06:00 the threshold is the previous morning's 06:00, so a confirmation made after
			// midnight but before 06:00 still blocks the next showing.
			var nextTriggerTime = TimeControl.CurrentTime.Date.AddHours(6d);
			if (TimeControl.CurrentTime < nextTriggerTime) {
				nextTriggerTime = nextTriggerTime.AddDays(-1d);
			}
			// Shows a popup only if the last confirmation is before the boundary: at 10:00, a
			// confirmation at 07:00 today blocks it and one at 05:00 today does not. The first
			// matching entry in dictionary order is returned, and OrderIndex is not consulted.
			if (nextTriggerTime > lastTriggerTime) {
				foreach(var pair in Map) {
					var data = pair.Value;
					if (data.UseSceneType == type) {
						return data;
					}
				}
			}

			return null;
		}
	}

}
