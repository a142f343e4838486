/*
 * Builds a code-keyed view of the NPC assets and uses it to fill the empty slots of a ranking
 * board with generated opponents. SetupNpc first makes sure a random NPC roster for the board type
 * is stored in user prefs. It then finds the reference real player and card, and SettingNpc walks
 * the empty slots, creating users whose scores drift from the slot before them in scan order. The
 * helpers below produce scores, records and leader cards, and each roster slot's score is kept in
 * prefs, where it only rises until the roster is rebuilt. Open must have run, since Find returns
 * null otherwise.
 */
using System.Collections.Generic;

using UnityEngine;

using com.quaretra.superstar.app.control.contents.model;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.util;

namespace com.quaretra.superstar.app.control.contents {
	public partial class NpcControl {
		private const string CLASSNAME = "NpcControl";

		/// <summary>
		/// Keyed by the storage key of each NPC asset; null while closed.
		/// </summary>
		public static Dictionary<short,Data> Map { get; private set; }
		public static bool IsOpened { get; private set; }

		public static void Open() {
			Close();
			
			IsOpened = true;

			var count = Storage<short,NpcData>.Count;
			Map = new Dictionary<short,Data>(count);
			foreach(var keyValue in Storage<short,NpcData>.KeyValues) {
				var data = new Data(keyValue.Value);
				Map.Add(keyValue.Key, data);
			}
		}

		public static Data Find(short code) {
			Data data;
			// Returns null when closed or when the code is unknown, so callers must check the
			// result.
			return (IsOpened && Map.TryGetValue(code, out data) ? data : null);
		}

		public static void Close() {
			if (IsOpened) {
				IsOpened = false;
				Map = null;
			}
		}

		/// <summary>
		/// Read-only wrapper that resolves the localized nickname and the linked artist each time
		/// they are read.
		/// </summary>
		public class Data {
			NpcData Asset;

			public Data(NpcData asset) {
				Asset = asset;
			}

			public string Nickname {
				get { return LocaleControl.GetString(Asset.nickname); }
			}

			public ArtistControl.Data Artist {
				get { return ArtistControl.Find(Asset.artist); }
			}
		}
	}

	public partial class NpcControl {
		/// <summary>
		/// Board kinds; each lowercased name is part of the pref keys, e.g. Weekly with index 0
		/// gives npc_code_weekly_0.
		/// </summary>
		public enum TYPE {
			Versus, Daily, Weekly
		}

		public static void SetBuilding(TYPE type, bool isBuilding) {
			UserControl.Prefs.SetInt(string.Format("npc_create_{0}", type.ToString().ToLower()), isBuilding ? 1 : 0);
		}

		/// <summary>
		/// Defaults to 1, so a board type that was never set builds a roster on first use.
		/// </summary>
		static bool GetBuilding(TYPE type) {
			return UserControl.Prefs.GetInt(string.Format("npc_create_{0}", type.ToString().ToLower()), 1) == 1;
		}

		static void SetNpc(TYPE type, int index, short value) {
			UserControl.Prefs.SetInt(string.Format("npc_code_{0}_{1}", type.ToString().ToLower(), index), value);
		}

		static short GetNpc(TYPE type, int index) {
			// A slot that was never written yields the pref default; the value is narrowed to
			// short.
			return (short)UserControl.Prefs.GetInt(string.Format("npc_code_{0}_{1}", type.ToString().ToLower(), index));
		}

		static void SetScore(TYPE type, int index, int score) {
			UserControl.Prefs.SetInt(string.Format("npc_score_{0}_{1}", type.ToString().ToLower(), index), score);
		}

		static int GetScore(TYPE type, int index) {
			return UserControl.Prefs.GetInt(string.Format("npc_score_{0}_{1}", type.ToString().ToLower(), index));
		}

		/// <summary>
		/// With promote &gt; 0 the board is scanned top to bottom and empty slots get scores just
		/// below the previous entry; zero or less scans bottom to top with scores just above.
		/// maxCount is the roster size, and InitNpc only stops after finding that many distinct
		/// stored codes in 0..Count-1.
		/// </summary>
		public static void SetupNpc(Ranking[] ranking, int maxCount, TYPE type, short promote = 5) {
			InitNpc(maxCount, type);

			Ranking lastRank = null;
			InventoryControl.CardItem tempCard = null;

			if (0 < promote) {
				// After this loop lastRank is the last real player in scan order and tempCard is
				// the last non-null card among real players; both stay null if no slot has a user.
				for (int cnt = 0; cnt < ranking.Length; cnt++) {
					Ranking ranki = ranking[cnt];
					if (ranki != null && ranki.User != null) {
						lastRank = ranki;
						if (ranki.CardItem != null) {
							tempCard = ranki.CardItem;
						}
					}
				}
			} else {
				for (int cnt = ranking.Length - 1; cnt >= 0; cnt--) {
					Ranking ranki = ranking[cnt];
					if (ranki != null && ranki.User != null) {
						lastRank = ranki;
						if (ranki.CardItem != null) {
							tempCard = ranki.CardItem;
						}
					}
				}
			}

			SettingNpc(ranking, lastRank, tempCard, type, promote);
		}

		static void InitNpc(int maxCount, TYPE type) {
			bool building = GetBuilding(type);
			// Builds only while the flag is set and clears it afterwards, so the same roster and
			// scores are reused until SetBuilding(type, true) is called.
			if (building && 0 < Storage<short, NpcData>.Count) {

				int count = 0;
				List<int> list = new List<int>();
				while (count < maxCount) {

					// Codes are drawn from 0 to Count-1 and kept only if they are present in
					// storage and not already chosen; each accepted slot also has its stored score
					// reset to 0.
					var rndCode = (short)UnityEngine.Random.Range(0, Storage<short, NpcData>.Count);
					if (Storage<short, NpcData>.Contains(rndCode) && !list.Contains(rndCode)) {
						SetScore(type, count, 0);
						SetNpc(type, count, rndCode);
						list.Add(rndCode);
						count++;
					}
				}

				SetBuilding(type, false);

			}
		}



		static void SettingNpc(Ranking[] ranking, Ranking lastRank, InventoryControl.CardItem tempCard, TYPE type, short promote = 5) {
			var level = UserControl.Level;
			var npcIndex = 0;
			var count = 0;
			var maxCount = 0;
			// count is how many of the reference player's records have a song and maxCount is that
			// record list's length; both come from the initial reference only and are reused for
			// every NPC.
			if (lastRank != null && lastRank.RecordList != null) {
				maxCount = lastRank.RecordList.Count;
				foreach (RecordInfo record in lastRank.RecordList) {
					if (record.MusicID != -1) count++;
				}
			}

			if (0 < promote) {
				for (int cnt = 0; cnt < ranking.Length; cnt++) {
					Ranking ranki = ranking[cnt];
					if (ranki != null && ranki.User == null) {

						// level is carried across slots, so it steps by one at NPC indices 0, 5,
						// 10 and so on: starting at 10 with promote > 0, the first NPC gets 9 and
						// the sixth gets 8.
						level = CalcLevel(level, type, npcIndex, promote);

						// Calc score
						var score = CalcScore(lastRank, type, npcIndex, promote);
						// Calc record
						var record = GetRecord(count, maxCount, score);
						// Calc leader card info
						var card = GetCard(tempCard, record);
						// Calc profile image
						var npcCode = GetNpc(type, npcIndex);
						var npc = Find(npcCode);
						// Update user
						User user = new User();
						// All generated entries share objectID -1.
						user.objectID = -1;
						user.nickname = npc.Nickname;
						user.profileImage = npc.Artist.Code;
						user.level = level;
						user.leaderCard = card;
						ranking[cnt].UpdateUser(user);
						// Update score & record
						ranking[cnt].Record = new RankingRecord(record);
						ranking[cnt].Score = score;

						// Each filled slot becomes the reference for the next one, so scores keep
						// drifting in the scan direction.
						lastRank = ranki;
						npcIndex++;
					}
				}
			} else {

				for (int cnt = ranking.Length - 1; cnt >= 0; cnt--) {
					Ranking ranki = ranking[cnt];
					if (ranki != null && ranki.User == null) {

						level = CalcLevel(level, type, npcIndex, promote);

						// Calc score
						var score = CalcScore(lastRank, type, npcIndex, promote);
						// Calc record
						var record = GetRecord(count, maxCount, score);
						// Calc leader card info
						var card = GetCard(tempCard, record);
						// Calc profile image
						var npcCode = GetNpc(type, npcIndex);
						var npc = Find(npcCode);
						// user update
						User user = new User();
						user.objectID = -1;
						user.nickname = npc.Nickname;
						user.profileImage = npc.Artist.Code;
						user.level = level;
						user.leaderCard = card;
						ranking[cnt].UpdateUser(user);
						// Update score & record
						ranking[cnt].Record = new RankingRecord(record);
						ranking[cnt].Score = score;

						lastRank = ranki;
						npcIndex++;
					}
				}
			}
		}

		/// <summary>
		/// Returns null for a non-positive score or when the reference had no songs. The song count
		/// is count-1 to count+1, clamped to 1..maxCount, so count 3 with maxCount 3 gives 2 or 3.
		/// The slots left up to maxCount are padded with MusicID -1 entries scoring 0.
		/// </summary>
		static List<RecordInfo> GetRecord(int count, int maxCount, int totalScore) {
			if (totalScore <= 0) return null;
			if (count <= 0) return null;

			var rndCount = UnityEngine.Random.Range(count - 1, count + 2);
			count = Mathf.Clamp(rndCount, 1, maxCount);
			if (0 < count) {
				float[] ratio = AllocateRatio(count);
				List<RecordInfo> list = new List<RecordInfo>(maxCount);

				int totalMusicScore = 0;
				for (int cnt = 0; cnt < maxCount; cnt++) {
					if (cnt < count) {
						var code = GetMusicCode(list);
						var musicScore = (int)(totalScore * ratio[cnt]);
						list.Add(new RecordInfo(code, musicScore));
						totalMusicScore += musicScore;
					} else {
						list.Add(new RecordInfo(-1, 0));
					}
				}

				// Rounding in AllocateRatio and the int cast leave a shortfall, which goes to the
				// first song: 1000 over 3 songs gives 360, 330 and 300, and the first then becomes
				// 370.
				if (totalMusicScore < totalScore) {
					var residue = totalScore - totalMusicScore;
					list[0].Score += residue;
				}

				return list;
			}
			return null;
		}

		/// <summary>
		/// Weights for the first to fifth song, highest first.
		/// </summary>
		static float[] RatioList = new float[] { 1.2f, 1.1f, 1.0f, 0.9f, 0.8f };

		static float[] AllocateRatio(int musicCount) {
			float totalRatio = GetTotalRatio(musicCount);
			float[] list = new float[musicCount];
			for (int cnt = 0; cnt < musicCount; cnt++) {
				// Each weight is divided by the sum and rounded to two decimals: for 3 songs,
				// 1.2/3.3 gives 0.36, followed by 0.33 and 0.30, which total 0.99.
				float ratio = (float)System.Math.Round(RatioList[cnt] / totalRatio, 2);
				list[cnt] = ratio;
			}
			return list;
		}

		static float GetTotalRatio(int musicCount) {
			float ratio = 0;
			for (int cnt = 0; cnt < musicCount; cnt++) {
				ratio += RatioList[cnt];
			}
			return ratio;
		}

		static short GetMusicCode(List<RecordInfo> recordList) {
			while (true) {
				// Keeps drawing until it hits an existing song whose code and group differ from
				// every song already chosen.
				var code = (short)UnityEngine.Random.Range(0, MusicControl.Map.Count);
				MusicControl.Data music = MusicControl.GetData(code);
				if (music != null) {
					bool isContains = IsContainsMusic(recordList, music);
					if (!isContains) {
						return code;
					}
				}
			}
		}

		/// <summary>
		/// A song from the same group also counts as a match, so one record list never holds two
		/// songs from one group.
		/// </summary>
		static bool IsContainsMusic(List<RecordInfo> recordList, MusicControl.Data musicData) {
			foreach (RecordInfo record in recordList) {
				if (record.MusicID == musicData.Code) {
					return true;
				}
				MusicControl.Data music = MusicControl.GetData(record.MusicID);
				if (music != null && music.GroupCode == musicData.GroupCode) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Picks a random card from the group of the first song and keeps the reference card's
		/// grade. The level is drawn from 1 up to but excluding maxLevel: for an R card of level 4
		/// that is 1 to 4, otherwise 1 to MaxCardLevel-1. Returns null when there are no songs or
		/// no reference card.
		/// </summary>
		static LeaderCard GetCard(InventoryControl.CardItem cardItem, List<RecordInfo> recordList) {
			if (recordList != null && 0 < recordList.Count) {
				var record = recordList[0];
				if (record != null && (record.MusicID != -1) && (cardItem != null)) {
					MusicControl.Data data = MusicControl.GetData(record.MusicID);
					if (data != null) {
						var cardList = CardControl.FindToCardList(data.GroupCode);
						var index = UnityEngine.Random.Range(0, cardList.Count);
						CardControl.Data card = cardList[index];

						var maxLevel = cardItem.IsRCard ? cardItem.Level + 1 : InventoryControl.MaxCardLevel;
						var rCard = (short)UnityEngine.Random.Range(1, maxLevel);
						return new LeaderCard() { g = cardItem.Grade, c = card.Code, l = rCard };
					}
				}
			}
			return null;
		}

		static int CalcLevel(int level, TYPE type, int npcIndex, int promote = 5) {
			// Changes the level only at every fifth NPC and only while it is above 3, so a
			// decreasing level stops at 3.
			if (((npcIndex % 5) == 0) && 3 < level) {
				return 0 < promote ? level - 1 : level + 1;
			}
			return level;
		}

		/// <summary>
		/// With no reference, the stored score is returned. Otherwise a score is drawn from 95% of
		/// the reference up to the reference (promote &gt; 0), or from reference+1 up to 105%
		/// (otherwise): a reference of 1000 gives 950 to 999, or 1001 to 1049. The stored score
		/// wins unless the new one is higher, so the slot's score never decreases here.
		/// </summary>
		static int CalcScore(Ranking ranking, TYPE type, int npcIndex, int promote = 5) {
			if (ranking == null) return GetScore(type, npcIndex);
			var minScore = 0;
			var maxScore = int.MaxValue;
			if (0 < promote) {
				minScore = Mathf.Clamp((int)(ranking.Score * 0.95f), 0, int.MaxValue);
				maxScore = ranking.Score;
			} else {
				minScore = ranking.Score + 1;
				maxScore = Mathf.Clamp((int)(ranking.Score * 1.05f), 0, int.MaxValue);
			}
			var score = UnityEngine.Random.Range(minScore, maxScore);

			var prevScore = GetScore(type, npcIndex);
			if (prevScore < score) {
				SetScore(type, npcIndex, score);
			} else {
				score = prevScore;
			}

			return score;
		}

		public static User GetVersusOpponent(int level) {
			// The random code may miss every stored NPC, and then null is returned; the level is
			// used exactly as passed in.
			var npcCode = (short)UnityEngine.Random.Range(0, Storage<short, NpcData>.Count);
			var npc = Find(npcCode);
			if (npc != null) {
				User user = new User();
				user.objectID = -1;
				user.nickname = npc.Nickname;
				user.profileImage = npc.Artist.Code;
				user.level = level;
				return user;
			}
			return null;
		}
	}
}
