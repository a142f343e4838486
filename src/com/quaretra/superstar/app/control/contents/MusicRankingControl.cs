/*
 * Keeps ranking data per song while the feature is open. It downloads a song's ranking, turns it
 * into sorted MusicRanking entries, stores them in Map by music code, and saves or loads a JSON
 * copy under a per-user folder. Open must run before any other call, since it creates Map. Close
 * sets Map to null and makes the CancellableSignal of every LoadRankData call report canceled, so
 * late download callbacks return before touching Map. Data wraps the raw MusicRank, builds a
 * sorted List view from Raw.ranking, and writes edits back through Link followed by Rebuild. Disk
 * work runs as coroutines that yield between steps and check the signal after each yield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.asset.custom;
using com.quaretra.superstar.client.model.flag;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.control.contents
{
    public static class MusicRankingControl
    {
        const string CLASSNAME = "MusicRankingControl";
        private static CancellableSignal.BooleanFunction ss = null;
        //Static Defulte Property
        public static bool IsOpened { get; private set; }
        /// <summary>
        /// Reopening is allowed: Close runs first, so any earlier Map and its entries are dropped
        /// and a fresh empty Map is made. DisplayCount is read from config with 100 as the first
        /// argument to GetSafe.
        /// </summary>
        public static void Open()
        {
            Close();
            IsOpened = true;
            Map = new Dictionary<short, Data>();
            DisplayCount = ConfigControl.GetSafe(100, GameConfig.MUSIC_RANKING_DISPLAY);
        }
        public static void Close()
        {
            // Guarded by IsOpened, so a repeated Close does nothing. Setting IsOpened to false is
            // what cancels in-flight signals.
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
            }
        }

        //Music Rank Data
        public static int DisplayCount { get; private set; }
        /// <summary>
        /// Null until Open and again after Close. Any member that reads it needs the control to be
        /// open.
        /// </summary>
        public static Dictionary<short, Data> Map { get; private set; }
        /// <summary>
        /// Returns null for an unknown code. It throws when Map is null, which happens before Open
        /// or after Close.
        /// </summary>
        public static Data Get(short musicCode)
        {
            Data rankData;
            if (Map.TryGetValue(musicCode, out rankData))
            {
                return rankData;
            }
            return null;
        }
        public static void LoadRankData(short musicCode, bool needRequest, MusicRank.Type type, Action<MusicRankingControl.Data> callback, bool isSummary = true)
        {
            // The signal reads IsOpened each time it is checked, not once. A download that
            // finishes after Close is therefore treated as canceled.
            CancellableSignal ret = new CancellableSignal(() => { return !IsOpened; });
            Data ram = null;
            try
            {
                // If Map is null this throws and lands in the catch below. Request is then never
                // made, and the callback is never called.
                ram = Get(musicCode);
                {
                    Request(ret, musicCode, type, callback);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("MUSICRANK_CONTROL_CHECK_RAMCACHE_EXCEPT:" + e);
            }
        }
        private static void Request(CancellableSignal signal, short musicCode, MusicRank.Type musicRankType, Action<Data> callback)
        {

            // The bool argument is true only for the Summary type, so every other type asks for
            // the non-summary address.
            string address = NetworkControl.GetMusicRankingAddress(musicCode, MusicRank.Type.Summary == musicRankType);
            try
            {
                CustomAssetControl.Download(signal, address, (CustomAssetControl.DOWNLOAD_RESULT ret, string value) => {
                    // This check must come first. After Close, Map is null, and the Ok branch
                    // below would fail on Map.ContainsKey.
                    if (CancellableSignal.IsCanceled(signal))
                    {
                        return;
                    }
                    switch (ret)
                    {
                        case CustomAssetControl.DOWNLOAD_RESULT.Ok:
                            Data missionRankData = null;
                            long now = TimeControl.CurrentTimeMs;
                            // The refresh period is in seconds and depends on the type. For
                            // example, 86400 seconds gives dMs = 86,400,000, so nextUpdate is one
                            // day after now. 1800 seconds gives 1,800,000 ms, which is 30 minutes.
                            long d = musicRankType == MusicRank.Type.Summary ? ConfigControl.GetSafe(86400L, GameConfig.MUSIC_RANKING_REFRESH_SUMMARY_SECONDS) : ConfigControl.GetSafe(1800L, GameConfig.MUSIC_RANKING_REFRESH_VIEW_SECONDS);
                            long dMs = d * 1000;
                            long nextUpdate = now + dMs;
                            missionRankData = new Data(musicCode, MusicRank.Create(value, musicRankType, now, nextUpdate));
                            int i = 0;
                            // The local user's own record is merged in only when GameControl has
                            // one for this song. Without a record the downloaded order and ranks
                            // from Rebuild are kept as they are.
                            Record rankRecord = GameControl.GetRecord(musicCode);
                            if (rankRecord != null)
                            {
                                // The local user is not in the downloaded list, so an entry is
                                // built from UserControl.Me and the local record. Its RawIndex is
                                // the list count before the add. With 5 entries it gets 5, one
                                // past the last raw item, so a later Link on it grows Raw.ranking.
                                if (missionRankData.MyRanking == null)
                                {
                                    MusicRank.Item item = new MusicRank.Item();
                                    item.UpdateUser(UserControl.Me);
                                    item.UpdateRecord(rankRecord.highscore, rankRecord.updatedAt);

                                    MusicRanking myRanking = new MusicRanking(missionRankData.List.Count, item);
                                    missionRankData.List.Add(myRanking);
                                    missionRankData.MyRanking = myRanking;
                                }
                                else
                                {
                                    // The user is already listed, so only the user fields and the
                                    // score are refreshed. The entry's update time is left as
                                    // downloaded.
                                    missionRankData.MyRanking.UpdateUser(UserControl.Me);
                                    missionRankData.MyRanking.Score = rankRecord.highscore;
                                }
                                // This sorts by score only, highest first. It replaces the order
                                // Rebuild produced with Ranking.Compare, so entries with equal
                                // scores may end up in a different order.
                                missionRankData.List.Sort((MusicRanking x, MusicRanking y) => { return y.Score.CompareTo(x.Score); });
                                // Ranks are zero-based and capped at 100. For example, with 120
                                // entries the first 100 get Rank 0 to 99, then the 20 from index
                                // 100 onward are removed.
                                int count = missionRankData.List.Count;
                                if (count > 100)
                                {
                                    count = 100;
                                }
                                i = 0;
                                while (i < count)
                                {
                                    missionRankData.List[i].Rank = i;
                                    i++;
                                }
                                if (missionRankData.List.Count > 100)
                                {
                                    missionRankData.List.RemoveRange(100, missionRankData.List.Count - 100);
                                }
                            }
                            // The entry is replaced rather than assigned through the indexer. The
                            // result is the same: the newest download wins.
                            if (Map.ContainsKey(musicCode))
                            {
                                Map.Remove(musicCode);
                                Map.Add(musicCode, missionRankData);
                            }
                            else
                            {
                                Map.Add(musicCode, missionRankData);
                            }
                            // The save is queued as a coroutine and passes no callback. The
                            // callback below therefore runs before the file is written.
                            missionRankData.SaveCacheAsync(signal, null);
                            LoadFinalStep(missionRankData, callback);
                            break;
                        case CustomAssetControl.DOWNLOAD_RESULT.Except:
                        // On Except or any other result, the caller gets an empty Data. It is not
                        // stored in Map and not saved to disk.
                        default:
                            MusicRankingControl.LoadFinalStep(CreateEmptyRankData(musicCode), callback);
                            break;
                    }
                });
            }
            catch (Exception e)
            {
                Debug.LogWarning("MUSICRANK_CONTROL_REQUEST_EXCEPT:" + e);
                // This is reached only if Download throws on the spot. The callback still gets an
                // empty Data, so callers are answered on this path too.
                LoadFinalStep(CreateEmptyRankData(musicCode), callback);
            }
        }
        static void LoadFinalStep(Data rankData, Action<Data> callback)
        {
            // A null callback is allowed and simply skipped.
            if (callback != null)
            {
                callback(rankData);
            }
        }

        /// <summary>
        /// Builds a Data of type Empty with zero items. Its List is empty, and both WorldRanker and
        /// MyRanking are null.
        /// </summary>
        static Data CreateEmptyRankData(short musicCode)
        {
            var missionRank = new MusicRank();

            missionRank.type = MusicRank.Type.Empty;
            missionRank.ranking = new MusicRank.Item[] { };

            return new Data(musicCode, missionRank);
        }

        /// <summary>
        /// Copies four identity fields from the user onto the raw item. Score and time are set
        /// separately by UpdateRecord.
        /// </summary>
        public static void UpdateUser(this MusicRank.Item item, IUser user)
        {
            item.objectID = user.objectID;
            item.nickname = user.nickname;
            item.profileImage = user.profileImage;
            item.leaderCard = user.leaderCard;
        }
        public static void UpdateRecord(this MusicRank.Item item, int score, long updatedAt)
        {
            item.highscore = score;
            item.updatedAt = updatedAt;
        }
        /// <summary>
        /// Returns 1 when the right side should take the left side's place and -1 when the left
        /// side keeps it. A higher score decides first. On equal scores, the larger updatedAt wins,
        /// then the larger objectID. Only a full tie gives 0. For example, scores 900 and 950 give
        /// 1. Scores 950 and 950 with times 10 and 20 also give 1.
        /// </summary>
        public static int CalcNewRanker(int l_highscore, int r_highscore, long l_updatedAt, long r_updatedAt, long l_objectID, long r_objectID)
        {
            return (l_highscore < r_highscore) ? 1
                 : (l_highscore > r_highscore) ? -1
                 : (l_updatedAt < r_updatedAt) ? 1
                 : (l_updatedAt > r_updatedAt) ? -1
                 : (l_objectID < r_objectID) ? 1
                 : (l_objectID > r_objectID) ? -1
                 : 0;
        }

        /// <summary>
        /// Pairs a raw MusicRank with a sorted List of MusicRanking views. Each view's RawIndex
        /// points back into Raw.ranking, so an edit goes to Raw through Link and then Rebuild
        /// brings List back in step.
        /// </summary>
        public class Data
        {
            /// <summary>
            /// The source that Rebuild reads and JsonCache serializes. List is only derived from
            /// it.
            /// </summary>
            protected MusicRank Raw;

            public Data(short code, MusicRank raw)
            {
                Code = code;
                Raw = raw;

                // List and MyRanking are filled here, so a new Data is ready to read. Raw.ranking
                // must not be null, or Rebuild throws.
                Rebuild();
            }
            public short Code { get; private set; }
            /// <summary>
            /// Replaces the raw item in place. An index past the end grows Raw.ranking to hold it;
            /// a negative index makes the array indexer throw.
            /// </summary>
            public void Link(int itemIndex, MusicRank.Item item)
            {
                if (itemIndex >= Raw.ranking.Length)
                {
                    var grown = new MusicRank.Item[itemIndex + 1];
                    Array.Copy(Raw.ranking, grown, Raw.ranking.Length);
                    Raw.ranking = grown;
                }
                Raw.ranking[itemIndex] = item;
            }

            public MusicControl.Data Music => MusicControl.GetData(Code);
            public List<MusicRanking> List { get; private set; }

            public MusicRanking WorldRanker
            {
                get
                {
                    // Null-safe: an empty or missing list has no world ranker. Otherwise this is
                    // the entry at position 0 of the current List order.
                    if (List != null && 0 < List.Count)
                    {
                        return List[0];
                    }
                    return null;
                }
            }

            /// <summary>
            /// Public setter: Request assigns an entry it added to List itself, and Rebuild clears
            /// it and sets it again.
            /// </summary>
            public MusicRanking MyRanking { get; set; }
            public void UpdateMyRankInfo_ForClient()
            {
                // Rewrites the user's raw item at the same RawIndex, keeping score and time but
                // taking fresh profile fields from UserControl.Me. List is not rebuilt, so ranks
                // stay as they were. Does nothing when the user has no entry.
                var myRank = MyRanking;
                if (myRank != null)
                {
                    var item = new MusicRank.Item();
                    item.UpdateUser(UserControl.Me);
                    item.UpdateRecord(myRank.Score, myRank.UpdatedTimeMs);

                    Link(myRank.RawIndex, item);
                    myRank.UpdateRaw(item);
                }
                else
                {
                }
            }
            /// <summary>
            /// Returns either the current top entry or a new standalone entry for the given user,
            /// if that user's record beats it. The new entry has RawIndex -1 and is not added to
            /// List or Raw. Returns the current top unchanged when there is no top entry, no
            /// record, or the user already holds the top.
            /// </summary>
            public MusicRanking CalcWorldRanker(User user, Record record)
            {
                var curWorldRanker = WorldRanker;
                if ((curWorldRanker != null) && (record != null))
                {
                    if (curWorldRanker.User.ObjectID != user.objectID)
                    {
                        var calcResult = MusicRankingControl.CalcNewRanker(curWorldRanker.Score, record.highscore, curWorldRanker.UpdatedTimeMs, record.updatedAt, curWorldRanker.User.ObjectID, user.objectID);
                        // Anything other than -1 counts as a win for the record. That includes 0,
                        // a full tie.
                        if (calcResult != -1)
                        {
                            var item = new MusicRank.Item();
                            item.UpdateUser(user);
                            item.UpdateRecord(record.highscore, record.updatedAt);
                            return new MusicRanking(-1, item);
                        }
                    }
                }
                return curWorldRanker;
            }

            public DateTime NextUpdateTime => Raw.nextUpdate.MsToDateTime();
            public MusicRank.Type MusicRankType => Raw.type;

            public void Rebuild()
            {
                // Every raw item gets a view whose RawIndex is its position in the array. The
                // later sort changes only List order, not RawIndex.
                List = new List<MusicRanking>(Raw.ranking.Length);

                for (int i = 0; i < Raw.ranking.Length; i++)
                {
                    List.Add(new MusicRanking(i, Raw.ranking[i]));
                }

                List.Sort(global::com.quaretra.superstar.app.control.contents.model.Ranking.Compare);
                // MyRanking is cleared first, so it stays null when the current user is absent. If
                // the user ID appears more than once, the last match in sorted order is kept.
                MyRanking = null;
                long myUserObjectID = UserControl.ObjectID;
                for (int i = 0; i < List.Count; i++)
                {
                    MusicRanking curRanking = List[i];
                    curRanking.Rank = i;
                    if (curRanking.User.ObjectID == myUserObjectID)
                    {
                        MyRanking = curRanking;
                    }
                }
            }
            /// <summary>
            /// Merges another Data's raw ranking into this one, passing that Data's list length. It
            /// then rebuilds so List and MyRanking match the merged Raw.
            /// </summary>
            public void Migrate(Data data)
            {
                this.Raw.Migrate(data.Raw, data.List.Count);
                Rebuild();
            }
            /// <summary>
            /// Takes a newer local result. If the user is already ranked, the stored item is
            /// replaced only when CalcNewRanker returns 1, meaning the new result beats the old
            /// one. Otherwise a one-item Summary ranking is merged in, limited to DisplayCount.
            /// </summary>
            public void MigrateForMyRank(MusicRanking differenceMyRanking)
            {
                if (MyRanking != null)
                {
                    MusicRanking curMyRanking = MyRanking;
                    var calcResult = MusicRankingControl.CalcNewRanker(curMyRanking.Score, differenceMyRanking.Score, curMyRanking.UpdatedTimeMs, differenceMyRanking.UpdatedTimeMs, curMyRanking.User.ObjectID, differenceMyRanking.User.ObjectID);
                    if (calcResult == 1)
                    {
                        var newItem = new MusicRank.Item();
                        newItem.UpdateUser(differenceMyRanking.User.Data);
                        newItem.UpdateRecord(differenceMyRanking.Score, differenceMyRanking.UpdatedTimeMs);
                        Link(curMyRanking.RawIndex, newItem);
                        Rebuild();
                    }
                }
                else
                {
                    var item = new MusicRank.Item();
                    item.UpdateUser(differenceMyRanking.User.Data);
                    item.UpdateRecord(differenceMyRanking.Score, differenceMyRanking.UpdatedTimeMs);

                    MusicRank missionRank = new MusicRank();
                    missionRank.ranking = new MusicRank.Item[] { item };
                    missionRank.type = MusicRank.Type.Summary;
                    // Carries over this data's own next-update time, so merging the single item
                    // keeps the current refresh schedule.
                    missionRank.nextUpdate = this.NextUpdateTime.DateTimeToUnixTimeMs();

                    Raw.Migrate(missionRank, DisplayCount);
                    Rebuild();
                }
            }

            // Memory or File Save
            public void SaveCacheAsync(CancellableSignal signal, Action callback)
            {
                // Only the code and Raw are stored; List and MyRanking are rebuilt from Raw when
                // loaded. The path is the data folder, then the user's object ID, then the code.
                // For user 42 and code 7 that is the data folder followed by "42/7.json".
                var cache = new JsonCache();
                cache.code = Code;
                cache.rankDataRaw = Raw;

                var path = string.Format("{0}{1}/{2}.json", AssetControl.PATH_FOLDER_DATA, UserControl.ObjectID, Code);
                CoroutineTaskManager.AddTask(OnSave(signal, cache, path, callback));
            }
            /// <summary>
            /// Runs over several frames: first the directory, then JSON serialization, then the
            /// file write. Each yield gives the frame back. After a yield, cancellation stops the
            /// work without calling the callback. An exception logs a warning, calls the callback
            /// and stops.
            /// </summary>
            static IEnumerator OnSave(CancellableSignal signal, JsonCache cache, string path, Action callback)
            {
                try
                {
                    string dir = Path.GetDirectoryName(path);
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("MUSICRANK_CONTROL_SAVE_EXCEPT:" + e);
                    if (callback != null)
                    {
                        callback();
                    }

                    yield break;
                }
                yield return 0;
                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }

                string jsonText = null;
                try
                {
                    jsonText = JsonConvert.SerializeObject(cache);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("MUSICRANK_CONTROL_SAVE_EXCEPT:" + e);
                    if (callback != null)
                    {
                        callback();
                    }
                    yield break;
                }
                yield return 0;
                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
                // If serialization returned null, no file is written, but the callback still runs
                // below.
                if (jsonText != null)
                {
                    try
                    {
                        File.WriteAllText(path, jsonText, Encoding.UTF8);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("MUSICRANK_CONTROL_SAVE_EXCEPT:" + e);
                        if (callback != null)
                        {
                            callback();
                        }

                        yield break;
                    }
                    yield return 0;

                    if (CancellableSignal.IsCanceled(signal))
                    {
                        yield break;
                    }
                }

                if (callback != null)
                {
                    callback();
                }
            }
            /// <summary>
            /// Answers with null right away when no cache file exists for the current user and
            /// song. Otherwise loading continues in a coroutine.
            /// </summary>
            public static void LoadCacheAsync(CancellableSignal signal, short musicCode, Action<Data> callback)
            {
                var path = string.Format("{0}{1}/{2}.json", AssetControl.PATH_FOLDER_DATA, UserControl.ObjectID, musicCode);
                if (!File.Exists(path))
                {
                    // Fail
                    if (callback != null)
                    {
                        callback(null);
                    }
                    return;
                }
                Debug.Log(" LoadCacheAsync :: " + path);
                CoroutineTaskManager.AddTask(OnLoad(signal, musicCode, path, callback));
            }
            /// <summary>
            /// The callback gets a Data only when the file parses and Map has no entry for the code
            /// yet. If Map already holds data for the song, the code falls through to
            /// callback(null). Cancellation at any step ends the coroutine without calling the
            /// callback.
            /// </summary>
            static IEnumerator OnLoad(CancellableSignal signal, short musicCode, string path, Action<Data> callback)
            {
                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
                string jsonText = null;
                try
                {
                    jsonText = File.ReadAllText(path, Encoding.UTF8);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("MUSICRANK_CONTROL_SAVE_EXCEPT:" + e);
                    if (callback != null)
                    {
                        callback(null);
                    }

                    yield break;
                }
                yield return 0;

                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
                if (jsonText != null)
                {
                    JsonCache cache = null;
                    try
                    {
                        cache = JsonConvert.DeserializeObject<JsonCache>(jsonText);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("MUSICRANK_CONTROL_SAVE_EXCEPT:" + e);
                        if (callback != null)
                        {
                            callback(null);
                        }

                        yield break;
                    }
                    yield return 0;

                    if (CancellableSignal.IsCanceled(signal))
                    {
                        yield break;
                    }
                    if (cache != null)
                    {
                        // Data downloaded earlier takes priority over the file. An existing Map
                        // entry makes the loaded cache unused.
                        var rankData = MusicRankingControl.Get(musicCode);
                        yield return 0;

                        if (CancellableSignal.IsCanceled(signal))
                        {
                            yield break;
                        }
                        if (rankData == null)
                        {
                            rankData = new Data(musicCode, cache.rankDataRaw);
                            yield return 0;

                            if (CancellableSignal.IsCanceled(signal))
                            {
                                yield break;
                            }
                            // Checked again after the yield, because a download may have added
                            // this code in the meantime. In that case the Map entry is left alone,
                            // but this callback still gets the Data built from the file.
                            if (!MusicRankingControl.Map.ContainsKey(musicCode))
                            {
                                MusicRankingControl.Map.Add(musicCode, rankData);
                            }
                            yield return 0;

                            if (CancellableSignal.IsCanceled(signal))
                            {
                                yield break;
                            }
                            if (callback != null)
                            {
                                callback(rankData);
                            }
                            yield break;
                        }
                    }
                }
                yield return 0;
                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }

                if (callback != null)
                {
                    callback(null);
                }
            }
            /// <summary>
            /// The Map entry is removed whether or not a file existed or the delete failed. This
            /// needs Map to be non-null.
            /// </summary>
            public static void DeleteCache(short code)
            {
                var path = string.Format("{0}{1}/{2}.json", AssetControl.PATH_FOLDER_DATA, UserControl.ObjectID, code);
                if (File.Exists(path))
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e);
                    }
                }
                Map.Remove(code);
            }
            /// <summary>
            /// Serialized by Newtonsoft through its public fields. Renaming code or rankDataRaw
            /// changes the JSON keys, so cache files already on disk would no longer load into
            /// them.
            /// </summary>
            private class JsonCache
            {
                public short code;
                public MusicRank rankDataRaw;
            }
        }

        /// <summary>
        /// A list entry tied to one raw item. Rank is its position in the sorted List, while
        /// RawIndex is its position in Raw.ranking that Link writes to.
        /// </summary>
        public class MusicRanking : com.quaretra.superstar.app.control.contents.model.Ranking
        {
            public MusicRanking(int rawIndex, MusicRank.Item raw) : base(raw)
            {
                RawIndex = rawIndex;
                UpdateRaw(raw);
            }
            public int RawIndex { get; set; }
            /// <summary>
            /// Refreshes time, user and score from a raw item. The caller supplies RawIndex, and
            /// this method does not change it.
            /// </summary>
            public void UpdateRaw(MusicRank.Item raw)
            {
                this.UpdatedAt = new global::com.quaretra.superstar.app.control.contents.model.RankingTime(raw);
                this.UpdateUser(raw);
                this.Score = raw.highscore;
            }
        }
    }
}
