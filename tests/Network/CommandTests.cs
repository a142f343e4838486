using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using Tests.Support;
using UnityEngine;
using Xunit;
using Handler = com.quaretra.superstar.client.Client.NetworkHandler;

namespace Tests.Network
{
	// One test per command class, against the game server stand-in on a free loopback port, through
	// the game's controls where they need no asset tables; replies complete through the game's pump.
	public class CommandTests : IDisposable
	{
		const long DAY = 86400000L;
		readonly string root = Path.Combine(Path.GetTempPath(), "nettest-" + Guid.NewGuid().ToString("N"));
		readonly string savedRoot = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
		readonly TestServer server;

		public CommandTests()
		{
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", root);
			Host.Reset();
			Client.instance.stopAll();
			Client.instance.pause(false);
			Handler.updateDisposeEnabled = true;
			Client.userObjectID = 0;
			Client.accessToken = null;
			Client.IsNewMessage = Client.PassedMatchPoint = false;
			server = TestServer.Start();
		}

		public void Dispose()
		{
			server.Dispose();
			TimeControl.Close();
			MessageControl.Close();
			AttendanceSystemControl.Close();
			LoginControl.ClearAccount();
			Host.Reset();
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", savedRoot);
			if (Directory.Exists(root)) Directory.Delete(root, true);
		}

		// Starts a request (or a control's call), runs the game's network pump until its callback ran.
		static T Await<T>(Action<Action<T>> run)
		{
			T got = default(T);
			bool done = false;
			run(r => { got = r; done = true; });
			Assert.True(TestServer.Pump(() => done));
			return got;
		}

		static LoginControl.LOGIN_RESULT Login(AuthProvider auth, string code, string password)
		{
			return Await<LoginControl.LOGIN_RESULT>(d => LoginControl.Login(auth, code, password, true, false, (r, l) => d(r)));
		}

		// A new guest signs up and logs in (LoginControl), so Client holds its user id and token.
		static void SignUpAndLogin(string nickname)
		{
			LoginControl.ClearAccount();
			Assert.Equal(LoginControl.SIGNUP_RESULT.Ok, Await<LoginControl.SIGNUP_RESULT>(d => LoginControl.SignUp(0, nickname, 1, d)));
			Assert.Equal(LoginControl.LOGIN_RESULT.Ok, Login(LoginControl.Auth, LoginControl.AccountCode, LoginControl.LoginAccessToken));
		}

		static List<RecentProvide> Play(short music, int score)
		{
			Assert.True(Await<Handler>(d => Game.stageStart((h, c) => d(h), music, 1)).isSucceed);
			List<RecentProvide> got = null;
			Assert.True(Await<Handler>(d => Game.stageComplete((h, l) => { got = l; d(h); }, score, 0, 1, 2, 3, 4, 0, false)).isSucceed);
			return got;
		}

		[Fact]
		public void AccountSignUpLoginAndLeave()
		{
			SignUpAndLogin("Tester");
			AuthProvider auth = LoginControl.Auth;
			string code = LoginControl.AccountCode, password = LoginControl.LoginAccessToken;
			Assert.NotEqual(0, Client.userObjectID);
			Assert.NotEqual(0, LoginControl.AuthObjectId);
			LoginControl.ClearAccount();
			Assert.Equal(LoginControl.SIGNUP_RESULT.Duplicated, Await<LoginControl.SIGNUP_RESULT>(d => LoginControl.SignUp(0, "Tester", 1, d)));
			Assert.Equal(LoginControl.LOGIN_RESULT.AuthFailed, Login(auth, code, "wrong"));
			Assert.Equal(LoginControl.LOGIN_RESULT.UserNotFound, Login(auth, "nobody", password));
			Assert.Equal(LoginControl.LOGIN_RESULT.Ok, Login(auth, code, password));

			// A refreshed token replaces the client's, and later calls go through with it.
			string old = Client.accessToken;
			Assert.True(Await<Handler>(d => Account.refreshAccessToken(d)).isSucceed);
			Assert.NotEqual(old, Client.accessToken);
			Assert.True(Await<Handler>(d => Account.changeLanguage(d, 2)).isSucceed);

			// The guest becomes a local account (paid for with a reward), which then leaves.
			List<RecentProvide> reward = null;
			Assert.Equal(LoginControl.CHANGE_RESULT.Ok, Await<LoginControl.CHANGE_RESULT>(d =>
				LoginControl.ChangeAuth(AuthProvider.LOCAL, "me@example.com", "secret1", (r, l) => { reward = l; d(r); })));
			Assert.Equal(ItemCategory.DIAMOND, Assert.Single(reward).item);
			Assert.Equal(LoginControl.LOGIN_RESULT.Ok, Login(AuthProvider.LOCAL, "me@example.com", "secret1"));
			Assert.True(Await<Handler>(d => Account.leave(d, AuthProvider.LOCAL, "me@example.com", "secret1")).isSucceed);
			Assert.Equal(LoginControl.LOGIN_RESULT.UserNotFound, Login(AuthProvider.LOCAL, "me@example.com", "secret1"));
		}

		[Fact]
		public void AttendanceCheckAndReplenish()
		{
			DateTime now = DateTime.UtcNow;
			server.Server.ClockOffsetMs = (15 - now.Day) * DAY;
			SignUpAndLogin("Tester");
			AttendanceSystemControl.Open();
			List<ProvideControl.Data> got = null;
			Assert.Equal(AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.Ok, Await<AttendanceSystemControl.CHECK_ATTENDANCE_RESULT>(d =>
				AttendanceSystemControl.CheckAttendance((r, l) => { got = l; d(r); })));
			Assert.NotEmpty(got);
			Assert.Equal(AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.AlreadyTakeReward, Await<AttendanceSystemControl.CHECK_ATTENDANCE_RESULT>(d =>
				AttendanceSystemControl.CheckAttendance((r, l) => d(r))));

			// A missed day made up (the token goes last on this call).
			got = null;
			Assert.True(Await<Handler>(d => Attendance.requestReplenishment((h, l) => { got = ProvideControl.CreateList(l); d(h); },
				VersionControl.VersionString, VersionControl.TargetDevice, now.Month, 15, 3)).isSucceed);
			Assert.NotEmpty(got);
			AttendanceInfo info = null;
			Assert.True(Await<Handler>(d => Attendance.getAttendanceInfo((h, i) => { info = i; d(h); })).isSucceed);
			bool[] days = info.GetTakeRewardArray();
			Assert.True(days[14] && days[2] && !days[0]);
			Assert.Equal(2, info.consecutiveCount);
		}

		[Fact]
		public void CardInventoryEquipIntensifySell()
		{
			SignUpAndLogin("Tester");
			// The tutorial's last step gives the first pack of thirty cards.
			Assert.True(Await<Handler>(d => Game.tutorialStepComplete(d, 0)).isSucceed);
			Assert.True(Await<Handler>(d => Game.tutorialStepComplete(d, 1)).isSucceed);
			Func<Card[]> cards = () => {
				Assert.True(Await<Handler>(d => CardInventory.getCardList(d)).isSucceed);
				return Storage<long, Card>.Values.ToArray();
			};
			long[] id = cards().Select(c => c.objectID).ToArray();
			Assert.Equal(30, id.Length);

			Assert.Null(CardInventory.equip(null));
			Assert.True(Await<Handler>(d => CardInventory.equip(d, id[0])).isSucceed);
			Assert.True(cards().Single(c => c.objectID == id[0]).isEquip);
			Assert.True(Await<Handler>(d => CardInventory.equip(d, id[1], id[2])).isSucceed);
			Assert.True(Await<Handler>(d => CardInventory.unequip(d, id[0])).isSucceed);
			Assert.True(Await<Handler>(d => CardInventory.unequip(d, id[1])).isSucceed);
			Assert.Equal(new[] { id[2] }, cards().Where(c => c.isEquip).Select(c => c.objectID));

			CardIntensify result = null;
			Assert.True(Await<Handler>(d => CardInventory.intensify((h, r) => { result = r; d(h); }, id[2], 1, id[0])).isSucceed);
			Assert.Equal(id[2], result.card.objectID);
			Assert.True(Await<Handler>(d => CardInventory.sell(d, id[1])).isSucceed);
			Assert.Equal(id.Skip(2).OrderBy(x => x), cards().Select(c => c.objectID).OrderBy(x => x));
		}

		[Fact]
		public void GameStageStartAndComplete()
		{
			SignUpAndLogin("Tester");
			Client.sessionID = 0;
			List<RecentProvide> reward = Play(101, 123456);
			Assert.NotEqual(0, Client.sessionID);
			Assert.Equal("clearReward", reward[reward.Count - 1].tag);
			Assert.True(Await<Handler>(d => Game.getStageStatus((h, c) => d(h))).isSucceed);
			Assert.Equal(123456, Storage<short, com.quaretra.superstar.client.model.account.Record>.Find(101).highscore);
		}

		[Fact]
		public void LeagueRankGiftsAndReward()
		{
			SignUpAndLogin("Alice");
			AuthProvider auth = LoginControl.Auth;
			string code = LoginControl.AccountCode, password = LoginControl.LoginAccessToken;
			long alice = Client.userObjectID;
			Play(101, 5000);

			// Bob passes Alice: he hears passedMatchPoint, she gets a headphone from him.
			SignUpAndLogin("Bob");
			long bob = Client.userObjectID;
			Play(101, 9000);
			Assert.True(Client.PassedMatchPoint);
			LeagueWeekly week = null;
			Assert.True(Await<Handler>(d => League.getWeeklyRank((h, w) => { week = w; d(h); })).isSucceed);
			Assert.Equal(new[] { bob, alice }, week.ranking.Select(r => r.objectID));
			Assert.Equal(9000, week.ranking[0].score1);
			Assert.True(week.endAt > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

			Assert.Equal(LoginControl.LOGIN_RESULT.Ok, Login(auth, code, password));
			List<GiveSendHeadPhone> gifts = null;
			Assert.True(Await<Handler>(d => League.takeLeagueGiftAll((h, l) => { gifts = l; d(h); })).isSucceed);
			Assert.Equal(bob, Assert.Single(gifts).senderID);

			// The week's reward only once it is over.
			Assert.Equal(-11001, Await<Handler>(d => League.getWeeklyReward((h, r) => d(h))).code);
			server.Server.ClockOffsetMs = 8 * DAY;
			LeagueWeeklyReward reward = null;
			Assert.True(Await<Handler>(d => League.getWeeklyReward((h, r) => { reward = r; d(h); })).isSucceed);
			Assert.Equal(new[] { 9000, 5000 }, reward.ranking.Select(r => r.totalScore));
		}

		[Fact]
		public void PlatformTimeAndAssetList()
		{
			// The game's clock follows the server's.
			server.Server.ClockOffsetMs = 3 * DAY;
			Assert.True(Await<Handler>(d => TimeControl.Open(d)).isSucceed);
			Assert.InRange(TimeControl.CurrentTimeMs - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), 3 * DAY - 60000, 3 * DAY + 60000);

			// The asset version moves on only when the list is accepted.
			Client.assetVersion = 0;
			AssetContext list = null;
			Await<Handler>(d => Platform.checkAssetBundle((h, b) => { list = b; d(h); return false; }));
			Assert.Equal(0, Client.assetVersion);
			Assert.Contains("MusicData", list.context.Keys);
			Await<Handler>(d => Platform.checkAssetBundle((h, b) => { d(h); return true; }));
			Assert.Equal(list.version, Client.assetVersion);
		}

		[Fact]
		public void PostBoxTakeAndDelete()
		{
			SignUpAndLogin("Tester");
			Assert.Equal(MessageControl.GET_MESSAGE_LIST_RESULT.Ok, Await<MessageControl.GET_MESSAGE_LIST_RESULT>(d => MessageControl.GetMessageList(true, d)));
			Message gift = Storage<long, Message>.Values.Single(m => m.provideItem != null);
			Message note = Storage<long, Message>.Values.Single(m => m.provideItem == null);
			List<ProvideControl.Data> got = null;
			Assert.Equal(MessageControl.TAKE_ATTACHMENT_RESULT.Ok, Await<MessageControl.TAKE_ATTACHMENT_RESULT>(d =>
				MessageControl.TakeAttachment(false, gift.objectID, (r, l) => { got = l; d(r); })));
			Assert.Equal(gift.quantity, Assert.Single(got).Quantity);
			Assert.Equal(MessageControl.DELETE_RESULT.Ok, Await<MessageControl.DELETE_RESULT>(d => MessageControl.Delete(note.objectID, d)));
			Assert.Null(MessageControl.Find(note.objectID));
			Assert.True(Await<Handler>(d => PostBox.getMessageList(d)).isSucceed);
			Assert.Equal(0, Storage<long, Message>.Count);
		}

		[Fact]
		public void PromotionCouponsAndEvents()
		{
			SignUpAndLogin("Tester");
			Func<string, PromotionControl.USE_COUPON_RESULT> use = n => Await<PromotionControl.USE_COUPON_RESULT>(d => PromotionControl.UseCoupon(n, d));
			Assert.Equal(PromotionControl.USE_COUPON_RESULT.Ok, use("10203040"));
			Assert.Equal(PromotionControl.USE_COUPON_RESULT.AlreadyUsedSameCoupon, use("10203040"));
			Assert.Equal(PromotionControl.USE_COUPON_RESULT.NotExistCoupon, use("00000000"));
			Assert.Equal(PromotionControl.USE_COUPON_RESULT.ExpiredCoupon, use("90909090"));
			Assert.True(Await<Handler>(d => PostBox.getMessageList(d)).isSucceed);
			Assert.Contains(Storage<long, Message>.Values, m => m.provideItem == ItemCategory.DIAMOND && m.quantity == 20);

			// An event pays its step once the player has played enough.
			List<EventStatus> status = null;
			Assert.True(Await<Handler>(d => Promotion.getStatus((h, l) => { status = l; d(h); })).isSucceed);
			long ev = Assert.Single(status, e => e.eventID == 1).eventID;
			Assert.True(Await<Handler>(d => Promotion.getReward((h, l) => d(h), ev, 1)).isFailed);
			Play(101, 1000);
			List<RecentProvide> reward = null;
			Assert.True(Await<Handler>(d => Promotion.getReward((h, l) => { reward = l; d(h); }, ev, 1)).isSucceed);
			Assert.Equal(ItemCategory.DIAMOND, Assert.Single(reward).item);
		}

		[Fact]
		public void StorePurchases()
		{
			SignUpAndLogin("Tester");
			List<RecentProvide> got = null;
			Assert.True(Await<Handler>(d => Store.buyHeadphone((h, l) => { got = l; d(h); }, 1)).isSucceed);
			Assert.Equal(ItemCategory.HEADPHONE, Assert.Single(got).item);
			// A card pack comes as mail, announced by an invoke.
			Assert.True(Await<Handler>(d => Store.buyCardPack((h, l) => d(h), 2)).isSucceed);
			Assert.True(Client.IsNewMessage);
			// Paid in diamonds until they run out.
			Handler last;
			int bought = 0;
			do last = Await<Handler>(d => Store.buyRhythmPoint((h, l) => d(h), 1)); while (last.isSucceed && ++bought < 50);
			Assert.Equal(-6001, last.code);

			// Diamonds for money: a purchase is opened, then paid by the store's receipt.
			long? purchase = null;
			Assert.True(Await<Handler>(d => Store.buyDiamondBegin((h, p) => { purchase = p; d(h); }, 1, VersionControl.VersionString, Device.ANDROID)).isSucceed);
			string receipt = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"sku\":\"diamond_10\",\"orderId\":\"order-1\"}"));
			RecentProvideWithEvents paid = null;
			Assert.True(Await<Handler>(d => Store.buyDiamondCheck((h, r) => { paid = r; d(h); }, purchase.Value, receipt, Device.ANDROID)).isSucceed);
			Assert.Equal(10, Assert.Single(paid.recentProvidedList).quantity);
			List<RecommendBuyCount> counts = null;
			Assert.True(Await<Handler>(d => Store.getBuyCount((h, l) => { counts = l; d(h); })).isSucceed);
			Assert.Empty(counts);
		}
	}
}
