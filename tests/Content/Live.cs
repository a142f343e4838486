using System;
using System.Collections.Generic;
using System.IO;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using Newtonsoft.Json;
using Tests.Support;
using UnityEngine;
using Xunit;
using Handler = com.quaretra.superstar.client.Client.NetworkHandler;

namespace Tests.Content
{
	// A new player logged in on the game server stand-in: the server's own asset tables in the client's
	// storage (as AssetControl opens them), the card controls open, the inventory opened as login step 3 does.
	sealed class Live : IDisposable
	{
		public readonly TestServer Server;
		public Player Me;

		public Live(long clockOffsetMs = 0)
		{
			Host.Reset();
			InventoryControl.Close();
			TimeControl.Close();
			Client.instance.stopAll();
			Client.instance.pause(false);
			ObserverMap.Open();
			ProvideControl.Open();
			Server = TestServer.Start();
			Server.Server.ClockOffsetMs = clockOffsetMs;
			Table<short, ArtistData>("ArtistData", v => v.code);
			Table<short, GroupData>("GroupData", v => v.code);
			Table<short, CardData>("CardData", v => v.code);
			Table<short, CardGradeBonusData>("CardGradeBonusData", v => v.code);
			Table<short, CardSellData>("CardSellData", v => v.code);
			Table<short, CardIntensifyData>("CardIntensifyData", v => v.code);
			Table<short, IntensifyTimeData>("IntensifyTimeData", v => v.code);
			Table<short, CardInvenExpandStoreData>("CardInvenExpandStoreData", v => v.code);
			Table<short, LeagueWeeklyRewardData>("LeagueWeeklyRewardData", v => v.code);
			Table<short, NpcData>("NpcData", v => v.code);
			Table<short, LeagueWeeklyInfoData>("LeagueWeeklyInfoData", v => v.code);
			Table<short, MusicData>("MusicData", v => v.code);
			Table<short, EventStepData>("PromotionStepData", v => v.code);
			Table<long, EventData>("PromotionData", v => v.code64);
			ArtistControl.Open();
			GroupControl.Open();
			CardControl.Open();
			CardIntensifyControl.Open();
			IntensifyTimeDataControl.Open();
			CardInvenExpandStoreControl.Open();
			LeagueWeeklyRewardControl.Open();
			NpcControl.Open();
			MusicControl.Open();
			EventStepControl.Open();
			EventControl.Open();
			InventoryControl.MaxCardLevel = 5;
			InventoryControl.MaxRCardLevel = 10;
			InventoryControl.MaxThemeLevel = 3;

			Authentication auth = Wait<Authentication>(cb => Account.createAuthentication((h, a) => cb(a)));
			Assert.True(Wait<Handler>(cb => Account.createAccount(cb, auth.provider, auth.userID, auth.localPassword, "player1", 0, VersionControl.TargetDevice, true)).isSucceed);
			Login = cb => Account.login((h, p, id) => cb(p), auth.provider, auth.userID, auth.localPassword, VersionControl.TargetDevice, false, false, false);
			Me = Wait(Login);
			UserControl.Open(Me);
		}

		// The server's view of the player, by a fresh login.
		public readonly Action<Action<Player>> Login;

		// Login step 3: the player's cards from the server into storage, then the inventory.
		public void OpenInventory()
		{
			Assert.True(Wait<Handler>(cb => CardInventory.getCardList(cb)).isSucceed);
			InventoryControl.Open();
		}

		// The tutorial's card pack, as the lobby takes it (three C cards in the stand-in's data).
		public void TakeTutorialPack()
		{
			Handler h = Wait<Handler>(cb => Game.tutorialStepComplete(cb, 1));
			ProvideControl.Clear();
			ProvideControl.AddRewards(ProvideControl.CreateList(JsonConvert.DeserializeObject<System.Collections.Generic.List<RecentProvide>>(h.response.result.ToString())), "tutorialNormalCardPack30");
		}

		// An intensify of target with one material as the inventory screen sends it: the table price, the given rate.
		public static (InventoryControl.INTENSIFY_RESULT, CardIntensify) Intensify(InventoryControl.CardItem target, InventoryControl.CardItem material, short rate, out int price)
		{
			FastArray<InventoryControl.CardItem> materials = new FastArray<InventoryControl.CardItem>(1);
			materials.Add(material);
			List<int> prices = new List<int> { CardIntensifyControl.Find(target.IntensifyCode, material.IntensifyCode).Price };
			price = prices[0];
			return Wait<(InventoryControl.INTENSIFY_RESULT, CardIntensify)>(cb => InventoryControl.Intensify(target, materials, prices, rate, (r, c) => cb((r, c))));
		}

		static void Table<K, V>(string name, Storage<K, V>.GetKeyCallback key) where V : class
		{
			Fx.Rows(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "tables", name + ".json")), key);
		}

		// Starts a call with its callback and runs the game's network pump until the callback has run.
		public static T Wait<T>(Action<Action<T>> start)
		{
			bool done = false;
			T value = default(T);
			start(v => { value = v; done = true; });
			Assert.True(TestServer.Pump(() => done));
			return value;
		}

		public void Dispose()
		{
			Client.instance.stopAll();
			Server.Dispose();
			InventoryControl.Close();
			TimeControl.Close();
			UserControl.Close();
			ProvideControl.Close();
			PromotionControl.Close();
			ObserverMap.Close();
			Fx.Drop();
		}
	}
}
