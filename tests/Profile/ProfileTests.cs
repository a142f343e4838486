using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Profile
{
	// The profile card from the status bar: its settings and touch sync, the edit popup (nickname, star), the
	// language; and the headphone a stage start spends.
	public class ProfileTests : ProfileTest
	{
		const string Edit = GameBoot.Popups + "Popup_Info_Edit(Clone)/", Name = GameBoot.Popups + "Popup_Input_2Btn(Clone)/",
			Star = GameBoot.Popups + "Popup_Select_Star_2Btn(Clone)";

		[Fact]
		public void SettingsChosenOnTheProfileCardStayAfterARestart()
		{
			UserInfoPopup card = Card();
			// A fresh data folder starts at sync 0 and high performance.
			Assert.True(card.BgmSync[0].isChecked && card.PerformanceHigh.isChecked);
			Tap(Info + "My/SyncLayout/BgmSync3");
			Tap(Info + "My/Performance/Low");
			// BgmSync3 stores 3 and Low stores quality 0.
			Assert.Equal(3, Setting.NoteSync);
			Assert.Equal(0, Setting.Quality);

			Restart();
			card = Card();
			Assert.True(card.BgmSync[3].isChecked && !card.BgmSync[0].isChecked);
			Assert.True(card.PerformanceLow.isChecked && !card.PerformanceHigh.isChecked);
		}

		[Fact]
		public void TouchSyncFromTheCardMeasuresTheCalibrationWhichStaysAfterARestart()
		{
			Card();
			Tap(Info + "My/SyncLayout/BtnTouchSync");
			// the sync song, each note tapped 0.03 s late
			IngameView view = null;
			// The assignment inside the wait keeps the view for the loop. A missing Ingame object
			// keeps the wait going.
			Assert.True(GameBoot.Until(() => (view = GameObject.Find("Ingame")?.GetComponent<IngameView>()) && view.State == IngameView.STATE.Playing));
			// The 3600-frame cap ends a song that never stops. The wait after the loop then fails.
			for (int i = 0; i < 3600 && view.State == IngameView.STATE.Playing; ++i)
			{
				// t is the song time at the coming frame. A note is touched when its time plus
				// 0.03 s lies within half a frame of t.
				float t = view.SongTime + Host.FrameTime;
				FastArray<IngameView.Note> notes = IngameLoadingScene.Datas.LoadedNotes;
				Host.SetTouches(Enumerable.Range(0, notes.Count).Where(n => notes[n].IsPlayNote && Math.Abs(notes[n].Time + 0.03f - t) <= Host.FrameTime / 2)
					.Select(n => new Touch { fingerId = n, position = new Vector2((notes[n].Lane + 0.5f) * Screen.width / IngameLoadingScene.Datas.LoadedLaneCount, 10f), phase = TouchPhase.Began }).ToArray());
				Host.Frame();
			}
			// Clearing the touches keeps the last ones from reaching the lobby.
			Host.SetTouches();
			Through(() => GameBoot.Opened(SceneControl.SCENE_TYPE.Lobby) && Visible("GamePanels/User/Profile"));
			float calibration = Setting.Calibration;
			// The tap delay can only be placed to within a frame, so 0.03 is checked with a
			// margin.
			Assert.InRange(calibration, 0.02f, 0.04f);
			Restart();
			Assert.Equal(calibration, Setting.Calibration);
		}

		[Fact]
		public void AStageStartSpendsOneHeadphoneAsTheStatusBarShows()
		{
			// what music select does for the chosen song: its files, then the loading of the play
			bool done = false;
			// done turns true only on a finished, unfailed download, so a failure leaves the wait
			// to time out.
			AssetControl.DownloadMusic(MusicControl.GetData(101), (p, isDone, failed) => done = isDone && !failed);
			Assert.True(GameBoot.Until(() => done));
			// The count is read after the download and before the play loads, so the difference is
			// the stage start alone.
			int headphones = UserControl.Headphone;
			GameControl.SelectedMusicCode = 101;
			GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
			SceneControl.OpenScene(SceneControl.SCENE_TYPE.IngameLoading);
			Assert.True(GameBoot.Until(() => GameBoot.Opened(SceneControl.SCENE_TYPE.Ingame)));
			Assert.Equal(headphones - 1, UserControl.Headphone);
			Assert.Equal((headphones - 1).ToString(), GamePanels.Instance.User.Ticket.text);
		}

		[Fact]
		public void NicknameChangeKeepsToTheInputRulesAndTheServersFilter()
		{
			Card();
			Tap(Info + "My/BtnModify");
			Tap(Edit + "NameBase");
			GameObject ok = GameBoot.Shown(Name + "BtnOkBase");
			Type(Name + "input/field", "No va");
			Assert.Equal(LocaleControl.GetString(113303002), GameObject.Find(Name + "input/text_verify").GetComponent<UILabel>().text);
			// A space in the name brings 113303002, and OK is refused.
			Assert.False(UICamera.Click(ok));
			// Five backspaces clear "No va", and a single "N" is still refused.
			Type(Name + "input/field", "\b\b\b\b\bN");
			Assert.False(UICamera.Click(ok));

			// a word of the server's filter: refused, the popup comes back with the name to mend
			Type(Name + "input/field", "\badmin7");
			Assert.True(UICamera.Click(ok));
			Ok("Popup_Notice_1Btn");
			// After the server's refusal the popup still holds the refused name.
			Assert.Equal("admin7", GameBoot.Shown(Name + "input/field").GetComponent<UIInput>().text);
			Type(Name + "input/field", "\b\b\b\b\b\bNova");
			Tap(Name + "BtnOkBase");
			// The change asks for a confirmation before it is sent.
			Ok("Popup_Notice_2Btn_3Msg");
			Assert.True(GameBoot.Until(() => UserControl.Nickname == "Nova"));
			Assert.Equal("Nova", GameBoot.Shown(Edit + "NameLabel").GetComponent<UILabel>().text);
		}

		[Fact]
		public void StarPickedInTheEditPopupBecomesTheProfileFace()
		{
			short first = UserControl.ProfileArtistCode;
			// This assumes the popup lists its tiles in the same order as the map's profile-image
			// artists.
			short[] stars = ArtistControl.Map.Values.Where(a => a.IsProfileImage).Select(a => a.Code).ToArray();
			Card();
			Tap(Info + "My/BtnModify");
			Tap(Edit + "ProfileBase");
			SelectPopup select = GameBoot.Shown(Star).GetComponent<SelectPopup>();
			Assert.True(UICamera.Click(select.ItemObjs[2]));
			Tap(Star + "/drag/btn_ok");
			Assert.True(GameBoot.Until(() => UserControl.ProfileArtistCode == stars[2]));
			Assert.NotEqual(first, stars[2]);

			// the restore tile goes back to the current star
			Tap(Edit + "ProfileBase");
			select = GameBoot.Shown(Star).GetComponent<SelectPopup>();
			Assert.True(UICamera.Click(select.ItemObjs[0]));
			Tap(Star + "/ItemRestore");
			// After tile 0 was picked, the restore tile selects index 2, the star chosen above,
			// again.
			Assert.Equal(2, select.SelectedIndex);
		}

		[Fact]
		public void LanguageChangeReachesTheServerAndReloadsTheScene()
		{
			Card();
			// Read before the change so that only a reload after it passes the wait.
			int generation = SceneControl.Generation;
			Tap(Info + "My/BtnLanguage");
			Tap(GameBoot.Popups + "Popup_Select_Language(Clone)/KoreanBase");
			Ok("Popup_Select_Language");
			Assert.True(GameBoot.Until(() => SceneControl.Generation > generation && GameBoot.Opened(SceneControl.SCENE_TYPE.Lobby)));
			Assert.Equal((short)com.quaretra.superstar.client.model.type.Language.koKR, LocaleControl.LanguageCode);
			Assert.Equal((short?)LocaleControl.LanguageCode, UserControl.Language);
		}
	}
}
