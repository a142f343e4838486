/*
 * Runs one play session of a song: OnOpen sets up device, input, popup and network flags, binds
 * the view's numbered events to state handlers, then loads the view. Each clear path goes through
 * WriteResultData, which fills the GameControl results, ranks card scores, derives money and
 * stars, saves the record and then opens the Result scene. Leave, lobby and retry fade out through
 * FireLeave before NextScene, which unloads the view and either opens the next scene or quits when
 * not logged in. The static IsDoneGiveUpChallenge flag, set in OnOpen, decides whether leaving or
 * failing gives up a challenge mission. OnClose restores what OnOpen and LockAutoRotate changed.
 */
using System;
using UnityEngine;
using com.quaretra.superstar;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.contents.model;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.util;
using System.Collections.Generic;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.scene
{
    public class IngameScene : com.quaretra.superstar.app.control.based.Scene
    {
        /// <summary>
        /// Members are passed to SetState as their int value, so reordering them changes the
        /// numbers the base Scene receives.
        /// </summary>
        public enum STATE
        {
            Ingame,
            StageClear,
            ForceClear,
            ChallengeClear,
            Leave,
            Lobby,
            Retry,
            GameOver,
            DeprecatedInterface_TutorialClear
        }
        /// <summary>
        /// Scene that tutorial clear (event 6) moves to; being static, a value set elsewhere holds
        /// for every instance.
        /// </summary>
        public static SceneControl.SCENE_TYPE DeprecatedInterface_AutoSyncPrevScene = SceneControl.SCENE_TYPE.Lobby;

        private IngameView MainView = null;

        public static SceneControl.SCENE_TYPE NoneNetworkNextScene;
        /// <summary>
        /// False only while a challenge mission is running and not yet settled. Being static, it
        /// carries over between scene instances, and OnOpen sets it afresh each time.
        /// </summary>
        public static bool IsDoneGiveUpChallenge;

        /// <summary>
        /// Guard for LockAutoRotate, so a second lock cannot overwrite the saved orientation flags
        /// below with the all-false values.
        /// </summary>
        private bool isLockAutorotate;
        private bool oldAutorotateToLandscapeLeft;
        private bool oldAutorotateToLandscapeRight;
        private bool oldAutorotateToPortrait;
        private bool oldAutorotateToPortraitUpsideDown;

        /// <summary>
        /// Saved in OnOpen and written back in OnClose, so the scene's overrides of these global
        /// settings do not outlive it.
        /// </summary>
        private bool oldDefaultInvisibleScene;
        private bool oldUpdateClientDispose;

        protected override void OnOpen()
        {
            // Direct cast, so a main view component of any other type throws InvalidCastException
            // here.
            this.MainView = (IngameView)this.MainViewComponent;

            Startup GameObject = Startup.Instance;
            // The component is hidden during play and shown again on leave, game over, result
            // writing and close.
            if (GameObject != null && GameObject.tapjoyComponent != null)
            {
                GameObject.tapjoyComponent.SetActive(false);
            }

            // The loading data is cleared later in NextScene's open callback, so it must be read
            // here first.
            MainView.SetLoadingDatas(IngameLoadingScene.Datas);

            {
                // Difficulty values outside these three cases leave the view's difficulty as it
                // was.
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
            }

            SleepTimeoutWrapper.SetNeverSleep();
            VideoTexCS.Close();
            WWWFile.StopTasks();
            BgmPlayer.StopAll();
            ScreenReducer.ResetResolution(Setting.Quality);
            Input.multiTouchEnabled = true;
            if (Startup.Instance)
            {
                Startup.Instance.MainUICamera.allowMultiTouch = true;
            }
            // Touch and other input processing by UICamera stays off for play; NextScene turns
            // both back on only on the logged-in path.
            UICamera.EnableProcessTouch = false;
            UICamera.EnableProcessOthers = false;
            // Saves the current orientation flags before clearing them; OnClose and game over
            // restore them.
            LockAutoRotate(true);

            oldDefaultInvisibleScene = Popup.DefaultInsivibleScene;
            oldUpdateClientDispose = Client.NetworkHandler.updateDisposeEnabled;
            Popup.DefaultInsivibleScene = false;
            Client.NetworkHandler.updateDisposeEnabled = false;

            // Captured by the event delegates below, so they see the song chosen when the scene
            // opened.
            MusicControl.Data md = GameControl.SelectedMusic;

            if (LoginControl.IsLogined == true)
            {
                Popup.Active = false;
            }
            // The challenge counts as open only when missions are enabled, the user is logged in,
            // and the song is a challenge mission but not an unlock mission for this difficulty;
            // any other case marks it as already done.
            if (IngameView.EnableMission == true && LoginControl.IsLogined == true)
            {
                Popup.Active = false;
                if (GameControl.UnlockMission.IsMision(md, GameControl.SelectedDifficult) == false
                    && GameControl.ChallengeMission.IsMision(md, GameControl.SelectedDifficult) == true)
                {
                    IsDoneGiveUpChallenge = false;
                }
                else
                {
                    IsDoneGiveUpChallenge = true;
                }
            }
            else
            {
                IsDoneGiveUpChallenge = true;
            }

            MainView.BtnGameOverLobby.Text = LocaleControl.GetString(124503001);
            MainView.BtnGameOverSelectMusic.Text = LocaleControl.GetString(124503002);

            MainView.BtnLeaveText.text = LocaleControl.GetString(10800002);
            MainView.BtnResumeText.text = LocaleControl.GetString(10800003);

            // Ids 0 to 7 bind the view's events to clear, leave, game over, lobby, retry,
            // tutorial-next, tutorial-clear and force clear. Changing an id changes which handler runs.
            MainView.AddEvent(0, delegate
            {
                SetStateStageClear();
            });

            // Leave: gives up an open challenge before SetStateLeave, which also calls SendOver.
            MainView.AddEvent(1, delegate
            {
                if (Startup.Instance && Startup.Instance.tapjoyComponent)
                {
                    Startup.Instance.tapjoyComponent.SetActive(true);
                }

                if (IsDoneGiveUpChallenge == false)
                {
                    GameControl.ChallengeMission.GiveUp(null);
                }
                SetStateLeave();
            });

            // Game over: unlocks rotation and enables popups first, so the game over popup can
            // show and the device may rotate while it is up.
            MainView.AddEvent(2, delegate
            {
                LockAutoRotate(false);

                Popup.Active = true;

                if (IsDoneGiveUpChallenge == false)
                {
                    GameControl.ChallengeMission.GiveUp(null);
                }

                MainView.ShowGameOverPopup();
                // Records the failure for the current song and difficulty even when a challenge
                // was just given up.
                GameControl.StageFailed(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);

                if (Startup.Instance && Startup.Instance.tapjoyComponent)
                {
                    Startup.Instance.tapjoyComponent.SetActive(true);
                }

                // Fail tracking is sent only for unlock-mission songs; the three cases differ only
                // in the difficulty label.
                if (GameControl.UnlockMission.IsMision(md, GameControl.SelectedDifficult) == true)
                {
                    switch (GameControl.SelectedDifficult)
                    {
                        case Difficult.EASY:
                            SYSALIXTapjoyControl.TrackEvent("Play", "Fail", md.Group.Name, md.MusicName, "Difficult Easy", 1, null, 0, null, 0);
                            break;
                        case Difficult.NORMAL:
                            SYSALIXTapjoyControl.TrackEvent("Play", "Fail", md.Group.Name, md.MusicName, "Difficult Normal", 1, null, 0, null, 0);
                            break;
                        case Difficult.HARD:
                            SYSALIXTapjoyControl.TrackEvent("Play", "Fail", md.Group.Name, md.MusicName, "Difficult Hard", 1, null, 0, null, 0);
                            break;
                    }
                }

                // Both buttons are shown after a fail, so the player can still force a clear or
                // return to the lobby.
                MainView.ShowForceClearButton();
                MainView.ShowLobbyButton();

                // SendOver guards itself with isAlreadySendOver, so a later leave does not repeat
                // it.
                if (IngameView.EnableNetwork == true && LoginControl.IsLogined == true)
                {
                    SendOver();
                }
            });

            MainView.AddEvent(3, delegate
            {
                SetStateLobby();
            });

            MainView.AddEvent(4, delegate
            {
                SetStateRetry();
            });

            MainView.AddEvent(5, delegate
            {
	            IngameView.IsTutorialNext = true;
            });

            MainView.AddEvent(6, delegate
            {
                SetState((int)STATE.DeprecatedInterface_TutorialClear);
                NextScene(DeprecatedInterface_AutoSyncPrevScene);
            });

            MainView.AddEvent(7, delegate
            {
                SetStateForceClear();
            });


            // Called only after all events are bound, so handlers exist before the view starts
            // loading.
            SetStateIngame();
        }

        protected override void OnClose()
        {
            // Base close runs first, then this scene's global changes are undone.
            base.OnClose();

            Startup startup = Startup.Instance;
            if (startup)
            {
                if (startup.tapjoyComponent != null)
                {
                    startup.tapjoyComponent.SetActive(true);
                }

                // Multi-touch is switched off only when a Startup instance exists; the UI camera
                // flag also needs MainUICamera.
                Input.multiTouchEnabled = false;
                if (startup.MainUICamera)
                {
                    startup.MainUICamera.allowMultiTouch = false;
                }
            }

            LockAutoRotate(false);

            // Restores the values saved in OnOpen, which NextScene does not touch.
            Popup.DefaultInsivibleScene = oldDefaultInvisibleScene;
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
        /// Builds the shared results object from the view's counters, then runs callback last, so
        /// the next scene sees complete results. The three flags are stored as given;
        /// isChallengeClear becomes IsChallengeMode.
        /// </summary>
        private void WriteResultData(bool isCleared, bool isForceClear, bool isChallengeClear, System.Action callback)
        {
            IngameView iv = MainView;
            MusicControl.Data md = GameControl.SelectedMusic;
            GroupControl.Data gd = md.Group;
            InventoryControl.GroupItem gi = InventoryControl.FindToGroupItem(md.GroupCode);
            Record record = GameControl.GetRecord(md.Code);

            {
                GameControl.Results results = GameControl.OpenResults();
                results.IsStageClear = isCleared;
                results.IsForceClear = isForceClear;
                results.IsChallengeMode = isChallengeClear;

                // JudgementCount indexes 0 to 3 hold miss, good, perfect and super perfect, in
                // that order.
                results.MissCount = iv.JudgementCount[0];      // Miss
                results.GoodCount = iv.JudgementCount[1];      // Good
                results.PerfectCount = iv.JudgementCount[2];      // Perfect
                results.SPerfectCount = iv.JudgementCount[3];      // Super Perfect
                results.NoteCount = iv.PlayNoteCount;         // 노트 전체
                // Notes that got no judgement. With 500 notes and 10, 40, 200 and 240 judged,
                // NoneCount is 500 - 490 = 10.
                results.NoneCount = iv.PlayNoteCount - (results.MissCount + results.GoodCount + results.PerfectCount + results.SPerfectCount); // 노트 전체 - (Miss + Good + Perfect + Super Perfect)
                results.MaxCombo = (int)iv.ComboCountMax;  // 최대 콤보
                results.LongExceptCount = iv.LongExceptCount; // 롱 노트 Skipped
                results.GemNormal = iv.GemNormalTouch;
                results.GemSpecial = iv.GemSpecialTouch;
                results.GemEvent1 = iv.GemEve1Touch;
                results.GemEvent2 = iv.GemEve2Touch;

                int totalScore, ingameScore, maxCombo;

                iv.Score.CalcIngameScore(out totalScore, out ingameScore, out maxCombo);

                // Copies the member scores into a new list before pairing them with artists and
                // cards.
                List<double> membersScores = new List<double>(iv.Score.MemberScores.Count);

                for (int i = 0; i < iv.Score.MemberScores.Count; i++)
                {
                    membersScores.Add(iv.Score.MemberScores[i]);
                }

                // Gem bonus is GemGradeBonus times the saved record's gemStat, and zero when the
                // song has no record yet.
                int gemBonusScore = 0;
                if (record != null)
                {
                    gemBonusScore = IngameView.GemGradeBonus * record.gemStat;
                }

                results.IngameScore = ingameScore;
                results.TotalScore = totalScore + gemBonusScore;

                // Pairs member i with ArtistList[i] and CardItemList[i], so both lists must be at
                // least as long as MemberScores. A member without a card is kept in the first two
                // lists but left out of the third.
                for (int i = 0; i < membersScores.Count; i++)
                {
                    ArtistControl.Data ad = gd.ArtistList[i];
                    InventoryControl.CardItem ci = gi.CardItemList[i];
                    results.CardScoresWithOrderIndex.Add(new CardScore((int)membersScores[i], ad, ci));
                    results.CardScoresWithScore.Add(new CardScore((int)membersScores[i], ad, ci));

                    if (ci != null)
                    {
                        results.CardScoresWithExistsCard.Add(new CardScore((int)membersScores[i], ad, ci));
                    }
                }

                // Ordering by artist Index, then by artist name on equal Index.
                results.CardScoresWithOrderIndex.Sort((CardScore l, CardScore r) =>
                {
                    if (l.ArtistData.Index < r.ArtistData.Index)
                    {
                        return -1;
                    }
                    if (l.ArtistData.Index > r.ArtistData.Index)
                    {
                        return 1;
                    }

                    return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
                });

                // Highest score first; on equal score a member holding a card comes before one
                // without, then higher grade, then higher level, then artist name.
                results.CardScoresWithScore.Sort((CardScore l, CardScore r) =>
                {
                    if (l.Score > r.Score)
                    {
                        return -1;
                    }
                    if (l.Score < r.Score)
                    {
                        return 1;
                    }
                    if (l.CardItem != null && r.CardItem == null)
                    {
                        return -1;
                    }
                    if (l.CardItem == null && r.CardItem != null)
                    {
                        return 1;
                    }
                    if (l.CardItem != null && r.CardItem != null)
                    {
                        if ((int)l.CardItem.Grade > (int)r.CardItem.Grade)
                        {
                            return -1;
                        }
                        if ((int)l.CardItem.Grade < (int)r.CardItem.Grade)
                        {
                            return 1;
                        }
                        if (l.CardItem.Level > r.CardItem.Level)
                        {
                            return -1;
                        }
                        if (l.CardItem.Level < r.CardItem.Level)
                        {
                            return 1;
                        }
                    }

                    return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
                });

                // Holds only entries with a card, so CardItem is read here without a null check.
                results.CardScoresWithExistsCard.Sort((CardScore l, CardScore r) =>
                {
                    if (l.Score > r.Score)
                    {
                        return -1;
                    }
                    if (l.Score < r.Score)
                    {
                        return 1;
                    }
                    if ((int)l.CardItem.Grade > (int)r.CardItem.Grade)
                    {
                        return -1;
                    }
                    if ((int)l.CardItem.Grade < (int)r.CardItem.Grade)
                    {
                        return 1;
                    }
                    if (l.CardItem.Level > r.CardItem.Level)
                    {
                        return -1;
                    }
                    if (l.CardItem.Level < r.CardItem.Level)
                    {
                        return 1;
                    }

                    return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
                });

                // The top entry is the card with the highest score, and null when no member has a
                // card.
                InventoryControl.CardItem ci1 = 0 < results.CardScoresWithExistsCard.Count ? results.CardScoresWithExistsCard[0].CardItem : null;
                results.LeaderCard = GameControl.CalcLeaderCard(results.TotalScore, ci1);
                // The user's leader card is cleared when CalcLeaderCard returns null, so a stale
                // one is not kept.
                if (UserControl.IsOpened == true)
                {
                    if (results.LeaderCard != null)
                        UserControl.Me.leaderCard = GameControl.ToLeaderCard(results.LeaderCard.Raw);
                    else
                        UserControl.Me.leaderCard = null;
                }

                // Picks the judgement that dominates. With super perfect 100, perfect 120 and good
                // 50, perfect beats super perfect and good does not beat perfect, so the perfect
                // score is used. With perfect equal to super perfect, good is compared against
                // super perfect instead.
                float judgementScore = IngameView.JudgementScoreSuperPerfect;
                if (results.PerfectCount > results.SPerfectCount)
                {
                    if (results.GoodCount > results.PerfectCount)
                    {
                        judgementScore = IngameView.JudgementScoreGood;
                    }
                    else
                    {
                        judgementScore = IngameView.JudgementScorePerfect;
                    }
                }
                else
                {
                    if (results.GoodCount > results.SPerfectCount)
                    {
                        judgementScore = IngameView.JudgementScoreGood;
                    }
                }

                // Bonus for the selected difficulty; any difficulty other than hard or normal uses
                // the easy bonus.
                int resultGameHPBonus = GameControl.SelectedDifficult == Difficult.HARD
                    ? GameControl.RPBonusHard
                    : GameControl.SelectedDifficult == Difficult.NORMAL
                        ? GameControl.RPBonusNormal
                        : GameControl.RPBonusEasy;



                // Score scaled by RPBonusRevision, plus a flat bonus, plus the difficulty bonus
                // weighted by the judgement score.
                float gameMoneyNomal = (float)results.TotalScore / (float)GameControl.RPBonusRevision
                    + GameControl.RPBonus
                    + resultGameHPBonus * judgementScore;
                float gameMoneyLevelBonus = gameMoneyNomal;

                // The level bonus equals the base amount here. If the base is 10.4, the level
                // bonus rounds up to 11, the total rounds 20.8 to 21, and GameMoney gets 21 - 11 =
                // 10, so the two parts always add up to the rounded total.
                int gameMoneyLevelBonusRound = Mathf.CeilToInt(gameMoneyLevelBonus);
                int gameMoney = Mathf.RoundToInt(gameMoneyNomal + gameMoneyLevelBonus);
                int moneyLevelBonus_Round = gameMoney - gameMoneyLevelBonusRound;
                results.GameMoney = moneyLevelBonus_Round;

                results.GameMoneyLevelBonus = gameMoneyLevelBonusRound;


                // Marks the challenge as settled, so a later leave or game over does not call
                // GiveUp for it.
                if (IsDoneGiveUpChallenge == false)
                {
                    IsDoneGiveUpChallenge = true;
                }

                ScoreGrade? easy = null;
                ScoreGrade? normal = null;
                ScoreGrade? hard = null;

                // Miss rate as a percent of all notes; zero misses give 0 without dividing, even
                // when NoteCount is 0. Five misses of 200 notes give 2.5.
                float missCountRate = results.MissCount == 0
                    ? 0
                    : (float)results.MissCount / (float)results.NoteCount * 100f
                    ;

                // A force clear always gets one star. Otherwise the highest tier whose max miss
                // percent is at least the rate wins, and StarCount is left unset here when the
                // rate exceeds all three.
                if (results.IsForceClear == true)
                {
                    results.StarCount = 1;
                }
                else
                {
                    if (md.ThreeStarMaxMiss >= missCountRate)
                    {
                        results.StarCount = 3;
                    }
                    else if (md.TwoStarMaxMiss >= missCountRate)
                    {
                        results.StarCount = 2;
                    }
                    else if (md.OneStarMaxMiss >= missCountRate)
                    {
                        results.StarCount = 1;
                    }
                }

                // .Value throws when ToScoreGrade returns null, so it must return a grade for
                // every star count and difficulty reached here.
                ScoreGrade _scoreGrade = GameControl.ToScoreGrade(results.StarCount, GameControl.SelectedDifficult).Value;

                // Only the played difficulty gets a grade; the other two stay null when the record
                // is set.
                if (GameControl.SelectedDifficult == Difficult.EASY)
                {
                    easy = _scoreGrade;
                }
                else if (GameControl.SelectedDifficult == Difficult.NORMAL)
                {
                    normal = _scoreGrade;
                }
                else if (GameControl.SelectedDifficult == Difficult.HARD)
                {
                    hard = _scoreGrade;
                }

                // Stays 0 when TimeControl is not opened.
                long timeMsNull = 0;

                bool isTimeControlOpened_sr = TimeControl.IsOpened;

                if (isTimeControlOpened_sr == true)
                {
                    timeMsNull = TimeControl.RealTimeMs;
                }

                // Versus plays store no record, and IsNewRecord keeps whatever OpenResults set.
                if (GameControl.PlayMode != GameControl.PLAYMODE_TYPE.Versus)
                {
                    results.IsNewRecord = GameControl.SetRecord_ForClient(md.Code, results.TotalScore, timeMsNull, easy, normal, hard);
                }

                if (Startup.Instance && Startup.Instance.tapjoyComponent)
                {
                    Startup.Instance.tapjoyComponent.SetActive(true);
                }

                // Success and star tracking is sent for unlock-mission songs; other songs send
                // challenge tracking only when the flag is false and the total score meets the
                // target.
                if (GameControl.UnlockMission.IsMision(md, GameControl.SelectedDifficult) == true)
                {
                    switch (GameControl.SelectedDifficult)
                    {
                        case Difficult.EASY:
                            SYSALIXTapjoyControl.TrackEvent("Play", "Success", md.Group.Name, md.MusicName, "Difficult Easy", 1, null, 0, null, 0);
                            SYSALIXTapjoyControl.TrackEvent("PlayResultStar", "Easy", md.Group.Name, md.MusicName, "Star Point", GameControl.GetMusicStarCount_Easy(md.Code), null, 0, null, 0);
                            break;
                        case Difficult.NORMAL:
                            SYSALIXTapjoyControl.TrackEvent("Play", "Success", md.Group.Name, md.MusicName, "Difficult Normal", 1, null, 0, null, 0);
                            SYSALIXTapjoyControl.TrackEvent("PlayResultStar", "Normal", md.Group.Name, md.MusicName, "Star Point", GameControl.GetMusicStarCount_Normal(md.Code), null, 0, null, 0);
                            break;
                        case Difficult.HARD:
                            SYSALIXTapjoyControl.TrackEvent("Play", "Success", md.Group.Name, md.MusicName, "Difficult Hard", 1, null, 0, null, 0);
                            SYSALIXTapjoyControl.TrackEvent("PlayResultStar", "Hard", md.Group.Name, md.MusicName, "Star Point", GameControl.GetMusicStarCount_Hard(md.Code), null, 0, null, 0);
                            break;
                    }
                }
                else
                {
                    if (IsDoneGiveUpChallenge == false && GameControl.ChallengeMission.TargetScore <= results.TotalScore)
                    {
                        switch (GameControl.SelectedDifficult)
                        {
                            case Difficult.EASY:
                                SYSALIXTapjoyControl.TrackEvent("Play", "Success Challenge", md.Group.Name, md.MusicName, "Difficult Easy", 1, null, 0, null, 0);
                                break;
                            case Difficult.NORMAL:
                                SYSALIXTapjoyControl.TrackEvent("Play", "Success Challenge", md.Group.Name, md.MusicName, "Difficult Normal", 1, null, 0, null, 0);
                                break;
                            case Difficult.HARD:
                                SYSALIXTapjoyControl.TrackEvent("Play", "Success Challenge", md.Group.Name, md.MusicName, "Difficult Hard", 1, null, 0, null, 0);
                                break;
                        }
                    }
                }

                if (callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// Works as a toggle with memory: locking saves the four orientation flags and clears them,
        /// and unlocking writes the saved values back. A repeated call with the same value does
        /// nothing.
        /// </summary>
        void LockAutoRotate(bool on)
        {
            if (on == isLockAutorotate)
                return;

            this.isLockAutorotate = on;

            if (on == true)
            {
                oldAutorotateToLandscapeLeft = Screen.autorotateToLandscapeLeft;
                oldAutorotateToLandscapeRight = Screen.autorotateToLandscapeRight;
                oldAutorotateToPortrait = Screen.autorotateToPortrait;
                oldAutorotateToPortraitUpsideDown = Screen.autorotateToPortraitUpsideDown;

                Screen.autorotateToLandscapeLeft = false;
                Screen.autorotateToLandscapeRight = false;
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
            SetState((int)STATE.Ingame);
            MainView.Load();
        }

        /// <summary>
        /// Writes results as a normal clear, then opens the Result scene from the callback.
        /// </summary>
        private void SetStateStageClear()
        {
            SetState((int)STATE.StageClear);

	            // Read before WriteResultData, because that call sets IsDoneGiveUpChallenge to
	            // true.
	            bool IsChallenge = false;
	            if ( IsDoneGiveUpChallenge == false ) IsChallenge = true;
	            WriteResultData(true, false, IsChallenge, delegate ()
	            {
	                NextScene(SceneControl.SCENE_TYPE.Result);
	            });
        }

        /// <summary>
        /// Force clear writes results with IsForceClear set, which fixes the star count at one.
        /// </summary>
        private void SetStateForceClear()
        {
            SetState((int)STATE.ForceClear);

            WriteResultData(true, true, false, delegate ()
            {
                NextScene(SceneControl.SCENE_TYPE.Result);
            });
        }

        private void SetStateChallengeClear()
        {
            SetState((int)STATE.ChallengeClear);

            WriteResultData(true, false, true, delegate ()
            {
                NextScene(SceneControl.SCENE_TYPE.Result);
            });
        }

        private void SetStateGameOver()
        {
            SetState((int)STATE.GameOver);
        }

        /// <summary>
        /// Sends the over report if networked and logged in, fades out over 0.6 seconds, then waits
        /// one more second before the lobby.
        /// </summary>
        private void SetStateLeave()
        {
            SetState((int)STATE.Leave);

            {
                if (IngameView.EnableNetwork == true && LoginControl.IsLogined == true)
                {
                     SendOver();
                }
            }

            FireLeave(delegate ()
            {
                Wait.Active(1f, true, delegate (Wait.Data data)
                {
                    NextScene(SceneControl.SCENE_TYPE.Lobby);
                });
            },0.6f);
        }

        private void SetStateLobby()
        {
            SetState((int)STATE.Lobby);

            FireLeave(delegate ()
            {
                NextScene(SceneControl.SCENE_TYPE.Lobby);
            });
        }

        private void SetStateRetry()
        {
            SetState((int)STATE.Retry);

            FireLeave(delegate ()
            {
                NextScene(SceneControl.SCENE_TYPE.SelectMusic);
            });
        }

        /// <summary>
        /// Starts a fade to black, then polls a Wait task every tick until the fade's completion
        /// callback sets isFadeOut. Only then does it stop the wait and run callback. A fadeOutTime
        /// of zero or less skips the fade, and the first poll runs callback.
        /// </summary>
        private void FireLeave(System.Action callback, float fadeOutTime = 0.4f)
        {
            bool isFadeOut = false;
            if (0f < fadeOutTime)
            {
                Fade.Out(Color.black, fadeOutTime, delegate ()
                {
                    isFadeOut = true;
                });
            }
            else
            {
                isFadeOut = true;
            }

            // The 999999-second duration keeps the wait alive until the fade ends and Wait.Stop
            // ends it.
            Wait.ActiveWithProgress(999999f, false, delegate (Wait.Data data)
            {
                if (isFadeOut == true)
                {
                    Wait.Stop(data);
                    if (callback != null)
                    {
                        callback();
                    }
                }

            });
        }

        /// <summary>
        /// Makes SendOver run once per scene instance, since both leave and game over call it.
        /// </summary>
        bool isAlreadySendOver = false;
        private void SendOver()
        {
            if (isAlreadySendOver == true)
                return;

            isAlreadySendOver = true;

            // Past the guard the body only reads SelectedMusic and returns on null; its code has
            // no other effect.
            if (IngameView.EnableNetwork == true && IngameView.EnableAnalytics == true)
            {
                MusicControl.Data md = GameControl.SelectedMusic;
                if (md == null)
                {
                    return;
                }
            }
        }
        

        #region NextScene
        /// <summary>
        /// Disables multi-touch and unloads the view before anything else. Logged in, it restores
        /// popups and UI input, opens the video texture and the movie for the target scene, then
        /// opens the scene. Not logged in, it calls SystemControl.Quit.
        /// </summary>
        private void NextScene(SceneControl.SCENE_TYPE scene)
        {
            Input.multiTouchEnabled = false;
            Startup.Instance.MainUICamera.allowMultiTouch = false;
            MainView.Unload();

            if (LoginControl.IsLogined == true)
            {
                Popup.Active = true;
                UICamera.EnableProcessTouch = true;
                UICamera.EnableProcessOthers = true;
                VideoTexCS.Open(2);
                VideoTexCS.Update(1.0f / 30.0f);
                {
					OutGameMovie SceneMovie = OutGameMovie.Instance;
					if(null != SceneMovie) SceneMovie.Open((int)ViewControl.GetMovieType(scene), true);
                }

                // The selected hidden game is kept only when going to Result.
                if (scene != SceneControl.SCENE_TYPE.Result)
                {
                    GameControl.SelectedHiddenGame = null;
                }

                // The open callback clears the loading data OnOpen read and resets the resolution
                // with -1 after the new scene opens.
                SetStateOpenScene(
                    scene,
                    null,
                    delegate ()
                    {
                        IngameLoadingScene.Datas.Clear();
                        ScreenReducer.ResetResolution(-1);
                    }
                    );
            }
            else
            {
                SystemControl.Quit();
            }
        }
        #endregion
    }
}
