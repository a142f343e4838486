/*
 * Acts as the static hub for the game's out-game UI. Open configures frame rate, resolution, touch
 * input, popup defaults, textures, background clips and the status-bar tap handlers. It then
 * subscribes model-change events and screen-lock channels, and Close undoes this in the same
 * order. Model values flow from the *Control classes, either through ObserverMap handlers into the
 * GamePanels user bar, or through the Get*ViewData helpers into Params objects for list and card
 * views. Lock sources share one bitmask, set and cleared over BroadcastTunnel and read through
 * IsScreenLocked. Most of the remaining methods are popup factories that fill Popup.Params with
 * localized strings and pick a prefab name.
 */
using NGUI;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.contents.model;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.exception;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.control {
	/// <summary>
	/// All state is static, so one UI session exists at a time; MainCam, the registered handlers
	/// and the loaded textures are valid only between Open and Close, and IsOpened tells which side
	/// of that span the code is on.
	/// </summary>
	public static class ViewControl {
		/// <summary>
		/// Values double as int keys: Open registers one clip per value, and GetMovieType feeds
		/// ShowOutGameLayout the same cast ints for OutGameMovie.Open. Adding a value therefore
		/// needs both a movie.Add line in Open and a mapping in GetMovieType, or the new id reaches
		/// the movie with no clip behind it.
		/// </summary>
		public enum MOVIE_TYPE { Empty, Main, Easy, Normal, Hard, Gem }

		private const string CLASSNAME = "ViewControl";	

		/// <summary>
		/// True only between Open and Close. Close checks it first, so calling Close when nothing
		/// is open does nothing, and Open's leading Close call only tears down a session that
		/// really exists.
		/// </summary>
		public static bool IsOpened { get; private set; }

		/// <summary>
		/// Set by Open and cleared to null by Close; Open applies the single-touch setting through
		/// it, so the camera passed to Open must be non-null.
		/// </summary>
		public static UICamera MainCam { get; private set; }

		/// <summary>
		/// Each lock source owns one distinct bit, so several sources can hold the screen at once
		/// without overwriting each other; OnScreenLocked is the only place that maps event ids
		/// onto these bits.
		/// </summary>
		const uint FLAG_SCREEN_LOCK_POPU = 0x00000001;
		const uint FLAG_SCREEN_LOCK_FADE = 0x00000002;
		const uint FLAG_SCREEN_LOCK_LOAD = 0x00000004;
		const uint FLAG_SCREEN_LOCK_WAIT = 0x00000008;
		const uint FLAG_SCREEN_LOCK_SCEN = 0x00000010;
		/// <summary>
		/// Union of the active lock bits, where zero means unlocked. Example: popup (0x1) and fade
		/// (0x2) both on gives 0x3; turning popup off leaves 0x2, so the screen stays locked until
		/// fade is released too.
		/// </summary>
		static uint ScreenLockFlags = 0x00000000;

		/// <summary>
		/// Number of loading tips available. GetLoadingTip compares it with the shuffled array's
		/// length and reshuffles whenever the two differ, so changing it mid-cycle starts a new
		/// order at once.
		/// </summary>
		public static int LoadingTipCount { get; set; }
		public static float LoadingTipTerm { get; set; }

		// Observer ids LeagueWeeklyControl notifies: the status bar's league (VIEW_EVENT.League);
		// the code gives LayoutOf.Event no number (804 is free).
		public static class Layout { public const int LeagueWeekly = (int)Define.VIEW_EVENT.League; }
		public static class LayoutOf { public static class Event { public const int LeagueWeekly = 804; } }

		/// <summary>
		/// Calls Close first so that a second Open unregisters the previous handlers and unloads
		/// textures before registering and loading them again, instead of stacking a second set on
		/// top of the first.
		/// </summary>
		public static void Open(UICamera cam) {
			Close();
			
			// Marked open before the rest of the setup, so any later Close runs the full teardown
			// path even if this setup stops partway.
			IsOpened = true;

			MainCam = cam;
			Popup.ClearEnv();
			
			// Caps rendering at 60 frames per second for the whole session.
			Application.targetFrameRate = 60;
			// 1366x768 基準, 800x480 の解像度でも1137x640（1:2の比率で）写るように
			NGUIPosition.Setup(1136.0f, 640.0f);
			ScreenReducer.Resolutions.Add(new ScreenReducer.ResolutionInfo(1366, 768));
			
			// Single-touch is enforced at both layers: Unity's global Input flag and the NGUI
			// camera's own flag.
			Input.multiTouchEnabled = false;
			MainCam.allowMultiTouch = false;
			// Both processing switches are turned back on here, so a session starts with touch and
			// other input accepted even if an earlier session left them off.
			UICamera.EnableProcessTouch = true;
			UICamera.EnableProcessOthers = true;
			
			// Popup-wide defaults, set once per Open, so that each popup opened later in the
			// session starts from these sounds and this scene setting.
			Popup.DefaultInsivibleScene = true;
			Popup.DefaultSoundClose = AssetControl.SOUND_CLOSE;
			Popup.DefaultSoundCancel = AssetControl.SOUND_CANCEL;
			Popup.DefaultSoundDecide = AssetControl.SOUND_DECIDE;
			Popup.DefaultSoundSelect = AssetControl.SOUND_SELECT;
			
			// Points EmblemInfo at the emblem folder and CSV before the texture loads that follow,
			// so that everything loaded below sees the emblem locations.
			EmblemInfo.PATH_INSTALL_FOLDER = AssetControl.PATH_FOLDER_IMAGE_EMBLEM;
			EmblemInfo.PATH_INSTALL_CSV = AssetControl.PATH_FILE_EMBLEM_LOADING;
			// Each LoadTextures call here has a matching UnloadTextures call in Close; keep the
			// two lists in step when adding or removing a control.
			CardControl.LoadTextures();
			GroupControl.LoadTextures();
			UserControl.LoadTextures();
			InventoryControl.LoadTextures();
			LeagueWeeklyControl.LoadTextures();
			
			GamePanels gps = GamePanels.Instance;

			// Movie
			OutGameMovie movie = gps.Movie;
			// Clips are registered only when the panel has a movie component; Unity's bool
			// conversion also treats a destroyed component as false.
			if (movie) {
				// Each clip is added under its MOVIE_TYPE id, with a URL rebuilt by MakeFileUrl
				// from the asset name and the raw asset name itself.
				movie.Add((int)MOVIE_TYPE.Empty, MakeFileUrl.Rebuild(AssetControl.VIDEO_EMPTY), AssetControl.VIDEO_EMPTY);
				movie.Add((int)MOVIE_TYPE.Main, MakeFileUrl.Rebuild(AssetControl.VIDEO_MAIN), AssetControl.VIDEO_MAIN);
				movie.Add((int)MOVIE_TYPE.Easy, MakeFileUrl.Rebuild(AssetControl.VIDEO_EASY), AssetControl.VIDEO_EASY);
				movie.Add((int)MOVIE_TYPE.Normal, MakeFileUrl.Rebuild(AssetControl.VIDEO_NORMAL), AssetControl.VIDEO_NORMAL);
				movie.Add((int)MOVIE_TYPE.Hard, MakeFileUrl.Rebuild(AssetControl.VIDEO_HARD), AssetControl.VIDEO_HARD);
				movie.Add((int)MOVIE_TYPE.Gem, MakeFileUrl.Rebuild(AssetControl.VIDEO_GEM), AssetControl.VIDEO_GEM);
				// The built-in clip is registered apart from the id table, so it has no MOVIE_TYPE
				// value and GetMovieType never selects it.
				movie.SetBuiltIn(MakeFileUrl.Rebuild(AssetControl.VIDEO_BUILTIN), AssetControl.VIDEO_BUILTIN);
			}

			// User
			UserInfo user = GamePanels.Instance.User;
			// Status-bar slot 0 opens the profile popup, except on the Result scene. There it
			// shows the loading indicator and asks the ResultScene to switch to its weekly league
			// rank state bound for the Lobby; if the scene instance is not a ResultScene, the tap
			// does nothing.
			user.AddEvent(0, (evt, go) => { // Profile
				if (SceneControl.SceneId != SceneControl.SCENE_TYPE.Result) {
					OnProfile();
				} else {
					ResultScene rs = SceneControl.SceneInstance as ResultScene;
					if (rs != null) {
						LoadingIndicator.Active();
						rs.SetStateLeagueWeeklyRank(SceneControl.SCENE_TYPE.Lobby);
					}
				}
			});
			// Slots 1 to 3 each play the select sound and open the shop on the tab for diamonds,
			// rhythm points and headphones respectively, with no callback afterwards.
			user.AddEvent(1, (evt, go) => { // Diamond
				SoundFx.Play(AssetControl.SOUND_SELECT);
				OpenShop(ShopPopup.TYPE.Cash);
			});
			user.AddEvent(2, (evt, go) => { // Rhythm
				SoundFx.Play(AssetControl.SOUND_SELECT);
				OpenShop(ShopPopup.TYPE.Gold);
			});
			user.AddEvent(3, (evt, go) => { // Headphone
				SoundFx.Play(AssetControl.SOUND_SELECT);
				OpenShop(ShopPopup.TYPE.Ticket);
			});
			
			// Each model event refreshes only its own part of the status bar, except USER_INFO,
			// which rebuilds the whole bar; every Regist here is mirrored by an Unregist with the
			// same method in Close.
			ObserverMap.Regist((int)EVENT_TYPE.USER_INFO, OnUpdateUserInfo);
			ObserverMap.Regist((int)EVENT_TYPE.DIAMOND, OnUpdateDiamonds);
			ObserverMap.Regist((int)EVENT_TYPE.RHYTHM_POINT, OnUpdateRhythmPoint);
			ObserverMap.Regist((int)EVENT_TYPE.HEADPHONE, OnUpdateHeadphone);
			ObserverMap.Regist((int)EVENT_TYPE.HEADPHONE_TIME, OnUpdateHeadphoneTime);
			ObserverMap.Regist((int)EVENT_TYPE.NICKNAME, OnUpdateNickname);
			ObserverMap.Regist((int)EVENT_TYPE.PROFILE_IMAGE, OnUpdateProfileImage);
			ObserverMap.Regist((int)EVENT_TYPE.EMBLEM, OnUpdateEmblem);
			ObserverMap.Regist((int)EVENT_TYPE.LEAGUE_TYPE, OnUpdateLeague);
			
			// Lock sources broadcast a bool for on or off; each handler forwards it together with
			// its own event id, so OnScreenLocked sets or clears the right bit.
			BroadcastTunnel<int, bool>.Add((int)EVENT_TYPE.SCREEN_LOCK_POPUPSYSTEM, ScreenLock_Popup);
			BroadcastTunnel<int, bool>.Add((int)EVENT_TYPE.SCREEN_LOCK_FADE, ScreenLock_Fade);
			BroadcastTunnel<int, bool>.Add((int)EVENT_TYPE.SCREEN_LOCK_LOADING_INDICATOR, ScreenLock_LoadingIndicator);
			BroadcastTunnel<int, bool>.Add((int)EVENT_TYPE.SCREEN_LOCK_WAIT, ScreenLock_Wait);
			BroadcastTunnel<int, bool>.Add((int)EVENT_TYPE.SCREEN_LOCK_SCENE_CONTROL, ScreenLock_SceneControl);
			
			// Scene hide and show requests reach SceneControl through these two handlers; the bool
			// payload they receive is ignored.
			BroadcastTunnel<int, bool>.Add((int)EVENT_TYPE.SCENE_HIDE, OnSceneHide);
			BroadcastTunnel<int, bool>.Add((int)EVENT_TYPE.SCENE_SHOW, OnSceneShow);
		}
		
		/// <summary>
		/// BroadcastTunnel handlers receive only the bool, so each of these five adapters supplies
		/// the event id that OnScreenLocked switches on.
		/// </summary>
		static void ScreenLock_Popup(bool on) {
			OnScreenLocked((int)EVENT_TYPE.SCREEN_LOCK_POPUPSYSTEM, on);
		}
		
		static void ScreenLock_Fade(bool on) {
			OnScreenLocked((int)EVENT_TYPE.SCREEN_LOCK_FADE, on);
		}
		
		static void ScreenLock_LoadingIndicator(bool on) {
			OnScreenLocked((int)EVENT_TYPE.SCREEN_LOCK_LOADING_INDICATOR, on);
		}
		
		static void ScreenLock_Wait(bool on) {
			OnScreenLocked((int)EVENT_TYPE.SCREEN_LOCK_WAIT, on);	
		}
		
		static void ScreenLock_SceneControl(bool on) {
			OnScreenLocked((int)EVENT_TYPE.SCREEN_LOCK_SCENE_CONTROL, on);	
		}

		static void OnSceneHide(bool value) {
			SceneControl.HideScene();
		}

		static void OnSceneShow(bool value) {
			SceneControl.ShowScene();
		}

		/// <summary>
		/// Builds a ranking row from a weekly entry. A null ranking still returns a fresh, unfilled
		/// Params object rather than null, unlike the GetLeagueRankingObjectViewData overloads.
		/// </summary>
		public static RankingObject.Params GetRankingReversalViewData(LeagueWeeklyControl.WeeklyRanking ranking) {
			RankingObject.Params p = new RankingObject.Params();
			if (ranking != null) {
				// With this constant set to true, the score always takes the comma-separated
				// numeric form.
				const bool IS_NUMBER_SCORE = true;
				p.isMe = ranking.IsMe;
				p.rank = ranking.Rank;
				// Emblem and profile paths go through ToEmblemPath and ToProfilePath, which fall
				// back to the empty textures for negative or unknown codes.
				p.emblemPath = ToEmblemPath(ranking.EmblemGroupCode);
				p.profilePath = ToProfilePath(ranking.ProfileArtistCode);
				p.nickname = ranking.Name;
				p.isNumberScore = IS_NUMBER_SCORE;
				p.score = IS_NUMBER_SCORE ? ranking.Score.ToCommaSeparatedString() : LocaleControl.GetString(80303002);
				// The card thumbnail uses the small layout; a null CardItem yields params with
				// only nullTexture set.
				p.cardParams = GetCardViewData(CardControl.SIZE.Small, ranking.CardItem);
			}
			return p;
		}
		
		static void OnProfile() {
			SoundFx.Play(AssetControl.SOUND_SELECT);
			// The popup is built from the current user's weekly ranking as held by
			// LeagueWeeklyControl at the moment of the tap.
			UserInfoPopup.Params param = new UserInfoPopup.Params(LeagueWeeklyControl.MyRanking, null);
			Popup.Open("Popup_Info", param);
		}
		
		// View Inserter (기존의 삽입형 팝업치고는 이 가변팝업은 성격이 다른 방식)
		public static void OpenShop(ShopPopup.TYPE type, Action callback = null) {
			// Collects the download path of every displayed product image for the chosen shop type
			// through AddPathSafe. Null entries in a DisplayList are skipped, while InvenExpand
			// walks every value of its map instead of a display list; types not listed add
			// nothing.
			List<WWWFile.DownloadPath> loadPaths = new List<WWWFile.DownloadPath>();
			switch (type) {
			case ShopPopup.TYPE.Recommend:
				for (int i=0; i<RecommendStoreControl.DisplayList.Count; ++i) {
					RecommendStoreControl.Data data = RecommendStoreControl.DisplayList[i];
					if (data != null) {
						AssetControl.AddPathSafe(loadPaths, data.ProductImageDownloadPath);
					}
				}
				break;
			case ShopPopup.TYPE.Cash:
				for (int i=0; i<DiamondStoreControl.DisplayList.Count; ++i) {
					DiamondStoreControl.Data data = DiamondStoreControl.DisplayList[i];
					if (data != null) {
						AssetControl.AddPathSafe(loadPaths, data.ProductImageDownloadPath);
					}
				}
				break;
			case ShopPopup.TYPE.Gold:
				for (int i=0; i<RhythmPointStoreControl.DisplayList.Count; ++i) {
					RhythmPointStoreControl.Data data = RhythmPointStoreControl.DisplayList[i];
					if (data != null) {
						AssetControl.AddPathSafe(loadPaths, data.ProductImageDownloadPath);
					}
				}
				break;
			case ShopPopup.TYPE.Ticket:
				for (int i=0; i<HeadphoneStoreControl.DisplayList.Count; ++i) {
					HeadphoneStoreControl.Data data = HeadphoneStoreControl.DisplayList[i];
					if (data != null) {
						AssetControl.AddPathSafe(loadPaths, data.ProductImageDownloadPath);
					}
				}
				break;
			case ShopPopup.TYPE.CardPack:
				for (int i=0; i<CardStoreControl.DisplayList.Count; ++i) {
					CardStoreControl.Data data = CardStoreControl.DisplayList[i];
					if (data != null) {
						AssetControl.AddPathSafe(loadPaths, data.ProductImageDownloadPath);
					}
				}
				break;
			case ShopPopup.TYPE.InvenExpand:
				foreach(CardInvenExpandStoreControl.Data data in CardInvenExpandStoreControl.Map.Values) {
					AssetControl.AddPathSafe(loadPaths, data.ProductImageDownloadPath);
				}
				break;
			}
			
			// The shop popup opens through the scene variant of Popup; its result callback ignores
			// which button closed it and runs callback only when one was given.
			ShopPopup.Params param = new ShopPopup.Params();
			param.icon = LocaleControl.GetString(60101001);
			param.title = LocaleControl.GetString(60102001);
			param.type = type;
			Popup.OpenByScene("Popup_Shop", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		// 이벤트
		static void OnUpdateUserInfo(int evt, object action) {
			// Rebuilds the whole status bar in one UpdateProfileAll call, reading every value
			// fresh from UserControl and LeagueWeeklyControl; it returns quietly if the panels or
			// the user bar are missing or destroyed.
			GamePanels gamePanels = GamePanels.Instance;
			if (!gamePanels)
				return;
			UserInfo info = gamePanels.User;
			if (!info)
				return;
			// Info
			UserInfo.Param param = new UserInfo.Param();
			param.nickname = UserControl.Nickname;
			param.faceTexturePath = ToProfilePath(UserControl.ProfileArtistCode);
			param.leagueTexture = LeagueWeeklyControl.SmallTrophy;
			param.leagueClass = LeagueWeeklyControl.ClassName;
			param.rhythmPoint = UserControl.RhythmPoint;
			param.diamond = UserControl.Diamond;
			param.headphone = UserControl.Headphone;
			// True while headphones are below the rechargeable cap: 3 of 5 gives true, 5 of 5
			// gives false. OnUpdateHeadphone applies the same test.
			param.isRemaining = UserControl.Headphone < UserControl.MaxRechagableHeadphone;
			// Emblem
			short emblemGroupCode = -1;
			LeagueWeeklyControl.WeeklyRanking ranking = LeagueWeeklyControl.MyRanking;
			InventoryControl.CardItem cardItem = (ranking != null) ? ranking.CardItem : null;
			if (cardItem != null) {
				// The emblem comes from the inventory group of the ranking card's group, not from
				// the ranking's own EmblemGroupCode.
				InventoryControl.GroupItem groupItem = InventoryControl.FindToGroupItem(cardItem.Card.GroupCode);
				if (groupItem != null)
					emblemGroupCode = groupItem.Group.Code;
			}
			param.emblemTexturePath = ToEmblemPath(emblemGroupCode);
			info.UpdateProfileAll(param);
		}
		
		/// <summary>
		/// This and the following single-field handlers read the current value from UserControl or
		/// LeagueWeeklyControl rather than from the event payload, which they ignore.
		/// </summary>
		static void OnUpdateDiamonds(int evt, object action) {
			UserInfo info = GamePanels.Instance.User;
			// Unity's overloaded != treats a destroyed UserInfo as null, so a torn-down bar is
			// skipped.
			if (info != null) {
				info.UpdateDiamond(UserControl.Diamond);
			}
		}
		
		static void OnUpdateRhythmPoint(int evt, object action) {
			UserInfo info = GamePanels.Instance.User;
			if (info != null) {
				info.UpdateRhythmPoint(UserControl.RhythmPoint);
			}
		}
		
		static void OnUpdateHeadphone(int evt, object action) {
			UserInfo info = GamePanels.Instance.User;
			if (info != null) {
				// The second argument is the same below-cap test used for isRemaining in
				// OnUpdateUserInfo.
				info.UpdateHeadphone(UserControl.Headphone, (UserControl.Headphone < UserControl.MaxRechagableHeadphone));
			}
		}
		
		static void OnUpdateHeadphoneTime(int evt, object action) {
			UserInfo info = GamePanels.Instance.User;
			if (info != null) {
				info.UpdateTicketRemainingTime(UserControl.HeadphoneRemainingTime);
			}
		}
		
		static void OnUpdateNickname(int evt, object action) {
			UserInfo info = GamePanels.Instance.User;
			if (info != null) {
				info.UpdateName(UserControl.Nickname);
			}
		}
		
		static void OnUpdateProfileImage(int evt, object action) {
			UserInfo info = GamePanels.Instance.User;
			if (info != null) {
				// Goes through ToProfilePath, so a negative or unknown artist code shows the empty
				// face.
				info.UpdateFace(ToProfilePath(UserControl.ProfileArtistCode));
			}
		}
		
		/// <summary>
		/// Unlike OnUpdateUserInfo, a missing ranking, card or group leaves the emblem already
		/// shown as it is, rather than resetting it to the empty emblem.
		/// </summary>
		static void OnUpdateEmblem(int evt, object action) {
			UserInfo info = GamePanels.Instance.User;
			if (info != null) {
				LeagueWeeklyControl.WeeklyRanking ranking = LeagueWeeklyControl.MyRanking;
				InventoryControl.CardItem cardItem = (ranking != null) ? ranking.CardItem : null;
				if (cardItem != null) {
					InventoryControl.GroupItem groupItem = InventoryControl.FindToGroupItem(cardItem.Card.GroupCode);
					if (groupItem != null)
						info.UpdateEmblem(ToEmblemPath(groupItem.Group.Code));
				}
			}
		}
		
		static void OnUpdateLeague(int evt, object action) {
			UserInfo info = GamePanels.Instance.User;
			if (info != null) {
				info.UpdateLeague(LeagueWeeklyControl.SmallTrophy, LeagueWeeklyControl.ClassName);
			}
		}

		/// <summary>
		/// Does nothing unless the view is open. It purges popups, destroys the panels, unloads the
		/// textures Open loaded and removes every ObserverMap and BroadcastTunnel handler Open
		/// registered, then drops the camera reference.
		/// </summary>
		public static void Close() {
			if (IsOpened) {
				IsOpened = false;

				// Destroy
				Popup.Purge();
				// Panels are destroyed after popups are purged and before textures are unloaded.
				GamePanels.DestroyAll();
				CardControl.UnloadTextures();
				GroupControl.UnloadTextures();
				UserControl.UnloadTextures();
				InventoryControl.UnloadTextures();
				LeagueWeeklyControl.UnloadTextures();

				// Unregist event
				ObserverMap.Unregist((int)EVENT_TYPE.USER_INFO, OnUpdateUserInfo);
				// Each Unregist passes the same static method group that Open registered, so the
				// pairing is by event id and method.
				ObserverMap.Unregist((int)EVENT_TYPE.DIAMOND, OnUpdateDiamonds);
				ObserverMap.Unregist((int)EVENT_TYPE.RHYTHM_POINT, OnUpdateRhythmPoint);
				ObserverMap.Unregist((int)EVENT_TYPE.HEADPHONE, OnUpdateHeadphone);
				ObserverMap.Unregist((int)EVENT_TYPE.HEADPHONE_TIME, OnUpdateHeadphoneTime);
				ObserverMap.Unregist((int)EVENT_TYPE.NICKNAME, OnUpdateNickname);
				ObserverMap.Unregist((int)EVENT_TYPE.PROFILE_IMAGE, OnUpdateProfileImage);
				ObserverMap.Unregist((int)EVENT_TYPE.EMBLEM, OnUpdateEmblem);
				ObserverMap.Unregist((int)EVENT_TYPE.LEAGUE_TYPE, OnUpdateLeague);
				BroadcastTunnel<int, bool>.Remove((int)EVENT_TYPE.SCREEN_LOCK_POPUPSYSTEM, ScreenLock_Popup);
				BroadcastTunnel<int, bool>.Remove((int)EVENT_TYPE.SCREEN_LOCK_FADE, ScreenLock_Fade);
				BroadcastTunnel<int, bool>.Remove((int)EVENT_TYPE.SCREEN_LOCK_LOADING_INDICATOR, ScreenLock_LoadingIndicator);
				BroadcastTunnel<int, bool>.Remove((int)EVENT_TYPE.SCREEN_LOCK_WAIT, ScreenLock_Wait);
				BroadcastTunnel<int, bool>.Remove((int)EVENT_TYPE.SCREEN_LOCK_SCENE_CONTROL, ScreenLock_SceneControl);
				
				BroadcastTunnel<int, bool>.Remove((int)EVENT_TYPE.SCENE_HIDE, OnSceneHide);
				BroadcastTunnel<int, bool>.Remove((int)EVENT_TYPE.SCENE_SHOW, OnSceneShow);

				// Others
				MainCam = null;
			}
		}

		/// <summary>
		/// Resets all panels, then applies the layout for the new scene: the full out-game layout
		/// with the user bar, the out-game layout without it, or the in-game layout. Entry and any
		/// unlisted scene get only the reset. The panels are then added to the scene's main view
		/// under the key "gp".
		/// </summary>
		public static void UpdateScene(SceneControl.SCENE_TYPE sceneType) {
			GamePanels gps = GamePanels.Instance;
			if (gps) {
				gps.ResetAll();

				switch(sceneType) {
				case SceneControl.SCENE_TYPE.Lobby:
				case SceneControl.SCENE_TYPE.Inventory:
				case SceneControl.SCENE_TYPE.SelectMusic:
				case SceneControl.SCENE_TYPE.Result:
					ShowOutGameLayout(sceneType);
					break;
					
				// These scenes still play their background clip but never activate the user bar
				// here; ShowSceneLayout can still activate it later if the scene declares the
				// capability.
				case SceneControl.SCENE_TYPE.Title:
				case SceneControl.SCENE_TYPE.Help:
				case SceneControl.SCENE_TYPE.IngameLoading:
					ShowOutGameLayoutWithoutUserInfo(sceneType);
					break;
					
				case SceneControl.SCENE_TYPE.Ingame:
					ShowIngameLayout();
					break;
				}
			}
			SceneControl.SceneInstance.MainViewComponent.AddView("gp", gps);
		}

		/// <summary>
		/// Activates the user bar and enables its info before and after opening the clip; the clip
		/// comes from GetMovieType, so SelectMusic follows the selected difficulty.
		/// </summary>
		static void ShowOutGameLayout(SceneControl.SCENE_TYPE sceneType) {
			MOVIE_TYPE movieType = GetMovieType(sceneType);
			GamePanels gps = GamePanels.Instance;
			if (gps) {
				gps.User.gameObject.SetActive(true);
				gps.Movie.Open((int)movieType, true);
				gps.Movie.Show();
				gps.User.InfoEnable(true);
			}
		}

		static void ShowOutGameLayoutWithoutUserInfo(SceneControl.SCENE_TYPE sceneType) {
			MOVIE_TYPE movieType = GetMovieType(sceneType);
			GamePanels gps = GamePanels.Instance;
			if (gps) {
				gps.Movie.Open((int)movieType, true);
				gps.Movie.Show();
			}
		}

		/// <summary>
		/// In-game hides the whole front panel and closes the background movie instead of switching
		/// clips.
		/// </summary>
		static void ShowIngameLayout() {
			GamePanels gps = GamePanels.Instance;
			if (gps) {
				gps.FrontPanel.gameObject.SetActive(false);
				gps.Movie.Close();
			}
		}

		/// <summary>
		/// Maps a scene to its background clip. Entry and Title play Empty, SelectMusic picks by
		/// selected difficulty, and every other scene, including Lobby, Help and Result, plays
		/// Main.
		/// </summary>
		public static MOVIE_TYPE GetMovieType(SceneControl.SCENE_TYPE scene) {
			switch (scene) {
			case SceneControl.SCENE_TYPE.Entry:
			case SceneControl.SCENE_TYPE.Title:
				return MOVIE_TYPE.Empty;
			case SceneControl.SCENE_TYPE.SelectMusic:
				SelectMusicScene scs = SceneControl.SceneInstance as SelectMusicScene;
				// UNCHOSEN and any difficulty other than NORMAL or HARD both map to Easy.
				if (GameControl.SelectedDifficult == Difficult.UNCHOSEN)
					return MOVIE_TYPE.Easy;
				else if (GameControl.SelectedDifficult == Difficult.NORMAL)
					return MOVIE_TYPE.Normal;
				else if (GameControl.SelectedDifficult == Difficult.HARD)
					return MOVIE_TYPE.Hard;
				else
					return MOVIE_TYPE.Easy;
			default:
				break;
			}
			return MOVIE_TYPE.Main;
		}

		/// <summary>
		/// Releases the scene-control lock bit first, then reactivates the user bar only when the
		/// current scene lists a "user-info" key among its capabilities; the value stored under
		/// that key is not read.
		/// </summary>
		public static void ShowSceneLayout() {
			BroadcastTunnel<int, bool>.Notify((int)EVENT_TYPE.SCREEN_LOCK_SCENE_CONTROL, false);
			// A missing scene instance gives null capabilities, which leaves the bar untouched
			// while the lock is still released.
			Dictionary<string, String> capabilities = (SceneControl.SceneInstance != null) ? SceneControl.SceneInstance.Capabilities : null;
			
			GamePanels gps = GamePanels.Instance;
			if (gps && (capabilities != null)) {
				if (capabilities.ContainsKey("user-info"))
					gps.User.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Sets the scene-control lock and hides the user bar; ShowSceneLayout is the counterpart
		/// that releases the same bit.
		/// </summary>
		public static void HideSceneLayout() {
			// 잠금, 침범 시 감추기만 진행
			BroadcastTunnel<int, bool>.Notify((int)EVENT_TYPE.SCREEN_LOCK_SCENE_CONTROL, true);
			
			GamePanels gps = GamePanels.Instance;
			if (gps) {
				gps.User.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// True while any lock source still holds its bit; see the example at ScreenLockFlags.
		/// </summary>
		public static bool IsScreenLocked {
			get {
				return !(ScreenLockFlags == 0x00000000);
			}
		}
		
		// 외부 시스템에서 화면 조작 잠금 사용
		public static void OnScreenLocked(int evt, bool on) {
			// An unknown event id keeps mask at 0, so both the set and the clear below leave
			// ScreenLockFlags unchanged.
			uint mask = 0x00000000;
			switch(evt) {
			case (int)EVENT_TYPE.SCREEN_LOCK_POPUPSYSTEM:
				mask = FLAG_SCREEN_LOCK_POPU;
				break;
			case (int)EVENT_TYPE.SCREEN_LOCK_FADE:
				mask = FLAG_SCREEN_LOCK_FADE;
				break;
			case (int)EVENT_TYPE.SCREEN_LOCK_LOADING_INDICATOR:
				mask = FLAG_SCREEN_LOCK_LOAD;
				break;
			case (int)EVENT_TYPE.SCREEN_LOCK_WAIT:
				mask = FLAG_SCREEN_LOCK_WAIT;
				break;
			case (int)EVENT_TYPE.SCREEN_LOCK_SCENE_CONTROL:
				mask = FLAG_SCREEN_LOCK_SCEN;
				break;
			}
			// Bits are set, not counted: turning the same source on twice leaves one bit, and a
			// single off clears it, so overlapping users of one source release each other's lock.
			if (on) {
				ScreenLockFlags |= mask;
			} else {
				// ~mask clears only this source's bit: flags 0x13 with fade (0x2) turned off
				// become 0x11.
				ScreenLockFlags &= ~mask;
			}
		}
		
		// 변환 헬퍼
		public static TexturePath ToProfilePath(short artCode) {
			// Negative codes skip the lookup; -1 is what OnUpdateUserInfo passes when no card is
			// known. A found artist yields its download path with the empty face as fallback
			// texture, and a miss yields the empty face alone.
			if (0 <= artCode) {
				ArtistControl.Data artistData = ArtistControl.Find(artCode);
				if (artistData != null) {
					return new TexturePath(artistData.ProfileImageDownloadPath, UserControl.EmptyFaceTexture);
				}
			}
			return new TexturePath(UserControl.EmptyFaceTexture);
		}
		
		public static TexturePath ToEmblemPath(short groupCode) {
			// Same scheme as ToProfilePath, using group data and the empty emblem as the fallback
			// texture.
			if (0 <= groupCode) {
				GroupControl.Data groupData = GroupControl.Find(groupCode);
				if (groupData != null) {
					return new TexturePath(groupData.EmblemImageDownloadPath, GroupControl.EmptyEmblemTexture);
				}
			}
			return new TexturePath(GroupControl.EmptyEmblemTexture);
		}

		// Safe Helpers
		public static void OpenWebBrowser(string url, float delay=1.0f, bool useIndicator=true) {
			// The indicator appears at once; after delay seconds (1 by default) Wait's callback
			// completes it and shows the URL in WebViewControl. With useIndicator false, only the
			// delayed web view remains.
			if (useIndicator)
				LoadingIndicator.Active();
			
			Wait.Active(delay, true, (data) => {
				if (useIndicator)
					LoadingIndicator.Complete();
				WebViewControl.Show(url);
			});
		}
		
		public static MusicObject.Params GetMusicObjectViewData(MusicControl.Data musicData, MusicObject.Params shared = null) {
			// When a shared Params is passed it is filled in place, so list views can reuse one
			// object per row.
			MusicObject.Params p = (shared != null) ? shared : new MusicObject.Params();
			if (musicData != null) {
				p.albumPath = musicData.AlbumImageDownloadPath;	
				p.bgColor = musicData.AlbumColorBg;
				p.fontColor = musicData.AlbumColorFont;
				p.musicName = musicData.MusicName;
				p.groupName = musicData.DisplayGroupName;
			}
			// Star count is for the currently selected difficulty, so the same music shows
			// different stars after a difficulty change.
			p.starCount = GameControl.GetMusicStarCount(musicData.Code, GameControl.SelectedDifficult);
			p.difficult = (int)GameControl.SelectedDifficult;
			p.memberGrade = (int)musicData.MusicType;
			// Reset to false before the check, so a reused shared object does not keep an earlier
			// true.
			p.isOPen = false;
			if (GameControl.IsMusicOpenState(musicData)) {
				p.isOPen = true;
			}
			return p;
		}
		
		/// <summary>
		/// Copies the quantity and maps the three currency item types to reward icons; any other
		/// item type keeps RewardData's default rewardType.
		/// </summary>
		public static RankingPanel.RewardData GetWeeklyRankReward(LeagueWeeklyRewardControl.Data data) {
			RankingPanel.RewardData rd = new RankingPanel.RewardData();
			rd.count = data.Quantity;
			switch(data.ItemType) {
			case ItemCategory.DIAMOND:
				rd.rewardType = RankingPanel.REWARD_TYPE.Cash;
				break;
			case ItemCategory.HEADPHONE:
				rd.rewardType = RankingPanel.REWARD_TYPE.Ticket;
				break;
			case ItemCategory.RHYTHM_POINT:
				rd.rewardType = RankingPanel.REWARD_TYPE.Gold;
				break;
			}
			return rd;
		}
		
		/// <summary>
		/// Returns tips in shuffled order without repeats. The order is regenerated when it is
		/// missing, when LoadingTipCount has changed, or when every tip has been shown. With a
		/// count of 3, three calls return each tip once and the fourth starts a new shuffle.
		/// </summary>
		public static string GetLoadingTip() {
			if ((LoadingTipSuffle == null) ||
			    (LoadingTipCount != LoadingTipSuffle.Length) ||
				(LoadingTipIndex >= LoadingTipSuffle.Length))
			{
				LoadingTipSuffle = GenerateLoadingTip(LoadingTipCount);
				LoadingTipIndex = 0;
			}
			
			// A count of 0 gives an empty array, which is regenerated on every call because index
			// 0 is never below length 0, and the method returns string.Empty.
			if ((LoadingTipSuffle != null) && (0 < LoadingTipSuffle.Length)) {
				int tipIndex = LoadingTipSuffle[LoadingTipIndex++];
				// Tip keys are consecutive and offset from the base key by the shuffled index, so
				// index 2 reads base + 2.
				return LocaleControl.GetString(170103001 + tipIndex);
			}
			
			return string.Empty;
		}
		
		/// <summary>
		/// Builds 0..count-1 and shuffles it in place with a Fisher-Yates pass. Random.Range with
		/// int bounds excludes its maximum, so j runs from i to count-1. Example for count 3: start
		/// with {0,1,2}; at i=0, j=2 swaps to {2,1,0}, and the last step always swaps with itself.
		/// </summary>
		static int[] GenerateLoadingTip(int count) {
			if (count <= 0) {
				return new int[0];
			} else {
				int i;
				int[] locales = new int[count];
				for(i=0; i<locales.Length; ++i) {
					locales[i] = i;
				}
				for(i=0; i<locales.Length; ++i) {
					int j = UnityEngine.Random.Range(i, locales.Length);
					int v = locales[i];
					locales[i] = locales[j];
					locales[j] = v;
				}
				return locales;
			}
		}
		
		/// <summary>
		/// Next position in LoadingTipSuffle. It only grows until GetLoadingTip reshuffles and sets
		/// it back to 0.
		/// </summary>
		static int LoadingTipIndex;
		static int[] LoadingTipSuffle;
		
		/// <summary>
		/// Picks the card face in priority order: a real card fills full data; otherwise an artist
		/// fills its empty placeholder photo and empty tier texture; otherwise only nullTexture is
		/// set. Any size other than Small uses the large variants.
		/// </summary>
		public static CardObject.Params GetCardViewData(CardControl.SIZE size, InventoryControl.CardItem cardItem, ArtistControl.Data artistData = null, CardObject.Params shared = null) {
			// A passed shared object is filled in place, and fields not touched by the chosen
			// branch keep the values they already had.
			CardObject.Params p = (shared != null) ? shared : new CardObject.Params();
			if (size == CardControl.SIZE.Small) {
				if (cardItem != null) {
					GetSmallCardViewData(p, cardItem);
				} else if (artistData != null) {
					p.photoPath = artistData.SmallEmptyImageDownloadPath;
					p.tierTexture = CardControl.EmptySmallTierTexture;
				} else {
					p.nullTexture = CardControl.NullTexture;
				}
			} else {
				if (cardItem != null) {
					GetLargeCardViewData(p, cardItem);
				} else if (artistData != null) {
					p.photoPath = artistData.LargeEmptyImageDownloadPath;
					p.tierTexture = CardControl.EmptyLargeTierTexture;
				} else {
					p.nullTexture = CardControl.NullTexture;
				}
			}
			return p;
		}
		
		static void GetSmallCardViewData(CardObject.Params p, InventoryControl.CardItem cardItem) {
			p.photoPath = cardItem.Card.SmallImageDownloadPath;
			// Grade indexes the tier texture array directly, so it must lie within
			// SmallTierTextures' bounds; the level textures depend on both the R-card flag and the
			// grade.
			p.tierTexture = CardControl.SmallTierTextures[cardItem.Grade];
			p.isRCard = cardItem.IsRCard;
			p.useReflection = cardItem.IsReflection;
			p.level = cardItem.Level;
			p.levelTextures = CardControl.GetSmallLevelTextures(cardItem.IsRCard, cardItem.Grade);
		}
		
		/// <summary>
		/// Fills the small-card fields plus emblem, theme-name and artist-name images. The
		/// inventory group for the card's group must exist, since Group is read from it.
		/// </summary>
		static void GetLargeCardViewData(CardObject.Params p, InventoryControl.CardItem cardItem) {
			p.photoPath = cardItem.Card.LargeImageDownloadPath;
			p.tierTexture = CardControl.LargeTierTextures[cardItem.Grade];
			p.isRCard = cardItem.IsRCard;
			p.useReflection = cardItem.IsReflection;
			p.level = cardItem.Level;
			p.levelTextures = CardControl.GetLargeLevelTextures(cardItem.IsRCard, cardItem.Grade);
			InventoryControl.GroupItem groupItem = InventoryControl.FindToGroupItem(cardItem.Card.GroupCode);
			p.emblemPath = groupItem.Group.EmblemImageDownloadPath;
			p.themePath = cardItem.Card.Theme.SmallNameImageDownloadPath;
			p.artistPath = cardItem.Card.Artist.NameImageDownloadPath;
		}
		
		/// <summary>
		/// Returns null for a null card. Otherwise the bar fills as the score tier's value over the
		/// maximum tier range, so a tier value of 30 over a range of 100 gives 0.3.
		/// </summary>
		public static CardInfoAbility.Params GetAbilityInfoViewData(InventoryControl.CardItem cardItem) {
			if (cardItem != null) {
				CardInfoAbility.Params up = new CardInfoAbility.Params();
				up.isRCard = cardItem.IsRCard;
				up.score = cardItem.Score;
				up.energy = cardItem.Energy;
				
				// The score is cast to int for the tier lookup, but passed unconverted to
				// ScoreRCardTier for the color.
				int scoreTier = InventoryControl.ScoreRCard((int)cardItem.Score);
				float tierValue = InventoryControl.ModRCardTierValue(scoreTier);
				up.barValue = tierValue / InventoryControl.MaxRCardTierRange;
				
				up.scoreColor = InventoryControl.ScoreRCardTier(cardItem.Score);
				up.maxCardScore = InventoryControl.MaxCardScore;
				up.maxCardEnergy = InventoryControl.MaxCardEnergy;
				return up;
			}
			return null;
		}
		
		/// <summary>
		/// Returns null for a null card. Otherwise the card's group must exist in GroupControl,
		/// since MemberCount is read from it.
		/// </summary>
		public static CardInfoTheme.Params GetThemeInfoViewData(InventoryControl.CardItem cardItem) {
			if (cardItem != null) {
				GroupControl.Data groupData = GroupControl.Find(cardItem.Card.GroupCode);
				return new CardInfoTheme.Params {
					memberCount = groupData.MemberCount,
					themeValues = InventoryControl.ThemeAbilityValues.ToArray(),
					themeLevel = cardItem.ThemeLevel,
					isRCard = cardItem.IsRCard
				};
			}
			return null;
		}
		
		/// <summary>
		/// Builds a result row animated by progress; below 1, both score and rate are scaled. With
		/// score 1000, best 2000 and progress 0.5, the row shows score 500 and rate 0.25; at
		/// progress 1 or more it shows 1000 and 0.5.
		/// </summary>
		public static ResultObject.Params GetResultViewData(CardScore cardScore, float bestScore, bool isLeader, float progress, ResultObject.Params shared = null) {
			ResultObject.Params p = (shared != null) ? shared : new ResultObject.Params();
			// Passing ArtistData lets an empty slot still show the artist placeholder when
			// CardItem is null.
			p.cardParam = GetCardViewData(CardControl.SIZE.Small, cardScore.CardItem, cardScore.ArtistData);
			p.isLeader = isLeader;
			if (cardScore.CardItem != null) {
				p.themeName = cardScore.CardItem.Card.Theme.Name;
			} else {
				// With no card, a localized placeholder is used as the theme name.
				p.themeName = LocaleControl.GetString(100703003);
			}
			// artistName is left as it is when ArtistData is null, so a reused shared object keeps
			// its prior name.
			if (cardScore.ArtistData != null) {
				p.artistName = cardScore.ArtistData.Name;
			}
			
			// score
			float rate = cardScore.Score / bestScore;
			if (progress < 1.0f) {
				p.score = (int)(cardScore.Score * progress);
				p.rate = rate * progress;
			} else {
				p.score = cardScore.Score;
				p.rate = rate;
			}
			
			return p;
		}

		/// <summary>
		/// Returns null for a null ranking; otherwise fills the row the same way as
		/// GetRankingReversalViewData, reusing shared when one is given.
		/// </summary>
		public static RankingObject.Params GetLeagueRankingObjectViewData(LeagueWeeklyControl.RewardRanking ranking, RankingObject.Params shared = null) {
			if (ranking != null) {
				const bool IS_NUMBER_SCORE = true;
				RankingObject.Params p = (shared != null) ? shared : new RankingObject.Params();
				p.isMe = ranking.IsMe;
				p.rank = ranking.Rank;
				p.emblemPath = ToEmblemPath(ranking.EmblemGroupCode);
				p.profilePath = ToProfilePath(ranking.ProfileArtistCode);
				p.nickname = ranking.Name;
				p.isNumberScore = IS_NUMBER_SCORE;
				p.score = IS_NUMBER_SCORE ? ranking.Score.ToCommaSeparatedString() : LocaleControl.GetString(80303002);
				p.cardParams = GetCardViewData(CardControl.SIZE.Small, ranking.CardItem);
				return p;
			} else {
				return null;
			}
		}
		
		/// <summary>
		/// Same as the RewardRanking overload, but for a WeeklyRanking entry.
		/// </summary>
		public static RankingObject.Params GetLeagueRankingObjectViewData(LeagueWeeklyControl.WeeklyRanking ranking, RankingObject.Params shared = null) {
			if (ranking != null) {
				const bool IS_NUMBER_SCORE = true;
				RankingObject.Params p = (shared != null) ? shared : new RankingObject.Params();
				p.isMe = ranking.IsMe;
				p.rank = ranking.Rank;
				p.emblemPath = ToEmblemPath(ranking.EmblemGroupCode);
				p.profilePath = ToProfilePath(ranking.ProfileArtistCode);
				p.nickname = ranking.Name;
				p.isNumberScore = IS_NUMBER_SCORE;
				p.score = IS_NUMBER_SCORE ? ranking.Score.ToCommaSeparatedString() : LocaleControl.GetString(80303002);
				p.cardParams = GetCardViewData(CardControl.SIZE.Small, ranking.CardItem);
				return p;
			} else {
				return null;
			}
		}
		
		/// <summary>
		/// A score of 0 or less is shown as localized text instead of a number, and isNumberScore
		/// tells the view which form it received.
		/// </summary>
		public static RankingObject.Params GetMusicRankingObjectViewData(MusicRankingControl.MusicRanking ranking, MusicRankingControl.Data data, RankingObject.Params shared = null) {
			if (ranking != null) {
				bool isNumberScore = (0 < ranking.Score);
				RankingObject.Params p = (shared != null) ? shared : new RankingObject.Params();
				p.isMe = ranking.IsMe;
				p.rank = ranking.Rank;
				p.emblemPath = ToEmblemPath(ranking.EmblemGroupCode);
				p.profilePath = ToProfilePath(ranking.ProfileArtistCode);
				p.nickname = ranking.Name;
				p.isNumberScore = isNumberScore;
				p.score = isNumberScore ? ranking.Score.ToCommaSeparatedString() : LocaleControl.GetString(80303002);
				p.cardParams = GetCardViewData(CardControl.SIZE.Small, ranking.CardItem);
				return p;
			} else {
				return null;
			}
		}
		
		/// <summary>
		/// Reads the weekly list entry at index; index must be valid for RankingList. Only the
		/// Weekly type is handled, and other types leave data null and return the Params unfilled.
		/// </summary>
		public static RankingObject.Params GetLeagueRankingObjectViewData(RankingPanel.RANKING_TYPE type, int index, RankingObject.Params shared = null) {
			RankingObject.Params p = (shared != null) ? shared : new RankingObject.Params();
			bool isNumberScore = true;
			
			Ranking data = null;
			switch(type) {
			case RankingPanel.RANKING_TYPE.Weekly:
				data = LeagueWeeklyControl.RankingList[index];
				break;
			}
			
			if (data != null) {
				// A nickname match decides whose profile image is used: on a match, the local
				// user's current profile code replaces the one from the server.
				p.isMe = (data.Name.CompareTo(UserControl.Nickname) == 0);
				
				// 내 유저명과 서버 유저명이 일치14하면 프로필이 사라지는 문제 수정 프론트로 제어
				short artCode = (p.isMe) ? UserControl.ProfileArtistCode : data.ProfileArtistCode;
				
				// isMe is then taken from the server flag, and that flag decides whether the local
				// nickname or the server name is shown.
				p.isMe = data.IsMe;
				p.rank = data.Rank;
				p.emblemPath = ToEmblemPath(data.EmblemGroupCode);
				p.profilePath = ToProfilePath(artCode);
				p.nickname = p.isMe ? UserControl.Nickname : data.Name;
				p.isNumberScore = isNumberScore;
				p.score = isNumberScore ? data.Score.ToCommaSeparatedString() : LocaleControl.GetString(80303002);
				p.cardParams = GetCardViewData(CardControl.SIZE.Small, data.CardItem);
			}
			
			return p;
		}
		
		/// <summary>
		/// Exit confirmation with backBtnIsOk set. On OK, the play count is tracked before
		/// SystemControl.Quit; on cancel nothing happens.
		/// </summary>
		public static Popup OpenExitPopup() {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(120301001);
			param.title = LocaleControl.GetString(120302001);
			param.message = LocaleControl.GetString(120303001);
			param.btnOkText = LocaleControl.GetString(120304001);
			param.btnCancelText = LocaleControl.GetString(120304002);
			param.backBtnIsOk = true;
			return Popup.Open("Popup_Exit", param, (pop, btn) => {
				if (btn.isOk) {
					// When LoginControl.CreNow holds, only play counts 1, 3 and 5 send an event,
					// each with its own label; otherwise the raw count is sent. Either way, the
					// app then quits.
					if (LoginControl.CreNow) {
						switch(LoginControl.GamePlayCount) {
						case 1:
							SYSALIXTapjoyControl.TrackEvent("FisrtAccept", "1stPlay", 1);
							break;
						case 3:
							SYSALIXTapjoyControl.TrackEvent("FisrtAccept", "3stPlay", 1);
							break;
						case 5:
							SYSALIXTapjoyControl.TrackEvent("FisrtAccept", "5stPlay", 1);
							break;
						}
					} else {
						SYSALIXTapjoyControl.TrackEvent("PlayCount", LoginControl.GamePlayCount);
					}
					SystemControl.Quit();
				}
			});
		}
		
		public static Popup OpenDebugPopup(string text1, string text2, string text3, Popup.OnResultCallback callback) {
			// Shorthand for the five-argument overload that labels the single button "EXIT".
			return OpenDebugPopup(text1, text2, text3, "EXIT", callback);
		}
		
		public static Popup OpenDebugPopup(string text1, string text2, string text3, string btnText, Popup.OnResultCallback callback) {
			// All three texts are also written to the Unity log as one warning, each under its own
			// label.
			Debug.LogWarning(string.Format(
				"DEBUG_ERROR:\n" +
				"text1:\n{0}\n" +
				"text2:\n{1}\n" +
				"text3:\n{2}"
			, text1, text2, text3));
			
			Popup.Params param = new Popup.Params();
			param.icon = "icon_fail";
			param.title = "DEBUG ERROR";
			param.btnCancelText = btnText;
			param.messageList = new string[] {
				text1,
				text2,
				text3
			};
			return Popup.Open("Popup_Debug_3Text", param, callback);
		}
		
		/// <summary>
		/// Whatever button closes this popup, SystemControl.Reset runs.
		/// </summary>
		public static Popup OpenSystemErrorPopup(string msg) {
			Popup.Params param = new Popup.Params();
			param.icon = "icon_fail";
			param.title = "SYSTEM ERROR";
			param.message = msg;
			param.btnOkText = "RESTART";
			return Popup.Open("Popup_Exception_1Btn", param, (pop, btn) => {
				SystemControl.Reset();
			});
		}
		
		/// <summary>
		/// Two-button variant whose callback receives the pressed button, so the caller decides
		/// what each choice does.
		/// </summary>
		public static Popup OpenNetworkNotConnectedPopup(Popup.OnResultCallback callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(122001001);
			param.title = LocaleControl.GetString(122002001);
			param.message = LocaleControl.GetString(122003001);
			param.btnOkText = LocaleControl.GetString(122004001);
			param.btnCancelText = LocaleControl.GetString(122004002);
			return Popup.Open("Popup_Exception_2Btn", param, callback);
		}
		
		/// <summary>
		/// Single-button counterpart with the same texts, whose only button carries the cancel
		/// label of the two-button version.
		/// </summary>
		public static Popup OpenNetworkNotConnectedIrreduciblePopup(Popup.OnResultCallback callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(122001001);
			param.title = LocaleControl.GetString(122002001);
			param.message = LocaleControl.GetString(122003001);
			param.btnOkText = LocaleControl.GetString(122004002);
			return Popup.Open("Popup_Exception_1Btn", param, callback);
		}
		
		public static Popup OpenDownloadByDataWarningPopup(Popup.OnResultCallback callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121601001);
			param.title = LocaleControl.GetString(121602001);
			param.message = LocaleControl.GetString(121603001);
			param.btnOkText = LocaleControl.GetString(121604001);
			param.btnCancelText = LocaleControl.GetString(121604002);
			return Popup.Open("Popup_Exception_2Btn", param, callback);
		}
		
		/// <summary>
		/// Same as OpenDownloadByDataWarningPopup except for the cancel button text.
		/// </summary>
		public static Popup OpenDownloadByDataWarningPopup_WithSetupWifi(Popup.OnResultCallback callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121601001);
			param.title = LocaleControl.GetString(121602001);
			param.message = LocaleControl.GetString(121603001);
			param.btnOkText = LocaleControl.GetString(121604001);
			param.btnCancelText = LocaleControl.GetString(121604003);
			return Popup.Open("Popup_Exception_2Btn", param, callback);
		}
		
		public static Popup OpenDownloadFailedPopup(Popup.OnResultCallback callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121701001);
			param.title = LocaleControl.GetString(121702001);
			param.message = LocaleControl.GetString(121703001);
			param.btnOkText = LocaleControl.GetString(121704001);
			return Popup.Open("Popup_Exception_1Btn", param, callback);
		}
		
		/// <summary>
		/// The code line joins code and comment with a newline when comment is non-empty: code 500
		/// with comment "timeout" shows "500\ntimeout", and with no comment just "500".
		/// </summary>
		public static Popup OpenNetworkFailedPopup(int code, Popup.OnResultCallback callback, string comment = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121801001);
			param.title = LocaleControl.GetString(121802001);
			string codeText = !string.IsNullOrEmpty(comment) ? (code+"\n"+comment) : (code.ToString());
			param.messageList = new string[] {
				LocaleControl.GetString(121303001),
				codeText
			};
			param.btnOkText = LocaleControl.GetString(121304001);
			param.btnCancelText = LocaleControl.GetString(121304004);
			return Popup.Open("Popup_Exception_2Btn", param, callback);
		}

		/// <summary>
		/// Single-button counterpart of OpenNetworkFailedPopup, with its own message and button
		/// text but the same code-line layout.
		/// </summary>
		public static Popup OpenNetworkIrreducibleFailedPopup(int code, Popup.OnResultCallback callback, string comment = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121801001);
			param.title = LocaleControl.GetString(121802001);
			string codeText = !string.IsNullOrEmpty(comment) ? (code+"\n"+comment) : (code.ToString());
			param.messageList = new string[] {
				LocaleControl.GetString(121303002),
				codeText
			};
			param.btnOkText = LocaleControl.GetString(121304002);
			return Popup.Open("Popup_Exception_1Btn", param, callback);
		}
		
		public static Popup OpenApiFailedLeavePopup(int code, Popup.OnResultCallback callback, string comment = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121801001);
			param.title = LocaleControl.GetString(121802001);
			// Same code-and-comment layout as OpenNetworkFailedPopup, built with string.Format
			// instead of concatenation.
			string codeText = !string.IsNullOrEmpty(comment) ? string.Format("{0}\n{1}", code, comment) : (code.ToString());
			param.messageList = new string[] {
				LocaleControl.GetString(124403001),
				codeText
			};
			param.btnOkText = LocaleControl.GetString(121304003);
			return Popup.Open("Popup_Exception_1Btn", param, callback);
		}
		
		public static Popup OpenHttpErrorPopup(string status, Popup.OnResultCallback callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121801001);
			param.title = LocaleControl.GetString(121802001);
			// A null status is shown as empty: null gives "(HTTP STATUS:)", and "404" gives "(HTTP
			// STATUS:404)".
			string statusText = string.Format("(HTTP STATUS:{0})", status ?? string.Empty);
			param.messageList = new string[] {
				LocaleControl.GetString(121303001),
				statusText
			};
			param.btnOkText = LocaleControl.GetString(121304001);
			param.btnCancelText = LocaleControl.GetString(121304004);
			return Popup.Open("Popup_Exception_2Btn", param, callback);
		}
		
		/// <summary>
		/// Shows fixed texts only, using the same keys as OpenServerMainternancePopup.
		/// </summary>
		public static Popup OpenHttpIrreducibleErrorPopup(string status, Popup.OnResultCallback callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(122101001);
			param.title = LocaleControl.GetString(122102001);
			param.message = LocaleControl.GetString(122103001);
			param.btnOkText = LocaleControl.GetString(122104001);
			return Popup.Open("Popup_Exception_1Btn", param, callback);
		}
		
		public static Popup OpenAssetDataUpdatedPopup(Popup.OnResultCallback callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121501001);
			param.title = LocaleControl.GetString(121502001);
			param.message = LocaleControl.GetString(121503001);
			param.btnOkText = LocaleControl.GetString(121504001);
			return Popup.Open("Popup_Exception_1Btn", param, callback);
		}
		
		public static Popup OpenClientUpdatedPopup() {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(123101001);
			param.title = LocaleControl.GetString(123102001);
			param.message = LocaleControl.GetString(123103001);
			param.btnOkText = LocaleControl.GetString(123104001);
			// On close, reads a URL from locale key 202. If the lookup throws, the exception is
			// logged rather than rethrown; the URL is opened only when non-empty, and the app
			// quits either way.
			return Popup.Open("Popup_Exception_1Btn", param, (pop, btn) => {
				string url = null;
				try {
					url = LocaleControl.GetString(202);
				} catch(Exception e) {
					Debug.LogWarning(e);
				}
				if (!string.IsNullOrEmpty(url)) {
					Application.OpenURL(url);
				}
				SystemControl.Quit();
			});
		}
		
		public static Popup OpenDuplicateLoginPopup(Popup.OnResultCallback callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(120601001);
			param.title = LocaleControl.GetString(120602001);
			param.message = LocaleControl.GetString(120603001);
			param.btnOkText = LocaleControl.GetString(120604001);
			return Popup.Open("Popup_Exception_1Btn", param, callback);
		}
		
		public static Popup OpenServerMainternancePopup(Popup.OnResultCallback callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(122101001);
			param.title = LocaleControl.GetString(122102001);
			param.message = LocaleControl.GetString(122103001);
			param.btnOkText = LocaleControl.GetString(122104001);
			return Popup.Open("Popup_Exception_1Btn", param, callback);
		}
		
		public static Popup OpenClientStorageErrorPopup(int code, Popup.OnResultCallback callback, string comment = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121901001);
			param.title = LocaleControl.GetString(121902001);
			param.btnOkText = LocaleControl.GetString(121904001);
			// Same code-and-comment layout as the network popups; the localized message comes
			// first and the code line second.
			string codeText = !string.IsNullOrEmpty(comment) ? string.Format("{0}\n{1}", code, comment) : code.ToString();
			param.messageList = new string[] {
				LocaleControl.GetString(121903001),
				codeText
			};
			return Popup.Open("Popup_Exception_1Btn", param, callback);
		}

		/// <summary>
		/// Hard-coded English texts, so it can be shown without LocaleControl; closing it resets
		/// the system.
		/// </summary>
		public static Popup OpenClientErrorPopup() {
			Popup.Params param = new Popup.Params();
			param.icon = "icon_fail";
			param.title = "ERROR";
			param.message = "CLIEN ERROR";
			param.btnOkText = "OK";
			return Popup.Open("Popup_Exception_1Btn", param, (pop, btn) => {
				SystemControl.Reset();
			});
		}

		/// <summary>
		/// Any close resets the system.
		/// </summary>
		public static Popup OpenRestartWithSyncPopup() {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(124301001);
			param.title = LocaleControl.GetString(124302001);
			param.message = LocaleControl.GetString(124303001);
			param.btnOkText = LocaleControl.GetString(124304001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				SystemControl.Reset();
			});
		}

		/// <summary>
		/// Shows the same texts as OpenTitleLoginSuccessPopup, but resets the system on close
		/// instead of running a callback.
		/// </summary>
		public static Popup OpenLoginSuccessPopup() {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(110101001);
			param.title = LocaleControl.GetString(110102001);
			param.message = LocaleControl.GetString(110203001);
			param.btnOkText = LocaleControl.GetString(110204001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				SystemControl.Reset();
			});
		}
		
		public static Popup OpenTitleLoginSuccessPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(110101001);
			param.title = LocaleControl.GetString(110102001);
			param.message = LocaleControl.GetString(110203001);
			param.btnOkText = LocaleControl.GetString(110204001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static Popup OpenLoginFailedPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(110301001);
			param.title = LocaleControl.GetString(110102001);
			param.message = LocaleControl.GetString(110303001);
			param.btnOkText = LocaleControl.GetString(110304001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		/// <summary>
		/// Shares its message key with OpenLoginFailedPopup; only the icon, title and button
		/// differ.
		/// </summary>
		public static Popup OpenLoginServerErrorPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(110801001);
			param.title = LocaleControl.GetString(110802001);
			param.message = LocaleControl.GetString(110303001);
			param.btnOkText = LocaleControl.GetString(110804001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static Popup OpenSignUpSuccessPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(110401001);
			param.title = LocaleControl.GetString(110402001);
			param.message = LocaleControl.GetString(110703001);
			param.btnOkText = LocaleControl.GetString(110704001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		/// <summary>
		/// Shared icon, title and button for the sign-up error popups, so each caller sets only the
		/// message.
		/// </summary>
		static void SetSignUpErrorParam(Popup.Params param) {
			param.icon = LocaleControl.GetString(111201001);
			param.title = LocaleControl.GetString(110402001);
			param.btnOkText = LocaleControl.GetString(111204001);
		}

		public static Popup OpenSignUpEmailDuplicatedPopup(string email, System.Action callback) {
			Popup.Params param = new Popup.Params();
			SetSignUpErrorParam(param);
			// The message is the email, a space, then the localized suffix.
			param.message = string.Format("{0} {1}", email, LocaleControl.GetString(111203002));
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static Popup OpenSignUpEmailInvalidPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			SetSignUpErrorParam(param);
			param.message = LocaleControl.GetString(111703002);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static Popup OpenSignUpServerErrorPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			SetSignUpErrorParam(param);
			param.message = LocaleControl.GetString(110803001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// Any close resets the system; OpenInAppPurchasePopup_AlreadyReceived routes here.
		/// </summary>
		public static Popup OpenRestartWithAlreadyPurchase() {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			param.message = LocaleControl.GetString(60603002);
			param.btnOkText = LocaleControl.GetString(60604001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				SystemControl.Reset();
			});
		}

		public static Popup OpenChangeEmailSucceedPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(111101001);
			param.title = LocaleControl.GetString(111002001);
			param.btnOkText = LocaleControl.GetString(111104001);
			param.message = LocaleControl.GetString(111103001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		/// <summary>
		/// Sets the same three keys as SetSignUpErrorParam.
		/// </summary>
		static void SetChangeEmailErrorParam(Popup.Params param) {
			param.icon = LocaleControl.GetString(111201001);
			param.title = LocaleControl.GetString(110402001);
			param.btnOkText = LocaleControl.GetString(111204001);
		}
		
		public static Popup OpenChangeEmailDuplicatedPopup(string email, System.Action callback) {
			Popup.Params param = new Popup.Params();
			SetChangeEmailErrorParam(param);
			// Same message layout as OpenSignUpEmailDuplicatedPopup: the email, a space, then the
			// localized suffix.
			param.message = string.Format("{0} {1}", email, LocaleControl.GetString(111203002));
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static Popup OpenChangeEmailInvalidEmailPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			SetChangeEmailErrorParam(param);
			param.message = LocaleControl.GetString(111703002);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static Popup OpenChangeEmailInvalidPasswordPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			SetChangeEmailErrorParam(param);
			param.message = LocaleControl.GetString(111203001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static Popup OpenChangePasswordSucceedPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(111401001);
			param.title = LocaleControl.GetString(111302001);
			param.message = LocaleControl.GetString(111403001);
			param.btnOkText = LocaleControl.GetString(111404001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static Popup OpenChangePasswordFailedPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(111501001);
			param.title = LocaleControl.GetString(111302001);
			param.btnOkText = LocaleControl.GetString(111504001);
			param.message = LocaleControl.GetString(111503001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenChangeNicknameDuplicatedPopup(string nickname, System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(124201001);
			param.title = LocaleControl.GetString(124202001);
			// The nickname comes first, followed by a space and the localized suffix.
			param.message = string.Format("{0} {1}", nickname, LocaleControl.GetString(124203002));
			param.btnOkText = LocaleControl.GetString(124204001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static Popup OpenChangeNicknameBadPopup(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(124201001);
			param.title = LocaleControl.GetString(124202001);
			param.message = LocaleControl.GetString(124203001);
			param.btnOkText = LocaleControl.GetString(124204001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		/// <summary>
		/// Two-button popup whose callback receives true for OK and false otherwise.
		/// </summary>
		public static Popup OpenLogoutPopup(System.Action<bool> callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(114001001);
			param.title = LocaleControl.GetString(114002001);
			param.message = LocaleControl.GetString(114003001);
			param.btnOkText = LocaleControl.GetString(114004001);
			param.btnCancelText = LocaleControl.GetString(114004002);
			return Popup.Open("Popup_Notice_2Btn", param, (pop, btn) => {
				if (callback != null) {
					callback(btn.isOk);
				}
			});
		}
		
		// 상점 구매 후 해금처리
		public static void PlayPurchaseDonePopup(List<ProvideControl.Data> provideList, System.Action callback, bool isCard = false) {
			// With a list, replaces ProvideControl's queued rewards with it, adds one Params entry
			// (card texts and TYPE.Card, or shop texts and TYPE.All) and opens the reward flow
			// with callback as its completion action. A null list runs callback at once.
			if (provideList != null) {
				ProvideControl.Clear();
				ProvideControl.AddRewards(provideList, string.Empty);
				
				string title, iconRelativePath, okText;
				ProvideControl.TYPE type;
				if (isCard) {
					title = LocaleControl.GetString(120101001);
					iconRelativePath = LocaleControl.GetString(120102001);
					okText = LocaleControl.GetString(120104001);
					type = ProvideControl.TYPE.Card;
				} else {
					title = LocaleControl.GetString(60201001);
					iconRelativePath = LocaleControl.GetString(60202001);
					okText = LocaleControl.GetString(60204001);
					type = ProvideControl.TYPE.All;
				}
				
				ProvideControl.AddParams(new ProvideControl.Params(type, title, iconRelativePath, okText));
				
				ProvideControl.Open(()=>{
					if (callback != null) {
						callback();
					}
				}, string.Empty);
			} else {
				if (callback != null) {
					callback();
				}
			}
		}
		
		/// <summary>
		/// Routes each IAP result to its popup, and every wrapper lambda passes true.
		/// AlreadyReceived, NetworkExcept and InvalidPurchaseExcept open popups that reset the
		/// system on close; Except and any unlisted result fall through to the generic
		/// store-failure popup.
		/// </summary>
		public static Popup OpenInAppPurchaseResultPopup(StoreControl.IAP_RESULT ret, int responseCode, System.Action<bool> callback) {
			switch(ret) {
			case StoreControl.IAP_RESULT.Ok:
				return OpenInAppPurchasePopup_Ok(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.Cancel:
				return OpenInAppPurchasePopup_Cancel(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.AlreadyReceived:
				return OpenInAppPurchasePopup_AlreadyReceived(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.NetworkExcept:
				return OpenInAppPurchasePopup_NetworkExcept(responseCode, () => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.InvalidPurchaseExcept:
				return OpenInAppPurchasePopup_InvalidPurchaseExcept(responseCode, () => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.IapUnavailableExcept:
				return OpenInAppPurchasePopup_IapUnavailableExcept(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.IapStoreFailedExcept:
				return OpenInAppPurchasePopup_IapStoreFailedExcept(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.IapAppleExcept_BadJson:
				return OpenInAppPurchasePopup_IapAppleExcept_BadJson(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.IapAppleExcept_BadData:
				return OpenInAppPurchasePopup_IapAppleExcept_BadData(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.IapAppleExcept_InvalidReceipt:
				return OpenInAppPurchasePopup_IapAppleExcept_InvalidReceipt(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.IapAppleExcept_InvalidSharedSecretKey:
				return OpenInAppPurchasePopup_IapAppleExcept_InvalidSharedSecretKey(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.IapAppleExcept_InvalidReceiveServer:
				return OpenInAppPurchasePopup_IapAppleExcept_InvalidReceiveServer(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.IapAppleExcept_Subscription:
				return OpenInAppPurchasePopup_IapAppleExcept_Subscription(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.IapGoogleExcept_GoogleIabV3AlreadyOwned:
				return OpenInAppPurchasePopup_IapGoogleExcept_GoogleIabV3AlreadyOwned(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.NotImplementedExcept:
				return OpenInAppPurchasePopup_NotImplementedExcept(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.ApiNotImplementedExcept:
				return OpenInAppPurchasePopup_ApiNotImplementedExcept(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.IAP_RESULT.Except:
			default:
				return OpenInAppPurchasePopup_Except(() => {
					if (callback != null) {
						callback(true);
					}
				});
			}
		}
		
		public static Popup OpenInAppPurchasePopup_Ok(System.Action callback) {
			return OpenBuySucceedPopup(callback);
		}

		public static Popup OpenInAppPurchasePopup_Cancel(System.Action callback) {
			return OpenBuyFailedByCanceledPopup(callback);
		}

		public static Popup OpenInAppPurchasePopup_AlreadyReceived(System.Action a) {
			return OpenRestartWithAlreadyPurchase();
		}

		/// <summary>
		/// Shows the IAP network error with responseCode as the code line and resets the system
		/// when it closes.
		/// </summary>
		public static Popup OpenInAppPurchasePopup_NetworkExcept(int responseCode, System.Action a) {
			return OpenIapNetworkErrorPopup(responseCode, () => {
				SystemControl.Reset();
			});
		}

		/// <summary>
		/// The message list puts the localized text first and the raw responseCode second; closing
		/// resets the system.
		/// </summary>
		public static Popup OpenInAppPurchasePopup_InvalidPurchaseExcept(int responseCode, System.Action a) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			param.messageList = new string[] {
				LocaleControl.GetString(60603001),
				responseCode.ToString()
			};
			param.btnOkText = LocaleControl.GetString(60604001);
			return Popup.Open("Popup_Exception_1Btn", param, (pop, btn) => {
				SystemControl.Reset();
			});
		}

		public static Popup OpenInAppPurchasePopup_IapUnavailableExcept(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			param.message = LocaleControl.GetString(60603010);
			param.btnOkText = LocaleControl.GetString(60604001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// Uses the same keys as OpenInAppPurchasePopup_IapUnavailableExcept, so both results look
		/// identical to the user.
		/// </summary>
		public static Popup OpenInAppPurchasePopup_IapStoreFailedExcept(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			param.message = LocaleControl.GetString(60603010);
			param.btnOkText = LocaleControl.GetString(60604001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		// ios
		public static Popup OpenInAppPurchasePopup_IapAppleExcept_BadJson(System.Action callback) {
			// Each platform-specific failure passes its own localized detail into the shared
			// market-failure template below.
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603009), () => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static Popup OpenInAppPurchasePopup_IapAppleExcept_BadData(System.Action callback) {
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603004), () => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenInAppPurchasePopup_IapAppleExcept_InvalidReceipt(System.Action callback) {
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603005), () => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenInAppPurchasePopup_IapAppleExcept_InvalidSharedSecretKey(System.Action callback) {
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603006), () => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenInAppPurchasePopup_IapAppleExcept_InvalidReceiveServer(System.Action callback) {
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603007), () => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenInAppPurchasePopup_IapAppleExcept_Subscription(System.Action callback) {
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603008), () => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		// aos
		public static Popup OpenInAppPurchasePopup_IapGoogleExcept_GoogleIabV3AlreadyOwned(System.Action callback) {
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603011), () => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenInAppPurchasePopup_NotImplementedExcept(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(123301001);
			param.title = LocaleControl.GetString(123302001);
			param.message = LocaleControl.GetString(123303001);
			param.btnOkText = LocaleControl.GetString(123304001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenInAppPurchasePopup_ApiNotImplementedExcept(System.Action callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(123401001);
			param.title = LocaleControl.GetString(123402001);
			param.message = LocaleControl.GetString(123403001);
			param.btnOkText = LocaleControl.GetString(123404001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// The generic IAP failure reuses the store-failed popup.
		/// </summary>
		public static Popup OpenInAppPurchasePopup_Except(System.Action callback) {
			return OpenInAppPurchasePopup_IapStoreFailedExcept(callback);
		}

		/// <summary>
		/// Picks the two-button prefab only when a cancel button is requested; callback receives
		/// btn.isOk.
		/// </summary>
		public static Popup OpenIapRecoveryFaieldPopup(System.Action<bool> callback, bool showCancelButton) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(123501001);
			param.title = LocaleControl.GetString(123502001);
			param.message = LocaleControl.GetString(123503001);
			param.btnOkText = LocaleControl.GetString(123504001);
			if (showCancelButton) {
				param.btnCancelText = LocaleControl.GetString(123504002);
			}
			return Popup.Open(showCancelButton ? "Popup_Notice_2Btn" : "Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback(btn.isOk);
				}
			});
		}
		
		// 구매 후 해금처리
		public static Popup OpenBuyResultPopup(StoreControl.BUY_RESULT ret, int responseCode, System.Action<bool> callback) {
			// Maps purchase results to popups; NotEnoughBuyCountExcept, Except and unlisted
			// results share the generic failure popup. Every path passes a non-null action, so
			// OpenBuyFailedByExceptPopup's reset fallback is never reached from here.
			switch(ret) {
			case StoreControl.BUY_RESULT.Ok:
				return OpenBuySucceedPopup(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.BUY_RESULT.CashShortageExcept:
				return OpenCashShortagePopup(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.BUY_RESULT.GoldShortageExcept:
				return OpenGoldShortagePopup(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.BUY_RESULT.ItemUpdateExcept:
				return OpenItemUpdatePopup(() => {
					if (callback != null) {
						callback(true);
					}
				});
			case StoreControl.BUY_RESULT.NotEnoughBuyCountExcept:
			case StoreControl.BUY_RESULT.Except:
			default:
				return OpenBuyFailedByExceptPopup(() => {
					if (callback != null) {
						callback(true);
					}
				});
			}
		}

		public static Popup OpenBuySucceedPopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60301001);
			param.title = LocaleControl.GetString(60302001);
			param.message = LocaleControl.GetString(60303001);
			param.btnOkText = LocaleControl.GetString(60304001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenCashShortagePopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(60403001);
			param.btnOkText = LocaleControl.GetString(60404001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// The shortage and inventory popups share one icon, title and button and differ only in
		/// their message key.
		/// </summary>
		public static Popup OpenGoldShortagePopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(60403002);
			param.btnOkText = LocaleControl.GetString(60404001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenTicketShortagePopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(60403003);
			param.btnOkText = LocaleControl.GetString(60404001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenBuyFailedByInvenFullPopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(60403004);
			param.btnOkText = LocaleControl.GetString(60404001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenBuyFailedByMaxCardInvenExpandPopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(60403005);
			param.btnOkText = LocaleControl.GetString(60404001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenItemUpdatePopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(60403006);
			param.btnOkText = LocaleControl.GetString(60404001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenBuyFailedByCanceledPopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(61301001);
			param.title = LocaleControl.GetString(61302001);
			param.message = LocaleControl.GetString(61303001);
			param.btnOkText = LocaleControl.GetString(61304001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenBuyFailedByIAPMarketPopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			param.message = LocaleControl.GetString(60603001);
			param.btnOkText = LocaleControl.GetString(60604001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// message fills placeholder {0} of the localized template; if the template has no {0}, the
		/// message is left out of the text.
		/// </summary>
		public static Popup OpenBuyFailedByIAPMarketWithMessagePopup(string message, System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			param.message = string.Format(LocaleControl.GetString(60603003), message);
			param.btnOkText = LocaleControl.GetString(60604001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		public static Popup OpenBuyFailedFromChannelPopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(62601001);
			param.title = LocaleControl.GetString(62602001);
			param.message = LocaleControl.GetString(62603001);
			param.btnOkText = LocaleControl.GetString(62604001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// With no callback, closing resets the system; with one, only the callback runs.
		/// </summary>
		public static Popup OpenBuyFailedByExceptPopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(62301001);
			param.title = LocaleControl.GetString(62302001);
			param.message = LocaleControl.GetString(62303001);
			param.btnOkText = LocaleControl.GetString(62304001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				} else {
					SystemControl.Reset();
				}
			});
		}

		/// <summary>
		/// The code line is built as in OpenNetworkFailedPopup; callback runs on close when given.
		/// </summary>
		public static Popup OpenIapNetworkErrorPopup(int code, System.Action callback, string comment = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(61101001);
			param.title = LocaleControl.GetString(61102001);
			string codeText = !string.IsNullOrEmpty(comment) ? string.Format("{0}\n{1}", code, comment) : code.ToString();
			param.messageList = new string[] {
				LocaleControl.GetString(61103001),
				codeText
			};
			param.btnOkText = LocaleControl.GetString(61104001);
			return Popup.Open("Popup_Exception_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		/// <summary>
		/// Two-button retry prompt whose callback receives the pressed button.
		/// </summary>
		public static Popup OpenIapRetryPopup(Popup.OnResultCallback callback) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(62441001);
			param.title = LocaleControl.GetString(62442001);
			param.message = LocaleControl.GetString(62443001);
			param.btnOkText = LocaleControl.GetString(62444001);
			param.btnCancelText = LocaleControl.GetString(62444002);
			return Popup.Open("Popup_Notice_2Btn", param, callback);
		}
		
		public static Popup OpenGetDataFailedPopup(int code, System.Action callback, string comment = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(126101001);
			param.title = LocaleControl.GetString(126102001);
			// Same code-and-comment layout as the network popups, and callback runs on close when
			// given.
			string codeText = !string.IsNullOrEmpty(comment) ? (code+"\n"+comment) : (code.ToString());
			param.messageList = new string[] {
				LocaleControl.GetString(126103001),
				codeText
			};
			param.btnOkText = LocaleControl.GetString(126104001);
			return Popup.Open("Popup_Exception_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		public static Popup OpenSdkType1ErrorPopup(int code, System.Action callback, string comment = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(126111001);
			param.title = LocaleControl.GetString(126112001);
			string codeText = !string.IsNullOrEmpty(comment) ? (code+"\n"+comment) : (code.ToString());
			param.messageList = new string[] {
				LocaleControl.GetString(126113001),
				codeText
			};
			param.btnOkText = LocaleControl.GetString(126114001);
			return Popup.Open("Popup_Exception_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}
		
		/// <summary>
		/// Same shape as OpenGetDataFailedPopup, with its own key set.
		/// </summary>
		public static Popup OpenLoginSessionExpiredPopup(int code, System.Action callback, string comment = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(126121001);
			param.title = LocaleControl.GetString(126122001);
			string codeText = !string.IsNullOrEmpty(comment) ? (code+"\n"+comment) : (code.ToString());
			param.messageList = new string[] {
				LocaleControl.GetString(126123001),
				codeText
			};
			param.btnOkText = LocaleControl.GetString(126124001);
			return Popup.Open("Popup_Exception_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				}
			});
		}

		// MISSION
		public static Popup OpenNonexistentMissionPopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121801001);
			param.title = LocaleControl.GetString(121802001);
			param.message = LocaleControl.GetString(32033001);
			param.btnOkText = LocaleControl.GetString(32034001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				} else {
					SystemControl.Reset();
				}
			});
		}

		// 멤버쉽 정기권 미구독
		public static Popup OpenInvalidSubscribePopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121801001);
			param.title = LocaleControl.GetString(121802001);
			param.message = LocaleControl.GetString(32033002);
			param.btnOkText = LocaleControl.GetString(32034001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				} else {
					SystemControl.Reset();
				}
			});
		}

		/// <summary>
		/// Same reset-by-default behaviour, but with its own icon and title keys.
		/// </summary>
		public static Popup OpenExpireSubscribePopup(System.Action callback = null) {
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(32011001);
			param.title = LocaleControl.GetString(32012001);
			param.message = LocaleControl.GetString(32033003);
			param.btnOkText = LocaleControl.GetString(32034001);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null) {
					callback();
				} else {
					SystemControl.Reset();
				}
			});
		}
	}
}
