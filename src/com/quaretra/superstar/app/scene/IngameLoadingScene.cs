/*
 * Prepares one music play session. On open it checks that the chosen chart is installed, asks for
 * the song's rank summary and shows a loading layout chosen by play mode. It then runs a chain of
 * coroutine tasks that fill the static Datas with textures, sounds, sequence data, notes and score
 * tables, and fades into the Ingame scene. The state moves GetMusicRank, Waiting,
 * LoadingAndNetwork, GoToIngame, and each step starts from the previous step's callback. In
 * LoadingAndNetwork the stage-open request and the OnLoading coroutine run side by side and meet
 * on the isNetworkDone flag, while every task reports into a shared progress segment and polls one
 * CancellableSignal. Failures in install, audio or sequence loading call Rollback, which clears
 * Datas and returns to music selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.ingame;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.scene
{
    public partial class IngameLoadingScene : com.quaretra.superstar.app.control.based.Scene
    {
        /// <summary>
        /// Steps of the scene in the order they are entered; each value is cast to int for
        /// SetState, so reordering the members changes the stored numbers.
        /// </summary>
        public enum STATE
        {
            GetMusicRank,
            Waiting,
            LoadingAndNetwork,
            GoToIngame,
        }
        
        /// <summary>
        /// Typed view, cached in OnOpen from MainViewComponent. Every Update method, the Wait
        /// callback and the progress state task write through it, so it must be set before
        /// SetStateWaiting runs.
        /// </summary>
        private com.quaretra.superstar.app.view.main.IngameLoadingView MainView = null;
        /// <summary>
        /// Holds everything the loading tasks produce. Because it is static, its contents outlive
        /// this scene instance; here it is emptied as a whole only by Datas.Clear in Rollback,
        /// while each task overwrites its own fields.
        /// </summary>
        public static IngameLoadingDatas Datas = new IngameLoadingDatas();
        
        protected override void OnOpen()
        {
            // The explicit cast throws if the main view component is of another type, so OnOpen
            // fails before any loading starts.
            MainView = (IngameLoadingView)MainViewComponent;
            
            // Keeps the screen awake through loading, then drops unused WWWFile RAM cache entries
            // and forces a collection before the large texture and audio loads that follow.
            SleepTimeoutWrapper.SetNeverSleep();
            WWWFile.RemoveUnusedRamCacheAll();
            System.GC.Collect();

            // 모든 음악을 종료
            BgmPlayer.StopAll();
            
            // 에러 방지 : 선택한 곡이 왜인지 모르게 안깔려 있으면 강제로 노래 바닥
            if (GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync) {
                // AutoSync always plays a fixed music code and skips the install check below; its
                // audio and sequence come from streaming assets in tasks 6 and 7 instead of
                // installed files.
                GameControl.SelectedMusicCode = 47;
            } else {
                MusicControl.Data md = GameControl.SelectedMusic;
                // If the chosen difficulty is not installed, loading is rolled back here. No rank
                // request is made, so the wait and loading steps never start.
                if (!md.IsInstalled(GameControl.SelectedDifficult)) {
                    Debug.LogError("Resource Not Installed");
                    Rollback();
                    return;
                }
            }
            
            // 30_0 월드 레코드 정보를 따로 요청한다
            SetStateMusicRanking();
        }
        /// <summary>
        /// Runs the base close first, then raises SceneControl.IsUpdateGC.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();
            
            SceneControl.IsUpdateGC = true;
        }
        /// <summary>
        /// Left empty: per-frame work runs in the Wait callback, in the coroutine given to
        /// CoroutineTaskManager and in the StateTask progress delegate.
        /// </summary>
        protected override void OnUpdate()
        {
        }
        
        /// <summary>
        /// First state. It requests the summary rank data for the selected music, and only the
        /// callback moves on to Waiting, so until it fires the scene stays in GetMusicRank.
        /// </summary>
        private void SetStateMusicRanking()
        {
            SetState((int)STATE.GetMusicRank);

            // The result is stored even when null; SetStateWaiting checks for null before it
            // computes the world ranker.
            MusicRankingControl.LoadRankData(GameControl.SelectedMusicCode, false, com.quaretra.superstar.client.model.asset.custom.MusicRank.Type.Summary, delegate(MusicRankingControl.Data rankData) {
                this.rankData = rankData;
                SetStateWaiting();
            }, true);
        }
        
        /// <summary>
        /// Written only by the rank callback and read once in SetStateWaiting to choose the
        /// world-record row.
        /// </summary>
        private MusicRankingControl.Data rankData = null;
        
        /// <summary>
        /// Second state. It fills the layout for the current play mode and sends pending results
        /// through GameControl.OpenResults. It then polls a Wait each frame and, in the same branch
        /// that stops the Wait, hands off to SetStateLoadingAndNetwork.
        /// </summary>
        private void SetStateWaiting()
        {
            SetState((int)STATE.Waiting);
            
            MusicControl.Data md = GameControl.SelectedMusic;
            Difficult hardness = GameControl.SelectedDifficult;
            // Only Game mode fills the album, record and mission banners. AutoSync and HiddenGame
            // get their own layouts with no record data, and any other mode gets no layout call
            // here.
            if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.Game) {
                MainView.ShowNormalLayout();
                
                //- 일반 플레이, 톱 배너 데이터는 바로 설정
                Record myRecord = GameControl.GetRecord(GameControl.SelectedMusicCode);

                // The world ranker comes from the rank data together with the user and their own
                // record. With no rank data it is null, and UpdateWorldRecord shows placeholder
                // values.
                MusicRankingControl.MusicRanking wr = (rankData != null) ? rankData.CalcWorldRanker(UserControl.Me, myRecord) : null;
                UpdateDefault(md, hardness);
                UpdateWorldRecord(wr);
                UpdateMyRecord(myRecord);
                UpdateMission(md);
            }
            else if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync) {
                MainView.ShowSyncLayout(IngameView.IsTutorialPlay);
            }
            else if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.HiddenGame) {
                MainView.ShowHiddenLayout(GameControl.SelectedHiddenGame.LoadingImageDownloadPath);
            }
            
            //- 먼저 Ingame 필요한 애들 서버로 넘기고
            GameControl.OpenResults();
            
            // Start time for the five-second fallback checked inside the Wait callback.
            waitTimer = Time.time;
            Wait.ActiveWithProgress(1e8f, true, delegate (Wait.Data waitData) {
                // The wait ends once the view reports its hierarchy done or more than 5 s have
                // passed, and only while OutGameMovie is absent or already has a texture. Example:
                // view not done after 3 s, keep waiting; 6 s with the movie texture set, stop.
                // AutoSync ignores the timer and the hierarchy and stops as soon as the movie
                // condition holds.
                bool isStop = false;
                if(MainView.IsDoneHierarchy == true) {
                    isStop = true;
                } else if(5 < (Time.time - waitTimer)) {
                    isStop = true;
                }
                
                if(OutGameMovie.Instance == null || OutGameMovie.Instance.Tex.mainTexture != null) {
                    if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync || isStop == true) {
                        // The Wait is stopped, the fade closed, the indicator completed and the
                        // cheer played before the loading state is entered; this branch is the
                        // only hand-off to it.
                        Wait.Stop(waitData);
                        Fade.Close();
                        LoadingIndicator.Complete();
                        SoundFx.Play(AssetControl.SOUND_LOADINGCHEER);
                        
                        SetStateLoadingAndNetwork();
                    }
                }
            });
        }
        
        /// <summary>
        /// Time.time when the Wait started, compared with the current time each frame in the Wait
        /// callback.
        /// </summary>
        private float waitTimer;
        
        /// <summary>
        /// Writes the top box color, album art, title, group and difficulty label, tinting the text
        /// with the music's album font color. Difficulty values outside the three cases keep the
        /// initial "EASY" label.
        /// </summary>
        private void UpdateDefault(MusicControl.Data md, Difficult diffcult)
        {
            string diffcultDisplayName = "EASY";
            switch(diffcult) {
                case Difficult.EASY:
                    diffcultDisplayName = "EASY";
                    break;
                case Difficult.NORMAL:
                    diffcultDisplayName = "NORMAL";
                    break;
                case Difficult.HARD:
                    diffcultDisplayName = "HARD";
                    break;
            }
            
            Color bgColor = md.AlbumColorBg;
            Color fontColor = md.AlbumColorFont;
            
            MainView.TopBox.sprite.color = bgColor;
            MainView.Album.SetTexture(md.AlbumImageDownloadPath, false, true);
            MainView.MusicName.text = md.MusicName;
            MainView.MusicName.color = fontColor;
            MainView.GroupName.text = md.DisplayGroupName;
            MainView.GroupName.color = fontColor;
            MainView.Difficult.text = diffcultDisplayName;
            MainView.Difficult.color = fontColor;
        }
        
        /// <summary>
        /// Builds the world-record row with a yellow header and text. A ranker whose score is zero
        /// or below shows the placeholder string srt instead of a number. A null ranker also shows
        /// srt and swaps in default profile and emblem paths through -1, an empty card through null
        /// and a localized placeholder nickname.
        /// </summary>
        private void UpdateWorldRecord(MusicRankingControl.MusicRanking wr)
        {
            IngameLoadingRecord.Params recordParams = new IngameLoadingRecord.Params();
            recordParams.headerColor        = new Color32(0xFF, 0xEA, 0x00, 0xFF);
            recordParams.profileTierColor   = new Color32(0xFF, 0xFF, 0x00, 0xFF);
            recordParams.nicknameColor      = new Color32(0xFF, 0xFF, 0x00, 0xFF);
            recordParams.scoreColor         = new Color32(0xFF, 0xFF, 0x00, 0xFF);
            recordParams.header             = LocaleControl.GetString(90803010);
            string srt                      = LocaleControl.GetString(80303002);
            
            if(wr != null) {
                // Example: Score 1234567 is marked numeric and formatted by
                // ToCommaSeparatedString; Score 0 leaves isNumberScore false and shows srt.
                bool isNumScore             = (0 < wr.Score);
                recordParams.profilePath    = ViewControl.ToProfilePath(wr.ProfileArtistCode);
                recordParams.nickname       = wr.Name;
                recordParams.isNumberScore  = isNumScore;
                recordParams.score          = (isNumScore == true) ? wr.Score.ToCommaSeparatedString() : srt;
                recordParams.emblemPath     = ViewControl.ToEmblemPath(wr.EmblemGroupCode);
                recordParams.cardParams     = ViewControl.GetCardViewData(CardControl.SIZE.Small, wr.CardItem);
            }
            else {
                recordParams.profilePath    = ViewControl.ToProfilePath(-1);
                recordParams.nickname       = LocaleControl.GetString(80303001);
                recordParams.isNumberScore  = false;
                recordParams.score          = srt;
                recordParams.emblemPath     = ViewControl.ToEmblemPath(-1);
                recordParams.cardParams     = ViewControl.GetCardViewData(CardControl.SIZE.Small, null);
            }
            
            MainView.WorldRecord.Refresh(recordParams);
        }
        
        /// <summary>
        /// Builds the player's own row in white. Profile and nickname come from UserControl only
        /// when it is opened; the score is the record's high score, or "0" without a record. Emblem
        /// and card come from the weekly league ranking when there is one, otherwise from the -1
        /// and null defaults.
        /// </summary>
        private void UpdateMyRecord(Record record)
        {
            IngameLoadingRecord.Params recordParams = new IngameLoadingRecord.Params();
            recordParams.headerColor        = Color.white;
            recordParams.profileTierColor   = Color.white;
            recordParams.nicknameColor      = Color.white;
            recordParams.scoreColor         = Color.white;
            recordParams.header             = LocaleControl.GetString(90903011);
            
            if(UserControl.IsOpened == true) {
                recordParams.profilePath    = ViewControl.ToProfilePath(UserControl.ProfileArtistCode);
                recordParams.nickname       = UserControl.Nickname;
            }
            else {
                recordParams.profilePath    = ViewControl.ToProfilePath(-1);
                recordParams.nickname       = LocaleControl.GetString(80303001);
            }
            
            // Unlike the world row, isNumberScore follows whether a record exists, not its value,
            // so a record with high score 0 still counts as numeric.
            bool isNumScore                 = (record != null);
            recordParams.isNumberScore      = isNumScore;
            recordParams.score              = (isNumScore == true) ? record.highscore.ToCommaSeparatedString() : "0";
            LeagueWeeklyControl.WeeklyRanking weeklyRanking = LeagueWeeklyControl.MyRanking;
            if(weeklyRanking != null) {
                recordParams.emblemPath     = ViewControl.ToEmblemPath(weeklyRanking.EmblemGroupCode);
                recordParams.cardParams     = ViewControl.GetCardViewData(CardControl.SIZE.Small, weeklyRanking.CardItem);
            }
            else {
                recordParams.emblemPath     = ViewControl.ToEmblemPath(-1);
                recordParams.cardParams     = ViewControl.GetCardViewData(CardControl.SIZE.Small, null);
            }
            
            MainView.MyRecord.Refresh(recordParams);
        }
        
        /// <summary>
        /// Hides every mission widget first, then shows one set according to GetGoalsValue. A value
        /// of -1 leaves all of them hidden; -2 shows the unlock reward and mission text. Any other
        /// value shows the ticket reward and uses that value as the challenge text.
        /// </summary>
        private void UpdateMission(MusicControl.Data musicData)
        {
            
            MainView.Bottom.gameObject.SetActive(false);
            MainView.RewardUnlock.gameObject.SetActive(false);
            MainView.RewardTicket.gameObject.SetActive(false);
            MainView.Mission.gameObject.SetActive(false);
            MainView.Challenge.gameObject.SetActive(false);
            
            int requestValue = GameControl.GetGoalsValue(musicData, GameControl.SelectedDifficult);
            if(requestValue != -1) {
                MainView.Bottom.gameObject.SetActive(true);
                
                if(requestValue == -2) {
                    MainView.RewardUnlock.gameObject.SetActive(true);
                    MainView.Mission.gameObject.SetActive(true);
                    
                    MainView.ClearHeader.color = new Color32(0x00, 0xB7, 0xEE, 0xFF);
                    MainView.ClearHeader.text = LocaleControl.GetString(90203001);
                    MainView.MissionText.text = LocaleControl.GetString(90403006);
                    
                    MainView.RewardUnlockHeader_0.text = LocaleControl.GetString(90603008);
                    MainView.RewardUnlockHeader_1.text = LocaleControl.GetString(91103013);
                }
                else {
                    MainView.RewardTicket.gameObject.SetActive(true);
                    MainView.Challenge.gameObject.SetActive(true);
                    
                    MainView.ClearHeader.color = new Color32(0xFF, 0x00, 0x46, 0xFF);
                    MainView.ClearHeader.text = LocaleControl.GetString(90303001);
                    MainView.ChallengeText.text = requestValue.ToCommaSeparatedString();
                    MainView.ChallengeFooter.text = LocaleControl.GetString(90503007);
                    
                    MainView.RewardTicketHeader_0.text = LocaleControl.GetString(90303001);
                    MainView.RewardTicketHeader_1.text = LocaleControl.GetString(91103013);
                }
            }
        }
        
        /// <summary>
        /// Third state. It resets progress, starts the view's progress display and builds the
        /// cancel signal. It sends the stage-open request unless in AutoSync, then starts the
        /// OnLoading coroutine and a state task that pushes Progress to the view.
        /// </summary>
        private void SetStateLoadingAndNetwork()
        {
            SetState((int)STATE.LoadingAndNetwork);
            
            // 초기화
            ClearProgress();
            MainView.StartProgress();
            
            // 씬이 바뀌면 중단되게 만든다
            CancellableSignal signal = new CancellableSignal(delegate() {
                // Reports not cancelled while the current scene is still IngameLoading; once the
                // scene id is anything else, every task that checks this signal stops at its next
                // check.
                if(SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading) {
                    return false;
                }
                
                return true;
            }, null, 1);
            
            // 네트워크 요청
            if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync) {
                // AutoSync sends no stage request, so the network side counts as finished from the
                // start and the final waits on it pass at once.
                isNetworkDone = true;
            }
            else {
                // Cleared before the request so a true value from an earlier run is not reused;
                // only the Ok result sets it back to true.
                isNetworkDone = false;
                GameControl.OpenStage(delegate(GameControl.OPENSTAGE_RESULT evt) {
                    switch(evt) {
                        case GameControl.OPENSTAGE_RESULT.Ok:
                            isNetworkDone = true;
                            break;
                            
                        // 티켓 부족
                        case GameControl.OPENSTAGE_RESULT.Leave:
                            {
                                // Ticket shortage: the popup's callback opens the ticket shop.
                                // isNetworkDone stays false, so the loading coroutine keeps
                                // waiting until the scene changes and the signal cancels it.
                                ViewControl.OpenTicketShortagePopup(delegate() {
                                    ViewControl.OpenShop(ShopPopup.TYPE.Ticket);
                                });
                            }
                            break;

                        case GameControl.OPENSTAGE_RESULT.Except:
                        default:
                            // Errors and unknown results go to ApiExceptControl with the last
                            // network error code. isNetworkDone stays false here as well.
                            ApiExceptControl.Except(Client.NetworkHandler.lastErrorCode);
                            break;
                    }
                }, (GameControl.PlayMode == GameControl.PLAYMODE_TYPE.Game) && (TutorialControl.IsCompleted == true));
            }
            
            // 로딩 코루틴 기동
            CoroutineTaskManager.AddTask(OnLoading(signal));
            
            // 로딩 프로그래스 기동
            StateTask(delegate() {
                // Runs under the LoadingAndNetwork state and shows the blended Progress value
                // built from the three progress fields.
                MainView.UpdateProgress(Progress);
            });
        }
        
        #region Loading Progress
        
        /// <summary>
        /// Interpolates from progressBegin toward progressNext by the current task's sub-progress.
        /// Example: begin 0.2, next 0.35 and sub 0.5 give 0.2 + 0.5 × 0.15 = 0.275.
        /// </summary>
        private float Progress
        {
            get { return (progressBegin + (progressSubTask * (progressNext - progressBegin))); }
        }
        
        /// <summary>
        /// Zeroes all three fields so Progress reads 0 when a new loading run starts.
        /// </summary>
        private void ClearProgress()
        {
            progressBegin = progressNext = progressSubTask = 0.0f;
        }
        
        /// <summary>
        /// Opens a new segment that starts at the value currently shown, so the bar continues from
        /// where it is. Example: begin 0.2, next 0.35 and sub 1 show 0.35; SetupProgress(0.5) then
        /// makes begin 0.35, next 0.5 and sub 0.
        /// </summary>
        private void SetupProgress(float progressNext)
        {
            progressBegin       = Progress;
            this.progressNext   = progressNext;
            progressSubTask     = 0f;
        }
        
        /// <summary>
        /// Clamped to 0..1 so ratios that overshoot, such as the final cleanup's elapsed-time ratio
        /// on its last frame, cannot push Progress past progressNext. Example: 1.3 is stored as 1.
        /// </summary>
        private void UpdateSubProgress(float subProgress)
        {
            progressSubTask = Mathf.Clamp01(subProgress);
        }

        /// <summary>
        /// Start, end and fraction of the current segment, shared by every task through
        /// SetupProgress and UpdateSubProgress.
        /// </summary>
        private float progressBegin = 0f;
        private float progressNext = 0f;
        private float progressSubTask = 0f;
        
        #endregion

        #region Loading
        
        /// <summary>
        /// Set to true by the OpenStage callback on Ok, preset to true in AutoSync, and set to true
        /// by Rollback. Both OnLoading and OnLoading_N_FinalCleanup wait on it.
        /// </summary>
        private bool isNetworkDone = false;
        /// <summary>
        /// Driver coroutine. It counts the play, waits out any pause and builds a queue of
        /// LoadingData tasks. It runs each task's enumerator in turn and passes its yields through,
        /// then waits for the network before calling SetStateGoToIngame. Cancellation is checked
        /// after every yield and pause loop, so it stops soon after the scene changes.
        /// </summary>
        private IEnumerator OnLoading(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            // 플레이 카운트 누적
            if(99999999 > GameControl.PlayCount) {
                // PlayCount grows by one per loading run and stops growing at 99999999.
                ++GameControl.PlayCount;
            }
            
            // 외부 종료 체크
            if(CancellableSignal.IsCanceled(signal) == true) {
                yield break;
            }
            
            // 일시 정지가 되어있는가 한번 확인 (예 : 가이드 보면 나가고 나올 경우)
            while((Client.instance.isPaused == true)) {
                // Yields frame by frame while the client is paused and still honors cancellation.
                yield return 0;
                
                // 외부 종료 체크
                if(CancellableSignal.IsCanceled(signal) == true) {
                    yield break;
                }
            }

            // 최소 로딩 시간 보장
            float time = Time.time;
            // Minimum loading time in seconds. It is passed with the start time to CalculateATS
            // and to the final cleanup, which pads loading out to this length. Example: if all
            // tasks finish after 1.5 s, the cleanup waits about 2.5 s more.
            float delayManual = 4f;
            
            float atsValue = 0;
            
            // Generate Data
            MusicControl.Data md = GameControl.SelectedMusic;
            // The group item for the music's group supplies the member slots, card items, theme
            // and grade bonus used by the card and score tasks.
            InventoryControl.GroupItem gi = InventoryControl.FindToGroupItem(md.GroupCode);
            
            // Task 0 fills it with one result per member slot plus the background as the last
            // entry; task 2 consumes every entry and empties it.
            List<WWWFile.Result> loadTextureList = new List<WWWFile.Result>(32);
            
            // Previous progress value for the first task; each loop pass replaces it with the
            // CalculateATS result.
            atsValue = 0.025f;

            // Tasks run strictly in insertion order, and each entry builds its enumerator only
            // when it is dequeued. Order matters: task 2 reads atlas 4 loaded by task 1 and the
            // textures requested by task 0, task 3 reads atlas 4 again, and tasks 8 to 11 read the
            // context opened by task 7.
            LinkedList<LoadingData> tasks = new LinkedList<LoadingData>();
            
            tasks.AddLast(new LoadingData(
                0.025f, delegate() { 
                    return OnLoading_0_CardTexture_Request(signal, md, gi, loadTextureList);
                }
            ));
            tasks.AddLast(new LoadingData(
                0.2f, delegate() { 
                    return OnLoading_1_LoadScene(signal); 
                }
            ));
            tasks.AddLast(new LoadingData(
                0.35f, delegate() {
                    return OnLoading_2_CardTexture_WaitAndBind(signal, loadTextureList);
                }
            ));
            tasks.AddLast(new LoadingData(
                0.375f, delegate() {
                    return OnLoading_3_CardTexture_RandomSorting(signal, gi);
                }
            ));
            tasks.AddLast(new LoadingData(
                0.6f, delegate() { 
                    return OnLoading_5_SoundFx(signal); 
                }
            ));
            tasks.AddLast(new LoadingData(
                0.7f, delegate() { 
                    return OnLoading_6_Bgm(signal, md); 
                }
            ));
            tasks.AddLast(new LoadingData(
                0.725f, delegate() { 
                    return OnLoading_7_SeqContext(signal, md); 
                }
            ));
            tasks.AddLast(new LoadingData(
                0.75f, delegate() { 
                    return OnLoading_8_SeqSequencer(signal); 
                }
            ));
            tasks.AddLast(new LoadingData(
                0.76f, delegate() {
                    return OnLoading_9_NoteCapacity(signal);
                }
            ));
            tasks.AddLast(new LoadingData(
                0.775f, delegate() {
                    return OnLoading_10_PlayNotes(signal);
                }
            ));
            tasks.AddLast(new LoadingData(
                0.79f, delegate() {
                    return OnLoading_11_LongNotes(signal);
                }
            ));
            tasks.AddLast(new LoadingData(
                0.8f, delegate() {
                    return OnLoading_12_IngameData(signal, gi);
                }
            ));
            
            // The tutorial object task is queued only in AutoSync; in other modes the final
            // cleanup follows the game-data task directly.
            if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync) {
                tasks.AddLast(new LoadingData(
                    0.9f, delegate() {
                        return OnLoading_13_AutoSyncObject(signal);
                    }
                ));
            }
            
            // Final cleanup is always queued last; the loop below fixes its previous progress
            // value at 0.95.
            tasks.AddLast(new LoadingData(
                0.95f, delegate() {
                    return OnLoading_N_FinalCleanup(signal, time, delayManual);
                }
            ));
            
            // Each pass pops the next task and passes its progressEnd and the previous atsValue to
            // CalculateATS. It opens a progress segment ending at the result, then steps the
            // task's enumerator and yields every value it produces.
            while(0 < tasks.Count) {
                LoadingData task = tasks.First.Value;
                tasks.RemoveFirst();
                
                float nextProgressTarget = task.progressEnd;
                float nextProgressPrev = atsValue;
                // For the last task the previous value is fixed at 0.95 instead of the running
                // atsValue.
                if(tasks.Count == 0) {
                    nextProgressPrev = 0.95f;
                }
                atsValue = MathHelper.CalculateATS(time, delayManual, nextProgressTarget, nextProgressPrev);
                SetupProgress(atsValue);
                
                var enumerator = task.func();
                // Tasks run nested inside this coroutine, so whatever a task yields, a
                // WaitForEndOfFrame or 0, is passed upward unchanged.
                while(enumerator.MoveNext()) {
                    yield return enumerator.Current;
                    
                    // 외부 종료 체크
                    if(CancellableSignal.IsCanceled(signal) == true) {
                        yield break;
                    }
                    
                    // 일시 정지 체크
                    while((Client.instance.isPaused == true)) {
                        yield return 0;
                        
                        // 외부 종료 체크
                        if(CancellableSignal.IsCanceled(signal) == true) {
                            yield break;
                        }
                    }
                }
                
                // 외부 종료 체크
                if(CancellableSignal.IsCanceled(signal) == true) {
                    yield break;
                }
                
                // 일시 정지 체크
                while((Client.instance.isPaused == true)) {
                    yield return 0;
                    
                    // 외부 종료 체크
                    if(CancellableSignal.IsCanceled(signal) == true) {
                        yield break;
                    }
                }
            }
            
            //- 네트워크 완료를 대기한다
            
            // 90%에 도달하는 시간은 로딩을 완료하는 스타일은 ATS사용
            SetupProgress(0.95f);
            
            // After all tasks the segment first aims at 0.95. Each pass while the network is
            // pending then aims the segment at a new CalculateATS value toward 0.99, and the inner
            // do-while yields at least one more frame and keeps yielding while paused.
            while(isNetworkDone == false) {
                yield return 0;
                
                // 외부 종료 체크
                if(CancellableSignal.IsCanceled(signal) == true) {
                    yield break;
                }
                
                float nextProgressTarget = 0.99f;
                float nextProgressPrev = atsValue;
                atsValue = MathHelper.CalculateATS(time, delayManual, nextProgressTarget, atsValue);
                SetupProgress(atsValue);
                
                // 일시 정지 체크
                do {
                    yield return 0;
                    
                    // 외부 종료 체크
                    if(CancellableSignal.IsCanceled(signal) == true) {
                        yield break;
                    }
                } while(Client.instance.isPaused == true);
            }
            
            //- 마지막 처리
            SetupProgress(1.0f);
            
            // 잠깐 멈추고 다음 씬을 연다
            yield return 0;
            
            // 외부 종료 체크
            if(CancellableSignal.IsCanceled(signal) == true) {
                yield break;
            }
            
            // Reached only after every task finished without cancellation and the network step
            // completed.
            SetStateGoToIngame();
        }
        
        /// <summary>
        /// Returns a fresh enumerator for one loading step.
        /// </summary>
        private delegate IEnumerator GetLoading();
        /// <summary>
        /// One queued loading step: progressEnd is the target passed to CalculateATS, and func
        /// builds the step's enumerator.
        /// </summary>
        private struct LoadingData
        {
            public float progressEnd;
            public GetLoading func;
            public LoadingData(float p, GetLoading f)
            {
                progressEnd = p;
                func = f;
            }
        }
        
        #region Task - 대용량 이미지 로딩
        
        /// <summary>
        /// Task 0 stores the mission goal value and starts a texture load for each group member
        /// slot, one frame apart, then starts the background load. It only issues requests; task 2
        /// waits for them and consumes them, treating the last list entry as the background.
        /// </summary>
        private IEnumerator OnLoading_0_CardTexture_Request(CancellableSignal signal, MusicControl.Data md, InventoryControl.GroupItem gi, List<WWWFile.Result> loadTextureList)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            //- 카드 데이터를 로딩
            
            // 에피 목표 값
            Datas.LoadedMissionValue = GameControl.GetGoalsValue(md, GameControl.SelectedDifficult);
            
            // 카드 이미지 준비
            for(var i=0; i<gi.Group.MemberCount; ++i) {
                // An empty slot (null card item) loads the artist's empty-card image instead, so
                // every slot index i still gets an entry and keeps its position for sprite "c"
                // plus two digits in task 2.
                InventoryControl.CardItem ci = gi.CardItemList[i];
                WWWFile.DownloadPath cdp = null;
                if(ci != null) {
                    cdp = ci.Card.SmallImageDownloadPath;
                }
                else {
                    ArtistControl.Data gd = gi.Group.ArtistList[i];
                    cdp = gd.SmallEmptyImageDownloadPath;
                }
                
                WWWFile.Result ret = WWWFile.LoadFrom_File_or_Location(
                                        WWWFile.TYPE.Texture, 
                                        WWWFile_DownloadPathExternalInterface.FilePath(cdp), 
                                        WWWFile_DownloadPathExternalInterface.Version(cdp), 
                                        WWWFile_DownloadPathExternalInterface.Locations(cdp), 
                                        16u, 
                                        WWWFile.ORDER.OrderIn, 
                                        null);
                
                // 하나 준비됨
                loadTextureList.Add(ret);
                
                // 일시 정지 체크
                do {
                    yield return wfef;
                    
                    // 외부 종료 체크
                    if(CancellableSignal.IsCanceled(signal) == true) {
                        yield break;
                    }
                } while(Client.instance.isPaused == true);
            }
            
            // 배경 이미지 준비
            WWWFile.Result retImage = null;
            // AutoSync loads the tutorial background from ExtraResourceControl by location only,
            // with no file path or version; other modes load the music's image with file path,
            // version and locations.
            if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync) {
                WWWFile.DownloadPath bgDownloadPath = null;
                ExtraResourceControl.Data resData = ExtraResourceControl.Find((int)ExtraResourceControl.RESOURCE_ID.TutoBG);
                if(resData != null) {
                    bgDownloadPath = resData.DownloadPath;
                }
                retImage = WWWFile.LoadFrom_Location(
                                        WWWFile.TYPE.Texture, 
                                        WWWFile_DownloadPathExternalInterface.Locations(bgDownloadPath), 
                                        0u, 
                                        WWWFile.ORDER.OrderIn, 
                                        null);
            }
            else {
                WWWFile.DownloadPath imageDownloadPath = md.ImageDownloadPath;
                retImage = WWWFile.LoadFrom_File_or_Location(
                                        WWWFile.TYPE.Texture, 
                                        WWWFile_DownloadPathExternalInterface.FilePath(imageDownloadPath), 
                                        WWWFile_DownloadPathExternalInterface.Version(imageDownloadPath), 
                                        WWWFile_DownloadPathExternalInterface.Locations(imageDownloadPath), 
                                        0u, 
                                        WWWFile.ORDER.OrderIn, 
                                        null);
            }
            
            // 메인 배경 이미지도 준비
            loadTextureList.Add(retImage);
        }
        
        /// <summary>
        /// Task 1 loads the IngameLoadingAsyncResources scene and waits until it is done and no
        /// pause is active. It then finds that object by name and copies its seven atlas references
        /// into Datas for later tasks.
        /// </summary>
        private IEnumerator OnLoading_1_LoadScene(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            //- 리소스가 들어있는 IngameLoadingAsyncResources 씬 로드한다
            var asyncOper = UnityExtension.LoadSceneAsync("IngameLoadingAsyncResources", true);
            // The loop goes on while paused or still loading, so it ends only when both are clear;
            // cancellation is checked every frame.
            do {
                yield return wfef;
                
                // 외부 종료 체크
                if(CancellableSignal.IsCanceled(signal) == true) {
                    yield break;
                }
            } while((Client.instance.isPaused == true) || (asyncOper.isDone == false));
            
            // 받아온 리소스들을 IngameLoadingDatas에 뿌린다
            Datas.LoadedIngameResources = GameObject.Find("IngameLoadingAsyncResources").GetComponent<IngameLoadingAsyncResources>();
            
            // 접근 속도를 줄이기 위해 로컬 변수로 만들어둔다
            Datas.LoadedIngameAtlas1 = Datas.LoadedIngameResources.IngameAtlas1;
            Datas.LoadedIngameAtlas2 = Datas.LoadedIngameResources.IngameAtlas2;
            Datas.LoadedIngameAtlas3 = Datas.LoadedIngameResources.IngameAtlas3;
            Datas.LoadedIngameAtlas4 = Datas.LoadedIngameResources.IngameAtlas4;
            Datas.LoadedIngameAtlas5 = Datas.LoadedIngameResources.IngameAtlas5;
            Datas.LoadedIngameAtlas6 = Datas.LoadedIngameResources.IngameAtlas6;
            Datas.LoadedIngameAtlas7 = Datas.LoadedIngameResources.IngameAtlas7;
        }
        
        /// <summary>
        /// Task 2 polls the requested textures until each is done. It copies each card image into
        /// its sprite rectangle in a pixel copy of atlas 4 and keeps the last texture as the
        /// background. At the end it writes the pixel array back and uploads it once.
        /// </summary>
        private IEnumerator OnLoading_2_CardTexture_WaitAndBind(CancellableSignal signal, List<WWWFile.Result> loadTextureList)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            //- 준비된 카드 이미지로 아틀라스 데이터 업데이트
            
            int curLoadCount = 0;
            
            // 이 아틀라스는 무조건 4번임
            UIAtlas atlas = Datas.LoadedIngameAtlas4;
            // The atlas pixels are read once into a CPU array, and every card is merged into this
            // array before the single SetPixels32 and Apply at the end.
            Texture2D cardAtlasTexture = atlas.texture as Texture2D;
            Color32[] atlasPixels = cardAtlasTexture.GetPixels32();
            int atlasWidth = cardAtlasTexture.width;
            int atlasHeight = cardAtlasTexture.height;
            int x = 0, y = 0;
            // Each card image is copied as an 85 × 120 block at its sprite position.
            int cardW = 85;
            int cardH = 120;
            
            // 모두 준비될 때까지 대기
            do {
                curLoadCount = 0;
                // Entries consumed in an earlier pass are null and count as done, and each pass
                // recounts from zero. Example: with 7 entries, 2 consumed earlier and 1 finishing
                // now, the pass ends at 3 and the outer loop repeats.
                for(var i=0; i<loadTextureList.Count; ++i) {
                    WWWFile.Result ret = loadTextureList[i];
                    
                    // 중도 삭제됨
                    if(ret == null) {
                        ++curLoadCount;
                        continue;
                    }
                    
                    if(ret.Value.IsDone == true) {
                        if(ret.Value.IsSucceed == true) {
                            Texture2D texture = ret.Value.Texture;
                            // The background is the list's last entry because task 0 appends it
                            // after all card requests.
                            if((loadTextureList.Count - 1) == i) {
                                Datas.LoadedBG = texture;
                            }
                            else {
                                // Sprite name for slot i is "c" plus a two-digit index, so slot 3
                                // gives "c03", the same names task 3 builds.
                                string key = string.Format("c{0:D2}", i);
                                UIAtlas.Sprite spr = atlas.GetSprite(key);
                                Rect rect = spr.outer;
                                x = Mathf.RoundToInt(rect.xMin);
                                // Turns rect.yMax into a row counted from the bottom, the row
                                // order GetPixels32 uses. Example: atlas height 1024 and yMax 240
                                // give y = 784.
                                y = atlasHeight - Mathf.RoundToInt(rect.yMax);
                                
                                Color32[] cardPixels = texture.GetPixels32();
                                ImageMerger.SetPixels32_src32(atlasPixels, atlasWidth, x, y, cardW, cardH, cardPixels, 0, 0, texture.width);
                            }
                        }
                        else {
                            // A failed load is only logged; that slot keeps the atlas's existing
                            // pixels and still counts as done.
                            Debug.LogError(string.Format("bad file (or not exists) = {0}, path = {1}", ret.Key, ret.Value.FilePath));
                        }
                        
                        // Each result is closed and nulled once consumed, so later passes skip it
                        // and its texture is merged only once.
                        loadTextureList[i].Close();
                        loadTextureList[i] = null;
                        ++curLoadCount;
                        
                        // Example: 3 of 7 entries consumed give a sub-progress of 3/7, about 0.43.
                        UpdateSubProgress(curLoadCount / (float)loadTextureList.Count);
                        
                        // 일시 정지 체크
                        do {
                            yield return wfef;
                            
                            // 외부 종료 체크
                            if(CancellableSignal.IsCanceled(signal) == true) {
                                yield break;
                            }
                        } while(Client.instance.isPaused == true);
                    }
                }
                
                UpdateSubProgress(curLoadCount / (float)loadTextureList.Count);
                
                // 일시 정지 체크
                do {
                    yield return wfef;
                    
                    // 외부 종료 체크
                    if(CancellableSignal.IsCanceled(signal) == true) {
                        yield break;
                    }
                } while(Client.instance.isPaused == true);
                
            } while(curLoadCount != loadTextureList.Count);
            
            // 텍스쳐 업데이트 (밀도가 높은 편)
            cardAtlasTexture.SetPixels32(atlasPixels);
            // Apply uploads the merged pixels; until it runs, the atlas texture still shows its
            // original images.
            cardAtlasTexture.Apply();
            
            // The list is emptied after the merge, then unused assets are unloaded and a
            // collection runs.
            loadTextureList.Clear();
            
            UnityExtension.UnloadUnusedAndGC();
        }
        
        /// <summary>
        /// Task 3 builds the per-slot ingame card list with null for empty slots and a list of slot
        /// indexes put in random order. It then collects the atlas 4 sprite for each slot, yielding
        /// a frame per sprite.
        /// </summary>
        private IEnumerator OnLoading_3_CardTexture_RandomSorting(CancellableSignal signal, InventoryControl.GroupItem gi)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            //- 카드 데이터를 로딩
            {
                // The rave bonus level is the group's theme level.
                Datas.LoadedRaveBonus = gi.ThemeLevel;
                
                // 카드 정보입력
                Datas.LoadedCardList.Clear();
                int cardCount = gi.Group.MemberCount;
                FastArray<InventoryControl.CardItem> cardItems = gi.CardItemList;
                for(var i=0; i<cardCount; ++i) {
                    InventoryControl.CardItem cardItem = cardItems[i];
                    if(cardItem != null) {
                        IngameView.IngameCard ingameCard = new IngameView.IngameCard();
                        ingameCard.Grade                = (int)cardItem.Grade;
                        ingameCard.Level                = cardItem.Level;
                        ingameCard.Score                = cardItem.Score;
                        ingameCard.Energy               = cardItem.Energy;
                        // A card gets the rave bonus effect only when its own theme code equals
                        // the group's theme code.
                        ingameCard.IsRaveBonusEffect    = (gi.ThemeCode == cardItem.Card.Theme.Code);
                        Datas.LoadedCardList.Add(ingameCard);
                    }
                    else {
                        // Null keeps the slot position, so index i in LoadedCardList lines up with
                        // sprite i and with the indexes in LoadedCardRandomList.
                        Datas.LoadedCardList.Add(null);
                    }
                }
                
                // 카드 인덱스 준비
                Datas.LoadedCardRandomList.Clear();
                // Slot indexes 0 to count-1 are listed, then reordered by a comparison that
                // returns a random -1, 0 or 1.
                for(var i=0; i<cardCount; ++i) {
                    Datas.LoadedCardRandomList.Add(i);
                }
                Datas.LoadedCardRandomList.Sort(delegate(int l, int r) {
                    return UnityEngine.Random.Range(-1, 2);
                });
            }
            
            // Builds "c00", "c01" and so on by cutting the builder back to its leading 'c' and
            // appending the two-digit index on each pass.
            StringBuilder sbCard = new StringBuilder(16);
            sbCard.Append('c');
            
            Datas.LoadedCardAtlasSprites.Clear();
            {
                int cardCount = gi.Group.MemberCount; 

                for(var i=0; i<cardCount; ++i) {
                    sbCard.Length = 1;
                    sbCard.Append(i.ToString("D2"));
                    string cardSprName = sbCard.ToString();
                    UIAtlas.Sprite spr = Datas.LoadedIngameAtlas4.GetSprite(cardSprName);
                    
                    Datas.LoadedCardAtlasSprites.Add(spr);
                    
                    // Uses i before the increment, so with 6 slots the last report is 5/6.
                    UpdateSubProgress((float)i / (float)cardCount);
                    
                    // 일시 정지 체크
                    do {
                        yield return wfef;
                        
                        // 외부 종료 체크
                        if(CancellableSignal.IsCanceled(signal) == true) {
                            yield break;
                        }
                    } while(Client.instance.isPaused == true);
                }
            }
        }
        
        #endregion
        
        #region Task - 이펙트 시각화 데이터
        
        private IEnumerator OnLoading_4_SpecialNotes_SubTask_Icon(CancellableSignal signal, UIAtlas atlas, Texture2D hudAtlasTexture, Color32[] atlasPixels, int atlasWidth, int atlasHeight, IngameLoadingGemData.Item gemLoadingInfo)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            if((gemLoadingInfo.resource == null) || (gemLoadingInfo.resource.Length == 0)) {
                yield break;
            }
            
            // 젬에 대한 아이콘 캐시 파일 경로 및 원본 경로를 만든다
            string url              = gemLoadingInfo.icon;
            string filePath         = AssetControl.MakeGemIconPath(gemLoadingInfo.slot);
            string version          = UriQuery.ExtractQueryText(gemLoadingInfo.icon);
            
            // 리소스를 로딩한다
            WWWFile.Result ret = WWWFile.LoadFrom_File_or_Location(
                                        WWWFile.TYPE.Texture, 
                                        filePath, 
                                        version, 
                                        WWWFile.Location.CreateAuto(filePath, url, version), 
                                        16u, 
                                        WWWFile.ORDER.OrderIn, 
                                        null);
            
            // 리소스를 로딩하기를 대기한다
            
            float waitTime = 2f;            // 진행률 표시 기준 시간
            float checkTime = Time.time;    // 대기 시작 시간 누적
            
            do {
                UpdateSubProgress(0.75f * Mathf.Clamp01((Time.time - checkTime) / waitTime));
                
                // 일시 정지 체크
                do {
                    yield return wfef;
                    
                    // 외부 종료 체크
                    if(CancellableSignal.IsCanceled(signal) == true) {
                        yield break;
                    }
                } while(Client.instance.isPaused == true);
            } while(ret.Value.IsDone == false);
            
            UpdateSubProgress(0.8f);
            
            // 일시 정지 체크
            do {
                yield return wfef;
                
                // 외부 종료 체크
                if(CancellableSignal.IsCanceled(signal) == true) {
                    yield break;
                }
            } while(Client.instance.isPaused == true);
            
            // 받아온 데이터를 아틀라스Texture에 기입한다
            if(ret.Value.IsSucceed == true) {
                int x = 0, y = 0;
                int iconW = 80;
                int iconH = 76;
                
                var texture = ret.Value.Texture;
                var key     = string.Format("nsi{0}", gemLoadingInfo.slot + 1);
                var spr     = atlas.GetSprite(key);
                var rect    = spr.outer;
                x = Mathf.RoundToInt(rect.xMin);
                y = atlasHeight - Mathf.RoundToInt(rect.yMax);
                
                Color32[] cardPixels = texture.GetPixels32();
                ImageMerger.SetPixels32_src32(atlasPixels, atlasWidth, x, y, iconW, iconH, cardPixels, 0, 0, texture.width);
            }
            // 로딩 실패
            else {
                Debug.LogError(string.Format("bad file (or not exists) = {0}, path = {1}", ret.Key, ret.Value.FilePath));
                // 실패해도 끝
            }
            
            // 로딩 End
            ret.Close();
            
            UpdateSubProgress(1.0f);
            
            // 일시 정지 체크
            do {
                yield return wfef;
                
                // 외부 종료 체크
                if(CancellableSignal.IsCanceled(signal) == true) {
                    yield break;
                }
            } while(Client.instance.isPaused == true);
        }
        
        private IEnumerator OnLoading_4_SpecialNotes_SubTask(CancellableSignal signal, UIAtlas atlas, Texture2D noteAtlasTexture, Color32[] atlasPixels, int atlasWidth, int atlasHeight, IngameLoadingGemData.Item gemLoadingInfo)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            if((gemLoadingInfo.resource == null) || (gemLoadingInfo.resource.Length == 0)) {
                yield break;
            }
            
            float progressLength = progressNext - progressBegin;
            
            float progressNextKeep = progressNext;
            float progressNextSub = progressBegin;
            FastArray<WWWFile.Result> loadTextureList = new FastArray<WWWFile.Result>(gemLoadingInfo.resource.Length);
            
            // % 0.25
            SetupProgress(progressNextSub = progressLength * 0.25f);
            
            // 이펙트 이미지를 로딩 목록에 담는다
            for(var i=0; i<gemLoadingInfo.resource.Length; ++i) {
                string uri = gemLoadingInfo.resource[i];
                if(string.IsNullOrEmpty(uri) == true) {
                    loadTextureList.Add(null);
                }
                else {
                    var filePath = AssetControl.MakeGemNotePath(gemLoadingInfo.slot, i);
                    var version  = UriQuery.ExtractQueryText(uri);
                    
                    var ret      = WWWFile.LoadFrom_File_or_Location(
                                        WWWFile.TYPE.Texture, 
                                        filePath, 
                                        version, 
                                        WWWFile.Location.CreateAuto(filePath, uri, version), 
                                        16u, 
                                        WWWFile.ORDER.OrderIn, 
                                        null);
                    loadTextureList.Add(ret);
                    
                    UpdateSubProgress((i + 1) / (float)gemLoadingInfo.resource.Length);
                    
                    // 일시 정지 체크
                    do {
                        yield return wfef;
                        
                        // 외부 종료 체크
                        if(CancellableSignal.IsCanceled(signal) == true) {
                            yield break;
                        }
                    } while(Client.instance.isPaused == true);
                }
            }
            
            SetupProgress(progressNextSub = progressNextKeep);
            
            // 모두 준비될 때까지 대기
            int x = 0, y = 0;
            int noteW = 212;
            int noteH = 116;
            int curLoadCount = 0;
            do {
                curLoadCount = 0;
                for(var i=0; i<loadTextureList.Count; ++i) {
                    WWWFile.Result ret = loadTextureList[i];
                    
                    // 중도 삭제됨
                    if(ret == null) {
                        ++curLoadCount;
                        continue;
                    }
                    
                    if(ret.Value.IsDone == true) {
                        if(ret.Value.IsSucceed == true) {
                            var texture = ret.Value.Texture;
                            var key     = string.Format("ns{0}{1}", gemLoadingInfo.slot + 1, i + 1);
                            var spr     = atlas.GetSprite(key);
                            var rect    = spr.outer;
                            x = Mathf.RoundToInt(rect.xMin);
                            y = atlasHeight - Mathf.RoundToInt(rect.yMax);
                            
                            Color32[] cardPixels = texture.GetPixels32();
                            ImageMerger.SetPixels32_src32(atlasPixels, atlasWidth, x, y, noteW, noteH, cardPixels, 0, 0, texture.width);
                        }
                        else {
                            Debug.LogError(string.Format("bad file (or not exists) = {0}, path = {1}", ret.Key, ret.Value.FilePath));
                        }
                        
                        loadTextureList[i].Close();
                        loadTextureList[i] = null;
                        ++curLoadCount;
                        
                        UpdateSubProgress(curLoadCount / (float)loadTextureList.Count);
                        
                        // 일시 정지 체크
                        do {
                            yield return wfef;
                            
                            // 외부 종료 체크
                            if(CancellableSignal.IsCanceled(signal) == true) {
                                yield break;
                            }
                        } while(Client.instance.isPaused == true);
                    }
                }
                
                UpdateSubProgress(curLoadCount / (float)loadTextureList.Count);
                
                // 일시 정지 체크
                do {
                    yield return wfef;
                    
                    // 외부 종료 체크
                    if(CancellableSignal.IsCanceled(signal) == true) {
                        yield break;
                    }
                } while(Client.instance.isPaused == true);
                
            } while(curLoadCount != loadTextureList.Count);
            
            loadTextureList.Clear();
        }
        
        private IEnumerator OnLoading_4_SpecialNotes(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            // 슬롯별 이펙트 데이터 생성
            Datas.LoadedGemData = IngameLoadingGemData.Instance;
            Datas.LoadedGemData.Clear();
            
            // 젬 카운트 0
            IngameView.GemSpecialCount = IngameView.GemNormalCount = IngameView.GemEvent1Count = IngameView.GemEvent2Count = 0;
            
            int activeSlotCount = 0;
            DateTime now = TimeControl.RealTime;
            
            UnityEngine.Random.seed = (int)SEQ.seq.seq_platform_time_ms();
            for(int i=0; i<Datas.LoadedGemData.Items.Length; ++i) {
                IngameLoadingGemData.Item gemLoadingInfo = Datas.LoadedGemData.Items[i];
            }
            
            // 이펙트 이미지를 포함하는 아틀라스 준비
            UIAtlas noteAtlas = Datas.LoadedIngameAtlas1;
            Texture2D noteAtlasTexture = noteAtlas.texture as Texture2D;
            Color32[] noteAtlasPixels = noteAtlasTexture.GetPixels32();
            int noteAtlasWidth = noteAtlasTexture.width;
            int noteAtlasHeight = noteAtlasTexture.height;
            bool noteAtlasChanged = false;
            UIAtlas hudAtlas = Datas.LoadedIngameAtlas5;
            Texture2D hudAtlasTexture = hudAtlas.texture as Texture2D;
            Color32[] hudAtlasPixels = hudAtlasTexture.GetPixels32();
            int hudAtlasWidth = hudAtlasTexture.width;
            int hudAtlasHeight = hudAtlasTexture.height;
            bool hudAtlasChanged = false;
            
            float progressLength = progressNext - progressBegin;
            float progressLengthSliced = progressLength / activeSlotCount;
            
            float progressNextSub = progressBegin;
            for(int i=0; i<Datas.LoadedGemData.Items.Length; ++i) {
                IngameLoadingGemData.Item gemLoadingInfo = Datas.LoadedGemData.Items[i];
                
                if(gemLoadingInfo.isActive == false) {
                    continue;
                }
                
                if(string.IsNullOrEmpty(gemLoadingInfo.icon) == true) {
                    SetupProgress(progressNextSub = progressNextSub + progressLengthSliced);
                    {
                        var enumerator = OnLoading_4_SpecialNotes_SubTask(signal, noteAtlas, noteAtlasTexture, noteAtlasPixels, noteAtlasWidth, noteAtlasHeight, gemLoadingInfo);
                        while(enumerator.MoveNext()) {
                            // 일시 정지 체크
                            do {
                                yield return enumerator.Current;
                                
                                // 외부 종료 체크
                                if(CancellableSignal.IsCanceled(signal) == true) {
                                    yield break;
                                }
                            } while(Client.instance.isPaused == true);
                        }
                    }
                    noteAtlasChanged = true;
                } else {
                    SetupProgress(progressNextSub = progressNextSub + (progressLengthSliced * 0.8f));
                    {
                        var enumerator = OnLoading_4_SpecialNotes_SubTask(signal, noteAtlas, noteAtlasTexture, noteAtlasPixels, noteAtlasWidth, noteAtlasHeight, gemLoadingInfo);
                        while(enumerator.MoveNext()) {
                            // 일시 정지 체크
                            do {
                                yield return enumerator.Current;
                                
                                // 외부 종료 체크
                                if(CancellableSignal.IsCanceled(signal) == true) {
                                    yield break;
                                }
                            } while(Client.instance.isPaused == true);
                        }
                    }
                    noteAtlasChanged = true;
                    
                    SetupProgress(progressNextSub = progressNextSub + (progressLengthSliced * 0.2f));
                    {
                        var enumerator = OnLoading_4_SpecialNotes_SubTask_Icon(signal, hudAtlas, hudAtlasTexture, hudAtlasPixels, hudAtlasWidth, hudAtlasHeight, gemLoadingInfo);
                        while(enumerator.MoveNext()) {
                            // 일시 정지 체크
                            do {
                                yield return enumerator.Current;
                                
                                // 외부 종료 체크
                                if(CancellableSignal.IsCanceled(signal) == true) {
                                    yield break;
                                }
                            } while(Client.instance.isPaused == true);
                        }
                    }
                    hudAtlasChanged = true;
                }
            }
            
            if(noteAtlasChanged == true) {
                noteAtlasTexture.SetPixels32(noteAtlasPixels);
                noteAtlasTexture.Apply();
            }
            
            if(hudAtlasChanged == true) {
                hudAtlasTexture.SetPixels32(hudAtlasPixels);
                hudAtlasTexture.Apply();
            }
            
            UnityExtension.UnloadUnusedAndGC();
        }
        
        #endregion
        
        #region Task - 오디오 시스템
        
        /// <summary>
        /// Opens a built-in sound effect as a one-shot, calls Play on it with fixed arguments and
        /// appends it to LoadedIngameSfxs, so the array follows call order.
        /// </summary>
        private void OnLoading_5_SoundFx_Func(string soundId)
        {
            MiniAudioCS snd = MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + soundId), false);
            snd.Play(0, 0.5f, 0, false);
            Datas.LoadedIngameSfxs.Add(snd);
        }
        
        /// <summary>
        /// Task 5 opens ten built-in sound effects, one per frame, into a new array with capacity
        /// 11. Sub-progress follows the count, so after the fourth effect it is 4/10 = 0.4.
        /// </summary>
        private IEnumerator OnLoading_5_SoundFx(CancellableSignal signal, params object[] param)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            // A new array is made on each run, replacing any effects from an earlier load.
            Datas.LoadedIngameSfxs = new FastArray<MiniAudioCS>(11);
            
            Action[] funcs = new Action[10];
            funcs[0]    = delegate() { OnLoading_5_SoundFx_Func(AssetControl.SOUND_RAVE1); };
            funcs[1]    = delegate() { OnLoading_5_SoundFx_Func(AssetControl.SOUND_RAVE2); };
            funcs[2]    = delegate() { OnLoading_5_SoundFx_Func(AssetControl.SOUND_RAVE3); };
            funcs[3]    = delegate() { OnLoading_5_SoundFx_Func(AssetControl.SOUND_RAVE4); };
            funcs[4]    = delegate() { OnLoading_5_SoundFx_Func(AssetControl.SOUND_RAVEFAIL); };
            funcs[5]    = delegate() { OnLoading_5_SoundFx_Func(AssetControl.SOUND_PAUSE); };
            funcs[6]    = delegate() { OnLoading_5_SoundFx_Func(AssetControl.SOUND_RESUMEBEEP); };
            funcs[7]    = delegate() { OnLoading_5_SoundFx_Func(AssetControl.SOUND_SELECT); };
            funcs[8]    = delegate() { OnLoading_5_SoundFx_Func(AssetControl.SOUND_CANCEL); };
            funcs[9]    = delegate() { OnLoading_5_SoundFx_Func(AssetControl.SOUND_GAMEOVER); };
            
            for(var i=0; i<funcs.Length; ++i) {
                funcs[i]();
                UpdateSubProgress((float)(i + 1) / (float)(funcs.Length));
                
                // 일시 정지 체크
                do {
                    yield return wfef;
                    
                    // 외부 종료 체크
                    if(CancellableSignal.IsCanceled(signal) == true) {
                        yield break;
                    }
                } while(Client.instance.isPaused == true);
            }
        }
        
        /// <summary>
        /// Task 6 opens the music audio on a worker thread while the coroutine yields frames and
        /// shows a time-based sub-progress. If the open throws, it rolls back and then only yields
        /// until the signal cancels, so the driver never reaches the next task.
        /// </summary>
        private IEnumerator OnLoading_6_Bgm(CancellableSignal signal, MusicControl.Data md)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            //- 음악을 로딩, 캐시를 사용하지 않는 구조에서는 받아서 오픈 ALL
            string audioUri;
            // AutoSync takes its audio from streaming assets; other modes use the installed file
            // behind the music's sound download path.
            if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync) {
                audioUri = MakeFileUrl.Rebuild(string.Format("{0}/sync/sync.a.bytes", Application.streamingAssetsPath));
            }
            else {
                audioUri = WWWFile.DownloadPath.GetFileInstalledUri(md.SoundDownloadPath);
            }

            Thread audioLoadingThread = null;
            bool isAudioLoadAry = false;
            System.Exception audioLoadingException = null;
            {
                // Only Datas.LoadedAudio, the caught exception and the done flag pass between the
                // threads; the flag is set after the attempt whether it succeeded or not.
                audioLoadingThread = new Thread(delegate() {
                    try {
                        Datas.LoadedAudio = MiniAudioCS.OpenOneshot(audioUri, false);
                    } catch(System.Exception e) {
                        audioLoadingException = e;
                    }
                    isAudioLoadAry = true;
                });
                audioLoadingThread.Start();
            }
            
            // Sub-progress is timed, not measured: it fills over 3 s. Example: after 1.5 s it
            // shows 0.5, and after 3 s it stays at 1 until the thread finishes.
            float dummyAudioLoadingStartTime = Time.time;
            float dummyAudioLoadingTime = 3f;
            
            // 무한 대기해본다
            while(isAudioLoadAry == false) {
                UpdateSubProgress(Mathf.Clamp01((Time.time - dummyAudioLoadingStartTime) / dummyAudioLoadingTime));
                
                // 일시 정지 체크
                do {
                    yield return wfef;
                    
                    // 외부 종료 체크
                    if(CancellableSignal.IsCanceled(signal) == true) {
                        yield break;
                    }
                } while(Client.instance.isPaused == true);
            }
            
            if(audioLoadingException != null) {
                Debug.LogError(audioLoadingException);
                Rollback();
                // Yields until the signal reports cancellation, which its predicate does once the
                // current scene is no longer IngameLoading.
                while(CancellableSignal.IsCanceled(signal) == false) {
                    yield return wfef;
                }
                yield break;
            }
        }

        /// <summary>
        /// Task 7 creates the sequence context and opens it, from streaming assets in AutoSync or
        /// from the installed chart for the selected difficulty otherwise. A failure is logged,
        /// rolled back and followed by yields until cancellation, as in task 6.
        /// </summary>
        private IEnumerator OnLoading_7_SeqContext(CancellableSignal signal, MusicControl.Data md)
        {
            bool isSeqFailed = false;
            try {
                //- 작업에 필요한 시퀀서를 로딩
                Datas.LoadedContext = new SEQ.SeqContext();
                //- 비트 데이터를 로딩
                string seqUri;
                if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync) {
                    seqUri = MakeFileUrl.Rebuild(string.Format("{0}/sync/sync.seq", Application.streamingAssetsPath));
                }
                else {
                    seqUri = WWWFile.DownloadPath.GetFileInstalledUri(md.SeqDownloadPath(GameControl.SelectedDifficult));
                }
                // Errors are logged and loading is rolled back, so later steps never use a bad
                // context.
                Datas.LoadedContext.OpenFromUri(seqUri);
            } catch(Exception e) {
                UnityEngine.Debug.LogError(e);
                isSeqFailed = true;
            }
            if(isSeqFailed == true) {
                Rollback();
                while(CancellableSignal.IsCanceled(signal) == false) {
                    yield return 0;
                }
            }
            yield break;
        }
        #endregion

        /// <summary>
        /// Task 8 opens a sequencer over the context from task 7; any exception is only logged and
        /// loading goes on.
        /// </summary>
        private IEnumerator OnLoading_8_SeqSequencer(CancellableSignal signal)
        {
            try {
                //- 시퀀서를 오픈한다
                Datas.LoadedSequencer = new SEQ.SeqSequencer();
                Datas.LoadedSequencer.Open(Datas.LoadedContext, 0, 256);
            } catch(Exception e) {
                UnityEngine.Debug.LogError(e);
            }
            yield break;
        }
        
        #region Task - 게임 플레이의 데이터
        
        /// <summary>
        /// Copies the sequence info and the first tempo entry out of the context's pointers by
        /// value, then sizes every note container from the event count. Example: 900 events give
        /// 900 slots for notes, bottom notes and single notes and 450 for long notes; 6 events
        /// still give 4 long-note slots.
        /// </summary>
        private unsafe void OnLoading_9_NoteCapacity_UnsafeCode()
        {
            //- 노트 정보를 만들 Pool을 준비
            Datas.LoadedSequenceInfo = *Datas.LoadedContext.Info;
            Datas.LoadedTempo = *Datas.LoadedContext.GetTempo(0);
            
            Datas.LoadedNotes = new FastArray<IngameView.Note>(Datas.LoadedSequenceInfo.eventCount);
            Datas.LoadedBottomNotes = new CachedList<IngameView.Note>(Datas.LoadedSequenceInfo.eventCount);
            Datas.LoadedLongNotes = new CachedList<IngameView.LongNoteInfo>(Mathf.Max(4, Datas.LoadedSequenceInfo.eventCount / 2));
            Datas.LoadedSingleNotes = new FastArray<IngameView.Note>(Datas.LoadedSequenceInfo.eventCount);
            // LoadedNotes is also resized to eventCount; task 11 walks it by its Count.
            Datas.LoadedNotes.Resize(Datas.LoadedSequenceInfo.eventCount);
        }
        
        /// <summary>
        /// Task 9 resets the play-note count and builds the containers; errors are only logged.
        /// </summary>
        private IEnumerator OnLoading_9_NoteCapacity(CancellableSignal signal)
        {
            Datas.LoadedPlayNoteCount = 0;
            
            try {
                OnLoading_9_NoteCapacity_UnsafeCode();
            } catch(Exception e) {
                UnityEngine.Debug.LogError(e);
            }
            
            yield break;
        }
        /// <summary>
        /// Marks which of the 13 channels are used according to the chart type. Type 113 marks all
        /// 13, type 107 marks the 7 even channels, and any other type marks channels 0, 4, 8 and
        /// 12.
        /// </summary>
        private void OnLoading_10_PlayNotes_UnsafeCode_Step1(bool[] usedChannels)
        {
            if(Datas.LoadedSequenceInfo.type == 113) {
                usedChannels[0] = usedChannels[1] = usedChannels[2] = usedChannels[3] = usedChannels[4] = usedChannels[5] = usedChannels[6] = usedChannels[7] = usedChannels[8] = usedChannels[9] = usedChannels[10] = usedChannels[11] = usedChannels[12] = true;
            }
            else if(Datas.LoadedSequenceInfo.type == 107) {
                usedChannels[0] = usedChannels[2] = usedChannels[4] = usedChannels[6] = usedChannels[8] = usedChannels[10] = usedChannels[12] = true;
            }
            else {
                usedChannels[0] = usedChannels[4] = usedChannels[8] = usedChannels[12] = true;
            }
        }
        /// <summary>
        /// Task 10 marks the used channels, then processes every sequence event by index with the
        /// note sync and calibration offsets. It yields only every 20 events; example: 100 events
        /// yield at 0, 20, 40, 60 and 80 with sub-progress 0, 0.2, 0.4, 0.6 and 0.8.
        /// </summary>
        private IEnumerator OnLoading_10_PlayNotes(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            bool[] usedChannels = new bool[13];
            OnLoading_10_PlayNotes_UnsafeCode_Step1(usedChannels);
            
            // Both offsets are read once before the loop, so every event uses the same values.
            float noteSync = IngameView.NoteSyncSec;
            float cali = IngameView.CalibrationSec;
            
            for(int i=0, iMax=Datas.LoadedSequenceInfo.eventCount; i<iMax; ++i) {
                OnLoading_10_PlayNotes_UnsafeCode_Step2(usedChannels, i, noteSync, cali);
                
                // 20개마다 갱신
                if((i % 20) == 0) {
                    UpdateSubProgress(i / (float)iMax);
                    
                    // 일시 정지 체크
                    do {
                        yield return wfef;
                        
                        // 외부 종료 체크
                        if(CancellableSignal.IsCanceled(signal) == true) {
                            yield break;
                        }
                    } while(Client.instance.isPaused == true);
                }
            }
        }
        
        /// <summary>
        /// Task 11 walks LoadedNotes and builds a long-note entry from each note marked as a long
        /// start, passing the whole note list. It yields every 10 notes, at indexes 0, 10, 20 and
        /// so on.
        /// </summary>
        private IEnumerator OnLoading_11_LongNotes(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            for(int i=0, iMax=Datas.LoadedNotes.Count; i<iMax; ++i) {
                var note = Datas.LoadedNotes[i];
                if(note.IsLongStart == true) {
                    IngameView.LongNoteInfo.Create(note, Datas.LoadedNotes);
                }
                
                // 10개마다 갱신
                if((i % 10) == 0) {
                    UpdateSubProgress(i / (float)iMax);
                    
                    // 일시 정지 체크
                    do {
                        yield return wfef;
                        
                        // 외부 종료 체크
                        if(CancellableSignal.IsCanceled(signal) == true) {
                            yield break;
                        }
                    } while(Client.instance.isPaused == true);
                }
            }
        }
        
        #endregion
        
        #region Task - 콤보 게이지 값
        
        /// <summary>
        /// Task 12 builds the score table from the play-note count, member count, difficulty and
        /// grade bonus, and then the fever table from the play-note count, one frame apart.
        /// </summary>
        private IEnumerator OnLoading_12_IngameData(CancellableSignal signal, InventoryControl.GroupItem gi)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            // 보너스 기초값
            int startGradeValue = 0;
            // Only a positive grade bonus is used; zero or a negative value starts at 0.
            if(0 < gi.GradeBonusValue) {
                startGradeValue = gi.GradeBonusValue;
            }

            // 점수 관련 데이터 세팅 : 점수 테이블 생성
            IngameView.DIFFICULT_MODE ingameDifficult = IngameView.DIFFICULT_MODE.Easy;
            // Any difficulty other than NORMAL or HARD maps to Easy.
            if(GameControl.SelectedDifficult == Difficult.NORMAL) {
                ingameDifficult = IngameView.DIFFICULT_MODE.Normal;
            }
            else if(GameControl.SelectedDifficult == Difficult.HARD) {
                ingameDifficult = IngameView.DIFFICULT_MODE.Hard;
            }
            Datas.LoadedScore = new IngameView.ScoreData(Datas.LoadedPlayNoteCount, gi.Group.MemberCount, ingameDifficult, startGradeValue);
            UpdateSubProgress(0.45f);
            
            // 일시 정지 체크
            do {
                yield return wfef;
                
                // 외부 종료 체크
                if(CancellableSignal.IsCanceled(signal) == true) {
                    yield break;
                }
            } while(Client.instance.isPaused == true);
            
            // 특효
            Datas.LoadedFeverTable = new IngameView.FeverTableData(Datas.LoadedPlayNoteCount);
            UpdateSubProgress(0.9f);

            // 일시 정지 체크
            do {
                yield return wfef;
                
                // 외부 종료 체크
                if(CancellableSignal.IsCanceled(signal) == true) {
                    yield break;
                }
            } while(Client.instance.isPaused == true);
        }
        
        #endregion

        #region Task - AutoSync : 튜토리얼 이펙트를 비롯한 오브젝트
        /// <summary>
        /// Task 13, queued only in AutoSync, loads the IngameLoadingAsyncAutoSyncObj scene and
        /// reports its progress as sub-progress. It then finds the object by name, sets its scale
        /// to zero and sets the effect language.
        /// </summary>
        private IEnumerator OnLoading_13_AutoSyncObject(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync) {
                //- 리소스가 들어있는 IngameLoadingAsyncAutoSyncObj 씬 로드한다
                var asyncOper = UnityExtension.LoadSceneAsync("IngameLoadingAsyncAutoSyncObj", true);
                do {
                    UpdateSubProgress(asyncOper.progress);
                    
                    // 일시 정지 체크
                    do {
                        yield return wfef;
                        
                        // 외부 종료 체크
                        if(CancellableSignal.IsCanceled(signal) == true) {
                            yield break;
                        }
                    } while(Client.instance.isPaused == true);
                } while(asyncOper.isDone == false);
                
                // 받아온 리소스들을 IngameLoadingDatas에 뿌린다
                Datas.LoadedIngameAutoSyncObj = GameObject.Find("IngameLoadingAsyncAutoSyncObj").GetComponent<IngameLoadingAsyncAutoSyncObj>();
                Datas.LoadedIngameAutoSyncObj.transform.localScale = Vector3.zero;
                
                // 접근 속도를 줄이기 위해 로컬 변수로 만들어둔다
                Datas.LoadedIngameAutoSync = Datas.LoadedIngameAutoSyncObj.Obj;
                
                // 이펙트 언어 설정
                bool isKorean = (LocaleControl.LanguageCode == (int)NetworkContext.LANGUAGE_TYPE.KOREAN) ? true : false;
                // Korean is chosen only when the locale language code equals KOREAN; every other
                // language passes false.
                Datas.LoadedIngameAutoSync.SetLanguage(isKorean);
            }
        }
        #endregion
        
        #region Task - 마무리 (최소 로딩 시간 보장)
        /// <summary>
        /// The last task pads loading out to the minimum time, waits for the network and then
        /// yields one last frame.
        /// </summary>
        private IEnumerator OnLoading_N_FinalCleanup(CancellableSignal signal, float time, float delayManual)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            //- 로딩이 너무 빨리 끝날 경우 최소한의 로딩 UI가 보이도록 추가 시간을 더 준다
            float finalCheckTime = Time.time;
            // The remaining time is whatever is left of delayManual, but never less than 0.2 s.
            // Example: loading started at 10.0 and it is now 11.5, so with delayManual 4 the
            // remaining time is 2.5 s; after 5 s of loading it is 0.2 s.
            float finalDeltaRemain = Mathf.Max(0.2f, delayManual - (finalCheckTime - time));
            float finalDelta = 0;
            // The do-while runs at least one frame even when the remaining time is short.
            do {
                finalDelta = (Time.time - finalCheckTime);
                UpdateSubProgress(finalDelta / finalDeltaRemain);
                
                // 일시 정지 체크
                do {
                    yield return wfef;
                    
                    // 외부 종료 체크
                    if(CancellableSignal.IsCanceled(signal) == true) {
                        yield break;
                    }
                } while(Client.instance.isPaused == true);
            } while(finalDeltaRemain > finalDelta);
            
            //- 네트워크 완료를 대기한다
            
            while(isNetworkDone == false) {
                // 일시 정지 체크
                do {
                    yield return wfef;
                    
                    // 외부 종료 체크
                    if(CancellableSignal.IsCanceled(signal) == true) {
                        yield break;
                    }
                } while(Client.instance.isPaused == true);
            }
            
            //- 마지막 처리
            yield return wfef;
        }
        #endregion
        
        /// <summary>
        /// Final state. It shows full progress, fades to black over 0.7 s and opens the Ingame
        /// scene from the fade callback.
        /// </summary>
        private void SetStateGoToIngame()
        {
            SetState((int)STATE.GoToIngame);
            
            MainView.UpdateProgress(1.0f);
            
            Fade.Out(Color.black, 0.7f, delegate() {
                SceneControl.OpenScene(SceneControl.SCENE_TYPE.Ingame);
            });
        }
        
        /// <summary>
        /// Failure path shared by OnOpen, task 6 and task 7. It marks the network done so waits on
        /// it end, clears Datas and the hidden-game choice, then opens SelectMusic.
        /// </summary>
        private void Rollback()
        {
            // 데이터를 비운다
            isNetworkDone = true;
            Datas.Clear();
            
            // 상점으로 돌아간다
            GameControl.SelectedHiddenGame = null;
            SetStateOpenScene(SceneControl.SCENE_TYPE.SelectMusic);
        }
        
        #endregion
    }
}
