/*
 * The result screen shown after a song ends. Setup fills the music panel, one score bar per card,
 * the judgement counts and the mission line, then binds the five buttons. A chain of SetState
 * methods follows: wait for the view, report the play to the server, judge the challenge, look up
 * the world ranker, run the star, score and stage animations, then show the new-record,
 * leader-card and reward popups. Each step calls the next one directly, from a server callback, a
 * popup close callback or a per-frame state task that polls an animation. After the Complete step
 * unlocks the buttons, a press starts a second chain through SetStateLeave: league ranks,
 * overtaking and headphone popups, a hidden-game check, then the next scene opens. Fields such as
 * the challenge flags, whelmCount, WorldRanker and PrevRanking carry results from one step to
 * later ones.
 */
namespace com.quaretra.project.app.scene
{
    using com.quaretra.project.app.control;
    using com.quaretra.project.app.control.contents;
    using com.quaretra.project.app.control.contents.model;
    using com.quaretra.project.app.control.based;
    using com.quaretra.project.app.util;
    using com.quaretra.project.app.view;
    using com.quaretra.project.app.view.popup;
    using com.quaretra.project.app.view.scene;
    using com.quaretra.project.app.view.sub;
    using com.quaretra.project.client.Client;
    using com.quaretra.project.client.model.type;
    using Ext.String;
    using Ext.Unity3D;
    using Ext.Unity3D.Cdn.WWWFile;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class ResultScene : Scene
    {
        /// <summary>
        /// Count-up state for one card's score bar. Entries share their index with
        /// GameControl.ResultsInstance.CardScoresWithScore. SetStateScoreAnim sets AnimTime,
        /// IngameScoreAnim writes Progress every frame, and the CardScoreView callback built in
        /// InitContents reads Progress to scale the shown score. IsPlaying starts true, so the "all
        /// finished" check cannot pass before each bar has reached progress 1 at least once.
        /// </summary>
        private class ScoreAnim
        {
            public float AnimTime;
            public float Progress;
            public bool IsPlaying;
            public ScoreAnim()
            {
                this.AnimTime = 0f;
                this.Progress = 0f;
                this.IsPlaying = true;
            }
        }

        /// <summary>
        /// These values are cast to int for the base SetState and cast back in SetStateLeave's
        /// re-entry check. Members before Leave belong to the presentation chain that runs on open.
        /// Leave and the members after it belong to the exit chain that a button press starts.
        /// </summary>
        public enum STATE : int
        {
            Wait,                   //웨이트
            WaitDone,               //로딩 끝
            CompleteStage,          //스테이지 정보 갱신
            CheckChallenge,         //챌린지 체크
            MusicGetRank,           //갱신된 음악정보 받아오기
            StarAnim,               //별 연출
            ScoreAnim,              //점수 연출
            StageAnim,              //스테이지 체크
            NewRecord,              //신기록
            RankingLeaderCard,      //리더카드
            ResultReward,           //보상
            Complete,               //완료
            Leave,                  //나가기
            LeagueWeeklyRank,       //리그
            LeagueRankingReversal,  //리그
            LeagueRankingReward,    //리그
            CheckHidden,            //히든 체크
            NextScene,              //신으로 이동
        }

        #region private
        /// <summary>
        /// The scene's view component cast to ResultView. Every step reads or drives it, so the
        /// scene's view must be a ResultView; with any other type the cast gives null and OnOpen
        /// fails at its first BindEvent.
        /// </summary>
        private ResultView sceneView;
        /// <summary>
        /// One entry per card score, created in InitContents. It is indexed in step with the card
        /// score list both by the view's data callback and by SetStateScoreAnim.
        /// </summary>
        private List<ScoreAnim> ScoreAnims;
        /// <summary>
        /// MyRanking as it stood before LeagueControl.GetRank refreshed it. The reversal step
        /// compares its Rank with the new one to find out whether the player moved up.
        /// </summary>
        private LeagueControl.WeeklyRanking PrevRanking;
        /// <summary>
        /// The current song's world ranker, taken from the cached MusicRankingControl map. The
        /// new-record popup compares it with this play's total score to pick the title and the
        /// world-record flag.
        /// </summary>
        private MusicRankingControl.MusicRanking WorldRanker;
        /// <summary>
        /// The count returned by the stage or league completion call. A value above zero makes
        /// SetStateLeagueRankingReward show the headphone popup and grant up to this many
        /// headphones.
        /// </summary>
        private int whelmCount = 0;

        //마션
        private bool isUnlockMission;
        /// <summary>
        /// True when this play counts as a challenge mission; decided once in OnOpen.
        /// </summary>
        private bool isChallengeMission;
        /// <summary>
        /// Set in SetStateCheckChallenge. It picks the stage stamp, the cheer or failure sound, and
        /// the retry popup.
        /// </summary>
        private bool isChallengeMissionCleared;
        /// <summary>
        /// Target score copied from ChallengeMission in OnOpen. It is shown in the score panel's
        /// mission line and compared with the total score in SetStateCheckChallenge.
        /// </summary>
        private int challengeTargetScore;
        #endregion

        protected override void OnOpen()
        {
            Capabilities.Add("topView", null);

            BgmPlayer.PlaySingle(AssetControl.BGM_RESULT, true, 0.7f, true, true);

            TrackingControl.FirstTimeExperience("Result");

            // Everything after this line goes through sceneView, so the cast result is stored
            // before any event is bound.
            sceneView = this.SceneViewComponent as ResultView;
            // Each handler ignores the event argument. OnClose removes all five bindings by event
            // key.
            sceneView.BindEvent<ResultView.EVENT>(ResultView.EVENT.Card, (evt, arg) => OnCard());
            sceneView.BindEvent<ResultView.EVENT>(ResultView.EVENT.Note, (evt, arg) => OnNote());

            sceneView.BindEvent<ResultView.EVENT>(ResultView.EVENT.Retry, (evt, arg) => OnRetry());
            sceneView.BindEvent<ResultView.EVENT>(ResultView.EVENT.Lobby, (evt, arg) => OnLobby());
            sceneView.BindEvent<ResultView.EVENT>(ResultView.EVENT.SelectMusic, (evt, arg) => OnSelectMusic());

            GameControl.Results gameResult = GameControl.ResultsInstance;
            // InitContents later reads cardScoreList[0] as the reference score, so a result needs
            // at least one card score.
            int memberCount = gameResult.CardScoresWithScore.Count;

            //우선 선별(미션 등등)
            this.isChallengeMission = false;
            MusicControl.Data musicData = GameControl.SelectedMusic;
            // The unlock-mission check runs first because its result decides whether the challenge
            // check runs at all.
            this.isUnlockMission = GameControl.UnlockMission.IsMision(musicData, GameControl.SelectedDifficult);
            // Unlock missions and superstar league play never count as a challenge mission, so
            // challengeTargetScore is left at 0 in those cases.
            if(this.isUnlockMission == false && GameControl.IsSuperstarLeague == false)
            {
                this.isChallengeMission = GameControl.ChallengeMission.IsMision(musicData.Code, GameControl.SelectedDifficult);
                this.challengeTargetScore = GameControl.ChallengeMission.TargetScore;
            }

            // InitScore reads challengeTargetScore, so it must run after the mission selection
            // above. The other Init calls only read GameControl data and the view.
            InitMusic();
            InitContents(memberCount);
            InitNote();
            InitScore();


            // Button captions come from localized strings looked up by id.
            sceneView.BtnRetry.Text = LocaleControl.GetString(100704003);
            sceneView.BtnLobby.Text = LocaleControl.GetString(100704002);
            sceneView.BtnSelectMusic.Text = LocaleControl.GetString(100704001);

            //처음에는 비활성화
            sceneView.BtnRetry.Interactable = false;
            // Both buttons stay non-interactable until one of the two callbacks in SetStateCompete
            // enables them. The lobby button is not touched here.
            sceneView.BtnSelectMusic.Interactable = false;

            //리그 경기나 히든 게임은 리트라이 막음
            if(GameControl.IsSuperstarLeague == true || GameControl.SelectedHiddenGame != null)
            {
                // League and hidden-game results hide the retry button and show the Empty object
                // in its place, so OnRetry cannot be reached in those modes.
                sceneView.Empty.SetActive(true);
                sceneView.BtnRetry.gameObject.SetActive(false);
            }
            else
            {
                sceneView.Empty.SetActive(false);
                sceneView.BtnRetry.gameObject.SetActive(true);
            }

            // The screen opens on the card tab. The touch lock shown here also makes OnBack return
            // early, and it is removed only at the end of SetStateCompete.
            sceneView.ShowCardList();
            sceneView.ShowTouchLock();

            //대기
            this.SetStateWait();
        }

        protected override void OnClose()
        {
            // The removed events match the five bound in OnOpen.
            SceneControl.IsUpdateGC = true;
            sceneView.RemoveEvent<ResultView.EVENT>(ResultView.EVENT.Card);
            sceneView.RemoveEvent<ResultView.EVENT>(ResultView.EVENT.Note);
            sceneView.RemoveEvent<ResultView.EVENT>(ResultView.EVENT.Lobby);
            sceneView.RemoveEvent<ResultView.EVENT>(ResultView.EVENT.SelectMusic);
            sceneView.RemoveEvent<ResultView.EVENT>(ResultView.EVENT.Retry);
        }

        /// <summary>
        /// The back key behaves like the song-select button. After the touch lock is gone, a
        /// repeated press is still stopped by the Leave guard in SetStateLeave.
        /// </summary>
        protected override void OnBack()
        {
            //두번터치 방지
            if (sceneView.IsTouchLockActive == true) { return; }
            this.OnSelectMusic();
        }

        /// <summary>
        /// The per-frame hook only re-applies the sleep policy. The policy switches back to the
        /// system setting in SetStateCompete, once the presentation is over.
        /// </summary>
        protected override void OnUpdate()
        {
            //절전모드 관련
            SleepTimeoutWrapper.UpdateSystemSetting();
        }

        /// <summary>
        /// Fills the music panel from the selected song, this play's star count and the difficulty,
        /// which the view receives as an int.
        /// </summary>
        private void InitMusic()
        {
            MusicControl.Data musicData = GameControl.SelectedMusic;
            GameControl.Results gameResult = GameControl.ResultsInstance;
            ResultMusicView.Params paramsData = new ResultMusicView.Params();
            paramsData.musicParam = ViewControl.GetAlbumItemViewData(musicData);
            paramsData.starCount = gameResult.StarCount;
            paramsData.difficult = (int)GameControl.SelectedDifficult;
            sceneView.MusicView.Refresh(paramsData);
        }

        /// <summary>
        /// Static card data (artwork, names, leader flag) is built once here. The dynamic score and
        /// rate come from the callback each time the card view refreshes, so the count-up only has
        /// to change ScoreAnims and call Refresh.
        /// </summary>
        private void InitContents(int memberCount)
        {
            //컨텐츠
            GameControl.Results gameResult = GameControl.ResultsInstance;
            List<CardScore> cardScoreList = gameResult.CardScoresWithScore;
            ScoreAnims = new List<ScoreAnim>(memberCount);
            List<ResultCardScoreItem.StaticParams> staticParamList = new List<ResultCardScoreItem.StaticParams>(memberCount);
            for (int i = 0; i < memberCount; i++)
            {
                this.ScoreAnims.Add(new ScoreAnim());

                // Index 0 is the leader, and its score is also the reference score used for bars
                // and timing.
                bool isLeader = (i == 0);

                staticParamList.Add(GetCardScoreItemStaticData(cardScoreList[i], isLeader));
            }
            // The first card's score is captured once for the callback below and becomes the
            // denominator of every card's rate.
            int bestScore = cardScoreList[0].Score;

            // The view calls this with an item index and passes that item's own Params as the
            // shared object, so each refresh overwrites it instead of allocating a new one.
            sceneView.CardScoreView.SetData(staticParamList, (view, index) =>
            {
                CardScore cardScore = cardScoreList[index];
                ScoreAnim scoreAnim = ScoreAnims[index];
                return this.GetCardScoreItemDynamicData(cardScore, bestScore, scoreAnim.Progress, view.GetParam());
            });

            // In league play every tinted image gets the league colour; otherwise the view's base
            // colour is kept.
            sceneView.SetColorCallback((image, baseColor, index) =>
            {
                //컬러
                if (GameControl.IsSuperstarLeague == true)
                {
                    image.color = ViewControl.SUPERSTAR_LEAGUE_COLOR;
                }
                else
                {
                    image.color = baseColor;
                }
            });
        }

        private void InitNote()
        {
            //노드
            GameControl.Results gameResult = GameControl.ResultsInstance;

            // The long-note exception count is taken off the good count, and a negative result is
            // clamped to zero with a warning. The value is only logged; the note list below still
            // uses the raw GoodCount.
            int good = gameResult.GoodCount - gameResult.LongExceptCount;
            if (good < 0)
            {
                Debug.LogWarning(String.Format("BAD GOOD COUNT:{0}", good));
                good = 0;
            }

            // NoteList is read through ResultControl rather than owned by this scene, so it is
            // cleared before this play's counts are written.
            ResultControl.ClearNoteList();
            Ext.Collection.AntiGC.FastArray<ResultControl.Note> noteList = ResultControl.NoteList;
            // The four judgement counts go into the first four entries in a fixed order: super
            // perfect, perfect, good, miss. The list must hold at least four entries after
            // clearing.
            noteList[0].Count = gameResult.SPerfectCount;
            noteList[1].Count = gameResult.PerfectCount;
            noteList[2].Count = gameResult.GoodCount;
            noteList[3].Count = gameResult.MissCount;

            // Sorts in descending order of count. Each entry keeps its own Index, so counts are
            // still written to the matching NoteCounts slot whatever the sorted order is.
            noteList.Sort((l, r) => { return l.Count < r.Count ? 1 : l.Count > r.Count ? -1 : 0; });

            // Because each entry refreshes the NoteCounts slot named by its own Index, the
            // descending sort only changes the order of the refresh calls.
            for (int i = 0; i < noteList.Count; i++)
            {
                ResultControl.Note note = noteList[i];
                sceneView.NoteCounts[note.Index].Refresh(note.Count);
            }
        }

        private void InitScore()
        {
            string totalScoreTitle = LocaleControl.GetString(100703002);
            // The total-score title is passed before any score is shown. SetTotalScoreActive and
            // SetTotalScore later drive the same panel.
            sceneView.ScoreView.Init(totalScoreTitle);

            MusicControl.Data musicData = GameControl.SelectedMusic;
            // The goals value is looked up from the selected song and difficulty. SetMission
            // receives it unchanged along with the title and description.
            int goalsValue = GameControl.GetGoalsValue(musicData, GameControl.SelectedDifficult);
            string title = String.Empty;
            string description = String.Empty;
            // -1 means no mission and -2 means an unlock mission. Any other value is shown as a
            // challenge with the stored target score.
            switch (goalsValue)
            {
                case -1:             //없음
                    {
                        title = String.Empty;
                        description = LocaleControl.GetString(100703004);
                    }
                    break;
                case -2:           //해금
                    {
                        title = LocaleControl.GetString(100703001);
                        description = LocaleControl.GetString(100703005);
                    }
                    break;
                default:                                //챌린지
                    {
                        title = LocaleControl.GetString(100703006);
                        description = challengeTargetScore.ToCommaSeparatedStringI(3);
                    }
                    break;
            }
            // The mission line is set once at open and does not change during the presentation.
            sceneView.ScoreView.SetMission(title, description, goalsValue);
        }
        #region state

        /// <summary>
        /// The first state. The loading indicator shown here is completed inside the task once the
        /// hierarchy is ready, and SetStateWaitDone completes it again.
        /// </summary>
        private void SetStateWait()
        {
            this.SetState((int)STATE.Wait);

            LoadingIndicator.Active();
            AddStateTask(()=>
            {
                // Polled every frame until the view hierarchy has finished building. The next
                // states use sceneView children, so they must not run before this.
                if(sceneView.IsDoneHierarchy == true)
                {
                    LoadingIndicator.Complete();
                    this.SetStateWaitDone();
                }
            });
        }

        //대기완료
        private void SetStateWaitDone()
        {
            // Closes the fade so the result screen becomes visible, then moves straight on to the
            // server report in the same call.
            this.SetState((int)STATE.WaitDone);

            LoadingIndicator.Complete();
            Fade.Close();

            this.SetStateCompleteStage();
        }

        //스테이지 정보업데이트
        private void SetStateCompleteStage()
        {
            // The loading indicator stays up until ResultPlayComplete runs, covering the
            // completion request.
            this.SetState((int)STATE.CompleteStage);

            GameControl.Results gameResult = GameControl.ResultsInstance;
            MusicControl.Data musicData = GameControl.SelectedMusic;

            LoadingIndicator.Active();

            if (GameControl.IsSuperstarLeague == true)
            {
                // Both completion paths share ResultPlayComplete. On any result other than Ok, the
                // scene hands off to the exception handler and the state chain stops here.
                GameControl.SuperstarLeagueComplete(ResultPlayComplete);
            }
            else
            {
                GameControl.StageComplete(ResultPlayComplete);
            }
        }

        /// <summary>
        /// Callback of both completion requests. It receives the reward list and the count that
        /// becomes whelmCount. On Ok it queues the rewards and sums the free rhythm points for
        /// tracking. For example, clearReward 100, burningTime 50 and no comeback bonus give a
        /// tracked rhythmPoint of 150.
        /// </summary>
        private void ResultPlayComplete(API_RESULT result, List<ProvideControl.Data> list, int count)
        {
            LoadingIndicator.Complete();

            switch (result)
            {
                case API_RESULT.Ok:
                    {
                        // Provides left from an earlier use are removed first, so the reward popup
                        // lists only this play's rewards under the three keys added next.
                        ProvideControl.Clear();
                        ProvideControl.AddRewards(list, "clearReward");
                        ProvideControl.AddRewards(list, "burningTime");
                        ProvideControl.AddRewards(list, "combackBonus");

                        // The count from the server is later used as the headphone grant and the
                        // number of players pushed down in the league reward popup.
                        this.whelmCount = count;

                        int rhythmPoint = 0;
                        // Each provide may be missing, so each is looked up by key and added only
                        // when found. A missing one adds nothing to the total.
                        ProvideControl.Provide clearProvide = ProvideControl.FindProvide("clearReward");
                        if (clearProvide != null)
                        {
                            rhythmPoint += clearProvide.FreeRhythmPoint;
                        }
                        ProvideControl.Provide burningProvide = ProvideControl.FindProvide("burningTime");
                        if(burningProvide != null)
                        {
                            rhythmPoint += burningProvide.FreeRhythmPoint;
                            // Burning-time and comeback bonuses add their rhythm points into the
                            // clearReward provide, so the reward popup opened with "clearReward"
                            // shows the combined total.
                            ProvideControl.AddBurningTimeBonusRhythmPoint(burningProvide.Data, "clearReward");
                        }
                        ProvideControl.Provide comebackBonus = ProvideControl.FindProvide("combackBonus");
                        if(comebackBonus != null)
                        {
                            rhythmPoint += comebackBonus.FreeRhythmPoint;
                            ProvideControl.AddComebackBonusRhythmPoint(comebackBonus.Data, "clearReward");
                        }

                        // Challenge plays log the rhythm point total and one headphone under a
                        // challenge source label. Other plays log only the rhythm point total
                        // under a normal source label.
                        if (isChallengeMission == true)
                        {
                            TrackingControl.TrackEvent("01_economy"
                                                       , "01_earnRhythmPoint"
                                                       , "normal"
                                                       , null
                                                       , "quantity"
                                                       , (long)rhythmPoint
                                                       , "FREE_playChallenge"
                                                       , (long)rhythmPoint
                                                       );
                            TrackingControl.TrackEvent("01_economy"
                                                       , "01_earnRhythmPoint"
                                                       , "normal"
                                                       , null
                                                       , "FREE_quantity"
                                                       , (long)rhythmPoint
                                                       );

                            TrackingControl.TrackEvent("01_economy"
                                                       , "07_earnHeadphone"
                                                       , "normal"
                                                       , null
                                                       , "quantity"
                                                       , (long)1L
                                                       , "FREE_playChallenge"
                                                       , (long)1L
                                                       );
                            TrackingControl.TrackEvent("01_economy"
                                                       , "07_earnHeadphone"
                                                       , "normal"
                                                       , null
                                                       , "FREE_quantity"
                                                       , (long)1L
                                                       );
                        }
                        else
                        {
                            TrackingControl.TrackEvent("01_economy"
                                                   , "01_earnRhythmPoint"
                                                   , "normal"
                                                   , null
                                                   , "quantity"
                                                   , (long)rhythmPoint
                                                   , "FREE_playNormal"
                                                   , (long)rhythmPoint
                                                   );
                            TrackingControl.TrackEvent("01_economy"
                                                          , "01_earnRhythmPoint"
                                                          , "normal"
                                                          , null
                                                          , "FREE_quantity"
                                                          , (long)rhythmPoint
                                                          );
                        }
                        // The presentation chain continues only on Ok.
                        SetStateCheckChallenge();
                    }
                    break;

                default:
                    {
                        // The error handler is fed NetworkHandler.lastErrorCode rather than the
                        // result value, so the code recorded by the network layer decides how the
                        // failure is handled.
                        ApiExceptControl.Except(NetworkHandler.lastErrorCode);
                    }
                    break;
            }
        }

        //챌린지 체크
        private void SetStateCheckChallenge()
        {
            this.SetState((int)STATE.CheckChallenge);

            // Defaults to cleared, so plays that are not challenges show the Perfect stage result
            // and allow plain retries.
            this.isChallengeMissionCleared = true;
            if (this.isChallengeMission == true)
            {
                // A score equal to the target counts as cleared. On failure, the next state is
                // entered only after the GiveUp call returns.
                if (GameControl.ResultsInstance.TotalScore < challengeTargetScore)
                {
                    this.isChallengeMissionCleared = false;
                    // Along every path through this method, exactly one
                    // SpecialStoreControl.Increase call counts the play: challenge failed,
                    // challenge succeeded, unlock mission, or plain clear.
                    SpecialStoreControl.Increase(PrintSight.RESULT, ActionType.CHALLENGE_FAILED);

                    LoadingIndicator.Active();
                    // The loading indicator covers the GiveUp request, and the chain continues
                    // only from its callback.
                    GameControl.ChallengeMission.GiveUp(() =>
                    {
                        LoadingIndicator.Complete();
                        SetStateMusicGetRank();
                    });
                }
                else
                {
                    SpecialStoreControl.Increase(PrintSight.RESULT, ActionType.CHALLENGE_SUCCEED);
                    // BeforeCount is copied from TryCount before Clear is called, so the count is
                    // recorded before the mission data is reset.
                    GameControl.ChallengeMission.BeforeCount = GameControl.ChallengeMission.TryCount;
                    // Clear runs only on success. A failed challenge keeps its data, and OnRetry
                    // later reads its TryCount.
                    GameControl.ChallengeMission.Clear();
                    SetStateMusicGetRank();
                }
            }
            else
            {
                if (isUnlockMission == true)
                {
                    SpecialStoreControl.Increase(PrintSight.RESULT, ActionType.UNLOCK_MISSION);
                }
                else
                {
                    SpecialStoreControl.Increase(PrintSight.RESULT, ActionType.GAME_CLEAR);
                }
                SetStateMusicGetRank();
            }
        }

        //음악 정보받아오기
        private void SetStateMusicGetRank()
        {
            // This step makes no request. It reads the cached ranking map and moves straight on to
            // the star animation. For example, a map entry for this song whose data is null sets
            // WorldRanker to null.
            SetState((int)STATE.MusicGetRank);
            MusicControl.Data musicData = GameControl.SelectedMusic;
            // WorldRanker is cleared only when the map is empty. If the map has entries but none
            // for this song, the earlier value is kept.
            if (MusicRankingControl.Map != null && 0 < MusicRankingControl.Map.Count)
            {
                MusicRankingControl.Data rankData;
                if (MusicRankingControl.Map.TryGetValue(musicData.Code, out rankData) == true)
                {
                    WorldRanker = rankData != null ? rankData.WorldRanker : null;
                }
            }
            else
            {
                WorldRanker = null;
            }

            SetStateStarAnim();
        }

        //별 연출
        private void SetStateStarAnim()
        {
            SetState((int)STATE.StarAnim);
            GameControl.Results gameResult = GameControl.ResultsInstance;
            // The view is told how many stars to animate. The sound wait below only follows the
            // stars' scale and does not start or stop the animation.
            sceneView.MusicView.StartAnim(gameResult.StarCount);
            // With zero stars no sound wait is started, but the state task below still waits for
            // the star animation to end before moving on.
            if (gameResult.StarCount > 0)
            {
                int playIndex = 0;
                // The 999 second limit only acts as a ceiling; the wait stops itself once
                // StarCount sounds have played. A star is treated as landed when its scale shrinks
                // to 3 or less, and playIndex then moves to the next star. The callback reads
                // StarCount each time, so playIndex never goes past the last star.
                Wait.ActiveWithProgress(999f, false, (waitData) =>
                {
                    // If the scene reference already compares as null, the callback stops its own
                    // wait and returns before touching sceneView.
                    if (this == null)
                    {
                        Wait.Stop(waitData);
                        return;
                    }

                    // Only the star at playIndex is polled. For example, with 3 stars a sound
                    // plays when star 0 shrinks to 3 or less, then star 1, then star 2, and the
                    // wait stops when playIndex reaches 3.
                    Transform trans = sceneView.MusicView.GetStarTrans(playIndex);
                    if (trans.localScale.x <= 3f)
                    {
                        SoundFx.Play(AssetControl.SOUND_STAR, 1f);
                        playIndex++;
                        if (gameResult.StarCount <= playIndex) { Wait.Stop(waitData); }
                    }
                });
            }
            // The move to the score count-up depends only on the star animation having stopped,
            // not on the sound wait having ended.
            AddStateTask(() =>
            {
                if (sceneView.MusicView.StarAniBase.animation.isPlaying == false)
                {
                    this.SetStateScoreAnim();
                }
            });
        }

        //점수연출
        private void SetStateScoreAnim()
        {
            SetState((int)STATE.ScoreAnim);

            //사운드
            MusicControl.Data musicData = GameControl.SelectedMusic;
            int goalsValue = GameControl.GetGoalsValue(musicData, GameControl.SelectedDifficult);
            if (this.isChallengeMission == true)
            {
                // A challenge play hears the cheer only when cleared and the failure sound
                // otherwise. Every other play hears the cheer. The score sound plays in every
                // case.
                SoundFx.Play(isChallengeMissionCleared ? AssetControl.SOUND_RESULTCHEER : AssetControl.SOUND_MISSIONFAILED);
            }
            else
            {
                SoundFx.Play(AssetControl.SOUND_RESULTCHEER);
            }
            SoundFx.Play(AssetControl.SOUND_RESULTSCORE2S);

            //변수
            GameControl.Results gameResult = GameControl.ResultsInstance;
            List<CardScore> cardScoreList = gameResult.CardScoresWithScore;
            // The first card's score is the reference for every card's time, matching the rate
            // reference used in GetCardScoreItemDynamicData.
            float bestScore = (float)cardScoreList[0].Score;
            for (int i = 0; i < cardScoreList.Count; i++)
            {
                CardScore cardScore = cardScoreList[i];
                // Each card's count-up time is proportional to its share of the first card's
                // score, so all bars rise at the same speed. For example, with a ScoreAnimTime of
                // 2s and a best score of 80,000, a 40,000 card finishes in 1s. A card with zero or
                // negative score gets the full time instead of zero, which keeps the later
                // division in IngameScoreAnim away from a zero AnimTime.
                this.ScoreAnims[i].AnimTime = (0 < cardScore.Score ? this.sceneView.ScoreAnimTime * ((float)cardScore.Score / bestScore) : this.sceneView.ScoreAnimTime);
            }

            #region totalscore
            ResultScoreView resultScoreView = sceneView.ScoreView;
            // The total score panel is switched on before the count-up task starts writing values
            // into it.
            resultScoreView.SetTotalScoreActive();
            #endregion

            //갱신
            float totalScoreProgress = 0f;
            bool isIngameScoreDone = false;
            bool isTotalScoreDone = false;
            // Time is measured from entering this state, so both count-ups start at zero whenever
            // the state begins.
            float startTime = Time.time;
            AddStateTask(() =>
            {
                float time = Time.time - startTime;

                //인게임 차트별 점수
                if (isIngameScoreDone == false)
                {
                    isIngameScoreDone = this.IngameScoreAnim(time);
                }

                //토탈 점수
                if (isTotalScoreDone == false)
                {
                    isTotalScoreDone = TotalScoreAnim(out totalScoreProgress, time);
                }

                if (isIngameScoreDone == true && isTotalScoreDone == true)
                {
                    this.SetStateStageAnim();
                }
            });
        }

        /// <summary>
        /// Returns true once every card's progress has reached 1. For example, a card with AnimTime
        /// 1s shows progress 0.5 at 0.5s and is done at 1s. The card view is refreshed on every
        /// call, and that refresh pulls the new progress through the callback set in InitContents.
        /// </summary>
        private bool IngameScoreAnim(float time)
        {
            bool isIngameScoreDone = false;
            //팀 누적
            foreach (ScoreAnim anim in ScoreAnims)
            {
                // Clamp01 keeps progress in the range 0 to 1 even after the elapsed time passes
                // AnimTime. Once a card reaches 1, IsPlaying latches to false and is never set
                // back to true.
                anim.Progress = Mathf.Clamp01(time / anim.AnimTime);
                if (1f <= anim.Progress)
                {
                    anim.IsPlaying = false;
                }
            }
            //모두 끝났는지 확인
            foreach (ScoreAnim anim in ScoreAnims)
            {
                if (anim.IsPlaying == true)
                {
                    isIngameScoreDone = false;
                    break;
                }
                isIngameScoreDone = true;
            }
            sceneView.CardScoreView.Refresh();
            return isIngameScoreDone;
        }

        /// <summary>
        /// Progress runs from 0 to 1 over the view's TotalAnimTime. For example, with a
        /// TotalAnimTime of 2s, progress is 0.5 at 1s. The view receives the final total with the
        /// progress and shows the counted-up value itself.
        /// </summary>
        private bool TotalScoreAnim(out float progress, float time)
        {
            bool isTotalScoreDone = false;

            GameControl.Results gameResult = GameControl.ResultsInstance;

            //스코어
            progress = Mathf.Clamp01(time / sceneView.TotalAnimTime);
            sceneView.ScoreView.SetTotalScore(gameResult.TotalScore, progress);
            if (1f <= progress)
            {
                isTotalScoreDone = true;
            }
            return isTotalScoreDone;
        }

        //스태이지 체크
        private void SetStateStageAnim()
        {
            // Stays in the Wait state value rather than StageAnim, so the state number never
            // reaches StageAnim.
            SetState((int)STATE.Wait);

            // The excellent sound plays only for plays that are not challenges. The stamp below is
            // Perfect unless a challenge was failed.
            if (this.isChallengeMission == false)
            {
                SoundFx.Play(AssetControl.SOUND_EXCELLENT);
            }
            //스코어뷰 연출
            ResultScoreView.StageType stageType = isChallengeMissionCleared ? ResultScoreView.StageType.Perfect : ResultScoreView.StageType.Fail;
            sceneView.ScoreView.SetSuccess(stageType);
            this.AddStateTask(()=> 
            {
                // The next step waits until the stage stamp animation on the score panel has
                // stopped.
                if (sceneView.ScoreView.StageBase.animation.isPlaying == false)
                {
                    // League play skips the new-record and leader card popups and goes straight to
                    // rewards.
                    if (GameControl.IsSuperstarLeague == true)
                    {
                        this.SetStateResultReward();
                    }
                    else
                    {
                        this.SetStateNewRecord();
                    }
                }
            });
        }

        //신기록 체크
        private void SetStateNewRecord()
        {
            SetState((int)STATE.NewRecord);

            GameControl.Results gameResult = GameControl.ResultsInstance;
            MusicControl.Data musicData = GameControl.SelectedMusic;
            // A popup appears only when the play set a new record and a song is selected;
            // otherwise the chain moves straight on to the leader card check.
            if(gameResult.IsNewRecord == true && musicData != null)
            {
                SoundFx.Play(AssetControl.SOUND_NEWRECORD);

                TexturePath profilePath = ViewControl.ToProfilePath(UserControl.ProfileCode);
                List<DownloadPath> list = new List<DownloadPath>();
                // The profile and album images are preloaded so the popup opens with both already
                // available. The loading indicator covers the preload.
                AssetControl.AddPathSafe(list, profilePath);
                AssetControl.AddPathSafe(list, musicData.AlbumImagePath);
                LoadingIndicator.Active();
                AssetControl.PreloadTexture(list, () =>
                {
                    LoadingIndicator.Complete();
                    NewRecordPopup.Params paramsData = new NewRecordPopup.Params();
                    paramsData.icon = LocaleControl.GetString(100101001);
                    paramsData.btnOkText = LocaleControl.GetString(100104001);
                    paramsData.profilePath = profilePath;
                    paramsData.nickname = UserControl.Nickname;
                    paramsData.trophyIndex = (int)LeagueControl.LeagueClass;
                    paramsData.className = LeagueControl.ClassName;

                    //앨범
                    paramsData.albumPath = musicData.AlbumImagePath;
                    //음악정보
                    paramsData.musicName = musicData.MusicName;
                    paramsData.score = gameResult.TotalScore.ToCommaSeparatedStringI(3);

                    // With no world ranker known, or a total that meets or beats it, the record is
                    // shown as a world record.
                    if (WorldRanker == null || WorldRanker.Score <= gameResult.TotalScore)
                    {
                        paramsData.title = LocaleControl.GetString(100102001);
                        paramsData.isWorldRecord = true;
                    }
                    else
                    {
                        paramsData.title = LocaleControl.GetString(100102002);
                        paramsData.isWorldRecord = false;
                    }
                    // The popup's close callback continues the chain whatever button was pressed.
                    ViewControl.OpenPopup("Custom/Popup_New_Record", paramsData
                                          , (pop, btn) =>
                                          {
                                              SetStateRankingLeaderCard();
                                          }
                                         );
                });
            }
            else
            {
                SetStateRankingLeaderCard();
            }
        }

        //3장의 자기 카드 점수 최고기록 갱신시
        private void SetStateRankingLeaderCard()
        {
            SetState((int)STATE.RankingLeaderCard);

            GameControl.Results gameResult = GameControl.ResultsInstance;
            // LeagueControl's MyRanking as it stands here, before the exit chain refreshes it.
            LeagueControl.WeeklyRanking myRanking = LeagueControl.MyRanking;

            InventoryControl.CardItem bestCard = null;
            if(myRanking != null)
            {
                //기존에 점수를 낸 것이 없이 리더카드 자격을 취득할 수 도 있으니까.
                if (myRanking.CardItem == null || (myRanking.CardItem != null && myRanking.TopRecord != null && myRanking.TopRecord.Score <= gameResult.TotalScore))
                {
                    bestCard = gameResult.LeaderCard;
                }
            }

            // bestCard can be set only when myRanking is not null, so the myRanking accesses
            // inside this block always have a ranking to read.
            if (bestCard != null)
            {
                List<DownloadPath> list = new List<DownloadPath>();
                if (myRanking != null)
                {
                    // The popup shows both the ranking's current card and the new leader card, so
                    // the images of both are preloaded.
                    myRanking.ExtractPath(list);
                }
                bestCard.ExtractSmallImagePath(list);
                LoadingIndicator.Active();
                AssetControl.PreloadTexture(list, () =>
                {
                    LoadingIndicator.Complete();

                    LeagueLeaderCardPopup.Params paramsData = new LeagueLeaderCardPopup.Params();
                    paramsData.icon = LocaleControl.GetString(100401001);
                    paramsData.title = LocaleControl.GetString(100402001);
                    paramsData.btnOkText = LocaleControl.GetString(100404001);
                    paramsData.profilePath = ViewControl.ToProfilePath(myRanking.ProfileCode);
                    paramsData.nickname = UserControl.Nickname;
                    paramsData.score = gameResult.TotalScore;
                    // Previous card on one side, this play's leader card on the other; the popup's
                    // close leads to the reward step.
                    paramsData.prevCardParams = ViewControl.GetSmallCardViewData(myRanking.CardItem);
                    paramsData.nextCardParams = ViewControl.GetSmallCardViewData(bestCard);
                    ViewControl.OpenPopup("Custom/Popup_League_LeaderCard", paramsData
                                          , (pop, btn) =>
                                          {
                                              SetStateResultReward();
                                          }
                                         );
                });
            }
            else
            {
                SetStateResultReward();
            }
        }

        //리워드
        private void SetStateResultReward()
        {
            // Builds the display settings for each reward type, then opens the queued provides
            // under "clearReward". Card and gold settings are always added. Ticket is added for
            // challenge mode, unlock for an unlock mission, and the league coin for league play.
            // Every type except card uses the ticket texts.
            SetState((int)STATE.ResultReward);

            GameControl.Results gameResult = GameControl.ResultsInstance;

            string curateTitle = LocaleControl.GetString(120101001);
            string curateMessage = LocaleControl.GetString(120102001);
            string curateItemNameFormat = LocaleControl.GetString(120104001);
            string ticketTitle = LocaleControl.GetString(100501001);
            string ticketMessage = LocaleControl.GetString(100502001);
            string ticketItemNameFormat = LocaleControl.GetString(100504001);

            ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.Card, curateTitle, curateMessage, curateItemNameFormat));

            //챌린지보상
            if (gameResult.IsChallengeMode == true)
            {
                ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.Ticket, ticketTitle, ticketMessage, ticketItemNameFormat));
            }

            if(GameControl.UnlockMission.IsMision(GameControl.SelectedMusic, GameControl.SelectedDifficult) == true)
            {
                ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.Unlock, ticketTitle, ticketMessage, ticketItemNameFormat));
            }

            if (GameControl.IsSuperstarLeague == true)
            {
                ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.FenmevanCoin, ticketTitle, ticketMessage, ticketItemNameFormat));
            }

            ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.Gold, ticketTitle, ticketMessage, ticketItemNameFormat));

            // The open callback moves to the Complete step whatever the callback's argument is.
            ProvideControl.Open((use) => { this.SetStateCompete(); }, "clearReward");
        }

        //완료
        private void SetStateCompete()
        {
            SetState((int)STATE.Complete);

            // If the league song has expired, a notice replaces the special store popup. Both
            // paths end by unlocking touch and enabling the buttons.
            if (GameControl.IsSuperstarLeague == true && SuperstarLeagueControl.Music.IsExpired() == true)
            {
                Popup.Params paramsData = new Popup.Params();
                paramsData.icon = LocaleControl.GetString(21700034);
                paramsData.title = LocaleControl.GetString(21700040);
                paramsData.message = LocaleControl.GetString(21700043);
                paramsData.btnOkText = LocaleControl.GetString(21700044);
                // On both paths the result view is hidden before the popup opens. Neither callback
                // shows it again.
                sceneView.Hide();
                ViewControl.OpenNoticePopup(paramsData, (isOk) =>
                {
                    sceneView.HideTouchLock();

                    sceneView.BtnRetry.Interactable = true;
                    sceneView.BtnSelectMusic.Interactable = true;
                    // After the touch lock is removed and the buttons are enabled, the sleep
                    // policy goes back to the system setting, which OnUpdate then keeps applying.
                    SleepTimeoutWrapper.SetSystemSetting();
                });
            }
            else
            {
                sceneView.Hide();
                SpecialStoreAssist.Open(() =>
                {
                    sceneView.HideTouchLock();

                    sceneView.BtnRetry.Interactable = true;
                    sceneView.BtnSelectMusic.Interactable = true;
                    SleepTimeoutWrapper.SetSystemSetting();
                });
            }
        }

        //스테이지 끝
        private void SetStateLeave(SceneControl.SCENE_TYPE sceneType)
        {
            // Re-entry guard: Leave and every state after it compare greater than or equal to
            // Leave in the STATE enum, so a second button press or back press during the leave
            // sequence is ignored. Reordering the enum so that league or scene states sit before
            // Leave would break this guard.
            if (STATE.Leave <= (STATE)this.State) { return; }
            SetState((int)STATE.Leave);

            // Play mode is reset to a normal game here. The hidden-game check can switch it to
            // hidden game later in the chain.
            GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
            if (GameControl.IsSuperstarLeague == true)
            {
                SetStateLeagueStarRank(sceneType);
            }
            else
            {
                SetStateLeagueWeeklyRank(sceneType);
            }
        }

        //리그 별의 전당 랭크
        public void SetStateLeagueStarRank(SceneControl.SCENE_TYPE sceneType)
        {
            // Reuses the LeagueWeeklyRank state value. Only an Ok result continues to the next
            // scene; on failure the loading indicator closes and the state returns to Complete.
            SetState((int)STATE.LeagueWeeklyRank);

            LoadingIndicator.Active();
            // In league play an Ok result goes straight to the next scene, skipping the overtaking
            // and headphone popups and the hidden-game check.
            SuperstarLeagueControl.GetRank((result) =>
            {
                LoadingIndicator.Complete();
                switch (result)
                {
                    case API_RESULT.Ok:
                        {
                            SetStateNextScene(sceneType);
                        }
                        break;
                    case API_RESULT.Except:  //오류발생
                    default:    //비정상적인 에러 발생
                        {
                            // Complete is before Leave in STATE, so after a failure the guard in
                            // SetStateLeave lets the player press a button again.
                            SetState((int)STATE.Complete);
                        }
                        break;
                }
            });
        }

        //리그 주간 랭크
        public void SetStateLeagueWeeklyRank(SceneControl.SCENE_TYPE sceneType)
        {
            SetState((int)STATE.LeagueWeeklyRank);
            // Stored before GetRank so the reversal step can compare the old and refreshed ranks.
            this.PrevRanking = LeagueControl.MyRanking;

            LoadingIndicator.Active();
            LeagueControl.GetRank(result =>
            {
                // Only Ok continues. On any other result the loading indicator closes and the
                // state returns to Complete.
                switch (result)
                {
                    case API_RESULT.Ok:
                        SetStateLeagueRankingReversal(sceneType);
                        break;
                    default:
                        LoadingIndicator.Complete();
                        // Falling back to Complete reopens SetStateLeave for another button press.
                        SetState((int)STATE.Complete);
                        break;
                }
            });
        }

        //리그 랭킹 역전
        private void SetStateLeagueRankingReversal(SceneControl.SCENE_TYPE sceneType)
        {
            SetState((int)STATE.LeagueRankingReversal);

            LeagueControl.WeeklyRanking myRanking = LeagueControl.MyRanking;
            // For example, a previous rank of 5 and a new rank of 3 show the RankingList entry at
            // index 4 as the one overtaken. No popup appears without a rise, without a previous
            // ranking, or before the tutorial is completed.
            LeagueControl.WeeklyRanking prevRanking = null;
            // A smaller Rank means a better place. When the player has moved up, the entry at Rank
            // + 1 is treated as the one just overtaken. This assumes RankingList is indexed so
            // that index Rank + 1 exists.
            if (PrevRanking != null && myRanking.Rank < PrevRanking.Rank)
            {
                prevRanking = LeagueControl.RankingList[myRanking.Rank + 1];
            }

            if (prevRanking != null && TutorialControl.IsCompleted == true)
            {
                List<DownloadPath> list = new List<DownloadPath>();
                myRanking.ExtractPath(list);
                prevRanking.ExtractPath(list);

                // Both rankings' images are preloaded before the popup opens. The popup's close
                // continues to the reward step.
                AssetControl.PreloadTexture(list, () =>
                {
                    LoadingIndicator.Complete();
                    LeagueRankingReversalPopup.Params paramsData = new LeagueRankingReversalPopup.Params();
                    paramsData.icon = LocaleControl.GetString(100201001);
                    paramsData.title = LocaleControl.GetString(100202001);
                    paramsData.btnOkText = LocaleControl.GetString(100204001);
                    paramsData.highItemParams = ViewControl.GetRankingItemViewData(myRanking, RankingItem.TYPE.My);
                    paramsData.lowItemParams = ViewControl.GetRankingItemViewData(prevRanking, RankingItem.TYPE.None);
                    ViewControl.OpenPopup("Custom/Popup_League_Ranking_Reversal", paramsData
                                          , (pop, btn) =>
                                          {
                                              SetStateLeagueRankingReward(sceneType);
                                          }
                                         );
                });
            }
            else
            {
                SetStateLeagueRankingReward(sceneType);
            }
        }

        //리그랭킹 되죔!
        private void SetStateLeagueRankingReward(SceneControl.SCENE_TYPE sceneType)
        {
            SetState((int)STATE.LeagueRankingReward);

            // With a count of zero or less the headphone popup is skipped and the chain goes to
            // the hidden-game check.
            if (0 < this.whelmCount)
            {
                List<DownloadPath> list = new List<DownloadPath>();
                // Images for every ranking entry are gathered, because the popup lists the whole
                // ranking.
                for (int i = 0; i < LeagueControl.RankingList.Count; i++)
                {
                    LeagueControl.WeeklyRanking rankItem = LeagueControl.RankingList[i];
                    rankItem.ExtractPath(list);
                }

                LoadingIndicator.Active();
                AssetControl.PreloadTexture(list, () =>
                {
                    LoadingIndicator.Complete();

                    GiveHeadphonePopup.Params paramsData = new GiveHeadphonePopup.Params();
                    paramsData.icon = LocaleControl.GetString(37001001);
                    paramsData.title = LocaleControl.GetString(37002001);
                    paramsData.message = LocaleControl.GetString(37003001);
                    paramsData.btnOkText = LocaleControl.GetString(37004001);
                    paramsData.useBtnX = true;
                    paramsData.promote = LeagueControl.Promote;
                    paramsData.degrade = LeagueControl.Degrade;
                    paramsData.headphone = this.whelmCount;

                    int myRank = LeagueControl.MyRanking.Rank;
                    int count = LeagueControl.RankingList.Count;
                    // The item array has one slot per ranking entry. A null entry leaves its slot
                    // null.
                    paramsData.itemParams = new RankingItem.Params[count];
                    for (int i = 0; i < count; i++)
                    {
                        LeagueControl.WeeklyRanking rankItem = LeagueControl.RankingList[i];
                        if (rankItem != null)
                        {
                            RankingItem.TYPE rankType = RankingItem.TYPE.None;
                            if (rankItem.IsMe)
                            {
                                rankType = RankingItem.TYPE.My;
                            }
                            else if(myRank < i && i <= myRank + this.whelmCount )
                            {
                                rankType = RankingItem.TYPE.Degrade;
                            }
                            paramsData.itemParams[i] = ViewControl.GetRankingItemViewData(rankItem, rankType);
                        }
                    }
                    ViewControl.OpenPopup("Custom/Popup_Give_Headphone", paramsData
                                          , (pop, btn) =>
                                          {
                                              // Headphones are granted only up to MaxHeadphone.
                                              // For example, with Headphone 8, Max 10 and a
                                              // whelmCount of 5, only 2 are added and tracked. If
                                              // the player is already at or above the cap, nothing
                                              // is added.
                                              int headphone = UserControl.Headphone + whelmCount;
                                              if(UserControl.MaxHeadphone < headphone)
                                              {
                                                  int add = UserControl.MaxHeadphone - UserControl.Headphone;
                                                  if (0 < add)
                                                  {
                                                      UserControl.FreeHeadphone += add;
                                                      TrackingControl.TrackEvent("01_economy"
                                                                                 , "07_earnHeadphone"
                                                                                 , "normal"
                                                                                 , null
                                                                                 , "quantity"
                                                                                 , (long)add
                                                                                 , "FREE_leagueOvertake"
                                                                                 , (long)add
                                                                                 );
                                                  }
                                              }
                                              else
                                              {
                                                  // paramsData.headphone holds whelmCount, so under
                                                  // the cap the full count is granted and tracked.
                                                  UserControl.FreeHeadphone += paramsData.headphone;
                                                  TrackingControl.TrackEvent("01_economy"
                                                                             , "07_earnHeadphone"
                                                                             , "normal"
                                                                             , null
                                                                             , "quantity"
                                                                             , (long)paramsData.headphone
                                                                             , "FREE_leagueOvertake"
                                                                             , (long)paramsData.headphone
                                                                             );
                                              }
                                              // The chain continues after the grant, whichever
                                              // branch ran.
                                              this.SetStateCheckHidden(sceneType);
                                          }
                                         );
                });
            }
            else
            {
                SetStateCheckHidden(sceneType);
            }
        }

        //대기 중에 히든 게임 확인
        private void SetStateCheckHidden(SceneControl.SCENE_TYPE sceneType)
        {
            SetState((int)STATE.CheckHidden);

            // The escape-result flag on ViewControl is raised before the hidden-game lookup, on
            // both paths.
            ViewControl.IsEscapeResult = true;
            // A hidden game found here takes priority over the chosen destination and goes
            // straight to in-game loading.
            HiddenGameControl.Data hiddenGame = HiddenGameControl.GetHiddenGame();
            if (hiddenGame != null)
            {
                GameControl.SelectedHiddenGame = hiddenGame;
                GameControl.PlayMode = GameControl.PLAYMODE_TYPE.HiddenGame;

                // A two-second fade to black opens in-game loading directly, without
                // SetStateNextScene, so the ticket effect and the loading indicator of that step
                // are skipped.
                Fade.Out(Color.black, 2f, () =>
                {
                    SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading);
                });
            }
            else
            {
                // The selection is cleared so a hidden game from earlier is not carried into the
                // next scene.
                GameControl.SelectedHiddenGame = null;
                SetStateNextScene(sceneType);
            }
        }

        //다음 신으로
        private void SetStateNextScene(SceneControl.SCENE_TYPE sceneType)
        {
            SetState((int)STATE.NextScene);

            // Entering a game first plays the ticket effect in SetStateGoToIngame. Every other
            // destination opens at once behind the loading indicator.
            if (sceneType == SceneControl.SCENE_TYPE.IngameLoading)
            {
                this.SetStateGoToIngame();
            }
            else
            {
                LoadingIndicator.Active();
                SetStateOpenScene(sceneType);
            }
        }

        //인게임 진입
        protected void SetStateGoToIngame()
        {
            // Steps run in sequence through callbacks: start sound, ticket effect, tracking, a
            // half-second fade to black, background video closed, then in-game loading opens.
            SoundFx.Play(AssetControl.SOUND_START);
            // Plays the ticket-use effect, counting down from the current headphones minus one,
            // before fading into the game.
            TopViewControl.Instance.PlayConsumeTicket(UserControl.Headphone - 1, () =>
            {
                TrackingControl.FirstTimeExperience("Ingame");

                TrackingControl.Retention("Music_Start");

                Fade.Out(Color.black, 0.5f, () =>
                {
                    BackgroundVideo.Close();
                    SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading);
                });
            });
        }
        #endregion

        //데이터 넣기
        private ResultCardScoreItem.StaticParams GetCardScoreItemStaticData(CardScore cardScore, bool isLeader)
        {
            // A null card score gives empty static params. A card score without a card item gets a
            // localized theme name, and one without artist data leaves the artist name unset.
            ResultCardScoreItem.StaticParams data = new ResultCardScoreItem.StaticParams();
            if (cardScore != null)
            {
                data.cardParams = ViewControl.GetSmallCardViewData(cardScore.CardItem, cardScore.ArtistData, true);
                // Only the first card is flagged as leader, since InitContents passes true for
                // index 0 alone.
                data.isLeader = isLeader;

                if (cardScore.CardItem != null)
                {
                    data.themeName = cardScore.CardItem.Card.Theme.Name;
                }
                else
                {
                    data.themeName = LocaleControl.GetString(100703003);
                }

                if (cardScore.ArtistData != null)
                {
                    data.artistName = cardScore.ArtistData.Name;
                }
            }
            return data;
        }

        private ResultCardScoreItem.Params GetCardScoreItemDynamicData(CardScore cardScore, float bestScore, float progress, ResultCardScoreItem.Params shared = null)
        {
            // Reuses the item's shared Params when one is passed, so no new object is allocated on
            // each refresh.
            ResultCardScoreItem.Params data = (shared != null ? shared : new ResultCardScoreItem.Params());
            if (cardScore != null)
            {
                // The first card score is used as the reference for every rate, so the first card
                // shows a rate of 1. For example, with a best score of 80,000, a card with 60,000
                // gets a rate of 0.75. While progress is below 1, both score and rate are scaled
                // down; at progress 0.5 that card shows 30,000 and a rate of 0.375.
                float rate = (float)cardScore.Score / (float)bestScore;
                if (progress < 1f)
                {
                    data.score = (int)(cardScore.Score * progress);
                    data.rate = rate * progress;
                }
                else
                {
                    data.score = cardScore.Score;
                    data.rate = rate;
                }
                if (GameControl.IsSuperstarLeague == true)
                {
                    data.color = ViewControl.SUPERSTAR_LEAGUE_COLOR;
                }
                else
                {
                    // Outside league play the colour is set back to null on every call, so a
                    // reused Params never keeps an earlier colour.
                    data.color = null;
                }
            }
            return data;
        }

        private void OnCard()
        {
            // Both tab handlers only switch the visible tab. Neither changes the state chain.
            SoundFx.Play(AssetControl.SOUND_SELECT);
            sceneView.ShowCardList();
        }

        private void OnNote()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            sceneView.ShowNoteCount();
        }

        /// <summary>
        /// Public and bound to the lobby button. It logs a retention event, then starts the exit
        /// chain towards the lobby.
        /// </summary>
        public void OnLobby()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            TrackingControl.Retention("Result_Menu");

            this.SetStateLeave(SceneControl.SCENE_TYPE.Lobby);
        }

        /// <summary>
        /// Also called from OnBack. League play returns to the league song list; every other play
        /// returns to the normal song list.
        /// </summary>
        private void OnSelectMusic()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            TrackingControl.Retention("Result_Next");

            if (GameControl.IsSuperstarLeague == true)
            {
                this.SetStateLeave(SceneControl.SCENE_TYPE.SelectMusicStar);
            }
            else
            {
                this.SetStateLeave(SceneControl.SCENE_TYPE.SelectMusic);
            }
        }

        /// <summary>
        /// The retry button is hidden for league and hidden-game plays, so this runs only for other
        /// plays. With headphones left, every branch ends in SetStateLeave, through a popup or
        /// directly; a cleared challenge asks first.
        /// </summary>
        private void OnRetry()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // Without headphones, retry goes to song selection and opens the shortage popup once
            // that scene has opened.
            if (UserControl.Headphone > 0)
            {
                if (this.isChallengeMission == true)
                {
                    if (this.isChallengeMissionCleared == true)
                    {
                        //완료 -> 나가고 감
                        ViewControl.OpenLocalePopup(6
                                                    , (isOk) =>
                                                    {
                                                        if (isOk == true)
                                                        {
                                                            // Either answer leaves the result scene: OK
                                                            // re-enters the game, the other answer goes to song
                                                            // selection.
                                                            this.SetStateLeave(SceneControl.SCENE_TYPE.IngameLoading);
                                                        }
                                                        else
                                                        {
                                                            this.SetStateLeave(SceneControl.SCENE_TYPE.SelectMusic);
                                                        }
                                                    });
                    }
                    else
                    {
                        // When the failed challenge has no tries left, the player is asked first;
                        // both answers still leave the result scene.
                        if(GameControl.ChallengeMission.TryCount <= 0)
                        {
                            //실폐 -> 나가고 싶은가? (횟수소모 안됨)
                            ViewControl.OpenLocalePopup(7
                                                        , (isOk) =>
                                                        {
                                                            if (isOk == true)
                                                            {
                                                                this.SetStateLeave(SceneControl.SCENE_TYPE.IngameLoading);
                                                            }
                                                            else
                                                            {
                                                                this.SetStateLeave(SceneControl.SCENE_TYPE.SelectMusic);
                                                            }
                                                        });
                        }
                        else
                        {
                            //나가고 감
                            this.SetStateLeave(SceneControl.SCENE_TYPE.IngameLoading);
                        }
                    }
                }
                else
                {
                    //나가고 감
                    this.SetStateLeave(SceneControl.SCENE_TYPE.IngameLoading);
                }
            }
            else
            {
                // Without headphones, SetStateOpenScene is called directly. The exit chain is
                // skipped, so no league rank request, popups or hidden-game check run, and play
                // mode is not reset here.
                this.SetStateOpenScene(SceneControl.SCENE_TYPE.SelectMusic, () =>
                {
                    //파라미터로 보낸 이벤트 기능들은 OnOpen() 다음 프레임에 실행되므로
                    //보유기능 팝업은 Open() 이후로 이동...
                    ViewControl.OpenHeadphoneShortagePopup(() =>
                    {
                        
                        TrackingControl.TrackEvent("04_flow"
                                                   , "shopHeadphone"
                                                   , "lackHeadphone"
                                                   , null
                                                   , "quantity"
                                                   , (long)1L
                                                   );
                        // After the shortage popup closes, a flow event is logged and the store
                        // opens on the headphone page.
                        StoreAssist.Open(StorePopup.TYPE.Headphone);
                    });
                });
            }
        }
    }
}
