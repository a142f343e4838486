/*
 * Loads the game's data assets for a session and keeps them open as static state: Open starts a
 * coroutine that runs four stages in order. The stages fetch the asset context from the server or
 * reread the saved copy, download or reuse each encrypted data table and open it as a typed
 * Storage, call the Open of each content control, and finally fetch the queued DownloadPath files
 * in batches. Every stage reports into one Progress value through a begin/end range, updates
 * State, and stops as soon as the shared CancellableSignal is cancelled. Network fetches wait
 * while IsRequireTryDownload is true, so a caller that opened with true must call TryDownload
 * before any download proceeds. Close undoes the session, and the rest of the class builds local
 * file paths for images, sounds, sequences and videos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Tapjoy;
using UnityEngine;
using Newtonsoft.Json;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view.main;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// All state lives in static members, so there is one asset session per process; Open resets it
	/// through Close before starting again, and every storage opened here is tagged with DisposeTag
	/// so CloseAssetStorages can drop them together.
	/// </summary>
	public static class AssetControl
	{
		/**
		 * UNITY
		 */
		public static void AddDownloadPath (WWWFile.DownloadPath path)
		{
			// A null path is ignored, so callers may pass optional paths straight through. Paths
			// collect here until chapter 4 of OnOpen takes them off the front in batches.
			if (path == null) {
				return;
			}

			// The list is created lazily; leaving it null is how OnOpen knows nothing was queued
			// and sets its last range straight to 1.
			if (DownloadPathList == null) {
				DownloadPathList = new LinkedList<WWWFile.DownloadPath> ();
			}

			DownloadPathList.AddLast (path);
		}

		public static void ClearDownloadPaths ()
		{
			// The list is set back to null, not just emptied, so a later OnOpen treats the queue
			// as absent and skips the download batches. Close calls this, as does OnOpen once all
			// batches are fetched.
			if (DownloadPathList != null) {
				DownloadPathList.Clear ();
				DownloadPathList = null;
			}
		}

		private const string CLASSNAME = "AssetControl";

		/// <summary>
		/// Tag passed to every Storage&lt;K, V&gt;.Open in this class; CloseAssetStorages disposes
		/// all storages registered under it in one call.
		/// </summary>
		public const string DisposeTag = "Asset";

		/**
		 * COMMON
		 */
		public static readonly string PATH_FOLDER_DOCUMENT = UnityPath.DocumentPath + "/ss/";
		/// <summary>
		/// Three roots: the per-user document folder holds installed assets, the temp folder holds
		/// scratch data, and the streaming-assets folder holds files shipped with the build.
		/// Uninstall deletes the document and temp trees recursively but never touches the
		/// streaming-assets one.
		/// </summary>
		public static readonly string PATH_FOLDER_TEMP = UnityPath.TempPath + "/ss/";
		public static readonly string PATH_FOLDER_BUILTIN = UnityEngine.Application.streamingAssetsPath + '/';

		/**
		 * ASSET (DOCUMENT)
		 */
		public static readonly string PATH_FOLDER_DATA = PATH_FOLDER_DOCUMENT + "data/";
		/// <summary>
		/// Root of every image folder declared further down; those later fields concatenate onto
		/// this value, which works because static initializers run in the order they are written.
		/// </summary>
		public static readonly string PATH_FOLDER_IMAGE = PATH_FOLDER_DOCUMENT + "image/";
		
		/**
		 * ASSET (TEMP)
		 */
		public static readonly string PATH_FOLDER_TEMP_DATA = PATH_FOLDER_TEMP + "data/";
		/// <summary>
		/// Temp counterparts of the data and image folders; their contents go away with the rest of
		/// PATH_FOLDER_TEMP when Uninstall runs.
		/// </summary>
		public static readonly string PATH_FOLDER_TEMP_IMAGE = PATH_FOLDER_TEMP + "image/";

		/**
		 * ASSET (FILE : ASSET CONTEXT)
		 */
		public static readonly string PATH_FILE_ASSETCONTEXT = PATH_FOLDER_DATA + "a.json";
		
		/**
		 * ASSET (FILE : DATA)
		 */
		public static readonly string PATH_FILE_ASSET_MUSIC = PATH_FOLDER_DATA + "msd.bin";
		/// <summary>
		/// Local files of the encrypted data tables. OnOpenStorage pairs each with the server type
		/// name of its table; WWWFile.FileExists checks this path together with the server's
		/// version to decide whether a download is needed, and WWWFile.LoadFrom_File_or_Location is
		/// given the same pair.
		/// </summary>
		public static readonly string PATH_FILE_ASSET_CARD = PATH_FOLDER_DATA + "cdd.bin";
		public static readonly string PATH_FILE_ASSET_ARTIST = PATH_FOLDER_DATA + "atd.bin";
		public static readonly string PATH_FILE_ASSET_CARD_GRADE_BONUS = PATH_FOLDER_DATA + "cgd.bin";
		public static readonly string PATH_FILE_ASSET_GAME_CONFIG = PATH_FOLDER_DATA + "gcd.bin";
		public static readonly string PATH_FILE_ASSET_GEM_NOTE = PATH_FOLDER_DATA + "gnd.bin";
		public static readonly string PATH_FILE_ASSET_GROUP = PATH_FOLDER_DATA + "grd.bin";
		public static readonly string PATH_FILE_ASSET_LANGUAGE = PATH_FOLDER_DATA + "lgd.bin";
		public static readonly string PATH_FILE_ASSET_LOCALE = PATH_FOLDER_DATA + "lcd.bin";
		public static readonly string PATH_FILE_ASSET_THEME = PATH_FOLDER_DATA + "tmd.bin";
		public static readonly string PATH_FILE_ASSET_CARD_SELL = PATH_FOLDER_DATA + "csd.bin";
		public static readonly string PATH_FILE_ASSET_CARD_INTENSIFY = PATH_FOLDER_DATA + "cid.bin";
		public static readonly string PATH_FILE_ASSET_CARD_BALANCE = PATH_FOLDER_DATA + "cbd.bin";
		public static readonly string PATH_FILE_ASSET_NEWS = PATH_FOLDER_DATA + "nsd.bin";
		public static readonly string PATH_FILE_ASSET_EXTRA_RESOURCE = PATH_FOLDER_DATA + "erd.bin";	
		public static readonly string PATH_FILE_ASSET_INPUT_CHAR_RANGE = PATH_FOLDER_DATA + "icd.bin";
		public static readonly string PATH_FILE_ASSET_HIDDEN_GAME = PATH_FOLDER_DATA + "hgd.bin";
		public static readonly string PATH_FILE_ASSET_BAD_NICKNAME = PATH_FOLDER_DATA + "bnd.bin";
		public static readonly string PATH_FILE_ASSET_SCRIPT = PATH_FOLDER_DATA + "scd.bin";
		public static readonly string PATH_FILE_ASSET_LEAGUE_WEEKLY_INFO = PATH_FOLDER_DATA + "lwi.bin";
		public static readonly string PATH_FILE_ASSET_LEAGUE_WEEKLY_REWARD = PATH_FOLDER_DATA + "lwr.bin";
		public static readonly string PATH_FILE_ASSET_NPC = PATH_FOLDER_DATA + "npd.bin";
		public static readonly string PATH_FILE_ASSET_ATTENDANCE = PATH_FOLDER_DATA + "add.bin";	
		public static readonly string PATH_FILE_ASSET_ATTENDANCE_CONSECUTIVE = PATH_FOLDER_DATA + "acd.bin";	
		public static readonly string PATH_FILE_ASSET_EVENT_STEP = PATH_FOLDER_DATA + "esd.bin";
		public static readonly string PATH_FILE_ASSET_RECOMMEND_STORE = PATH_FOLDER_DATA + "rcs.bin";
		public static readonly string PATH_FILE_ASSET_CARD_STORE = PATH_FOLDER_DATA + "cds.bin";
		public static readonly string PATH_FILE_ASSET_CARD_INVEN_EXPAND_STORE = PATH_FOLDER_DATA + "ces.bin";
		public static readonly string PATH_FILE_ASSET_DIAMOND_STORE = PATH_FOLDER_DATA + "dis.bin";
		public static readonly string PATH_FILE_ASSET_HEADPHONE_STORE = PATH_FOLDER_DATA + "hps.bin";
		public static readonly string PATH_FILE_ASSET_RHYTHMPOINT_STORE = PATH_FOLDER_DATA + "rps.bin";
		public static readonly string PATH_FILE_ASSET_SUBSCRIBE_STORE = PATH_FOLDER_DATA + "srs.bin";
		public static readonly string PATH_FILE_ASSET_BEGINNER_STORE = PATH_FOLDER_DATA + "bgs.bin";
		/// <summary>
		/// Paired in OnOpenStorage with the server name "PromotionData"; its device-filtered copy
		/// is kept separately under PATH_FOLDER_DATA_STORE.
		/// </summary>
		public static readonly string PATH_FILE_ASSET_EVENT = PATH_FOLDER_DATA + "for.bin";
		public static readonly string PATH_FILE_ASSET_PURCHASE_POPUP = PATH_FOLDER_DATA + "ppd.bin";
		public static readonly string PATH_FILE_ASSET_BILLING_SYSTEM = PATH_FOLDER_DATA + "bsd.bin";
		public static readonly string PATH_FILE_ASSET_CHEER_CARD_STORE = PATH_FOLDER_DATA + "ccs.bin";
		public static readonly string PATH_FILE_ASSET_INTENSIFY_TIME_DATA = PATH_FOLDER_DATA + "itd.bin";
		public static readonly string PATH_FILE_ASSET_CASH_PUREVENT_DATA = PATH_FOLDER_DATA + "ced.bin";
		/// <summary>
		/// Format strings with three slots: {0} is a base address, {1} a name and {2} the value of
		/// the t query parameter; one ends in .json.ver and the other in .json.
		/// </summary>
		public static readonly string PATH_URL_ASSET_NEWS_VER = "{0}news/v2/{1}.json.ver?t={2}";
		public static readonly string PATH_URL_ASSET_NEWS = "{0}news/v2/{1}.json?t={2}";
		/// <summary>
		/// Holds per-device filtered caches: OnOpenStorageFromCacheTask writes to this folder plus
		/// the device, a slash and the file name of the table's data path, for example
		/// store/&lt;device&gt;/dis.bin for the diamond store table.
		/// </summary>
		public static readonly string PATH_FOLDER_DATA_STORE = PATH_FOLDER_DATA + "store/";

		private static int MusicDownloadCount = 0;

		/// <summary>
		/// Queue of files for chapter 4; null means nothing is queued. OnDownload removes each node
		/// it visits, so the queue shrinks as batches run.
		/// </summary>
		private static LinkedList<WWWFile.DownloadPath> DownloadPathList = null;

		/// <summary>
		/// True from Open until Close; the signal returned by DownloadMusic is built with a
		/// condition on it being false.
		/// </summary>
		public static bool IsOpened { get; private set; }

		/// <summary>
		/// Handle of the running OnOpen coroutine so Close can remove it; OnOpen clears it itself
		/// on reaching STATE.Done, and it stays set if the coroutine ends early through
		/// cancellation.
		/// </summary>
		private static Coroutine Co_ = null;

		/// <summary>
		/// Overall load progress in [0, 1]. Within one range it only rises, because SetSubProgress
		/// never lowers it.
		/// </summary>
		private static float Progress_ = 0F; // [0, 1]

		/// <summary>
		/// Start and end of the slice of Progress owned by the current stage; SetSubProgress maps a
		/// stage-local 0..1 into this slice.
		/// </summary>
		private static float ProgressBegin_ = 0F;

		private static float ProgressEnd_ = 0F;

		public static float Progress {
			get{
				return Progress_;
			}
		}

		/// <summary>
		/// Current stage of the load. OnOpen advances it through Network, OpenStorage,
		/// OpenContents, Download and Done; Except or UpdatedClientVersion is set together with
		/// cancelling the signal, and Close resets it to None.
		/// </summary>
		public static STATE State {
			get;
			set;
		}

		/// <summary>
		/// While true, every download path in this class spins a frame at a time instead of
		/// starting the fetch. Open sets it from its argument and only TryDownload clears it, so
		/// opening with true and never calling TryDownload leaves any needed download waiting until
		/// cancellation.
		/// </summary>
		public static bool IsRequireTryDownload { get; private set; }

		/// <summary>
		/// Turns true when a table loader or the download chapter reaches a network fetch; nothing
		/// sets it back to false until the next Open, so it tells that a download was needed at
		/// some point in this session.
		/// </summary>
		public static bool IsDownloading { get; private set; }

		/// <summary>
		/// Base address taken from the asset context entry named CdnAddress in OnOpenStorage, or a
		/// fixed fallback string when that entry is absent.
		/// </summary>
		public static string CdnAddress { get; private set; }

		public static void Open (bool requireTryDownload)
		{
			// Close first so a repeated Open tears down the previous session, its coroutine and
			// its storages before new state is written.
			Close ();
			IsOpened = true;
			IsRequireTryDownload = requireTryDownload;
			IsDownloading = false;
			// From here on every network location uses WWWValidChecker by default, which accepts
			// any WWW response.
			WWWFile.Location.NetDefaultValidChecker = new WWWFile.Location.ValidChecker (WWWValidChecker);
			// Each Open gets a fresh CancellableSignal; the stages cancel it on failure and OnOpen
			// checks it after every frame it yields.
			Co_ = CoroutineTaskManager.AddTask (OnOpen (new CancellableSignal ()));
		}

		public static void Close ()
		{
			// Teardown happens only for an open session, so calling Close repeatedly does nothing
			// extra; Open relies on that when it calls Close unconditionally.
			if (IsOpened) {
				IsOpened = false;
				if (Co_ != null) {
					// Removing the task keeps OnOpen from being advanced further, so it is left at
					// whatever frame it last yielded and its later steps never run.
					CoroutineTaskManager.RemoveTask (Co_);
					Co_ = null;
				}
				ClearDownloadPaths ();
				// Content controls are closed before the storages tagged DisposeTag are disposed.
				CloseAssetContents ();
				CloseAssetStorages ();
				Progress_ = 0F;
				ProgressBegin_ = 0F;
				ProgressEnd_ = 0F;
				Bundle = null;
				OpenStorageFailed = false;
				// Also clears the shared state kept by WWWFile.DownloadPath.
				WWWFile.DownloadPath.ClearShared ();
			}
			// State goes back to None even when nothing was open.
			State = STATE.None;
		}

		/// <summary>
		/// Asset context set by OnNetwork: its context map goes from server type name to an entry
		/// holding the file URL and version. OnOpenStorage removes the CdnAddress entry from it, so
		/// that key is gone afterwards.
		/// </summary>
		public static AssetContext Bundle {
			get ;
			set ;
		}

		public static bool DownloadUrlChecker (string url)
		{
			if (string.IsNullOrEmpty (url)) {
				return false;
			}

			int index = url.IndexOf (':');
			if (index == -1) {
				return false;
			}

			string Prefix = url.Substring (0, index).ToLower ();
			
			return Prefix.IndexOf ("http") == 0
						|| 0 == Prefix.IndexOf ("ftp");
		}

		/// <summary>
		/// Installed by Open as the default network checker; it returns true for every response,
		/// including a null one.
		/// </summary>
		public static bool WWWValidChecker (WWW www)
		{
			return true;
		}

		/// <summary>
		/// Starts the next stage: the previous end becomes both the new begin and the current
		/// progress, and the new end is stored. After chapter 1 ends at 0.01, calling with
		/// 0.36666666 gives Progress 0.01, begin 0.01 and end 0.36666666. Since SetSubProgress
		/// never passes the end, this never moves Progress backwards.
		/// </summary>
		private static void SetProgressRange (float end)
		{
			Progress_ = ProgressBegin_ = ProgressEnd_;
			ProgressEnd_ = end;
		}

		/// <summary>
		/// Maps stage-local t into the current range after clamping t to [0, 1], and only ever
		/// raises Progress. With begin 0.4 and end 1, t 0.5 gives 0.7; a later t 0.3 gives 0.58 and
		/// is ignored, and t 2 is clamped to 1.
		/// </summary>
		private static void SetSubProgress (float t)
		{
			float tp = ProgressBegin_ + (ProgressEnd_ - ProgressBegin_) * Mathf.Clamp01 (t);
			if (Progress_ < tp) {
				Progress_ = tp;
			}
		}

		/// <summary>
		/// Drives the four stages on the coroutine manager one yielded frame at a time. Each stage
		/// is a nested enumerator pumped by hand instead of yielded whole, so the signal is checked
		/// after every frame and the load can stop mid-stage. A stage reports failure by cancelling
		/// the signal and setting State, and OnOpen then simply ends; only a run through all stages
		/// records the installed version and reaches Done.
		/// </summary>
		private static IEnumerator OnOpen (CancellableSignal signal)
		{
			// CHAPTER - 1 : ASSET BUNDLE OPEN
			SetProgressRange (0.01F);
			State = AssetControl.STATE.Network;
			// Manual pumping: MoveNext advances the stage by one step, its yielded value is passed
			// up, and a cancelled signal ends OnOpen after that frame. The same pattern repeats
			// for each stage below.
			for (IEnumerator enumerator = OnNetwork(signal);;) {
				if (!enumerator.MoveNext ()) {
					break;
				}
				
				yield return enumerator.Current;
				
				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
			}

			// One extra frame between stages with a cancel check after it, so a stage that cancels
			// on its last step is seen before the next stage starts.
			yield return 0;
			
			if (CancellableSignal.IsCanceled (signal)) {
				yield break;
			}

			// CHAPTER - 2 : ASSET STORAGE OPEN
			SetProgressRange (0.1F + 0.2F + 0.06666666F);
			// Chapter 2 owns Progress from 0.01 up to 0.1 + 0.2 + 0.06666666, about 0.3667;
			// OnOpenStorage spreads that across the tables it finds in Bundle.context.
			State = AssetControl.STATE.OpenStorage;
			using (System.Security.Cryptography.Rijndael.Create()) {
				for (IEnumerator enumerator = OnOpenStorage(signal); ; ) {
					if (!enumerator.MoveNext()) {
						break;
					}
					
					yield return enumerator.Current;
					
					if (CancellableSignal.IsCanceled(signal)) {
						yield break;
					}
				}
				
				yield return 0;
				
				if (CancellableSignal.IsCanceled(signal)) {
					yield break;
				}
			}
			
			// CHAPTER - 3 : OPEN ASSET CONTENTS
			SetProgressRange (0.4F);
			// Chapter 3 covers about 0.3667 to 0.4 and runs the content-control openers at most
			// one per frame.
			State = AssetControl.STATE.OpenContents;
			for (IEnumerator enumerator = OnOpenContents(signal); ; ) {
				if (!enumerator.MoveNext ()) {
					break;
				}

				yield return enumerator.Current;

				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
			}

			yield return 0;

			if (CancellableSignal.IsCanceled (signal)) {
				yield break;
			}

			// CHAPTER - 4 : ASSET DOWNLOADING
			if (DownloadPathList != null) {
				// Download batches of up to 100 paths. Each batch extends the range by rate *
				// remain, with remain fixed when the chapter began. With Progress 0.4 and 250
				// queued, rate is 0.4 and the step 0.24: batch ends are 0.64, 0.88, then 1 for the
				// last 50, because a batch that will empty the queue always ends at 1. An empty
				// but non-null list makes rate infinite, but the loop below then never runs.
				int total = DownloadPathList.Count;
				int subCount = 100;
				float rate = (float)subCount / (float)total;
				float progress = Progress;
				float remain = 1F - progress;
				float rateByRemain = rate * remain;

				State = STATE.Download;

				// The loop ends because OnDownload removes every node it visits, up to subCount
				// per call.
				while (0 < DownloadPathList.Count) {
					if (DownloadPathList.Count <= subCount) {
						progress = 1F;
					} else {
						progress = Mathf.Clamp01 (progress + rateByRemain);
					}

					SetProgressRange (progress);
					for (IEnumerator enumerator = OnDownload(signal, subCount); ; ) {
						if (!enumerator.MoveNext ()) {
							break;
						}
						
						yield return enumerator.Current;
						
						if (CancellableSignal.IsCanceled (signal)) {
							yield break;
						}
					}
				}

				// Queue fully drained; setting it back to null keeps a later Open from seeing it.
				ClearDownloadPaths ();
			} else {
				// Nothing was queued, so the final range simply runs up to 1.
				SetProgressRange (1F);
			}

			// Animates any gap left in the last range over a few frames instead of jumping. The
			// frame count falls from 30 at Progress 0 to 15 at Progress 1; at Progress 0.4 it is
			// (int)Lerp(30, 15, 0.4) = 24 frames, each raising t by 1/24. Steps below the current
			// progress are ignored by SetSubProgress, so only the gap is filled.
			if (ProgressEnd_ > Progress) {
				int lastFrameCount = (int)Mathf.Lerp(30, 15, Progress);
				float dt = 1F / lastFrameCount;
				for (int n = 0; n < lastFrameCount; n ++) {
					SetSubProgress (dt * n);
					yield return 0;
					if (CancellableSignal.IsCanceled (signal)) {
						yield break;
					}
				}
			}

			// Lands exactly on the final end value before the state turns Done.
			SetSubProgress (1);
			yield return 0;
			if (CancellableSignal.IsCanceled (signal)) {
				yield break;
			}

			// The installed version is written only here, after every stage succeeded, so after a
			// failed or cancelled load IsUpdating still compares Client.assetVersion with the
			// older stored value.
			InstalledAssetVersion = Client.assetVersion;
			State = STATE.Done;
			Co_ = null;
		}

		/// <summary>
		/// Asks Platform.checkAssetBundle for the asset context and waits for its callback. On
		/// success the context is kept in Bundle and also saved as JSON to PATH_FILE_ASSETCONTEXT;
		/// on failure, or if saving throws, the signal is cancelled and State becomes Except.
		/// isWait is cleared only on success, so a failed request ends the wait through the cancel
		/// check instead.
		/// </summary>
		private static IEnumerator OnNetwork (CancellableSignal signal)
		{
			bool isWait = true;
			Platform.checkAssetBundle (delegate(Client.NetworkHandler handle, AssetContext bundle) {
				if (handle.isSucceed) {
					isWait = false;
					Bundle = bundle;
					if (bundle != null) {
						string text = null;
						try {
							text = JsonConvert.SerializeObject(bundle);
						} catch (Exception e) {
							Debug.LogError(e);
						}
						try {
							FileControl.WriteAllText(PATH_FILE_ASSETCONTEXT, text);
						} catch (Exception ex) {
							Debug.LogWarning(PATH_FILE_ASSETCONTEXT);
							Debug.LogWarning(text);
							Debug.LogError(ex);
							CancellableSignal.Cancel(signal);
							State = STATE.Except;
							return false;
						}
					}
					return true;
				}
				CancellableSignal.Cancel (signal);
				State = STATE.Except;
				return false;
			}, -1);
			while (isWait) {
				yield return 0;
				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
			}
			// Success without a context falls back to the copy saved by an earlier run. If that
			// file cannot be read or parsed, Client.assetVersion is set to 0, the signal is
			// cancelled and State becomes Except.
			if (Bundle == null) {
				try {
					Bundle = JsonConvert.DeserializeObject<AssetContext>(FileControl.ReadAllText(PATH_FILE_ASSETCONTEXT));
				} catch (Exception ex) {
					Debug.LogWarning("LOAD_ASSET_CONTEXT_FROM_FILECONTROL_FAILED:" + ex);
					Client.assetVersion = 0;
					CancellableSignal.Cancel(signal);
					State = STATE.Except;
				}
			}
		}
		
		/// <summary>
		/// Registers a table under its server type name with the plain loader. Calling
		/// OnOpenStorageDefaultTask here only creates the iterator; none of its body runs until
		/// OnOpenStorage first calls MoveNext, which is when it reads
		/// OnOpenStorage_CurrentParseParam. Dictionary.Add throws if the same server name is
		/// registered twice.
		/// </summary>
		private static void PutParseData<K, V> (Dictionary<string, OnOpenStorageParseData> parseMap, string typenameFromServer, string filePath, Storage<K, V>.GetKeyCallback getKey) where V : class
		{
			parseMap.Add (typenameFromServer, new OnOpenStorageParseData (filePath, OnOpenStorageDefaultTask<K, V>(), new OnOpenStorageDefaultTaskParam<K, V>(getKey)));
		}
		
		/// <summary>
		/// Same as PutParseData, but the table goes through the per-device cache loader and keeps
		/// only entries for which validChecker returns true.
		/// </summary>
		private static void PutParseData_Cached<K, V> (Dictionary<string, OnOpenStorageParseData> parseMap, string typenameFromServer, string filePath, Storage<K, V>.GetKeyCallback getKey, IsValidDataFunc<V> validChecker) where V : class
		{
			parseMap.Add (typenameFromServer, new OnOpenStorageParseData (filePath, OnOpenStorageFromCacheTask<K, V>(), new OnOpenStorageFromCacheTaskParam<K, V>(getKey, validChecker)));
		}

		private static IEnumerator OnOpenStorage (CancellableSignal signal)
		{
			// Server type name to loader for every table this client knows. A name in
			// Bundle.context with no entry here is skipped, and a table registered here but absent
			// from the context is never loaded.
			Dictionary<string, OnOpenStorageParseData> parseMap = new Dictionary<string, OnOpenStorageParseData>(64);
			
			// Most keys use the model class name, so it has to equal the name in the asset
			// context; getKey picks the field each Storage is keyed by, code for most tables and
			// code32 for LocaleData.
			PutParseData<short, GameConfigData> (parseMap, typeof(GameConfigData).Name, PATH_FILE_ASSET_GAME_CONFIG, delegate(GameConfigData v) { return v.code; });
			PutParseData<short, LanguageData> (parseMap, typeof(LanguageData).Name, PATH_FILE_ASSET_LANGUAGE, delegate(LanguageData v) { return v.code; });
			PutParseData<int, LocaleData> (parseMap, typeof(LocaleData).Name, PATH_FILE_ASSET_LOCALE, delegate(LocaleData v) { return v.code32; });
			PutParseData<short, ThemeData> (parseMap, typeof(ThemeData).Name, PATH_FILE_ASSET_THEME, delegate(ThemeData v) { return v.code; });
			PutParseData<short, ArtistData> (parseMap, typeof(ArtistData).Name, PATH_FILE_ASSET_ARTIST, delegate(ArtistData v) { return v.code; });
			PutParseData<short, GroupData> (parseMap, typeof(GroupData).Name, PATH_FILE_ASSET_GROUP, delegate(GroupData v) { return v.code; });
			PutParseData<short, MusicData> (parseMap, typeof(MusicData).Name, PATH_FILE_ASSET_MUSIC, delegate(MusicData v) { return v.code; });
			PutParseData<short, CardGradeBonusData> (parseMap, typeof(CardGradeBonusData).Name, PATH_FILE_ASSET_CARD_GRADE_BONUS, delegate(CardGradeBonusData v) { return v.code; });
			PutParseData<short, CardBalanceData> (parseMap, typeof(CardBalanceData).Name, PATH_FILE_ASSET_CARD_BALANCE, delegate(CardBalanceData v) { return v.code; });
			PutParseData<short, CardData> (parseMap, typeof(CardData).Name, PATH_FILE_ASSET_CARD, delegate(CardData v) { return v.code; });
			PutParseData<short, CardSellData> (parseMap, typeof(CardSellData).Name, PATH_FILE_ASSET_CARD_SELL, delegate(CardSellData v) { return v.code; });
			PutParseData<short, CardIntensifyData> (parseMap, typeof(CardIntensifyData).Name, PATH_FILE_ASSET_CARD_INTENSIFY, delegate(CardIntensifyData v) { return v.code; });
			PutParseData<short, NewsData> (parseMap, typeof(NewsData).Name, PATH_FILE_ASSET_NEWS, delegate(NewsData v) { return v.code; });
			PutParseData<short, ExtraResourceData> (parseMap, typeof(ExtraResourceData).Name, PATH_FILE_ASSET_EXTRA_RESOURCE, delegate(ExtraResourceData v) { return v.code; });
			PutParseData<short, InputCharRangeData> (parseMap, typeof(InputCharRangeData).Name, PATH_FILE_ASSET_INPUT_CHAR_RANGE, delegate(InputCharRangeData v) { return v.code; });
			PutParseData<short, HiddenGameData> (parseMap, typeof(HiddenGameData).Name, PATH_FILE_ASSET_HIDDEN_GAME, delegate(HiddenGameData v) { return v.code; });
			PutParseData<short, LeagueWeeklyInfoData> (parseMap, typeof(LeagueWeeklyInfoData).Name, PATH_FILE_ASSET_LEAGUE_WEEKLY_INFO, delegate(LeagueWeeklyInfoData v) { return v.code; });
			PutParseData<short, LeagueWeeklyRewardData> (parseMap, typeof(LeagueWeeklyRewardData).Name, PATH_FILE_ASSET_LEAGUE_WEEKLY_REWARD, delegate(LeagueWeeklyRewardData v) { return v.code; });
			PutParseData<short, NpcData> (parseMap, typeof(NpcData).Name, PATH_FILE_ASSET_NPC, delegate(NpcData v) { return v.code; });
			PutParseData<short, AttendanceData> (parseMap, typeof(AttendanceData).Name, PATH_FILE_ASSET_ATTENDANCE, delegate(AttendanceData v) { return v.code; });
			PutParseData<short, AttendanceConsecutiveData> (parseMap, typeof(AttendanceConsecutiveData).Name, PATH_FILE_ASSET_ATTENDANCE_CONSECUTIVE, delegate(AttendanceConsecutiveData v) { return v.code; });
			// Here the server name differs from the class name: the table listed as
			// PromotionStepData is read into EventStepData.
			PutParseData<short, EventStepData> (parseMap, "PromotionStepData", PATH_FILE_ASSET_EVENT_STEP, delegate(EventStepData v) { return v.code; });
			PutParseData<short, CardStoreData> (parseMap, typeof(CardStoreData).Name, PATH_FILE_ASSET_CARD_STORE, delegate(CardStoreData v) { return v.code; });
			PutParseData<short, CardInvenExpandStoreData> (parseMap, typeof(CardInvenExpandStoreData).Name, PATH_FILE_ASSET_CARD_INVEN_EXPAND_STORE, delegate(CardInvenExpandStoreData v) { return v.code; });			
			PutParseData<short, HeadphoneStoreData> (parseMap, typeof(HeadphoneStoreData).Name, PATH_FILE_ASSET_HEADPHONE_STORE, delegate(HeadphoneStoreData v) { return v.code; });			
			PutParseData<short, RhythmPointStoreData> (parseMap, typeof(RhythmPointStoreData).Name, PATH_FILE_ASSET_RHYTHMPOINT_STORE, delegate(RhythmPointStoreData v) { return v.code; });
			PutParseData<short, RecommendStoreData> (parseMap, typeof(RecommendStoreData).Name, PATH_FILE_ASSET_RECOMMEND_STORE, delegate(RecommendStoreData v) { return v.code; });
			PutParseData<short, IntensifyTimeData> (parseMap, typeof(IntensifyTimeData).Name, PATH_FILE_ASSET_INTENSIFY_TIME_DATA, delegate(IntensifyTimeData v) { return v.code; });
			PutParseData<short, CashPurchaseEventData> (parseMap, typeof(CashPurchaseEventData).Name, PATH_FILE_ASSET_CASH_PUREVENT_DATA, delegate(CashPurchaseEventData v) { return v.code; });
			
			// Captured by the two validity lambdas below and compared with each entry's
			// targetDevice as an int.
			com.quaretra.superstar.client.model.type.Device device = VersionControl.TargetDevice;

			// The diamond store and the PromotionData table, read as EventData keyed by code64,
			// are filtered to the current device and cached per device, so entries for another
			// device never reach the storage.
			PutParseData_Cached<short, DiamondStoreData> (parseMap, typeof(DiamondStoreData).Name, PATH_FILE_ASSET_DIAMOND_STORE, delegate(DiamondStoreData v) { return v.code; }, delegate(DiamondStoreData v) { return v.targetDevice == (int)device; });		
			PutParseData_Cached<long, EventData> (parseMap, "PromotionData", PATH_FILE_ASSET_EVENT, delegate(EventData v) { return v.code64; }, delegate(EventData v) { return v.targetDevice == (int)device; });

			// One parameter object is shared by every table: OnOpenStorage refills it before
			// pumping each loader, and each loader copies what it needs into locals on its first
			// step, so fill-then-MoveNext is the order that must be kept.
			OnOpenStorageParseDataParam param = OnOpenStorage_CurrentParseParam = new OnOpenStorageParseDataParam ();
			param.taskHandle = new OnOpenStorageSubTaskHandle ();

			// Reset here; a plain loader sets it when its file fails to load, and the check after
			// the loop turns that into a failed open.
			OpenStorageFailed = false;
			// Shared by all loaders for this pass and set back to null after the loop, so they
			// exist only while the tables are being loaded.
			OpenStorageEncryptTransform = CipherSimple.createEncryptor();
			OpenStorageDecryptTransform = CipherSimple.createDecryptor();

			AssetContext.Context cdnAddressCtx;
			// The CDN address arrives as a context entry whose file field holds the address. It is
			// removed from Bundle.context before counting, so it takes no share of the progress;
			// when absent a warning is logged and a fixed fallback address is used.
			if (Bundle.context.TryGetValue("CdnAddress", out cdnAddressCtx)) {
				CdnAddress = cdnAddressCtx.file;
				Bundle.context.Remove("CdnAddress");
			} else {
				Debug.LogWarning("CDN_ADDRESS_NOT_FOUND!");
				CdnAddress = "http://www.cdn_address_notfound.com/";
			}

			// LOAD ALL FILES
			int count = Bundle.context.Count;
			// progressDelta is one share per context entry, but progress only advances for entries
			// with a loader, so shares of unknown entries are covered by SetSubProgress(1F) after
			// the loop. With 40 entries of which 31 have loaders, each share is 0.025 and the loop
			// ends at 0.775 of the stage.
			int current = 0;
			float progress = 0F;
			float progressDelta = 1F / count;
			foreach (KeyValuePair<string, AssetContext.Context> pair in Bundle.context) {
				AssetContext.Context context = pair.Value;
				string typenameFromServer = pair.Key;
				OnOpenStorageParseData parseData;

				if (parseMap.TryGetValue (typenameFromServer, out parseData)) {
					// Removing the entry means each loader runs at most once, which matters
					// because its iterator is single-use.
					parseMap.Remove (typenameFromServer);
					param.signal = signal;
					// Clear resets the shared handle so this table's progress starts from 0.
					param.taskHandle.Clear ();
					param.typenameFromServer = typenameFromServer;
					param.url = context.file;
					param.filePath = parseData.filePath;
					param.version = context.version.ToString ();
					param.paramEx = parseData.keepParamEx;

					for (IEnumerator enumerator = parseData.parseFunc; ; ) {
						// Reported before each step, so the bar covers this table's share scaled
						// by how far its loader reports it has got.
						SetSubProgress(progress + (progressDelta * param.taskHandle.Progress));

						if (!enumerator.MoveNext ()) {
							break;
						}

						yield return enumerator.Current;

						if (CancellableSignal.IsCanceled (signal)) {
							yield break;
						}
					}
					
					progress += progressDelta;
				}
			}

			SetSubProgress (1F);
			yield return 0;

			if (CancellableSignal.IsCanceled (signal)) {
				yield break;
			}

			OpenStorageEncryptTransform = null;
			OpenStorageDecryptTransform = null;

			// A failed table file does not stop the loop; the whole open is marked failed only
			// after every table was tried.
			if (OpenStorageFailed) {
				CancellableSignal.Cancel (signal);
				State = STATE.Except;
			}
		}

		private static bool OpenStorageFailed = false;
		private static ICryptoTransform OpenStorageEncryptTransform = null;
		private static ICryptoTransform OpenStorageDecryptTransform = null;
		private static OnOpenStorageParseDataParam OnOpenStorage_CurrentParseParam = null;
		
		/// <summary>
		/// Progress reporter shared by all table loaders in turn; Progress only rises until Clear,
		/// and Complete pins it at 1.
		/// </summary>
		public sealed class OnOpenStorageSubTaskHandle
		{
			public OnOpenStorageSubTaskHandle ()
			{
				Clear ();
			}

			public bool IsDone { get; private set; }

			public float Progress { get; private set; }

			public void Clear ()
			{
				IsDone = false;
				Progress = 0F;
			}

			public void Complete ()
			{
				IsDone = true;
				Progress = 1F;
			}

			public void SetProgress (float p)
			{
				if (Progress < p) {
					Progress = p;
				}
			}
		}

		/// <summary>
		/// Fields handed to the current loader through the shared OnOpenStorage_CurrentParseParam
		/// object.
		/// </summary>
		public sealed class OnOpenStorageParseDataParam
		{
			public CancellableSignal signal;
			public OnOpenStorageSubTaskHandle taskHandle;
			public string typenameFromServer;
			public string url;
			public string filePath;
			public string version;
			public object paramEx;
		}

		/// <summary>
		/// A registered table: its local data path, the loader iterator created up front, and the
		/// typed extra parameter that loader expects.
		/// </summary>
		public sealed class OnOpenStorageParseData
		{
			public string filePath;
			public IEnumerator parseFunc;
			public object keepParamEx;

			public OnOpenStorageParseData (string filePath, IEnumerator parseFunc, object keepParamEx)
			{
				this.filePath = filePath;
				this.parseFunc = parseFunc;
				this.keepParamEx = keepParamEx;
			}
		}

		/// <summary>
		/// Typed extra for the plain loader; it carries the key selector so the untyped paramEx
		/// field can be cast back with the right K and V.
		/// </summary>
		private sealed class OnOpenStorageDefaultTaskParam<K, V> where V : class
		{
			public Storage<K, V>.GetKeyCallback getKey;
			public OnOpenStorageDefaultTaskParam (Storage<K, V>.GetKeyCallback getKey)
			{
				this.getKey = getKey;
			}
		}
		
		/// <summary>
		/// Typed extra for the cached loader, adding the per-entry validity filter.
		/// </summary>
		private sealed class OnOpenStorageFromCacheTaskParam<K, V> where V : class
		{
			public Storage<K, V>.GetKeyCallback getKey;
			public AssetControl.IsValidDataFunc<V> validChecker;
			public OnOpenStorageFromCacheTaskParam (Storage<K, V>.GetKeyCallback getKey, AssetControl.IsValidDataFunc<V> validChecker)
			{
				this.getKey = getKey;
				this.validChecker = validChecker;
			}
		}

		/// <summary>
		/// Plain table loader. If no local file matches the path and version it marks IsDownloading
		/// and waits for TryDownload, then loads from file or network, decrypts with the shared
		/// transform, parses a JSON array and opens Storage&lt;K, V&gt;. Progress runs through the
		/// transfer up to 0.5, then 0.7 and 0.9, before Complete sets 1.
		/// </summary>
		private static IEnumerator OnOpenStorageDefaultTask<K, V> () where V : class
		{
			OnOpenStorageParseDataParam param = OnOpenStorage_CurrentParseParam;
			CancellableSignal signal = param.signal;
			OnOpenStorageSubTaskHandle taskHandle = param.taskHandle;
			string typenameFromServer = param.typenameFromServer;
			string url = param.url;
			string filePath = param.filePath;
			string version = param.version;
			// The as-cast succeeds because PutParseData built this object with the same K and V as
			// this iterator.
			OnOpenStorageDefaultTaskParam<K, V> paramEx = param.paramEx as OnOpenStorageDefaultTaskParam<K, V>;
			Storage<K, V>.GetKeyCallback getKey = paramEx.getKey;

			// The wait only happens when a download is needed; a file already present for this
			// version loads without waiting.
			if (!WWWFile.FileExists (filePath, version, null)) {
				IsDownloading = true;
				for (;;) {
					if (!IsRequireTryDownload) {
						break;
					}
					
					yield return 0;
					
					if (CancellableSignal.IsCanceled (signal)) {
						yield break;
					}
				}
			}

			// The first half of this table's progress follows the transfer.
			WWWFile.Result ret = WWWFile.LoadFrom_File_or_Location (WWWFile.TYPE.UTF8, filePath, version, WWWFile.Location.CreateNet (url), 48);
			while (!ret.Value.IsDone) {
				taskHandle.SetProgress (ret.Value.Progress * 0.5F);

				yield return 0;

				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
			}

			// Only a failed load sets OpenStorageFailed. A decrypt failure or null bytes leave
			// this table's storage unopened without failing the open, while a parse, conversion or
			// Storage.Open failure calls Storage.Open with null and completes.
			if (ret.Value.IsSucceed) {
				if (ret.Value.Bytes != null) {
					string jsonText = null;
					try {
						jsonText = CipherSimple.decrypt (ret.Value.Utf8, OpenStorageDecryptTransform);
					} catch (Exception e) {
						Debug.LogWarning (string.Format ("{0}_DECRIPT_EXCEPT:{1}", typenameFromServer, e));
					}
					if (jsonText != null) {
						Newtonsoft.Json.Linq.JArray jarr = null;
						try {
							jarr = Newtonsoft.Json.Linq.JArray.Parse(jsonText);
						} catch (Exception e) {
							Debug.LogWarning("OPEN_ASSET_EXCEPT#A:" + e);
							Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
							// Storage.Open is still called, with null, so the table is opened in
							// some form even when its text fails to parse; the same fallback
							// follows each later failure.
							Storage<K, V>.Open (null, getKey, DisposeTag);
							taskHandle.Complete ();
							yield break;
						}

						taskHandle.SetProgress (0.7F);

						yield return 0;

						if (CancellableSignal.IsCanceled (signal)) {
							yield break;
						}

						V[] array = null;
						try {
							array = jarr.ToObject<V[]>();
						} catch (Exception e) {
							Debug.LogWarning("OPEN_ASSET_EXCEPT#B:" + e);
							Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
							Storage<K, V>.Open (null, getKey, DisposeTag);
							taskHandle.Complete ();
							yield break;
						}

						taskHandle.SetProgress (0.9F);

						yield return 0;

						if (CancellableSignal.IsCanceled (signal)) {
							yield break;
						}

						try {
							Storage<K, V>.Open (array, getKey, DisposeTag);
						} catch (Exception e) {
							Debug.LogWarning("OPEN_ASSET_EXCEPT#C:" + e);
							Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
							Storage<K, V>.Open (null, getKey, DisposeTag);
							taskHandle.Complete ();
							yield break;
						}
					}
				}
			} else {
				Debug.LogWarning ("LOAD_ASSET_DATA_FAILED:EXCEPT:" + ret.Value.Except + ", ERR:" + ret.Value.Error + ", URL:" + url + ", FILE:" + filePath);
				OpenStorageFailed = true;
			}
			
			taskHandle.Complete ();
		}
		
		/// <summary>
		/// Filter applied to each entry of a cached table; true keeps it.
		/// </summary>
		private delegate bool IsValidDataFunc<V>(V data) where V:class;
		
		/// <summary>
		/// Per-device cached loader. It reuses the cache file only when the version recorded for
		/// the data path equals the server's version and the cache file exists; that copy was
		/// filtered when written, so no filter runs on it. Otherwise, or when reading or decrypting
		/// the cache fails, it falls through to OnOpenStorageFromCache_Download.
		/// </summary>
		private static IEnumerator OnOpenStorageFromCacheTask<K, V> () where V : class
		{
			OnOpenStorageParseDataParam param = OnOpenStorage_CurrentParseParam;
			CancellableSignal signal = param.signal;
			OnOpenStorageSubTaskHandle taskHandle = param.taskHandle;
			string typenameFromServer = param.typenameFromServer;
			string url = param.url;
			string filePath = param.filePath;
			string version = param.version;
			OnOpenStorageFromCacheTaskParam<K, V> paramEx = param.paramEx as OnOpenStorageFromCacheTaskParam<K, V>;
			Storage<K, V>.GetKeyCallback getKey = paramEx.getKey;
			IsValidDataFunc <V> validChecker = paramEx.validChecker;
			
			// INSTALLED ASSET LOAD
			string cachePath = string.Format("{0}{1}/{2}", PATH_FOLDER_DATA_STORE, VersionControl.TargetDevice, Path.GetFileName(filePath));
			// oldVersion is read from the version path WWWFile.MakeVersionPath gives for the data
			// path; a null result counts as a miss.
			string oldVersion = WWWFile.ReadVersion (WWWFile.MakeVersionPath (filePath));

			if (oldVersion != null && oldVersion == version && File.Exists (cachePath)) {
				string bakedValue = null;
				try {
					bakedValue = File.ReadAllText (cachePath);
				} catch (Exception e) {
					Debug.LogWarning (string.Format ("{0}_LOAD_FROM_CACHE_EXCEPT#1:{1}", typenameFromServer, e));
				}

				// A failed read or decrypt leaves its value null and falls through to the download
				// below, whereas a parse, conversion or Storage.Open failure ends here with a
				// null-opened storage.
				if (bakedValue != null) {
					string jsonText = null;
					try {
						jsonText = CipherSimple.decrypt (bakedValue, OpenStorageDecryptTransform);
					} catch (Exception e) {
						Debug.LogWarning (string.Format ("{0}_LOAD_FROM_CACHE_EXCEPT#2:{1}", typenameFromServer, e));
					}
					
					if (jsonText != null) {
						Newtonsoft.Json.Linq.JArray jarr = null;
						try{
							jarr = Newtonsoft.Json.Linq.JArray.Parse(jsonText);
						} catch(Exception e) {
							Debug.LogWarning("OPEN_ASSET_FROM_CACHE_EXCEPT#A:" + e);
							Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
							Storage<K, V>.Open (null, getKey, DisposeTag);
							taskHandle.Complete ();
							yield break;
						}
						// Cache loads report 0.3 and 0.4 before Complete, since there is no
						// network transfer to track.
						taskHandle.SetProgress (0.3F);
						yield return 0;
						if (CancellableSignal.IsCanceled (signal)) {
							yield break;
						}
						
						V[] array = null;
						try {
							array = jarr.ToObject<V[]>();
						} catch (Exception e) {
							Debug.LogWarning("OPEN_ASSET_FROM_CACHE_EXCEPT#B:" + e);
							Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
							Storage<K, V>.Open (null, getKey, DisposeTag);
							taskHandle.Complete ();
							yield break;
						}
						taskHandle.SetProgress (0.4F);
						yield return 0;
						if (CancellableSignal.IsCanceled (signal)) {
							yield break;
						}
						
						try {
							Storage<K, V>.Open (array, getKey, DisposeTag);
						} catch (Exception e) {
							Debug.LogWarning("OPEN_ASSET_FROM_CACHE_EXCEPT#C:" + e);
							Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
							Storage<K, V>.Open (null, getKey, DisposeTag);
							taskHandle.Complete ();
							yield break;
						}
						
						taskHandle.Complete ();
						yield break;
					}
				}
			}
			
			// Reached on a version mismatch, a missing cache file, or a failed cache read or
			// decrypt.
			for (IEnumerator enumerator = OnOpenStorageFromCache_Download<K, V> (signal, taskHandle, cachePath, typenameFromServer, url, filePath, version, getKey, validChecker);;) {
				if (!enumerator.MoveNext ()) {
					break;
				}
				
				yield return enumerator.Current;
				
				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
			}

			// FINISH
			taskHandle.Complete ();
		}

		/// <summary>
		/// Loads the table from file or network, filters it, opens the storage and writes the
		/// filtered copy back as the cache. The device folder is created first so the final write
		/// has a folder to go into. Unlike the plain loader it waits for TryDownload on every call,
		/// even when the file is already on disk, and a failed load completes without setting
		/// OpenStorageFailed.
		/// </summary>
		private static IEnumerator OnOpenStorageFromCache_Download<K, V> (CancellableSignal signal, OnOpenStorageSubTaskHandle taskHandle, string cachePath, string typenameFromServer, string url, string filePath, string version, Storage<K, V>.GetKeyCallback getKey, IsValidDataFunc <V> validChecker) where V : class
		{
			// MKDIR
			string dirName = Path.GetDirectoryName(cachePath);
			if (!Directory.Exists (dirName)) {
				Directory.CreateDirectory (dirName);
			}
			
			// 다운로드 체크위해 미리 업뎃 	
			IsDownloading = true;
			for (;;) {
				if (!IsRequireTryDownload) {
					break;
				}

				yield return 0;

				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
			}
			
			// INSTALLED ASSET DOWNLOAD
			WWWFile.Result ret = WWWFile.LoadFrom_File_or_Location (WWWFile.TYPE.UTF8, filePath, version, WWWFile.Location.CreateNet (url), 48);
			while (!ret.Value.IsDone) {
				taskHandle.SetProgress (0.5F * ret.Value.Progress);
				yield return 0;
				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
			}
			
			// A decrypt failure here ends without opening any storage for the table, while later
			// failures open it with null.
			if (ret.Value.IsSucceed) {
				string jsonText = null;				
				try {
					jsonText = CipherSimple.decrypt (ret.Value.Utf8, OpenStorageDecryptTransform);
				} catch (Exception e) {
					Debug.LogWarning (string.Format ("{0}_LOAD_FROM_WWW_EXCEPT:{1}", typenameFromServer, e));
					taskHandle.Complete ();
					yield break;
				}
				
				Newtonsoft.Json.Linq.JArray jarr = null;
				try{
					jarr = Newtonsoft.Json.Linq.JArray.Parse(jsonText);
				}catch(Exception e) {
					Debug.LogWarning("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#A:" + e);
					Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
					Storage<K, V>.Open (null, getKey, DisposeTag);
					taskHandle.Complete ();
					yield break;
				}
				
				taskHandle.SetProgress (0.7F);
				yield return 0;
				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
				
				V[] array = null;
				try {
					array = jarr.ToObject<V[]>();
				} catch (Exception e) {
					Debug.LogWarning("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#B:" + e);
					Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
					Storage<K, V>.Open (null, getKey, DisposeTag);
					taskHandle.Complete ();
					yield break;
				}
				
				taskHandle.SetProgress (0.75F);
				yield return 0;
				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}				
				
				try {
					// Filtering builds a new array of only the entries the checker accepts; with
					// no checker every entry is kept.
					if (validChecker != null) {
						List<V> validList = new List<V> (array.Length);
						foreach (V value in array) {
							if (validChecker(value)) {
								validList.Add(value);
							}
						}
						array = validList.ToArray ();
					}		
				} catch (Exception e) {
					Debug.LogWarning("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#C:" + e);
					Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
					Storage<K, V>.Open (null, getKey, DisposeTag);
					taskHandle.Complete ();
					yield break;
				}
				
				try {
					Storage<K, V>.Open (array, getKey, DisposeTag);
				} catch (Exception e) {
					Debug.LogWarning("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#D:" + e);
					Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
					Storage<K, V>.Open (null, getKey, DisposeTag);
					taskHandle.Complete ();
					yield break;
				}
				
				taskHandle.SetProgress (0.8F);
				yield return 0;
				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
				
				// SAVE ASSET FILE
				string bakedValue = CipherSimple.encrypt (JsonConvert.SerializeObject (array), OpenStorageEncryptTransform);
				// The cache holds the filtered array re-serialized and encrypted with the shared
				// transform, so it contains only this device's entries and is read back later
				// without filtering.
				File.WriteAllText (cachePath, bakedValue);
				
				// FINISH
				taskHandle.Complete ();
				yield break;
			} else {
				// A failed load completes with no storage opened for the table and no failure flag
				// set.
				taskHandle.Complete ();
			}
		}

		/// <summary>
		/// Synchronous helper for callers holding decrypted JSON text: parses an array of V and
		/// opens the storage. Any exception in parsing, conversion or opening is logged, the
		/// storage is opened with null instead, and false is returned.
		/// </summary>
		public static bool OpenStorage<K, V>(string jsonText, Storage<K, V>.GetKeyCallback getKey, string filePath = null) where V : class
		{
			try {
				Newtonsoft.Json.Linq.JArray jarr = Newtonsoft.Json.Linq.JArray.Parse(jsonText);
				V[] array = jarr.ToObject<V[]>();
				OpenStorageManually<K, V>(jsonText, jarr, array, getKey, filePath);
				return true;
			} catch (Exception e) {
				Debug.LogWarning (e);
				Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
				Storage<K, V>.Open(null, getKey, DisposeTag);
				return false;
			}
		}

		/// <summary>
		/// Opens the storage from an already converted array under DisposeTag, so
		/// CloseAssetStorages also disposes it.
		/// </summary>
		public static void OpenStorageManually<K, V>(string jsonText, Newtonsoft.Json.Linq.JArray jarr, V[] array, Storage<K, V>.GetKeyCallback getKey, string filePath = null) where V : class
		{
			Storage<K, V>.Open(array, getKey, DisposeTag);
		}

		/// <summary>
		/// Same work as OpenStorage spread over frames on the coroutine manager; the callback
		/// reports Ok or Except.
		/// </summary>
		public static void OpenStorageAsync<K, V>(CancellableSignal signal, string jsonText, Storage<K, V>.GetKeyCallback getKey, Action<OPEN_STORAGE_ASYNC_RESULT> callback, string filePath = null) where V : class
		{
			CoroutineTaskManager.AddTask(OnOpenStorageAsync(signal, jsonText, getKey, callback, filePath));
		}
		
		public enum OPEN_STORAGE_ASYNC_RESULT
		{
			Ok,Except
		}

		private static IEnumerator OnOpenStorageAsync<K, V>(CancellableSignal signal, string jsonText, Storage<K, V>.GetKeyCallback getKey, Action<OPEN_STORAGE_ASYNC_RESULT> callback, string filePath = null) where V : class
		{
			if (CancellableSignal.IsCanceled (signal)) {
				yield break;
			}

			// A null or empty text skips parsing, leaves the array null and still reports Ok after
			// opening the storage with null. A parse or conversion error is logged and reported as
			// Except, and the storage is opened with whatever array was built. If the signal is
			// cancelled at any yield, the storage may be left unopened and the callback is never
			// called.
			OPEN_STORAGE_ASYNC_RESULT ret = OPEN_STORAGE_ASYNC_RESULT.Ok;

			Newtonsoft.Json.Linq.JArray jarr = null;
			V[] array = null;
			if (!string.IsNullOrEmpty (jsonText)) {
				try {
					jarr = Newtonsoft.Json.Linq.JArray.Parse (jsonText);
				} catch (Exception e) {
					Debug.LogWarning(e);
					Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
					ret = OPEN_STORAGE_ASYNC_RESULT.Except;
				}

				yield return 0;

				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
			}

			if (jarr != null) {
				try {
					array = jarr.ToObject<V[]>();
				} catch (Exception e) {
					Debug.LogWarning(e);
					Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
					ret = OPEN_STORAGE_ASYNC_RESULT.Except;
				}
				
				yield return 0;
				
				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
			}

			Storage<K, V>.Open(array, getKey, DisposeTag);
			yield return 0;

			if (CancellableSignal.IsCanceled (signal)) {
				yield break;
			}

			if (callback != null) {
				callback (ret);
			}
		}

		/// <summary>
		/// Disposes every storage opened with the shared tag.
		/// </summary>
		public static void CloseAssetStorages ()
		{
			DisposeMap.DisposeAllByTag (DisposeTag);
		}

		/// <summary>
		/// Builds the ordered list of content openers for chapter 3. Each returns true when
		/// finished; false makes OnOpenContents call it again on the next frame. The first reads
		/// the game config storage, so chapter 2 must have opened it, and most openers catch and
		/// log their own exceptions so one failing control does not stop the rest.
		/// </summary>
		private static List<OnOpenContentsCallback> OpenAssetContents (CancellableSignal signal)
		{
			List<OnOpenContentsCallback> assetOpenWorks = new List<OnOpenContentsCallback> (32);

			assetOpenWorks.Add (delegate {

				try {
					// The config entry with code 25002 holds a version string; if
					// VersionControl.IsLessVersion returns true for it, State becomes
					// UpdatedClientVersion and the signal is cancelled. Any exception here is
					// logged and the check skipped. The settings below are still applied in this
					// call, since the cancel is only seen after the frame.
					short versionCode = 25002;
					string version = Storage<short, GameConfigData>.Find (versionCode).stringValue;
					if (VersionControl.IsLessVersion (version)) {
						State = AssetControl.STATE.UpdatedClientVersion;
						CancellableSignal.Cancel (signal);
					}
				} catch (Exception e) {
					Debug.LogWarning (e);
				}

				// Each line hands ConfigControl.GetSafe the field's current value along with a
				// GameConfig key and stores the result back in the same field.
				SystemControl.RestartDelay = ConfigControl.GetSafe (SystemControl.RestartDelay, com.quaretra.superstar.client.model.type.GameConfig.TIMER_RESTART);
				NetworkControl.TimeSyncCheckRange = ConfigControl.GetSafe (NetworkControl.TimeSyncCheckRange, com.quaretra.superstar.client.model.type.GameConfig.TIMER_TIME_SYNC);
				WordFilterControl.ReplacedChar = ConfigControl.GetSafe (WordFilterControl.ReplacedChar, com.quaretra.superstar.client.model.type.GameConfig.FILTER_CHARACTOR);
				LoginControl.NicknameMinLength = ConfigControl.GetSafe (LoginControl.NicknameMinLength, com.quaretra.superstar.client.model.type.GameConfig.NICKNAME_MINIMUM_LENGTH);
				LoginControl.NicknameMaxLength = ConfigControl.GetSafe (LoginControl.NicknameMaxLength, com.quaretra.superstar.client.model.type.GameConfig.NICKNAME_MAXIMUM_LENGTH);
				LoginControl.PasswordMinLength = ConfigControl.GetSafe (LoginControl.PasswordMinLength, com.quaretra.superstar.client.model.type.GameConfig.MIN_PASSWORD_COUNT);
				LoginControl.PasswordMaxLength = ConfigControl.GetSafe (LoginControl.PasswordMaxLength, com.quaretra.superstar.client.model.type.GameConfig.MAX_PASSWORD_COUNT);
				UserControl.NicknameChangeDiamondCost = ConfigControl.GetSafe (UserControl.NicknameChangeDiamondCost, com.quaretra.superstar.client.model.type.GameConfig.NICKNAME_CHANGE_DIAMOND_COST);
				UserControl.InitMaxCardInvenCount = ConfigControl.GetSafe (UserControl.InitMaxCardInvenCount, com.quaretra.superstar.client.model.type.GameConfig.INIT_MAX_CARD_INVENTORY);
				UserControl.MaxCardInvenExpandCount = ConfigControl.GetSafe (UserControl.MaxCardInvenExpandCount, com.quaretra.superstar.client.model.type.GameConfig.MAX_EXPAND_CARD_INVENTORY);
				UserControl.MaxRechagableHeadphone = ConfigControl.GetSafe (UserControl.MaxRechagableHeadphone, com.quaretra.superstar.client.model.type.GameConfig.MAX_RECHARGABBLE_HEADPHONE);
				UserControl.HeadphoneChargeTermMs = ConfigControl.GetSafe (UserControl.HeadphoneChargeTermMs, com.quaretra.superstar.client.model.type.GameConfig.HEADPHONE_RECHARGE_PERIOD);
				IngameView.JudgementScoreMiss = ConfigControl.GetSafe (IngameView.JudgementScoreMiss, com.quaretra.superstar.client.model.type.GameConfig.JUDGEMENT_SCORE_MISS);
				IngameView.JudgementScoreGood = ConfigControl.GetSafe (IngameView.JudgementScoreGood, com.quaretra.superstar.client.model.type.GameConfig.JUDGEMENT_SCORE_GOOD);
				IngameView.JudgementScorePerfect = ConfigControl.GetSafe (IngameView.JudgementScorePerfect, com.quaretra.superstar.client.model.type.GameConfig.JUDGEMENT_SCORE_PERFECT);
				IngameView.JudgementScoreSuperPerfect = ConfigControl.GetSafe (IngameView.JudgementScoreSuperPerfect, com.quaretra.superstar.client.model.type.GameConfig.JUDGEMENT_SCORE_SPERFECT);
				IngameView.CardBalanceValue = ConfigControl.GetSafe (IngameView.CardBalanceValue, com.quaretra.superstar.client.model.type.GameConfig.CARD_BALANCE_VALUE);
				IngameView.NoteBalanceValue = ConfigControl.GetSafe (IngameView.NoteBalanceValue, com.quaretra.superstar.client.model.type.GameConfig.NOTE_BALANCE_VALUE);
				IngameView.DifficultyBonusEasy = ConfigControl.GetSafe (IngameView.DifficultyBonusEasy, com.quaretra.superstar.client.model.type.GameConfig.DIFFICULT_BONUS_EASY);
				IngameView.DifficultyBonusNormal = ConfigControl.GetSafe (IngameView.DifficultyBonusNormal, com.quaretra.superstar.client.model.type.GameConfig.DIFFICULT_BONUS_NORMAL);
				IngameView.DifficultyBonusHard = ConfigControl.GetSafe (IngameView.DifficultyBonusHard, com.quaretra.superstar.client.model.type.GameConfig.DIFFICULT_BONUS_HARD);
				IngameView.FeverLevel_1_Score = ConfigControl.GetSafe (IngameView.FeverLevel_1_Score, com.quaretra.superstar.client.model.type.GameConfig.FEVER_LEVEL_SCORE_1);
				IngameView.FeverLevel_2_Score = ConfigControl.GetSafe (IngameView.FeverLevel_2_Score, com.quaretra.superstar.client.model.type.GameConfig.FEVER_LEVEL_SCORE_2);
				IngameView.FeverLevel_3_Score = ConfigControl.GetSafe (IngameView.FeverLevel_3_Score, com.quaretra.superstar.client.model.type.GameConfig.FEVER_LEVEL_SCORE_3);
				IngameView.FeverLevel_4_Score = ConfigControl.GetSafe (IngameView.FeverLevel_4_Score, com.quaretra.superstar.client.model.type.GameConfig.FEVER_LEVEL_SCORE_4);
				IngameView.FeverLevelEnterCount = ConfigControl.GetSafe (IngameView.FeverLevelEnterCount, com.quaretra.superstar.client.model.type.GameConfig.FEVER_LEVEL_ENTER_COUNT);
				IngameView.FeverLevel_1_Enter = ConfigControl.GetSafe (IngameView.FeverLevel_1_Enter, com.quaretra.superstar.client.model.type.GameConfig.FEVER_LEVEL_ENTER_1);
				IngameView.FeverLevel_2_Enter = ConfigControl.GetSafe (IngameView.FeverLevel_2_Enter, com.quaretra.superstar.client.model.type.GameConfig.FEVER_LEVEL_ENTER_2);
				IngameView.FeverLevel_3_Enter = ConfigControl.GetSafe (IngameView.FeverLevel_3_Enter, com.quaretra.superstar.client.model.type.GameConfig.FEVER_LEVEL_ENTER_3);
				IngameView.FeverLevel_4_Enter = ConfigControl.GetSafe (IngameView.FeverLevel_4_Enter, com.quaretra.superstar.client.model.type.GameConfig.FEVER_LEVEL_ENTER_4);
				IngameView.FeverLevel_5_Enter = ConfigControl.GetSafe (IngameView.FeverLevel_5_Enter, com.quaretra.superstar.client.model.type.GameConfig.FEVER_LEVEL_ENTER_5);
				IngameView.LifeGaugeMax = ConfigControl.GetSafe (IngameView.LifeGaugeMax, com.quaretra.superstar.client.model.type.GameConfig.LIFE_GAUGE);
				IngameView.LifeGaugeEasyPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeEasyPenalty, com.quaretra.superstar.client.model.type.GameConfig.LIFE_EASY_PENALTY);
				IngameView.LifeGaugeEasyRecover = ConfigControl.GetSafe (IngameView.LifeGaugeEasyRecover, com.quaretra.superstar.client.model.type.GameConfig.LIFE_EASY_RECOVER);
				IngameView.LifeGaugeEasyCardPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeEasyCardPenalty, com.quaretra.superstar.client.model.type.GameConfig.LIFE_EASY_CARD_PENALTY);
				IngameView.LifeGaugeEasyCardRecover = ConfigControl.GetSafe (IngameView.LifeGaugeEasyCardRecover, com.quaretra.superstar.client.model.type.GameConfig.LIFE_EASY_CARD_RECOVER);
				IngameView.LifeGaugeNormalPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeNormalPenalty, com.quaretra.superstar.client.model.type.GameConfig.LIFE_NORMAL_PENALTY);
				IngameView.LifeGaugeNormalRecover = ConfigControl.GetSafe (IngameView.LifeGaugeNormalRecover, com.quaretra.superstar.client.model.type.GameConfig.LIFE_NORMAL_RECOVER);
				IngameView.LifeGaugeNormalCardPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeNormalCardPenalty, com.quaretra.superstar.client.model.type.GameConfig.LIFE_NORMAL_CARD_PENALTY);
				IngameView.LifeGaugeNormalCardRecover = ConfigControl.GetSafe (IngameView.LifeGaugeNormalCardRecover, com.quaretra.superstar.client.model.type.GameConfig.LIFE_NORMAL_CARD_RECOVER);
				IngameView.LifeGaugeHardPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeHardPenalty, com.quaretra.superstar.client.model.type.GameConfig.LIFE_HARD_PENALTY);
				IngameView.LifeGaugeHardRecover = ConfigControl.GetSafe (IngameView.LifeGaugeHardRecover, com.quaretra.superstar.client.model.type.GameConfig.LIFE_HARD_RECOVER);
				IngameView.LifeGaugeHardCardPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeHardCardPenalty, com.quaretra.superstar.client.model.type.GameConfig.LIFE_HARD_CARD_PENALTY);
				IngameView.LifeGaugeHardCardRecover = ConfigControl.GetSafe (IngameView.LifeGaugeHardCardRecover, com.quaretra.superstar.client.model.type.GameConfig.LIFE_HARD_CARD_RECOVER);
				IngameView.JudgementLifeGood = ConfigControl.GetSafe (IngameView.JudgementLifeGood, com.quaretra.superstar.client.model.type.GameConfig.LIFE_JUDGEMENT_GOOD);
				IngameView.JudgementLifePerfect = ConfigControl.GetSafe (IngameView.JudgementLifePerfect, com.quaretra.superstar.client.model.type.GameConfig.LIFE_JUDGEMENT_PERFECT);
				IngameView.JudgementLifeSuperPerfect = ConfigControl.GetSafe (IngameView.JudgementLifeSuperPerfect, com.quaretra.superstar.client.model.type.GameConfig.LIFE_JUDGEMENT_SPERFECT);
				GameControl.RPBonus = ConfigControl.GetSafe (GameControl.RPBonus, com.quaretra.superstar.client.model.type.GameConfig.RP_BONUS);
				GameControl.RPBonusRevision = ConfigControl.GetSafe (GameControl.RPBonusRevision, com.quaretra.superstar.client.model.type.GameConfig.RP_BONUS_REVISION);
				GameControl.RPBonusEasy = ConfigControl.GetSafe (GameControl.RPBonusEasy, com.quaretra.superstar.client.model.type.GameConfig.RP_BONUS_EASY);
				GameControl.RPBonusNormal = ConfigControl.GetSafe (GameControl.RPBonusNormal, com.quaretra.superstar.client.model.type.GameConfig.RP_BONUS_NORMAL);
				GameControl.RPBonusHard = ConfigControl.GetSafe (GameControl.RPBonusHard, com.quaretra.superstar.client.model.type.GameConfig.RP_BONUS_HARD);

				try {
					GroupControl.IsExistCard = false;
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				
				InventoryControl.MaxCardLevel = ConfigControl.GetSafe (InventoryControl.MaxCardLevel, com.quaretra.superstar.client.model.type.GameConfig.MAX_CARD_LEVEL);
				InventoryControl.MaxRCardLevel = ConfigControl.GetSafe (InventoryControl.MaxRCardLevel, com.quaretra.superstar.client.model.type.GameConfig.MAX_R_CARD_LEVEL);
				InventoryControl.MaxThemeLevel = ConfigControl.GetSafe (InventoryControl.MaxThemeLevel, com.quaretra.superstar.client.model.type.GameConfig.MAX_THEME_LEVEL);

				// The list is created when null and then gets three values appended, first, second
				// and third, each read with 0 as the value passed to GetSafe; it is not cleared
				// here.
				if (InventoryControl.ThemeAbilityValues == null) {
					InventoryControl.ThemeAbilityValues = new List<int>();
				}

				try {
					InventoryControl.ThemeAbilityValues.Add(ConfigControl.GetSafe(0, com.quaretra.superstar.client.model.type.GameConfig.THEME_ABILITY_VALUE_FIRST));
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				
				try {
					InventoryControl.ThemeAbilityValues.Add(ConfigControl.GetSafe(0, com.quaretra.superstar.client.model.type.GameConfig.THEME_ABILITY_VALUE_SECOND));
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				
				try {
					InventoryControl.ThemeAbilityValues.Add(ConfigControl.GetSafe(0, com.quaretra.superstar.client.model.type.GameConfig.THEME_ABILITY_VALUE_THIRD));
				} catch (Exception e) {
					Debug.LogWarning (e);
				}

				InventoryControl.MaxCardScore = ConfigControl.GetSafe (InventoryControl.MaxCardScore, com.quaretra.superstar.client.model.type.GameConfig.MAX_CARD_SCORE_VALUE);
				InventoryControl.MaxCardEnergy = ConfigControl.GetSafe (InventoryControl.MaxCardEnergy, com.quaretra.superstar.client.model.type.GameConfig.MAX_CARD_ENERGY_VALUE);
				InventoryControl.MinRCardScore = ConfigControl.GetSafe (InventoryControl.MinRCardScore, com.quaretra.superstar.client.model.type.GameConfig.MIN_R_CARD_SCORE_VALUE);
				InventoryControl.MaxRCardScore = ConfigControl.GetSafe (InventoryControl.MaxRCardScore, com.quaretra.superstar.client.model.type.GameConfig.MAX_R_CARD_SCORE_VALUE);
				InventoryControl.MaxRCardTierRange = ConfigControl.GetSafe (InventoryControl.MaxRCardTierRange, com.quaretra.superstar.client.model.type.GameConfig.MAX_R_CARD_TIER_RANGE);
				InventoryControl.MaxMaterial = ConfigControl.GetSafe (InventoryControl.MaxMaterial, com.quaretra.superstar.client.model.type.GameConfig.MAX_MATERIAL_CARD);
				InventoryControl.Intensify_Percent_1 = ConfigControl.GetSafe (InventoryControl.Intensify_Percent_1, com.quaretra.superstar.client.model.type.GameConfig.INTENSIFY_PERCENT_1);
				InventoryControl.Intensify_Percent_2 = ConfigControl.GetSafe (InventoryControl.Intensify_Percent_2, com.quaretra.superstar.client.model.type.GameConfig.INTENSIFY_PERCENT_2);
				InventoryControl.Intensify_Percent_3 = ConfigControl.GetSafe (InventoryControl.Intensify_Percent_3, com.quaretra.superstar.client.model.type.GameConfig.INTENSIFY_PERCENT_3);
				InventoryControl.Intensify_Percent_4 = ConfigControl.GetSafe (InventoryControl.Intensify_Percent_4, com.quaretra.superstar.client.model.type.GameConfig.INTENSIFY_PERCENT_4);
				LeagueWeeklyControl.MaxCount = ConfigControl.GetSafe (LeagueWeeklyControl.MaxCount, com.quaretra.superstar.client.model.type.GameConfig.LEAGUE_WEEKLY_MAX_MEMBER_COUNT);
				LeagueWeeklyControl.ForcedPromote = ConfigControl.GetSafe (LeagueWeeklyControl.ForcedPromote, com.quaretra.superstar.client.model.type.GameConfig.LEAGUE_WEEKLY_FORCED_PROMOTE);
				TutorialControl.TutorialMusicCode = ConfigControl.GetSafe (TutorialControl.TutorialMusicCode, com.quaretra.superstar.client.model.type.GameConfig.TUTORIAL_MUSIC_ID);
				MessageControl.RefreshInterval = ConfigControl.GetSafe (MessageControl.RefreshInterval, com.quaretra.superstar.client.model.type.GameConfig.MESSAGE_REFRESH_INTERVAL);
				EventStepControl.GiftBoxCode = ConfigControl.GetSafe (EventStepControl.GiftBoxCode, com.quaretra.superstar.client.model.type.GameConfig.ICON_GIFT_BOX_CODE);	
				AttendanceControl.GiftBoxCode = ConfigControl.GetSafe (AttendanceControl.GiftBoxCode, com.quaretra.superstar.client.model.type.GameConfig.ICON_GIFT_BOX_CODE);	
				PromotionControl.CharLength = ConfigControl.GetSafe (PromotionControl.CharLength, com.quaretra.superstar.client.model.type.GameConfig.COUPON_CHAR_LENGTH);
				PromotionControl.IsCouponVisible = ConfigControl.GetSafe (PromotionControl.IsCouponVisible, com.quaretra.superstar.client.model.type.GameConfig.COUPON_VISIBLE);
				MusicControl.LockTerm = ConfigControl.GetSafe (MusicControl.LockTerm, com.quaretra.superstar.client.model.type.GameConfig.MUSIC_LOCK_TERM);
				ViewControl.LoadingTipCount = ConfigControl.GetSafe (ViewControl.LoadingTipCount, com.quaretra.superstar.client.model.type.GameConfig.LOADING_TIP_COUNT);
				ViewControl.LoadingTipTerm = ConfigControl.GetSafe (ViewControl.LoadingTipTerm, com.quaretra.superstar.client.model.type.GameConfig.LOADING_TIP_TERM);
				// The loading tip term is also written to PlayerPrefs and saved at once.
				PlayerPrefs.SetFloat ("tip_Term", ViewControl.LoadingTipTerm);
				PlayerPrefs.Save ();
				return true;
			});

			assetOpenWorks.Add (delegate {
				try {
					ThemeControl.Open ();					
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});
			
			assetOpenWorks.Add (delegate {
				try {
					ArtistControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});
			
			assetOpenWorks.Add (delegate {
				// The one opener that can span frames: GroupControl is opened once, and this entry
				// then repeats each frame until GroupControl.IsDone.
				if (!GroupControl.IsOpened) {
					try {
						GroupControl.Open ();
					} catch (Exception e) {
						Debug.LogWarning (e);
					}
				}
				
				return GroupControl.IsDone;
			});

			assetOpenWorks.Add (delegate {
				try {
					MusicControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});			
		
			assetOpenWorks.Add (delegate {
				try {
					CardIntensifyControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});

			assetOpenWorks.Add (delegate {
				try {
					CardControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});		
			
			assetOpenWorks.Add (delegate {
				try {
					CardStoreControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});		
			
			assetOpenWorks.Add (delegate {
				try {
					CardInvenExpandStoreControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});	
			
			assetOpenWorks.Add (delegate {
				try {
					CashPurchaseEventDataControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});
			
			assetOpenWorks.Add (delegate {
				try {
					DiamondStoreControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});		
			
			assetOpenWorks.Add (delegate {
				try {
					RhythmPointStoreControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});		
			
			assetOpenWorks.Add (delegate {
				try {
					HeadphoneStoreControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});		
			
			assetOpenWorks.Add (delegate {
				try {
					ExtraResourceControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});		

			assetOpenWorks.Add (delegate {
				try {
					InputControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});		
			
			assetOpenWorks.Add (delegate {
				try {
					WordFilterControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});		

			assetOpenWorks.Add (delegate {
				try {
					ResultControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});		

			assetOpenWorks.Add (delegate {
				try {
					HelpControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});		
			
			assetOpenWorks.Add (delegate {
				try {
					HiddenGameControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});				
			assetOpenWorks.Add (delegate {
				try {
					NewsControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});

			assetOpenWorks.Add (delegate {
				try {
					FstTutorControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});

			assetOpenWorks.Add (delegate {
				try {
					IntensifyTimeDataControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});

			assetOpenWorks.Add (delegate {
				try {
					NpcControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});
			
			assetOpenWorks.Add (delegate {
				try {
					LeagueWeeklyRewardControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});
			
			assetOpenWorks.Add (delegate {
				try {
					GameControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});

			assetOpenWorks.Add (delegate {
				try {
					AttendanceControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});
			
			assetOpenWorks.Add (delegate {
				try {
					AttendanceConsecutiveControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});

			assetOpenWorks.Add (delegate {
				try {
					EventControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});
			
			assetOpenWorks.Add (delegate {
				try {
					EventStepControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});

			assetOpenWorks.Add (delegate {
				try {
					PurchasePopupControl.Open ();
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});
			
			assetOpenWorks.Add (delegate {
				try {
					RecommendStoreControl.Open ();
					
					AssetContext.Context context;
					// RecommendStoreControl also takes the version of its table from the asset
					// context.
					if (Bundle.context.TryGetValue (typeof(RecommendStoreData).Name, out context)) {
						RecommendStoreControl.Version = context.version;
					}
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				return true;
			});

			return assetOpenWorks;
		}
		
		/// <summary>
		/// Closes the content controls when Close runs. The list also includes SelectMusicControl,
		/// which is not among the openers above.
		/// </summary>
		private static void CloseAssetContents ()
		{
			ThemeControl.Close ();
			ArtistControl.Close ();
			GroupControl.Close ();
			MusicControl.Close ();
			SelectMusicControl.Close ();
			CardIntensifyControl.Close ();
			CardControl.Close ();
			CardStoreControl.Close ();
			CardInvenExpandStoreControl.Close ();			
			DiamondStoreControl.Close ();
			RhythmPointStoreControl.Close ();
			HeadphoneStoreControl.Close ();
			ExtraResourceControl.Close ();
			InputControl.Close ();
			WordFilterControl.Close ();
			ResultControl.Close ();
			HelpControl.Close ();
			HiddenGameControl.Close ();
			NewsControl.Close ();
			FstTutorControl.Close ();
			NpcControl.Close ();
			LeagueWeeklyRewardControl.Close ();
			GameControl.Close ();
			AttendanceControl.Close ();
			AttendanceConsecutiveControl.Close (); 
			EventControl.Close ();
			EventStepControl.Close ();
			PurchasePopupControl.Close ();
			RecommendStoreControl.Close ();
			IntensifyTimeDataControl.Close ();
			CashPurchaseEventDataControl.Close ();
		}

		/// <summary>
		/// Runs the openers in order, at most one call per frame; i advances only on true, so an
		/// opener returning false is retried. Progress is the share finished, for example 15 of 30
		/// gives 0.5 of chapter 3, and a cancel raised by an opener, such as the version check,
		/// ends the loop after that frame.
		/// </summary>
		private static IEnumerator OnOpenContents(CancellableSignal signal)
		{
			List<OnOpenContentsCallback> works = OpenAssetContents(signal);
			int i = 0;
			int count = works.Count;
			while(i < count) {
				if(works[i]()){
					i++;
				}

				SetSubProgress((float)i/(float)count);
				yield return 0;

				if(CancellableSignal.IsCanceled(signal)){
					yield break;
				}
			}
		}
		
		private delegate bool OnOpenContentsCallback();

		/// <summary>
		/// Load states reported by State; Except and UpdatedClientVersion are set when the load
		/// stops early, and only Done means every stage finished.
		/// </summary>
		public enum STATE
		{
			None = 0,
			Network,
			OpenStorage,
			OpenContents,
			Download,
			Done,
			Except,
			UpdatedClientVersion
		}

		/// <summary>
		/// Takes up to count paths off the front of the queue, removing each, queues the downloads
		/// that are needed on one WWWFileWaiting and waits for them. The scan uses shares of
		/// 1/count: a null path or a built-in file counts as a full share, a network download
		/// starts with a tenth of one, and a path in any other status adds nothing. After the scan
		/// the rest of the stage follows waiter.Progress.
		/// </summary>
		private static IEnumerator OnDownload (CancellableSignal signal, int count)
		{
			bool isFailed = false;
			WWWFileWaiting waiter = new WWWFileWaiting ();

			// Any failed file sets isFailed; the wait loop then cancels the remaining downloads,
			// and the whole open fails with State Except.
			WWWFile.OnResultCallback errCheckerCallback = delegate (WWWFile.Result ret) {
				if (!ret.Value.IsSucceed) {
					Debug.LogWarning ("DOWNLOAD_FAILED:" + ret.Value.Except + ", ERR:" + ret.Value.Error + ", URL:" + ret.Value.Url + ", FILE:" + ret.Value.FilePath);
					isFailed = true;
				}
			};

			/**
			 * DOWNLOAD ASSET BUNDLE
			 */
			HashSet<string> duplicationChecker = new HashSet<string>();
			// With count 100 each share is 0.01; if 40 paths of the batch need the network and the
			// rest are in other statuses, the scan ends at 40 * 0.001 = 0.04 and the remaining
			// 0.96 tracks the waiter's progress.
			float progressMomentumRate = 1F / count;
			float progressMomentumRate_01 = progressMomentumRate * 0.1F;
			float progress = 0F;
			int cnt = 0;
			LinkedListNode<WWWFile.DownloadPath> node = DownloadPathList.First;
			for (int n = 0; n < count && node != null; n ++) {
				WWWFile.DownloadPath path = node.Value;
				if (path != null) {
					string url = path._UnsafeAccess_Url ();
					string filePath = path._UnsafeAccess_FilePath ();
					string version = path._UnsafeAccess_Version ();
					bool isIgnoreShared = path._UnsafeAccess_IgnoreShared ();
					// The HashSet passed here is new for each call, so whatever CheckStatus
					// records in it lasts only for this batch.
					WWWFile.DownloadPath.STATUS state = path.CheckStatus (DownloadUrlChecker, duplicationChecker);

					if (state == WWWFile.DownloadPath.STATUS.Requiring) {
						// Built-in files are counted as done without a download.
						if (path._UnsafeAccess_IsBuiltIn ()) {
							progress += progressMomentumRate;
						} else {
							IsDownloading = true;
							// Waits for TryDownload before the first network fetch; once it has
							// been called this loop exits at once for later paths.
							for (;;) {
								if (!IsRequireTryDownload) {
									break;
								}

								yield return 0;

								if (CancellableSignal.IsCanceled (signal)) {
									yield break;
								}
							}

							progress += progressMomentumRate_01;
							waiter.Add (WWWFile.LoadFrom_File_or_Location (WWWFile.TYPE.UTF8, filePath, version, WWWFile.Location.CreateNet (url), 50, WWWFile.ORDER.REMOVE, errCheckerCallback));
						}
					}

					// Every 20 non-null paths the progress is shown and a frame yielded, so a scan
					// of 100 paths spreads over five frames; on cancel the downloads already
					// queued are cancelled.
					if (20 == ++cnt) {
						cnt = 0;
						SetSubProgress (progress);
						yield return 0;
						if (CancellableSignal.IsCanceled (signal)) {
							waiter.Cancel ();
							yield break;
						}
					}
				} else {
					progress += progressMomentumRate;
				}

				// The node is removed after reading its Next, so the traversal continues while the
				// queue shrinks.
				LinkedListNode<WWWFile.DownloadPath> nodeTemp = node;
				node = node.Next;
				DownloadPathList.Remove (nodeTemp);
			}

			SetSubProgress (progress);

			float progressRemain = 1F - progress;
			float progressRemainStart = progress;
			// Downloads start only after the whole batch is queued.
			waiter.Start ();
			for (;;) {
				if (waiter.IsDone) {
					break;
				}

				progress = progressRemainStart + (waiter.Progress * progressRemain);
				SetSubProgress (progress);
				yield return 0;

				if (CancellableSignal.IsCanceled (signal)) {
					waiter.Cancel ();
					yield break;
				}

				// Checked after each frame, so one failure stops the batch even while other files
				// are still running.
				if (isFailed) {
					waiter.Cancel ();
					break;
				}
			}

			if (isFailed) {
				CancellableSignal.Cancel (signal);
				State = STATE.Except;
			}
		}

		/// <summary>
		/// Stored in PlayerPrefs with a default of 0; the PlayerPrefs.DeleteAll in Uninstall resets
		/// it.
		/// </summary>
		public static int InstalledAssetVersion {
			get {
				return PlayerPrefs.GetInt ("ver_asset_i", 0);
			}

			set {
				PlayerPrefs.SetInt ("ver_asset_i", value);
			}
		}

		/// <summary>
		/// True whenever the server's asset version differs from the last fully loaded one, in
		/// either direction.
		/// </summary>
		public static bool IsUpdating {
			get {
				return Client.assetVersion != InstalledAssetVersion;
			}
		}

		/// <summary>
		/// Releases every wait loop in this class; the flag stays false until Open is called again.
		/// </summary>
		public static void TryDownload ()
		{
			IsRequireTryDownload = false;
		}

		/// <summary>
		/// Fetches a music entry's files in the background. The signal is built with a condition
		/// that holds once IsOpened is false, and it is returned so the caller can cancel it too.
		/// </summary>
		public static CancellableSignal DownloadMusic (MusicControl.Data data, Action<float, bool, bool> callback)
		{
			CancellableSignal signal = new CancellableSignal (() => !IsOpened);
			CoroutineTaskManager.AddTask (OnDownloadMusic (signal, data, callback));
			return signal;
		}

		/// <summary>
		/// Queues the image, sound and three sequence files, skipping null paths, and gives each
		/// the path's own list of locations. callback gets (progress, false, false) each frame
		/// while running and (progress, true, isFailed) once at the end; a cancel ends it with no
		/// final callback.
		/// </summary>
		private static IEnumerator OnDownloadMusic (CancellableSignal signal, MusicControl.Data data, Action<float, bool, bool> callback)
		{
			bool isFailed = false;
			WWWFileWaiting waiter = new WWWFileWaiting ();

			WWWFile.OnResultCallback errCheckerCallback = delegate (WWWFile.Result ret) {
				if (!ret.Value.IsSucceed) {
					Debug.LogWarning ("DOWNLOAD_FAILED:" + ret.Value.Except + ", ERR:" + ret.Value.Error + ", URL:" + ret.Value.Url + ", FILE:" + ret.Value.FilePath);
					isFailed = true;
				}
			};

			WWWFile.DownloadPath[] paths = new WWWFile.DownloadPath[]{ data.ImageDownloadPath, data.SoundDownloadPath, data.SeqDownloadPathEasy, data.SeqDownloadPathNormal, data.SeqDownloadPathHard };

			for (int n = 0, count = paths.Length; n < count; n ++) {
				WWWFile.DownloadPath path = paths[n];

				if (path != null) {
					waiter.Add (WWWFile.LoadFrom_File_or_Location (WWWFile.TYPE.UTF8, path._UnsafeAccess_FilePath (), path._UnsafeAccess_Version (), path._UnsafeAccess_Locations (), 50, WWWFile.ORDER.REMOVE, errCheckerCallback));
				}
			}

			waiter.Start ();
			for (;;) {
				if (waiter.IsDone) {
					break;
				}

				yield return 0;

				if (CancellableSignal.IsCanceled (signal)) {
					waiter.Cancel ();
					yield break;
				}

				if (isFailed) {
					waiter.Cancel ();
					break;
				}

				if (callback != null) {
					callback (waiter.Progress, false, false);
				}
			}

			if (callback != null) {
				callback (waiter.Progress, true, isFailed);
			}
		}

		/// <summary>
		/// Queues each non-null path as a texture load that may be served from memory, file or
		/// network, and calls callback once the waiter reports completion; the method itself
		/// returns immediately.
		/// </summary>
		public static void PreloadTexture (IEnumerable<WWWFile.DownloadPath> enumerator, Action callback)
		{
			WWWFileWaiting waiter = new WWWFileWaiting ();
			foreach (WWWFile.DownloadPath path in enumerator) {
				if (path != null) {
					waiter.Add (WWWFile.LoadFrom_Ram_or_File_or_Location (WWWFile.TYPE.TEXTURE, path._UnsafeAccess_Url (), path._UnsafeAccess_FilePath (), path._UnsafeAccess_Version (), path._UnsafeAccess_Locations (), 0, WWWFile.ORDER.REMOVE, null));
				}
			}

			waiter.Callback = delegate(WWWFileWaiting wait) {
				callback ();
			};
			waiter.Start ();
		}

		/// <summary>
		/// Adds only when both list and path are non-null.
		/// </summary>
		public static void AddPathSafe (List<WWWFile.DownloadPath> list, WWWFile.DownloadPath path)
		{
			if (list != null && path != null) {
				list.Add (path);
			}
		}

		/// <summary>
		/// Clears all PlayerPrefs, which includes the installed asset version and the tip term,
		/// then deletes the temp and document trees; a failed delete is logged and the method moves
		/// on.
		/// </summary>
		public static void Uninstall ()
		{
			PlayerPrefs.DeleteAll ();

			if (Directory.Exists(PATH_FOLDER_TEMP)) {
				try {
					Directory.Delete(PATH_FOLDER_TEMP, true);
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
			}

			if (Directory.Exists (PATH_FOLDER_DOCUMENT)) {
				try {
					Directory.Delete (PATH_FOLDER_DOCUMENT, true);
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
			}
		}

		/// <summary>
		/// Language-specific image paths append language.value after an underscore, for example
		/// succeed_&lt;value&gt;.i.bytes in the intensify folder.
		/// </summary>
		public static string MakeIntensifySucceed (LanguageData language)
		{
			return string.Format ("{0}succeed_{1}.i.bytes", PATH_FOLDER_IMAGE_INTENSIFY, language.value);
		}

		public static string MakeIntensifySucceed_R (LanguageData language)
		{
			return string.Format ("{0}succeed_r_{1}.i.bytes", PATH_FOLDER_IMAGE_INTENSIFY, language.value);
		}

		public static string MakeIntensifyFailed (LanguageData language)
		{
			return string.Format ("{0}failed_{1}.i.bytes", PATH_FOLDER_IMAGE_INTENSIFY, language.value);
		}

		public static string MakeResultNoteTitle (LanguageData language)
		{
			return string.Format ("{0}note_title_{1}.i.bytes", PATH_FOLDER_IMAGE_RESULT, language.value);
		}

		public static string MakeResultNoteType (int type, LanguageData language)
		{
			// The note image name carries both the type number and the language: type 2 gives
			// note_2_<value>.i.bytes.
			return string.Format ("{0}note_{1}_{2}.i.bytes", PATH_FOLDER_IMAGE_RESULT, type, language.value);
		}

		public static string MakeResultCleared (LanguageData language)
		{
			return string.Format ("{0}cleared_{1}.i.bytes", PATH_FOLDER_IMAGE_RESULT, language.value);
		}

		public static string MakeResultFailed (LanguageData language)
		{
			return string.Format ("{0}failed_{1}.i.bytes", PATH_FOLDER_IMAGE_RESULT, language.value);
		}

		public static string MakeTutorialFilePath (string id)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_TUTORIAL, id);
		}
		
		/// <summary>
		/// Indexed tutorial pages: index 3 with language "en" gives tutorial/3_en.i.bytes.
		/// </summary>
		public static string MakeTutorialFilePath (int index, string language)
		{
			return string.Format ("{0}{1}_{2}.i.bytes", PATH_FOLDER_IMAGE_TUTORIAL, index, language);
		}
		
		public static string MakeFstLoginTutFilePath (int index, string language)
		{
			return string.Format ("{0}{1}_{2}.i.bytes", PATH_FOLDER_IMAGE_FSTLOGIN, index, language);
		}

		public static string MakeArtistNameImageFilePath (int code)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_ARTIST_NAME, code);
		}

		public static string MakeArtistSmallEmptyFilePath (short code)
		{
			return string.Format ("{0}{1}_s.i.bytes", PATH_FOLDER_IMAGE_ARTIST_EMPTY, code);
		}

		public static string MakeArtistLargeEmptyFilePath (short code)
		{
			return string.Format ("{0}{1}_l.i.bytes", PATH_FOLDER_IMAGE_ARTIST_EMPTY, code);
		}
		
		public static string MakeProfileImageFilePath (short code)
		{
			return string.Format ("{0}{1}_p.i.bytes", PATH_FOLDER_IMAGE_ARTIST_PROFILE, code);
		}

		public static string MakeThemeSmallNameImageFilePath (short code)
		{
			return string.Format ("{0}{1}_s.i.bytes", PATH_FOLDER_IMAGE_THEME_NAME, code);
		}

		public static string MakeThemeLargeNameImageFilePath (short code)
		{
			return string.Format ("{0}{1}_l.i.bytes", PATH_FOLDER_IMAGE_THEME_NAME, code);
		}

		/// <summary>
		/// Card images use _s and _l suffixes for the small and large variants: code 1203 gives
		/// card/1203_s.i.bytes and card/1203_l.i.bytes.
		/// </summary>
		public static string MakeCardSmallImageFilePath (int code)
		{
			return string.Format ("{0}{1}_s.i.bytes", PATH_FOLDER_IMAGE_CARD, code);
		}
		
		public static string MakeCardLargeImageFilePath (int code)
		{
			return string.Format ("{0}{1}_l.i.bytes", PATH_FOLDER_IMAGE_CARD, code);
		}

		public static string MakeGroupNameImageFilePath (int code)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_GROUP_NAME, code);
		}

		public static string MakeEmblemImageFilePath (int code)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_EMBLEM, code);
		}		

		public static string MakeEmblemLargeImageFilePath (int code)
		{
			return string.Format ("{0}{1}_l.i.bytes", PATH_FOLDER_IMAGE_EMBLEM, code);
		}

		public static string MakeForceClearImageFilePath (short code)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_FORCE_CLEAR, code);
		}

		public static string MakeAlbumImageFilePath (int code)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_ALBUM, code);
		}

		public static string MakeMusicImageFilePath (int code)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_MUSIC, code);
		}

		public static string MakeSeqEasyFilePath (int code)
		{
			// Sequence files differ only by suffix, easy _4, normal _7 and hard _13, so code 57
			// gives seq/57_4.seq, 57_7.seq and 57_13.seq.
			return string.Format ("{0}{1}_4.seq", PATH_FOLDER_SEQ, code);
		}

		public static string MakeSeqNormalFilePath (int code)
		{
			return string.Format ("{0}{1}_7.seq", PATH_FOLDER_SEQ, code);
		}
		
		public static string MakeSeqHardFilePath (int code)
		{
			return string.Format ("{0}{1}_13.seq", PATH_FOLDER_SEQ, code);
		}

		public static string MakeSoundFilePath (int code)
		{
			// Full sound and preview share the same file name, code.a.bytes, in different folders.
			return string.Format ("{0}{1}.a.bytes", PATH_FOLDER_SOUND, code);
		}

		public static string MakeSoundPreviewFilePath (int code)
		{
			return string.Format ("{0}{1}.a.bytes", PATH_FOLDER_SOUND_PREVIEW, code);
		}

		public static string MakeRecommendStoreImageFilePath (short code)
		{
			// Store images sit in one subfolder of the store image folder per store kind, with a
			// separate folder for the smaller variant where one exists.
			return string.Format ("{0}recommend/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}

		public static string MakeRecommendStoreSmallImageFilePath (short code)
		{
			return string.Format ("{0}recommendSmall/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}

		public static string MakeDiamondStoreImageFilePath (short code)
		{
			return string.Format ("{0}diamond/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}

		public static string MakeRhythmPointStoreImageFilePath (short code)
		{
			return string.Format ("{0}rhythmPoint/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}

		public static string MakeHeadphoneStoreImageFilePath (short code)
		{
			return string.Format ("{0}headphone/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}

		public static string MakeCardStoreImageFilePath (short code)
		{
			return string.Format ("{0}card/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}		

		public static string MakeSubscribeStoreImageFilePath (short code)
		{
			return string.Format ("{0}subscribe/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}	
		
		public static string MakeSubscribeStoreSmallImageFilePath (short code)
		{
			return string.Format ("{0}SubscribeSmall/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}

		public static string MakeBeginnerStoreImageFilePath (short code)
		{
			return string.Format ("{0}beginner/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}	

		public static string MakeBeginnerStoreSmallImageFilePath (short code)
		{
			return string.Format ("{0}beginnerSmall/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}
		
		public static string MakeCardInvenExpandStoreImageFilePath (short code)
		{
			return string.Format ("{0}cardInvenExpand/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}
		
		public static string MakeCardInvenExpandStoreSmallImageFilePath (short code)
		{
			return string.Format ("{0}cardInvenExpandSmall/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code);
		}
		
		public static string MakeCashEventDataImageFilePath (short code)
		{
			// The base folder already ends in cashevent/ and the format adds another cashevent/,
			// so code 5 gives cashevent/cashevent/5.i.bytes.
			return string.Format ("{0}cashevent/{1}.i.bytes", PATH_FOLDER_IMAGE_CASHEVENT, code);
		}

		public static string MakeLeagueTipImageFilePath (int code)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_LEAGUE_TIP, code);
		}

		public static string MakeIconImageFilePath (short code)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_ICON, code);
		}

		public static string MakeNewsImageFilePath (short code, string language)
		{
			// Code and language are joined with no separator: code 12 with "en" gives
			// news/12en.i.bytes.
			return string.Format ("{0}{1}{2}.i.bytes", PATH_FOLDER_IMAGE_NEWS, code, language);
		}

		public static string MakeCustomTutorialFilePath (string localeId, string language)
		{
			// The locale id is lowercased and joined to the language with a dot: "AB" and "en"
			// give tutorial/ab.en.i.bytes.
			return string.Format ("{0}{1}.{2}.i.bytes", PATH_FOLDER_IMAGE_TUTORIAL, localeId.ToLower(), language);
		}

		public static string MakeLocaleImageFilePath (string localeId, string language)
		{
			// Here the language is a subfolder and the lowercased locale id the file name:
			// locale/<language>/<locale id>.i.bytes.
			return string.Format ("{0}{1}/{2}.i.bytes", PATH_FOLDER_IMAGE_LOCALE, language, localeId.ToLower());
		}

		public static string MakeMessageImageFilePath (long objectId)
		{
			return string.Format ("{0}msg_{1}.i.bytes", PATH_FOLDER_IMAGE_MESSAGE, objectId);
		}

		public static string MakeRankingProfileImageFilePath (long index)
		{
			// Ranking pictures share the artist profile folder, told apart by the ranking_ prefix.
			return string.Format ("{0}ranking_{1}.i.bytes", PATH_FOLDER_IMAGE_ARTIST_PROFILE, index);
		}

		public static string MakeHiddenLoadingImageFilePath (short code)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_HIDDEN, code);
		}
		
		public static string MakePurchasePopupImageFilePath (short code)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_PURCHASE_POPUP, code);
		}
		
		public static string MakeVersusEventPageImageFilePath (long code)
		{
			return string.Format ("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_VERSUS_EVENT_PAGE, code);
		}

		/**
		 * LAYOUT (FILE)
		 */
		public static readonly string PATH_FOLDER_IMAGE_ARTIST_NAME = PATH_FOLDER_IMAGE + "artistName/";
		/// <summary>
		/// These folders are declared after the methods that use them, which is fine at runtime;
		/// what matters is that each initializer only reads fields declared above it, such as
		/// PATH_FOLDER_IMAGE.
		/// </summary>
		public static readonly string PATH_FOLDER_IMAGE_ARTIST_EMPTY = PATH_FOLDER_IMAGE + "artistEmpty/";
		public static readonly string PATH_FOLDER_IMAGE_ARTIST_PROFILE = PATH_FOLDER_IMAGE + "artistProfile/";
		public static readonly string PATH_FOLDER_IMAGE_THEME_NAME = PATH_FOLDER_IMAGE + "themeName/";
		public static readonly string PATH_FOLDER_IMAGE_CARD = PATH_FOLDER_IMAGE + "card/";
		public static readonly string PATH_FOLDER_IMAGE_INTENSIFY = PATH_FOLDER_IMAGE + "intensify/";
		public static readonly string PATH_FOLDER_IMAGE_RESULT = PATH_FOLDER_IMAGE + "result/";
		public static readonly string PATH_FOLDER_IMAGE_GROUP_NAME = PATH_FOLDER_IMAGE + "groupName/";
		public static readonly string PATH_FOLDER_IMAGE_EMBLEM = PATH_FOLDER_IMAGE + "emblem/";
		public static readonly string PATH_FOLDER_IMAGE_FORCE_CLEAR = PATH_FOLDER_IMAGE + "forceClear/";
		public static readonly string PATH_FOLDER_IMAGE_ALBUM = PATH_FOLDER_IMAGE + "album/";
		public static readonly string PATH_FOLDER_IMAGE_MUSIC = PATH_FOLDER_IMAGE + "music/";
		public static readonly string PATH_FOLDER_IMAGE_LEAGUE_TIP = PATH_FOLDER_IMAGE + "leagueTip/";
		public static readonly string PATH_FOLDER_IMAGE_NEWS = PATH_FOLDER_IMAGE + "news/";
		public static readonly string PATH_FOLDER_IMAGE_STORE = PATH_FOLDER_IMAGE + "store/";
		public static readonly string PATH_FOLDER_IMAGE_CASHEVENT = PATH_FOLDER_IMAGE + "cashevent/";
		public static readonly string PATH_FOLDER_IMAGE_LOCALE = PATH_FOLDER_IMAGE + "locale/";
		public static readonly string PATH_FOLDER_IMAGE_HIDDEN = PATH_FOLDER_IMAGE + "hidden/";
		public static readonly string PATH_FOLDER_IMAGE_MESSAGE = PATH_FOLDER_IMAGE + "message/";
		public static readonly string PATH_FOLDER_IMAGE_TUTORIAL = PATH_FOLDER_IMAGE + "tutorial/";
		public static readonly string PATH_FOLDER_IMAGE_FSTLOGIN = PATH_FOLDER_IMAGE + "firstlogin/";
		public static readonly string PATH_FOLDER_IMAGE_ICON = PATH_FOLDER_IMAGE + "icon/";
		public static readonly string PATH_FOLDER_IMAGE_PURCHASE_POPUP = PATH_FOLDER_IMAGE + "purchasePopup/";
		public static readonly string PATH_FOLDER_IMAGE_SYNC = PATH_FOLDER_IMAGE + "sync/";
		/// <summary>
		/// Fixed single-file paths inside the folders above.
		/// </summary>
		public static readonly string PATH_FILE_EMBLEM_TITLE = PATH_FOLDER_IMAGE_EMBLEM + "title.i.bytes";
		public static readonly string PATH_FILE_EMBLEM_LOADING = PATH_FOLDER_IMAGE_EMBLEM + "loading.csv";
		public static readonly string PATH_FOLDER_STORE_PASS = PATH_FOLDER_IMAGE_STORE + "pass.i.bytes";
		public static readonly string PATH_FOLDER_STORE_UNLOCK = PATH_FOLDER_IMAGE_STORE + "unlock.i.bytes";
		public static readonly string PATH_FOLDER_AUTO_SYNC = PATH_FOLDER_IMAGE_SYNC + "auto_sync.i.bytes";
		public static readonly string PATH_FILE_WORD_FILTER = PATH_FOLDER_DATA + "word_filter.csv";
		public static readonly string PATH_FOLDER_IMAGE_VERSUS_EVENT_PAGE = PATH_FOLDER_IMAGE + "versusEventPage/";
		public static readonly string PATH_FILE_MY_PHOTO = PATH_FOLDER_IMAGE_ARTIST_PROFILE + "myphoto.i.bytes";
		public static readonly string PATH_FILE_WORLD_PHOTO = PATH_FOLDER_IMAGE_ARTIST_PROFILE + "worldphoto.i.bytes";
		public static readonly string PATH_FILE_COMMON_PHOTO = PATH_FOLDER_IMAGE_ARTIST_PROFILE + "common.i.bytes";

		/**
		 * GEM ASSET (DOCUMENT)
		 */
		public static readonly string PATH_FOLDER_SEQ = PATH_FOLDER_DOCUMENT + "seq/";
		public static readonly string PATH_FOLDER_SOUND = PATH_FOLDER_DOCUMENT + "sound/";
		public static readonly string PATH_FOLDER_SOUND_PREVIEW = PATH_FOLDER_SOUND + "preview/";
		/// <summary>
		/// Built-in sound effects and background music are read from the streaming-assets folder
		/// shipped with the build.
		/// </summary>
		public static readonly string PATH_BUILTIN_SOUNDFX = PATH_FOLDER_BUILTIN + "soundfx/";
		public static readonly string PATH_BUILTIN_BGM = PATH_FOLDER_BUILTIN + "bgm/";
		
		/**
		 * SOUND FILES
		 */
		public static readonly string SOUND_SELECT = "easy.a.bytes";
		/// <summary>
		/// Sound constants hold only file names, and several names point to the same file, such as
		/// RAVE1 to RAVE3 all using rave1, so renaming one file changes every name that shares it.
		/// </summary>
		public static readonly string SOUND_CLOSE = "cancel.a.bytes";
		public static readonly string SOUND_DECIDE = "decide.a.bytes";
		public static readonly string SOUND_CANCEL = "cancel.a.bytes";
		public static readonly string SOUND_PAUSE = "cardselect.a.bytes";
		public static readonly string SOUND_RESUMEBEEP = "resumebeep.a.bytes";
		public static readonly string SOUND_RAVE1 = "rave1.a.bytes";
		public static readonly string SOUND_RAVE2 = "rave1.a.bytes";
		public static readonly string SOUND_RAVE3 = "rave1.a.bytes";
		public static readonly string SOUND_RAVE4 = "rave4.a.bytes";
		public static readonly string SOUND_RAVE5 = "rave4.a.bytes";
		public static readonly string SOUND_RAVEFAIL = "ravefail.a.bytes";
		public static readonly string SOUND_GAMEOVER = "gameover.a.bytes";
		public static readonly string SOUND_START = "start.a.bytes";
		public static readonly string SOUND_EASY = "easy.a.bytes";
		public static readonly string SOUND_NORMAL = "easy.a.bytes";
		public static readonly string SOUND_HARD = "easy.a.bytes";
		public static readonly string SOUND_MISSION = "cardselect.a.bytes";
		public static readonly string SOUND_LOADINGCHEER = "loadingcheer.a.bytes";
		public static readonly string SOUND_RESULTCHEER = "resultcheer.a.bytes";
		public static readonly string SOUND_RESULTSCORE2S = "resultscore2s.a.bytes";
		public static readonly string SOUND_EXCELLENT = "excellent.a.bytes";
		public static readonly string SOUND_MISSIONFAILED = "missionfailed.a.bytes";
		public static readonly string SOUND_NEWRECORD = "bonus.a.bytes";
		public static readonly string SOUND_EQUIP = "equip.a.bytes";
		public static readonly string SOUND_UNEQUIP = "cancel.a.bytes";
		public static readonly string SOUND_CARDSELECT = "cardselect.a.bytes";
		public static readonly string SOUND_SLIDEGROUPLIST = "slidegrouplist.a.bytes";
		public static readonly string SOUND_OPENNORMAL = "opennormal.a.bytes";
		public static readonly string SOUND_OPENPREMIUM = "openpremium.a.bytes";
		public static readonly string SOUND_RECIVEWIND = "recivewind.a.bytes";
		public static readonly string SOUND_CARDRECIEVE = "cardreceive.a.bytes";
		public static readonly string SOUND_POWERUP = "easy.a.bytes";
		public static readonly string SOUND_POWERUPSUCCESS = "powerupsuccess.a.bytes";
		public static readonly string SOUND_POWERUPFAIL = "powerupfail.a.bytes";
		public static readonly string SOUND_STAR = "cardreceive.a.bytes";
		public static readonly string SOUND_BOUNS = "bonus.a.bytes";
		public static readonly string SOUND_EXP_LOOP = "exp_loop.a.bytes";
		public static readonly string SOUND_LEVEL_UP = "excellent.a.bytes";

		/**
		 * SOUND FILES (BGM)
		 */
		public static readonly string BGM_MAIN = "bgm_main.a.bytes";
		public static readonly string BGM_RESULT = "bgm_result.a.bytes";
		public static readonly string BGM_SHOP = "bgm_shop.a.bytes";	
		public static readonly string BGM_INVENTORY = "bgm_cardlist.a.bytes";

		public static readonly string PATH_FOLDER_VIDEO = PATH_FOLDER_DOCUMENT + "video/";
		/// <summary>
		/// Video paths under the document folder; VIDEO_GEM shares its file with VIDEO_HARD, and
		/// VIDEO_BUILTIN lives in streaming assets.
		/// </summary>
		public static readonly string VIDEO_EMPTY = PATH_FOLDER_VIDEO + "empty.webm";
		public static readonly string VIDEO_MAIN = PATH_FOLDER_VIDEO + "main.webm";
		public static readonly string VIDEO_EASY = PATH_FOLDER_VIDEO + "easy.webm";
		public static readonly string VIDEO_NORMAL = PATH_FOLDER_VIDEO + "normal.webm";
		public static readonly string VIDEO_HARD = PATH_FOLDER_VIDEO + "hard.webm";
		public static readonly string VIDEO_GEM = PATH_FOLDER_VIDEO + "hard.webm";
		public static readonly string VIDEO_BUILTIN = PATH_FOLDER_BUILTIN + "video/main_24.webm";
		
		private static StringBuilder sbMusicRank = new StringBuilder (PATH_FOLDER_TEMP_DATA, 1024);

		/**
		 * GEM ASSET (LAYOUT)
		 */
		public static readonly string PATH_FOLDER_GEM = PATH_FOLDER_IMAGE + "gem/";
		/// <summary>
		/// Gem asset folder and its data file name, which has no extension.
		/// </summary>
		public static readonly string PATH_FILE_GEM_JSON = PATH_FOLDER_GEM + "gd";

		/// <summary>
		/// Reusable builder seeded with the gem folder; it is declared after PATH_FOLDER_GEM so
		/// that field is already set when this initializer runs.
		/// </summary>
		private static StringBuilder sbGem = new StringBuilder (PATH_FOLDER_GEM, 1024);
		
		/// <summary>
		/// Truncates the shared builder back to the folder prefix and appends the 1-based type and
		/// index: type 0 with index 2 gives gem/ns13.i.bytes. ToString copies the text out, so a
		/// returned path is unaffected by later calls.
		/// </summary>
		public static string MakeGemNotePath (int type, int index)
		{
			sbGem.Length = PATH_FOLDER_GEM.Length;
			
			return sbGem.Append ("ns").Append (type + 1).Append (index + 1).Append (".i.bytes").ToString ();
		}
		
		/// <summary>
		/// Same builder reuse with a nsi prefix: type 1 gives gem/nsi2.i.bytes.
		/// </summary>
		public static string MakeGemIconPath (int type)
		{
			sbGem.Length = PATH_FOLDER_GEM.Length;

			return sbGem.Append ("nsi").Append (type + 1).Append (".i.bytes").ToString ();
		}
	}
}
