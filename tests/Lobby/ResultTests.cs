using System.IO;
using System.Linq;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.client.model.type;
using UnityEngine;
using Xunit;
using static Tests.Support.GameBoot;
using SCENE = com.quaretra.superstar.app.control.SceneControl.SCENE_TYPE;

namespace Tests.Lobby
{
	// The Result's league steps after a song: the leader card, and on leaving, the week's ranking with
	// the overtaken player and the headphones earned for it; then its hidden game check.
	public class ResultTests : LobbyTest
	{
		// A rival in the player's league week: a second account, made on a device with no saved login
		// (the player's preferences set aside), that reports a stage score of 500 (the player's on-time
		// play of song 101 scores 1000).
		static void Rival()
		{
			Shutdown();
			string prefs = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), mira = File.ReadAllText(prefs);
			File.Delete(prefs);
			Boot();
			Assert.True(NewAccount("Rival"));
			Score(101, 500);
			Shutdown();
			File.WriteAllText(prefs, mira);
			Boot();
			Assert.True(Until(() => Opened(SCENE.Lobby)), "no Lobby");
		}

		[Fact]
		public void TheEquippedCardLeadsAndPassingARivalShowsTheReversalAndItsHeadphone()
		{
			Rival();
			Attend();
			// A card of the song's team equipped (the tutorial pack's cards are all team 1's); the rival ahead.
			bool equipped = false;
			InventoryControl.CardItem first = InventoryControl.CardMap.Values.First();
			InventoryControl.Equip(first, r => equipped = r == InventoryControl.EQUIP_RESULT.Ok);
			Assert.True(Until(() => equipped));
			Assert.Equal(1, LeagueWeeklyControl.MyRanking.Rank);
			MusicTests.ToSelectMusic();
			MusicTests.Start(6);
			MusicTests.PlayAllOnTime();
			GameControl.Results r = GameControl.ResultsInstance;
			Press(Popups + "Popup_New_Record(Clone)/BtnOkBase");
			// No leader card in the week yet: the song's best card becomes it.
			string leader = Popups + "Popup_Ranking_LeaderCard(Clone)";
			RankingLeaderCardPopup card = Shown(leader).GetComponent<RankingLeaderCardPopup>();
			Assert.Equal("Mira", card.NickName.text);
			Assert.Equal(r.TotalScore.ToString("N0"), card.NumberScore.text);
			Assert.Equal(first.ObjectID, r.LeaderCard.ObjectID);
			Press(leader + "/BtnOkBase");
			Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			Assert.True(Until(() => SceneControl.SceneInstance.State == (int)ResultScene.STATE.Complete));
			// Next: the week's new ranking, the player first above the rival passed.
			int headphones = UserControl.Headphone;
			Press("Result/BtnNext");
			string reversal = Popups + "Popup_Ranking_Reversal(Clone)";
			RankingReversalPopup passed = Shown(reversal).GetComponent<RankingReversalPopup>();
			Assert.Equal("Mira", passed.MyRanking.NickName.text);
			Assert.Equal("Rival", passed.HighRanking.NickName.text);
			Assert.Equal("500", passed.HighRanking.NumberScore.text);
			Press(reversal + "/BtnOkBase");
			// The reward: a headphone for the one player passed, whose row is marked.
			string reward = Popups + "Popup_Result_WeeklyReward(Clone)";
			WeeklyRewardPopup weekly = Shown(reward).GetComponent<WeeklyRewardPopup>();
			Assert.Equal("+1", weekly.Ticket.text);
			Assert.True(weekly.Reward[1].gameObject.activeSelf);
			Assert.False(weekly.Reward[2].gameObject.activeSelf);
			Press(reward + "/BtnOkBase");
			Assert.Equal(headphones + 1, UserControl.Headphone);
			Assert.True(Until(() => Opened(SCENE.SelectMusic)));
		}

		// Row 2 of the hidden games (data/tables/HiddenGameData.json) is drawn after a clear of song 101
		// on hard without a miss: Next leads to its play, song 101 on its forced normal; that play's
		// Result meets no condition and goes on to music select.
		[Fact]
		public void AHardClearWithoutMissDrawsTheHiddenGameWhoseResultGoesOnToMusicSelect()
		{
			Attend();
			MusicTests.ToSelectMusic();
			Press("SelectMusic/Difficult/2");
			MusicTests.Start(6);
			MusicTests.PlayAllOnTime();
			Press(Popups + "Popup_New_Record(Clone)/BtnOkBase");
			Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			Assert.True(Until(() => SceneControl.SceneInstance.State == (int)ResultScene.STATE.Complete));
			Press("Result/BtnNext");
			Assert.True(Until(() => Opened(SCENE.IngameLoading)));
			Assert.Equal(GameControl.PLAYMODE_TYPE.HiddenGame, GameControl.PlayMode);
			Assert.Equal(2, GameControl.SelectedHiddenGame.Code);
			Assert.Equal(101, GameControl.SelectedMusicCode);
			Assert.Equal(Difficult.NORMAL, GameControl.SelectedDifficult);
			MusicTests.PlayAllOnTime();
			Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			Assert.True(Until(() => SceneControl.SceneInstance.State == (int)ResultScene.STATE.Complete));
			Press("Result/BtnNext");
			Assert.True(Until(() => Opened(SCENE.SelectMusic)));
			Assert.Null(GameControl.SelectedHiddenGame);
			Assert.Equal(Difficult.HARD, GameControl.SelectedDifficult);
		}
	}
}
