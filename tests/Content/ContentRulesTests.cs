using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using UnityEngine;
using Xunit;

namespace Tests.Content
{
	// Levels, the hidden game draw, promotion events and the weekly league rewards, read as their callers read them.
	public class ContentRulesTests : System.IDisposable
	{
		/// <summary>
		/// Each test loads its own rows, so whatever a test loaded is cleared here, even when an
		/// assert fails.
		/// </summary>
		public void Dispose()
		{
			Fx.Drop();
		}

		[Fact]
		public void LevelIsTheHighestWhoseAccruedExpIsReached()
		{
			Host.Reset();
			// With no level rows, MaxLevel is 0, every exp maps to level 0, and Find returns null
			// rather than throwing.
			Fx.Rows<short, LevelData>("[]", v => v.code);
			Assert.Equal(new[] { 0, 1 }, new[] { LevelControl.MaxLevel, LevelControl.GetLevel(500) });
			Assert.Null(LevelControl.Find(1));

			Fx.Rows<short, LevelData>("[{code:1,exp:100,accrueExp:0},{code:2,exp:150,accrueExp:100},{code:3,accrueExp:250}]", v => v.code);
			// Only accrueExp decides the level: 0..99 is level 1, 100..249 is level 2, and 250 and
			// above is level 3. The top row's own exp is never needed.
			Assert.Equal(new[] { 1, 1, 2, 2, 3, 3 }, new[] { 0, 99, 100, 249, 250, 9999 }.Select(LevelControl.GetLevel).ToArray());
			// the result popup caps the gain at the top level's start; the info popup shows "max" from MaxLevel on
			Assert.Equal(3, LevelControl.MaxLevel);
		}

		[Fact]
		public void HiddenGameIsDrawnInItsTermByRateAndTheFinishedPlay()
		{
			Host.Reset();
			// Clearing the selection and any open results makes the draw start without a finished
			// play to test conditions against.
			GameControl.SelectedHiddenGame = null;
			GameControl.CloseResults();
			GameControl.SelectedMusicCode = 101;
			// A row whose display term has already ended is never drawn, even at rate 100.
			Fx.Rows<short, HiddenGameData>("[{code:1,musicCode:201,rate:100,displayEndAt:" + Fx.Ms(-1) + "}]", v => v.code);
			HiddenGameControl.Open();
			Assert.False(HiddenGameControl.IsEnabled);
			Assert.Null(HiddenGameControl.GetHiddenGame());

			// This display term runs from before now to after now, so all three rows are in their
			// term.
			string term = ",displayStartAt:" + Fx.Ms(-1) + ",displayEndAt:" + Fx.Ms(1) + "}";
			// Row 1 has rate 0. Row 2's forceDifficult 2 comes back as HARD further down. Each
			// clause of row 2's condition is broken in turn below.
			Fx.Rows<short, HiddenGameData>("[{code:3,musicCode:203,rate:100" + term + ",{code:1,musicCode:201,rate:0" + term +
				",{code:2,musicCode:202,rate:100,forceDifficult:2,conditionScript:'MusicCode == 101 && IsStageClear == true && MaxCombo >= 50'" + term + "]", v => v.code);
			HiddenGameControl.Open();
			Assert.True(HiddenGameControl.IsEnabled);
			// no finished play to test row 2 against; row 1 never wins; row 3 has no condition
			Assert.Equal(203, HiddenGameControl.GetHiddenGame().MusicCode);
			// Opening results gives row 2's condition a finished play. Music 101, a cleared stage
			// and combo 50 meet all three clauses.
			GameControl.Results results = GameControl.OpenResults();
			results.IsStageClear = true;
			results.MaxCombo = 50;
			HiddenGameControl.Data hidden = HiddenGameControl.GetHiddenGame();
			Assert.Equal(202, hidden.MusicCode);
			Assert.Equal(Difficult.HARD, hidden.ForceDifficult);
			// A combo of 49 fails ">= 50", so the draw falls back to row 3.
			results.MaxCombo = 49;
			Assert.Equal(203, HiddenGameControl.GetHiddenGame().MusicCode);
			results.MaxCombo = 50;
			// The combo holds again, but music 102 fails the MusicCode clause.
			GameControl.SelectedMusicCode = 102;
			Assert.Equal(203, HiddenGameControl.GetHiddenGame().MusicCode);

			// a clause the rule cannot read never holds
			Fx.Rows<short, HiddenGameData>("[{code:1,musicCode:201,rate:100,conditionScript:'MaxCombo >> 1'},{code:2,musicCode:202,rate:100,conditionScript:'Nothing == 1'}]", v => v.code);
			HiddenGameControl.Open();
			// Both rows carry an unreadable condition and neither has a plain one to fall back on,
			// so nothing is drawn.
			Assert.Null(HiddenGameControl.GetHiddenGame());
			// The results are closed so that a later draw does not see this play.
			GameControl.CloseResults();
		}

		[Fact]
		public void PromotionEventsShowInTheirTermOrUntilExpiryWhileARewardWaits()
		{
			Host.Reset();
			// Step codes 1, 2 and 3 have the values 1, 3 and 10. The events below use step1 = 1,
			// step2 = 2 and step3..7 = 3, so their thresholds are 1, 3, 10, 10 and so on.
			Fx.Rows<short, EventStepData>("[{code:1,value:1},{code:2,value:3},{code:3,value:10}]", v => v.code);
			EventStepControl.Open();
			string steps = ",step1:1,step2:2,step3:3,step4:3,step5:3,step6:3,step7:3";
			Fx.Rows<long, EventData>("[{code:10,promotionType:8,orderIndex:2,startAt:" + Fx.Ms(-1) + ",endAt:" + Fx.Ms(1) + steps + "}," +
				"{code:11,promotionType:4,orderIndex:1,startAt:" + Fx.Ms(-3) + ",endAt:" + Fx.Ms(-2) + ",expiredAt:" + Fx.Ms(1) + steps + "}," +
				"{code:12,promotionType:4,orderIndex:1,startAt:" + Fx.Ms(-48) + ",endAt:" + Fx.Ms(-47) + steps + "}]", v => v.code64);
			EventControl.Open();
			PromotionControl.Open(new List<EventStatus> {
				new EventStatus { eventID = 10, value = 1 },
				new EventStatus { eventID = 11, value = 3, isTakeReward1 = true },
				new EventStatus { eventID = 12, value = 5 } });
			// The close sits in finally, so a failed assert does not leave the promotion list open
			// for the next test.
			try
			{
				// order index first, then the later start
				Assert.Equal(new long[] { 11, 12, 10 }, PromotionControl.EventList.ToArray().Select(e => e.EventID).ToArray());
				// 10 runs; 11 has ended but step 2 waits until it expires; 12 expired with its end
				Assert.Equal(new[] { true, false, false }, new long[] { 10, 11, 12 }.Select(id => Find(id).isIng).ToArray());
				Assert.Equal(new[] { true, true, false }, new long[] { 10, 11, 12 }.Select(id => Find(id).IsShow).ToArray());
				// Only the shown events count: 10 and 11.
				Assert.Equal(2, PromotionControl.getShowCount());
				// Only the promotionType 4 rows, 11 and 12, fall under CONSUME_RP. Row 10 is type
				// 8.
				Assert.Equal(new long[] { 11, 12 }, PromotionControl.FindEvent(EventCategory.CONSUME_RP).Select(e => e.EventID).ToArray());
				// Event 11 is at value 3. Step 1 (threshold 1) is already taken, step 2 (threshold
				// 3) is reached and waits to be received, and step 3 (threshold 10) is not
				// reached.
				Assert.Equal(new[] { PromotionControl.REWARD_TYPE.Take, PromotionControl.REWARD_TYPE.Receipt, PromotionControl.REWARD_TYPE.None },
					Find(11).RewardStatus().Take(3).ToArray());
				// No row has code 13.
				Assert.Null(EventControl.Find(13));
			}
			finally { PromotionControl.Close(); }
		}

		/// <summary>
		/// Single throws when the id is missing or appears twice, so a test using this fails loudly
		/// in both cases.
		/// </summary>
		static PromotionControl.EventItem Find(long id)
		{
			return PromotionControl.EventList.ToArray().Single(e => e.EventID == id);
		}

		[Fact]
		public void WeeklyRewardsOfTheLeagueClassComeFirstPlaceFirst()
		{
			Host.Reset();
			// The row for the class one above the player's own must be left out.
			int mine = (int)LeagueWeeklyControl.LeagueClass, other = mine + 1;
			Fx.Rows<short, LeagueWeeklyRewardData>("[{code:1,leagueClass:" + mine + ",grade:2,paymentCategory:5,quantity:300},{code:2,leagueClass:" + other +
				",grade:1,paymentCategory:4,quantity:9},{code:3,leagueClass:" + mine + ",grade:1,paymentCategory:4,quantity:20},{code:4,leagueClass:" + mine +
				",grade:3,paymentCategory:6,quantity:2}]", v => v.code);
			LeagueWeeklyRewardControl.Open();
			// The player's class keeps rows 3, 1 and 4, sorted by grade 1, 2, 3, giving quantities
			// 20, 300 and 2. Payment categories 4, 5 and 6 show as Cash, Gold and Ticket.
			List<RankingPanel.RewardData> shown = LeagueWeeklyControl.GetRewardDatas().Select(ViewControl.GetWeeklyRankReward).ToList();
			Assert.Equal(new[] { 20, 300, 2 }, shown.Select(r => r.count).ToArray());
			Assert.Equal(new[] { RankingPanel.REWARD_TYPE.Cash, RankingPanel.REWARD_TYPE.Gold, RankingPanel.REWARD_TYPE.Ticket }, shown.Select(r => r.rewardType).ToArray());
		}
	}
}
