/*
 * Runs the lobby as a chain of states. OnOpen wires the view's button events and three observers,
 * refreshes the news list, then starts the tutorial check. From there most steps call the next
 * SetState method from a popup or network callback: tutorial star selection and account choice,
 * polling until view and news are ready, message fetch, the optional weekly league reward
 * sequence, attendance, weekly rank, and finally LeagueDone, which fills and shows the ranking
 * panel. LoadingIndicator is activated before each request and completed in its callback. OnClose
 * undoes OnOpen's observer and ticket-bomb setup, and OnUpdate keeps the message mark and league
 * countdown current.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.event_meta;


using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.model;
using com.quaretra.superstar.app.control.contents.model;

using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.control.contents.model.theme;

namespace com.quaretra.superstar.app.scene
{
    /// <summary>
    /// A Scene whose lifecycle hooks OnOpen, OnClose, OnUpdate and OnBack drive the state chain
    /// below; every private method assumes OnOpen has already assigned MainView.
    /// </summary>
    public class LobbyScene : Scene
    {
        /// <summary>
        /// Each SetState method stores one of these values, cast to int, before it starts its step.
        /// The numbers in the trailing comments follow declaration order, so inserting a member
        /// shifts the value of every member after it.
        /// </summary>
        public enum STATE : int
        {
            WaitForSelectStar,      // 뉴스, 랭킹, 스타 정보를 갱시해야 하는 상태 0
            Wait,                   // 씬이 열린 상태 1
            WaitDone,               // 모든 것이 끝난 상태 2
            Message,                // 메시지 조회하는 상태 3
            League_Weekly_Reward,                    // 4
            League_Weekly_Reward_Ranking,            // 5
            League_Weekly_Reward_Result,            // 6
            League_Weekly_Reward_Receipt,           // 7
            League_Weekly_Rank,     // 조회 8
            AttendancePopup,			// 9
            PurchasePopup, //10
            LeagueDone,         //11
        }

        /// <summary>
        /// Starts true and is cleared only when the star-selection popup opens during an unfinished
        /// tutorial.
        /// </summary>
        private bool isSelectStarDone = true;

        /// <summary>
        /// Assigned once in OnOpen by casting MainViewComponent; every handler and state method
        /// reads the view through this property.
        /// </summary>
        public com.quaretra.superstar.app.view.main.LobbyView MainView { get; private set; }

        /// <summary>
        /// Gate read by the SetStateWait check together with MainView.IsDoneHierarchy; UpdateNews
        /// clears it and sets it again around the list rebuild.
        /// </summary>
        private bool isDoneNews = false;
        /// <summary>
        /// Midnight at the start of the day after the scene object is created; for example, a
        /// CurrentTime of 14:30 gives 00:00 of the following day.
        /// </summary>
        private DateTime refreshTime = TimeControl.CurrentTime.Date.AddDays(1);
        /// <summary>
        /// Shared by the two closures in InstallMusic: the download callback writes it and the
        /// gauge popup's progressCallback reads it. It is reset to 0 at each install start.
        /// </summary>
        private float downloadProgress;

        /// <summary>
        /// Wires the view before any state runs, so the buttons are live while the loading
        /// indicator is up. The state chain begins only after the news list is built.
        /// </summary>
        protected override void OnOpen()
        {
            BgmPlayer.PlaySingle(AssetControl.BGM_MAIN, true, 1.0f, true, true);

            Capabilities.Add("user-info", string.Empty);
            Capabilities.Add("notification", string.Empty);

            // The User panel is tested before LoadTicketBomb; OnClose calls UnloadTicketBomb under
            // the same test, so the two stay paired.
            if (GamePanels.Instance.User)
            {
                GamePanels.Instance.User.LoadTicketBomb();
            }

            // An explicit cast, so a main view component that is not a LobbyView throws
            // InvalidCastException here, before any event is wired.
            MainView = (LobbyView)MainViewComponent;

            GameControl.NewsSelectedMusicCode = -1; // Clear NewsSelectedMusic

            // Each AddEvent maps one LobbyView.EVENT id to a handler. The lambdas receive the
            // event id and the source GameObject, but only GameNews and RankItem pass the
            // GameObject on.
            MainView.AddEvent((int)LobbyView.EVENT.Inventory,
                (int evt, GameObject go) => {
                    OnInventory();
                });

            MainView.AddEvent((int)LobbyView.EVENT.Shop,
                (int evt, GameObject go) =>
                {
                    OnShop();
                });

            MainView.AddEvent((int)LobbyView.EVENT.Message,
                (int evt, GameObject go) =>
                {
                    OnMessage();
                });

            MainView.AddEvent((int)LobbyView.EVENT.Next,
                (int evt, GameObject go) =>
                {
                    OnNext();
                });

            MainView.AddEvent((int)LobbyView.EVENT.GameNews,
                (int evt, GameObject go) =>
                {
                    OnGameNews(go);
                });
            MainView.AddEvent((int)LobbyView.EVENT.RankItem,
                (int evt, GameObject go) =>
                {
                    OnRankItem(go);

                });
            MainView.AddEvent((int)LobbyView.EVENT.opeHelp,
                (int evt, GameObject go) =>
                {
                    OnHelp();
                });


            // Sets the initial state of the new-message mark; OnUpdate later only switches it on,
            // never off.
            MainView.BtnMessageNewMark.gameObject.SetActive(MessageControl.IsNewMark);

            MainView.AddEvent((int)LobbyView.EVENT.GameExit,
                (int evt, GameObject go) => {
                    OnExitGame();
                });

            // INBOX and ITEM both go to OnUpdateUserInfo. OnClose unregisters the same three
            // delegates, so the pairs must change together.
            ObserverMap.Regist((int)OBSERVER.INBOX, OnUpdateUserInfo);
            ObserverMap.Regist((int)OBSERVER.ITEM, OnUpdateUserInfo);
            ObserverMap.Regist((int)OBSERVER.NEWS, OnUpdateNewInfo);

            MainView.BtnInventoryText.text = LocaleControl.GetString(30204001);
            MainView.BtnShopText.text = LocaleControl.GetString(30204002);
            MainView.BtnMessageText.text = LocaleControl.GetString(30204003);
            MainView.BtnMissionText.text = LocaleControl.GetString(30204005);
            MainView.BtnNext.Text = LocaleControl.GetString(30103001);

            // Trophy and class name are shown from the data held now and set again in
            // SetStateLeagueDone, after the reward and rank requests may have updated them.
            MainView.League.mainTexture = LeagueWeeklyControl.LargeTrophy;
            MainView.title.text = LeagueWeeklyControl.ClassName;

            // The ranking panel and top layout stay hidden until SetStateLeagueDone has filled the
            // group view and calls ShowRankingPanel and ShowTopLayout.
            MainView.HideRankingPanel();
            MainView.HideTopLayout();

            // Completed in SetStateWaitDone, or earlier in the tutorial branch of
            // SetStateWaitForSelectStar before the star-selection popup opens.
            LoadingIndicator.Active();

            Fade.Close();
            
            // UpdateNews runs synchronously, so isDoneNews is already true when the SetStateWait
            // check first looks at it.
            UpdateNews();
            
            SetStateWaitForSelectStar();
        }

        /// <summary>
        /// Rebuilds NewsControl's display list between clearing and setting isDoneNews. It is
        /// called again from SetStateLeagueDone to refresh the list after the league steps.
        /// </summary>
        private void UpdateNews()
        {
            isDoneNews = false;

            var now = TimeControl.CurrentTime;

		    NewsControl.UpdateDisplayList();
            
            isDoneNews = true;
        }

        /// <summary>
        /// Chooses between star selection and the normal lobby flow. Only an unfinished tutorial at
        /// step None or START opens the star-selection popup; a finished tutorial, or any later
        /// step, goes straight to SetStateWait.
        /// </summary>
        private void SetStateWaitForSelectStar()
        {
            SetState((int)STATE.WaitForSelectStar);

            if(TutorialControl.IsCompleted == false)
            {                
                if(TutorialControl.Step == TutorialStep.None || TutorialControl.Step == TutorialStep.START)
                {
                    // The indicator is completed so the popup can be used. The popup callback
                    // activates it again before reporting the tutorial step.
                    LoadingIndicator.Complete();
                    isSelectStarDone = false;

                    // Synchronize runs only from step None; a tutorial already at START skips it
                    // and opens the popup directly.
                    if(TutorialControl.Step == TutorialStep.None)
                    {
                        TutorialControl.Synchronize();
                    }
                    // The callback ignores which button closed the popup; every close continues to
                    // SetTutorialCompleteAndReceiveCard.
                    EditPopup.OpenSelectStarPopup(false,null, (Popup pop, Popup.Result btn) =>
                    {
                        LoadingIndicator.Active();
                        SetTutorialCompleteAndReceiveCard();
                        
                    });
                }
                else
                {
                    SetStateWait();    
                }
            
            }
            else
            {
                SetStateWait();
            }
 
        }

        /// <summary>
        /// Reports the step as PROFILE_SETTING, then shows the reward cards the server returns
        /// before the account choice. If the call fails or returns no rewards, the account choice
        /// opens directly.
        /// </summary>
        private void SetTutorialCompleteAndReceiveCard()
        {
            LoadingIndicator.Active();

            // Sent to the server as a short. TutorialControl.Step takes this value only when the
            // request succeeds.
            TutorialStep nextStep = TutorialStep.PROFILE_SETTING;

            Game.tutorialStepComplete((Client.NetworkHandler handle) => {

                    LoadingIndicator.Complete();

                    if(handle.isSucceed)
                    {                        
                        TutorialControl.Step = nextStep;
                        
                        // The response's result is turned back into text with ToString and parsed
                        // as a list of RecentProvide entries.
                        var providesFromServer = JsonConvert.DeserializeObject<List<RecentProvide>>(handle.response.result.ToString());

                        // 튜토리얼 스타 선택 시 지급되는 보상 확인
                        if(providesFromServer.Count > 0)
                        {
                            // Clear runs before AddRewards so the reward view shows only these
                            // packs. The same "tutorialNormalCardPack30" key is passed to
                            // AddRewards and to Open below, and the two must match.
                            List<ProvideControl.Data> nPacks = ProvideControl.CreateList(providesFromServer);

                            ProvideControl.Clear();
                            // 튜토리얼 카드 획득 연출
                            ProvideControl.AddRewards(nPacks, "tutorialNormalCardPack30");

                            string title = LocaleControl.GetString(120101001);
                            string icon = LocaleControl.GetString(120102001);
                            string message = LocaleControl.GetString(120104001);

                            // 튜토리얼 카드 획득
                            ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.Card,title ,icon , message));
                            // The account choice opens only after the card-reward view closes.
                            ProvideControl.Open(() =>
                            {

                                NewGame_AccountConfirm();

                            }, "tutorialNormalCardPack30");
                        }
                        else
                        {
                            NewGame_AccountConfirm();
                        }

                    }
                    else
                    {
                        NewGame_AccountConfirm();
                    }
                }, (short)nextStep);

        }

        /*
            ================================================================================================================
            신규 계정 생성
            ================================================================================================================
         */
        private void NewGame_AccountConfirm()
        {

            // Two-button choice. Ok records a member login, sets LoginControl.CreNow and continues
            // the lobby flow. Cancel reports PROFILE_SETTING again and, on success, resets local
            // state and returns to the Title scene.
            Popup.Params popupParams = new Popup.Params();

            // 아이콘
            popupParams.icon = LocaleControl.GetString(20801001);

            // 계정 선택
            popupParams.title = LocaleControl.GetString(20802001);

            // 안내 문구
            popupParams.message = LocaleControl.GetString(20803001);

            // Okay 버튼 문구
            popupParams.btnOkText = LocaleControl.GetString(20804001);

            // Cancel 버튼 문구
            popupParams.btnCancelText = LocaleControl.GetString(20804002);

            Popup.Open("Popup_Notice_2Btn", popupParams, (Popup pop, Popup.Result btn) => {

                

                // 가입하기 버튼 (기존 계정으로 가입!)
                if (btn.isOk)
                {
                    // Records the member choice with SetUserCohortVariable and TrackEvent before
                    // the flow continues.
                    SYSALIXTapjoyControl.SetUserCohortVariable(2, "Member");
                    SYSALIXTapjoyControl.TrackEvent("Login", "Member", 1);
                    LoginControl.CreNow = true;

                    // Joins the normal flow at Wait, so the message, league and attendance steps
                    // follow as for any finished tutorial.
                    SetStateWait();

                }
                // 닉네임 설정하기
                else
                {
                    LoadingIndicator.Active();
                    TutorialStep nextStep = TutorialStep.PROFILE_SETTING;

                    // Reports the same PROFILE_SETTING step that SetTutorialCompleteAndReceiveCard
                    // already sent, this time before leaving the lobby.
                    Game.tutorialStepComplete((Client.NetworkHandler handle) => {
                        
                        // On failure the loading indicator is completed and the account choice
                        // opens again.
                        if(handle.isSucceed)
                        {
                            // 아바타 업로드가 필요하다
                            LoginControl.bResetCard = true;
                            // Empties the local card storage before InventoryControl.Open runs, so
                            // the inventory starts from no cached cards.
                            Storage<long, Card>.Clear();
                            InventoryControl.Open();
                            // Step None makes the next lobby open take the star-selection branch
                            // again, including TutorialControl.Synchronize.
                            TutorialControl.Step = TutorialStep.None;
                            // Increments the counter before the Title scene opens.
                            UserControl.NicknameChanger++;
                            LoadingIndicator.Complete();
                            // The scene switch has an empty completion callback; nothing in this
                            // scene runs after it.
                            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Title, () =>
                            {
                                
                            });

                        }
                        else
                        {
                            LoadingIndicator.Complete();
                            NewGame_AccountConfirm();
                        }
                    }, (short)nextStep);
                }
            });
        }

        /// <summary>
        /// Enters Wait and hands StateTask a check. The check moves to WaitDone once
        /// MainView.IsDoneHierarchy and isDoneNews are both true.
        /// </summary>
        private void SetStateWait()
        {
            SetState((int)STATE.Wait);

            StateTask(() =>
            {
                if (MainView.IsDoneHierarchy && isDoneNews)
                {
                    SetStateWaitDone();
                }
            });
        }

        /// <summary>
        /// Entered once the view and news are ready. It resets the group list, enables back
        /// navigation and ends the loading started in OnOpen.
        /// </summary>
        private void SetStateWaitDone()
        {
            SetState((int)STATE.WaitDone);

            // A fresh empty list each time; SetStateLeagueDone appends the weekly-rank entry to
            // it, so WaitDone must run before LeagueDone.
            MainView.groupView.ParamsList = new List<GroupPanelView.Params>();

            // Back stays disabled until loading is done; after this, OnBack opens the exit popup.
            SceneControl.IsEnableBackButton = true;            

            LoadingIndicator.Complete();

            SetStateMessage();
        }

        /// <summary>
        /// Fetches the message list, then routes the flow. The order of checks is league reward
        /// first, then attendance, then LeagueDone.
        /// </summary>
        private void SetStateMessage()
        {
            SetState((int)STATE.Message);

            LoadingIndicator.Active();

            // Any other result than Ok moves on as Ok does: the Lobby opens without the new list.
            MessageControl.GetMessageList(true,
                (MessageControl.GET_MESSAGE_LIST_RESULT result) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case MessageControl.GET_MESSAGE_LIST_RESULT.Ok:
                    default:
                        // An unfinished tutorial skips the league reward and attendance steps and
                        // goes straight to LeagueDone.
                        if (TutorialControl.IsCompleted)
                        {
                            // With no reward pending and attendance already taken, the flow
                            // reaches LeagueDone without the GetRank request that the other paths
                            // make through SetStateLeagueWeeklyRank.
                            if (LeagueWeeklyControl.IsReward)
                            {
                                SetStateLeagueWeeklyReward();
                            }
                            else if (!AttendanceSystemControl.AttendedToday)
                            {
                                SetStateAttendancePopup();
                            }
                            else
                            {
                                SetStateLeagueDone();
                            }
                        }
                        else
                        {
                            SetStateLeagueDone();
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Every outcome except Ok ends the same way: attendance if it has not been taken today,
        /// otherwise the weekly rank.
        /// </summary>
        private void SetStateLeagueWeeklyReward()
        {
            // Requests the weekly reward and routes on the result. Only Ok starts the ranking,
            // result and receipt popups. Every other result ends in attendance or the weekly rank,
            // after a notice popup for NotRewardTiming and HaveReward.
            SetState((int)STATE.League_Weekly_Reward);
            LoadingIndicator.Active();

            LeagueWeeklyControl.GetReward(
                (LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT result, LeagueWeeklyControl.Reward reward) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    // The reward object from the callback is carried through the ranking, result
                    // and receipt steps.
                    case LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT.Ok:
                        SetStateLeagueWeeklyRewardRanking(reward);
                        break;
                    // Shows a one-button notice first, then makes the same attendance-or-rank
                    // choice as the default case.
                    case LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT.NotRewardTiming:
                        Except_NotRewardTiming(() =>
                        {
                            if (!AttendanceSystemControl.AttendedToday)
                            {
                                SetStateAttendancePopup();
                            }
                            else
                            {
                                SetStateLeagueWeeklyRank();
                            }
                        });
                        break;
                    // No popup for this case or a failed request; the flow continues straight away.
                    case LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT.RewardPeriodOver:
                    default:
                        if (!AttendanceSystemControl.AttendedToday)
                        {
                            SetStateAttendancePopup();
                        }
                        else
                        {
                            SetStateLeagueWeeklyRank();
                        }
                        break;
                    // Same as NotRewardTiming but with its own notice text; the choice runs only
                    // after the notice closes.
                    case LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT.HaveReward:
                        Except_HaveReward(() =>
                        {
                            if (!AttendanceSystemControl.AttendedToday)
                            {
                                SetStateAttendancePopup();
                            }
                            else
                            {
                                SetStateLeagueWeeklyRank();
                            }
                        });
                        break;
                }
            });
        }

        /// <summary>
        /// Preloads every ranking entry's images before opening the ranking popup, so the rows draw
        /// with their textures already loaded.
        /// </summary>
        private void SetStateLeagueWeeklyRewardRanking(LeagueWeeklyControl.Reward reward)
        {
            SetState((int)STATE.League_Weekly_Reward_Ranking);

            
            List<WWWFile.DownloadPath> images = new List<WWWFile.DownloadPath>();
            // ExtractPath appends each entry's download paths to the shared images list.
            for (var i = 0; i < reward.RankingList.Count; ++i)
            {
                var element = reward.RankingList[i];
                element.ExtractPath(images);
            }

            LoadingIndicator.Active();

            AssetControl.PreloadTexture(images, () =>
            {
                LoadingIndicator.Complete();

                WeeklyLeagueRankingPopup.Params popParams = new WeeklyLeagueRankingPopup.Params();

                popParams.icon = LocaleControl.GetString(100301001);
                popParams.title = LocaleControl.GetString(30112001);
                popParams.btnOkText = LocaleControl.GetString(100304001);
                popParams.useBtnX = true;

                popParams.leagueTrophy = LeagueWeeklyControl.LargeTrophy;
                popParams.leagueClass = LeagueWeeklyControl.ClassName;
                // The current standing comes from LeagueWeeklyControl, not from the reward object;
                // the rows below come from reward.RankingList.
                popParams.myRank = LeagueWeeklyControl.MyRanking.Rank;
                popParams.promote = LeagueWeeklyControl.Promote;
                popParams.degrade = LeagueWeeklyControl.Degrade;

                int rankingCount = reward.RankingList.Count;
                // One view entry per ranking entry; an empty RankingList gives a zero-length array
                // and a popup with no rows.
                popParams.rankingParams = new RankingObject.Params[rankingCount];

                for (int i = 0; i < rankingCount; i++)
                {
                    LeagueWeeklyControl.RewardRanking ranking = reward.RankingList[i];

                    popParams.rankingParams[i] = ViewControl.GetLeagueRankingObjectViewData(ranking);
                }

                // Any button closes the popup and moves on to the result step.
                Popup.Open("Popup_Weekly_League_Ranking", popParams, (Popup pop, Popup.Result btn) =>
                {
                    SetStateLeagueWeeklyRewardResult(reward);
                });
            });
        }

        /// <summary>
        /// Preloads the player's profile texture. It then shows the promote or degrade popup only
        /// when the league class changed; otherwise it goes straight to the receipt.
        /// </summary>
        private void SetStateLeagueWeeklyRewardResult(LeagueWeeklyControl.Reward reward)
        {
            SetState((int)STATE.League_Weekly_Reward_Result);


            TexturePath profilePath = ViewControl.ToProfilePath(UserControl.ProfileArtistCode);

            List<WWWFile.DownloadPath> images = new List<WWWFile.DownloadPath>();
            images.Add(profilePath);

            LoadingIndicator.Active();
            AssetControl.PreloadTexture(images, () =>
            {
                LoadingIndicator.Complete();

                // Equal classes skip the popup entirely. For example, LeagueClass 3 and
                // UpdateClass 3 go directly to League_Weekly_Reward_Receipt.
                if (reward.LeagueClass != reward.UpdateClass)
                {
                    CKLeagueResultPopup.Params popParams = new CKLeagueResultPopup.Params();

                    // A default that the comparison below always overwrites.
                    popParams.State = CKLeagueResultPopup.Params.STATE.PROMOTE;
                    popParams.icon = LocaleControl.GetString(100301001);
                    popParams.title = LocaleControl.GetString(30112001);
                    popParams.btnOkText = LocaleControl.GetString(100304001);
                    popParams.profilePath = profilePath;

                    LeagueWeeklyControl.RewardRanking ranking = reward.MyRanking;
                    popParams.nickname = ranking.Name;
                    // The popup shows Rank plus one; for example, a stored Rank of 4 is displayed
                    // as 5.
                    popParams.rank = ranking.Rank + 1;

                    // Class data is looked up by the class value cast to short, and the same key
                    // is used for the trophy lookup.
                    LeagueWeeklyInfoData leagueNow = Storage<short, LeagueWeeklyInfoData>.Find((short)reward.LeagueClass);

                    popParams.currentPath = LeagueWeeklyControl.FindTrophy(LeagueWeeklyControl.TROPHY_TYPE.Large, (short)reward.LeagueClass);
                    popParams.currentText = LocaleControl.GetString(leagueNow.className);

                    LeagueWeeklyInfoData leagueUpdate = Storage<short, LeagueWeeklyInfoData>.Find((short)reward.UpdateClass);
                    // A higher class number counts as promotion. For example, 2 to 3 sets PROMOTE
                    // with the promote fields, and 3 to 2 sets DEGRADE with the degrade fields.
                    // Only the pair of fields matching the state is filled.
                    if ((int)reward.LeagueClass < (int)reward.UpdateClass)
                    {
                        popParams.State = CKLeagueResultPopup.Params.STATE.PROMOTE;

                        popParams.promotePath = LeagueWeeklyControl.FindTrophy(LeagueWeeklyControl.TROPHY_TYPE.Large, (short)reward.UpdateClass);
                        popParams.promoteText = LocaleControl.GetString(leagueUpdate.className);
                    }
                    else
                    {
                        popParams.State = CKLeagueResultPopup.Params.STATE.DEGRADE;

                        popParams.degradePath = LeagueWeeklyControl.FindTrophy(LeagueWeeklyControl.TROPHY_TYPE.Large, (short)reward.UpdateClass);
                        popParams.degradeText = LocaleControl.GetString(leagueUpdate.className);
                    }

                    // Any button continues to the receipt.
                    Popup.Open("CKPopupLeagueResult", popParams, (Popup pop, Popup.Result btn) =>
                    {
                        League_Weekly_Reward_Receipt(reward);
                    });
                }
                else
                {
                    League_Weekly_Reward_Receipt(reward);
                }
            });
        }

        /// <summary>
        /// Shows the reward's provide list in the reward view with an empty key, then continues to
        /// attendance or the weekly rank. No SetState is called here, so the state stays
        /// League_Weekly_Reward_Result until the next step.
        /// </summary>
        private void League_Weekly_Reward_Receipt(LeagueWeeklyControl.Reward reward)
        {           
            // Clear first, so rewards queued by an earlier view are not shown again.
            ProvideControl.Clear();
            ProvideControl.AddRewards(reward.ProvideList, string.Empty);

            string title = LocaleControl.GetString(121201001);
            string icon = LocaleControl.GetString(121202001);
            string message = LocaleControl.GetString(121204001);

            ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, icon, message));
            ProvideControl.Open(() =>
            {
                if (!AttendanceSystemControl.AttendedToday)
                {
                    SetStateAttendancePopup();
                }
                else
                {
                    SetStateLeagueWeeklyRank();
                }
            }, string.Empty);
        }

        /// <summary>
        /// A one-button notice. Its close, from any button, runs the callback if one was given.
        /// </summary>
        private void Except_NotRewardTiming(Action callback)
        {
            Popup.Params popParams = new Popup.Params();

            popParams.icon = LocaleControl.GetString(121211001);
            popParams.title = LocaleControl.GetString(121212001);
            popParams.message = LocaleControl.GetString(121213001);
            popParams.btnOkText = LocaleControl.GetString(121214001);

            Popup.Open("Popup_Notice_1Btn", popParams, (Popup pop, Popup.Result btn) =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Same pattern as Except_NotRewardTiming with a different set of locale strings.
        /// </summary>
        private void Except_HaveReward(Action callback)
        {
            Popup.Params popParams = new Popup.Params();

            popParams.icon = LocaleControl.GetString(121231001);
            popParams.title = LocaleControl.GetString(121232001);
            popParams.message = LocaleControl.GetString(121233001);
            popParams.btnOkText = LocaleControl.GetString(121234001);

            Popup.Open("Popup_Notice_1Btn", popParams, (Popup pop, Popup.Result btn) =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Every result reaches LeagueDone, so a failed fetch still shows the lobby with the
        /// ranking data already held.
        /// </summary>
        private void SetStateLeagueWeeklyRank()
        {
            // Refreshes the weekly ranking data before LeagueDone builds the panel from
            // LeagueWeeklyControl.RankingList.
            SetState((int)STATE.League_Weekly_Rank);

            LoadingIndicator.Active();

            LeagueWeeklyControl.GetRank(
                (LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT result) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT.Ok:
                        SetStateLeagueDone();
                        break;
                    default:
                        SetStateLeagueDone();
                        break;
                }
            });
        }

        /// <summary>
        /// Fetches attendance and shows the popup. If the info shows attendance already taken,
        /// the flow goes on to the weekly rank.
        /// </summary>
        private void SetStateAttendancePopup()
        {
            // The chain enters this state both from the message step and after the league reward
            // steps.
            SetState((int)STATE.AttendancePopup);
            LoadingIndicator.Active();


            AttendanceSystemControl.GetAttendanceInfo((result, list) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.Ok:
                    {
                        // AttendedToday is checked again after the fetch, so attendance taken
                        // elsewhere in the meantime skips the popup and goes to the weekly rank.
                        if (!AttendanceSystemControl.AttendedToday)
                        {
                            AttendancePopup.Params popParams = new AttendancePopup.Params();

                            popParams.icon = LocaleControl.GetString(31011001);
                            popParams.title = LocaleControl.GetString(31012001);
                            popParams.btnOkText = LocaleControl.GetString(31014001);

                            // The popup is opened as not yet attended; this branch is reached only
                            // when AttendedToday is false.
                            popParams.todayAttendance = false;


                            // Closing the attendance popup, by any button, continues to the weekly
                            // rank.
                            Popup.Open("Popup_Attendance", popParams, (Popup pop, Popup.Result btn) =>
                            {
                                SetStateLeagueWeeklyRank();
                            });
                        }
                        else
                        {
                            SetStateLeagueWeeklyRank();
                        }
                         break;
                    }
                    // After a failed fetch, the notice's close calls SystemControl.Reset and the
                    // chain does not continue to SetStateLeagueWeeklyRank.
                    default:
                        Popup.Params noticeParams = new Popup.Params();
                        noticeParams.icon = LocaleControl.GetString(31051001);
                        noticeParams.title = LocaleControl.GetString(31052001);
                        noticeParams.message = LocaleControl.GetString(31053001);
                        noticeParams.btnOkText = LocaleControl.GetString(31054001);

                        Popup.Open("Popup_Notice_1Btn", noticeParams, (Popup pop, Popup.Result btn) =>
                        {
                            // Reset하면 오늘 받은 아이템이 뜨고, 출석을 했다는 이벤트를 받게 된다.
                            SystemControl.Reset();
                        });
                        break;
                }

            });
               

        }

       

        /// <summary>
        /// The final state. It builds the weekly-rank group entry, refreshes news, initialises the
        /// view, hooks the ranking panel, shows the hidden layouts, and may open the gift ticket
        /// and the first tutorial view.
        /// </summary>
        private void SetStateLeagueDone()
        {
            SetState((int)STATE.LeagueDone);

            LoadingIndicator.Active();

            // The only group entry in ParamsList; its rank parameters take the title, colour and
            // trophy that LeagueWeeklyControl holds now.
            GroupPanelView.Params leagueWeekly = new GroupPanelView.Params();
            leagueWeekly.newsType = InfoDisplayObject.NewsType.WeeklyRank;
            leagueWeekly.rankParams = new RankingPanel.Params();
            leagueWeekly.rankParams.rankingType = RankingPanel.RANKING_TYPE.Weekly;
            leagueWeekly.rankParams.titleText = LeagueWeeklyControl.TitleText;
            leagueWeekly.rankParams.leagueColor = LeagueWeeklyControl.ClassColor;
            leagueWeekly.rankParams.leagueTexture = LeagueWeeklyControl.LargeTrophy;
            // Exactly three reward slots are always made, whatever the number of reward data.
            leagueWeekly.rankParams.rewardData = new RankingPanel.RewardData[3];

            List<LeagueWeeklyRewardControl.Data> rewardDatas = LeagueWeeklyControl.GetRewardDatas();

            // Fills min(3, count) slots and leaves the rest null. For example, 2 reward data fill
            // slots 0 and 1 and set slot 2 to null; 5 fill only slots 0 to 2.
            for (int i = 0; i < 3; ++i)
            {
                if (i < rewardDatas.Count)
                {
                    leagueWeekly.rankParams.rewardData[i] = ViewControl.GetWeeklyRankReward(rewardDatas[i]);
                }
                else
                {
                    leagueWeekly.rankParams.rewardData[i] = null;
                }
            }

            // Appends to the list created in SetStateWaitDone.
            MainView.groupView.ParamsList.Add(leagueWeekly);

            UpdateNews();

            // Initialise runs after ParamsList is filled and before the ranking panel is hooked.
            // The WeeklyRankingPanel references below are read after this call.
            MainView.Initialise();

            MainView.League.mainTexture = LeagueWeeklyControl.LargeTrophy;
            MainView.title.text = LeagueWeeklyControl.ClassName;

            MainView.groupView.WeeklyRankingPanel.rankCallBack += OnRankItem;

            // Assignment replaces any earlier handler. The panel asks OnWeeklyRankingrUpdateData
            // for each visible row's data.
            MainView.groupView.WeeklyRankingPanel.Panel.OnEventUpdateData = OnWeeklyRankingrUpdateData;
            
            // The row count comes from the ranking list held after the rank request.
            MainView.groupView.WeeklyRankingPanel.Panel.SetItemCount(LeagueWeeklyControl.RankingList.Count);

            MainView.ShowRankingPanel();
            MainView.ShowTopLayout();

            // Ends the loading started at the top of this method.
            LoadingIndicator.Complete();

            // The gift ticket opens when arriving from the Result scene, or from the Title scene
            // with no league reward pending.
            if (SceneControl.PrevSceneId == SceneControl.SCENE_TYPE.Result
                || (SceneControl.PrevSceneId == SceneControl.SCENE_TYPE.Title
                    && LeagueWeeklyControl.IsReward == false))
            {
                LeagueWeeklyControl.OpenGiftTicket(() =>
                {
                });                
            }

            // GetString returns the given default, string.Empty, for a missing key, so the first
            // tutorial view opens when either key is missing or empty.
            if (string.Empty == PlayerPrefs.GetString("Tutorial_Message", string.Empty) ||
                string.Empty == PlayerPrefs.GetString("Tutorial_Lobby", string.Empty))
            {
                FstTutorView.Instance.Open();
            }
        }

        /// <summary>
        /// Undoes OnOpen's setup: the ticket bomb is unloaded under the same User check, and the
        /// same three observer delegates are unregistered.
        /// </summary>
        protected override void OnClose()
        {
            if (GamePanels.Instance.User)
            {
                GamePanels.Instance.User.UnloadTicketBomb();
            }

            ObserverMap.Unregist((int)OBSERVER.INBOX, OnUpdateUserInfo);
            ObserverMap.Unregist((int)OBSERVER.ITEM, OnUpdateUserInfo);
            ObserverMap.Unregist((int)OBSERVER.NEWS, OnUpdateNewInfo);


            // Sets SceneControl.IsUpdateGC as the lobby closes.
            SceneControl.IsUpdateGC = true;
        }


        protected override void OnUpdate()
        {
            //업데이트를 받았을때 메일 아이콘 업데이트를 하도록 수정
            if (MessageControl.IsNewMark && !MainView.BtnMessageNewMark.gameObject.activeSelf)   //온오프 관련이므로 큰 문제는 없다
            {
                MainView.BtnMessageNewMark.gameObject.SetActive(true);
            }

            // The countdown is drawn only once the view is ready, and only while EndTime is still
            // ahead; after EndTime the label keeps its last text.
            if (MainView.IsReady)
            {
                DateTime now = TimeControl.CurrentTime;
                if (now < LeagueWeeklyControl.EndTime)
                {
                    TimeSpan remaining = LeagueWeeklyControl.EndTime - now;
                    // D2 pads each part to at least two digits. For example, 1 day, 3 h, 5 min and
                    // 9 s give "01:03:05:09", and 120 days print as "120".
                    string timex = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}"
                        , remaining.Days
                        , remaining.Hours
                        , remaining.Minutes
                        , remaining.Seconds
                    );
                    MainView.LeagueInfoUpdate(timex);
                }
            }            
        }

// 노래 데이터가 있는지 확인하고 없으면 다운로드한다
        private void SetStateInstallCheck()
        {
            // Returns at once when all of the selected music's data is installed. Otherwise the
            // network state decides between a retry popup, a mobile-data warning or a direct
            // download.
            MusicControl.Data md = GameControl.SelectedMusic;

            if (true == md.IsInstalledAll)
            {
                return;
            }

            // 인터넷 연결 확인
            if (UnityEngine.NetworkReachability.NotReachable == Application.internetReachability)
            {
                // Ok runs the whole check again, so a connection restored in the meantime takes
                // the normal path; other buttons end the check.
                ViewControl.OpenNetworkNotConnectedPopup((Popup pop, Popup.Result btn) =>
                {
                    if (true == btn.isOk)
                    {
                        SetStateInstallCheck();
                    }
                });
            }
            // 모바일 네트워크 사용 중일 때 물어본다
            else if (UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork == Application.internetReachability)
            {
                // On mobile data the download starts only after Ok on the warning; other buttons
                // end the check.
                ViewControl.OpenDownloadByDataWarningPopup((Popup pop, Popup.Result btn) =>
                {
                    if (true == btn.isOk)
                    {
                        InstallMusic(md);
                    }
                });
            }
            // 안물어본다
            else
            {
                InstallMusic(md);
            }
        }

        /// <summary>
        /// Starts the download and opens the gauge popup. One Params object, p, is shared by the
        /// gauge, failed and succeeded popups; the download callback refills it with result texts
        /// when the download ends.
        /// </summary>
        private void InstallMusic(MusicControl.Data md)
        {
            downloadProgress = 0.0f;

            GaugePopup.Params p = new GaugePopup.Params();

            // The download starts before the gauge popup opens. The returned signal is kept so the
            // gauge popup's close can cancel it.
            CancellableSignal signal = AssetControl.DownloadMusic(
                md,
                (float progress, bool isDone, bool isFailed) =>
                {
                    // Stores the latest progress for the gauge's progressCallback; the popups open
                    // only once isDone is true.
                    downloadProgress = progress;
                    if (true == isDone)
                    {
                        if (true == isFailed)
                        {
                            // 실패 팝업
                            Popup failedPopup = Popup.Get("Popup_Gauge_Failed");

                            p.icon = LocaleControl.GetString(120901001);
                            p.title = LocaleControl.GetString(120902001);
                            p.message = LocaleControl.GetString(120903001);
                            p.btnOkText = LocaleControl.GetString(120904001);
                            p.btnCancelText = LocaleControl.GetString(120904002);
                            p.isFastRepaint = true;
                            failedPopup.Open(p, (Popup pop2, Popup.Result btn2) =>
                            {
                                // Ok shows the loading indicator for a one-second Wait, then
                                // restarts InstallMusic, which resets downloadProgress to 0. Other
                                // buttons end the install.
                                if (true == btn2.isOk)
                                {
                                    LoadingIndicator.Active();
                                    Wait.Active(1.0f, true, (Wait.Data _) =>
                                    {
                                        LoadingIndicator.Complete();
                                        InstallMusic(md);
                                    });
                                }
                            });
                        }
                        else
                        {
                            // 다운로드 완료
                            TipPopup succeedPopup = (TipPopup)Popup.Get("Popup_Gauge_Succeed");

                            p.icon = LocaleControl.GetString(120801001);
                            p.title = LocaleControl.GetString(120802001);
                            p.btnOkText = LocaleControl.GetString(120804001);
                            // "P0" with the invariant culture turns 1.0 into "100 %".
                            p.message = (1.0f).ToString("P0", CultureInfo.InvariantCulture);
                            p.isFastRepaint = true;
                            p.isTipGive = false;
                            p.tipLoop = () =>
                            {
                                succeedPopup.tip.SetText(ViewControl.GetLoadingTip());
                            };

                            // Ok runs a one-second Wait behind the loading indicator; nothing else
                            // follows the success popup.
                            succeedPopup.Open(p, (Popup pop2, Popup.Result btn2) =>
                            {
                                if (true == btn2.isOk)
                                {
                                    LoadingIndicator.Active();
                                    Wait.Active(1.0f, true, (Wait.Data _) =>
                                    {
                                        LoadingIndicator.Complete();
                                    });
                                }
                            });
                        }
                    }
                }
            );

            GaugePopup gaugePopup = (GaugePopup)Popup.Get("Popup_Gauge");

            p.icon = LocaleControl.GetString(120701001);
            p.title = LocaleControl.GetString(120702001);
            p.btnCancelText = LocaleControl.GetString(120704001);
            // The invariant "P" format turns 0 into "0.00 %".
            p.message = (0).ToString("P", CultureInfo.InvariantCulture);
            p.progressCallback = (GaugePopup pop) =>
            {
                // Shows and returns the shared progress; for example, 0.5 shows as "50.00 %".
                gaugePopup.MessageText = downloadProgress.ToString("P", CultureInfo.InvariantCulture);
                return downloadProgress;
            };
            p.firstTipTerm = 0.0f;
            p.firstTipText = null;
            p.isTipGive = true;
            p.tipTerm = ViewControl.LoadingTipTerm;
            p.tipLoop = () =>
            {
                // Each tip cycle also stores the text returned by SetText into p.firstTipText.
                p.firstTipText = gaugePopup.tip.SetText(ViewControl.GetLoadingTip());
            };

            // The gauge popup's close callback cancels the download through the signal from
            // DownloadMusic.
            gaugePopup.Open(p, (Popup pop, Popup.Result btn) =>
            {
                CancellableSignal.Cancel(signal);
            });
        }

        /// <summary>
        /// Maps a weekly ranking entry to row view data. A null ranking returns a Params with every
        /// field at its default.
        /// </summary>
        private RankingObject.Params GetRankingReversalViewData(LeagueWeeklyControl.WeeklyRanking ranking)
        {
            RankingObject.Params p = new RankingObject.Params();
            if (null != ranking)
            {
                bool isNumberScore = true;

                p.isMe = ranking.IsMe;
                p.rank = (int)ranking.Rank;
                p.emblemPath = ViewControl.ToEmblemPath(ranking.EmblemGroupCode);
                p.profilePath = ViewControl.ToProfilePath(ranking.ProfileArtistCode);
                p.nickname = ranking.Name;
                p.isNumberScore = isNumberScore;
                // With isNumberScore set to true, score is Score.ToCommaSeparatedString().
                p.score = (isNumberScore == true) ? ranking.Score.ToCommaSeparatedString() : LocaleControl.GetString(80303002);
                p.cardParams = ViewControl.GetCardViewData(CardControl.SIZE.Small, ranking.CardItem);
            }
            return p;
        }


        /// <summary>
        /// A static variant of the attendance step for use outside the state chain. It sets no
        /// state, opens FstTutorView when the popup closes, and shows nothing on Ok when attendance
        /// is already taken.
        /// </summary>
        public static void OpenAttendancePopup()
        {
            LoadingIndicator.Active();
            AttendanceSystemControl.GetAttendanceInfo((result, list) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.Ok:
                        if (!AttendanceSystemControl.AttendedToday)
                        {
                            AttendancePopup.Params popParams = new AttendancePopup.Params();

                            popParams.icon = LocaleControl.GetString(31011001);
                            popParams.title = LocaleControl.GetString(31012001);
                            popParams.btnOkText = LocaleControl.GetString(31014001);

                            popParams.todayAttendance = false;


                            Popup.Open("Popup_Attendance", popParams, (Popup pop, Popup.Result btn) =>
                            {

                                FstTutorView.Instance.Open();
                            });
                        }
                        break;
                    // As in SetStateAttendancePopup, a failed fetch leads to SystemControl.Reset
                    // after the notice closes.
                    default:
                        Popup.Params noticeParams = new Popup.Params();
                        noticeParams.icon = LocaleControl.GetString(31051001);
                        noticeParams.title = LocaleControl.GetString(31052001);
                        noticeParams.message = LocaleControl.GetString(31053001);
                        noticeParams.btnOkText = LocaleControl.GetString(31054001);

                        Popup.Open("Popup_Notice_1Btn", noticeParams, (Popup pop, Popup.Result btn) =>
                       {
                           // Reset하면 오늘 받은 아이템이 뜨고, 출석을 했다는 이벤트를 받게 된다.
                           SystemControl.Reset();
                       });
                        break;
                }

            });
        }


        /// <summary>
        /// Back is enabled only from SetStateWaitDone on; it opens the exit popup, as the GameExit
        /// button does.
        /// </summary>
        protected override void OnBack()
        {
            ViewControl.OpenExitPopup();
        }

        private void OnInventory()
        {            
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // Records the navigation with TrackEvent before the scene switch.
            SYSALIXTapjoyControl.TrackEvent("LobbyTo", "Inven", 1);

            // The indicator is activated before the Inventory scene opens.
            LoadingIndicator.Active();
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Inventory);
        }

        private void OnShop()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            SYSALIXTapjoyControl.TrackEvent("LobbyTo", "Shop", 1);

            // Lobby shop button 추천 상품이 없을 때 CASH 탭으로 이동
            RecommendStoreControl.UpdateDisplayList();
            // UpdateDisplayList runs first so the count reflects the current recommended items.
            if (RecommendStoreControl.DisplayList.Count > 0)
            {
                ViewControl.OpenShop(ShopPopup.TYPE.Recommend);
            }
            else
            {
                ViewControl.OpenShop(ShopPopup.TYPE.Cash);
            }
            
           
        }

        private void OnMessage()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            PopupControl.OpenPostBox();
        }

        /// <summary>
        /// Sets the music selection for SelectMusic before opening it. A finished tutorial clears
        /// the selection with -1, an unfinished one forces the tutorial music, and the hidden game
        /// is cleared either way.
        /// </summary>
        private void OnNext()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // 課題楽曲をリセットする  Reset the task music
            if (TutorialControl.IsCompleted)
            {
                GameControl.SelectedMusicCode = -1;
            }
            // 튜토리얼 강제 선곡
            else
            {
                GameControl.SelectedMusicCode = TutorialControl.TutorialMusicCode;
            }                        
            GameControl.SelectedHiddenGame = null;

            LoadingIndicator.Active();
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.SelectMusic);
        }

        private void OnHelp()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            
            LoadingIndicator.Active();
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Help);
        }


        private void OnExitGame()
        {


            ViewControl.OpenExitPopup();
        }

        /// <summary>
        /// The news id is used directly as a position in NewsControl.DisplayList, so it has to
        /// match the order built by UpdateDisplayList.
        /// </summary>
        private void OnGameNews(GameObject go)
        {
            if (null != go)
            {
                SoundFx.Play(AssetControl.SOUND_SELECT);

                GameNewsObject newsGo = go.GetComponent<GameNewsObject>();
                if (null != newsGo)
                {
                    int newsIndex = newsGo.GetNewsId();
                    NewsControl.Data newsData = NewsControl.DisplayList[newsIndex];

                    // The URI result is ignored; the callback is empty.
                    UriExecuteControl.OpenUri(newsData.Uri, (UriExecuteControl.URI_RESULT result) =>
                    {
                    });
                }
            }
        }
        
        /// <summary>
        /// Called by the circular panel when a pooled row needs data. controlOriginalArrayIndex
        /// picks the pooled RankingObject, and offsetIndex picks the ranking position shown in it.
        /// </summary>
        private void OnWeeklyRankingrUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
        {
            int offset = e.offsetIndex;

            RankingObject obj = MainView.groupView.WeeklyRankingPanel.WorldRankingObjects[e.controlOriginalArrayIndex];

            // The row is refreshed with the object's own shared param and BOX_TYPE.None.
            obj.Refresh(ViewControl.GetLeagueRankingObjectViewData(RankingPanel.RANKING_TYPE.Weekly, offset, obj.GetSharedParam()), RankingObject.BOX_TYPE.None);
        }

        private void OnRankItem(GameObject go)
        {
            // Any exception inside, such as a failed parse or lookup, is logged with
            // Debug.LogError, and no popup opens.
            try
            {
                SoundFx.Play(AssetControl.SOUND_SELECT);

                LeagueWeeklyControl.WeeklyRanking ranking = null;

                int _offset_index = 0;

                _offset_index = MainView.groupView.WeeklyRankingPanel.Panel.ItemOffsetCount;
                
                // The object's name must be a number; the panel's offset count is subtracted from
                // it. For example, name "12" with an offset of 10 gives ranking index 2.
                int rankingIndex = int.Parse(go.name) - _offset_index;
                ranking = LeagueWeeklyControl.Find(rankingIndex);                
                
                long rankingId = (null != ranking) ? ranking.User.ObjectID : -1;

                // The info popup is built from the found ranking.
                UserInfoPopup.Params p = new UserInfoPopup.Params(ranking, null);
                Popup.Open("Popup_Info", p);               
                
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
            }
        }
        /// <summary>
        /// Runs for both INBOX and ITEM notifications. It redraws the weekly ranking rows only once
        /// the view is ready.
        /// </summary>
        public void OnUpdateUserInfo(int evt, object action)
        {
            if (MainView.IsReady)
            {
                MainView.groupView.WeeklyRankingPanel.Panel.Refresh();
            }
        }

        /// <summary>
        /// Rebuilds the news list and redraws the news panel, with no IsReady check.
        /// </summary>
        public void OnUpdateNewInfo(int evt, object action)
        {
            NewsControl.UpdateDisplayList();
            
            MainView.newsView.NewsListPanel.Refresh();
        }
    }
}
