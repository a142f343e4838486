using System;
using System.Collections.Generic;
using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.view.main
{
	/// <summary>
	/// The play screen. It plays the notes loaded into IngameLoadingDatas against the song (clock:
	/// the song's MiniAudioCS position), judges touches (or the mouse) by lane and drives score,
	/// combo, fever, life gauge and card bonuses. IngameScene binds the events: 0 stage clear,
	/// 1 leave, 2 game over, 3 lobby, 4 retry, 5 tutorial next, 6 tutorial clear, 7 force clear.
	/// </summary>
	public class IngameView : MainView
	{
		public enum DIFFICULT_MODE
		{
			Easy,
			Normal,
			Hard
		}

		/// <summary>Index into JudgementCount.</summary>
		public const int MISS = 0, GOOD = 1, PERFECT = 2, SUPER_PERFECT = 3;

		// No config key holds the judgement windows: plain windows, in seconds either side of a note.
		public const float WindowSuperPerfect = 0.04f, WindowPerfect = 0.08f, WindowGood = 0.13f;
		// No config key: the silence before the song starts, and how far ahead notes come into play.
		public const float LeadInSec = 1f, AheadSec = 2f;
		// No config key: a tap in this top-right share of the screen opens the pause menu.
		public const float PauseArea = 0.1f;
		// Sound effects in the order IngameLoadingScene loads them.
		const int SFX_RAVE1 = 0, SFX_RAVEFAIL = 4, SFX_PAUSE = 5, SFX_RESUMEBEEP = 6, SFX_GAMEOVER = 9;

		#region Tuning (AssetControl sets these from GameConfig; a key missing from the config keeps the value here)
		public static int JudgementScoreMiss = 0;
		public static int JudgementScoreGood = 50;
		public static int JudgementScorePerfect = 80;
		public static int JudgementScoreSuperPerfect = 100;
		/// <summary>Part of a card's Score added per note, scaled by the judgement.</summary>
		public static float CardBalanceValue = 0.01f;
		/// <summary>Multiplier of the judgement score.</summary>
		public static float NoteBalanceValue = 1f;
		/// <summary>Score multipliers by difficulty.</summary>
		public static float DifficultyBonusEasy = 1f;
		public static float DifficultyBonusNormal = 1.2f;
		public static float DifficultyBonusHard = 1.5f;
		/// <summary>Score bonus in percent at fever levels 1 to 4.</summary>
		public static int FeverLevel_1_Score = 10;
		public static int FeverLevel_2_Score = 20;
		public static int FeverLevel_3_Score = 30;
		public static int FeverLevel_4_Score = 50;
		/// <summary>Fever needs a song of at least this many play notes.</summary>
		public static int FeverLevelEnterCount = 0;
		/// <summary>Hits in a row that enter fever levels 1 to 4; level 5's count is where the fever gauge is full.</summary>
		public static int FeverLevel_1_Enter = 20;
		public static int FeverLevel_2_Enter = 50;
		public static int FeverLevel_3_Enter = 100;
		public static int FeverLevel_4_Enter = 200;
		public static int FeverLevel_5_Enter = 300;
		public static int LifeGaugeMax = 1000;
		/// <summary>Life lost on a Miss and won on a hit (times JudgementLife*/100); the Card ones apply to a note of a member with a card.</summary>
		public static int LifeGaugeEasyPenalty = 50;
		public static int LifeGaugeEasyRecover = 10;
		public static int LifeGaugeEasyCardPenalty = 40;
		public static int LifeGaugeEasyCardRecover = 12;
		public static int LifeGaugeNormalPenalty = 80;
		public static int LifeGaugeNormalRecover = 8;
		public static int LifeGaugeNormalCardPenalty = 70;
		public static int LifeGaugeNormalCardRecover = 10;
		public static int LifeGaugeHardPenalty = 120;
		public static int LifeGaugeHardRecover = 5;
		public static int LifeGaugeHardCardPenalty = 100;
		public static int LifeGaugeHardCardRecover = 6;
		/// <summary>Percent of the recovery that a Good, Perfect, Super Perfect gives.</summary>
		public static int JudgementLifeGood = 50;
		public static int JudgementLifePerfect = 100;
		public static int JudgementLifeSuperPerfect = 100;
		/// <summary>No config key here: the value GameControl keeps.</summary>
		public static int GemGradeBonus { get { return GameControl.GemGradeBonus; } }
		/// <summary>Gem notes of each kind in the next play (the loading sets them).</summary>
		public static int GemNormalCount;
		public static int GemSpecialCount;
		public static int GemEvent1Count;
		public static int GemEvent2Count;
		/// <summary>Seconds added to every note time: the sync option (0 to 4; no table in the code, 0.05 s a step).</summary>
		public static float NoteSyncSec { get { return Setting.NoteSync * 0.05f; } }
		/// <summary>Seconds added to every note time: the calibration that sync play measures.</summary>
		public static float CalibrationSec { get { return Setting.Calibration; } }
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

		public GameObject Hud;
		public UILabel ScoreLabel;
		public UILabel ComboLabel;
		public UILabel JudgementLabel;
		public UILabel MissionLabel;
		public UIFilledSprite LifeGauge;
		public UIFilledSprite FeverGauge;
		public UISprite CardSprite;
		public GameObject PausePanel;
		public UIButtonMessage BtnLeave;
		public UIButtonMessage BtnResume;
		public UILabel BtnLeaveText;
		public UILabel BtnResumeText;
		public UIButtonMessage BtnTutorialNext;
		public GameObject GameOverPanel;
		public CommonButton BtnGameOverLobby;
		public CommonButton BtnGameOverSelectMusic;
		public CommonButton BtnGameOverForceClear;

		#region Results (IngameScene reads them)
		/// <summary>Miss, Good, Perfect, Super Perfect.</summary>
		public readonly int[] JudgementCount = new int[4];
		public int PlayNoteCount { get; private set; }
		public int ComboCount { get { return null != Score ? Score.Combo : 0; } }
		public int ComboCountMax { get { return null != Score ? Score.MaxCombo : 0; } }
		/// <summary>Long-note ends let go after their Good window (a long frame), judged Good by exception: part of the Good count.</summary>
		public int LongExceptCount { get; private set; }
		public int GemNormalTouch { get; private set; }
		public int GemSpecialTouch { get; private set; }
		public int GemEve1Touch { get; private set; }
		public int GemEve2Touch { get; private set; }
		public ScoreData Score { get; private set; }
		public int Life { get; private set; }
		public int LifeMax { get; private set; }
		public int FeverLevel { get; private set; }
		public STATE State { get; private set; }
		/// <summary>Seconds of the song; negative before it starts.</summary>
		public float SongTime { get; private set; }
		#endregion

		public enum STATE { None, Intro, Playing, Paused, GameOver, Cleared }

		private IngameLoadingDatas Datas = null;
		private DIFFICULT_MODE Difficult = DIFFICULT_MODE.Easy;
		private MiniAudioCS audio;
		private bool audioStarted, suspended;
		private int nextNote, remaining, feverRun, syncCount;
		private float syncSum;
		private readonly Dictionary<int, LongNoteInfo> holds = new Dictionary<int, LongNoteInfo>();
		private readonly List<int> released = new List<int>();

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

		/// <summary>Resets the play and starts it: the song begins LeadInSec later (tutorial play first waits for "next").</summary>
		public void Load()
		{
			Array.Clear(JudgementCount, 0, JudgementCount.Length);
			LongExceptCount = GemNormalTouch = GemSpecialTouch = GemEve1Touch = GemEve2Touch = 0;
			nextNote = feverRun = syncCount = 0;
			syncSum = 0f;
			FeverLevel = 0;
			holds.Clear();
			audio = Datas.LoadedAudio;
			audioStarted = suspended = false;
			SongTime = -LeadInSec;
			remaining = PlayNoteCount;
			if (null != Datas.LoadedBottomNotes) Datas.LoadedBottomNotes.Clear();
			FastArray<Note> notes = Datas.LoadedNotes;
			for (int i = 0; null != notes && i < notes.Count; ++i)
			{
				notes[i].Judgement = -1;
				notes[i].Gem = 0;
			}
			PlaceGems();

			LifeMax = LifeGaugeMax;
			for (int i = 0; EnableCardBonus && i < Datas.LoadedCardList.Count; ++i)
			{
				if (null != Datas.LoadedCardList[i]) LifeMax += Datas.LoadedCardList[i].Energy;
			}
			Life = LifeMax;

			Wire(BtnLeave, "OnLeave");
			Wire(BtnResume, "OnResume");
			Wire(BtnTutorialNext, "OnTutorialNext");
			BtnGameOverLobby.EventReceiver = BtnGameOverSelectMusic.EventReceiver = BtnGameOverForceClear.EventReceiver = gameObject;
			BtnGameOverLobby.EventFunctionName = "OnGameOverLobby";
			BtnGameOverSelectMusic.EventFunctionName = "OnGameOverSelectMusic";
			BtnGameOverForceClear.EventFunctionName = "OnGameOverForceClear";
			PausePanel.SetActive(false);
			GameOverPanel.SetActive(false);
			Hud.SetActive(EnableHud);
			MissionLabel.gameObject.SetActive(EnableMission && 0 < Datas.LoadedMissionValue);
			MissionLabel.text = Datas.LoadedMissionValue.ToString();
			if (null != CardSprite && null != Datas.LoadedIngameAtlas4) CardSprite.atlas = Datas.LoadedIngameAtlas4;
			CardSprite.gameObject.SetActive(EnableCardData);
			JudgementLabel.text = string.Empty;
			RefreshHud();

			IsTutorialNext = false;
			bool intro = IsTutorialPlay;
			BtnTutorialNext.gameObject.SetActive(intro);
			if (null != Datas.LoadedIngameAutoSyncObj) Datas.LoadedIngameAutoSyncObj.transform.localScale = intro ? Vector3.one : Vector3.zero;
			// During play NGUI gets no touches (IngameScene turns them off); a menu turns them on while it is shown.
			UICamera.EnableProcessTouch = intro;
			State = intro ? STATE.Intro : STATE.Playing;
		}

		/// <summary>Stops the song and the play; the loaded data stay for Datas.Clear.</summary>
		public void Unload()
		{
			if (null != audio) audio.Stop();
			holds.Clear();
			State = STATE.None;
		}

		/// <summary>The app goes to the background: the song pauses.</summary>
		public void AppSuspend()
		{
			if (State != STATE.Playing) return;
			suspended = true;
			SetPaused(true);
		}

		/// <summary>Back from the background: the pause menu is shown and the player resumes from it.</summary>
		public void AppResume()
		{
			if (!suspended) return;
			suspended = false;
			PausePanel.SetActive(true);
			UICamera.EnableProcessTouch = true;
		}

		public void ShowGameOverPopup()
		{
			GameOverPanel.SetActive(true);
			BtnGameOverSelectMusic.gameObject.SetActive(true);
			BtnGameOverForceClear.gameObject.SetActive(false);
			BtnGameOverLobby.gameObject.SetActive(false);
			UICamera.EnableProcessTouch = true;
		}

		/// <summary>Shown once the song has failed often enough (GameControl.IsAvailableForceClear); only for logged-in play.</summary>
		public void ShowForceClearButton()
		{
			bool show = IsLogin && GameControl.IsAvailableForceClear(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);
			if (show) BtnGameOverForceClear.Text = LocaleControl.GetString(LocaleCodes.INGAME_BTN_FORCE_CLEAR);
			BtnGameOverForceClear.gameObject.SetActive(show);
		}

		public void ShowLobbyButton()
		{
			BtnGameOverLobby.gameObject.SetActive(true);
		}

		void Wire(UIButtonMessage btn, string func)
		{
			btn.target = gameObject;
			btn.functionName = func;
		}

		void OnLeave(GameObject go) { DoEvent(1, go); }
		void OnGameOverLobby(GameObject go) { DoEvent(3, go); }
		void OnGameOverSelectMusic(GameObject go) { DoEvent(4, go); }
		// IngameScene's event 7 is the force clear.
		void OnGameOverForceClear(GameObject go) { DoEvent(7, go); }
		void OnTutorialNext(GameObject go) { DoEvent(5, go); }

		void OnResume(GameObject go)
		{
			if (State != STATE.Paused) return;
			PausePanel.SetActive(false);
			SetPaused(false);
			PlaySfx(SFX_RESUMEBEEP);
		}

		void SetPaused(bool on)
		{
			State = on ? STATE.Paused : STATE.Playing;
			UICamera.EnableProcessTouch = on;
			if (null != audio && audioStarted)
			{
				if (on) MiniAudioCS.Pause(audio.Handle);
				else MiniAudioCS.Resume(audio.Handle);
			}
		}

		void OpenPause()
		{
			SetPaused(true);
			PausePanel.SetActive(true);
			PlaySfx(SFX_PAUSE);
		}

		void PlaySfx(int index)
		{
			FastArray<MiniAudioCS> sfxs = Datas.LoadedIngameSfxs;
			if (null != sfxs && index < sfxs.Count && null != sfxs[index]) sfxs[index].Play(1f, 0.5f, 0f, false);
		}

		/// <summary>Spreads the gem notes of each kind evenly over the play notes that are no gem yet.</summary>
		void PlaceGems()
		{
			List<Note> play = new List<Note>();
			for (int i = 0; null != Datas.LoadedNotes && i < Datas.LoadedNotes.Count; ++i)
			{
				if (Datas.LoadedNotes[i].IsPlayNote) play.Add(Datas.LoadedNotes[i]);
			}
			int[] counts = { GemNormalCount, GemSpecialCount, GemEvent1Count, GemEvent2Count };
			for (int kind = 0; kind < counts.Length; ++kind)
			{
				for (int k = 0; k < counts[kind]; ++k)
				{
					for (int j = (k + 1) * play.Count / (counts[kind] + 1), n = 0; n < play.Count; ++n, j = (j + 1) % play.Count)
					{
						if (0 == play[j].Gem) { play[j].Gem = kind + 1; break; }
					}
				}
			}
		}

		void Update()
		{
			if (State == STATE.Intro)
			{
				if (!IsTutorialNext) return;
				BtnTutorialNext.gameObject.SetActive(false);
				if (null != Datas.LoadedIngameAutoSyncObj) Datas.LoadedIngameAutoSyncObj.transform.localScale = Vector3.zero;
				UICamera.EnableProcessTouch = false;
				State = STATE.Playing;
			}
			if (State != STATE.Playing) return;

			SongTime += Time.deltaTime;
			if (null != audio)
			{
				if (!audioStarted && 0f <= SongTime)
				{
					audio.Play(1f, 0.5f, SongTime, false);
					audioStarted = true;
				}
				else if (audioStarted && audio.IsPlaying)
				{
					SongTime = audio.Position;
				}
			}

			FastArray<Note> notes = Datas.LoadedNotes;
			List<Note> active = Datas.LoadedBottomNotes;
			for (; null != notes && nextNote < notes.Count && notes[nextNote].Time <= SongTime + AheadSec; ++nextNote)
			{
				if (notes[nextNote].IsPlayNote) active.Add(notes[nextNote]);
			}

			ReadInput();
			if (State != STATE.Playing) return;

			// A long note held to its end gets the best judgement there.
			released.Clear();
			foreach (KeyValuePair<int, LongNoteInfo> h in holds)
			{
				if (h.Value.End.Time <= SongTime) released.Add(h.Key);
			}
			for (int i = 0; i < released.Count && State == STATE.Playing; ++i)
			{
				LongNoteInfo info = holds[released[i]];
				holds.Remove(released[i]);
				Judge(info.End, SUPER_PERFECT);
			}

			// Notes passed by without a touch are missed; a missed long note's end is missed with it.
			for (int i = 0; null != active && i < active.Count && State == STATE.Playing; )
			{
				Note n = active[i];
				if (!n.IsLongEnd && n.Time + WindowGood < SongTime)
				{
					Judge(n, MISS);
				}
				else
				{
					++i;
				}
			}

			if (State == STATE.Playing && 0 == remaining && (null == audio || (audioStarted && !audio.IsPlaying)))
			{
				Clear();
			}
		}

		void ReadInput()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				OpenPause();
				return;
			}
			if (0 < Input.touchCount)
			{
				Touch[] touches = Input.touches;
				for (int i = 0; i < touches.Length && State == STATE.Playing; ++i)
				{
					Touch t = touches[i];
					if (t.phase == TouchPhase.Began) Press(t.fingerId, t.position.x, t.position.y);
					else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) Release(t.fingerId);
				}
				// A finger that is gone without an Ended phase lets go as well.
				released.Clear();
				foreach (int finger in holds.Keys)
				{
					bool found = false;
					for (int i = 0; i < touches.Length; ++i) found |= touches[i].fingerId == finger;
					if (!found) released.Add(finger);
				}
				for (int i = 0; i < released.Count; ++i) Release(released[i]);
			}
			else
			{
				if (Input.GetMouseButtonDown(0)) Press(-1, Input.mousePosition.x, Input.mousePosition.y);
				released.Clear();
				released.AddRange(holds.Keys);
				for (int i = 0; i < released.Count; ++i)
				{
					if (-1 != released[i] || !Input.GetMouseButton(0)) Release(released[i]);
				}
			}
		}

		/// <summary>A touch at (x, y): the nearest unjudged tap or long start in its lane, if within the Good window.</summary>
		void Press(int finger, float x, float y)
		{
			if (x > Screen.width * (1f - PauseArea) && y > Screen.height * (1f - PauseArea))
			{
				OpenPause();
				return;
			}
			int laneCount = Mathf.Max(1, Datas.LoadedLaneCount);
			int lane = Mathf.Clamp((int)(x * laneCount / Mathf.Max(1, Screen.width)), 0, laneCount - 1);
			Note best = null;
			List<Note> active = Datas.LoadedBottomNotes;
			for (int i = 0; null != active && i < active.Count; ++i)
			{
				Note n = active[i];
				if (n.Lane == lane && !n.IsLongEnd && (null == best || Math.Abs(n.Time - SongTime) < Math.Abs(best.Time - SongTime))) best = n;
			}
			if (null == best) return;
			float offset = SongTime - best.Time;
			int j = JudgementOf(offset);
			if (j < 0) return;
			if (IsSyncMode)
			{
				syncSum += offset;
				++syncCount;
			}
			Judge(best, j);
			if (best.IsLongStart && null != best.Long && State == STATE.Playing) holds[finger] = best.Long;
		}

		/// <summary>Letting go of a held long note: before its end's Good window it is a Miss, within it judged by the timing, after it a Good by exception.</summary>
		void Release(int finger)
		{
			LongNoteInfo info;
			if (!holds.TryGetValue(finger, out info)) return;
			holds.Remove(finger);
			float offset = SongTime - info.End.Time;
			if (WindowGood < offset) ++LongExceptCount;
			Judge(info.End, offset < -WindowGood ? MISS : Mathf.Max(GOOD, JudgementOf(offset)));
		}

		static int JudgementOf(float offset)
		{
			float d = Math.Abs(offset);
			if (d <= WindowSuperPerfect) return SUPER_PERFECT;
			if (d <= WindowPerfect) return PERFECT;
			if (d <= WindowGood) return GOOD;
			return -1;
		}

		void Judge(Note n, int j)
		{
			if (0 <= n.Judgement) return;
			n.Judgement = j;
			Datas.LoadedBottomNotes.Remove(n);
			--remaining;
			++JudgementCount[j];

			List<IngameCard> cards = Datas.LoadedCardList;
			int member = (0 < Datas.LoadedCardRandomList.Count) ? Datas.LoadedCardRandomList[n.PlayIndex % Datas.LoadedCardRandomList.Count] : -1;
			IngameCard card = (0 <= member && member < cards.Count) ? cards[member] : null;
			bool cardRule = EnableCardBonus && null != card;
			int penalty, recover;
			LifeRule(cardRule, out penalty, out recover);

			int bonus = 0;
			if (MISS == j)
			{
				if (0 < FeverLevel) PlaySfx(SFX_RAVEFAIL);
				FeverLevel = feverRun = 0;
				FeverGauge.fillAmount = 0f;
				Life -= penalty;
				if (n.IsLongStart && null != n.Long && n.Long.End.Judgement < 0)
				{
					n.Long.End.Judgement = MISS;
					Datas.LoadedBottomNotes.Remove(n.Long.End);
					--remaining;
					++JudgementCount[MISS];
				}
			}
			else
			{
				int[] life = { 0, JudgementLifeGood, JudgementLifePerfect, JudgementLifeSuperPerfect };
				Life = Math.Min(LifeMax, Life + recover * life[j] / 100);
				FeverTableData fever = Datas.LoadedFeverTable;
				if (EnableRaveAndGauge && null != fever)
				{
					int level = fever.LevelOf(++feverRun);
					if (level > FeverLevel && EnableRaveFx) PlaySfx(SFX_RAVE1 + level - 1);
					FeverLevel = level;
					FeverGauge.fillAmount = fever.GaugeMax > 0 ? feverRun / (float)fever.GaugeMax : 0f;
					bonus = fever.ScoreOf(FeverLevel);
				}
				// A card of the group's theme adds the theme ability of the group's theme level in fever.
				List<int> theme = InventoryControl.ThemeAbilityValues;
				if (EnableThemeBonus && 0 < FeverLevel && null != card && card.IsRaveBonusEffect && null != theme && 0 < Datas.LoadedRaveBonus && Datas.LoadedRaveBonus <= theme.Count)
				{
					bonus += theme[Datas.LoadedRaveBonus - 1];
				}
				switch (n.Gem)
				{
					case 1: ++GemNormalTouch; break;
					case 2: ++GemSpecialTouch; break;
					case 3: ++GemEve1Touch; break;
					case 4: ++GemEve2Touch; break;
				}
				if (EnableCardData && EnableCardChange && 0 <= member && member < Datas.LoadedCardAtlasSprites.Count && null != Datas.LoadedCardAtlasSprites[member])
				{
					CardSprite.spriteName = Datas.LoadedCardAtlasSprites[member].name;
				}
			}
			if (null != Score) Score.AddNote(member, j, EnableCardData ? card : null, bonus);

			string[] names = { "MISS", "GOOD", "PERFECT", "SUPER PERFECT" };
			if ((MISS == j) ? EnableMiss : EnableJudgement) JudgementLabel.text = names[j];
			RefreshHud();

			if (Life <= 0)
			{
				Life = 0;
				if (!IsInvincible && EnableRaveAndGauge) GameOver();
			}
		}

		void LifeRule(bool card, out int penalty, out int recover)
		{
			switch (Difficult)
			{
				case DIFFICULT_MODE.Hard:
					penalty = card ? LifeGaugeHardCardPenalty : LifeGaugeHardPenalty;
					recover = card ? LifeGaugeHardCardRecover : LifeGaugeHardRecover;
					break;
				case DIFFICULT_MODE.Normal:
					penalty = card ? LifeGaugeNormalCardPenalty : LifeGaugeNormalPenalty;
					recover = card ? LifeGaugeNormalCardRecover : LifeGaugeNormalRecover;
					break;
				default:
					penalty = card ? LifeGaugeEasyCardPenalty : LifeGaugeEasyPenalty;
					recover = card ? LifeGaugeEasyCardRecover : LifeGaugeEasyRecover;
					break;
			}
		}

		void RefreshHud()
		{
			int total, ingame, maxCombo;
			ingame = 0;
			if (null != Score) Score.CalcIngameScore(out total, out ingame, out maxCombo);
			ScoreLabel.text = ingame.ToString();
			ComboLabel.text = ComboCount.ToString();
			LifeGauge.fillAmount = LifeMax > 0 ? Life / (float)LifeMax : 0f;
			LifeGauge.gameObject.SetActive(EnableRaveAndGauge);
			FeverGauge.gameObject.SetActive(EnableRaveAndGauge);
		}

		void GameOver()
		{
			State = STATE.GameOver;
			holds.Clear();
			if (null != audio) audio.Stop();
			PlaySfx(SFX_GAMEOVER);
			DoEvent(2, gameObject);
		}

		/// <summary>The song is over: sync play stores the measured calibration and ends the tutorial (6), other play clears the stage (0).</summary>
		void Clear()
		{
			State = STATE.Cleared;
			if (IsSyncMode)
			{
				if (0 < syncCount) Setting.Calibration = Mathf.Clamp(Setting.Calibration + syncSum / syncCount, Setting.CALI_MIN, Setting.CALI_MAX);
				DoEvent(6, gameObject);
			}
			else
			{
				DoEvent(0, gameObject);
			}
		}

		/// <summary>One note, built from a sequencer event; only notes on the chart's used channels are played.</summary>
		public class Note
		{
			/// <summary>Event index in the chart.</summary>
			public int Index;
			public int Channel;
			/// <summary>Place among the used channels, left to right.</summary>
			public int Lane;
			/// <summary>Seconds of the song, note sync and calibration included.</summary>
			public float Time;
			public bool IsPlayNote;
			/// <summary>Order among the play notes; it picks the member whose card plays the note.</summary>
			public int PlayIndex;
			public bool IsLongStart;
			public bool IsLongEnd;
			/// <summary>Event index of a long note's other end; -1 for a tap.</summary>
			public int Pair = -1;
			public LongNoteInfo Long;
			/// <summary>0 none; 1 normal, 2 special, 3 event 1, 4 event 2.</summary>
			public int Gem;
			/// <summary>-1 until judged, then Miss, Good, Perfect or Super Perfect.</summary>
			public int Judgement = -1;
		}

		/// <summary>A long note: its start note and its end note.</summary>
		public class LongNoteInfo
		{
			public Note Start { get; private set; }
			public Note End { get; private set; }

			/// <summary>Links a long start to its end in notes and adds it to the loading's long-note list; null without an end.</summary>
			public static LongNoteInfo Create(Note start, FastArray<Note> notes)
			{
				if (start.Pair < 0 || start.Pair >= notes.Count || null == notes[start.Pair]) return null;
				LongNoteInfo info = new LongNoteInfo();
				info.Start = start;
				info.End = notes[start.Pair];
				start.Long = info.End.Long = info;
				CachedList<LongNoteInfo> list = IngameLoadingScene.Datas.LoadedLongNotes;
				if (null != list && notes == IngameLoadingScene.Datas.LoadedNotes) list.Add(info);
				return info;
			}
		}

		/// <summary>A member's card as play uses it; an empty slot has none.</summary>
		public class IngameCard
		{
			public int Grade;
			public int Level;
			public int Score;
			/// <summary>Added to the life gauge's maximum (with card bonus).</summary>
			public int Energy;
			public bool IsRaveBonusEffect;
		}

		/// <summary>
		/// Score of one play: per-member scores, combo, difficulty and the group's grade bonus (added
		/// flat to the total). A note adds (judgement score x NoteBalanceValue + card score x
		/// CardBalanceValue x judgement score / Super Perfect score) x difficulty bonus x (100 +
		/// fever/theme bonus) / 100 to the member who plays it.
		/// </summary>
		public class ScoreData
		{
			public readonly int PlayNoteCount;
			public readonly int MemberCount;
			public readonly DIFFICULT_MODE Difficult;
			public readonly int StartGrade;
			/// <summary>One score per member, in member order; 0 before play.</summary>
			public readonly List<double> MemberScores;
			public int Combo { get; private set; }
			public int MaxCombo { get; private set; }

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

			/// <summary>A judged note of member (-1: none) with its card (or null) and bonus percent.</summary>
			public void AddNote(int member, int judgement, IngameCard card, int bonusPercent)
			{
				Combo = (MISS == judgement) ? 0 : Combo + 1;
				MaxCombo = Math.Max(MaxCombo, Combo);
				if (member < 0 || member >= MemberScores.Count) return;
				int[] scores = { JudgementScoreMiss, JudgementScoreGood, JudgementScorePerfect, JudgementScoreSuperPerfect };
				double js = scores[judgement];
				double add = js * NoteBalanceValue;
				if (null != card && 0 < JudgementScoreSuperPerfect)
				{
					add += card.Score * CardBalanceValue * js / JudgementScoreSuperPerfect;
				}
				float diff = (Difficult == DIFFICULT_MODE.Hard) ? DifficultyBonusHard : (Difficult == DIFFICULT_MODE.Normal) ? DifficultyBonusNormal : DifficultyBonusEasy;
				MemberScores[member] += add * diff * (100 + bonusPercent) / 100d;
			}

			/// <summary>ingame: the members' scores summed (rounded down); total: ingame plus the grade bonus.</summary>
			public void CalcIngameScore(out int total, out int ingame, out int maxCombo)
			{
				double sum = 0d;
				for (int i = 0; i < MemberScores.Count; ++i)
				{
					sum += MemberScores[i];
				}
				ingame = (int)Math.Floor(sum);
				total = ingame + StartGrade;
				maxCombo = MaxCombo;
			}
		}

		/// <summary>Fever levels over the play notes of a song: hits in a row enter levels 1 to 4.</summary>
		public class FeverTableData
		{
			public readonly int PlayNoteCount;
			/// <summary>Hits in a row that enter levels 1 to 4.</summary>
			public readonly int[] EnterCounts;
			/// <summary>Hits in a row that fill the fever gauge.</summary>
			public readonly int GaugeMax;
			public readonly bool IsEnabled;

			public FeverTableData(int playNoteCount)
			{
				PlayNoteCount = playNoteCount;
				EnterCounts = new int[] { FeverLevel_1_Enter, FeverLevel_2_Enter, FeverLevel_3_Enter, FeverLevel_4_Enter };
				GaugeMax = FeverLevel_5_Enter;
				IsEnabled = FeverLevelEnterCount <= playNoteCount;
			}

			public int LevelOf(int hitsInRow)
			{
				int level = 0;
				for (int i = 0; IsEnabled && i < EnterCounts.Length; ++i)
				{
					if (0 < EnterCounts[i] && EnterCounts[i] <= hitsInRow) level = i + 1;
				}
				return level;
			}

			/// <summary>Score bonus in percent at a level.</summary>
			public int ScoreOf(int level)
			{
				switch (level)
				{
					case 1: return FeverLevel_1_Score;
					case 2: return FeverLevel_2_Score;
					case 3: return FeverLevel_3_Score;
					case 4: return FeverLevel_4_Score;
				}
				return 0;
			}
		}
	}
}
