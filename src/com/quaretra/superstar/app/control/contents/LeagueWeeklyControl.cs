/*
 * Holds the weekly league state as static data and turns server responses into fixed-size ranking
 * boards. LoadTextures fills trophy lookups by league class, and Open reads them after GetRank
 * succeeds. Open also sets the class, end time, promote/degrade counts and tip image paths, then
 * lays the sorted entries into MaxCount slots and fills the gaps with placeholders. GetReward
 * builds a Reward with the same slot layout, using the static Promote left by the last Open.
 * OpenGiftTicket claims gifts, shows one popup per gift in sequence, then credits headphones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents.model;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.view;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;



namespace com.quaretra.superstar.app.control.contents
{
	public class LeagueWeeklyControl
	{
		private const string CLASSNAME = "LeagueWeeklyControl";

		/// <summary>
		/// Every ranking board has exactly this many slots, whether built by Open or by Reward.
		/// </summary>
		public static int MaxCount = 20;
		/// <summary>
		/// While this is positive, Open uses it for Promote and ignores the promote value from the
		/// class data.
		/// </summary>
		public static short ForcedPromote = 5;

		public delegate void OnCallback();

		public enum TROPHY_TYPE
		{
			Large,
			Small,
			Tiny,
		}

		public static Dictionary<short, Texture2D> LargeTrophyTextures { get; private set; }
		public static Dictionary<short, Texture2D> SmallTrophyTextures { get; private set; }
		public static Dictionary<short, Texture2D> TinyTrophyTextures { get; private set; }

		/// <summary>
		/// Loads the Large and Small trophies for every class from CLASS_A to CLASS_K by stepping
		/// the enum, so it relies on those values being contiguous.
		/// </summary>
		public static void LoadTextures()
		{
			LargeTrophyTextures = new Dictionary<short, Texture2D>();
			SmallTrophyTextures = new Dictionary<short, Texture2D>();

			for (LeagueWeeklyClass leagueWeeklyClass = LeagueWeeklyClass.CLASS_A; leagueWeeklyClass <= LeagueWeeklyClass.CLASS_K; ++leagueWeeklyClass)
			{
				// The resource name is the lowercased enum name, so CLASS_A loads
				// "Texture/Trophy/Large/class_a".
				string tierStr = leagueWeeklyClass.ToString().ToLower();
				LargeTrophyTextures.Add((short)leagueWeeklyClass, Resources.Load<Texture2D>(string.Format("Texture/Trophy/Large/{0}", tierStr)));
				SmallTrophyTextures.Add((short)leagueWeeklyClass, Resources.Load<Texture2D>(string.Format("Texture/Trophy/Small/{0}", tierStr)));
			}
		}

		/// <summary>
		/// Returns null for Tiny and for any code that has no loaded texture. It needs LoadTextures
		/// to have run first, or the dictionary lookup has nothing to read.
		/// </summary>
		public static Texture2D FindTrophy(TROPHY_TYPE type, short code)
		{
			switch (type)
			{
				case TROPHY_TYPE.Large:
				{
					Texture2D trophyTexture;
					if (LargeTrophyTextures.TryGetValue(code, out trophyTexture))
					{
						return trophyTexture;
					}
					break;
				}
				case TROPHY_TYPE.Small:
				{
					Texture2D trophyTexture;
					if (SmallTrophyTextures.TryGetValue(code, out trophyTexture))
					{
						return trophyTexture;
					}
					break;
				}
				case TROPHY_TYPE.Tiny:
					break;
			}
			return null;
		}

		public static void UnloadTextures()
		{
			// Returns early when CardControl.SmallTierTextures is null, without touching the
			// trophy dictionaries.
			if (CardControl.SmallTierTextures == null) return;

			UnloadTexture.UnloadAssetCollection<Texture2D>(LargeTrophyTextures.Values);
			LargeTrophyTextures.Clear();
			LargeTrophyTextures = null;

			UnloadTexture.UnloadAssetCollection<Texture2D>(SmallTrophyTextures.Values);
			SmallTrophyTextures.Clear();
			SmallTrophyTextures = null;
		}

		//================================================================================

		public static bool IsOpened { get; private set; }
		public static LeagueWeeklyClass LeagueClass { get; private set; }
		public static System.DateTime EndTime { get; private set; }
		public static FastArray<WeeklyRanking> RankingList { get; private set; }
		public static WeeklyRanking MyRanking { get; private set; }

		public static int WeeklyRankRewardHeadPhone { get; set; }

		public static short Degrade { get; private set; }
		public static short Promote { get; private set; }

		public static Texture2D LargeTrophy { get; private set; }
		public static Texture2D SmallTrophy { get; private set; }
		public static Texture2D TinyTrophy { get; private set; }

		public static string ClassName { get; private set; }
		public static Color32 ClassColor { get; private set; }

		public static string tipImageUrl { get; private set; }
		public static string tipImagePath { get; private set; }
		public static WWWFile.DownloadPath TipImageDownloadPath_;

		/// <summary>
		/// Builds a new DownloadPath on every read and caches it in TipImageDownloadPath_, so it
		/// always reflects the current tip URL and path.
		/// </summary>
		public static WWWFile.DownloadPath TipImageDownloadPath
		{
			get
			{
				TipImageDownloadPath_ = new WWWFile.DownloadPath(tipImageUrl, tipImagePath, UriQuery.ExtractQueryText(tipImageUrl), false);
				return TipImageDownloadPath_;
			}
		} 

		public static string TitleText
		{
			get
			{
				return LocaleControl.GetString(30203002);
			}
		}		

		public static bool IsReward { get; private set; }

		//================================================================================

		public static List<LeagueWeeklyRewardControl.Data> GetRewardDatas()
		{
			List<LeagueWeeklyRewardControl.Data> result = new List<LeagueWeeklyRewardControl.Data>();
			foreach (LeagueWeeklyRewardControl.Data data in LeagueWeeklyRewardControl.Map.Values)
			{
				if (data.LeagueClass == LeagueClass)
				{
					result.Add(data);
				}
			}
			return result;
		}

		/// <summary>
		/// The rank is the zero-based slot index. It returns null when the league is not open or
		/// the index falls outside the board.
		/// </summary>
		public static WeeklyRanking Find(int rank)
		{
			if (IsOpened)
			{
				if (rank < 0 || RankingList.Count <= rank)
				{
					return null;
				}

				WeeklyRanking ranking = RankingList[rank];
				if (ranking != null)
				{
					return ranking;
				}
			}
			return null;
		}

		/// <summary>
		/// Scans the board for the entry whose user has the given ObjectID; -1 and a closed league
		/// both give null.
		/// </summary>
		public static WeeklyRanking GetRanking(long objectID)
		{
			if (IsOpened)
			{
				if (objectID == -1L) return null;

				for (int i = 0; i < RankingList.Count; ++i)
				{
					WeeklyRanking ranking = RankingList[i];
					if (ranking != null && ranking.User.ObjectID == objectID)
					{
						return ranking;
					}
				}
			}
			return null;
		}

		//================================================================================

		public static void Open(LeagueWeekly league, System.Action doneCallback)
		{
			Close();

			IsOpened = true;
			LeagueClass = league.leagueClass;
			EndTime = league.endAt.MsToDateTime();

			LeagueWeeklyInfoData data = Storage<short, LeagueWeeklyInfoData>.Find((short)league.leagueClass);
			Degrade = data.degrade;
			// With ForcedPromote at 5, Promote becomes 5 whatever the class data says.
			Promote = 0 < ForcedPromote ? ForcedPromote : data.promote;
			ClassName = LocaleControl.GetString(data.className);
			ClassColor = data.classColor.ToColor32();

			tipImageUrl = data.tipImage;
			// The image file key is the class value plus 10000, cast to short.
			tipImagePath = AssetControl.MakeNewsImageFilePath(
				(short)((int)league.leagueClass + 10000), "0");

			LargeTrophy = FindTrophy(TROPHY_TYPE.Large, (short)league.leagueClass);
			SmallTrophy = FindTrophy(TROPHY_TYPE.Small, (short)league.leagueClass);

			List<WeeklyRanking> list = new List<WeeklyRanking>();
			foreach (LeagueWeekly.Ranking source in league.ranking)
			{
				list.Add(new WeeklyRanking(source));
			}

			// Entries are sorted before placement, so each slot position is the entry's rank.
			list.Sort(Ranking.Compare);

			int emptyTotalCount = MaxCount;
			RankingList = new FastArray<WeeklyRanking>(emptyTotalCount, emptyTotalCount);

			for (int i = 0; i < list.Count; ++i)
			{
				// With a positive Promote, entries fill slots from the top (i gives slot i).
				// Otherwise they are pushed to the bottom: 3 entries on 20 slots land in slots 17,
				// 18 and 19.
				int index = 0 < Promote ? i : emptyTotalCount - (list.Count - i);
				if (list[i].IsMe)
				{
					MyRanking = list[i];
					// The player's own entry takes the local user data, and a tracking event is
					// sent for each of its records whose music is known.
					MyRanking.UpdateUser(UserControl.Me);

					for (int j = 0; j < list[i].RecordList.Count; ++j)
					{
						MusicControl.Data musicData = MusicControl.GetData(list[i].RecordList[j].MusicID);
						if (musicData != null)
						{
							SYSALIXTapjoyControl.TrackEvent("Top5", "MusicRank",
								musicData.Group.Name, musicData.MusicName, 1);
						}
					}
				}

				RankingList[index] = list[i];
				// Rank is overwritten with the slot index, so it is zero-based and follows the
				// layout above.
				RankingList[index].Rank = index;
			}

			// FastArray를 all Playable 상태(null 허용 X)로 만든다.
			for (int i = 0; i < emptyTotalCount; ++i)
			{
				// Empty slots get placeholders whose rank equals their slot index.
				WeeklyRanking x = RankingList[i];
				RankingList[i] = x != null ? x : new WeeklyRanking(i);
			}

			NpcControl.SetupNpc(RankingList.ToArray(), emptyTotalCount, NpcControl.TYPE.Weekly, Promote);

			// doneCallback runs only after the tip image has been preloaded, so GetRank reports Ok
			// only after that point.
			AssetControl.PreloadTexture(new WWWFile.DownloadPath[] { TipImageDownloadPath }, () =>
			{
				if (doneCallback != null)
				{
					doneCallback();
				}				
			});
		}

		/// <summary>
		/// Only the open flag and the board are cleared; every other static property keeps its
		/// value until the next Open sets it.
		/// </summary>
		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				RankingList = null;
			}
		}

		//================================================================================

		public enum LEAGUE_GET_RANK_RESULT
		{
			Ok,
			Except,
		}

		public class WeeklyRanking : Ranking
		{
			public WeeklyRanking(int rank)
			{
				Rank = rank;
			}

			public WeeklyRanking(LeagueWeekly.Ranking raw) : base(raw)
			{
				UpdatedAt = new RankingTime(raw);
				Record = new RankingRecord(raw);
				// The score is the record's total, whereas a RewardRanking takes totalScore
				// straight from the raw data.
				Score = Record.TotalScore;
			}
		}

		/// <summary>
		/// On success this opens the league with the result and computes IsReward from the new
		/// EndTime. It also notifies both league layouts, and these steps can run before the
		/// preload finishes and Ok is delivered.
		/// </summary>
		public static void GetRank(Action<LEAGUE_GET_RANK_RESULT> callback)
		{
			League.getWeeklyRank((handle, rank) =>
			{
				if (handle.isSucceed)
				{
					Open(rank,
						() =>
						{
							if (callback != null)
							{
								callback(LEAGUE_GET_RANK_RESULT.Ok);
							}
						});

					DateTime now = TimeControl.CurrentTime;
					// IsReward is true once the current time has reached or passed EndTime.
					IsReward = now < EndTime ? false : true;

					ObserverMap.NotifyObservers(ViewControl.Layout.LeagueWeekly);
					ObserverMap.NotifyObservers(ViewControl.LayoutOf.Event.LeagueWeekly);
				}
				else
				{
					if (callback != null)
					{
						callback(LEAGUE_GET_RANK_RESULT.Except);
					}
				}
			});
		}

		//================================================================================

		public class RewardRanking : Ranking
		{
			public RewardRanking(int rank)
			{
				Rank = rank;
			}

			public RewardRanking(LeagueWeeklyReward.Ranking raw) : base(raw)
			{
				UpdatedAt = new RankingTime(raw);
				Score = raw.totalScore;
			}
		}

		//================================================================================

		public enum LEAGUE_GET_REWARD_RESULT
		{
			Ok,
			Except,

			NotRewardTiming,
			RewardPeriodOver,
			HaveReward,
		}

		/// <summary>
		/// Wraps a reward response together with its ranking board. Inside the class, RankingList
		/// and MyRanking are this instance's own properties, while Promote is the outer static
		/// value from the last Open.
		/// </summary>
		public class Reward
		{
			public Reward(LeagueWeeklyReward raw)
			{
				Raw = raw;

				ProvideList = new List<ProvideControl.Data>();
				foreach (RecentProvide provide in raw.reward)
				{
					ProvideList.Add(new ProvideControl.Data(provide));
				}

				List<RewardRanking> rankingList = new List<RewardRanking>();
				foreach (LeagueWeeklyReward.Ranking source in raw.ranking)
				{
					rankingList.Add(new RewardRanking(source));
				}

				rankingList.Sort(Ranking.Compare);

				int emptyTotalCount = MaxCount;
				RankingList = new FastArray<RewardRanking>(emptyTotalCount, emptyTotalCount);

				for (int i = 0; i < rankingList.Count; ++i)
				{
					// Uses the same top-or-bottom placement as Open, chosen by the static Promote.
					int index = 0 < Promote ? i : emptyTotalCount - (rankingList.Count - i);
					if (rankingList[i].IsMe)
					{
						MyRanking = rankingList[i];
					}

					RankingList[index] = rankingList[i];
					RankingList[index].Rank = index;
				}

				// FastArray를 all Playable 상태(null 허용 X)로 만든다.
				for (int i = 0; i < emptyTotalCount; ++i)
				{
					RewardRanking x = RankingList[i];
					RankingList[i] = x != null ? x : new RewardRanking(i);
				}

				NpcControl.SetupNpc(RankingList.ToArray(), emptyTotalCount, NpcControl.TYPE.Weekly, Promote);
			}

			public LeagueWeeklyReward Raw { get; private set; }

			/// <summary>
			/// The setter writes through to the raw response object.
			/// </summary>
			public LeagueWeeklyClass LeagueClass
			{
				get { return Raw.leagueClass; }
				set { Raw.leagueClass = value; }
			}

			/// <summary>
			/// Like LeagueClass, this reads and writes Raw directly.
			/// </summary>
			public LeagueWeeklyClass UpdateClass
			{
				get { return Raw.updateClass; }
				set { Raw.updateClass = value; }
			}

			public List<ProvideControl.Data> ProvideList { get; private set; }

			public FastArray<RewardRanking> RankingList { get; private set; }
			public RewardRanking MyRanking { get; private set; }
		}

		/// <summary>
		/// On success the NPC building flag for the weekly type is set before the callback gets the
		/// Reward. On failure the callback always gets a null Reward.
		/// </summary>
		public static void GetReward(Action<LEAGUE_GET_REWARD_RESULT, Reward> callback)
		{
            League.getWeeklyReward((handle, reward) =>
			{
				if (handle.isSucceed)
				{
					Reward result = new Reward(reward);
					NpcControl.SetBuilding(NpcControl.TYPE.Weekly, true);
					
					if (callback != null)
					{
						callback(LEAGUE_GET_REWARD_RESULT.Ok, result);
					}
				}
				else
				{
					// The three known server codes map to their own results; any other failing
					// code is reported as Except.
					switch (handle.code)
					{
						case -11001: if (callback != null) callback(LEAGUE_GET_REWARD_RESULT.NotRewardTiming, null); break;
						case -11002: if (callback != null) callback(LEAGUE_GET_REWARD_RESULT.RewardPeriodOver, null); break;
						case -11003: if (callback != null) callback(LEAGUE_GET_REWARD_RESULT.HaveReward, null); break;
                        default: if (callback != null) callback(LEAGUE_GET_REWARD_RESULT.Except, null); break;
					}
				}
			});
		}

		/// <summary>
		/// The loading indicator stays up until the server answers. The callback fires on success
		/// and on failure alike, before any queued gift popups have been shown.
		/// </summary>
		public static void OpenGiftTicket(OnCallback callback)
		{
            LoadingIndicator.Active();

			League.takeLeagueGiftAll((handle, list) =>
			{
                LoadingIndicator.Complete();

				if (handle.isSucceed && list != null)
				{
					CoroutineTaskManager.AddTask(OnReceivedTask(list));
				}

				if (callback != null)
				{
					callback();
				}
				
			});
		}

		/// <summary>
		/// Shows the gift popups one after another, waiting frame by frame until each one is closed
		/// before opening the next.
		/// </summary>
		static IEnumerator OnReceivedTask(List<GiveSendHeadPhone> list)
		{
			WaitForEndOfFrame wfef = new WaitForEndOfFrame();

			SendGiftTicket(list.Count);

			for(int i = 0; i < list.Count; i++)
			{
				bool isWait = true;
				
				// The sender is looked up in the current weekly board, so the result is null if
				// the sender is not on it or the league is closed.
				LeagueWeeklyControl.WeeklyRanking ranking = LeagueWeeklyControl.GetRanking(list[i].senderID);
				RankingObject.Params param = ViewControl.GetLeagueRankingObjectViewData(ranking, null);				
				
				DoOpenPopup(param.profilePath, param.nickname, 
					(Popup pop, Popup.Result btn) =>
					{
						isWait = false;
					}
				);

				while(isWait){ yield return wfef; }
			}


			// One headphone is credited per gift, which matches the "+1" shown in each popup, and
			// this happens only after the last popup is dismissed.
			UserControl.Headphone += list.Count;
			if(list.Count > 0)
				list.Clear();
			LeagueWeeklyControl.IsLeagueGiftSender = false;
		}

		/// <summary>
		/// The message is the localized template with the sender's nickname placed at its {0}
		/// marker.
		/// </summary>
		private static void DoOpenPopup(TexturePath url, string nickname, Popup.OnResultCallback callback)
		{
			GiftTicketPopup.Params param = new GiftTicketPopup.Params();
			param.icon 			= LocaleControl.GetString(120401001);
			param.title 		= LocaleControl.GetString(120402001);
			param.message 		= string.Format(LocaleControl.GetString(120403001), nickname);
			param.btnOkText 	= LocaleControl.GetString(120404001);
			param.profilePath 	= url;
			param.ticket 		= "+1";
			param.nickname 		= nickname;

			Popup.Open("Popup_Gift_Ticket", param, callback);
		}

		public static bool IsLeagueGiftSender;		

		/// <summary>
		/// Sends the same gift count to two tracking events, one for the economy and one for play.
		/// </summary>
		private static void SendGiftTicket(int ticket)
		{
			// Economy|Headphone|League|GiftTicket|Quantity|[1]|..
			SYSALIXTapjoyControl.TrackEvent("Economy", "Headphone",
				"League", "GiftTicket", "Quantity", ticket);

			// Play|GiftTicket|..|..|Headphone|[1]|..
			SYSALIXTapjoyControl.TrackEvent("Play", "GiftTicket", null, null, "Headphone", ticket);
		}
	}
}
