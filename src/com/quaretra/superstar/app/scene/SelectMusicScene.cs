/*
 * Runs the music selection screen: it builds a flat or folder-grouped song list, picks a starting
 * song, plays that song's preview, shows the world and personal records, and leads from the start
 * button into the in-game loading scene. OnOpen wires view events and observers and fills the list
 * data. SetStateWait then waits for the view hierarchy before SetStateWaitDone sizes and scrolls
 * the list. Selection changes go through SelectMusic, and rank replies are dropped when
 * SceneControl.Generation has changed. Starting play runs an install check, an optional download,
 * ticket use and a fade into IngameLoading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.view.selectmusic;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset.custom;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.scene
{
    public class SelectMusicScene : Scene
    {
        SelectMusicView MainView  = null;

        //1.10 - fix it add sound 
        private MiniAudioCS SFXSelectFastest = null;
        /// <summary>
        /// Fast sound handles for select, open and close. OnOpen creates them and OnClose closes
        /// and nulls them. OnSelect plays them directly, while OnBack first checks its handle for
        /// null.
        /// </summary>
        private MiniAudioCS SFXOpenFastest   = null;
        private MiniAudioCS SFXCloseFastest  = null;

        /// <summary>
        /// Values passed to SetState as ints. Wait polls until the view hierarchy is ready,
        /// WaitDone is the idle browsing state, and InstallCheck and GoToIngame run after the start
        /// button is pressed.
        /// </summary>
        public enum STATE
        {
            Wait = 0,
            WaitDone,
            PurchasePopup,
            InstallCheck,
            GoToIngame
        }

        /// <summary>
        /// Incremented once in every OnOpen; being static, it keeps counting across scene
        /// instances.
        /// </summary>
        public static int Generation       = 0;
        /// <summary>
        /// The current list mode. OnOpen always resets it to None and OnSort toggles it between
        /// None and Sort. It decides which folders UpdateSlots opens and which layout
        /// UpdateMusicList uses.
        /// </summary>
        public SelectMusicControl.OPTION SortState { get; set; }
        
        /// <summary>
        /// Folder tag that UpdateSlots opens when the selected song is not yet cleared at the
        /// current difficulty; the header view data gives this folder no emblem.
        /// </summary>
        const int MUSIC_PICKING_FOLDER_TAG = 300000;

        /// <summary>
        /// Tag of the folder most recently chosen to open, with -1 meaning none. It is static, so
        /// it survives closing and reopening the scene. SelectFolder reads it back after the
        /// rebuild to find the opened header again.
        /// </summary>
        static int finalFolderTag          = -1;
        /// <summary>
        /// Progress value shared between two callbacks: the download callback writes it and the
        /// gauge popup's progressCallback reads it. It is reset to 0 at the start of every
        /// InstallMusic.
        /// </summary>
        float downloadProgress             = 0f;
        /// <summary>
        /// Code of the song whose preview is playing, or -1 when none is playing; IsPlayingPreview
        /// compares against it so the same preview is not restarted.
        /// </summary>
        short previewMusicCode             = -1;
        /// <summary>
        /// BgmPlayer handle of the preview, or null when nothing plays; the pause, resume, fade and
        /// stop methods all check it first.
        /// </summary>
        MiniAudioCS previewHandle          = null;
        /// <summary>
        /// The path given to BgmPlayer.Play, kept because StopPreview stops the preview by path
        /// rather than by handle.
        /// </summary>
        string previewPath                 = String.Empty;

        /// <summary>
        /// Fade-out state. While the flag is set, UpdateStopPreviewVolume lowers the start volume
        /// linearly from the start time over the given length and then calls StopPreview, which
        /// clears the flag.
        /// </summary>
        bool isStopPreviewWithFadeOut      = false;
        float stopPreviewWithFadeOutStartSec   = 0;
        float stopPreviewWithFadeOutLengthSec  = 0;
        float stopPreviewWithFadeOutStartVolume = 0;        

        /// <summary>
        /// Order matters here. The view is cast first, then the handlers and observers are
        /// registered. Difficulty, sort mode and slots are set before AutoSelectMusic, because it
        /// picks from SelectMusicControl.DisplayList after UpdateSlots has called
        /// SelectMusicControl.Open. The preview then starts for the chosen song, and SetStateWait
        /// defers list sizing until the view is ready.
        /// </summary>
        protected override void
        OnOpen()
        {
            Capabilities.Add("user-info", string.Empty);
            Capabilities.Add("notification", string.Empty);

            MainView = (SelectMusicView)this.MainViewComponent;

            ++Generation;
            LoadingIndicator.Active();

            MusicControl.UpdateEnabledOrderList();

            GameControl.UnlockMission.Update();

            if (GamePanels.Instance.User)
            {
                // Paired with UnloadTicketBomb in OnClose; Unity's object bool check skips both
                // calls when there is no user panel.
                GamePanels.Instance.User.LoadTicketBomb();
            }

            // Stops every background track so that the only music on this screen is the preview
            // started below.
            BgmPlayer.StopAll();

            // The list panel calls MusicListUpdate for each item it needs drawn, so rows are
            // filled on demand from DisplayList.
            this.MainView.MusicListPanel.OnEventUpdateData = MusicListUpdate;
            this.MainView.SetDifficultTexts(
                new string[] { 
                    LocaleControl.GetString(90103001),
                    LocaleControl.GetString(90103002),
                    LocaleControl.GetString(90103003)
                }
            );

            //1.10
            SFXSelectFastest	= SoundFx.Optimize(AssetControl.SOUND_SELECT);
            SFXOpenFastest		= SoundFx.Optimize(AssetControl.SOUND_SELECT);
            SFXCloseFastest		= SoundFx.Optimize(AssetControl.SOUND_UNEQUIP);



            // Event ids 0 to 5 map to the view's buttons. Handlers 1 and 2 parse the clicked
            // GameObject's name as an integer, so those objects need numeric names or int.Parse
            // throws.
            this.MainView.AddEvent(0, (int evt, GameObject go) => { OnSort(); });
            this.MainView.AddEvent(1, (int evt, GameObject go) => { OnDifficult(int.Parse(go.name)); });
            // The object name is an index in the panel's item space, and subtracting
            // ItemOffsetCount turns it into a DisplayList index. Example: name "7" with
            // ItemOffsetCount 2 selects DisplayList[5].
            this.MainView.AddEvent(2, (int evt, GameObject go) => { OnSelect(int.Parse(go.name) - this.MainView.MusicListPanel.ItemOffsetCount); });
            this.MainView.AddEvent(3, (int evt, GameObject go) => { OnMusicRank(); });
            this.MainView.AddEvent(4, (int evt, GameObject go) => { OnInfo();      });
            this.MainView.AddEvent(5, (int evt, GameObject go) => { OnNext();      });
            this.MainView.BtnNext.Text = LocaleControl.GetString(80104001);

            // Ids 101 to 103 refresh the team info, 301 rebuilds the list, and 212, 213, 401 and
            // 402 refresh the personal record. OnClose unregisters the same pairs, so any id added
            // here needs a matching Unregist there.
            ObserverMap.Regist(101, UpdateTeam);
            ObserverMap.Regist(102, UpdateTeam);
            ObserverMap.Regist(103, UpdateTeam);
            ObserverMap.Regist(301, UpdateMusicListExternal);
            ObserverMap.Regist(212, UpdateSelectMusicRecordViewData_MyRecord);
            ObserverMap.Regist(213, UpdateSelectMusicRecordViewData_MyRecord);

            ObserverMap.Regist(401, UpdateSelectMusicRecordViewData_MyRecord);
            ObserverMap.Regist(402, UpdateSelectMusicRecordViewData_MyRecord);

            // Everything stays hidden until ShowOpen below, which runs after the list data and the
            // selection exist.
            this.MainView.HideAll();
            // Reapplies the stored difficulty, which also refreshes the difficulty buttons and the
            // background movie.
            SetDifficult(GameControl.SelectedDifficult);
            // Sort mode always starts off when the screen opens, so the list first uses the flat
            // EQUIDISTANT layout.
            SetSortState(SelectMusicControl.OPTION.None);
            UpdateSlots(true);
            AutoSelectMusic();
            this.MainView.ShowOpen();
            // When no song is selected, PlayPreview does nothing, because IsPlayingPreview treats
            // null as already playing.
            PlayPreview(GameControl.SelectedMusic);

            // League Weekly Gift Ticket
            if (SceneControl.PrevSceneId == SceneControl.SCENE_TYPE.Result)
            {
                // Runs only after returning from the result scene, and its completion callback
                // does nothing.
                LeagueWeeklyControl.OpenGiftTicket(() =>
                { 
                    // Nothing
                });
            }

            // Entry state of the scene; touch stays blocked until SetStateWaitDone clears
            // IsTouchBlocking.
            SetStateWait();

			// The tutorial view opens only while this PlayerPrefs key is unset, since an unset key
			// reads back as the empty default.
			if (string.Empty == PlayerPrefs.GetString("Tutorial_SelectMusic", string.Empty))
			{
				FstTutorView.Instance.Open();
			}
        }

        /// <summary>
        /// Undoes OnOpen. It stops the preview, unloads the ticket bomb, closes the three sound
        /// handles and unregisters every observer pair, so no observer reaches this closed scene.
        /// The sound fields are nulled after Close, so a repeated close skips them.
        /// </summary>
        protected override void
        OnClose()
        {
            StopPreview();

            if (GamePanels.Instance.User)
            {
                GamePanels.Instance.User.UnloadTicketBomb();
            }
            
            //1.10 Close
            if (SFXSelectFastest != null)
            {
                SFXSelectFastest.Close();
                SFXSelectFastest = null;
            }
            if (SFXOpenFastest != null)
            {
                SFXOpenFastest.Close();
                SFXOpenFastest = null;
            }
            if (SFXCloseFastest != null)
            {
                SFXCloseFastest.Close();
                SFXCloseFastest = null;
            }

            ObserverMap.Unregist(101, UpdateTeam);
            ObserverMap.Unregist(102, UpdateTeam);
            ObserverMap.Unregist(103, UpdateTeam);
            ObserverMap.Unregist(301, UpdateMusicListExternal);
            ObserverMap.Unregist(212, UpdateSelectMusicRecordViewData_MyRecord);
            ObserverMap.Unregist(213, UpdateSelectMusicRecordViewData_MyRecord);

            ObserverMap.Unregist(401, UpdateSelectMusicRecordViewData_MyRecord);
            ObserverMap.Unregist(402, UpdateSelectMusicRecordViewData_MyRecord);

            SceneControl.IsUpdateGC = true;
        }

        /// <summary>
        /// Runs every frame. A preview fade-out only advances here, while this scene is updating.
        /// </summary>
        protected override void
        OnUpdate()
        {
            SleepTimeoutWrapper.UpdateSystemSetting();

            UpdateStopPreviewVolume();
        }

        /// <summary>
        /// Back always leads to the lobby; the close sound plays only if its handle still exists.
        /// </summary>
        protected override void
        OnBack()
        {
            //1.10 Click
            if (SFXCloseFastest != null)
            {
                SFXCloseFastest.Play(1f, 0.5f, 0f, false);
            }
            
            SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby);
        }

        /// <summary>
        /// Enters Wait and hands StateTask a check that moves on to WaitDone once
        /// MainView.IsDoneHierarchy is true. Sizing and scrolling the list have to wait for this
        /// because they work on the view's slots.
        /// </summary>
        void
        SetStateWait()
        {
            SetState((int)STATE.Wait);
            LoadingIndicator.Active();

            StateTask(() =>
            {
                if (this.MainView.IsDoneHierarchy)
                {
                    LoadingIndicator.Complete();
                    SetStateWaitDone();
                }
            });
        }

        /// <summary>
        /// Sizes the list from DisplayList at the current scroll position and reselects and scrolls
        /// to the stored song without animation. It then unblocks touch and closes the fade that
        /// covered the transition.
        /// </summary>
        void
        SetStateWaitDone()
        {
            SetState((int)STATE.WaitDone);
            LoadingIndicator.Active();

            UpdateMusicList();
            UpdateAndScrollToSelectedMusic(false);
            this.MainView.IsTouchBlocking = false;
            SleepTimeoutWrapper.SetSystemSetting();
            LoadingIndicator.Complete();

            Fade.Close();
        }

        /// <summary>
        /// Goes straight to play when every asset of the selected song is installed. Otherwise it
        /// checks reachability. With no network, a popup's OK re-runs this whole check. On mobile
        /// data a warning popup must be confirmed before InstallMusic. On any other connection the
        /// download starts at once.
        /// </summary>
        void
        SetStateInstallCheck()
        {
            SetState((int)STATE.InstallCheck);

            MusicControl.Data md = GameControl.SelectedMusic;
            if (md.IsInstalledAll)
            {
                SetStateGoToIngame();
            }
            else
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    ViewControl.OpenNetworkNotConnectedPopup((pop, btn) =>
                    {
                        if (btn.isOk == true)
                        {
                            SetStateInstallCheck();
                        }
                    });
                }
                else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    ViewControl.OpenDownloadByDataWarningPopup((pop, btn) =>
                    {
                        if (btn.isOk == true)
                        {
                            this.InstallMusic(md);
                        }
                    });
                }
                else
                {
                    this.InstallMusic(md);
                }
            }
        }

        /// <summary>
        /// Starts the download and shows a gauge popup whose progressCallback reads
        /// downloadProgress. A single Params object, p, is shared by the gauge and both result
        /// popups, so the result branches overwrite its fields. On failure, the retry popup calls
        /// InstallMusic again after Wait.Active, which resets progress and builds new params. On
        /// success, OK leads to SetStateGoToIngame.
        /// </summary>
        void
        InstallMusic(MusicControl.Data md)
        {
            downloadProgress = 0;

            GaugePopup.Params p = new GaugePopup.Params();

            // Each call stores the progress; once isDone is true, isFailed chooses between the
            // retry popup and the success popup.
            var signal = AssetControl.DownloadMusic(md, (float progress, bool isDone, bool isFailed) =>
            {
                this.downloadProgress = progress;

                if (isDone)
                {
                    if (isFailed)
                    {
                        Popup d = Popup.Get("Popup_Gauge_Failed");

                        p.icon            = LocaleControl.GetString(120901001);
                        p.title           = LocaleControl.GetString(120902001);
                        p.message         = LocaleControl.GetString(120903001);
                        p.btnOkText	      = LocaleControl.GetString(120904001);
                        p.btnCancelText   = LocaleControl.GetString(120904002);
                        p.isFastRepaint   = true;

                        d.Open(p, (pop, btn) =>
                        {
                            if (btn.isOk == true)
                            {
                                LoadingIndicator.Active();

                                Wait.Active(1, true, _ =>
                                {
                                    LoadingIndicator.Complete();
                                    this.InstallMusic(md);
                                });
                            }
                        });
                    }
                    else
                    {
                        TipPopup succeedPopup = (TipPopup)Popup.Get("Popup_Gauge_Succeed");

                        p.icon            = LocaleControl.GetString(120801001);
                        p.title           = LocaleControl.GetString(120802001);
                        p.btnOkText       = LocaleControl.GetString(120804001);
                        // The invariant "P0" format shows the finished state as "100 %".
                        p.message         = (1f).ToString("P0", CultureInfo.InvariantCulture);
                        p.isFastRepaint   = true;

                        p.isTipGive = false;
                        p.tipLoop = () => { succeedPopup.tip.SetText(ViewControl.GetLoadingTip()); };

                        succeedPopup.Open(p, (pop, btn) =>
                        {
                            if (btn.isOk == true)
                            {
                                LoadingIndicator.Active();

                                Wait.Active(1, true, _ =>
                                {
                                    LoadingIndicator.Complete();

                                    this.SetStateGoToIngame();
                                });
                            }
                        });
                    }
                }
            });

            GaugePopup gaugePopup = (GaugePopup)Popup.Get("Popup_Gauge");

            p.icon            = LocaleControl.GetString(120701001);
            p.title           = LocaleControl.GetString(120702001);
            p.btnCancelText   = LocaleControl.GetString(120704001);
            // Invariant "P" uses two decimals, so this starts the text at "0.00 %"; later,
            // progress 0.456 renders as "45.60 %".
            p.message         = (0).ToString("P", CultureInfo.InvariantCulture);
            // Polled by the gauge popup; it updates the message text and returns the fraction as
            // the gauge value.
            p.progressCallback = (pop) =>
            {
                gaugePopup.MessageText = this.downloadProgress.ToString( "P", CultureInfo.InvariantCulture);
                return this.downloadProgress;
            };
            p.firstTipTerm    = 0;
            p.firstTipText    = null;
            p.isTipGive       = true;
            p.tipTerm         = ViewControl.LoadingTipTerm;
            // Each tip rotation stores the tip text that was shown in firstTipText.
            p.tipLoop         = () => 
                                { 
                                    p.firstTipText = gaugePopup.tip.SetText(ViewControl.GetLoadingTip()); 
                                };

            gaugePopup.Open(p, (pop, btn) =>
            {
                // The close callback ignores which button was pressed and always cancels the
                // download through its signal.
                CancellableSignal.Cancel(signal);
            });
        }

        /// <summary>
        /// Loads summary rank data for the selected song. Once the tutorial is complete, it plays
        /// the start sound and consumes a ticket before GoToIngameStep2. During the tutorial it
        /// goes on without consuming one. OnNext has already blocked this path for a completed
        /// tutorial with no headphones left.
        /// </summary>
        void
        SetStateGoToIngame()
        {
            SetState((int)STATE.GoToIngame);

            DateTime ct = TimeControl.CurrentTime;
            MusicControl.Data md = GameControl.SelectedMusic;

            LoadingIndicator.Active();

            MusicRankingControl.LoadRankData(
                md.Code, 
                true, 
                MusicRank.Type.Summary, 
                (MusicRankingControl.Data rankData) =>
            {
                LoadingIndicator.Complete();

                if (TutorialControl.IsCompleted)
                {
                    //1.10 Click
                    SoundFx.Play(AssetControl.SOUND_START);

                    UserInfo ui = GamePanels.Instance.User;
                    // Passes Headphone minus one as the argument; GoToIngameStep2 runs from the
                    // completion callback.
                    ui.PlayConsumeTicket( (UserControl.Headphone-1), () =>
                    {
                        GoToIngameStep2();
                    });
                }
                else
                {
                    GoToIngameStep2();
                }
            }, true);
        }

        /// <summary>
        /// Sets the static IngameView switches before the scene change so that the next scene finds
        /// them set. Every HUD feature is turned on and sync and custom modes are off.
        /// Invincibility and tutorial play are on only while the tutorial is incomplete.
        /// </summary>
        void
        GoToIngameStep2()
        {
            IngameView.EnableHud = true;
            IngameView.EnableMiss = true;
            IngameView.EnableJudgement = true;
            IngameView.EnableCoolbomb = true;
            IngameView.EnableCoolbombLong = true;
            IngameView.EnableNoteGuide = true;
            IngameView.EnableCardData = true;
            IngameView.EnableCardBonus = true;
            IngameView.EnableCardAction = true;
            IngameView.EnableCardChange = true;
            IngameView.EnableTopScore = true;
            IngameView.EnableMission = true;
            IngameView.EnableRaveAndGauge = true;
            IngameView.EnableRaveFx = true;
            IngameView.EnableRaveParticle = true;
            IngameView.EnableThemeBonus = true;
            IngameView.EnableAnalytics = true;
            IngameView.EnableNetwork = true;

            IngameView.IsSyncMode = false;

            IngameView.IsInvincible = !(TutorialControl.IsCompleted);
            IngameView.IsTutorialPlay = !(TutorialControl.IsCompleted);

            IngameView.IsCustomMode = false;
            IngameView.IsLogin = LoginControl.IsLogined;

            GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;

            // The preview fades over 0.7 s while the screen fades to black over 0.5 s; the scene
            // change happens in the screen fade's completion callback.
            StopPreviewWithFadeOut(0.7f);

            Fade.Out(Color.black, 0.5f, () =>
            {
                if (OutGameMovie.Instance)
                {
                    OutGameMovie.Instance.Close();
                }

                this.SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading);
            });
        }        
        
        /// <summary>
        /// Stores the difficulty globally and highlights button i when (Difficult)i equals it, so
        /// the button array order must follow the enum's values. Null buttons are skipped, and the
        /// background movie is checked again.
        /// </summary>
        void
        SetDifficult(Difficult difficult)
        {
            GameControl.SelectedDifficult = difficult;

            for (int i = 0; i < this.MainView.Difficult.Length; i++)
            {
                if(this.MainView.Difficult[i] != null)
                    this.MainView.Difficult[i].Refresh((GameControl.SelectedDifficult == (Difficult)i));
            }

            UpdateMovie();
        }

        /// <summary>
        /// Records the mode and shows the sort button as pressed for Sort and unpressed for None;
        /// any other option leaves the button as it was.
        /// </summary>
        void
        SetSortState(SelectMusicControl.OPTION sort)
        {
            this.SortState = sort;

            switch (this.SortState)
            {
                case SelectMusicControl.OPTION.None:
                    if (this.MainView.Sort != null)
                        this.MainView.Sort.Refresh(false);
                    break;
                case SelectMusicControl.OPTION.Sort:
                    if (this.MainView.Sort != null)
                        this.MainView.Sort.Refresh(true);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds SelectMusicControl's slot data for the current mode and difficulty. In Sort
        /// mode with a song selected, it opens one folder: the picking folder when the song is not
        /// cleared at this difficulty, otherwise the song's own folder from ToFolderTag. In None
        /// mode, or with no song selected, no folder array is passed.
        /// </summary>
        void
        UpdateSlots(bool isAutoOpenSelectedMusicFolder = true)
        {
            int[] openedFolderTagArray = null;
            if( this.SortState == SelectMusicControl.OPTION.Sort )
            {
                MusicControl.Data md = GameControl.SelectedMusic;
                if (null != md)
                {
                    // 1.75 - 곡 뽑기 및 해금 순서 변경
                    if (false == GameControl.IsCleared(md, GameControl.SelectedDifficult))
                    {
                        finalFolderTag = MUSIC_PICKING_FOLDER_TAG;
                    }
                    else
                    {
                        finalFolderTag = SelectMusicControl.ToFolderTag(md);
                    }

                    // Only a non-negative tag is passed as the open folder, while finalFolderTag
                    // keeps the value either way.
                    if (-1 < finalFolderTag)
                    {
                        openedFolderTagArray = new int[] { finalFolderTag };
                    }
                }
            }
            
            SelectMusicControl.Open(this.SortState, GameControl.SelectedDifficult, openedFolderTagArray);
        }

        /// <summary>
        /// A negative lastPosition, the default, keeps the panel's current scroll position. Sort
        /// mode uses the MERCATOR layout and None the EQUIDISTANT one. The item count comes from
        /// DisplayList, so UpdateSlots has to run first for the count to match the data.
        /// </summary>
        void
        UpdateMusicList(float lastPosition = -1, bool isAnimation = false)
        {
            if (lastPosition < 0)
            {
                lastPosition = this.MainView.MusicListPanel.CurrentScrollPosition;
            }

            this.MainView.MusicListPanel.ListAlgorithm = (this.SortState == SelectMusicControl.OPTION.Sort) ? UIDraggableCircularPanel.LIST_ALGORITHM.MERCATOR : UIDraggableCircularPanel.LIST_ALGORITHM.EQUIDISTANT;
            this.MainView.MusicListPanel.SetItemCount(SelectMusicControl.DisplayList.Count, lastPosition, isAnimation);
            this.MainView.Refresh();
        }

        /// <summary>
        /// Observer handler for list changes made elsewhere; Unity's object bool conversion skips
        /// it once the view or its panel is destroyed.
        /// </summary>
        void
        UpdateMusicListExternal(int evt, object obj)
        {
            if (this.MainView == false || this.MainView.MusicListPanel == false)
            {
                return;
            }

            UpdateSlots(true);
            UpdateMusicList();
        }

        /// <summary>
        /// Called per visible item. offsetIndex indexes DisplayList and controlOriginalArrayIndex
        /// picks the pooled slot object, whose shared param objects are refilled in place instead
        /// of newly allocated.
        /// </summary>
        void
        MusicListUpdate(UIDraggableCircularPanel.OnEventUpdateDataParam e)
        {
            SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[e.offsetIndex];

            SelectMusicSlot s = this.MainView.Slots[e.controlOriginalArrayIndex];

            SelectMusicSlot.Params sp = s.GetSharedParam();
            MusicFoldingOpen.Params sp_headerParam = s.Header.GetSharedParam();
            MusicFoldingClose.Params sp_rewardParam = s.Reward.GetSharedParam();
            SelectMusicObject.Params sp_musicParam = s.Music.GetSharedParam();

            s.Refresh(GetSlotViewData(e.offsetIndex, slot, sp, sp_headerParam, sp_rewardParam, sp_musicParam));
        }

        /// <summary>
        /// Reselects the stored code with force and scrolling, or clears the selection when the
        /// stored code is -1.
        /// </summary>
        void
        UpdateAndScrollToSelectedMusic(bool scrollAnim)
        {
            if (-1 < GameControl.SelectedMusicCode)
            {
                SelectMusic(GameControl.SelectedMusicCode, true, true, scrollAnim);
            }
            else
            {
                DeselectMusic();
            }
        }

        /// <summary>
        /// Chooses the song shown on open, trying in order a song requested from the news, the
        /// unlock mission's song for the current difficulty, and the challenge mission's song. If
        /// all of these are negative, it makes a random pick and then scans the list. It returns
        /// the code and asynchronously loads summary rank data to fill both record panels.
        /// </summary>
        short
        AutoSelectMusic()
        {
            MusicControl.Data md = GameControl.SelectedMusic;

            // Cleared first, so each fallback below runs only while the code is still negative.
            GameControl.SelectedMusicCode = -1;

            //곡 선택 실패시 진행하는 선곡 로직
            if (GameControl.NewsSelectedMusicCode != -1)
            {
                GameControl.SelectedMusicCode = GameControl.NewsSelectedMusicCode;

                //선곡 한뒤 초기값 처리 
                GameControl.NewsSelectedMusicCode = -1;
            }

            if (GameControl.SelectedMusicCode < 0)
            {
                GameControl.SelectedMusicCode = GameControl.UnlockMission.GetMusicCode(GameControl.SelectedDifficult);
            }

            if (GameControl.SelectedMusicCode < 0)
            {
                GameControl.SelectedMusicCode = GameControl.ChallengeMission.MusicCode;
            }

            if (GameControl.SelectedMusicCode < 0)
            {
                if (this.SortState == SelectMusicControl.OPTION.None)
                {
                    // With sorting off, the song of a random display slot; the scan below may then
                    // replace it.
                    md = 0 < SelectMusicControl.DisplayList.Count ? SelectMusicControl.DisplayList[UnityEngine.Random.Range(0, SelectMusicControl.DisplayList.Count)].Music : null;
                    if (null != md) GameControl.SelectedMusicCode = md.Code;
                }
                else
                {
                    // 화면에 열려있는 곡 상자 위치 찾기
                    int headerIndex = SelectMusicControl.FindFirstOpenedHeaderIndex(0, SelectMusicControl.DisplayList.Count);

                    // 열린 곡 상자가 있으면 곡 상자 범위내에서 랜덤하게 선택
                    if (-1 < headerIndex)
                    {
                        SelectMusicControl.Slot headerSlot = SelectMusicControl.DisplayList[headerIndex];
                        SelectMusicControl.FoldableData headerSlotData = (SelectMusicControl.FoldableData)headerSlot.Data;

                        // 랜덤 위치값
                        int randomIndex = UnityEngine.Random.Range(1, headerSlotData.SubSlotCount);

                        SelectMusicControl.Slot target = SelectMusicControl.DisplayList[headerIndex + randomIndex];
                        md = target.Music;
                        if (null != md)
                        {
                            GameControl.SelectedMusicCode = md.Code;
                        }
                    }
                }

                // If the scan finds an unlocked song with no grade at the selected difficulty,
                // that song replaces the earlier pick; unlocked songs that do have a grade are
                // collected here. Example: rows A locked, B graded and C ungraded select C, and B
                // is collected.
                List<MusicControl.Data> unsatisfiedDataList = new List<MusicControl.Data>(MusicControl.Map.Count);

                for (int i = 0; i < SelectMusicControl.DisplayList.Count; i++) 
                {
                    SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[i];
                    md = slot.Music;

                    if ((null != md) && GameControl.IsUnlock(md))
                    {
                        if (false == GameControl.ContainsGradeByDifficult(md.Code, GameControl.SelectedDifficult, false))
                        {
                            GameControl.SelectedMusicCode = md.Code;
                            break;
                        }

                        unsatisfiedDataList.Add(md);
                    }
                }

                // Reached only when nothing has been picked yet. For example, if the random pick
                // found no song and every unlocked song is graded, one collected song is chosen at
                // random.
                if ((GameControl.SelectedMusicCode < 0) && ( 0 < unsatisfiedDataList.Count ))
                {
                    int randomIndex = UnityEngine.Random.Range( 0, unsatisfiedDataList.Count );

                    GameControl.SelectedMusicCode = unsatisfiedDataList[randomIndex].Code;
                }
            }

            // Captures the generation so that a reply arriving after SceneControl.Generation
            // changed is ignored rather than written into a replaced view.
            int gen = SceneControl.Generation;
            MusicRankingControl.LoadRankData(
                GameControl.SelectedMusicCode, 
                false,
                MusicRank.Type.Summary, 
                (MusicRankingControl.Data rankData) =>
            {
                if (gen != SceneControl.Generation) return;

                // Reads SelectedMusicCode when the reply arrives, not the code that was sent with
                // the request.
                Record record = GameControl.GetRecord(GameControl.SelectedMusicCode);
                MusicRankingControl.MusicRanking mr = rankData == null ? null : rankData.CalcWorldRanker(UserControl.Me, record);

                this.MainView.MusicRecord.UpdateWorldRecord(this.GetSelectMusicRecordViewData_WorldRecord(mr, this.MainView.MusicRecord.GetSharedParam()));
                this.MainView.MusicRecord.UpdateMyRecord(this.GetSelectMusicRecordViewData_MyRecord(record, this.MainView.MusicRecord.GetSharedParam()));
            }, true);

            return GameControl.SelectedMusicCode;
        }

        /// <summary>
        /// Does nothing when the code is already selected, unless force is set. A valid code
        /// becomes the selection. If the code is not in the current list, slots and list are
        /// rebuilt, and if it still has no display index the method returns. Otherwise it plays the
        /// preview, refreshes the row, loads rank data, updates team info, scrolls or refreshes,
        /// and sets the start button. A negative code deselects.
        /// </summary>
        void
        SelectMusic(short musicCode, bool force, bool scroll, bool scrollAnim)
        {
            if (force || musicCode != GameControl.SelectedMusicCode)
            {
                GameControl.SelectedMusicCode = musicCode;

                // 곡이 선택 성공 (== -1 이면 곡 선택 실패)
                if (-1 < GameControl.SelectedMusicCode)
                {
                    // A miss from this lookup rebuilds slots and list before the display index is
                    // looked up.
                    int index = SelectMusicControl.FindMusicIndex(GameControl.SelectedMusicCode);
                    if (index == -1)
                    {
                        UpdateSlots(true);
                        UpdateMusicList();
                    }

                    index = SelectMusicControl.MusicCodeToDisplayIndex(musicCode);
                    if (index == -1)
                    {
                        return;
                    }

                    SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[index];

                    MusicControl.Data md = slot.Music;

                    PlayPreview(md);

					// When GetSlot returns null the row refresh is skipped, and the scroll or
					// refresh below redraws the list.
					SelectMusicSlot s = this.MainView.GetSlot(index);
                    
                    if(null != s)
                    {
                        SelectMusicSlot.Params p = GetSlotViewData(index, slot, s.GetSharedParam());
                        s.Refresh(p);
                    }

                    // Same generation guard as in AutoSelectMusic; md is captured, so the reply
                    // always refers to the song selected here.
                    int gen = SceneControl.Generation;
                    MusicRankingControl.LoadRankData(
                        md.Code, 
                        false,
                        MusicRank.Type.Summary,
                        (MusicRankingControl.Data rankData) =>
                    {
                        if (gen != SceneControl.Generation) return;

                        Record record = GameControl.GetRecord(md.Code);
                        MusicRankingControl.MusicRanking mr = rankData == null ? null : rankData.CalcWorldRanker(UserControl.Me, record);

                        this.MainView.MusicRecord.UpdateWorldRecord(this.GetSelectMusicRecordViewData_WorldRecord(mr, this.MainView.MusicRecord.GetSharedParam()));
                        this.MainView.MusicRecord.UpdateMyRecord(this.GetSelectMusicRecordViewData_MyRecord(record, this.MainView.MusicRecord.GetSharedParam()));
                    }, true);

                    UpdateTeam();

                    if (scroll)
                    {
                        this.MainView.ScrollTo(index, scrollAnim);
                    }
                    else
                    {
                        this.MainView.Refresh();
                    }

                    this.SetButton(slot);
                }
                else
                {
                    DeselectMusic();
                }
            }
        }

        /// <summary>
        /// Hides the start button, then shows it enabled for an unlocked song. A locked BASE song
        /// shows it, but enabled only when the song is the current unlock mission target or in open
        /// state. Locked songs of any other type keep the button hidden.
        /// </summary>
        private void SetButton(SelectMusicControl.Slot slot)
        {
            this.MainView.BtnNext.transform.gameObject.SetActive(false);
      
            DateTime ct = TimeControl.CurrentTime;
            var isUnlock = GameControl.IsUnlock(slot.Music);

            if (isUnlock)
            {
                this.MainView.BtnNext.transform.gameObject.SetActive(true);
                this.MainView.BtnNext.IsEnable = true;
            }
            else
            {
                switch (slot.Music.MusicType)
                {
                    case MusicType.BASE:
                        if (GameControl.UnlockMission.GetMusicCode(GameControl.SelectedDifficult) == slot.Music.Code || GameControl.IsMusicOpenState(slot.Music))
                        {
                            this.MainView.BtnNext.transform.gameObject.SetActive(true);
                            this.MainView.BtnNext.IsEnable = true;
                        }
                        else
                        {
                            this.MainView.BtnNext.transform.gameObject.SetActive(true);
                            this.MainView.BtnNext.IsEnable = false;
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the selection and resets both record panels with null data, so they show
        /// placeholder texts. It also empties the info panel and disables the start button. The
        /// preview fades only when stopMusic is true.
        /// </summary>
        void
        DeselectMusic(bool stopMusic = false)
        {
            if (stopMusic)
            {
                StopPreviewWithFadeOut(0.7f);
            }

            GameControl.SelectedMusicCode = -1;

            this.MainView.MusicRecord.UpdateWorldRecord(this.GetSelectMusicRecordViewData_WorldRecord(null, this.MainView.MusicRecord.GetSharedParam()));
            this.MainView.MusicRecord.UpdateMyRecord(this.GetSelectMusicRecordViewData_MyRecord(null, this.MainView.MusicRecord.GetSharedParam()));

            this.MainView.MusicInfo.UpdateInfo(null);
            this.MainView.EnableStartButton(false);
            this.MainView.Refresh();
        }

        /// <summary>
        /// Opens or closes a folder and rebuilds the list at an adjusted scroll position. Opening
        /// passes only this folder's tag, so any other open folder closes. When a folder above the
        /// tapped header was open, its rows disappear and the position moves up by their size.
        /// Opening then selects the first row under the new header. Closing deselects only when the
        /// selected song is no longer listed.
        /// </summary>
        void
        SelectFolder(int slotIndex, SelectMusicControl.Slot slot, bool open)
        {
            SelectMusicControl.FoldableData data = (SelectMusicControl.FoldableData)slot.Data;
            float lastPosition = this.MainView.MusicListPanel.CurrentScrollPosition;

            // 곡 목록 폴더 열고 닫기
            int[] openedFolderTagArray= null;
            if (open)
            {
                finalFolderTag = data.FolderTag;
                openedFolderTagArray = new int[] { finalFolderTag };

                // 열려 있는 곡 상자 중 선택한 곡 상자 위 쪽에 있는 곡 상자가 있다면 벗어나 차지하는 곡 갯수 만큼 추가 이동할 범위 추가
                int openedFolderHeaderIndex = SelectMusicControl.FindFirstOpenedHeaderIndex(0, SelectMusicControl.DisplayList.Count);
                if (-1 != openedFolderHeaderIndex && openedFolderHeaderIndex < slotIndex)
                {
                    SelectMusicControl.Slot openedFolderHeaderSlot = SelectMusicControl.DisplayList[openedFolderHeaderIndex];
                    SelectMusicControl.FoldableData headerSlotData = (SelectMusicControl.FoldableData)openedFolderHeaderSlot.Data;
                    int offsetIndex = headerSlotData.SubSlotCount + 1; // +1 은 곡 상자가 차지하는 곡 갯수(곡 상자 갯수 같이 밀리므로 +1 해줍니다.)
                    // Example: ItemSize 120 and an open folder above with 4 sub slots give
                    // offsetIndex 5, so the position moves back by 600 and the tapped header keeps
                    // its place.
                    lastPosition -= (this.MainView.MusicListPanel.ItemSize * offsetIndex);
                }
            }            

            SelectMusicControl.Open(this.SortState, GameControl.SelectedDifficult, openedFolderTagArray);
            UpdateMusicList(lastPosition, true);

            // 곡상자가 열릴 때는 선택한 곡 상자의 첫 번째 곡 자동 선택
            // 곡상자가 닫히면 현재 선택한 곡이 열려있는 곡 목록 내에 있는지 검사한 뒤 선택 해제 해줍니다.
            if (open)
            {
                // The header index is found again by tag because the rebuild shifted the indices;
                // the row after it is the folder's first entry.
                slotIndex = SelectMusicControl.FindHeaderIndex(finalFolderTag);
                SelectMusicControl.Slot target = SelectMusicControl.DisplayList[slotIndex + 1];
                MusicControl.Data md = target.Music;
                if (null != md)
                {
                    SelectMusic(md.Code, true, true, true);
                }
                else
                {
                    this.DeselectMusic();
                }
            }
            else
            {
                short musicCode = GameControl.SelectedMusicCode;
                if (SelectMusicControl.FindMusicIndex(musicCode) == -1)
                {
                    this.DeselectMusic();
                }
            }
        }

        /// <summary>
        /// Restarts only for a different song. It stops the old preview, resolves the installed
        /// file URI of the song's preview download path, plays that through BgmPlayer, and clears
        /// any fade in progress.
        /// </summary>
        void
        PlayPreview(MusicControl.Data md)
        {
            if (!IsPlayingPreview(md))
            {
                StopPreview();

                previewMusicCode = md.Code;
                previewPath = WWWFile.DownloadPath.GetFileInstalledUri(md.SoundPreviewDownloadPath);
                previewHandle = BgmPlayer.Play(previewPath, true, 1, true);
                isStopPreviewWithFadeOut = false;
            }
        }

        /// <summary>
        /// Returns true for null, so callers that pass no song skip playback.
        /// </summary>
        bool
        IsPlayingPreview(MusicControl.Data md)
        {
            return md != null ? previewMusicCode == md.Code : true;
        }

        /// <summary>
        /// Pauses through MiniAudioCS on the stored handle; does nothing when there is no preview.
        /// </summary>
        void
        PausePreview()
        {
            if (previewHandle != null)
            {
                MiniAudioCS.Pause(previewHandle.Handle);
            }
        }

        /// <summary>
        /// Counterpart of PausePreview, likewise doing nothing when there is no preview.
        /// </summary>
        void
        ResumePreview()
        {
            if (previewHandle != null)
            {
                MiniAudioCS.Resume(previewHandle.Handle);
            }
        }

        /// <summary>
        /// Stops by the stored path and resets all preview state, including any fade, so
        /// PlayPreview can start again even for the same song.
        /// </summary>
        void
        StopPreview()
        {
            if (previewHandle != null)
            {
                bool flag = BgmPlayer.Stop(previewPath);
                previewHandle = null;
                previewPath = String.Empty;
                previewMusicCode = -1;
                isStopPreviewWithFadeOut = false;
            }
        }

        /// <summary>
        /// Starts a fade only when a preview exists. A preview whose volume is already zero or
        /// below stops at once, since there is nothing left to lower.
        /// </summary>
        void
        StopPreviewWithFadeOut(float length)
        {
            if (previewHandle != null)
            {
                isStopPreviewWithFadeOut = true;
                stopPreviewWithFadeOutStartSec = Time.time;
                stopPreviewWithFadeOutLengthSec = length;
                stopPreviewWithFadeOutStartVolume = MiniAudioCS.GetVolume(previewHandle.Handle);

                if (0.0f >= stopPreviewWithFadeOutStartVolume)
                    StopPreview();
            }
        }

        /// <summary>
        /// t is the elapsed time divided by the length. Example with length 0.7 s and start volume
        /// 0.8: at 0.35 s, t is 0.5 and the volume is 0.4; from 0.7 s on, StopPreview ends the
        /// preview.
        /// </summary>
        void
        UpdateStopPreviewVolume()
        {
            if (isStopPreviewWithFadeOut)
            {
                float ct = Time.time;
                float dt = ct - stopPreviewWithFadeOutStartSec;
                float t = dt / stopPreviewWithFadeOutLengthSec;

                if (t >= 1.0f)
                {
                    StopPreview();
                }
                else
                {
                    float reverseT = 1.0f - t;
                    float volume = stopPreviewWithFadeOutStartVolume * reverseT;
                    MiniAudioCS.SetVolume(previewHandle.Handle, volume);
                }
            }
        }

        /// <summary>
        /// Opens the select-music movie only when a different movie is focused, so repeated calls
        /// do not restart it.
        /// </summary>
        void
        UpdateMovie()
        {
            OutGameMovie movie = GamePanels.Instance.Movie;
            ViewControl.MOVIE_TYPE movieType = ViewControl.GetMovieType(SceneControl.SCENE_TYPE.SelectMusic);
            if ((int)movieType != movie.Focused)
            {
                movie.Open((int)movieType, true);
            }
        }

        /// <summary>
        /// The default arguments let this serve both as an observer callback and as a direct call;
        /// Unity's bool checks skip it while the view or info panel is gone.
        /// </summary>
        void
        UpdateTeam(int evt = 0, object obj = null)
        {
            if (this.MainView && this.MainView.MusicInfo)
            {
                this.MainView.MusicInfo.UpdateInfo(this.GetInfoViewData(GameControl.SelectedMusic, this.MainView.MusicInfo.GetSharedParam()));
            }
        }

        /// <summary>
        /// Loads full rank data for the selected song, refreshes both record panels, then preloads
        /// each listed ranker's profile texture before opening the record popup. With no song
        /// selected nothing happens. A stale reply stops after hiding the loading indicator, and
        /// missing rank data stops after updating the panels.
        /// </summary>
        void
        DoOpenMusicRanking()
        {
            MusicControl.Data md = GameControl.SelectedMusic;
            if (null != md)
            {
                int gen = SceneControl.Generation;

                LoadingIndicator.Active();
                MusicRankingControl.LoadRankData(
                    md.Code, 
                    true,
                    MusicRank.Type.Full, 
                    (MusicRankingControl.Data rankData) =>
                {
                    LoadingIndicator.Complete();
                    if (gen != SceneControl.Generation) return;

                    Record record = GameControl.GetRecord(md.Code);

                    //1.80 점령군 기능
                    MusicRankingControl.MusicRanking mr = rankData == null ? null : rankData.CalcWorldRanker(UserControl.Me, record);

                    this.MainView.MusicRecord.UpdateWorldRecord(this.GetSelectMusicRecordViewData_WorldRecord(mr, this.MainView.MusicRecord.GetSharedParam()));
                    this.MainView.MusicRecord.UpdateMyRecord(this.GetSelectMusicRecordViewData_MyRecord(record, this.MainView.MusicRecord.GetSharedParam()));

                    if (rankData == null) return;

                    List<WWWFile.DownloadPath> downloadPathList = new List<WWWFile.DownloadPath>();
                    foreach (MusicRankingControl.MusicRanking r in rankData.List)
                    {
                        AssetControl.AddPathSafe(downloadPathList, (WWWFile.DownloadPath)ViewControl.ToProfilePath(r.ProfileArtistCode));
                    }

                    AssetControl.PreloadTexture(downloadPathList, () =>
                    {
                        LoadingIndicator.Complete();

                        MusicRecordPopup.Params p = new MusicRecordPopup.Params();

                        Record r = GameControl.GetRecord(md.Code);

                        p.BrokenRecord = false;
                        // With both a world ranker and a record, this is true when the world score
                        // is below the personal high score; otherwise it is true when a record has
                        // a positive high score. Example: world 900,000 and mine 950,000 give
                        // true.
                        p.BrokenRecord = (rankData.WorldRanker != null && r != null) ? (rankData.WorldRanker.Score < r.highscore ? true : false) : ((r != null && r.highscore > 0) ? true : false);
                        p.icon = LocaleControl.GetString(80401001);
                        p.title = LocaleControl.GetString(80402001);
                        p.btnOkText = LocaleControl.GetString(80404001);

                        p.useBtnX = true;
                        p.musicData = rankData.Music;
                        p.rankingData = rankData;

                        Popup.OpenByScene("Popup_Music_Record", p);
                    });
                }, true);
            }
        }

        /// <summary>
        /// Toggles between None and Sort, then rebuilds slots, resizes the list and reselects the
        /// stored song without animation, in that order, so the list matches the new data.
        /// </summary>
        void
        OnSort()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            this.SetSortState((SortState == SelectMusicControl.OPTION.Sort) ? SelectMusicControl.OPTION.None : SelectMusicControl.OPTION.Sort);
            UpdateSlots(true);
            UpdateMusicList();
            UpdateAndScrollToSelectedMusic(false);
        }

        /// <summary>
        /// Index 0, 1 and 2 play their own sound and choose EASY, NORMAL and HARD; any other index
        /// falls back to EASY without a sound. The same rebuild sequence as in OnSort follows.
        /// </summary>
        void
        OnDifficult(int index)
        {
            Difficult newDifficult = Difficult.EASY;

            switch (index)
            {
                case 0:
                    //sound
                    SoundFx.Play(AssetControl.SOUND_EASY);
                    newDifficult = Difficult.EASY;
                    break;

                case 1:
                    //sound
                    SoundFx.Play(AssetControl.SOUND_NORMAL);
                    newDifficult = Difficult.NORMAL;
                    break;

                case 2:
                    //sound
                    SoundFx.Play(AssetControl.SOUND_HARD);
                    newDifficult = Difficult.HARD;
                    break;
            }

            SetDifficult(newDifficult);
            UpdateSlots(true);
            UpdateMusicList();
            UpdateAndScrollToSelectedMusic(false);
        }

        /// <summary>
        /// A music row plays the select sound and selects its song without force, so tapping the
        /// already selected song changes nothing else. A Header or Reward row flips its folder
        /// based on IsOpened and plays the open or close sound.
        /// </summary>
        void
        OnSelect(int slotIndex)
        {
            SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[slotIndex];
            
            //1.10 - open/close sound fix
            if (slot.Type == SelectMusicControl.TYPE.Music)
            {
                SFXSelectFastest.Play(1f, 0.5f, 0f, false);

                this.SelectMusic(slot.Music.Code, false, true, true);
            }
            else if (slot.Type == SelectMusicControl.TYPE.Header || slot.Type == SelectMusicControl.TYPE.Reward)
            {
                SelectMusicControl.FoldableData data = (SelectMusicControl.FoldableData)slot.Data;

                bool isOpen = !data.IsOpened;

                if (isOpen)
                {
                    SFXOpenFastest.Play(1f, 0.5f, 0f, false);
                }
                else
                {
                    SFXCloseFastest.Play(1f, 0.5f, 0f, false);
                }

                SelectFolder(slotIndex, slot, isOpen);
            }
        }

        void
        OnMusicRank()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            this.DoOpenMusicRanking();
        }

        /// <summary>
        /// Hands the selected song's group to the inventory scene through InventoryControl before
        /// switching scenes.
        /// </summary>
        void
        OnInfo()
        {
            //1.10 Click
            SoundFx.Play(AssetControl.SOUND_SELECT);

            InventoryControl.SelectedGroupCode = GameControl.SelectedMusic.GroupCode;
            LoadingIndicator.Active();
            this.SetStateOpenScene(SceneControl.SCENE_TYPE.Inventory);
        }

        /// <summary>
        /// Once the tutorial is complete, having no headphones opens a shortage popup whose action
        /// opens the ticket shop; otherwise the install check starts. During the tutorial no ticket
        /// check is made.
        /// </summary>
        void
        OnNext()
        {
            //1.10 Click
            SoundFx.Play(AssetControl.SOUND_SELECT);

            //1.20 Edit Tutorial
            if (TutorialControl.IsCompleted && UserControl.Headphone <= 0)
            {
                ViewControl.OpenTicketShortagePopup(() =>
                {
                    ViewControl.OpenShop(ShopPopup.TYPE.Ticket); 
                });
            }
            else
            {
                this.SetStateInstallCheck();
            }
        }

        /// <summary>
        /// Fills a slot's params, reusing shared when it is given. type starts as the slot's TYPE
        /// value. A Header slot becomes 0 with header data when its folder is open, and 1 with
        /// folded data when it is closed. A Music slot gets music data, and other slot types carry
        /// only their type.
        /// </summary>
        SelectMusicSlot.Params
        GetSlotViewData(int slotIndex, SelectMusicControl.Slot slot, SelectMusicSlot.Params shared = null, MusicFoldingOpen.Params headerShared = null, MusicFoldingClose.Params rewardShared = null, SelectMusicObject.Params musicShared = null)
        {
            SelectMusicSlot.Params p = shared != null ? shared : new SelectMusicSlot.Params();
            p.type = (int)slot.Type;

            switch (slot.Type)
            {
                case SelectMusicControl.TYPE.Header:
                    SelectMusicControl.FoldableData data = (SelectMusicControl.FoldableData)slot.Data;

                    if (data.IsOpened)
                    {
                        p.headerParam = GetFoldingHeaderViewData(slot, headerShared);
                        p.type = 0;
                    }
                    else
                    {
                        p.rewardParam = GetFoldingRewardViewData(slot, rewardShared);
                        p.type = 1;
                    }

                    break;

                case SelectMusicControl.TYPE.Music:
                    p.musicParam = GetMusicViewData(slotIndex, slot, musicShared);
                    break;
            }

            return p;
        }

        /// <summary>
        /// Fields are filled only for Header slots, and other slots get the params back unchanged.
        /// The picking folder has no emblem, other folders use their group's large emblem, and the
        /// counts and stars come from FoldableData.
        /// </summary>
        MusicFoldingOpen.Params
        GetFoldingHeaderViewData(SelectMusicControl.Slot slot, MusicFoldingOpen.Params shared = null)
        {
            MusicFoldingOpen.Params p = shared != null ? shared : new MusicFoldingOpen.Params();

            if (slot.Type == SelectMusicControl.TYPE.Header)
            {
                SelectMusicControl.FoldableData musicData = (SelectMusicControl.FoldableData)slot.Data;

                //emblempath. 이제 같은 그룹이 들어오니까 그룹 eblm 출력만 해주면됨
                if (musicData.FolderTag != MUSIC_PICKING_FOLDER_TAG)
                {
                    p.emblem = slot.GroupItem.Group.EmblemLargeImageDownloadPath;
                }
                else
                {
                    p.emblem = (WWWFile.DownloadPath)null;
                }

                p.ID = musicData.FolderTag.ToString();

                p.playListTitle = LocaleControl.GetString(80103007);
                p.playListCount = musicData.SubSlotCount.ToString();
                p.starTextCurrent = musicData.StarCurrent;
                p.starTextMax = musicData.StarMax;
            }
            return p;
        }

        /// <summary>
        /// Builds the same data as the open header, but a non-Header slot yields null instead of
        /// params.
        /// </summary>
        MusicFoldingClose.Params
        GetFoldingRewardViewData(SelectMusicControl.Slot slot, MusicFoldingClose.Params shared = null)
        {
            MusicFoldingClose.Params p = shared != null ? shared : new MusicFoldingClose.Params();

            if (slot.Type == SelectMusicControl.TYPE.Header)
            {
                SelectMusicControl.FoldableData musicData = (SelectMusicControl.FoldableData)slot.Data;

                //emblempath. 이제 같은 그룹이 들어오니까 그룹 eblm 출력만 해주면됨
                if (musicData.FolderTag != MUSIC_PICKING_FOLDER_TAG)
                {
                    p.emblem = slot.GroupItem.Group.EmblemLargeImageDownloadPath;
                }
                else
                {
                    p.emblem = (WWWFile.DownloadPath)null;
                }

                p.ID = musicData.FolderTag.ToString();

                p.playListTitle = LocaleControl.GetString(80103007);
                p.playListCount = musicData.SubSlotCount.ToString();                
                p.starTextCurrent = musicData.StarCurrent;
                p.starTextMax = musicData.StarMax;
                return p;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads FoldableRewardData. Gold, Cash and Ticket each show Quantity with comma
        /// separators, and any other type leaves text as it already was in the params.
        /// </summary>
        SelectMusicReward.Params
        GetRewardViewData(SelectMusicControl.Slot slot, SelectMusicReward.Params shared = null)
        {
            SelectMusicReward.Params p = shared != null ? shared : new SelectMusicReward.Params();

            SelectMusicControl.FoldableRewardData foldableRewardData = (SelectMusicControl.FoldableRewardData)slot.Data;
            p.type = foldableRewardData.RewardType;

            p.headersText = new string[2];
            p.headersText[0] = LocaleControl.GetString(80703004);
            p.headersText[1] = LocaleControl.GetString(80703005);
            p.barText = LocaleControl.GetString(80703006);

            switch (p.type)
            {
                case SelectMusicReward.TYPE.Gold:
                    p.text = foldableRewardData.Quantity.ToCommaSeparatedString();
                    break;

                case SelectMusicReward.TYPE.Cash:
                    p.text = foldableRewardData.Quantity.ToCommaSeparatedString();
                    break;

                case SelectMusicReward.TYPE.Ticket:
                    p.text = foldableRewardData.Quantity.ToCommaSeparatedString();
                    break;
            }

            return p;
        }

        /// <summary>
        /// A song is locked unless it is unlocked or in open state. The mission mark goes to the
        /// unlock mission's song at this difficulty. The challenge mark goes only to non-mission
        /// songs that are the challenge target at this difficulty with tries left, and it carries
        /// TryCount.
        /// </summary>
        SelectMusicObject.Params
        GetMusicViewData(int slotIndex, SelectMusicControl.Slot slot, SelectMusicObject.Params shared = null)
        {
            SelectMusicObject.Params p = shared != null ? shared : new SelectMusicObject.Params();

            MusicControl.Data musicData = slot.Music;

            p.isSelected = GameControl.SelectedMusicCode == musicData.Code;
            p.isLocked = !(GameControl.IsUnlock(musicData));

            // 곡 잠금 해제 & 선곡 미션
            if (GameControl.IsMusicOpenState(musicData))
            {
                p.isLocked = false;
            }

            p.isMission = false;
            if (GameControl.UnlockMission.GetMusicCode(GameControl.SelectedDifficult) == musicData.Code)
            {
                p.isMission = true;
            }

            p.isChallenge = false;
            if (p.isMission == false
                && GameControl.ChallengeMission.IsMision(musicData, GameControl.SelectedDifficult)
                && GameControl.ChallengeMission.TryCount > 0
                )
            {
                p.isChallenge = true;
                p.challengeCount = GameControl.ChallengeMission.TryCount;
            }
            

            p.memberGrade = (int)musicData.MusicType;            
            switch (musicData.MusicType)
            {
                case MusicType.BASE:
                    break;
                default:
                    break;
            }

            p.musicParam = ViewControl.GetMusicObjectViewData(musicData, null);
            return p;
        }

        /// <summary>
        /// Returns null when no song is given. Otherwise it builds one card per artist of the
        /// song's group, pairing artist i with card item i, so both lists must line up in order and
        /// length. The grade bonus shows with a plus sign only when positive. Theme levels 1 to 3
        /// pick a locale text, and other levels leave themeText unchanged.
        /// </summary>
        SelectMusicInfo.Param
        GetInfoViewData(MusicControl.Data musicData, SelectMusicInfo.Param shared = null)
        {
            if (null != musicData)
            {
                SelectMusicInfo.Param p = shared != null ? shared : new SelectMusicInfo.Param();

                InventoryControl.GroupItem groupItem = InventoryControl.FindToGroupItem(musicData.GroupCode);
                FastArray<InventoryControl.CardItem> cardDataList = groupItem.CardItemList;
                GroupControl.Data groupData = groupItem.Group;
                FastArray<ArtistControl.Data> globalCodeList = groupData.ArtistList;

                p.MemberCount = globalCodeList.Count;
                p.MemberDatas = new CardObject.Params[p.MemberCount];

                for (int i = 0; i < globalCodeList.Count; ++i)
                {
                    p.MemberDatas[i] = ViewControl.GetCardViewData(CardControl.SIZE.Small, cardDataList[i], globalCodeList[i], null);
                }

                p.isGrade = 0 < groupItem.GradeBonusValue;
                if (p.isGrade)
                {
                    p.isGrade = true;
                    p.gradeBonusSign = "+";
                    p.gradeBonusValue = groupItem.GradeBonusValue;
                }

                switch (groupItem.ThemeLevel)
                {
                    case 1:
                        p.themeText = LocaleControl.GetString(10600101);
                        break;
                    case 2:
                        p.themeText = LocaleControl.GetString(10600102);
                        break;
                    case 3:
                        p.themeText = LocaleControl.GetString(10600103);
                        break;
                }

                return p;
            }
            return null;
        }
        
        /// <summary>
        /// A ranker with a zero score keeps its name but shows the placeholder score. With no
        /// ranker, both name and score are placeholders. Without a user, the face path uses code
        /// -1.
        /// </summary>
        SelectMusicRecord.Param
        GetSelectMusicRecordViewData_WorldRecord(MusicRankingControl.MusicRanking wr, SelectMusicRecord.Param shared = null)
        {
            SelectMusicRecord.Param p = shared != null ? shared : new SelectMusicRecord.Param();

            bool isExist = wr != null && wr.Score > 0;
            p.nickname = wr != null ? wr.Name : LocaleControl.GetString(80303001);
            p.isNumberScore = isExist;
            p.score = isExist && wr != null ? wr.Score.ToCommaSeparatedString() : LocaleControl.GetString(80303002);
            p.facePath = ViewControl.ToProfilePath(wr != null && wr.User != null ? wr.ProfileArtistCode : (short)-1);
            return p;
        }

        /// <summary>
        /// Shows a placeholder name when UserControl.IsOpened is false. The score appears only when
        /// highscore is positive, while the button is enabled for any existing record, even one
        /// with a zero score.
        /// </summary>
        SelectMusicRecord.Param
        GetSelectMusicRecordViewData_MyRecord(Record record, SelectMusicRecord.Param shared = null)
        {
            SelectMusicRecord.Param p = shared != null ? shared : new SelectMusicRecord.Param();

            bool isExist = record != null && record.highscore > 0;
            p.nickname = UserControl.IsOpened == false ? LocaleControl.GetString(80303001) : UserControl.Nickname;
            p.isNumberScore = isExist;
            p.score = isExist ? record.highscore.ToCommaSeparatedString() : LocaleControl.GetString(80303002);
            p.facePath = ViewControl.ToProfilePath(UserControl.ProfileArtistCode);
            p.btnEnabled = (null != record);
            
            return p;
        }

        /// <summary>
        /// Observer handler that refreshes only the personal record panel for the selected song and
        /// does nothing while the selection is -1.
        /// </summary>
        void
        UpdateSelectMusicRecordViewData_MyRecord(int type, object arg)
        {
            if (GameControl.SelectedMusicCode != -1)
            {
                Record record = GameControl.GetRecord(GameControl.SelectedMusicCode);
                this.MainView.MusicRecord.UpdateMyRecord(this.GetSelectMusicRecordViewData_MyRecord(record, this.MainView.MusicRecord.GetSharedParam()));
            }
        }
    }
}
