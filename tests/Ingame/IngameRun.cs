using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.view.main;
using UnityEngine;

namespace Tests.Ingame
{
	// Loads a chart through IngameLoadingScene's own note steps and plays it on the blank play screen, wired as IngameScene does.
	static class IngameRun
	{
		public static readonly List<int> Events = new List<int>();

		public static void Reset()
		{
			Host.Reset();
			IngameLoadingScene.Datas.Clear();
			Setting.NoteSync = 0;
			Setting.Calibration = 0f;
			IngameView.JudgementScoreMiss = 0;
			IngameView.JudgementScoreGood = 50;
			IngameView.JudgementScorePerfect = 80;
			IngameView.JudgementScoreSuperPerfect = 100;
			IngameView.NoteBalanceValue = 1f;
			IngameView.CardBalanceValue = 0.5f;
			IngameView.DifficultyBonusEasy = 1f;
			IngameView.DifficultyBonusNormal = 1.5f;
			IngameView.FeverLevel_1_Score = 10;
			IngameView.FeverLevel_2_Score = 20;
			IngameView.FeverLevelEnterCount = 0;
			IngameView.FeverLevel_1_Enter = IngameView.FeverLevel_2_Enter = IngameView.FeverLevel_3_Enter = IngameView.FeverLevel_4_Enter = 1000;
			IngameView.LifeGaugeMax = 1000;
			IngameView.GemNormalCount = IngameView.GemSpecialCount = IngameView.GemEvent1Count = IngameView.GemEvent2Count = 0;
			IngameView.EnableHud = IngameView.EnableMiss = IngameView.EnableJudgement = IngameView.EnableCardData = IngameView.EnableCardBonus = true;
			IngameView.EnableCardChange = IngameView.EnableRaveAndGauge = IngameView.EnableRaveFx = IngameView.EnableThemeBonus = true;
			IngameView.IsSyncMode = IngameView.IsInvincible = IngameView.IsTutorialPlay = false;
		}

		public static IngameView Open(string chart, IngameView.DIFFICULT_MODE mode, params IngameView.IngameCard[] cards)
		{
			string dir = Path.Combine(Path.GetTempPath(), "ingame-tests");
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "t.seq"), chart);
			File.WriteAllText(Path.Combine(dir, "t.a"), "3");
			IngameLoadingDatas d = IngameLoadingScene.Datas;
			d.LoadedContext = new SEQ.SeqContext();
			d.LoadedContext.OpenFromUri(Path.Combine(dir, "t.seq"));
			d.LoadedAudio = MiniAudioCS.OpenOneshot(Path.Combine(dir, "t.a"), false);
			IngameLoadingScene scene = new IngameLoadingScene();
			foreach (string step in new[] { "OnLoading_9_NoteCapacity", "OnLoading_10_PlayNotes", "OnLoading_11_LongNotes" })
			{
				IEnumerator e = (IEnumerator)typeof(IngameLoadingScene).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scene, new object[] { null });
				while (e.MoveNext()) { }
			}
			for (int i = 0; i < cards.Length; ++i)
			{
				d.LoadedCardList.Add(cards[i]);
				d.LoadedCardRandomList.Add(i);
			}
			d.LoadedScore = new IngameView.ScoreData(d.LoadedPlayNoteCount, cards.Length, mode, 500);
			d.LoadedFeverTable = new IngameView.FeverTableData(d.LoadedPlayNoteCount);

			Application.LoadLevelAdditive("Ingame");
			IngameView view = GameObject.Find("Ingame").GetComponent<IngameView>();
			view.SetLoadingDatas(d);
			view.SetDifficult(mode);
			Events.Clear();
			for (int evt = 0; evt <= 6; ++evt) view.AddEvent(evt, (id, go) => Events.Add(id));
			view.Load();
			return view;
		}

		// Touches every play note on its frame (unless skipped) and holds a long note until releaseEarly seconds before its end.
		public static Func<float, Touch[]> OnTime(float releaseEarly = 0f, Predicate<IngameView.Note> skip = null)
		{
			return t =>
			{
				List<Touch> list = new List<Touch>();
				FastArray<IngameView.Note> notes = IngameLoadingScene.Datas.LoadedNotes;
				for (int i = 0; i < notes.Count; ++i)
				{
					IngameView.Note n = notes[i];
					if (!n.IsPlayNote || n.IsLongEnd || (skip != null && skip(n))) continue;
					Vector2 at = new Vector2((n.Lane + 0.5f) * Screen.width / IngameLoadingScene.Datas.LoadedLaneCount, 10f);
					if (Math.Abs(n.Time - t) <= Host.FrameTime / 2) list.Add(new Touch { fingerId = i, position = at, phase = TouchPhase.Began });
					else if (n.IsLongStart && n.Time < t && t < n.Long.End.Time - releaseEarly) list.Add(new Touch { fingerId = i, position = at, phase = TouchPhase.Stationary });
				}
				return list.ToArray();
			};
		}

		// Runs frames while the play goes on; touch gets the song time the next frame will have.
		public static void Play(IngameView view, Func<float, Touch[]> touch, Action each = null)
		{
			for (int i = 0; i < 600 && view.State == IngameView.STATE.Playing; ++i)
			{
				Host.SetTouches(touch(view.SongTime + Host.FrameTime));
				Host.Frame();
				if (each != null) each();
			}
		}
	}
}
