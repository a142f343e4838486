using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.client.model.type;
using Tests.Support;
using static Tests.Support.GameBoot;
using UnityEngine;
using Xunit;
using SCENE = com.quaretra.superstar.app.control.SceneControl.SCENE_TYPE;

namespace Tests.Ingame
{
	// A new account on the game server stand-in plays the sync tutorial to the Lobby; from there a song
	// is played as music select starts it: IngameLoading downloads and builds it, Ingame plays it with
	// touches at the note times, Result completes the stage on the server.
	public class PlayTests : IDisposable
	{
		readonly string savedData = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");

		public PlayTests() { Clean(); }

		public void Dispose()
		{
			Shutdown();
			SystemControl.RestartDelay = 0f;
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", savedData);
		}

		static IngameView View { get { return GameObject.Find("Ingame").GetComponent<IngameView>(); } }

		// A new account: the tutorial's sync play with touches late by `late` seconds, on to the Lobby.
		static void NewAccount(float late)
		{
			Boot();
			Assert.True(ToNickname() && Nickname("Mira") && Tap("Ingame/BtnTutorialNext"));
			Play(OnTime(late));
			Assert.True(Until(() => Opened(SCENE.Lobby)));
		}

		// What music select does for the chosen song: its files downloaded, the play switches, then IngameLoading.
		static void PlaySong(short code, Difficult difficult)
		{
			bool done = false;
			AssetControl.DownloadMusic(MusicControl.GetData(code), (p, isDone, failed) => done = isDone && !failed);
			Assert.True(Until(() => done));
			GameControl.SelectedMusicCode = code;
			GameControl.SelectedDifficult = difficult;
			IngameView.EnableHud = IngameView.EnableMiss = IngameView.EnableJudgement = IngameView.EnableCardData = IngameView.EnableCardBonus = true;
			IngameView.EnableRaveAndGauge = IngameView.EnableThemeBonus = IngameView.EnableMission = IngameView.EnableNetwork = true;
			IngameView.IsSyncMode = IngameView.IsCustomMode = IngameView.IsInvincible = IngameView.IsTutorialPlay = false;
			GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
			SceneControl.OpenScene(SCENE.IngameLoading);
			Assert.True(Until(() => Opened(SCENE.Ingame) && View.State == IngameView.STATE.Playing));
		}

		// Touches every play note on its frame, `late` seconds after its time (unless skipped), and holds
		// a long note until releaseEarly seconds before its end.
		static Func<float, Touch[]> OnTime(float late = 0f, float releaseEarly = 0f, Predicate<IngameView.Note> skip = null)
		{
			return t =>
			{
				List<Touch> list = new List<Touch>();
				IngameLoadingDatas d = IngameLoadingScene.Datas;
				for (int i = 0; i < d.LoadedNotes.Count; ++i)
				{
					IngameView.Note n = d.LoadedNotes[i];
					if (!n.IsPlayNote || n.IsLongEnd || (skip != null && skip(n))) continue;
					Vector2 at = new Vector2((n.Lane + 0.5f) * Screen.width / d.LoadedLaneCount, 10f);
					if (Math.Abs(n.Time + late - t) <= Host.FrameTime / 2) list.Add(new Touch { fingerId = i, position = at, phase = TouchPhase.Began });
					else if (n.IsLongStart && n.Time < t && t < n.Long.End.Time - releaseEarly) list.Add(new Touch { fingerId = i, position = at, phase = TouchPhase.Stationary });
				}
				return list.ToArray();
			};
		}

		// Frames while the song plays; touch gets the song time the next frame will have.
		static void Play(Func<float, Touch[]> touch, Action each = null)
		{
			IngameView view = View;
			Assert.True(Until(() => view.State == IngameView.STATE.Playing));
			for (int i = 0; i < 3600 && view.State == IngameView.STATE.Playing; ++i)
			{
				Host.SetTouches(touch(view.SongTime + Host.FrameTime));
				Host.Frame();
				if (each != null) each();
			}
			Host.SetTouches();
		}

		[Fact]
		public void TheTutorialSyncPlayMeasuresTheCalibrationAndGoesOnToTheLobby()
		{
			using (TestServer server = TestServer.Start())
			{
				NewAccount(0.03f);
				Assert.InRange(Setting.Calibration, 0.02f, 0.04f);
			}
		}

		[Fact]
		public void EveryNoteOnTimeClearsWithTheBestJudgements()
		{
			using (TestServer server = TestServer.Start())
			{
				Assert.True(ToLobby("Mira"));
				PlaySong(101, Difficult.NORMAL);
				IngameView view = View;
				Play(OnTime());
				Assert.True(Until(() => Opened(SCENE.Result)));
				GameControl.Results r = GameControl.ResultsInstance;
				Assert.True(r.IsStageClear);
				Assert.Equal(15, r.NoteCount);
				Assert.Equal(new[] { 0, 0, 0, 15, 15 }, new[] { r.MissCount, r.GoodCount, r.PerfectCount, r.SPerfectCount, r.MaxCombo });
				int total, ingame, maxCombo;
				view.Score.CalcIngameScore(out total, out ingame, out maxCombo);
				Assert.Equal(ingame, r.IngameScore);
			}
		}

		[Fact]
		public void ALongNoteReleasedEarlyMissesItsEndAMissedOneMissesBothEndsAndFeverFollowsTheCombo()
		{
			using (TestServer server = TestServer.Start())
			{
				Assert.True(ToLobby("Mira"));
				IngameView.FeverLevelEnterCount = 0;
				IngameView.FeverLevel_1_Enter = 3;
				IngameView.FeverLevel_2_Enter = 4;
				IngameView.FeverLevel_3_Enter = IngameView.FeverLevel_4_Enter = IngameView.FeverLevel_5_Enter = 1000;
				PlaySong(101, Difficult.NORMAL);
				IngameView view = View;
				List<int> levels = new List<int>();
				int judged = 0;
				// Chart 101 normal: three taps and a long note (0.25 s), three times; the first long note is not touched.
				Play(OnTime(0f, 0.2f, n => n.IsLongStart && n.Time < 3f), () =>
				{
					int now = view.JudgementCount[0] + view.JudgementCount[3];
					if (now != judged) levels.Add(view.FeverLevel);
					judged = now;
				});
				Assert.Equal(new List<int> { 0, 0, 1, 0, 0, 0, 1, 2, 0, 0, 0, 1, 2, 0 }, levels);
				// Every note is counted, and the Result finds the long-note exceptions within the Goods (no "BAD GOOD COUNT").
				StringWriter log = new StringWriter();
				TextWriter console = Console.Out;
				Console.SetOut(log);
				try { Assert.True(Until(() => Opened(SCENE.Result))); }
				finally { Console.SetOut(console); }
				GameControl.Results r = GameControl.ResultsInstance;
				Assert.Equal(new[] { 4, 0, 0, 11, 0, 0, 4 }, new[] { r.MissCount, r.GoodCount, r.PerfectCount, r.SPerfectCount, r.LongExceptCount, r.NoneCount, r.MaxCombo });
				Assert.DoesNotContain("BAD GOOD COUNT", log.ToString());
			}
		}

		[Fact]
		public void TheAppInTheBackgroundPausesThePlayAndComingBackLateRestartsTheGame()
		{
			using (TestServer server = TestServer.Start())
			{
				Assert.True(ToLobby("Mira"));
				PlaySong(101, Difficult.NORMAL);
				Host.RunUntil(() => 0.5f < View.SongTime, 600);
				// Back within the restart delay: the pause menu; its resume plays on.
				SystemControl.RestartDelay = 60f;
				Host.SetPaused(true);
				Assert.Equal(IngameView.STATE.Paused, View.State);
				Host.SetPaused(false);
				Assert.True(Tap("Ingame/PausePanel/BtnResume"));
				Assert.Equal(IngameView.STATE.Playing, View.State);
				// Back after more than the delay: the game restarts and logs in to the Lobby again.
				SystemControl.RestartDelay = 0.05f;
				int restarts = Restart.Generation;
				Host.SetPaused(true);
				Thread.Sleep(100);
				Host.SetPaused(false);
				Assert.True(Until(() => Restart.Generation == restarts + 1 && Opened(SCENE.Lobby)));
			}
		}

		[Fact]
		public void WithoutTouchesTheMissesDrainTheLifeToGameOverTheThirdOffersTheForceClearAndLeavingMidSongGoesToTheLobby()
		{
			using (TestServer server = TestServer.Start())
			{
				Assert.True(ToLobby("Mira"));
				IngameView.LifeGaugeMax = 100;
				IngameView.LifeGaugeHardPenalty = 30;
				IngameView.LifeGaugeHardCardPenalty = 0;
				PlaySong(101, Difficult.HARD);
				IngameView view = View;
				Play(t => new Touch[0]);
				Assert.Equal(IngameView.STATE.GameOver, view.State);
				Assert.Equal(0, view.Life);
				// Each missed note costs a penalty; a missed long note's end, a Miss as well, goes with its start.
				int penalties = 0;
				FastArray<IngameView.Note> notes = IngameLoadingScene.Datas.LoadedNotes;
				for (int i = 0; i < notes.Count; ++i)
					if (notes[i].Judgement == IngameView.MISS && !notes[i].IsLongEnd) ++penalties;
				Assert.Equal((view.LifeMax + 29) / 30, penalties);
				Assert.False(IngameLoadingScene.Datas.LoadedAudio.IsPlaying);
				Assert.False(View.BtnGameOverForceClear.gameObject.activeInHierarchy);
				Assert.True(Tap("Ingame/GameOverPanel/BtnGameOverLobby"));
				Assert.True(Until(() => Opened(SCENE.Lobby)));

				// The third game over of that song and difficulty offers the force clear: one star, and the stage counts as cleared.
				for (int fail = 2; fail <= 3; ++fail)
				{
					PlaySong(101, Difficult.HARD);
					Play(t => new Touch[0]);
					Assert.Equal(fail == 3, View.BtnGameOverForceClear.gameObject.activeInHierarchy);
				}
				Assert.True(Tap("Ingame/GameOverPanel/BtnGameOverForceClear"));
				Assert.True(Until(() => Opened(SCENE.Result)));
				Assert.Equal(1, GameControl.ResultsInstance.StarCount);
				SceneControl.OpenScene(SCENE.Lobby);
				Assert.True(Until(() => Opened(SCENE.Lobby)));

				// Leaving: a touch on the pause corner, then the pause menu's leave button; the stage is not completed.
				PlaySong(102, Difficult.EASY);
				view = View;
				Play(t => t < 0.5f ? new Touch[0] : new[] { new Touch { position = new Vector2(Screen.width - 1, Screen.height - 1), phase = TouchPhase.Began } });
				Assert.Equal(IngameView.STATE.Paused, view.State);
				Assert.True(Tap("Ingame/PausePanel/BtnLeave"));
				Assert.True(Until(() => Opened(SCENE.Lobby)));
				Assert.Null(GameControl.GetRecord(102));
			}
		}
}
}
