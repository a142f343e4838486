/*
 * Runs the gameplay scene from setup to exit. OnOpen prepares the device for play, saving the
 * rotation settings and the network dispose flag into fields, then passes the difficulty to the
 * view, detects unlock or challenge missions, and maps view events to state methods. Each state
 * method calls SetState and then either writes results through WriteResultData or leaves through
 * FireLeave, before NextScene unloads the view and opens the next scene. WriteResultData copies
 * the view's judgement counters into GameControl's results, ranks member card scores three ways,
 * computes game money and stars, and stores the record unless Superstar League is active.
 */
using System;
using System.Collections.Generic;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.util;
using com.quaretra.project.client;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using UnityEngine;

namespace com.quaretra.project.app.scene
{
	/// <summary>
	/// 인게임 씬.
	/// </summary>
	public class IngameScene : Scene
	{
		/// <summary>
		/// States are handed to the base class through SetState as int casts, so reordering the
		/// members changes the numbers it receives.
		/// </summary>
		public enum STATE
		{
			Ingame,
			StageClear,
			ForceClear,
			ChallengeClear,
			Lobby,
			SelectMusic,
			Retry,
			GameOver,
			DeprecatedInterface_TutorialClear,
		};

		/// <summary>
		/// Scene 구조가 바뀌면서 이전 로직 호환성을 위한 트릭.
		/// 인터페이스는 사용하지 마세요.
		/// </summary>
		public static SceneControl.SCENE_TYPE DeprecatedInterface_AutoSyncPrevScene = SceneControl.SCENE_TYPE.Lobby;
		
		/// <summary>
		/// Cast from MainViewComponent in OnOpen; the other methods use it and depend on OnOpen
		/// having run first.
		/// </summary>
		private IngameView MainView;
		
		public static SceneControl.SCENE_TYPE NoneNetworkNextScene;
		
		protected override void OnOpen()
		{
			// An explicit cast, so it throws if the attached main view component is not an
			// IngameView.
			MainView = (IngameView) MainViewComponent; 
			MainView.SetLoadingDatas(IngameLoadingScene.Datas);

			// Any Difficult value other than these three leaves the view's difficulty mode
			// untouched.
			switch (GameControl.SelectedDifficult)
			{
				case Difficult.EASY:
					MainView.SetDifficult(IngameView.DIFFICULT_MODE.Easy);
					break;
				case Difficult.NORMAL:
					MainView.SetDifficult(IngameView.DIFFICULT_MODE.Normal);
					break;
				case Difficult.HARD:
					MainView.SetDifficult(IngameView.DIFFICULT_MODE.Hard);
					break;
			}
			
			// Readies the device for play: the screen stays awake, video, downloads and BGM are
			// stopped, multi-touch is enabled, UI camera touch processing is turned off and
			// rotation is locked. NextScene turns UI processing back on.
			SleepTimeoutWrapper.SetNeverSleep();
			Vdt.VideoTexture.Close();
			Ext.Unity3D.Cdn.WWWFile.StopTasks();
			BgmPlayer.StopAll();
			ScreenReducer.ResetResolution();
			Input.multiTouchEnabled = true;
			if (Startup.Instance) Startup.Instance.MainUICamera.allowMultiTouch = true;
			UICamera.EnableProcessTouch = false;
			UICamera.EnableProcessOthers = false;
			LockAutoRotate(true);

			// Saved before being overridden so that OnClose can put back the exact previous value.
			oldUpdateClientDispose = Client.NetworkHandler.updateDisposeEnabled;
			Client.NetworkHandler.updateDisposeEnabled = false;
			
			MusicControl.Data music = GameControl.SelectedMusic;
			// Popups stay off during play while logged in; the StageFailed handler and NextScene
			// turn them back on.
			if (LoginControl.IsLogined) Popup.IsActive = false;
			
			isChallengeMission = false;
			// An unlock mission takes precedence: the challenge check runs only when the song is
			// not an unlock mission and Superstar League is off. Neither check runs when missions
			// are disabled or the user is not logged in.
			if (IngameView.EnableMission && LoginControl.IsLogined)
			{
				Popup.IsActive = false;
				isUnlockMission = GameControl.UnlockMission.IsMision(music, GameControl.SelectedDifficult);
				if (!isUnlockMission && !GameControl.IsSuperstarLeague) isChallengeMission = GameControl.ChallengeMission.IsMision(music.Code, GameControl.SelectedDifficult);
			}

			// Superstar League and hidden games show the second game-over button instead of the
			// first.
			if (GameControl.IsSuperstarLeague || GameControl.SelectedHiddenGame != null)
			{
				MainView.GameOverButtons[0].SetActive(false);
				MainView.GameOverButtons[1].SetActive(true);
			}
			else
			{
				MainView.GameOverButtons[0].SetActive(true);
				MainView.GameOverButtons[1].SetActive(false);
			}
			
			if (GameControl.IsSuperstarLeague)
			{
				MainView.GameOverSelectMusicBox.color = ViewControl.SUPERSTAR_LEAGUE_COLOR;
			}

			isShortageHeadphone = false;
			isFailedChallenge = false;
			
			// Handlers are registered before SetStateIngame loads the view, so events raised
			// during play reach these lambdas.
			MainView.AddEvent((int) IngameView.EVENT_TYPE.StageClear, (evt, go) =>
			{
				SetStateStageClear();
			});
			
			// On failure, rotation and popups are restored and a challenge attempt is given up.
			// Once TryCount falls below 1, isFailedChallenge makes a later Retry go back to music
			// selection.
			MainView.AddEvent((int) IngameView.EVENT_TYPE.StageFailed, (evt, go) =>
			{
				LockAutoRotate(false);
				Popup.IsActive = true;				
					
				if (isChallengeMission)
				{
					GameControl.ChallengeMission.GiveUp(null);
					if (GameControl.ChallengeMission.TryCount < 1)
					{
						isFailedChallenge = true;
					}
				}

				MainView.ShowGameOverPopup();
				
				SpecialStoreControl.Increase(PrintSight.INGAME, ActionType.GAME_OVER);

				GameControl.StageFailed(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);
			});
			
			MainView.AddEvent((int) IngameView.EVENT_TYPE.GoLobby, (evt, go) =>
			{
				SetStateLobby();
			});
			
			MainView.AddEvent((int) IngameView.EVENT_TYPE.GoSelectMusic, (evt, go) =>
			{
				SetStateSelectMusic();
			});
			
			MainView.AddEvent((int) IngameView.EVENT_TYPE.ReTry, (evt, go) =>
			{
				SetStateRetry();
			});
			
			MainView.AddEvent((int) IngameView.EVENT_TYPE.Tutorial, (evt, go) =>
			{
				// Only sets the flag; no state change or scene switch happens here.
				IngameView.IsTutorialNext = true;
			});
			
			// Returns to DeprecatedInterface_AutoSyncPrevScene, which is Lobby unless other code
			// assigns it.
			MainView.AddEvent((int) IngameView.EVENT_TYPE.TutorialClear, (evt, go) =>
			{
				SetState((int) STATE.DeprecatedInterface_TutorialClear);
				NextScene(DeprecatedInterface_AutoSyncPrevScene);
			});
			
			SetStateIngame();
		}
		
		protected override void OnClose()
		{
			base.OnClose();
			
			var startup = Startup.Instance;
			if (startup)
			{
				// Multi-touch is switched off only when the Startup instance exists, and the
				// camera flag only when its camera does too.
				Input.multiTouchEnabled = false;
				if (startup.MainUICamera) startup.MainUICamera.allowMultiTouch = false;
			}

			LockAutoRotate(false);
			// Restores the value captured in OnOpen.
			Client.NetworkHandler.updateDisposeEnabled = oldUpdateClientDispose;			
			
			MiniAudioCS.Reset();
			SceneControl.IsUpdateGC = true;
		}
		
		protected override void OnAppSuspend()
		{
			MainView.AppSuspend();
		}
		
		protected override void OnAppResume()
		{
			MainView.AppResume();
		}
		
		/// <summary>
		/// Remembers whether rotation is currently locked, so LockAutoRotate skips repeated calls
		/// and never overwrites the saved old values with locked ones.
		/// </summary>
		private bool isLockAutorotate;
		private bool oldAutorotateToLandscapeLeft;
		private bool oldAutorotateToLandscapeRight;
		private bool oldAutorotateToPortrait;
		private bool oldAutorotateToPortraitUpsideDown;
		
		private bool oldDefaultInvisibleScene;
		private bool oldUpdateClientDispose;

		private bool isShortageHeadphone;
		private bool isFailedChallenge;

		public bool isUnlockMission;
		public bool isChallengeMission;
		
		/// <summary>
		/// Fills the results object returned by GameControl.OpenResults and then runs callback
		/// synchronously at the end. Results are not written anywhere else in this class, so each
		/// clear path must go through here before opening the Result scene.
		/// </summary>
		private void WriteResultData(bool isCleared, bool isForceClear, bool isClearedChallenge, Action callback)
		{
			var view = MainView;
			var music = GameControl.SelectedMusic;
			GroupControl.Data group = music.Group;
			InventoryControl.GroupItem groupItem = InventoryControl.FindToGroupItem(music.GroupCode);
			Record record = GameControl.GetRecord(music.Code);
			GameControl.Results results = GameControl.OpenResults();
			results.IsStageClear = isCleared;
			results.IsForceClear = isForceClear;
			results.IsChallengeMode = isClearedChallenge;
			// As read here, JudgementCount slots 0 to 3 hold miss, good, perfect and super-perfect
			// for regular notes, and slots 4 to 7 hold the same grades for star notes.
			results.MissCount = view.JudgementCount[0];
			results.GoodCount = view.JudgementCount[1];
			results.PerfectCount = view.JudgementCount[2];
			results.SPerfectCount = view.JudgementCount[3];
			results.NoteCount = view.PlayNoteCount;
			// Notes that never received a judgement. For example, 100 notes with 5 + 10 + 40 + 40
			// judged gives 5.
			results.NoneCount = view.PlayNoteCount - (results.MissCount +
													  results.GoodCount	+
													  results.PerfectCount +
													  results.SPerfectCount);
			results.MaxCombo = (int) view.ComboCountMax;
			results.LongExceptCount = view.LongExceptCount;
			results.StarMissCount = view.JudgementCount[4];
			results.StarGoodCount = view.JudgementCount[5];
			results.StarPerfectCount = view.JudgementCount[6];
			results.StarSPerfectCount = view.JudgementCount[7];
			results.GemNormal = view.GemNormalTouch;
			results.GemSpecial = view.GemSpecialTouch;
			results.GemEvent1 = view.GemEve1Touch;
			results.GemEvent2 = view.GemEve2Touch;
			int totalScorePurposed;
			int totalScoreDisplayed;
			int groupScore;
			view.Score.CalcIngameScore(out totalScorePurposed, out totalScoreDisplayed, out groupScore);
			
			// 플레이에 참여한 멤버의 점수를 가져온다.
			List<double> memberScores = new List<double>(view.Score.MemberScores.Count);
			// Copies the member scores into a local list before they are turned into CardScore
			// entries.
			for (int i = 0; i < view.Score.MemberScores.Count; i++)
			{
				memberScores.Add(view.Score.MemberScores[i]);
			}
			
			results.TotalScore = totalScoreDisplayed;
			// Member position i indexes both group.ArtistList and groupItem.CardItemList, so both
			// must have at least as many entries as MemberScores. Scores are truncated to int. A
			// null cardItem means the member's card is not owned, and that member is left out of
			// the third list.
			for (int i = 0; i < memberScores.Count; i++)
			{
				ArtistControl.Data artist = group.ArtistList[i];
				InventoryControl.CardItem cardItem = groupItem.CardItemList[i];
				results.CardScoresWithOrderIndex.Add(new CardScore((int) memberScores[i], artist, cardItem));
				results.CardScoresWithScore.Add(new CardScore((int) memberScores[i], artist, cardItem));
				if (cardItem != null) results.CardScoresWithExistsCard.Add(new CardScore((int) memberScores[i], artist, cardItem));
			}
			
			// 순서대로 정렬.
			results.CardScoresWithOrderIndex.Sort((CardScore l, CardScore r) =>
			{
				// Sorts by artist Index, with ties broken by name.
				if (l.ArtistData.Index < r.ArtistData.Index) return -1;
				else if (l.ArtistData.Index > r.ArtistData.Index) return 1;
				return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
			});
			
			// 점수 내림차순으로 정렬.
			results.CardScoresWithScore.Sort((CardScore l, CardScore r) =>
			{
				// Sorts by score, highest first. On equal scores an owned card comes before an
				// unowned one, then higher grade, then higher level, and finally the name decides.
				if (l.Score > r.Score) return -1;
				else if (l.Score < r.Score) return 1;
				else if (l.CardItem != null && r.CardItem == null) return -1;
				else if (l.CardItem == null && r.CardItem != null) return 1;
				else if (l.CardItem != null && r.CardItem != null)
				{
					if (l.CardItem.Grade > r.CardItem.Grade) return -1;
					else if (l.CardItem.Grade < r.CardItem.Grade) return 1;
					else if (l.CardItem.Level > r.CardItem.Level) return -1;
					else if (l.CardItem.Level < r.CardItem.Level) return 1;
				}
				return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
			});
			
			// 카드를 보유 중인 멤버만 점수 내림차순으로만 정렬.
			results.CardScoresWithExistsCard.Sort((CardScore l, CardScore r) =>
			{
				// This list holds only owned cards, so CardItem can be dereferenced without a null
				// check.
				if (l.Score > r.Score) return -1;
				else if (l.Score < r.Score) return 1;
				else if (l.CardItem.Grade > r.CardItem.Grade) return -1;
				else if (l.CardItem.Grade < r.CardItem.Grade) return 1;
				else if (l.CardItem.Level > r.CardItem.Level) return -1;
				else if (l.CardItem.Level < r.CardItem.Level) return 1;
				return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
			});
			
			// The leader card comes from the total score and the top-scoring owned card, or from
			// null when no card is owned.
			results.LeaderCard = GameControl.CalcLeaderCard(results.TotalScore, 0 < results.CardScoresWithExistsCard.Count ? results.CardScoresWithExistsCard[0].CardItem : null);
			if (UserControl.IsOpened)
			{
				if (results.LeaderCard != null) UserControl.Me.leaderCard = GameControl.ToLeaderCard(results.LeaderCard.Raw);
				else UserControl.Me.leaderCard = null; 
			}
			
			// Picks the factor for the grade that leads the counts. With S=50, P=30, G=20 it stays
			// super perfect. With S=10, P=30, G=40, Perfect beats SPerfect and Good beats Perfect,
			// so the factor is Good.
			float judgementScore = IngameView.JudgementScoreSuperPerfect;
			if (results.PerfectCount > results.SPerfectCount)
			{
				if (results.GoodCount > results.PerfectCount) judgementScore = IngameView.JudgementScoreGood;
				else judgementScore = IngameView.JudgementScorePerfect;
			}
			else
			{
				if (results.GoodCount > results.SPerfectCount) judgementScore = IngameView.JudgementScoreGood;
			}
			
			int difficultBonus = GameControl.SelectedDifficult == Difficult.HARD ? GameControl.RPBonusHard : GameControl.SelectedDifficult == Difficult.NORMAL ? GameControl.RPBonusNormal : GameControl.RPBonusEasy;
			// With x = score / revision + base bonus + difficulty bonus × factor, gmLevelBonus
			// equals x. GameMoneyLevelBonus is therefore ceil(x), and GameMoney is round(2x) −
			// ceil(x). For x = 12.3 that gives 13 and 25 − 13 = 12.
			float gmPurposed = (results.TotalScore / (float) GameControl.RPBonusRevision) + GameControl.RPBonus + (difficultBonus * judgementScore);
			float gmLevelBonus = gmPurposed;
			int gmPurposedInt = Mathf.CeilToInt(gmLevelBonus);
			int gmPuroposedBonus = Mathf.RoundToInt(gmPurposed + gmLevelBonus);
			int gmRewardInt = gmPuroposedBonus - gmPurposedInt;
			results.GameMoney = gmRewardInt;
			results.GameMoneyLevelBonus = gmPurposedInt;
			
			// Cleared once results are written. SetStateStageClear has already read it into
			// isClearedChallenge.
			isChallengeMission = false;

			ScoreGrade? rankPointEasy = null;
			ScoreGrade? rankPointNormal = null;
			ScoreGrade? rankPointHard = null;

			// Miss ratio as a percentage; zero misses short-circuit to 0, so no division happens
			// when NoteCount is 0. For example, 3 misses out of 200 gives 1.5. A force clear
			// always gets 1 star. A ratio above OneStarMaxMiss leaves StarCount as OpenResults
			// provided it.
			float missRatio = (0 == results.MissCount) ? 0 : ((float)results.MissCount / (float)results.NoteCount) * 100f;
			if (results.IsForceClear)
			{
				results.StarCount = 1;
			}
			else if (music.ThreeStarMaxMiss >= missRatio) {
				results.StarCount = 3;
			}
			else if (music.TwoStarMaxMiss >= missRatio) {
				results.StarCount = 2;
			}
			else if (music.OneStarMaxMiss >= missRatio) {
				results.StarCount = 1;
			}
			
			// In Superstar League no grade or record is stored here.
			if (GameControl.IsSuperstarLeague)
			{
            }
			else
			{
				// Reading .Value throws if ToScoreGrade returns null. Only the selected
				// difficulty's grade is set; the other two are passed as null.
				ScoreGrade? starCountGrade = GameControl.ToScoreGrade(results.StarCount, GameControl.SelectedDifficult);
				if (GameControl.SelectedDifficult == Difficult.EASY) rankPointEasy = starCountGrade.Value;
				else if (GameControl.SelectedDifficult == Difficult.NORMAL) rankPointNormal = starCountGrade.Value;
				else if (GameControl.SelectedDifficult == Difficult.HARD) rankPointHard = starCountGrade.Value;
				// Play time stays 0 when TimeControl is not open.
				long playTime = 0;
				
				if (TimeControl.IsOpened)
				{
					playTime = TimeControl.RealTimeMs;
				}
				results.IsNewRecord = GameControl.SetRecord_ForClient(music.Code, results.TotalScore, playTime, rankPointEasy, rankPointNormal, rankPointHard);
			}

            if (callback != null) callback();			
		}

		private void LockAutoRotate(bool on)
		{
			// A call with the current state returns at once, keeping the saved settings intact.
			if (on == isLockAutorotate) return;
			isLockAutorotate = on;
			if (on)
			{
				oldAutorotateToLandscapeLeft = Screen.autorotateToLandscapeLeft;
				oldAutorotateToLandscapeRight = Screen.autorotateToLandscapeRight;
				oldAutorotateToPortrait = Screen.autorotateToPortrait;
				oldAutorotateToPortraitUpsideDown = Screen.autorotateToPortraitUpsideDown;
				// Only the orientation the device is in right now stays allowed. If the device is
				// in portrait, all four directions are disabled.
				Screen.autorotateToLandscapeLeft = Screen.orientation == ScreenOrientation.LandscapeLeft;
				Screen.autorotateToLandscapeRight = Screen.orientation == ScreenOrientation.LandscapeRight;
				Screen.autorotateToPortrait = false;
				Screen.autorotateToPortraitUpsideDown = false;
			}
			else
			{
				Screen.autorotateToLandscapeLeft = oldAutorotateToLandscapeLeft;
				Screen.autorotateToLandscapeRight = oldAutorotateToLandscapeRight;
				Screen.autorotateToPortrait = oldAutorotateToPortrait;
				Screen.autorotateToPortraitUpsideDown = oldAutorotateToPortraitUpsideDown;
			}
		}
		
		private void SetStateIngame()
		{
			SetState((int) STATE.Ingame);
			
			// Loads the gameplay view; play begins from here.
			MainView.Load();
		}

		private void SetStateStageClear()
		{
			SetState((int) STATE.StageClear);
			
			// A normal stage clear is flagged as a challenge clear only while a challenge mission
			// is active.
			bool isClearedChallenge = false;
			if (isChallengeMission) isClearedChallenge = true;
			WriteResultData(true, false, isClearedChallenge, () =>
			{
				NextScene(SceneControl.SCENE_TYPE.Result);
			});				
		}

		private void SetStateForceClear()
		{
			SetState((int) STATE.ForceClear);
			
			// Passing isForceClear makes WriteResultData award exactly one star.
			WriteResultData(true, true, false, () =>
			{
				NextScene(SceneControl.SCENE_TYPE.Result);
			});			
		}

		private void SetStateChallengeClear()
		{
			SetState((int) STATE.ChallengeClear);
			
			WriteResultData(true, false, true, () =>
			{
				NextScene(SceneControl.SCENE_TYPE.Result);
			});			
		}

		private void SetStateLobby()
		{
			SetState((int) STATE.Lobby);
			
			// Fades out over 0.4 seconds, then logs retention and goes to the lobby.
			FireLeave(() =>
			{
				TrackingControl.Retention("Ingame_Menu");
				NextScene(SceneControl.SCENE_TYPE.Lobby);
			}, 0.4f);
		}
		
		private void SetStateSelectMusic()
		{
			SetState((int) STATE.SelectMusic);
			
			FireLeave(() =>
			{
				TrackingControl.Retention("Ingame_Next");
				
				// Superstar League goes to its own music selection scene.
				if (GameControl.IsSuperstarLeague)
				{
					NextScene(SceneControl.SCENE_TYPE.SelectMusicStar);
				}
				else
				{
					NextScene(SceneControl.SCENE_TYPE.SelectMusic);
				}
			}, 0.4f);
		}

		private void SetStateRetry()
		{
			// Retry goes to music selection in Superstar League. With no headphones left, it opens
			// music selection with the shortage popup. After a failed challenge, it opens music
			// selection with the confirm popup. Otherwise it fades out over 0.8 seconds and
			// reloads through IngameLoading.
			SetState((int) STATE.Retry);

			if (GameControl.IsSuperstarLeague)
			{
				SetStateSelectMusic();
			}
			else if (UserControl.Headphone < 1)
			{
				isShortageHeadphone = true;
				NextScene(SceneControl.SCENE_TYPE.SelectMusic, true);
			}
			else if (isFailedChallenge)
			{
				NextScene(SceneControl.SCENE_TYPE.SelectMusic, true);
			}
			else
			{
				FireLeave(() =>
				{
					NextScene(SceneControl.SCENE_TYPE.IngameLoading);
				}, 0.8f);
			}
		}

		/// <summary>
		/// A positive fadeOutTime starts a black fade whose completion sets isFadeOut; otherwise
		/// the flag starts true. WaitCollider is activated and a long-running wait is opened. Its
		/// callback stops the wait and runs callback only when isFadeOut is set.
		/// </summary>
		private void FireLeave(Action callback, float fadeOutTime)
		{
			bool isFadeOut = false;
			if (0f < fadeOutTime)
			{
				Fade.Out(Color.black, fadeOutTime, () =>
				{
					isFadeOut = true;
				}, -100f);
			}
			else
			{
				isFadeOut = true;
			}

			MainView.WaitCollider.gameObject.SetActive(true);
			Wait.ActiveWithProgress(999999f, false, (Wait.Data waitData) =>
			{
				if (isFadeOut)
				{
					Wait.Stop(waitData);
					if (callback != null) callback();
				}
			});
		}

		/// <summary>
		/// Unloads the view and switches scene. When the user is not logged in, it quits the
		/// application instead of switching.
		/// </summary>
		private void NextScene(SceneControl.SCENE_TYPE scene, bool isPopup = false)
		{
			Input.multiTouchEnabled = false;
			Startup.Instance.MainUICamera.allowMultiTouch = false;
			MainView.Unload();

			if (LoginControl.IsLogined)
			{
				Popup.IsActive = true;
				UICamera.EnableProcessTouch = true;
				UICamera.EnableProcessOthers = true;
				// Reopens the video texture and background video for the next scene, which OnOpen
				// had closed.
				Vdt.VideoTexture.Open(2);
				Vdt.VideoTexture.Update(1f / 30f);
				BackgroundVideo.Open((int) ViewControl.GetMovieType(scene), true);

				// Hidden-game selection and play mode are kept only when going to Result, which
				// may still need them.
				if (scene != SceneControl.SCENE_TYPE.Result)
				{
					GameControl.SelectedHiddenGame = null;
					GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
				}

				// Only music selection shows follow-up popups, and it does so after the scene
				// opens and only when isPopup is true.
				if (scene == SceneControl.SCENE_TYPE.SelectMusic)
				{
					SetStateOpenScene(scene, () =>
					{
						if (isPopup)
						{
							if (isShortageHeadphone)
							{
								ViewControl.OpenHeadphoneShortagePopup(() =>
								{
									TrackingControl.TrackEvent("04_flow", "shopHeadphone", "lackHeadphone", null, "quantity", 1L, null, 0L, null, 0L);
									StoreAssist.Open(StorePopup.TYPE.Headphone, null);
								});
							}
							else if (isFailedChallenge)
							{
								// On confirm, fades out over 0.5 seconds, closes the background
								// video and opens IngameLoading to play again.
								ViewControl.OpenLocalePopup(7, (bool isOk) =>
								{
									if (isOk)
									{
										TrackingControl.FirstTimeExperience("Ingame");
										TrackingControl.Retention("Music_Start");
										Fade.Out(Color.black, 0.5f, () =>
										{
											BackgroundVideo.Close();
											SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading, null, null);
										}, 0f);
									}
								});
							}
						}
					}, null);
				}
				else
				{
					// For other scenes, the cached loading data is cleared and the resolution
					// reset through the second callback.
					SetStateOpenScene(scene, null, () =>
					{
						IngameLoadingScene.Datas.Clear();
						ScreenReducer.ResetResolution();
					});
				}
			}
			else
			{
				SystemControl.Quit();
			}
		}
	}
}
