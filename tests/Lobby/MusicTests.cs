using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.client.model.type;
using UnityEngine;
using Xunit;
using static Tests.Support.GameBoot;
using SCENE = com.quaretra.superstar.app.control.SceneControl.SCENE_TYPE;

namespace Tests.Lobby
{
	// Music select (from the Lobby's play button) and the Result of a song played from it, on the game
	// server stand-in. Unsorted, the list's rows are the eight songs in order (row 6 song 101, row 7
	// song 102, neither installed on a new account).
	public class MusicTests : LobbyTest
	{
		const string Select = "SelectMusic/";

		static SelectMusicView View { get { return GameObject.Find("SelectMusic").GetComponent<SelectMusicView>(); } }

		internal static void ToSelectMusic()
		{
			Press("Lobby/Bottom/BtnNext");
			Assert.True(Until(() => Opened(SCENE.SelectMusic) && SceneControl.SceneInstance.State == (int)SelectMusicScene.STATE.WaitDone));
		}

		// The chosen row's song, then next: its download (gauge, then the success popup's OK) and the song loading scene.
		internal static void Start(int row)
		{
			Press(Select + "MusicListPanel/" + row);
			Press(Select + "BtnNext");
			Press(Popups + "Popup_Gauge_Succeed(Clone)/BtnOkBase");
			Assert.True(Until(() => Opened(SCENE.IngameLoading) || Opened(SCENE.Ingame)));
		}

		[Fact]
		public void SortDifficultyRankingAndTeamInfoThenASongIsDownloadedAndLoaded()
		{
			Attend();
			ToSelectMusic();
			Press(Select + "MusicListPanel/6");
			Assert.Equal(101, GameControl.SelectedMusicCode);
			Assert.True(View.Slots[6].Music.gameObject.activeSelf);
			// Sorted: a folder per team (five), the selected song's team (1: songs 0, 47, 101) opened.
			Press(Select + "Sort");
			Assert.True(View.Sort.OnBase.gameObject.activeSelf);
			Assert.Equal(new[] { 0, 2, 2, 2, 0, 0, 0, 0 }, Types());
			Assert.Equal(3, SelectMusicControl.FindMusicIndex(101));
			Press(Select + "Sort");
			Assert.Equal(new[] { 2, 2, 2, 2, 2, 2, 2, 2 }, Types());
			Press(Select + "Difficult/2");
			Assert.Equal(Difficult.HARD, GameControl.SelectedDifficult);
			for (int i = 0; i < 3; i++) Assert.Equal(i == 2, View.Difficult[i].OnBase.gameObject.activeSelf);
			// The ranking popup: nobody has played the song yet.
			Press(Select + "MusicRecord/Button");
			MusicRecordPopup ranking = Shown(Popups + "Popup_Music_Record").GetComponent<MusicRecordPopup>();
			Assert.Empty(ranking.WorldRankingObjects);
			Press(Popups + "Popup_Music_Record/BtnOkBase");
			// Team info: the inventory on the song's team.
			Press(Select + "MusicInfo/Button");
			Assert.True(Until(() => Opened(SCENE.Inventory)));
			Assert.Equal(1, InventoryControl.SelectedGroupCode);
			SceneControl.OpenScene(SCENE.SelectMusic);
			Assert.True(Until(() => Opened(SCENE.SelectMusic) && SceneControl.SceneInstance.State == (int)SelectMusicScene.STATE.WaitDone));
			Assert.False(MusicControl.GetData(102).IsInstalledAll);
			Start(7);
			Assert.True(MusicControl.GetData(102).IsInstalledAll);
			Assert.Equal(Difficult.HARD, GameControl.SelectedDifficult);
		}

		[Fact]
		public void WithSortingOffMusicSelectPicksOneOfItsSongs()
		{
			Attend();
			// A new account has no song unlocked: each opening picks a random slot's song.
			for (int i = 0; i < 8; i++)
			{
				ToSelectMusic();
				Assert.Contains(GameControl.SelectedMusicCode, Codes());
				SceneControl.OpenScene(SCENE.Lobby);
				Assert.True(Until(() => Opened(SCENE.Lobby) && SceneControl.SceneInstance.State == (int)LobbyScene.STATE.LeagueDone));
			}
		}

		// The songs of the list's slots.
		static List<short> Codes()
		{
			List<short> codes = new List<short>();
			for (int i = 0; i < SelectMusicControl.DisplayList.Count; i++)
				if (SelectMusicControl.DisplayList[i].Music != null) codes.Add(SelectMusicControl.DisplayList[i].Music.Code);
			return codes;
		}

		static int[] Types()
		{
			List<int> types = new List<int>();
			for (int i = 0; i < SelectMusicControl.DisplayList.Count; i++) types.Add((int)SelectMusicControl.DisplayList[i].Type);
			return types.ToArray();
		}

		[Fact]
		public void WithoutTicketsNextOffersTheShopAndAFailedDownloadIsReportedWithoutLoading()
		{
			Attend();
			ToSelectMusic();
			int tickets = UserControl.Headphone;
			UserControl.Headphone = 0;
			Press(Select + "MusicListPanel/6");
			Press(Select + "BtnNext");
			Press(Popups + "Popup_Notice_1Btn(Clone)/BtnOkBase");
			Assert.NotNull(Shown(Popups + "Popup_Shop/Items3"));
			Press(Popups + "Popup_Shop/BtnXBase");
			UserControl.Headphone = tickets;
			// The server gone: the download fails, its popup offers a retry; cancel stays in music select.
			Server.Dispose();
			Press(Select + "BtnNext");
			Press(Popups + "Popup_Gauge_Failed(Clone)/BtnCancelBase");
			Assert.False(MusicControl.GetData(101).IsInstalledAll);
			Assert.True(Opened(SCENE.SelectMusic));
		}

		// Touches every play note on its frame (long notes held to their end), until the play ends.
		internal static void PlayAllOnTime()
		{
			Assert.True(Until(() => Opened(SCENE.Ingame)));
			IngameView view = GameObject.Find("Ingame").GetComponent<IngameView>();
			Assert.True(Until(() => view.State == IngameView.STATE.Playing));
			IngameLoadingDatas d = IngameLoadingScene.Datas;
			for (int f = 0; f < 3600 && view.State == IngameView.STATE.Playing; ++f)
			{
				float t = view.SongTime + Host.FrameTime;
				List<Touch> touches = new List<Touch>();
				for (int i = 0; i < d.LoadedNotes.Count; ++i)
				{
					IngameView.Note n = d.LoadedNotes[i];
					if (!n.IsPlayNote || n.IsLongEnd) continue;
					Vector2 at = new Vector2((n.Lane + 0.5f) * Screen.width / d.LoadedLaneCount, 10f);
					if (Math.Abs(n.Time - t) <= Host.FrameTime / 2) touches.Add(new Touch { fingerId = i, position = at, phase = TouchPhase.Began });
					else if (n.IsLongStart && n.Time < t && t < n.Long.End.Time) touches.Add(new Touch { fingerId = i, position = at, phase = TouchPhase.Stationary });
				}
				Host.SetTouches(touches.ToArray());
				Host.Frame();
			}
			Host.SetTouches();
			Assert.True(Until(() => Opened(SCENE.Result)));
		}

		[Fact]
		public void AClearShowsStarsScoreANewWorldRecordAndTheRewardThenGoesToMusicSelectOrTheLobby()
		{
			Attend();
			ToSelectMusic();
			Start(6);
			PlayAllOnTime();
			GameControl.Results r = GameControl.ResultsInstance;
			ResultView result = GameObject.Find("Result").GetComponent<ResultView>();
			// The first score of the song: a world record (nobody is ranked), then the server's clear reward.
			NewRecordPopup record = Shown(Popups + "Popup_New_Record(Clone)").GetComponent<NewRecordPopup>();
			Assert.Equal("New World Record!", record.TitleLabel.text);
			Assert.Equal(r.TotalScore.ToString("N0"), record.Score.text);
			Press(Popups + "Popup_New_Record(Clone)/BtnOkBase");
			Assert.Equal(10 + r.TotalScore / 10000, ProvideControl.FindProvide("clearReward").Gold);
			Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			Assert.True(Until(() => SceneControl.SceneInstance.State == (int)ResultScene.STATE.Complete));
			Assert.Equal(3, r.StarCount);
			for (int i = 0; i < 3; i++) Assert.True(result.ResultScore.TopStars[i].Star.gameObject.activeSelf);
			Assert.Equal(r.TotalScore.ToString("N0"), result.ResultScore.BottomScore.text);
			Assert.Equal((uint)r.SPerfectCount, result.NoteCounts[0].Numbers.Value);
			Assert.Equal(0u, result.NoteCounts[3].Numbers.Value);
			// Next: music select, where the song's ranking now holds the player's score.
			Press("Result/BtnNext");
			Assert.True(Until(() => Opened(SCENE.SelectMusic) && SceneControl.SceneInstance.State == (int)SelectMusicScene.STATE.WaitDone));
			Press(Select + "MusicListPanel/6");
			Press(Select + "MusicRecord/Button");
			MusicRecordPopup ranking = Shown(Popups + "Popup_Music_Record").GetComponent<MusicRecordPopup>();
			Assert.Single(ranking.WorldRankingObjects);
			Press(Popups + "Popup_Music_Record/BtnOkBase");

			// The same score again: no new record; the lobby button goes to the Lobby.
			Press(Select + "BtnNext");
			PlayAllOnTime();
			Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			Assert.True(Until(() => SceneControl.SceneInstance.State == (int)ResultScene.STATE.Complete));
			Assert.False(GameControl.ResultsInstance.IsNewRecord);
			Press("Result/BtnMenu");
			Assert.True(Until(() => Opened(SCENE.Lobby)));
		}
	}
}
