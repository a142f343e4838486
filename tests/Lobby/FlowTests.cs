using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.client.command;
using UnityEngine;
using Xunit;
using static Tests.Support.GameBoot;
using SCENE = com.quaretra.superstar.app.control.SceneControl.SCENE_TYPE;

namespace Tests.Lobby
{
	// The Lobby's automatic flows after a league week and its news banner.
	public class FlowTests : LobbyTest
	{
		const long WEEK_MS = 7L * 86400000;

		LobbyScene Scene { get { return (LobbyScene)SceneControl.SceneInstance; } }

		// Closes the program, moves the server's clock a week on, starts again up to the Lobby.
		void NextWeek()
		{
			Shutdown();
			Server.Server.ClockOffsetMs += WEEK_MS;
			Boot();
			Assert.True(Until(() => Opened(SCENE.Lobby)), "no Lobby");
		}

		[Fact]
		public void AfterAScoredWeekTheLobbyShowsTheRankingThePromotionAndTheReward()
		{
			Attend();
			Score(0, 50000);
			NextWeek();
			int diamonds = UserControl.Diamond;
			// The week's table: the player first, among the five promoted rows.
			string table = Popups + "Popup_Weekly_League_Ranking(Clone)";
			WeeklyLeagueRankingPopup ranking = Shown(table).GetComponent<WeeklyLeagueRankingPopup>();
			Assert.Equal("Starter League", ranking.LeagueClass.text);
			Assert.Equal("Mira", ranking.RankingObjectList[0].NickName.text);
			Assert.True(ranking.PromoteIcon[0].gameObject.activeSelf);
			Press(table + "/BtnOkBase");
			// Class 0 to 1: the result popup shows the promotion.
			string result = Popups + "CKPopupLeagueResult(Clone)";
			CKLeagueResultPopup change = Shown(result).GetComponent<CKLeagueResultPopup>();
			Assert.Equal("1st", change.Number.text);
			Assert.Equal("Starter League", change.CurrentText.text);
			Assert.Equal("Rising League", change.PromoteText.text);
			Press(result + "/BtnOkBase");
			Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			Assert.Equal(diamonds + 10, UserControl.Diamond);
			// Then the new day's attendance and the new week's rank in the new class.
			Attend();
			Assert.False(LeagueWeeklyControl.IsReward);
			Assert.Equal("Rising League", Scene.MainView.title.text);
		}

		[Fact]
		public void AWeekWithoutAScoreHasNoRewardAndARewardTakenElsewhereEndsInTheNotice()
		{
			Attend();
			NextWeek();
			Assert.False(LeagueWeeklyControl.IsReward);
			Attend();
			Assert.Null(GameObject.Find(Popups + "Popup_Weekly_League_Ranking(Clone)"));

			// The reward is taken on another device between the login and the Lobby's request.
			Score(0, 50000);
			Shutdown();
			Server.Server.ClockOffsetMs += WEEK_MS;
			Boot();
			Assert.True(Until(() => LeagueWeeklyControl.IsReward));
			bool ok = false, done = false;
			League.getWeeklyReward((h, r) => { ok = h.isSucceed; done = true; });
			Assert.True(Until(() => done) && ok);
			Assert.True(Until(() => Opened(SCENE.Lobby)));
			Popup notice = Shown(Popups + "Popup_Notice_1Btn(Clone)").GetComponent<Popup>();
			Assert.Equal("There is no league reward to receive now.", notice.MessageLabel[0].text);
			Press(Popups + "Popup_Notice_1Btn(Clone)/BtnOkBase");
			Attend();
			Assert.Null(GameObject.Find(Popups + "Popup_Weekly_League_Ranking(Clone)"));
			Assert.Equal("Rising League", Scene.MainView.title.text);

			// The server gone as the Lobby opens: the failed mail and reward requests go on to the
			// attendance, whose failure notice opens.
			Score(0, 50000);
			Shutdown();
			Server.Server.ClockOffsetMs += WEEK_MS;
			Boot();
			Assert.True(Until(() => LeagueWeeklyControl.IsReward && SceneControl.SceneId == SCENE.Lobby));
			Server.Dispose();
			notice = Shown(Popups + "Popup_Notice_1Btn(Clone)").GetComponent<Popup>();
			Assert.Equal(LocaleControl.GetString(31053001), notice.MessageLabel[0].text);
		}

		[Fact]
		public void TheNewsBannerOpensTheScreenItLinksTo()
		{
			Attend();
			GameNewsObject banner = Scene.MainView.newsView.NewsObjectList[0];
			Assert.True(Until(() => banner.gameObject.activeInHierarchy));
			Assert.Equal(0, banner.GetNewsId());
			Press(PathOf(banner.transform));
			Assert.True(Until(() => Opened(SCENE.SelectMusic)));
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}
	}
}
