using System.Collections.Generic;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.view.main;
using UnityEngine;
using Xunit;
using Mode = com.quaretra.superstar.app.view.main.IngameView.DIFFICULT_MODE;

namespace Tests.Ingame
{
	public class IngameViewTests
	{
		// Four lanes (type 0: channels 0, 4, 8, 12); the note on channel 1 is not played. 120 bpm: 480 ticks = 0.5 s.
		const string Chart = "type 0\nnote 480 0\nnote 720 4\nnote 960 8\nlong 1200 12 480\nnote 1440 0\nnote 1920 1\nnote 1920 4\n";

		static IngameView.IngameCard Card() { return new IngameView.IngameCard { Score = 100 }; }

		[Fact]
		public void EveryNoteOnTimeGivesBestJudgementsFullComboAndTheScore()
		{
			IngameRun.Reset();
			IngameView view = IngameRun.Open(Chart, Mode.Normal, Card(), null);
			Assert.Equal(7, view.PlayNoteCount);
			IngameRun.Play(view, IngameRun.OnTime());

			Assert.Equal(new[] { 0, 0, 0, 7 }, view.JudgementCount);
			Assert.Equal(7, view.ComboCountMax);
			Assert.Equal(0, view.LongExceptCount);
			Assert.Equal(new List<int> { 0 }, IngameRun.Events);
			Assert.True(view.SongTime >= 3f); // the stage clears at the end of the song, not at the last note
			// Members alternate; member 0's card adds 100 x 0.5 to each of its 4 notes; Normal is x1.5; grade bonus 500.
			Assert.Equal(new List<double> { 4 * 150 * 1.5, 3 * 100 * 1.5 }, view.Score.MemberScores);
			int total, ingame, maxCombo;
			view.Score.CalcIngameScore(out total, out ingame, out maxCombo);
			Assert.Equal(new[] { 1350, 1850, 7 }, new[] { ingame, total, maxCombo });
			Assert.Equal(view.LifeMax, view.Life);
		}

		[Fact]
		public void MissesDrainTheLifeGaugeToGameOverUnlessInvincible()
		{
			IngameRun.Reset();
			IngameView.LifeGaugeMax = 100;
			IngameView.LifeGaugeHardPenalty = 40;
			IngameView.LifeGaugeHardCardPenalty = 10;
			IngameView view = IngameRun.Open(Chart, Mode.Hard, Card(), null);
			IngameRun.Play(view, t => new Touch[0]);
			// 100 - 10 (card) - 40 - 10 (card) - 40 at the long start, whose end is skipped.
			Assert.Equal(IngameView.STATE.GameOver, view.State);
			Assert.Equal(new List<int> { 2 }, IngameRun.Events);
			Assert.Equal(new[] { 4, 0, 0, 0 }, view.JudgementCount);
			Assert.Equal(1, view.LongExceptCount);
			Assert.Equal(0, view.Life);
			Assert.False(IngameLoadingScene.Datas.LoadedAudio.IsPlaying);

			IngameRun.Reset();
			IngameView.LifeGaugeMax = 100;
			IngameView.LifeGaugeHardPenalty = 40;
			IngameView.IsInvincible = true;
			view = IngameRun.Open(Chart, Mode.Hard, Card(), null);
			IngameRun.Play(view, t => new Touch[0]);
			Assert.Equal(new List<int> { 0 }, IngameRun.Events);
			Assert.Equal(new[] { 6, 0, 0, 0 }, view.JudgementCount);
			Assert.Equal(0, view.ComboCountMax);
		}

		[Fact]
		public void LongNoteReleasedEarlyMissesItsEndAndAMissedStartSkipsIt()
		{
			IngameRun.Reset();
			IngameView view = IngameRun.Open("type 0\nlong 480 0 480\nlong 1440 4 480\n", Mode.Easy, Card());
			IngameRun.Play(view, IngameRun.OnTime(0.3f, n => n.Lane == 1));
			Assert.Equal(new[] { 2, 0, 0, 1 }, view.JudgementCount);
			Assert.Equal(1, view.LongExceptCount);
			Assert.Equal(1, view.ComboCountMax);
			Assert.Equal(new List<int> { 0 }, IngameRun.Events);
		}

		[Fact]
		public void FeverIsEnteredAtTheConfiguredCountsAndEndsOnAMiss()
		{
			string chart = "type 0\n";
			for (int i = 0; i < 8; ++i) chart += "note " + (480 + 240 * i) + " 0\n";
			foreach (int minNotes in new[] { 0, 9 })
			{
				IngameRun.Reset();
				IngameView.FeverLevel_1_Enter = 3;
				IngameView.FeverLevel_2_Enter = 5;
				IngameView.FeverLevelEnterCount = minNotes;
				IngameView view = IngameRun.Open(chart, Mode.Easy, (IngameView.IngameCard)null);
				List<int> levels = new List<int>();
				int judged = 0;
				IngameRun.Play(view, IngameRun.OnTime(0f, n => n.PlayIndex == 5), () =>
				{
					int now = view.JudgementCount[0] + view.JudgementCount[3];
					if (now != judged) levels.Add(view.FeverLevel);
					judged = now;
				});
				int total, ingame, maxCombo;
				view.Score.CalcIngameScore(out total, out ingame, out maxCombo);
				if (minNotes == 0)
				{
					Assert.Equal(new List<int> { 0, 0, 1, 1, 2, 0, 0, 0 }, levels);
					Assert.Equal(100 + 100 + 110 + 110 + 120 + 0 + 100 + 100, ingame);
				}
				else
				{
					// A song with fewer play notes than FeverLevelEnterCount has no fever.
					Assert.Equal(new List<int> { 0, 0, 0, 0, 0, 0, 0, 0 }, levels);
					Assert.Equal(700, ingame);
				}
			}
		}
	}
}
