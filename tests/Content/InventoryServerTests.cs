using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using Xunit;
using Handler = com.quaretra.superstar.client.Client.NetworkHandler;
using Item = com.quaretra.superstar.app.control.contents.InventoryControl.CardItem;

namespace Tests.Content
{
	// The card inventory's jobs against the game server stand-in, through InventoryControl as the
	// inventory screen and the reward chain call it; after each the server's own list must agree.
	public class InventoryServerTests
	{
		/// <summary>
		/// Each call adds new observers that record the notified ids in arrival order. Registration
		/// is per event, so an event left out of the list is never recorded.
		/// </summary>
		static List<int> Heard(params Define.VIEW_EVENT[] events)
		{
			List<int> heard = new List<int>();
			foreach (Define.VIEW_EVENT e in events)
				ObserverMap.Regist((int)e, (id, o) => heard.Add(id));
			return heard;
		}

		// The server's cards by object id, from a fresh getCardList.
		static Dictionary<long, Card> ServerCards(Live live)
		{
			// The list is fetched again, so storage reflects the server and not the client's own
			// edits.
			live.OpenInventory();
			return Storage<long, Card>.Values.ToDictionary(c => c.objectID);
		}

		[Fact]
		public void OpensAfterLoginWithThePlayersCardsAndTakesTheCardsOfAReward()
		{
			using (Live live = new Live())
			{
				live.OpenInventory();
				// A new account has no cards until the tutorial pack is taken.
				Assert.Empty(InventoryControl.CardMap);
				List<int> heard = Heard(Define.VIEW_EVENT.CardGet, Define.VIEW_EVENT.CardCount);
				live.TakeTutorialPack();
				Item[] got = ProvideControl.FindProvide("tutorialNormalCardPack30").CardPack.First.Value.CardItems;
				Assert.Equal(30, got.Length);
				// Each rewarded card is marked new, sits in CardMap under its object id, and
				// shares its Raw object with storage.
				Assert.All(got, i => Assert.True(i.IsNew && InventoryControl.CardMap[i.ObjectID] == i && Storage<long, Card>.Find(i.ObjectID) == i.Raw));
				// CardGet comes before CardCount, and each is sent exactly once for the whole
				// pack.
				Assert.Equal(new[] { (int)Define.VIEW_EVENT.CardGet, (int)Define.VIEW_EVENT.CardCount }, heard);
				InventoryControl.HideNewMark();
				Assert.DoesNotContain(got, i => i.IsNew);

				// Reopening rebuilds the map from the server. Object ids and card codes must come
				// back unchanged.
				live.OpenInventory();
				Assert.Equal(got.Select(i => i.ObjectID).OrderBy(x => x), InventoryControl.CardMap.Keys.OrderBy(x => x));
				Assert.All(got, i => Assert.Equal(i.Card.Code, InventoryControl.CardMap[i.ObjectID].Card.Code));
			}
		}

		[Fact]
		public void TheRewardChainsMultiEquipAsTheServerKeepsItAndARefusedCardChangesNothing()
		{
			using (Live live = new Live())
			{
				live.OpenInventory();
				live.TakeTutorialPack();
				// A second pack goes through ProvideControl as a reward would, so the inventory
				// ends up with cards from more than one artist. byArtist[1] depends on that.
				Assert.True(Live.Wait<Handler>(cb => CardInventory.buyCheerCardPack((h, l) => { ProvideControl.AddRewards(ProvideControl.CreateList(l)); cb(h); }, 2, "1", Device.ANDROID)).isSucceed);
				List<Item> cards = InventoryControl.CardMap.Values.ToList();
				// Artists are ordered by card count, largest first, so byArtist[0] has a spare
				// card for the refused-equip case.
				var byArtist = cards.GroupBy(i => i.Card.ArtistCode).OrderByDescending(g => g.Count()).ToList();
				Item a1 = byArtist[0].First(), b1 = byArtist[1].First();
				short artistA = a1.Card.ArtistCode;
				List<int> heard = Heard(Define.VIEW_EVENT.CardEquip, Define.VIEW_EVENT.CardUnequip);

				// one card per artist at once
				Assert.Equal(InventoryControl.MULTI_EQUIP_RESULT.Ok, Live.Wait<InventoryControl.MULTI_EQUIP_RESULT>(cb => InventoryControl.MulitEquip(new[] { a1, b1 }, cb)));
				Assert.True(a1.IsEquip && b1.IsEquip);
				Assert.Contains(a1, InventoryControl.FindToGroupItem(a1.Card.GroupCode).CardItemList.ToArray());
				// Equipping two cards at once sends a single notification, not one per card.
				Assert.Equal(new[] { 101 }, heard);

				Dictionary<long, Card> server = ServerCards(live);
				// The server's equipped set must be exactly these two cards, and the client must
				// agree on the count.
				Assert.Equal(new[] { a1.ObjectID, b1.ObjectID }.OrderBy(x => x), server.Values.Where(c => c.isEquip).Select(c => c.objectID).OrderBy(x => x));
				Assert.Equal(2, InventoryControl.CardMap.Values.Count(i => i.IsEquip));

				// a card the server no longer has: refused, nothing changes
				Item gone = new Item(new Card { objectID = 999999, cardID = byArtist[0].Last().Card.Code, level = 1 });
				Assert.Equal(InventoryControl.EQUIP_RESULT.Except, Live.Wait<InventoryControl.EQUIP_RESULT>(cb => InventoryControl.Equip(gone, cb)));
				// After the refusal, artist A's equipped card is still a1's instance from CardMap.
				Assert.Same(InventoryControl.CardMap[a1.ObjectID], InventoryControl.GetEquippedCard(artistA));
			}
		}

		[Fact]
		public void IntensifyAppliesTheServersOutcomeAtTheSalePriceOfTheTimeData()
		{
			// the server's clock inside the stand-in's intensify sale (2000: prices halved)
			using (Live live = new Live(new DateTimeOffset(2000, 6, 1, 0, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds() - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()))
			{
				live.OpenInventory();
				live.TakeTutorialPack();
				Item target = InventoryControl.CardMap.Values.First(), material = InventoryControl.CardMap.Values.Last();
				int rp = UserControl.RhythmPoint, price;

				// the device clock knows no sale: the server answers that the price changed, and nothing changes
				Assert.Equal(1, InventoryControl.GetInensifyTime());
				Assert.Equal(InventoryControl.INTENSIFY_RESULT.MissMatchPrice, Live.Intensify(target, material, 1, out price).Item1);
				// A rejected intensify changes neither the cards nor the rhythm points.
				Assert.Equal(30, InventoryControl.CardMap.Count);
				Assert.Equal(rp, UserControl.RhythmPoint);

				// with the server's time, as the screen reads the rate again
				Assert.True(Live.Wait<Handler>(cb => TimeControl.Open(cb)).isSucceed);
				short sale = InventoryControl.GetInensifyTime();
				Assert.Equal(2, sale);
				(InventoryControl.INTENSIFY_RESULT result, CardIntensify outcome) = Live.Intensify(target, material, sale, out price);
				Assert.Equal(InventoryControl.INTENSIFY_RESULT.Ok, result);
				Assert.Single(outcome.result);
				// Tutorial cards start at level 1, so a SUCCESS result raises the target to 2 and
				// any other result leaves it at 1.
				Assert.Equal(outcome.result[0] == CardIntensifyResult.SUCCESS ? 2 : 1, target.Level);
				Assert.False(InventoryControl.CardMap.ContainsKey(material.ObjectID));
				// The charge is the listed price divided by the rate. A price of 200 at rate 2
				// costs 100.
				Assert.Equal(rp - price / sale, UserControl.RhythmPoint);

				Dictionary<long, Card> server = ServerCards(live);
				// The material card is consumed on the server too: 30 cards become 29.
				Assert.Equal(29, server.Count);
				Assert.Equal(target.Level, server[target.ObjectID].level);
				Assert.Equal(target.Score, server[target.ObjectID].score);
				// A fresh login must report the same rhythm points the client deducted.
				Assert.Equal(UserControl.RhythmPoint, Live.Wait(live.Login).rhythmPoint);
			}
		}
	}
}
