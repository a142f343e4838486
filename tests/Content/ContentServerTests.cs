using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using Tests.Support;
using UnityEngine;
using Xunit;
using Handler = com.quaretra.superstar.client.Client.NetworkHandler;

namespace Tests.Content
{
	// Promotion events and the league gift ticket, against the game server stand-in.
	public class ContentServerTests
	{
		[Fact]
		public void PromotionStatusPairsWithTheEventRowsAndCountsWhatAnIntensifySpends()
		{
			using (Live live = new Live())
			{
				// This is a function, not a list, so each call asks the server anew; it runs once
				// before the intensify and again after it.
				Func<List<EventStatus>> status = () => Live.Wait<List<EventStatus>>(cb => Promotion.getStatus((h, l) => cb(l)));
				Assert.Equal(PromotionControl.GET_STATUS_RESULT.Ok, Live.Wait<PromotionControl.GET_STATUS_RESULT>(cb => PromotionControl.GetStatus(cb)));
				PromotionControl.Open(status());
				PromotionControl.EventItem play = PromotionControl.FindEvent(EventCategory.PLAY).Single(), spend = PromotionControl.FindEvent(EventCategory.CONSUME_RP).Single();
				// order index first; both run now; seven steps each from the step rows
				Assert.Equal(new[] { play, spend }, PromotionControl.EventList.ToArray());
				Assert.True(play.isIng && spend.IsShow);
				Assert.Equal(new[] { 1, 3, 3 }, play.Step.Take(3).Select(i => i.Data.Value).ToArray());
				Assert.Equal(PromotionControl.REWARD_TYPE.None, spend.RewardStatus()[0]);

				live.OpenInventory();
				live.TakeTutorialPack();
				int price;
				// Intensifies the first card with the last, count 1; the price it reports is what
				// the CONSUME_RP event must have counted, both locally and in the server's fresh
				// status.
				Assert.Equal(InventoryControl.INTENSIFY_RESULT.Ok, Live.Intensify(InventoryControl.CardMap.Values.First(), InventoryControl.CardMap.Values.Last(), 1, out price).Item1);
				Assert.Equal(price, spend.Value);
				Assert.Equal(price, status().Single(e => e.eventID == spend.EventID).value);
			}
		}

		/// <summary>
		/// Starts and completes stage 101 with the given score; the player plays 100 and the rival
		/// 200, so the rival ranks above the player.
		/// </summary>
		static void Play(int score)
		{
			Assert.True(Live.Wait<Handler>(cb => Game.stageStart((h, c) => cb(h), 101, 0)).isSucceed);
			Assert.True(Live.Wait<Handler>(cb => Game.stageComplete((h, l) => cb(h), score, 0, 0, 1, 0, 1, 0, false)).isSucceed);
		}

		[Fact]
		public void LeagueGiftTicketFromAPlayerWhoPassedIsShownThenCredited()
		{
			using (Live live = new Live())
			{
				// the first scene's panels and popup root, as the views tests bring them up
				SceneControl.Close();
				ViewControl.Close();
				// Host.Reset clears the engine only after the controls have closed; the hook then
				// makes GetComponent on scene 0's placeholder root add a blank GamePanels.
				Host.Reset();
				Host.SceneLoaded = root => { if (root.name == "0") root.GetComponent<GamePanels>(); };
				UnityExtension.LoadScene(0, false);
				// This frame runs the pending Start calls before GamePanels.Instance is read.
				Host.Frame();
				ViewControl.Open(GamePanels.Instance.gameObject.AddComponent<UICamera>());
				Play(100);
				// another player of the league passes this one
				Authentication other = Live.Wait<Authentication>(cb => Account.createAuthentication((h, a) => cb(a)));
				Live.Wait<Handler>(cb => Account.createAccount(cb, other.provider, other.userID, other.localPassword, "Rival1", 0, Device.ANDROID, true));
				Live.Wait<Player>(cb => Account.login((h, p, id) => cb(p), other.provider, other.userID, other.localPassword, Device.ANDROID, false, false, false));
				Play(200);
				// Logs back in as the test's own account after the rival's login.
				Live.Wait(live.Login);
				// a league of two (config LEAGUE_WEEKLY_MAX_MEMBER_COUNT): no slot for a made-up player
				int size = LeagueWeeklyControl.MaxCount;
				LeagueWeeklyControl.MaxCount = 2;
				// an earlier test's table would let the gift reply come before this ranking
				LeagueWeeklyControl.Close();
				LeagueWeeklyControl.GetRank(null);
				Assert.True(TestServer.Pump(() => LeagueWeeklyControl.IsOpened));

				int headphones = UserControl.Headphone;
				// GetComponent on the placeholder prefab adds a blank GiftTicketPopup, so the
				// popup exists without any art.
				Host.PrefabLoaded = p => { if (p.name == "Popup_Gift_Ticket") p.GetComponent<GiftTicketPopup>(); };
				Fx.Rows<int, LocaleData>("[{code:120404001,value:['OK','OK','OK']}]", v => v.code32);
				Live.Wait<bool>(cb => LeagueWeeklyControl.OpenGiftTicket(() => cb(true)));
				// one popup a ticket, naming the sender; the ticket counts once it is closed
				Assert.True(Host.RunUntil(() => Popup.Focused is GiftTicketPopup, 100));
				GiftTicketPopup pop = (GiftTicketPopup)Popup.Focused;
				Assert.Equal("Rival1", pop.NickName.text);
				Assert.Equal(headphones, UserControl.Headphone);
				UIButtonMessage ok = pop.BtnOkBase.gameObject.AddComponent<UIButtonMessage>();
				ok.target = pop.gameObject;
				ok.functionName = "OnClick";
				// The click is tried each frame, for up to 30 frames, until UICamera.Click returns
				// true.
				Assert.True(Host.RunUntil(() => UICamera.Click(ok.gameObject), 30));
				Assert.True(Host.RunUntil(() => UserControl.Headphone == headphones + 1, 100));
				// The server's login reply must agree with the local headphone count.
				Assert.Equal(headphones + 1, Live.Wait(live.Login).headphone);
				LeagueWeeklyControl.MaxCount = size;
				ViewControl.Close();
				SceneControl.Close();
			}
		}
	}
}
