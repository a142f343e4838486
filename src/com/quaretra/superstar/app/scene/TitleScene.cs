/*
 * Runs the title screen as a chain of states. OnOpen sets up the view and calls NextState, which
 * reads the current STATE and calls the matching step method. Each step records its own state
 * first, then calls NextState again either at once (when a skip flag applies) or later from a
 * popup, a view event or a StateTask check. The normal path goes from the network check (or
 * language selection) through intro, terms, asset loading, auto login and the title menu to
 * NextScene. New-game signup branches off through popups that collect and confirm a nickname.
 * Fields shared across callbacks track the terms page, the last loading state, the try-download
 * popup guard and loading-tip timing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.quaretra.eve.client;
using com.quaretra.superstar.client.vo;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.@event;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.scene;

namespace com.quaretra.superstar.app.scene {

	public class TitleScene : Scene {

		/// <summary>
		/// Stored as Int32 through SetState and cast back in NextState. Declaration order is not
		/// flow order: SelectLanguage comes before NetworkStatusCheck in the flow. SetState(None)
		/// followed by NextState restarts the chain from the network check.
		/// </summary>
		public enum STATE {
			None,
			NetworkStatusCheck,
			SelectLanguage,
			Intro,
			TermsAndPolicy,
			Loading,
			AutoLogin,
			TitleMenu,
			NewGame,
			NextScene,
			Login,
			LoginPopup
		};

		/// <summary>
		/// Event ids passed to MainView.AddEvent/FindEvent. The first four share one terms handler;
		/// EVT_GAME_START and EVT_LOGIN belong to the title menu.
		/// </summary>
		const Int32 TERMS_EVT_BG = 0;
		const Int32 TERMS_EVT_BUTTON_DISAGREE = 1;
		const Int32 TERMS_EVT_BUTTON_DETAIL = 2;
		const Int32 TERMS_EVT_BUTTON_AGREE = 3;
		const Int32 EVT_GAME_START = 4;
		const Int32 EVT_LOGIN = 5;

		TitleView MainView;

		string VersionString;

		/// <summary>
		/// Set after a default server-state wait, so the next pass goes straight to the
		/// not-connected popup instead of waiting again; cleared when the user retries from that
		/// popup.
		/// </summary>
		bool bRetry = false;
		/// <summary>
		/// Index into the two-entry terms arrays, read by the terms event handler when it fires.
		/// </summary>
		int currentTermsPage = 0;
		/// <summary>
		/// Lets the loading task react once per AssetControl state change instead of on every
		/// check.
		/// </summary>
		AssetControl.STATE lastLoadingState;
		/// <summary>
		/// Guard that keeps the data-warning popup from being opened again while it is still up.
		/// </summary>
		bool isOpenTryDownloadPopup = false;

		/// <summary>
		/// Seconds between loading tips; replaced from the "tip_Term" PlayerPrefs value when tips
		/// start.
		/// </summary>
		float loadingTipTerm = 5f;
		float loadingTipBeginTime = 0f;

		protected override void OnOpen() {
			MainView = (TitleView)MainViewComponent;

			SleepTimeoutWrapper.SetNeverSleep();

			MainView.HideLoginButton();

			VersionString = VersionControl.VersionStringDistribution;

			BgmPlayer.PlaySingle(AssetControl.BGM_MAIN, true);

			MainView.FirstDownloadWaitLabel.text = LocaleControl.GetString(101);
			MainView.FirstDownloadLabel.text = LocaleControl.GetString(102);
			MainView.UpdatingLabel.text = LocaleControl.GetString(104);
			MainView.LoadingLabel.text = LocaleControl.GetString(103);

			// Starts the chain from the current State; from None this leads to the network check.
			NextState();
		}

		protected override void OnClose() {
			MainView = null;
		}

		protected override void OnBack() {
			ViewControl.OpenExitPopup();
		}

		/// <summary>
		/// Maps each finished state to the next step. TitleMenu and NextScene do nothing here; user
		/// events or callbacks move on from them.
		/// </summary>
		void NextState() {
			switch ((STATE)State) {
				case STATE.None: SetStateNetworkStatusCheck(); break;

				// Reached because the network check stores SelectLanguage when there is no usable
				// account, so the language popup runs before the intro.
				case STATE.SelectLanguage: SelectLanguage(); break;
				case STATE.NetworkStatusCheck: SetStateIntro(); break;
				case STATE.Intro: SetStateTermsAndPolicy(); break;
				case STATE.TermsAndPolicy: SetStateLoading(); break;
				// The back button (OnBack opens the exit popup) is enabled only once loading has
				// finished.
				case STATE.Loading: SceneControl.IsEnableBackButton = true; SetStateAutoLogin(); break;
				case STATE.AutoLogin: SetStateTitleMenu(); break;
				case STATE.TitleMenu: break;
				case STATE.NewGame: SetStateNextScene(); break;
				case STATE.Login: SetStateTitleMenu(); break;
				case STATE.NextScene: break;
			}
		}

		/// <summary>
		/// The state is chosen before any early return, so every NextState below lands correctly.
		/// With no account or login unavailable, NextState opens the language popup; otherwise it
		/// goes to the intro.
		/// </summary>
		void SetStateNetworkStatusCheck() {
			if (!LoginControl.IsAccountExists || !LoginControl.IsLoginAvailable) {
				SetState((Int32)STATE.SelectLanguage);
			} else {
				SetState((Int32)STATE.NetworkStatusCheck);
			}

			if (GameControl.IsSkipTitleLoading) {
				NextState();
				return;
			}

			if (LoginControl.bDuplicateLogin && GameControl.bDuplLogin) {
				NextState();
				return;
			}

			if (NetworkControl.IsValid) {
				NextState();
				return;
			}

			// Example: the first pass reaches the server-state switch and, on an unlisted state,
			// waits 1 s, sets bRetry and restarts. If the network is still not valid on the second
			// pass, this popup appears. OK reopens the network and restarts after 1 s; any other
			// button quits the app.
			if (Application.internetReachability == NetworkReachability.NotReachable || bRetry) {
				ViewControl.OpenNetworkNotConnectedPopup((Popup pop, Popup.Result btn) => {
					if (btn.isOk) {
						NetworkControl.Open();
						LoadingIndicator.Active();

						Wait.Active(1f, true, (Wait.Data data) => {
							bRetry = false;
							LoadingIndicator.Complete();
							SetState((Int32)STATE.None);
							NextState();
						});
					} else {
						Application.Quit();
					}
				});
			} else {
				// Maintenance and Failed quit after their popup, TimeOut and Error reset, and
				// Updated shows the client-updated popup. Any other server state waits and
				// retries.
				switch (NetworkControl.ServerState) {

					case NetworkControl.SERVER_STATE.Maintenance: {
						ViewControl.OpenServerMainternancePopup((Popup pop, Popup.Result btn) => {
							SystemControl.Quit();
						});
					} break;

					case NetworkControl.SERVER_STATE.Failed: {
						ViewControl.OpenHttpIrreducibleErrorPopup(NetworkControl.ServerStateErrHttpStatus, (Popup pop, Popup.Result btn) => {
							SystemControl.Quit();
						});
					} break;

					case NetworkControl.SERVER_STATE.TimeOut:
					case NetworkControl.SERVER_STATE.Error: {
						ViewControl.OpenNetworkIrreducibleFailedPopup(NetworkControl.ServerStateErrCode, (Popup pop, Popup.Result btn) => {
							SystemControl.Reset();
						});
					} break;

					case NetworkControl.SERVER_STATE.Updated: {
						ViewControl.OpenClientUpdatedPopup();
					} break;

					default: {
						LoadingIndicator.Active();

						Wait.Active(1f, true, (Wait.Data data) => {
							bRetry = true;
							LoadingIndicator.Complete();
							SetState((Int32)STATE.None);
							NextState();
						});
					} break;
				}
			}
		}

		/// <summary>
		/// Sets NetworkStatusCheck before opening the popup, so the popup's NextState leads to the
		/// intro instead of reopening this popup.
		/// </summary>
		void SelectLanguage() {
			// Closes a loading indicator that may still be active when returning here after a
			// duplicate login.
			if (LoadingIndicator.IsActive && GameControl.bDuplLogin) {
				LoadingIndicator.Complete();
			}

			SetState((Int32)STATE.NetworkStatusCheck);

			Popup.Params p = new Popup.Params();
			p.icon = LocaleControl.GetString(40801001);
			p.title = LocaleControl.GetString(40802001);
			p.message = LocaleControl.GetString(40803001);
			p.btnOkText = LocaleControl.GetString(40804001);

			Popup.Open("Popup_Select_Language", p, (Popup pop2, Popup.Result btn) => {
				NextState();
			});
		}

		/// <summary>
		/// Under a card reset with an active login, the intro is skipped and NextScene sends the
		/// flow back into new-game creation.
		/// </summary>
		void SetStateIntro() {
			SetState((Int32)STATE.Intro);

			if (GameControl.IsSkipTitleLoading) {
				NextState();
				return;
			}

			if (LoginControl.bDuplicateLogin && GameControl.bDuplLogin) {
				NextState();
				return;
			}

			if (LoginControl.bResetCard && LoginControl.IsLogined) {
				SetStateNextScene();
				return;
			}

			MainView.ShowTitleIntro(true);

			// StateTask gets a check that advances only after the view reports the intro animation
			// as finished.
			StateTask(() => {
				if (MainView.IsShowTitleIntroCompleted) {
					NextState();
				}
			});
		}

		/// <summary>
		/// Unlike the other steps, bDuplicateLogin alone skips the terms, without also needing
		/// GameControl.bDuplLogin.
		/// </summary>
		void SetStateTermsAndPolicy() {
			SetState((Int32)STATE.TermsAndPolicy);

			if (GameControl.IsSkipTitleLoading) {
				NextState();
				return;
			}

			if (LoginControl.bDuplicateLogin) {
				NextState();
				return;
			}

			// Consent is stored as the string "true" under "User_IsCheckTerms"; once saved, later
			// launches skip this step.
			if ("true" == PlayerPrefs.GetString("User_IsCheckTerms", String.Empty)) {
				NextState();
				return;
			}

			// Four parallel arrays with two entries each, all indexed by currentTermsPage: body
			// text, detail link, checked sprite and unchecked sprite.
			String[] termsTexts = new String[] {
				LocaleControl.GetString(200103004),
				LocaleControl.GetString(200103008)
			};

			String[] termsUrls = new String[] {
				LocaleControl.GetString(200103005),
				LocaleControl.GetString(200103009)
			};

			String[] termsCheckSprites = new String[] {
				LocaleControl.GetString(200103006),
				LocaleControl.GetString(200103010)
			};

			String[] termsUncheckSprites = new String[] {
				LocaleControl.GetString(200103007),
				LocaleControl.GetString(200103011)
			};

			currentTermsPage = 0;
			MainView.ShowTerms(
				termsTexts[currentTermsPage],
				termsCheckSprites[currentTermsPage],
				termsUncheckSprites[currentTermsPage]
			);
			// The handler is attached only once per view: FindEvent on the background id shows
			// whether it already exists, so re-entering this state adds no duplicates.
			if (null == MainView.FindEvent(TERMS_EVT_BG)) {
				Action<Int32, GameObject> handler = (evt, go) => {
					SoundFx.Play(AssetControl.SOUND_SELECT);
					switch (evt) {
						// Background and disagree only play the select sound; the terms stay open.
						case TERMS_EVT_BG:
						case TERMS_EVT_BUTTON_DISAGREE: {
						} break;
						case TERMS_EVT_BUTTON_DETAIL: {
							ViewControl.OpenWebBrowser(termsUrls[currentTermsPage]);
						} break;
						case TERMS_EVT_BUTTON_AGREE: {
							// Example: agreeing on page 0 moves to 1 and shows the second text.
							// Agreeing again makes the page 2, which hides the terms; since 2 is
							// below 3, consent is saved and the flow advances.
							++currentTermsPage;
							if (2 > currentTermsPage) {
								MainView.ShowTerms(
									termsTexts[currentTermsPage],
									termsCheckSprites[currentTermsPage],
									termsUncheckSprites[currentTermsPage]
								);
							} else {
								MainView.HideTerms();
								if (3 > currentTermsPage) {
									PlayerPrefs.SetString("User_IsCheckTerms", "true");
									PlayerPrefs.Save();
									NextState();
								}
							}
						} break;
					}
				};
				MainView.AddEvent(TERMS_EVT_BG, handler);
				MainView.AddEvent(TERMS_EVT_BUTTON_DISAGREE, handler);
				MainView.AddEvent(TERMS_EVT_BUTTON_DETAIL, handler);
				MainView.AddEvent(TERMS_EVT_BUTTON_AGREE, handler);
			}
		}

		/// <summary>
		/// After the skip checks, shows the version and gauge, starts rotating tips and opens
		/// AssetControl. A StateTask then tracks progress and reacts to state changes.
		/// </summary>
		void SetStateLoading() {
			SetState((Int32)STATE.Loading);

			if (GameControl.IsSkipTitleLoading) {
				NextState();
				return;
			}

			if (LoginControl.bDuplicateLogin && GameControl.bDuplLogin) {
				NextState();
				return;
			}

			MainView.ShowVersion(VersionString);
			// An installed asset version of 0 means nothing is downloaded yet, so the
			// first-download gauge style is used.
			MainView.ShowLoadingGauge((AssetControl.InstalledAssetVersion == 0) ? TitleView.LOADING_TYPE.First : TitleView.LOADING_TYPE.Loading);
			MainView.StartLoadingGauge();

			StartShowLoadingTip();

			lastLoadingState = AssetControl.STATE.None;
			isOpenTryDownloadPopup = false;
			// The argument is true whenever Unity does not report ReachableViaLocalAreaNetwork,
			// such as on carrier data.
			AssetControl.Open((Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork));

			// Shared by the gauge task and the product-info callback; once set, it adds 0.25 to
			// the gauge value. Example: progress 0.5 before product infos gives 0.4875.
			bool isDoneReadProductInfos = false;
			StateTask(() => {
				// 로딩 게이지 정보 갱신
				MainView.UpdateLoadingGauge(AssetControl.Progress * 0.975f + (isDoneReadProductInfos ? 0.25f : 0f));

				CheckTryDownload();

				// Runs the switch once per state change; lastLoadingState was reset to None above,
				// so the first real state always counts as a change.
				if (lastLoadingState != AssetControl.State) {
					lastLoadingState = AssetControl.State;
					switch (AssetControl.State) {
						case AssetControl.STATE.OpenStorage:
							// The gauge switches to the updating style only for an existing
							// install that is updating.
							if (AssetControl.InstalledAssetVersion != 0 && AssetControl.IsUpdating) {
								MainView.ShowLoadingGauge(TitleView.LOADING_TYPE.Updating);
							}
							break;
						case AssetControl.STATE.Done: {
							// Whatever the read result, the flow hides the gauge, stops tips and
							// advances after half a second.
							StoreControl.StartReadProductInfos(ConfigControl.GetSafe(120f, GameConfig.READ_PRODUCT_TIMEOUT), (StoreControl.READ_PRODUCT_INFOS_RESULT ret) => {
								isDoneReadProductInfos = true;
								Wait.Active(0.5f, false, (Wait.Data data) => {
									MainView.HideLoadingGauge();
									StopShowLoadingTip();
									NextState();
								});
							});
						} break;
						case AssetControl.STATE.Except: {
							ViewControl.OpenDownloadFailedPopup((Popup pop, Popup.Result btn) => {
								if (btn.isOk) {
									// Retrying re-enters this method, which resets
									// lastLoadingState and the popup guard before
									// AssetControl.Open runs again.
									SetStateLoading();

									LocaleControl.Open();
								} else {
									SystemControl.Reset();
								}
							});
						}
						break;
						case AssetControl.STATE.UpdatedClientVersion: {
							ViewControl.OpenClientUpdatedPopup();
						}
						break;
					}
				}
			});
		}

		/// <summary>
		/// When AssetControl needs confirmation during a download, a local-area connection
		/// continues at once. Otherwise a data-warning popup asks first: OK tries the download and
		/// cancel resets. The guard is cleared after the answer, so the popup can appear again
		/// later.
		/// </summary>
		void CheckTryDownload() {
			if (isOpenTryDownloadPopup) {
				return;
			}
			
			if (AssetControl.IsRequireTryDownload && AssetControl.IsDownloading) {
				if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
					if (!isOpenTryDownloadPopup) {
						isOpenTryDownloadPopup = true;
						ViewControl.OpenDownloadByDataWarningPopup_WithSetupWifi((Popup pop, Popup.Result btn) => {
							if (btn.isOk) {
								AssetControl.TryDownload();
							} else {
								SystemControl.Reset();
							}
							isOpenTryDownloadPopup = false;
						});
					}
				} else {
					AssetControl.TryDownload();
				}
			}
		}

		/// <summary>
		/// With no usable account the flow goes straight to the title menu. A live login goes to
		/// the next scene; otherwise auto login is tried.
		/// </summary>
		void SetStateAutoLogin() {
			SetState((Int32)STATE.AutoLogin);

			if (!LoginControl.IsAccountExists || !LoginControl.IsLoginAvailable) {
				NextState();
				return;
			}

			if (LoginControl.IsLogined) {
				SetStateNextScene();
			} else {
				SetStateLogin();
			}
		}

		/// <summary>
		/// Reached both from the normal flow and as a fallback from the new-game and login paths.
		/// The view calls put the menu into the same state either way.
		/// </summary>
		void SetStateTitleMenu() {
			SetState((Int32)STATE.TitleMenu);

			MainView.ShowTouchText();
			MainView.HideTouchKameleon5DSYText();
			MainView.ShowLoginButton();
			MainView.HideKameleon5DSYLoginButton();
			MainView.ShowTitleMenu();
			// Shows the intro here because the intro step can be skipped.
			if (!MainView.IsShowTitleIntro) {
				MainView.ShowTitleIntro(true);
			}
			if (MainView.IsShowVersion) {
				MainView.ShowVersion(VersionString);
			}
			// Both menu events are added together and only once, so the presence of the game-start
			// event shows that both exist.
			if (null == MainView.FindEvent(EVT_GAME_START)) {
				MainView.AddEvent(EVT_GAME_START, (evt, go) => {
					SoundFx.Play(AssetControl.SOUND_SELECT);
					SetStateNewGame();
				});

				MainView.AddEvent(EVT_LOGIN, (evt, go) => {
					SoundFx.Play(AssetControl.SOUND_DECIDE);
					OnLogin();
				});
			}
		}

		/// <summary>
		/// OK on the welcome popup goes to nickname entry; any other result returns to the title
		/// menu.
		/// </summary>
		void SetStateNewGame() {
			SetState((Int32)STATE.NewGame);

			Popup.Params p = new Popup.Params();
			p.icon = LocaleControl.GetString(20101001);
			p.title = LocaleControl.GetString(20102001);
			p.message = LocaleControl.GetString(20103001);
			p.btnOkText = LocaleControl.GetString(20104001);

			Popup.Open("Popup_Welcome_1Btn", p, (Popup pop, Popup.Result btn) => {
				if (btn.isOk) {
					NewGame_PutNickname();
				} else {
					SetStateTitleMenu();
				}
			});
		}

		/// <summary>
		/// Every call in this file leaves oldNickname empty, so the field opens blank. The popup
		/// instance comes from Popup.Get and may be reused, so its verify label and OK button are
		/// reset before opening.
		/// </summary>
		void NewGame_PutNickname(String oldNickname = "") {
			InputPopup.Params p = new InputPopup.Params();

			InputPopup inputPop = (InputPopup)Popup.Get("Popup_Input_1Btn");
			UILabel verify = inputPop.transform.Find("input/text_verify").GetComponent<UILabel>();
			verify.text = String.Empty;
			inputPop.BtnOkAsCommon.IsEnable = false;

			p.icon = LocaleControl.GetString(21001001);
			p.title = LocaleControl.GetString(21002001);
			p.message = LocaleControl.GetString(21003001);
			p.btnOkText = LocaleControl.GetString(21004001);

			p.useBtnX = true;
			p.inputBackground = new String[] { LocaleControl.GetString(111803003) };
			p.inputDefault = new String[] { oldNickname };
			p.isAutoDisableIfEmpty = true;

			p.useVerify = true;
			// Checked in order: empty, then length against LoginControl's min and max, then
			// spaces. Only the first failure is shown. Example: with limits 2 and 8, "ab cd"
			// passes the length check but fails on the space.
			p.updateLabelCallback = new UIInput.OnUpdateLabel[] {
				(UILabel lb) => {
					Int32 MIN = LoginControl.NicknameMinLength;
					Int32 MAX = LoginControl.NicknameMaxLength;

					if (String.IsNullOrEmpty(inputPop.Input[0].text)) {
						verify.text = String.Empty;
						inputPop.BtnOkAsCommon.IsEnable = false;
					} else if (!MUtilString.IsValidLengthEx(inputPop.Input[0].text, MIN, MAX)) {
						verify.text = LocaleControl.GetString(113303001);
						inputPop.BtnOkAsCommon.IsEnable = false;
					} else if (inputPop.Input[0].text.Contains(" ")) {
						verify.text = LocaleControl.GetString(113303002);
						inputPop.BtnOkAsCommon.IsEnable = false;
					} else {
						verify.text = String.Empty;
						inputPop.BtnOkAsCommon.IsEnable = true;
					}
				}
			};

			// Returning false keeps the input popup. It is hidden while the bad-nickname notice
			// shows and shown again once the notice closes.
			p.TryConfirmCallback = (InputPopup pop) => {
				String nickname = pop.Input[0].text;
				if (WordFilterControl.IsBadNickname(nickname)) {
					Popup.Params popParams1 = new Popup.Params();
					popParams1.icon = LocaleControl.GetString(124201001);
					popParams1.title = LocaleControl.GetString(124202001);
					popParams1.message = LocaleControl.GetString(124203001);
					popParams1.btnOkText = LocaleControl.GetString(124204001);

					pop.Hide();
					Popup.Open("Popup_Notice_1Btn", popParams1, (Popup pop1, Popup.Result result1) => {
						pop.Show();
					});
					return false;
				}
				return true;
			};

			inputPop.Open(p, (Popup pop, Popup.Result btn) => {
				if (btn.isOk) {
					String nickname = inputPop.Input[0].label.text;
					NewGame_QuestionCreate(nickname);
				} else {
					SetStateTitleMenu();
				}
			});
		}

		/// <summary>
		/// The three message parts surround the nickname. OK either renames (card reset) or creates
		/// a user; cancel returns to a blank nickname entry.
		/// </summary>
		void NewGame_QuestionCreate(String nickname) {
			Popup.Params p = new InputPopup.Params();

			p.icon = LocaleControl.GetString(20901001);
			p.title = LocaleControl.GetString(20902001);
			p.messageList = new String[] { LocaleControl.GetString(20903001), nickname, LocaleControl.GetString(20903002) };
			p.btnOkText = LocaleControl.GetString(20904001);
			p.btnCancelText = LocaleControl.GetString(20904002);

			Popup.Open("Popup_Notice_2Btn_3Msg", p, (Popup pop, Popup.Result btn) => {
				if (btn.isOk) {
					if (LoginControl.bResetCard) {
						NewGame_ResetMarathon(nickname);
					} else {
						NewGame_CreateUser(nickname);
					}
				} else {
					NewGame_PutNickname();
				}
			});
		}

		/// <summary>
		/// retryStep goes straight to LoginControl.SignUp. The AuthFailed retry button calls again
		/// with 3.
		/// </summary>
		void NewGame_CreateUser(String nickname, Int32 retryStep = 0) {
			LoadingIndicator.Active();

			Action<LoginControl.SIGNUP_RESULT> resultCallback = (LoginControl.SIGNUP_RESULT result) => {
				LoadingIndicator.Complete();

				switch (result) {
					case LoginControl.SIGNUP_RESULT.Ok:
					// An existing account also counts as success: the play count is cleared and
					// login proceeds.
					case LoginControl.SIGNUP_RESULT.AlreadyCreated: {
						GameControl.PlayCount = 0;
						SetStateLogin();
						break;
					}
					case LoginControl.SIGNUP_RESULT.Duplicated:
					case LoginControl.SIGNUP_RESULT.BadNickname:
					case LoginControl.SIGNUP_RESULT.CreateFailed:
					case LoginControl.SIGNUP_RESULT.AuthFailed:
					case LoginControl.SIGNUP_RESULT.Except:
					default: {
						Popup.Params popParams1 = new Popup.Params();
						popParams1.icon = LocaleControl.GetString(124201001);
						popParams1.title = LocaleControl.GetString(124202001);
						switch (result) {
							case LoginControl.SIGNUP_RESULT.Duplicated: {
								popParams1.message = string.Format("{0} {1}", nickname, LocaleControl.GetString(124203002));
							} break;
							case LoginControl.SIGNUP_RESULT.BadNickname: {
								popParams1.message = LocaleControl.GetString(124203001);
							} break;
							case LoginControl.SIGNUP_RESULT.CreateFailed: {
								popParams1.message = LocaleControl.GetString(110313001);
							} break;
							case LoginControl.SIGNUP_RESULT.AuthFailed: {
								popParams1.message = LocaleControl.GetString(110803002);
							} break;
							default: {
								popParams1.message = LocaleControl.GetString(110803001);
							} break;
						}
						// Only AuthFailed offers a retry; every other failure shows one button and
						// returns to nickname entry.
						if (result == LoginControl.SIGNUP_RESULT.AuthFailed) {
							popParams1.btnOkText = LocaleControl.GetString(110804003);
							popParams1.btnCancelText = LocaleControl.GetString(110804002);
							Popup.Open("Popup_Notice_2Btn", popParams1, (Popup pop, Popup.Result btn) => {
								if (btn.isOk) {
									NewGame_CreateUser(nickname, 3);
								} else {
									NewGame_PutNickname();
								}
							});
						} else {
							popParams1.btnOkText = LocaleControl.GetString(124204001);
							Popup.Open("Popup_Notice_1Btn", popParams1, (Popup pop, Popup.Result btn) => {
								NewGame_PutNickname();
							});
						}
						break;
					}
				}
			};

			LoginControl.SignUp(retryStep, nickname, LocaleControl.LanguageCode, resultCallback);
		}

		/// <summary>
		/// Renames the existing user instead of creating one, then loads the weekly league rank.
		/// </summary>
		void NewGame_ResetMarathon(String nickname) {
			UserControl.ChangeNickname(nickname, (UserControl.CHANGE_NICKNNAME_RESULT ret) => {
				switch (ret) {
					case UserControl.CHANGE_NICKNNAME_RESULT.Ok: {
						GameControl.PlayCount = 0;
						LoadingIndicator.Active();
						LeagueWeeklyControl.GetRank((LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT result) => {
							LoadingIndicator.Complete();
							switch (result) {
								case LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT.Ok: {
									// Clearing bResetCard must come before SetStateNextScene;
									// while it is set, NextScene sends the flow back to new-game
									// creation.
									LoginControl.bResetCard = false;
									SetStateNextScene();
								} break;
							}
						});
					}
					break;
					case UserControl.CHANGE_NICKNNAME_RESULT.Duplicated:
					case UserControl.CHANGE_NICKNNAME_RESULT.BadNickname:
					default: {
						Popup.Params popParams1 = new Popup.Params();
						popParams1.icon = LocaleControl.GetString(124201001);
						popParams1.title = LocaleControl.GetString(124202001);
						switch (ret) {
							case UserControl.CHANGE_NICKNNAME_RESULT.Duplicated: {
								popParams1.message = string.Format("{0} {1}", nickname, LocaleControl.GetString(124203002));
							} break;
							case UserControl.CHANGE_NICKNNAME_RESULT.BadNickname: {
								popParams1.message = LocaleControl.GetString(124203001);
							} break;
							default: {
								popParams1.message = LocaleControl.GetString(110803001);
							} break;
						}
						popParams1.btnOkText = LocaleControl.GetString(124204001);
						Popup.Open("Popup_Notice_1Btn", popParams1, (Popup pop, Popup.Result btn) => {
							NewGame_PutNickname();
						});
					}
					break;
				}
			});
		}

		/// <summary>
		/// Ok shows any provided rewards before the next scene. UserNotFound starts new-game
		/// creation. IapExcept shows purchase recovery. Any other result clears the account and
		/// returns to the title menu.
		/// </summary>
		void SetStateLogin() {
			SetState((Int32)STATE.Login);

			LoadingIndicator.Active();

			LoginControl.LoginAuto((LoginControl.LOGIN_RESULT result, List<ProvideControl.Data> list) => {
				LoadingIndicator.Complete();

				switch (result) {
					case LoginControl.LOGIN_RESULT.Ok: {
						if (null != list) {
							ProvideControl.Clear();
							ProvideControl.AddRewards(list);
							String icon = LocaleControl.GetString(30121001);
							String title = LocaleControl.GetString(30122001);
							String btnText = LocaleControl.GetString(30124001);
							ProvideControl.AddParams(
								new ProvideControl.Params(
									ProvideControl.TYPE.All,
									icon,
									title,
									btnText
								)
							);
							ProvideControl.Open(() => {
								SetStateNextScene();
							});
						} else {
							SetStateNextScene();
						}
					}
					break;
					case LoginControl.LOGIN_RESULT.UserNotFound: {
						SetStateNewGame();
					}
					break;
					case LoginControl.LOGIN_RESULT.IapExcept: {
						ViewControl.OpenIapRecoveryFaieldPopup((Boolean isOk) => {
							if (!isOk) {
								LoginControl.ForceFinishIncompletePurchase = true;
							}
							SystemControl.Reset();
						}, (3 <= LoginControl.IncompletePurchaseFailedCount));
					}
					break;
					case LoginControl.LOGIN_RESULT.Except:
					default: {
						LoginControl.ClearAccount();
						SetStateTitleMenu();
					}
					break;
				}
			});
		}

		void SetStateSSNetPopup() {
			// LoginPopup lasts only an instant; SetStateTitleMenu replaces it right away.
			SetState((Int32)STATE.LoginPopup);

			SetStateTitleMenu();
		}

		void OnLogin() {
			SoundFx.Play(AssetControl.SOUND_SELECT);

			Popup.Params p = new Popup.Params();

			p.icon = LocaleControl.GetString(110101001);
			p.title = LocaleControl.GetString(110102001);
			p.btnOkText = LocaleControl.GetString(110104001);
			p.btnCancelText = LocaleControl.GetString(20804002);
			
			Popup.Open("Popup_Info_Login", p, (Popup pop, Popup.Result btn) => {
				// Opens the lobby only when the user confirms and an account exists; otherwise the
				// title menu stays as it is.
				if (btn.isOk && LoginControl.IsAccountExists) {
					SceneControl.OpenScene(SceneControl.SCENE_TYPE.Lobby);
				}
			});
		}

		void SetStateNextScene() {
			SetState((Int32)STATE.NextScene);
			
			// A pending card reset clears the profile artist code to -1 and routes back through
			// new-game creation instead of leaving the title.
			if ( LoginControl.bResetCard )
			{
				UserControl.ProfileArtistCode = -1;
				SetStateNewGame();
				return;
			}

			// The lobby opens only when PlayTutorialAutoSync returns false.
			if (!TutorialControl.PlayTutorialAutoSync()) {
				SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby);
			}
		}

		/// <summary>
		/// Returns early when a tip is already showing or when the stored interval is zero or
		/// negative, which turns rotation off. Otherwise the first tip is set at once and the
		/// interval timer starts.
		/// </summary>
		void StartShowLoadingTip() {
			if (MainView.IsShowLoadingTip) {
				return;
			}
			loadingTipTerm = PlayerPrefs.GetFloat("tip_Term", 5f);
			if (0f >= loadingTipTerm) {
				return;
			}
			
			MainView.SetLoadingTipText(ViewControl.GetLoadingTip());
			loadingTipBeginTime = Time.realtimeSinceStartup;
			
			AddMultipleTask(OnUpdateLoadingTip);
		}

		void StopShowLoadingTip() {
			RemoveMultipleTask(OnUpdateLoadingTip);
		}

		/// <summary>
		/// Example: with a 5 s interval starting at 10.0, a check at 14.9 does nothing and one at
		/// 15.0 moves the start to 15.0. The timer restarts even when the new tip is empty, and
		/// then the old text stays.
		/// </summary>
		void OnUpdateLoadingTip() {
			float elapsed = Time.realtimeSinceStartup;
			float deltaTime = elapsed - loadingTipBeginTime;
			if (deltaTime < loadingTipTerm) {
				return;
			}
			loadingTipBeginTime = elapsed;

			String tip = ViewControl.GetLoadingTip();
			if (String.IsNullOrEmpty(tip)) {
				return;
			}

			MainView.SetLoadingTipText(tip);
		}
	}
}
