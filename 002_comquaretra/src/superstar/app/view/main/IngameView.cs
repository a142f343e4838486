using System;
using System.Collections.Generic;
using UnityEngine;

using com.quaretra.superstar.app.scene;

namespace com.quaretra.superstar.app.view.main
{
	/// <summary>
	/// The play screen. It plays the notes loaded into IngameLoadingDatas against the song, judges
	/// touches and drives score, combo, fever, life gauge and card skills. IngameScene binds the
	/// events: 0 stage clear, 1 leave, 2 game over, 3 lobby, 4 retry, 5 tutorial next, 6 tutorial
	/// clear.
	/// </summary>
	public class IngameView : MainView
	{
		public enum DIFFICULT_MODE
		{
			Easy,
			Normal,
			Hard
		}

		#region Tuning (AssetControl sets these from GameConfig)
		public static int JudgementScoreMiss;
		public static int JudgementScoreGood;
		public static int JudgementScorePerfect;
		public static int JudgementScoreSuperPerfect;
		public static float CardBalanceValue;
		public static float NoteBalanceValue;
		public static float DifficultyBonusEasy;
		public static float DifficultyBonusNormal;
		public static float DifficultyBonusHard;
		public static int FeverLevel_1_Score;
		public static int FeverLevel_2_Score;
		public static int FeverLevel_3_Score;
		public static int FeverLevel_4_Score;
		public static int FeverLevelEnterCount;
		public static int FeverLevel_1_Enter;
		public static int FeverLevel_2_Enter;
		public static int FeverLevel_3_Enter;
		public static int FeverLevel_4_Enter;
		public static int FeverLevel_5_Enter;
		public static int LifeGaugeMax;
		public static int LifeGaugeEasyPenalty;
		public static int LifeGaugeEasyRecover;
		public static int LifeGaugeEasyCardPenalty;
		public static int LifeGaugeEasyCardRecover;
		public static int LifeGaugeNormalPenalty;
		public static int LifeGaugeNormalRecover;
		public static int LifeGaugeNormalCardPenalty;
		public static int LifeGaugeNormalCardRecover;
		public static int LifeGaugeHardPenalty;
		public static int LifeGaugeHardRecover;
		public static int LifeGaugeHardCardPenalty;
		public static int LifeGaugeHardCardRecover;
		public static int JudgementLifeGood;
		public static int JudgementLifePerfect;
		public static int JudgementLifeSuperPerfect;
		public static int GemGradeBonus;
		public static int GemNormalCount;
		public static int GemSpecialCount;
		public static int GemEvent1Count;
		public static int GemEvent2Count;
		/// <summary>Seconds added to every note time.</summary>
		public static float NoteSyncSec;
		public static float CalibrationSec;
		#endregion

		#region Feature switches (SelectMusicScene, TutorialControl and the debug menu set these)
		public static bool EnableHud;
		public static bool EnableMiss;
		public static bool EnableJudgement;
		public static bool EnableCoolbomb;
		public static bool EnableCoolbombLong;
		public static bool EnableNoteGuide;
		public static bool EnableCardData;
		public static bool EnableCardBonus;
		public static bool EnableCardAction;
		public static bool EnableCardChange;
		public static bool EnableTopScore;
		public static bool EnableMission;
		public static bool EnableRaveAndGauge;
		public static bool EnableRaveFx;
		public static bool EnableRaveParticle;
		public static bool EnableThemeBonus;
		public static bool EnableAnalytics;
		public static bool EnableNetwork;
		public static bool IsSyncMode;
		public static bool IsInvincible;
		public static bool IsTutorialPlay;
		public static bool IsTutorialNext;
		public static bool IsCustomMode;
		public static bool IsLogin;
		#endregion

		public CommonButton BtnGameOverLobby;
		public CommonButton BtnGameOverSelectMusic;
		public UILabel BtnLeaveText;
		public UILabel BtnResumeText;

		#region Results (IngameScene reads them)
		/// <summary>Miss, Good, Perfect, Super Perfect.</summary>
		public readonly int[] JudgementCount = new int[4];
		public int PlayNoteCount { get; private set; }
		public int ComboCountMax { get; private set; }
		public int LongExceptCount { get; private set; }
		public int GemNormalTouch { get; private set; }
		public int GemSpecialTouch { get; private set; }
		public int GemEve1Touch { get; private set; }
		public int GemEve2Touch { get; private set; }
		public ScoreData Score { get; private set; }
		#endregion

		private IngameLoadingDatas Datas = null;
		private DIFFICULT_MODE Difficult = DIFFICULT_MODE.Easy;

		public void SetLoadingDatas(IngameLoadingDatas datas)
		{
			Datas = datas;
			Score = datas.LoadedScore;
			PlayNoteCount = datas.LoadedPlayNoteCount;
		}

		public void SetDifficult(DIFFICULT_MODE mode)
		{
			Difficult = mode;
		}

		public void Load()
		{
			throw new NotImplementedException("issue 10: start play (notes, song, touches, score, combo, life gauge, fever, card skills)");
		}

		public void Unload()
		{
			throw new NotImplementedException("issue 10: stop play and release what Load built");
		}

		public void AppSuspend()
		{
			throw new NotImplementedException("issue 10: pause play when the app is suspended");
		}

		public void AppResume()
		{
			throw new NotImplementedException("issue 10: resume play when the app comes back");
		}

		public void ShowGameOverPopup()
		{
			throw new NotImplementedException("issue 10: game over popup");
		}

		public void ShowForceClearButton()
		{
			throw new NotImplementedException("issue 10: force clear button on game over");
		}

		public void ShowLobbyButton()
		{
			throw new NotImplementedException("issue 10: lobby button on game over");
		}

		/// <summary>One play note, built from a sequencer event.</summary>
		public class Note
		{
			public bool IsLongStart;
		}

		/// <summary>A long note: its start note and the notes it is linked to.</summary>
		public class LongNoteInfo
		{
			public static LongNoteInfo Create(Note start, FastArray<Note> notes)
			{
				throw new NotImplementedException("issue 10: link a long-start note to its end");
			}
		}

		/// <summary>A member's card as play uses it; an empty slot has none.</summary>
		public class IngameCard
		{
			public int Grade;
			public int Level;
			public int Score;
			public int Energy;
			public bool IsRaveBonusEffect;
		}

		/// <summary>Score of one play: per-member scores, difficulty and the group's grade bonus.</summary>
		public class ScoreData
		{
			public readonly int PlayNoteCount;
			public readonly int MemberCount;
			public readonly DIFFICULT_MODE Difficult;
			public readonly int StartGrade;
			/// <summary>One score per member, in member order; 0 before play.</summary>
			public readonly List<double> MemberScores;

			public ScoreData(int playNoteCount, int memberCount, DIFFICULT_MODE difficult, int startGrade)
			{
				PlayNoteCount = playNoteCount;
				MemberCount = memberCount;
				Difficult = difficult;
				StartGrade = startGrade;
				MemberScores = new List<double>(memberCount);
				for (int i = 0; i < memberCount; ++i)
				{
					MemberScores.Add(0d);
				}
			}

			public void CalcIngameScore(out int total, out int ingame, out int maxCombo)
			{
				throw new NotImplementedException("issue 10: total and in-game score and max combo of a play");
			}
		}

		/// <summary>Fever levels over the play notes of a song.</summary>
		public class FeverTableData
		{
			public readonly int PlayNoteCount;

			public FeverTableData(int playNoteCount)
			{
				PlayNoteCount = playNoteCount;
			}
		}
	}
}
