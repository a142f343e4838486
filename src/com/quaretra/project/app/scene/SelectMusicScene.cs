/*
 * Runs the music selection screen. OnOpen wires view events and broadcast listeners, then starts a
 * chain of states: headphone prompt, special store, help, data loading and texture preload. Each
 * state is started from the previous one's completion callback, and the view is shown only at the
 * end. The selection lives in GameControl (selected music code and difficulty), and the slot list
 * lives in SelectMusicControl.DisplayList. Sort, difficulty and challenge changes all run
 * UpdateSlots, then UpdateMusicList, then SelectMusic, in that order, so the view is bound to a
 * fresh list before the selection is located in it. Start goes through install check, rank loading
 * and ticket consumption before fading to the in-game loading scene.
 */
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.util;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.client;
using com.quaretra.project.client.model.type;
using Ext.Collection.AntiGC;
using Ext.Event;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace com.quaretra.project.app.scene {

	public class SelectMusicScene : Scene {

		/// <summary>
		/// Each SetState* method sets one of these values, then opens a dialog or loads data and
		/// moves on to the next method from its callback.
		/// </summary>
		public enum STATE {
			TakeHeadphone,
			SpecialStore,
			Help,
			LoadingData,
			Wait,
			WaitDone,
			InstallCheck,
			LoadRankData,
			GoToIngame
		}

		protected SelectMusicView sceneView;
		protected MusicPreviewAssist preview;
		private SelectMusicControl.Slot selectedSlot = null;
		/// <summary>
		/// Cached from ChallengeMission.IsMision() in SetStateWaitDone and again after a give-up.
		/// SetDifficultToggle combines it with the per-music check.
		/// </summary>
		private bool isChallengeMission;
		/// <summary>
		/// These sound handles are created in OnOpen, and OnClose closes them and sets them to
		/// null. The open and select handles are both built from the same select sound asset.
		/// </summary>
		private MiniAudioCS SFXSelectFastest;
		private MiniAudioCS SFXOpenFastest;
		private MiniAudioCS SFXCloseFastest;

		/// <summary>
		/// The sort option is persisted in prefs as an int and reads back as 0 when nothing is
		/// stored. OnSort and the toggle setup compare against 0 to decide which option applies.
		/// </summary>
		private SelectMusicControl.OPTION sortType {
			get { return (SelectMusicControl.OPTION)UserControl.Prefs.GetInt("fewafiawvafxawef", 0); }
			set { UserControl.Prefs.SetInt("fewafiawvafxawef", (int)value); }
		}

		protected override void OnOpen() {
			// Wires everything the scene needs before any state runs. Every broadcast listener
			// added here is removed with the same delegate in OnClose.
			Capabilities.Add("topView", null);

			preview = new MusicPreviewAssist();
			SFXSelectFastest = SoundFx.Optimize(AssetControl.SOUND_SELECT);
			SFXOpenFastest	 = SoundFx.Optimize(AssetControl.SOUND_SELECT);
			SFXCloseFastest	 = SoundFx.Optimize(AssetControl.SOUND_UNEQUIP);

			BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.profile", OnUpdateUserInfo);
			BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.nickname", OnUpdateUserInfo);
			BroadcastTunnel<string, object[]>.Add("com.quaretra.inventory.card.get", OnUpdateCardInfo);
			BroadcastTunnel<string, object[]>.Add("com.quaretra.inventory.card.equip", OnUpdateCardInfo);
			BroadcastTunnel<string, object[]>.Add("com.quaretra.inventory.card.unequip", OnUpdateCardInfo);

			// Throws an InvalidCastException if the scene's view component is not a
			// SelectMusicView.
			sceneView = (SelectMusicView)SceneViewComponent;
			sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Record, (evt, arg) => { OnRecord(); });
			sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Info, (evt, arg) => { OnInfo(); });
			sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Start, (evt, arg) => { OnStart(); });
			sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Sort, (evt, arg) => { OnSort(); });
			sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Difficult, (evt, arg) => { OnDifficult((GameObject)arg); });
			sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.RewardInfo, (evt, arg) => { OnRewardInfo(); });
			sceneView.BindEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Challenge, (evt, arg) => { OnChallenge(); });
			sceneView.SlotView.BindEvent<SelectMusicSlotView.EVENT>(SelectMusicSlotView.EVENT.Slot, (evt, arg) => { OnSelect((GameObject)arg); });
			sceneView.SlotView.BindEvent<SelectMusicSlotView.EVENT>(SelectMusicSlotView.EVENT.Change, (evt, arg) => { OnChangeMusic((GameObject)arg); });

			// The sort toggle is optional in the view. Its initial state is derived from the
			// stored sort option.
			if (sceneView.Toggle != null) {
				sceneView.Toggle.Setup(sortType == 0 ? true : false);
				sceneView.Toggle.onValueChanged = (isOn) => {
					if (isOn) {
						sortType = SelectMusicControl.OPTION.Sort;
					} else {
						sortType = SelectMusicControl.OPTION.None;
					}
					OnSort();
				};
			}

			sceneView.BtnStart.Text = LocaleControl.GetString(80104001);

			// The loading indicator and fade are cleared while the view stays hidden;
			// SetStateWaitDone is what shows it.
			LoadingIndicator.Complete();
			Fade.Close();

			sceneView.Hide();

			// Starts the state chain; everything after this runs from dialog and load callbacks.
			SetStateTakeHeadphone();
		}
	
		protected override void OnClose() {
			// Releases what OnOpen set up. The toggle callback is detached first so it cannot run
			// OnSort on a closed scene.
			preview.StopPreview();

			if (sceneView.Toggle != null) {
				sceneView.Toggle.onValueChanged = null;
			}
			
			if (SFXSelectFastest != null) {
				SFXSelectFastest.Close();
				SFXSelectFastest = null;
			}

			if (SFXOpenFastest != null) {
				SFXOpenFastest.Close();
				SFXOpenFastest = null;
			}

			if (SFXCloseFastest != null) {
				SFXCloseFastest.Close();
				SFXCloseFastest = null;
			}

			sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Record);
			sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Info);
			sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Start);
			sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Sort);
			sceneView.RemoveEvent<SelectMusicView.EVENT>(SelectMusicView.EVENT.Difficult);
			sceneView.SlotView.RemoveEvent<SelectMusicSlotView.EVENT>(SelectMusicSlotView.EVENT.Slot);
			sceneView.SlotView.RemoveEvent<SelectMusicSlotView.EVENT>(SelectMusicSlotView.EVENT.Change);

			BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.profile", OnUpdateUserInfo);
			BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.nickname", OnUpdateUserInfo);
			BroadcastTunnel<string, object[]>.Remove("com.quaretra.inventory.card.get", OnUpdateCardInfo);
			BroadcastTunnel<string, object[]>.Remove("com.quaretra.inventory.card.equip", OnUpdateCardInfo);
			BroadcastTunnel<string, object[]>.Remove("com.quaretra.inventory.card.unequip", OnUpdateCardInfo);
			
			SceneControl.IsUpdateGC = true;
		}

		protected override void OnBack() {
			// Back is ignored while the view's touch lock is active. Otherwise it plays the close
			// sound (if effect sounds are on), shows the loading indicator and opens the lobby.
			if (sceneView.IsTouchLockActive) {
				return;
			}

			if (SFXCloseFastest != null && BgmPlayer.IsEffectSound) {
				SFXCloseFastest.Play();
			}

			LoadingIndicator.Active();
			SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby, null, null);
		}

		protected override void OnUpdate() {
			// Runs every frame: keeps the sleep setting applied and advances any fading preview
			// volume.
			SleepTimeoutWrapper.UpdateSystemSetting();
			preview.UpdateStopPreviewVolume();
		}

		protected virtual void OnUpdateUserInfo(object[] args = null) {
			// A code of -1 means nothing is selected, so there is no record to show.
			if (GameControl.SelectedMusicCode != -1) {
				Record record = GameControl.GetRecord(GameControl.SelectedMusicCode);
				sceneView.MyRecordView.Refresh(GetMyRecordViewData(record));
			}
		}

		protected void OnUpdateCardInfo(object[] args = null) {
			// Uses the implicit bool conversion of these view objects, so a missing view or info
			// view skips the refresh. The info view is rebuilt from whatever music
			// GameControl.SelectedMusic currently resolves to.
			if (sceneView && sceneView.InfoView) {
				sceneView.InfoView.Refresh(GetInfoViewData(GameControl.SelectedMusic));
			}
		}

		private void SetStateTakeHeadphone() {
			SetState(STATE.TakeHeadphone);

			// Only the dialog's completion callback advances the chain, so the next state never
			// starts while the dialog is still open.
			TakeHeadphoneAssist.Open(() => {
				SetStateSpecialStore();
			});
		}

		private void SetStateSpecialStore() {
			SetState(STATE.SpecialStore);

			// Counts an entry at this sight before opening the special store; the non-shortage
			// path always continues to help.
			SpecialStoreControl.Increase(PrintSight.SELECT_MUSIC, ActionType.ENTRY);
			SpecialStoreAssist.Open(() => {
					SetStateHelp();
				}, false);
		}

		protected virtual void SetStateHelp() {
			SetState(STATE.Help);
			TrackingControl.FirstTimeExperience("HelpSelectMusic");
			// Help for the music screen is shown here, and its close callback starts data loading.
			HelpAssist.Open(HelpControl.STATE.Music, () => {
				SetStateLoadingData();
			});
		}

		protected virtual void SetStateLoadingData() {
			SetState(STATE.LoadRankData);

			// The state task keeps this counter in its closure. On the first run it is 0, so the
			// task only increments it; on the second run it is 1 and SetStateWait is called. This
			// gives the view at least one frame to lay out cells before the visible range is read.
			int idleFrame = 0;

			BgmPlayer.StopAll();
			SleepTimeoutWrapper.SetSystemSetting();

			MusicControl.UpdateDisplayList();
			GameControl.UnlockMission.Update();

			// The order matters. AutoSelectMusic settles the selected code, and UpdateSlots then
			// uses that music to choose which folder to open. UpdateMusicList binds the slots
			// before SelectMusic scrolls to one of them.
			AutoSelectMusic();
			UpdateSlots();
			UpdateMusicList(-1f, false);
			SelectMusic(GameControl.SelectedMusicCode, true, true, false);

			AddStateTask(() => {
				if (1 <= idleFrame) {
					SetStateWait();
				}
				idleFrame++;
			});
		}

		protected virtual void SetStateWait() {
			SetState(STATE.Wait);

			// Collects texture download paths for the slots the scroller reports as visible, and
			// preloads them before the view is shown.
			List<WWWFile.DownloadPath> downloadPathList = new List<WWWFile.DownloadPath>();

			if (0 < SelectMusicControl.DisplayList.Count) {
				int startDataIndex = sceneView.SlotView.Scroller.StartDataIndex;
				int endDataIndex = sceneView.SlotView.Scroller.EndDataIndex;
				int numberOfCells = sceneView.SlotView.Scroller.NumberOfCells;

				int index = startDataIndex;
				// Walks circularly from StartDataIndex to EndDataIndex, wrapping at NumberOfCells.
				// For example, start 8, end 2 and 10 cells visits 8, 9, 0, 1. When start equals
				// end, the do-while visits every cell once before it stops.
				do {
					SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[index];
					if (slot != null) {
						slot.ExtractPath(downloadPathList);
					}

					index++;
					index = (numberOfCells != 0) ? index % numberOfCells : 0;
				} while (index != endDataIndex);
			}
	
			LoadingIndicator.Active();
			// The preload runs even when the list is empty. Its callback is the only way to reach
			// WaitDone.
			AssetControl.PreloadTexture(downloadPathList, () => {
				LoadingIndicator.Complete();
				SetStateWaitDone();
			});
		}

		protected void SetStateWaitDone() {
			SetState(STATE.WaitDone);

			// The view becomes visible and plays its intro animation only here.
			sceneView.Show();
			sceneView.Anim.ForcePlay(true);

			isChallengeMission = GameControl.ChallengeMission.IsMision();
			if (sceneView.btnChallenge != null) {
				sceneView.btnChallenge.gameObject.SetActive(isChallengeMission);
			}

			if (isChallengeMission) {
				// challengeIcons is indexed by the mission's difficulty value, so it needs an
				// entry for each difficulty index.
				sceneView.challengeIcons[GameControl.ChallengeMission.MusicDifficult].gameObject.SetActive(true);
			}

			SetDifficult(GameControl.SelectedDifficult);
		}

		protected void SetStateInstallCheck() {
			SetState(STATE.InstallCheck);

			// The play mode is set to Game before the install dialog. A negative answer leaves the
			// scene in InstallCheck with no further action.
			GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
			InstallMusicAssist.Open((isOk) => {
				if (isOk) {
					SetStateLoadRankData();
				}
			});
		}

		protected virtual void SetStateLoadRankData() {
			SetState(STATE.LoadRankData);

			// Shows the indicator while rank data for the selected music loads. The start sound
			// and the ticket animation play only after the load callback returns.
			DateTime now = TimeControl.CurrentTime;
			MusicControl.Data musicData = GameControl.SelectedMusic;
			LoadingIndicator.Active();
			MusicRankingControl.LoadRankData(musicData.Code, true, com.quaretra.project.client.model.asset.custom.MusicRank.Type.Summary, (rankData) => {
				LoadingIndicator.Complete();
				SoundFx.Play(AssetControl.SOUND_START);

				// The scene switch waits for the ticket consume animation to finish.
				TopViewControl.Instance.PlayConsumeTicket(UserControl.Headphone - 1, () => {
					SetStateGoToIngame();
				});
			}, true);
		}

		protected void SetStateGoToIngame() {
			SetState(STATE.GoToIngame);

			TrackingControl.FirstTimeExperience("Ingame");
			TrackingControl.Retention("Music_Start");

			// The preview fades over 0.7 s while the screen fades to black over 0.5 s. The
			// background video is closed and the next scene opened only in the fade's completion
			// callback.
			preview.StopPreviewWithFadeOut(0.7f);
			Fade.Out(Color.black, 0.5f, () => {
				BackgroundVideo.Close();
				SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading, null, null);
			});
		}

		protected virtual void SetDifficult(Difficult difficult) {
			// Stores the difficulty and refreshes the toggles and background video. Callers
			// rebuild the slot list themselves afterwards.
			GameControl.SelectedDifficult = difficult;
			SetDifficultToggle();
			BackgroundVideo.Open((int)ViewControl.GetMovieType(SceneControl.SCENE_TYPE.SelectMusic), true);
		}

		protected virtual void UpdateSlots() {
			// In Sort mode, exactly one folder is opened around the current selection. If the
			// selected music is not cleared at the current difficulty, tag 200000 is used;
			// otherwise the music's own folder tag is used. A negative tag opens none. Without
			// Sort mode, or with no selection, null is passed.
			int[] folderOpenTagList = null;
			if (sortType == SelectMusicControl.OPTION.Sort) {
				MusicControl.Data selectedMusic = GameControl.SelectedMusic;
				if (selectedMusic != null) {
					if (!GameControl.IsCleared(selectedMusic, GameControl.SelectedDifficult)) {
						finalFolderTag = 200000;
					} else {
						finalFolderTag = SelectMusicControl.ToFolderTag(selectedMusic);
					}

					if (-1 < finalFolderTag) {
						folderOpenTagList = new int[] { finalFolderTag };
					}
				}
			}

			SelectMusicControl.Open(sortType, GameControl.SelectedDifficult, folderOpenTagList);
		}

		/// <summary>
		/// Static, so the last opened folder tag is shared by every instance of this scene and
		/// persists across reopenings; -1 means none.
		/// </summary>
		private static int finalFolderTag = -1;
		private short AutoSelectMusic() {

			// Picks the music to select, in priority order. First comes a forced code, which is
			// consumed by resetting it to -1. Next is the unlock mission music for the current
			// difficulty. Failing both, and only when nothing is selected yet, it takes the first
			// entry of the list.
			short overrideSelectedMusicCode = -1;
			if (GameControl.ForceSelectedMusicCode >= 0) {
				overrideSelectedMusicCode = GameControl.ForceSelectedMusicCode;
				GameControl.ForceSelectedMusicCode = -1;
			}

			if (overrideSelectedMusicCode < 0) {
				overrideSelectedMusicCode = GameControl.UnlockMission.GetMusicCode(GameControl.SelectedDifficult);
			}

			if (overrideSelectedMusicCode < 0) {
				if (sortType == 0) {
					if (GameControl.SelectedMusicCode < 0) {
						// The slot list is built here so that DisplayList[0] exists to read. That
						// first slot's Music is read without a type check.
						UpdateSlots();
						if (SelectMusicControl.DisplayList != null && 0 < SelectMusicControl.DisplayList.Count) {
							GameControl.SelectedMusicCode = SelectMusicControl.DisplayList[0].Music.Code;
						}
					}
				} else {
					if (GameControl.SelectedMusicCode < 0) {
						// In the other sort mode, the first music of the first category from the
						// sorted data is taken.
						var musicDataOfCategorizedList = SelectMusicControl.GetSortedMusicDatas(GameControl.SelectedDifficult);
						if (musicDataOfCategorizedList != null && 0 < musicDataOfCategorizedList.Count) {
							GameControl.SelectedMusicCode = musicDataOfCategorizedList[0][0].Code;
						}
					}
				}
			} else {
				GameControl.SelectedMusicCode = overrideSelectedMusicCode;
			}

			// Captures the scene generation so the rank callback is dropped if
			// SceneControl.Generation has changed by the time it returns.
			int gen = SceneControl.Generation;
			MusicRankingControl.LoadRankData(GameControl.SelectedMusicCode, false, com.quaretra.project.client.model.asset.custom.MusicRank.Type.Summary, (rankData) => {
				if (SceneControl.Generation != gen) {
					return;
				}

				Record record = GameControl.GetRecord(GameControl.SelectedMusicCode);
				// A null rank result gives a null ranking, which the world record view turns into
				// placeholder text and a score of 0.
				MusicRankingControl.MusicRanking myRanking = (rankData != null) ? rankData.CalcWorldRanker(UserControl.Me, record) : null;
				sceneView.WorldRecordView.Refresh(GetWorldRecordViewData(myRanking));
				sceneView.MyRecordView.Refresh(GetMyRecordViewData(record));
			}, true);

			return GameControl.SelectedMusicCode;
		}

		protected virtual void SelectMusic(short musicCode, bool force = true, bool scroll = true, bool isTween = false) {
			// With force false, reselecting the current code does nothing. If the code is missing
			// from the list, the list is rebuilt and bound once, then searched again.
			if (force || musicCode != GameControl.SelectedMusicCode) {
				GameControl.SelectedMusicCode = musicCode;
				if (-1 < GameControl.SelectedMusicCode) {
					int slotIndex = SelectMusicControl.FindMusicIndex(GameControl.SelectedMusicCode);
					if (slotIndex == -1) {
						UpdateSlots();
						UpdateMusicList();
						slotIndex = SelectMusicControl.FindMusicIndex(GameControl.SelectedMusicCode);
					}

					// If the index is still -1 or the slot has no music, the indexing or member
					// access throws, and the catch turns that into a deselect.
					try {
						SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[slotIndex];
						MusicControl.Data musicData = slot.Music;
						preview.PlayPreview(musicData);

						// Same generation guard as in AutoSelectMusic, so an answer for an old
						// request cannot overwrite a newer scene's views.
						int gen = SceneControl.Generation;
						MusicRankingControl.LoadRankData(musicData.Code, false, com.quaretra.project.client.model.asset.custom.MusicRank.Type.Summary, (rankData) => {
							if (SceneControl.Generation != gen) {
								return;
							}

							Record record = GameControl.GetRecord(musicData.Code);
							MusicRankingControl.MusicRanking myRanking = (rankData != null) ? rankData.CalcWorldRanker(UserControl.Me, record) : null;
							sceneView.WorldRecordView.Refresh(GetWorldRecordViewData(myRanking));
							sceneView.MyRecordView.Refresh(GetMyRecordViewData(record));
						}, true);

						// Runs after SelectedMusicCode was set above, so the info view reflects
						// the new music.
						OnUpdateCardInfo();
						sceneView.SlotView.Refresh();
						if (scroll) {
							sceneView.SlotView.JumpToDataIndex(slotIndex, isTween);
						}

						SetDifficultToggle();
						SetButton(slot.Music);
					} catch (Exception) {
						DeselectMusic(false);
					}
				} else {
					DeselectMusic(false);
				}
			}
		}

		private void SelectFolder(int slotIndex, SelectMusicControl.Slot slot, bool open) {
			// The slot must carry FoldableData, or the cast throws.
			SelectMusicControl.FoldableData foldableData = (SelectMusicControl.FoldableData)slot.Data;

			// The current scroll position is kept so the list does not jump when a folder opens.
			float lastScrollPosition = sceneView.SlotView.ScrollPosition;
			int[] folderOpenTagList = null;
			if (open) {
				finalFolderTag = foldableData.FolderTag;
				folderOpenTagList = new int[] { finalFolderTag };

				int firstOpenedHeaderIndex = SelectMusicControl.FindFirstOpenedHeaderIndex(0, SelectMusicControl.DisplayList.Count);
				// If an already open folder lies above the tapped header, it shifts the header up
				// once rebuilt. For example, with 5 sub slots and Space 100, the position moves
				// back by (5 + 1) × 100 = 600.
				if (firstOpenedHeaderIndex != -1 && firstOpenedHeaderIndex < slotIndex) {
					SelectMusicControl.Slot firstOpendedSlot = SelectMusicControl.DisplayList[firstOpenedHeaderIndex];
					SelectMusicControl.FoldableData firstOpenedfoldableData = (SelectMusicControl.FoldableData)firstOpendedSlot.Data;
					int offsetCente = firstOpenedfoldableData.SubSlotCount + 1;
					lastScrollPosition -= offsetCente * sceneView.SlotView.Space;
				}
			}

			// Only the tapped folder's tag is passed when opening, and null when closing.
			SelectMusicControl.Open(sortType, GameControl.SelectedDifficult, folderOpenTagList);

			UpdateMusicList(lastScrollPosition, true);

			if (open) {
				// After opening, the header is found again by tag in the rebuilt list, and the
				// entry right after it is selected with a tweened scroll.
				slotIndex = SelectMusicControl.FindHeaderIndex(finalFolderTag);
				SelectMusicControl.Slot nextSlot = SelectMusicControl.DisplayList[slotIndex + 1];
				MusicControl.Data nextMusicData = nextSlot.Music;
				if (nextMusicData != null) {
					SelectMusic(nextMusicData.Code, true, true, true);
				} else {
					DeselectMusic(false);
				}
			} else if (SelectMusicControl.FindMusicIndex(GameControl.SelectedMusicCode) == -1) {
				DeselectMusic(false);
				sceneView.SlotView.JumpToDataIndex(slotIndex, false);
			}
		}

		protected virtual void SetButton(MusicControl.Data musicData) {
			// Unlocked music can always start. Locked music can start only when it has an unlock
			// mission or is already cleared at the current difficulty.
			bool isUnlocked = GameControl.IsUnlock(musicData);
			if (isUnlocked) {
				sceneView.BtnStart.Interactable = true;
			} else {
				Difficult difficult = GameControl.SelectedDifficult;
				bool isMissionComplete = GameControl.UnlockMission.IsMision(musicData, difficult);
				bool isCleared = GameControl.IsCleared(musicData, difficult);

				sceneView.BtnStart.Interactable = isMissionComplete || isCleared;
			}
		}

		private void SetDifficultToggle() {
			// The challenge highlight is shown only when a challenge mission exists and it targets
			// the selected music at the selected difficulty.
			bool isChallengeMissionMusic = isChallengeMission && GameControl.ChallengeMission.IsMision(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);
			sceneView.RefreshDifficult((int)GameControl.SelectedDifficult, isChallengeMissionMusic);
		}

		private void DeselectMusic(bool stopMusic) {
			// Every call in this class passes false, so the preview keeps playing while the
			// selection is reset to -1 and all views show empty data.
			if (stopMusic) {
				preview.StopPreviewWithFadeOut(0.7f);
			}

			GameControl.SelectedMusicCode = -1;
			sceneView.WorldRecordView.Refresh(GetWorldRecordViewData(null));
			sceneView.MyRecordView.Refresh(GetMyRecordViewData(null));
			sceneView.InfoView.Refresh(null);
			sceneView.BtnStart.Interactable = false;
		}

		private void OnSelect(GameObject go) {
			try {
				if (go != null) {
					// The slot index comes from the tapped GameObject's name. Parse or index
					// errors are logged instead of propagated.
					int slotIndex = int.Parse(go.name);
					SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[slotIndex];
					if (slot.Type == SelectMusicControl.TYPE.Music) {
						if (BgmPlayer.IsEffectSound) {
							SFXSelectFastest.Play();
						}
						// force is false, so tapping the already selected music does not restart
						// its preview or rank load.
						SelectMusic(slot.Music.Code, false, true, true);
					} else if (slot.Type == 0) {
						SelectMusicControl.FoldableData foldableData = (SelectMusicControl.FoldableData)slot.Data;

						bool open = !foldableData.IsOpened;
						if (open) {
							if (BgmPlayer.IsEffectSound) {
								SFXOpenFastest.Play();
							}
						} else {
							if (BgmPlayer.IsEffectSound) {
								SFXCloseFastest.Play();
							}
						}
						SelectFolder(slotIndex, slot, open);
					}
				}
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
		}


		private void OnRecord() {
			SoundFx.Play(AssetControl.SOUND_SELECT);
			TrackingControl.Retention("Music_Ranking");
			MusicRankingAssist.Open();
		}

		private void OnInfo() {
			SoundFx.Play(AssetControl.SOUND_SELECT);
			// The selected music's group is handed to the inventory before that scene opens.
			InventoryControl.SelectedGroupCode = GameControl.SelectedMusic.GroupCode;
			TrackingControl.Retention("Music_Info");
			LoadingIndicator.Active();
			SetStateOpenScene(SceneControl.SCENE_TYPE.Inventory, null, null);
		}

		protected virtual void OnChangeMusic(GameObject go) {
		}

		protected virtual void OnStart() {
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// The headphone check applies only after the tutorial is completed. The shortage path
			// chains the special store, then the shortage popup, then the headphone store, and
			// never starts the game.
			if (TutorialControl.IsCompleted == true && UserControl.Headphone <= 0) {
				SpecialStoreControl.Increase(PrintSight.SELECT_MUSIC, ActionType.SHORTAGE_HEADPHONE);
				SpecialStoreAssist.Open(() => {
					ViewControl.OpenHeadphoneShortagePopup(() => {
						TrackingControl.TrackEvent("04_flow", "shopHeadphone", "lackHeadphone", null, "quantity", 1);
						StoreAssist.Open(StorePopup.TYPE.Headphone);
					});
				}, false);
			} else {
				SetStateInstallCheck();
			}
		}

		private void OnSort() {
			// Flips between Sort and None, then rebuilds the list, rebinds it and reselects the
			// current music.
			SoundFx.Play(AssetControl.SOUND_SELECT);
			if (sortType == 0) {
				sortType = SelectMusicControl.OPTION.Sort;
			} else {
				sortType = SelectMusicControl.OPTION.None;
			}

			UpdateSlots();
			UpdateMusicList(-1f, false);
			SelectMusic(GameControl.SelectedMusicCode, true, true, false);
		}

		protected virtual void OnDifficult(GameObject go) {
			// The difficulty index comes from the button's name: 0 easy, 1 normal, 2 hard. Any
			// other value changes nothing but still rebuilds the list.
			int index = int.Parse(go.name);
			switch (index) {
				case 0:
					SoundFx.Play(AssetControl.SOUND_EASY);
					SetDifficult(Difficult.EASY);
					break;
				case 1:
					SoundFx.Play(AssetControl.SOUND_NORMAL);
					SetDifficult(Difficult.NORMAL);
					break;
				case 2:
					SoundFx.Play(AssetControl.SOUND_HARD);
					SetDifficult(Difficult.HARD);
					break;
			}

			UpdateSlots();
			UpdateMusicList(-1f, false);
			SelectMusic(GameControl.SelectedMusicCode, true, true, false);
		}

		protected virtual void OnRewardInfo() {
		}

		protected virtual void OnChallenge() {
			SoundFx.Play(AssetControl.SOUND_SELECT);

			Difficult difficult = (Difficult)GameControl.ChallengeMission.MusicDifficult;
			GameControl.SelectedMusicCode = GameControl.ChallengeMission.MusicCode;

			if (difficult != GameControl.SelectedDifficult) {
				SetDifficult(difficult);
			}

			UpdateSlots();
			UpdateMusicList(-1f, false);
			SelectMusic(GameControl.SelectedMusicCode, true, true, false);
		}

		private void OnEventItemView(SelectMusicItemView.EVENT _event) {
			switch (_event) {
				// Event 0 asks for two confirmations before giving up the challenge mission.
				// TryCount is reset before the give-up request is sent.
				case 0:
					ViewControl.OpenLocalePopup(9, (isOk) => {
						if (isOk) {
							ViewControl.OpenLocalePopup(10, (isOk2) => {
								if (isOk2) {
									// The difficulty is read before GiveUp so the matching icon
									// can still be hidden after the mission data changes.
									int difficult = GameControl.ChallengeMission.MusicDifficult;
									GameControl.ChallengeMission.TryCount = 0;
									LoadingIndicator.Active();
									GameControl.ChallengeMission.GiveUp(() => {
										LoadingIndicator.Complete();
										isChallengeMission = GameControl.ChallengeMission.IsMision();
										sceneView.btnChallenge.gameObject.SetActive(isChallengeMission);
										sceneView.challengeIcons[difficult].gameObject.SetActive(false);

										UpdateMusicList(-1f, false);
										SelectMusic(GameControl.SelectedMusicCode, true, true, false);
									});
								}
							});
						}
					});
					break;
			} // switch
		}

		protected virtual void UpdateMusicList(float lastPosition = -1, bool isAnimation = false) {
			// Binds the slot count and a factory that reads DisplayList at the time each cell is
			// built. The view's own param object is passed in for reuse.
			int slotCount = SelectMusicControl.DisplayList.Count;

			// slot view
			sceneView.SlotView.SetSlot(
				slotCount,
				(view, index) => {
					return GetSlotViewData(SelectMusicControl.DisplayList[index], view.GetParam());
				}
			, SelectMusicSlotView.EVENT.Slot);
		}


		protected SelectMusicRecordView.Params GetWorldRecordViewData(MusicRankingControl.MusicRanking ranking) {
			// A null ranking shows the placeholder nickname, no profile image and a score of 0.
			// The no-record text is set in both cases.
			SelectMusicRecordView.Params data = new SelectMusicRecordView.Params();
			data.isWorldRecord = true;
			string noRecordText = LocaleControl.GetString(80303002);
			if (ranking != null) {
				data.profilePath = ViewControl.ToProfilePath(ranking.ProfileCode);
				data.nickname = ranking.Name;
				data.score = ranking.Score;
				data.noRecord = noRecordText;
			} else {
				data.profilePath = null;
				data.nickname = LocaleControl.GetString(80303001);
				data.score = 0;
				data.noRecord = noRecordText;
			}
			return data;
		}

		protected SelectMusicRecordView.Params GetMyRecordViewData(Record record) {
			SelectMusicRecordView.Params data = new SelectMusicRecordView.Params();
			data.isWorldRecord = false;
			// Profile and nickname appear only when the user is opened; a null record shows a
			// score of 0.
			if (UserControl.IsOpened) {
				data.profilePath = ViewControl.ToProfilePath(UserControl.ProfileCode);
				data.nickname = UserControl.Nickname;
			} else {
				data.profilePath = null;
				data.nickname = LocaleControl.GetString(80303001);
			}
			string noRecordText = LocaleControl.GetString(80303002);
			if (record != null) {
				data.score = record.highscore;
				data.noRecord = noRecordText;
			} else {
				data.score = 0;
				data.noRecord = noRecordText;
			}
			return data;
		}

		private SelectMusicInfoView.Params GetInfoViewData(MusicControl.Data musicData) {
			if (musicData != null) {
				SelectMusicInfoView.Params data = new SelectMusicInfoView.Params();
				// Builds one small card per group member from CardItemList and ArtistList, so both
				// need at least MemberCount entries.
				InventoryControl.GroupItem groupItem = InventoryControl.FindToGroupItem(musicData.GroupCode);
				GroupControl.Data groupData = groupItem.Group;
				short memberCount = groupData.MemberCount;
				data.memberCount = memberCount;
				data.cardParams = new List<CardSmallView.Params>();
				for (int i = 0; i < memberCount; i++) {
					data.cardParams.Add(ViewControl.GetSmallCardViewData(groupItem.CardItemList[i], groupData.ArtistList[i]));
				}
				// A positive grade bonus is shown with a plus sign; zero or a negative bonus hides
				// it.
				if (0 < groupItem.GradeBonusValue) {
					data.isGrade = true;
					data.gradeBonusSign = "+";
					data.gradeBonusValue = groupItem.GradeBonusValue;
				} else {
					data.isGrade = false;
				}
				// Theme levels 1 to 3 map to text; any other level leaves themeText unset.
				switch (groupItem.ThemeLevel) {
					case 1:
						data.themeText = LocaleControl.GetString(10600101);
						break;
					case 2:
						data.themeText = LocaleControl.GetString(10600102);
						break;
					case 3:
						data.themeText = LocaleControl.GetString(10600103);
						break;
				}
				return data;
			}
			return null;
		}

		private SelectMusicSlotCellView.Param GetSlotViewData(SelectMusicControl.Slot slot, SelectMusicSlotCellView.Param shared = null) {
			// Reuses the cell's own param object when one is given. Slot types other than Header
			// and Music return it unchanged.
			SelectMusicSlotCellView.Param data = (shared != null) ? shared : new SelectMusicSlotCellView.Param();
			switch (slot.Type) {
				case SelectMusicControl.TYPE.Header:
					SelectMusicControl.FoldableData foldableData = (SelectMusicControl.FoldableData)slot.Data;
					data.type = SelectMusicSlotCellView.TYPE.Header;
					data.isOpened = foldableData.IsOpened;
					data.headerParams = GetFoldingOpenViewData(slot);
					break;

				case SelectMusicControl.TYPE.Music:
					data.type = SelectMusicSlotCellView.TYPE.Music;
					data.itemParams = GetMusicItemViewData(slot.Music);
					break;
			}
			return data;
		}

		private SelectMusicFoldingView.Param GetFoldingOpenViewData(SelectMusicControl.Slot slot) {
			SelectMusicControl.FoldableData foldableData = (SelectMusicControl.FoldableData)slot.Data;
			// The group emblem is hidden for locked folder tags. The star text is formatted from
			// the folder's current and maximum star counts.
			bool isLockedFolderTag = SelectMusicControl.FolderTagIsLocked(foldableData.FolderTag);
			SelectMusicFoldingView.Param data = new SelectMusicFoldingView.Param() {
				emblemPath = (!isLockedFolderTag) ? slot.GroupItem.Group.EmblemImagePath : null,
				difficult = (int)GameControl.SelectedDifficult,
				playListHeader = LocaleControl.GetString(80103007),
				playListCount = foldableData.SubSlotCount,
				starCount = string.Format(LocaleControl.GetString(80901001), foldableData.StarCurrent, foldableData.StarMax)
			};

			return data;
		}

		private SelectMusicItemView.Params GetMusicItemViewData(MusicControl.Data musicData) {
			Difficult difficult = GameControl.SelectedDifficult;
			SelectMusicItemView.Params data = new SelectMusicItemView.Params();
			data.musicCode = musicData.Code;
			// The lambda is evaluated when the cell draws, so the selection highlight follows
			// SelectedMusicCode without rebuilding params.
			data.isSelectedFunc = (musicCode) => {
				return GameControl.SelectedMusicCode == musicCode;
			};

			data.isMission = GameControl.UnlockMission.IsMision(musicData, difficult);
			data.isChallenge = GameControl.ChallengeMission.IsMision(musicData.Code, difficult);
			data.challengeCount = GameControl.ChallengeMission.TryCount;

			// An item is drawn locked only when it is neither unlocked nor cleared at the current
			// difficulty. Unlike SetButton, this check does not consider unlock missions.
			bool isOenOfTheUnlocked = GameControl.IsUnlock(musicData);
			bool isCleared = GameControl.IsCleared(musicData, difficult);
			data.isLocked = (!isOenOfTheUnlocked && !isCleared);
			data.albumPath = musicData.AlbumImagePath;
			data.itemParams = ViewControl.GetAlbumItemViewData(musicData);
			data.callbackEvent = OnEventItemView;

			return data;
		}

		protected override bool IsLocked {
			get {
				// The scene reports itself locked while the sort toggle is still animating.
				return sceneView.Toggle != null && sceneView.Toggle.IsMoving;
			}
		}
	}

}
