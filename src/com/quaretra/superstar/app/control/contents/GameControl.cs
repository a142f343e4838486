/*
 * Central game state for song play: the selected song and difficulty, per-song records and star
 * totals, the stage start and completion requests, saved results, unlock missions and force-clear
 * eligibility. Everything is static, and these members share the record storage, UserControl.Prefs
 * and the ChallengeMission state. Open and Close bound a session: Close drops the chapter rewards
 * and the hidden-game selection, and the special-gem setter is ignored while the class is closed.
 * A play runs through OpenStage, then OpenResults to fill ResultsInstance, then CompleteStage,
 * which sends those results. The server replies to OpenStage and Update refresh the challenge
 * mission when a different song is reported.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.app.control.contents.model;
using com.quaretra.superstar.app.control.based;

namespace com.quaretra.superstar.app.control.contents
{
	public static partial class GameControl
	{
		private const string CLASSNAME = "GameControl";

		public static bool bDuplLogin = false;

		/// <summary>
		/// Chapter codes whose reward was claimed in this session. It stays null until the first
		/// successful GetChapterReward and is dropped by Close.
		/// </summary>
		private static HashSet<short> OwnChapterRewards;
		
		public static bool IsOpened { get; private set; }
		/// <summary>
		/// Calling Close first makes a repeated Open reset the session state instead of keeping
		/// stale data.
		/// </summary>
		public static void Open(){ Close(); IsOpened = true; }
		public static void Close(){
			if (IsOpened){
				IsOpened = false;

				OwnChapterRewards = null;
				SelectedHiddenGame = null;
			}
		}

		public static int PlayCount {
			get { return PlayerPrefs.GetInt("Once_PlayCount", 0); }
			set { PlayerPrefs.SetInt("Once_PlayCount", value); }
		}
		public static long PlayTime {
			// The value is kept as a string, since PlayerPrefs has no long setter. A missing or
			// empty value reads as 0.
			get { string str = PlayerPrefs.GetString("Once_PlayTime", null); return string.IsNullOrEmpty(str) ? 0 : long.Parse(str); }
			set { PlayerPrefs.SetString("Once_PlayTime", value.ToString()); }
		}

		/// <summary>선택중인 난이도.</summary>
		public static Difficult SelectedDifficult {
			// A selected hidden game with a forced difficulty overrides the saved one. The setter
			// still writes to prefs, so the saved difficulty comes back once SelectedHiddenGame is
			// cleared.
			get { 
				if (SelectedHiddenGame != null && SelectedHiddenGame.ForceDifficult != null){
					return SelectedHiddenGame.ForceDifficult.Value;
				}else{
					return (Difficult)UserControl.Prefs.GetInt("cfg_dif", 0); 
				}
			}
			set { UserControl.Prefs.SetInt("cfg_dif", (int)value); }
		}

		/// <summary>선택중인 히든 게임.</summary>
		public static HiddenGameControl.Data SelectedHiddenGame { get; set; }
		public static string IngameAnalyticsCategory {
			get {
				MusicControl.Data md = SelectedMusic;
				return (md != null && md.IsHidden) ?
					"HiddenPlay" : "Play";
			}
		}
		/// <summary>선택중인 게임의 곡 코드.</summary>
		public static short SelectedMusicCode {
			// A selected hidden game's song wins over the stored code. The setter only updates the
			// backing field, so a new value is seen once no hidden game is selected.
			get{
				if (SelectedHiddenGame != null){
					return SelectedHiddenGame.MusicCode;
				}
				return SelectedMusicCode_;
			}
			set{
				SelectedMusicCode_ = value;
			}
		}
		public static MusicControl.Data SelectedMusic { get { return MusicControl.GetData(SelectedMusicCode); } }
		private static short SelectedMusicCode_ = 0;
		public static short NewsSelectedMusicCode { // 일단 여기 넣는다.
			get{
				return NewsSelectedMusicCode_;
			}set{
				NewsSelectedMusicCode_ = value;
			}
		}
		private static short NewsSelectedMusicCode_ = 0;
	
		public static bool IsSkipTitleLoading = false;

		public static int StarCountAll { get { return UserControl.Stars; } }
		private static int StarCountAll_;
		/// <summary>
		/// Sums GetRecordStarCount over every stored record and gives 0 when the record storage is
		/// not open.
		/// </summary>
		private static void CalcStarCountAll(){
			StarCountAll_ = 0;
			if (Storage<short, Record>.IsOpened){
				foreach(Record record in Storage<short, Record>.Values){
					StarCountAll_ += GetRecordStarCount(record);
				}
			}
		}

		/// <summary>
		/// On success it recomputes the star sum. When the server reports a challenge for a song
		/// other than the stored one, it installs that challenge with three tries. A repeated
		/// report of the same song leaves TryCount alone, so tries are not refilled.
		/// </summary>
		public static void Update(Action<UPDATE_RESULT> callback){
			client.command.Game.getStageStatus((client.Client.NetworkHandler h1, client.model.account.Challenge challenge)=>{
				if (h1.isSucceed){
					CalcStarCountAll();
					if (challenge != null && ChallengeMission.MusicCode != challenge.musicID){
						ChallengeMission.MusicCode = challenge.musicID;
						ChallengeMission.TargetScore = challenge.achieveReference;
						int MaxCount = 3;
						ChallengeMission.MaxCount = MaxCount;
						ChallengeMission.BeforeCount = MaxCount;
						ChallengeMission.TryCount = MaxCount;
					}
					if (callback != null) callback(UPDATE_RESULT.Ok);
				}else{
					if (callback != null) callback(UPDATE_RESULT.Except);
				}
			});
		}
		/// <summary>
		/// Only reflects rewards claimed since the last Open; it returns false before any claim.
		/// </summary>
		public static bool IsAlreadyOwnChapterReward(short chapterCode){
			if (OwnChapterRewards == null) return false;
			return OwnChapterRewards.Contains(chapterCode);
		}
		/// <summary>
		/// The chapter is marked owned only after the server succeeds. A failure passes a null
		/// reward list.
		/// </summary>
		public static void GetChapterReward(short chapterCode, Action<CHAPTER_REWARD_RESULT, List<ProvideControl.Data>> callback){
			client.command.Game.chapterOpenReward((client.Client.NetworkHandler handle, List<RecentProvide> list)=>{
				if (handle.isSucceed){
					if (OwnChapterRewards == null) OwnChapterRewards = new HashSet<short>();
					OwnChapterRewards.Add(chapterCode);
					
					List<ProvideControl.Data> ret = ProvideControl.CreateList(list);
	
					if (callback != null) callback(CHAPTER_REWARD_RESULT.Ok, ret);
				}else{
					if (callback != null) callback(CHAPTER_REWARD_RESULT.Except, null);
				}
			}, chapterCode);
		}
		public enum UPDATE_RESULT {
			Ok,
			Except
		}
		public enum CHAPTER_REWARD_RESULT {
			Ok,
			Except
		}

		public static Record GetRecord(short musicCode) {
			return Storage<short, Record>.Find(musicCode);
		}
		/// <summary>
		/// A force-cleared result can earn only stage-clear stars; a miss condition gives false.
		/// For misses, a Value of 0 means no misses allowed; otherwise misses must stay strictly
		/// below Value, so a Value of 5 accepts 0 to 4.
		/// </summary>
		public static bool IsStarAcquired(MusicControl.Data.StarAcquireData sad, Results result){
			if (result.IsForceClear){
				switch(sad.Condition){
				case StarAchieveType.STAGE_CLEAR: return result.IsStageClear;
				}
			}else{
				switch(sad.Condition){
				case StarAchieveType.MISS: return (sad.Value == 0) ? (result.MissCount <= sad.Value) : (result.MissCount < sad.Value);
				case StarAchieveType.STAGE_CLEAR: return result.IsStageClear;
				}
			}
			return false;
		}
		/// <summary>
		/// A new record takes the score and time and adds the stars of each given grade to
		/// UserControl.Stars. An existing record raises its highscore only for a higher score. Its
		/// updatedAt then moves forward by at least one: stored 1000 with timeMs 900 gives 1001.
		/// Grades only go up, and only the star difference is added, so one star raised to three
		/// adds 2. The return value reflects only a new record or a new highscore, not a grade
		/// upgrade.
		/// </summary>
		public static bool SetRecord_ForClient(short musicCode, int score, long timeMs, ScoreGrade? easyGrade, ScoreGrade? normalGrade, ScoreGrade? hardGrade) {
			Record record = GetRecord(musicCode);
			bool modify = false;
			if (record == null){
				record = new Record();
				record.highscore = score;
				record.updatedAt = timeMs;
				if (easyGrade != null) UserControl.Stars += ParseStar(easyGrade.Value);
				record.easyScoreGrade = easyGrade;
				if (normalGrade != null) UserControl.Stars += ParseStar(normalGrade.Value);
				record.normalScoreGrade = normalGrade;
				if (hardGrade != null) UserControl.Stars += ParseStar(hardGrade.Value);
				record.hardScoreGrade = hardGrade;
				Storage<short, Record>.Add(musicCode, record);
				modify = true;
			}else{
				if (record.highscore < score){
					record.highscore = score;
					// 기존값이 현재값보다 크거나 같을 경우 +1로 늘린다
					if (record.updatedAt < timeMs){
						record.updatedAt = timeMs;
					}else{
						record.updatedAt++;
					}
					modify = true;
				}
				if (easyGrade != null){
					if (record.easyScoreGrade == null || record.easyScoreGrade.Value < easyGrade.Value){
						int now = (record.easyScoreGrade != null) ? ParseStar(record.easyScoreGrade.Value) : 0;
						int add = ParseStar(easyGrade.Value) - now;
						UserControl.Stars += add;
						record.easyScoreGrade = easyGrade;
					}
				}
				if (normalGrade != null){
					if (record.normalScoreGrade == null || record.normalScoreGrade.Value < normalGrade.Value){
						int now = (record.normalScoreGrade != null) ? ParseStar(record.normalScoreGrade.Value) : 0;
						int add = ParseStar(normalGrade.Value) - now;
						UserControl.Stars += add;
						record.normalScoreGrade = normalGrade;
					}
				}
				if (hardGrade != null){
					if (record.hardScoreGrade == null || record.hardScoreGrade.Value < hardGrade.Value){
						int now = (record.hardScoreGrade != null) ? ParseStar(record.hardScoreGrade.Value) : 0;
						int add = ParseStar(hardGrade.Value) - now;
						UserControl.Stars += add;
						record.hardScoreGrade = hardGrade;
					}
				}
			}
			return modify;
		}
		/// <summary>
		/// Creates an empty record when none exists so the unlock flag is kept in storage; star
		/// totals are left unchanged.
		/// </summary>
		public static void SetForceUnlock_Client(short musicCode){
			Record record = GetRecord(musicCode);
			if (record == null){
				record = new Record();
				Storage<short, Record>.Add(musicCode, record);
			}
			record.isForceUnlock = true; 
		}
		/// <summary>
		/// Any grade not listed gives 0 stars.
		/// </summary>
		public static int ParseStar(ScoreGrade grade) {
			switch(grade) {
			case ScoreGrade.EASY_ONE_STAR:
			case ScoreGrade.NORMAL_ONE_STAR:
			case ScoreGrade.HARD_ONE_STAR:
				return 1;
			
			case ScoreGrade.EASY_TWO_STAR:
			case ScoreGrade.NORMAL_TWO_STAR:
			case ScoreGrade.HARD_TWO_STAR:
				return 2;
			
			case ScoreGrade.EASY_THREE_STAR:
			case ScoreGrade.NORMAL_THREE_STAR:
			case ScoreGrade.HARD_THREE_STAR:
				return 3;
			}
			return 0;
		}

		public static int RPBonusRevision = 9000;
		public static int RPBonus = 275;
		public static int RPBonusEasy = 30;
		public static int RPBonusNormal = 75;
		public static int RPBonusHard = 150;
		public static int GemGradeMax = 99;
		public static int GemGradeBonus = 1000;
		public static int AlternativeGemRpQuantity = 100;
	
		public static int GetMusicStarCount_Easy(short musicCode){
			Record record = GetRecord(musicCode);
			if (record != null){
				if (record.easyScoreGrade != null) return ParseStar(record.easyScoreGrade.Value);
			}
			return 0;
		}

		public static int GetMusicStarCount_Normal(short musicCode){
			Record record = GetRecord(musicCode);
			if (record != null){
				if (record.normalScoreGrade != null) return ParseStar(record.normalScoreGrade.Value);
			}
			return 0;
		}

		public static int GetMusicStarCount_Hard(short musicCode){
			Record record = GetRecord(musicCode);
			if (record != null){
				if (record.hardScoreGrade != null) return ParseStar(record.hardScoreGrade.Value);
			}
			return 0;
		}
		public static int GetMusicStarCount(short musicCode, Difficult difficult){
			switch(difficult){ 
			case Difficult.EASY: return GetMusicStarCount_Easy(musicCode);
			case Difficult.NORMAL: return GetMusicStarCount_Normal(musicCode);
			case Difficult.HARD: return GetMusicStarCount_Hard(musicCode);
			}
			return 0;
		}
		/// <summary>
		/// A star count outside 1 to 3, or an unlisted difficulty, gives null, so zero stars
		/// produces no grade.
		/// </summary>
		public static ScoreGrade? ToScoreGrade(int starCount, Difficult difficult){
			switch(difficult){
			case Difficult.EASY:
				if (starCount == 1) return ScoreGrade.EASY_ONE_STAR;
				if (starCount == 2) return ScoreGrade.EASY_TWO_STAR;
				if (starCount == 3) return ScoreGrade.EASY_THREE_STAR;
				break;
			case Difficult.NORMAL:
				if (starCount == 1) return ScoreGrade.NORMAL_ONE_STAR;
				if (starCount == 2) return ScoreGrade.NORMAL_TWO_STAR;
				if (starCount == 3) return ScoreGrade.NORMAL_THREE_STAR;
				break;
			case Difficult.HARD:
				if (starCount == 1) return ScoreGrade.HARD_ONE_STAR;
				if (starCount == 2) return ScoreGrade.HARD_TWO_STAR;
				if (starCount == 3) return ScoreGrade.HARD_THREE_STAR;
				break;
			}
			return null;
		}
		public delegate short GetStarCallback(Record record);
		/// <summary>
		/// Songs without a record add nothing. The sum is kept in a short, as is the callback's
		/// result.
		/// </summary>
		public static short ExtractStarCount(List<short> musicCodes, GetStarCallback callback) {
			short size = 0;
			for(int i = 0; i < musicCodes.Count; i++){
				short musicCode = musicCodes[i];
				Record record = GetRecord(musicCode);
				if (record != null){
					size += callback(record);
				}
			}
			return size;
		}
		public static short ExtractStarCount(FastArray<MusicControl.Data> musics, GetStarCallback callback) {
			short size = 0;
			for(int i = 0; i < musics.Count; i++){
				short musicCode = musics[i].Code;
				Record record = GetRecord(musicCode);
				if (record != null){
					size += callback(record);
				}
			}
			return size;
		}
		
		/// <summary>
		/// Stars come from the grade's integer value, offset per difficulty: value+1 for easy,
		/// value-2 for normal and value-5 for hard. A normal grade with value 4 counts 2.
		/// </summary>
		public static short GetRecordStarCount(Record record){
			short count = 0;
			if (record != null){
				if (record.easyScoreGrade != null) count += (short)((short)record.easyScoreGrade.Value + 1);
				if (record.normalScoreGrade != null) count += (short)((short)record.normalScoreGrade.Value - 3 + 1);
				if (record.hardScoreGrade != null) count += (short)((short)record.hardScoreGrade.Value - 6 + 1);
			}
			return count;
		}
		/// <summary>
		/// Any difficulty other than EASY or NORMAL reads the hard grade, using the same offsets as
		/// GetRecordStarCount.
		/// </summary>
		public static short GetRecordStarCountByDifficult(Record record, Difficult difficult){
			if (record == null) return 0;
			switch(difficult){
			case Difficult.EASY:
				if (record.easyScoreGrade != null) return (short)((short)record.easyScoreGrade.Value + 1);
				break;
			case Difficult.NORMAL:
				if (record.normalScoreGrade != null) return (short)((short)record.normalScoreGrade.Value - 3 + 1);
				break;
			default:
				if (record.hardScoreGrade != null) return (short)((short)record.hardScoreGrade.Value - 6 + 1);
				break;
			}
			return 0;
		}
		public static PLAYMODE_TYPE PlayMode { get; set; }

		public enum PLAYMODE_TYPE{ Game = 0, AutoSync = 1, HiddenGame = 2, Versus = 3 }


		public enum OPENSTAGE_RESULT { 
			Ok, 
			Leave, 
			Except 
		}
		
		public static void OpenStage(Action<OPENSTAGE_RESULT> callback, bool useHeaphone){
			// On success it counts the play, optionally records headphone use and installs a newly
			// reported challenge the same way Update does. Failure code -6002 is reported as
			// Leave, and every other failure as Except.
			client.command.Game.stageStart((client.Client.NetworkHandler handle, Challenge challenge)=>{
				if (handle.isSucceed){
					LoginControl.GamePlayCount++;
					if (useHeaphone) UserControl.UseHeadphone(true);
					if (challenge != null && ChallengeMission.MusicCode != challenge.musicID){
						ChallengeMission.MusicCode = challenge.musicID;
						ChallengeMission.TargetScore = challenge.achieveReference;
						int MaxCount = 3;
						ChallengeMission.MaxCount = MaxCount;
						ChallengeMission.BeforeCount = MaxCount;
						ChallengeMission.TryCount = MaxCount;
					}
					if (callback != null) callback(OPENSTAGE_RESULT.Ok);
				}else{
					int handleCode = handle.code;
					switch(handleCode){
					case -6002:
						if (callback != null) callback(OPENSTAGE_RESULT.Leave);
						break;
					default:
						if (callback != null) callback(OPENSTAGE_RESULT.Except);
						break;
					}
				}
			}, SelectedMusicCode, (short)SelectedDifficult);
		}
		public enum COMPLETESTAGE_RESULT {
			Ok, 
			Except
		}

		/// <summary>
		/// ResultsInstance must already be set, because its fields are read to build the request.
		/// On success, observers hear the general completion, then the difficulty-specific one,
		/// then the completion and the score. A missing leader card is sent as 0.
		/// </summary>
		public static void CompleteStage(Action<COMPLETESTAGE_RESULT, List<ProvideControl.Data>> callback){
			Results ret = ResultsInstance;
			client.command.Game.stageComplete((client.Client.NetworkHandler handle, List<RecentProvide> list)=>{
				if (handle.isSucceed){
					List<ProvideControl.Data> rewards = ProvideControl.CreateList(list);
					ObserverMap.NotifyObservers((int)ObserverCode.APP_UPDATE_CONTENTS___STAGE_COMPLETE);
					switch(SelectedDifficult){
					case Difficult.EASY:
						ObserverMap.NotifyObservers((int)ObserverCode.REPORT_UPDATE_CONTENTS___COMPLETE_EASY_STAGE); break;
					case Difficult.NORMAL:
						ObserverMap.NotifyObservers((int)ObserverCode.REPORT_UPDATE_CONTENTS___COMPLETE_NORMAL_STAGE); break;
					case Difficult.HARD:
						ObserverMap.NotifyObservers((int)ObserverCode.REPORT_UPDATE_CONTENTS___COMPLETE_HARD_STAGE); break;
					}
					ObserverMap.NotifyObservers((int)ObserverCode.REPORT_UPDATE_CONTENTS___COMPLETE_STAGE);
					ObserverMap.NotifyObservers((int)ObserverCode.REPORT_UPDATE_CONTENTS___COMPLETE_STAGE_SCORE, ret.TotalScore);
					if (callback != null) callback(COMPLETESTAGE_RESULT.Ok, rewards);
				}else{
					if (callback != null) callback(COMPLETESTAGE_RESULT.Except, null);
				}
			}, ret.TotalScore, (short)ret.MissCount, (short)ret.GoodCount, (short)ret.PerfectCount, (short)ret.SPerfectCount, (short)ret.MaxCombo, ((ret.LeaderCard != null) ? ret.LeaderCard.ObjectID : 0), ret.IsChallengeMode);
		}
		/// <summary>
		/// Keeps the weekly ranking's card unless the new total reaches that ranking's top score.
		/// With no ranking or no ranked card the new card wins, and a null new card yields the old
		/// one. With no top record the bar is -1, so a score of 0 already picks the new card.
		/// </summary>
		public static InventoryControl.CardItem CalcLeaderCard(int totalScore, InventoryControl.CardItem leaderCardNew) {
			LeagueWeeklyControl.WeeklyRanking myr = LeagueWeeklyControl.MyRanking;
			if (myr == null) return leaderCardNew;
			if (myr.CardItem == null) return leaderCardNew;
			InventoryControl.CardItem leaderCardOld = myr.CardItem;
			if (leaderCardNew == null) return leaderCardOld;
			int leaderScore = (myr.TopRecord != null) ? myr.TopRecord.Score : -1;
			return (totalScore >= leaderScore) ? leaderCardNew : leaderCardOld;
		}
		public static LeaderCard ToLeaderCard(this Card card){
			LeaderCard ret = new LeaderCard();
			ret.g = card.grade;
			ret.c = card.cardID;
			ret.l = card.level;
			return ret;
		}
		
		public static Results ResultsInstance { get; private set; }
		/// <summary>
		/// Any previous results are dropped, so each play starts from a fresh object.
		/// </summary>
		public static Results OpenResults(){ CloseResults(); return ResultsInstance = new Results(); }
		public static void CloseResults() { if (ResultsInstance != null) ResultsInstance = null; }
		/// <summary>
		/// The results are stored as compact JSON under PREFS_NAME, so LoadResults can restore them
		/// later.
		/// </summary>
		public static void SaveResults(){
			if (ResultsInstance != null){
				string json = JsonConvert.SerializeObject(ResultsInstance, Formatting.None);
				UserControl.Prefs.SetString(Results.PREFS_NAME, json);
			}
		}
		/// <summary>
		/// When nothing is saved, ResultsInstance stays null after the call.
		/// </summary>
		public static void LoadResults(){
			CloseResults();
			string json = UserControl.Prefs.GetString(Results.PREFS_NAME);
			if (!string.IsNullOrEmpty(json)){
				ResultsInstance = JsonConvert.DeserializeObject<Results>(json);
			}
		}
		
		public class Results {
			public bool IsStageClear;
			public bool IsForceClear;
			public bool IsNewRecord;
			public bool IsMissionCompleted;
			public bool IsChallengeMode;

			public int MissCount;
			public int GoodCount;
			public int PerfectCount;
			public int SPerfectCount;
			public int NoneCount;
			public int LongExceptCount;
			public int NoteCount;
			
			public int IngameScore;
			public int MusicStatScore;
			public int TotalScore;
			public int MaxCombo;
			
			public int GemNormal;
			public int GemSpecial;
			public short GemEvent1Code = -1;
			public short GemEvent2Code = -1;
			public int GemEvent1;
			public int GemEvent2;
			public InventoryControl.CardItem LeaderCard;

			public List<CardScore> CardScoresWithOrderIndex = new List<CardScore>(32);
			public List<CardScore> CardScoresWithScore = new List<CardScore>(32);
			public List<CardScore> CardScoresWithExistsCard = new List<CardScore>(32);

			public List<StarAchieveType> StarTypes = new List<StarAchieveType>(32);

			public int StarCount;
			public int GameMoney;
			public int GameMoneyLevelBonus;

			public const string PREFS_NAME = "cvddsgdf";
		}
	
		public static class UnlockMission
		{
			/// <summary>
			/// One entry per difficulty, indexed by the Difficult value, with -1 meaning no
			/// mission. Before the first Update every entry is 0, not -1.
			/// </summary>
			private static short[] MusicCode = new short[3];

			/// <summary>
			/// A song also counts as the mission when its linked song has the mission code.
			/// </summary>
			public static bool IsMision(MusicControl.Data md, Difficult difficult){
				short bymcode = MusicCode[(int)difficult]; 
				if (-1 < bymcode){
					if (md.Code == bymcode) return true;
					MusicControl.Data md2 = md.Link;
					if (md2 != null){
						if (md2.Code == bymcode) return true;
					}
				}
				return false;
			}
			
			/// <summary>
			/// For each difficulty it takes the first song in EnabledOrderList order that is locked
			/// and not yet cleared at that difficulty. The entry stays -1 if no such song exists.
			/// </summary>
			public static void Update(){
				for(int index = 0; index < MusicCode.Length; index++){
					MusicCode[index] = -1;
					for(int i = 0; i < MusicControl.EnabledOrderList.Count; i++){
						MusicControl.Data md = MusicControl.EnabledOrderList[i];
						if (!md.IsLocked) continue;
						if (IsCleared(md, (Difficult)index)) continue;
						MusicCode[index] = md.Code;
						break;
					}
				}
			}
			
			public static short GetMusicCode(Difficult difficult){
				return MusicCode[(int)difficult];
			}
		}
		
		/// <summary>
		/// Upper bounds on the miss percentage for one, two and three stars, checked from three
		/// stars down.
		/// </summary>
		public static float StarRateOne, StarRateTwo, StarRateThree;
		
		/// <summary>
		/// A song that is not locked counts as cleared at every difficulty. Otherwise it needs a
		/// grade at this difficulty or a harder one.
		/// </summary>
		public static bool IsCleared(MusicControl.Data md, Difficult difficult){ 
			if (!md.IsLocked) return true;
			if (ContainsGrade(md.Code, difficult)) return true;
			return false; 
		}
		public static bool IsLocked(MusicControl.Data md, Difficult difficult){ return !IsCleared(md, difficult); }
		public static bool IsCanPlay(MusicControl.Data md, Difficult difficult){ 
			if (IsCleared(md, difficult)) return true; // 해금된건 다 플레이할 수 있다.
			return GameControl.UnlockMission.IsMision(md, difficult); // 미션곡은 모두 플레이할 수 있다.
		}
		/// <summary>
		/// Only songs of type MUSIC can report an unlock; every other type gives false.
		/// </summary>
		public static bool IsUnlock(MusicControl.Data md){
			if (md != null){
				switch(md.MusicType){
				case MusicType.MUSIC: return IsUnlock_FreeMusic(md);
				}
			}
			return false;
		}
		public static bool IsUnlock_FreeMusic(MusicControl.Data md){
			if (md != null){
				Record rec = GetRecord(md.Code);
				if (rec != null && md.MusicType == MusicType.MUSIC){
					return rec.isForceUnlock;
				}
			}
			return false;
		}

		/// <summary>
		/// With clearLowDiffcult set, a grade at a harder difficulty also counts, so a record with
		/// only a hard grade satisfies EASY. Without it, only the exact difficulty counts.
		/// </summary>
		public static bool ContainsGradeByDifficult(short musicCode, Difficult difficult, bool clearLowDiffcult) { 
			Record record = GetRecord(musicCode);
			if (record != null){
				if (clearLowDiffcult){
					switch(difficult) {
					case Difficult.EASY: return record.easyScoreGrade != null || record.normalScoreGrade != null || record.hardScoreGrade != null;
					case Difficult.NORMAL: return record.normalScoreGrade != null || record.hardScoreGrade != null;
					case Difficult.HARD: return record.hardScoreGrade != null;
					}
				}else{
					switch(difficult) {
					case Difficult.EASY: return record.easyScoreGrade != null;
					case Difficult.NORMAL: return record.normalScoreGrade != null;
					case Difficult.HARD: return record.hardScoreGrade != null;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Always accepts harder grades, matching ContainsGradeByDifficult called with
		/// clearLowDiffcult set.
		/// </summary>
		public static bool ContainsGrade(short musicCode, Difficult difficult) { 
			Record record = GetRecord(musicCode);
			if (record != null){
				switch(difficult) {
				case Difficult.EASY: return record.easyScoreGrade != null || record.normalScoreGrade != null || record.hardScoreGrade != null;
				case Difficult.NORMAL: return record.normalScoreGrade != null || record.hardScoreGrade != null;
				case Difficult.HARD: return record.hardScoreGrade != null;
				}
			}
			return false;
		}

		// 미스율로부터 별 개수를 계산
		public static int CalcMusicStarCountByMissRate(float missPercent){
			if (StarRateThree >= missPercent) return 3;
			if (StarRateTwo >= missPercent) return 2;
			if (StarRateOne >= missPercent) return 1;
			return 0;
		}

		/// <summary>
		/// Returns -2 to mark an unlock mission, the target score for the challenge song, or -1
		/// when the song has no goal. The unlock check comes first.
		/// </summary>
		public static int GetGoalsValue(MusicControl.Data md, Difficult difficult){
			if (UnlockMission.IsMision(md, difficult)) return -2;
			if (ChallengeMission.IsMision(md, difficult)) return ChallengeMission.TargetScore;
			return -1;
		}

		public static bool IsMusicOpenState(MusicControl.Data md){
			// Checks the selected difficulty and every harder one up to index 2, so a song cleared
			// only on hard is open from any selection.
			for(int diff = (int)SelectedDifficult; diff < 3; diff++){
				if ( IsCleared(md, (Difficult)diff) ) return true;
			}
			return false;
		}
		public static bool IsMusicOpenStateWithDifficult(MusicControl.Data md, Difficult diff){
			if ( IsCleared(md, diff) ) return true;
			return false;
		}

		/// <summary>
		/// Read lazily from GemNoteStat.instance the first time and cached, with 0 if there is
		/// none. Close does not reset the cache. The setter does nothing while the class is closed;
		/// otherwise it notifies observers.
		/// </summary>
		private static int? SpecialGemStatCount_;
		public static int SpecialGemStatCount {
			get{
				if (SpecialGemStatCount_ == null){
					if (GemNoteStat.instance != null){
						SpecialGemStatCount_ = GemNoteStat.instance.stat;
					}else{
						SpecialGemStatCount_ = 0;
					}
				}
				return SpecialGemStatCount_.Value;
			}set{
				if (IsOpened){
					SpecialGemStatCount_ = value;
					ObserverMap.NotifyObservers((int)ObserverCode.REPORT_UPDATE_CONTENTS___SPECIAL_GEM_STAT_COUNT);
				}
			}
		}

		/// <summary>
		/// On success it lowers the gem count and raises the song record's gemStat. When needed it
		/// first creates an empty record with score 0 and no grades. The callback runs whether or
		/// not the request succeeded.
		/// </summary>
		public static void UseSpecialGem(MusicControl.Data md, Action callback){
			client.Client.instance.requestFake((client.Client.NetworkHandler handle)=>{
				if (handle.isSucceed){
					SpecialGemStatCount--;
					Record record = GetRecord(md.Code);
					if (record == null){
						SetRecord_ForClient(md.Code, 0, 0, null, null, null);
						record = GetRecord(md.Code);
					}
					record.gemStat++;
				}
				if (callback != null) callback();
			}, false, "Game", "useSpecialGem", md.Code);
		}
		
		public const string PREFS_STAGE_FAILED_COUNT = "fij4tu8grej";
		
		/// <summary>
		/// The counter goes back to 0 once this exact difficulty has a grade; otherwise it goes up
		/// by one. The key is the prefix followed by the song code and difficulty name, such as
		/// song 12 on HARD giving the prefix plus 12.HARD.
		/// </summary>
		public static void StageFailed(short musicCode, Difficult difficult){
			int failedCount;
			if (ContainsGradeByDifficult(musicCode, difficult, false)){
				failedCount = 0;
			}else{
				failedCount = GetStageFailedCount(musicCode, difficult) + 1;
			}
			UserControl.Prefs.SetInt(string.Format("{0}{1}.{2}", PREFS_STAGE_FAILED_COUNT, musicCode, difficult), failedCount);
		}

		public static int GetStageFailedCount(short musicCode, Difficult difficult){
			return UserControl.Prefs.GetInt(string.Format("{0}{1}.{2}", PREFS_STAGE_FAILED_COUNT, musicCode, difficult), 0);
		}

		/// <summary>
		/// Force clear is offered only while this exact difficulty has no grade and the failure
		/// count has reached the threshold in config entry 18008. With a threshold of 3, the third
		/// failure enables it.
		/// </summary>
		public static bool IsAvailableForceClear(short musicCode, Difficult difficult){
			if (ContainsGradeByDifficult(musicCode, difficult, false)) return false;
			int failedCount = GetStageFailedCount(musicCode, difficult);
			int targetCount = client.storage.Storage<short, client.model.asset.GameConfigData>.Find(18008).integerValue.Value;
			return (targetCount <= failedCount);
		}
	}
}
