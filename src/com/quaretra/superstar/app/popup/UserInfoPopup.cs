/*
 * A popup that shows a player's profile card and, when the card belongs to the local player,
 * account and gameplay settings. The caller supplies a `Params` carrying up to three ranking
 * records. `OnBuild` fills the fixed labels and calls `UpdateLayout`. `UpdateLayout` fills in the
 * face, name, level, leader card and weekly top records. It then activates either the own-player
 * block (`My`) or the other-player block (`Another`), moving and resizing sections that are
 * hidden. Button handlers hide this popup, open a child popup, and show it again when the child
 * closes; some also rebuild the whole layout.
 */
using UnityEngine;
using AssetControl = com.quaretra.superstar.app.control.AssetControl;
using CardControl = com.quaretra.superstar.app.control.contents.CardControl;
using CardObject = com.quaretra.superstar.app.view.CardObject;
using CommonButton = com.quaretra.superstar.app.view.CommonButton;
using CouponControl = com.quaretra.superstar.app.control.contents.PromotionControl;
using ExtraResourceControl = com.quaretra.superstar.app.control.contents.ExtraResourceControl;
using Fade = com.quaretra.superstar.app.view.Fade;
using GameControl = com.quaretra.superstar.app.control.contents.GameControl;
using GroupItem = com.quaretra.superstar.app.control.contents.InventoryControl.GroupItem;
using InventoryControl = com.quaretra.superstar.app.control.contents.InventoryControl;
using IngameView = com.quaretra.superstar.app.view.main.IngameView;
using LevelControl = com.quaretra.superstar.app.control.contents.LevelControl;
using LoginControl = com.quaretra.superstar.app.control.LoginControl;
using LeagueWeeklyControl = com.quaretra.superstar.app.control.contents.LeagueWeeklyControl;
using LocaleControl = com.quaretra.superstar.app.control.LocaleControl;
using MusicControl = com.quaretra.superstar.app.control.contents.MusicControl;
using RankingModel = com.quaretra.superstar.app.control.contents.model.Ranking;
using SceneControl = com.quaretra.superstar.app.control.SceneControl;
using TimeControl = com.quaretra.superstar.app.control.TimeControl;
using TopRanking = com.quaretra.superstar.app.view.TopRanking;
using UriExecuteControl = com.quaretra.superstar.app.control.UriExecuteControl;
using UserControl = com.quaretra.superstar.app.control.contents.UserControl;
using UserProfile = com.quaretra.superstar.app.view.Profile;
using ViewControl = com.quaretra.superstar.app.control.ViewControl;


namespace com.quaretra.superstar.app.popup
{
	/// <summary>
	/// 二级界面：玩家名片
	/// </summary>
	public class UserInfoPopup : Popup
	{
		/// <summary>
		/// Carries the ranking data the popup displays and decides from it whether the card shows
		/// the local player, which selects both the title text and which layout block is built.
		/// </summary>
		new public class Params : Popup.Params
		{
			/// <summary>
			/// Builds parameters for a single head-to-head ranking; `versus` must be non-null
			/// because its `IsMe` is read directly, and the weekly and daily rankings stay null.
			/// </summary>
			public Params(RankingModel versus)
			{
				versusRanking = versus;

				isMe = versus.IsMe;
				icon = LocaleControl.GetString (40101001);
				title = LocaleControl.GetString(isMe ? 40102001 : 40102002);
				useBtnX = true;
			}

			/// <summary>
			/// Builds parameters from a weekly and a daily ranking, either of which may be null;
			/// the card counts as the local player's if either non-null ranking reports `IsMe`, so
			/// one weekly ranking with `IsMe` false and a null daily ranking gives `isMe` false.
			/// </summary>
			public Params(RankingModel wk, RankingModel dk)
			{
				weeklyRanking = wk;
				dailyRanking = dk;

				isMe = (wk != null && wk.IsMe) || (dk != null && dk.IsMe);
				icon = LocaleControl.GetString (40101001);
				title = LocaleControl.GetString(isMe ? 40102001 : 40102002);
				useBtnX = true;
			}

			/// <summary>
			/// Fixed at construction and read by every update method to branch between own-player
			/// and other-player display.
			/// </summary>
			public bool isMe { get; private set; }

			/// <summary>
			/// Display priority wherever a single ranking is needed is weekly, then daily, then
			/// versus.
			/// </summary>
			public RankingModel weeklyRanking { get; set; }
			public RankingModel dailyRanking { get; set; }
			public RankingModel versusRanking { get; set; }
		}

		#region ********************** Account(Guest, Member) Layout Ref **********************

		/// <summary>
		/// `My` holds the own-player settings and account block and `Another` the other-player
		/// block; `UpdateLayout` deactivates both, then activates exactly one.
		/// </summary>
		public UICache My;
		public UICache MyBG;
		public UICache Another;
		public UICache AnotherBG;

		public UILabel BgmSyncHeader;
		public UILabel BgmSyncTextDefault;
		public UILabel BgmSyncTextSlower;
		/// <summary>
		/// Indexed by the stored note-sync setting, so the entry at index `Setting.NoteSync` is
		/// checked when the settings block opens; handlers for indices 0 through 4 write the
		/// setting back.
		/// </summary>
		public UICheckbox[] BgmSync;
		public UILabel TouchSyncHeader;
		public CommonButton BtnTouchSync;

		public UILabel PerformanceHeader;
		public UICheckbox PerformanceHigh;
		public UICheckbox PerformanceLow;
		public UILabel PerformanceHighText;
		public UILabel PerformanceLowText;

		public UICache Coupon;

		public UICache Login;
		public UICache Guest;
		public UICache GuestWithLogout; // Guest with Logout button.(Not changed)

		public UILabel GuestHeader1;
		public UILabel GuestHeader2;
		public CommonButton BtnGuestSupport;
		public CommonButton BtnGuestLogin;
		public CommonButton BtnGuestSignUp;

		public UILabel GuestWithLogoutHeader1;
		public UILabel GuestWithLogoutHeader2;
		public UILabel GuestWithLogoutHeader3;
		public CommonButton BtnGuestWithLogoutSupport;
		public CommonButton BtnGuestWithLogoutLogout;
		public CommonButton BtnGuestWithLogoutSignUp;

		public UILabel LoginHeader1;
		public UILabel LoginHeader2;
		public CommonButton BtnLoginSupport;
		public CommonButton BtnLoginChangeEmail;
		public CommonButton BtnLoginChangePassword;
		public CommonButton BtnLoginAnotherLogin;

		public UILabel CouponHeader;
		public CommonButton BtnCoupon;

		public CommonButton BtnCenter;

		#endregion////////// Account(Guest, Member) Layout Ref //////////

		public UserProfile Profile;
		public UILabel UserName;
		public Transform TrophyBaseTrans;
		public Transform ClassBaseTrans;
		public UITexture Trophy;
		public UILabel Class;
		public UILabel LevelText;
		public UICache ExpBase;
		public UIFrameAnimationGauge ExpGauge;
		public UILabel ExpText;

		public UILabel AbilityScoreText;
		public UILabel AbilityScoreBonusText;
		public UILabel AbilityGoldText;
		public UILabel AbilityGoldBonusText;

		public UILabel EmblemHeader;
		public UILabel EmblemName;
		public UITexture Emblem;

		public UILabel LeaderCardHeader;
		public UILabel LeaderCardName;
		public UILabel LeaderCardTheme;
		public CardObject LeaderCard;

		public TopRanking TopWeeklyRank;

		#region ********************** BG Layout Ref **********************
		public UICache SyncLayout;
		public UICache PromotionLayout;
		public UICache InfoLayout;

		/// <summary>
		/// Baseline Y positions and heights that the layout methods offset from when a section is
		/// hidden, so the sections below it close the gap and the background shrinks by the same
		/// amount.
		/// </summary>
		public float SyncLayoutSize;
		public float PromotionLayoutSize;
		public float SyncLayoutPos;
		public float PromotionLayoutPos;
		public float InfoLayoutPos;
		public float MyBGSize;

		/// <summary>
		/// Shown only when a weekly or daily ranking is present; otherwise its height,
		/// `RankingLayoutSize`, is removed from the layout.
		/// </summary>
		public UICache RankingLayout;
		public UICache AnotherLine;

		public float RankingLayoutSize;
		/// <summary>
		/// `UpdateGuest` writes each shifted value back into `AnotherLinePos` and `AnotherBGSize`,
		/// so later reads of these fields see the adjusted numbers.
		/// </summary>
		public float AnotherLinePos;

		public float AnotherBGSize;
		#endregion////////// BG Layout Ref //////////


		public UILabel FrameSettingHeader;
		public UICheckbox[] FrameSetting;
		public UILabel[] FrameSettingText;


		/// <summary>
		/// Real time in seconds, captured in `OnBuild`.
		/// </summary>
		private long StartTimeStampSec;


		/// <summary>
		/// Shows the local player's live profile from `UserControl` when the card is the player's
		/// own; otherwise it uses the first non-null ranking and falls back to profile code -1 with
		/// an empty name when all three are null.
		/// </summary>
		void UpdateUserProfile()
		{
			Params param = (Params)ParamBuffer;

			if (param.isMe)
			{
				Profile.UpdateFace(ViewControl.ToProfilePath(UserControl.ProfileArtistCode));
				UserName.text = UserControl.Nickname;
			}
			else
			{
				RankingModel ranking = param.weeklyRanking != null ? param.weeklyRanking :
					param.dailyRanking != null ? param.dailyRanking :
						param.versusRanking != null ? param.versusRanking : null;

				if (ranking != null)
				{
					Profile.UpdateFace(ViewControl.ToProfilePath(ranking.ProfileArtistCode));
					UserName.text = ranking.Name;
				}
				else
				{
					Profile.UpdateFace(ViewControl.ToProfilePath(-1));
					UserName.text = string.Empty;
				}
			}
		}

		/// <summary>
		/// Fills the level label and bonus texts; the experience gauge and text appear only for the
		/// local player, so another player's card shows level 1 with the experience area hidden.
		/// </summary>
		void UpdateLevel()
		{
			Params param = (Params)ParamBuffer;

			int level = 1;
			float exp = 0;
			int maxExp = 0;
			bool isMaxLevel = false;
			float abilityScoreBonus = 0;
			float abilityGoldBonus = 0;

			if (param.isMe)
			{
				ExpBase.gameObject.SetActive (true);

				level = UserControl.Level;
				exp = UserControl.Exp;
				// Any level at or above `LevelControl.MaxLevel` switches the text to the max-level
				// string instead of the numeric progress.
				isMaxLevel = LevelControl.MaxLevel <= level;
				// The experience this level needs to reach the next one.
				LevelControl.Data levelData = LevelControl.Find((short)level);
				if (levelData != null)
				{
					maxExp = levelData.Exp;
				}

				// Fraction of the current level's requirement already earned, e.g. 250 exp against
				// a 1000 requirement gives a gauge value of 0.25.
				ExpGauge.Value = exp / maxExp;

				if (isMaxLevel)
				{
					ExpText.text = LocaleControl.GetString(42013004);
				}
				else
				{
					// The localized format takes two arguments: current experience, then the
					// level's requirement, both comma-grouped.
					ExpText.text = string.Format(LocaleControl.GetString(42013003), exp.ToCommaSeparatedString(), maxExp.ToCommaSeparatedString());
				}
			}
			else
			{
				ExpBase.gameObject.SetActive (false);
			}

			LevelText.text = level.ToString();

			// Both bonuses keep their initial 0 in every path, so these labels read "+ 0%".
			AbilityScoreBonusText.text = string.Format("+ {0}%", abilityScoreBonus.ToString());
			AbilityGoldBonusText.text = string.Format("+ {0}%", abilityGoldBonus.ToString());
		}

		/// <summary>
		/// Fills the leader card, its artist and theme names, and the group emblem from the
		/// highest-priority ranking's card item; the local player's card also comes from the
		/// rankings, not from `UserControl`.
		/// </summary>
		void UpdateLeaderCard()
		{
			Params param = (Params)ParamBuffer;

			InventoryControl.CardItem cardItem = param.weeklyRanking != null ? param.weeklyRanking.CardItem :
				param.dailyRanking != null ? param.dailyRanking.CardItem : 
					param.versusRanking != null ? param.versusRanking.CardItem : null;

			CardObject.Params cardData = ViewControl.GetCardViewData(CardControl.SIZE.Small, cardItem, null, null);

			LeaderCard.Refresh (cardData);

			// The group lookup and names need a card definition; with no card item or no card, the
			// name, theme and emblem labels are hidden and emblem code -1 is shown.
			if (cardItem != null && cardItem.Card != null)
			{
				GroupItem groupItem = InventoryControl.FindToGroupItem (cardItem.Card.GroupCode);

				LeaderCardName.text = cardItem.Card.Artist.Name;
				LeaderCardTheme.text = cardItem.Card.Theme.Name;

				if (groupItem != null)
				{	
					EmblemName.gameObject.SetActive (true);

					EmblemName.text = groupItem.Group.Name;

					Emblem.SetTexture (ViewControl.ToEmblemPath (groupItem.Group.Code));
				}
				else
				{
					EmblemName.gameObject.SetActive (false);

					Emblem.SetTexture (ViewControl.ToEmblemPath (-1));
				}
			}
			else
			{
				LeaderCardName.gameObject.SetActive (false);
				LeaderCardTheme.gameObject.SetActive (false);
				EmblemName.gameObject.SetActive (false);

				Emblem.SetTexture (ViewControl.ToEmblemPath (-1));
			}
		}

		/// <summary>
		/// Fills each slot of `topRank` from the record at the same index in `ranking` and sets the
		/// total score; a null ranking resets every slot to default and shows a total of "0".
		/// </summary>
		void UpdateTopRank(RankingModel ranking, TopRanking topRank)
		{
			if (ranking != null)
			{
				// A slot shows real data only when its music code resolves to data with a
				// non-empty name and the record's score is not -1; any other case shows the
				// default slot.
				for (int n = 0; n < topRank.Slots.Length; ++n)
				{
					// 플레이한 음악의 데이터를 찾아온다.
					int music = ranking.GetRecordMusic(n);
					MusicControl.Data musicData = MusicControl.GetData((short)music);

					// 플레이한 음악 데이터가 없으면 디폴트 상태로 표시한다.
					if (musicData == null)
					{
						topRank.Slots[n].SetSlotDefault();
					}
					// 플레이한 음악 데이터가 있으면, 플레이한 음악에 대한 정보를 표시한다.
					else
					{
						// 플레이한 음악의 점수를 가져온다.
						int score = ranking.GetRecordScore(n);

						// 음악 정보와 스코어 정보 중 하나라도 정보가 없으면 디폴트 상태로 표시한다.
						if (string.IsNullOrEmpty(musicData.MusicName) || score == -1)
						{
							topRank.Slots[n].SetSlotDefault();
						}
						else
						{
							topRank.Slots[n].SetSlotInfo((TexturePath)musicData.AlbumImageDownloadPath, musicData.MusicName, score.ToCommaSeparatedString());
						}
					}
				}

				// 토탈 스코어
				topRank.SetTotalScore(ranking.Score.ToCommaSeparatedString());
			}
			else
			{
				// With no ranking, every slot is cleared, so data from an earlier fill does not
				// remain.
				for (int n = 0; n < topRank.Slots.Length; ++n)
				{
					topRank.Slots[n].SetSlotDefault();
				}

				topRank.SetTotalScore("0");
			}
		}

		/// <summary>
		/// The popup starts hidden.
		/// </summary>
		protected override void OnStart()
		{
			transform.HideTransform ();
		}


		/// <summary>
		/// Sets up text that does not depend on the ranking data, then builds the data-driven
		/// layout last so that the widgets it sizes already carry their text.
		/// </summary>
		protected override void OnBuild()
		{
			StartTimeStampSec = TimeControl.RealTimeMs.MsToSec();

			DraggableAreaBottomPadding = 20;

			BtnOkVisible = true;

			BtnCoupon.Text = LocaleControl.GetString(40104011);
			BtnCenter.Text = "个人中心";

			AbilityScoreText.text = LocaleControl.GetString(42013001);
			AbilityGoldText.text = LocaleControl.GetString(42013002);

			EmblemHeader.text = LocaleControl.GetString(40103002);

			LeaderCardHeader.text = LocaleControl.GetString (40103001);

			string noRecordTitleString = LocaleControl.GetString (40103003);
			string noRecordString = LocaleControl.GetString (40103004);

			TopWeeklyRank.Init (noRecordTitleString, noRecordString);
            

			BgmSyncHeader.text = LocaleControl.GetString (40103005);
			BgmSyncTextDefault.text = LocaleControl.GetString (40103006);
			BgmSyncTextSlower.text = LocaleControl.GetString (40103007);

			BtnTouchSync.Text = LocaleControl.GetString (40104007);
			TouchSyncHeader.text = LocaleControl.GetString (40103008);

			PerformanceHeader.text = LocaleControl.GetString(40103014);

			PerformanceHighText.text = LocaleControl.GetString(40103015);
			PerformanceLowText.text = LocaleControl.GetString(40103016);

			// Coupon.
			CouponHeader.text = LocaleControl.GetString (40103021);

			// Everything that depends on `Params` or on account state is done in `UpdateLayout`,
			// which the sign-up and change-credential callbacks call again.
			UpdateLayout();
		}

		/// <summary>
		/// Runs the data fills in a fixed order, then picks the own-player or other-player block;
		/// only the weekly ranking feeds the top-records panel.
		/// </summary>
		void UpdateLayout()
		{
			Params param = (Params)ParamBuffer;

			UpdateTrophy();
			UpdateUserProfile();
			UpdateLevel();
			UpdateLeaderCard();

			UpdateTopRank (param.weeklyRanking, TopWeeklyRank);

			// Both blocks are deactivated first, so only the branch taken below is left visible.
			My.gameObject.SetActive(false);
			Another.gameObject.SetActive(false);

			if (param.isMe)
			{
				UpdateMyInfo();
			}
			else
			{
				UpdateGuest();
			}
		}

		/// <summary>
		/// Shows the trophy and class name only when a weekly ranking exists, using the league's
		/// current large trophy and class name, and positions them side by side.
		/// </summary>
		public void UpdateTrophy()
		{
			Params param = (Params)ParamBuffer;

			// Hidden by default, so a card without a weekly ranking shows neither.
			TrophyBaseTrans.gameObject.SetActive(false);
			ClassBaseTrans.gameObject.SetActive(false);

			if (param.weeklyRanking != null)
			{
				TrophyBaseTrans.gameObject.SetActive(true);
				ClassBaseTrans.gameObject.SetActive(true);

				Trophy.mainTexture = LeagueWeeklyControl.LargeTrophy; 
				Trophy.MakePixelPerfect();

				Class.gameObject.SetActive(true);
				Class.text = LeagueWeeklyControl.ClassName;

				// With the trophy pivoted on its right edge and the class label on its left, both
				// widgets can share one x: the trophy extends left of it and the label extends
				// right.
				Trophy.pivot = UIWidget.Pivot.Right;
				Class.pivot = UIWidget.Pivot.Left;

				// Total width is the label's relative width plus the trophy width, which is the
				// trophy's x scale plus the base's current x; e.g. label 100, scale 40, base x 0
				// gives width 140, and both bases move to -70 + 40 = -30.
				Vector2 rect = Class.relativeSize;
				float trophyWidth = Trophy.transform.localScale.x + TrophyBaseTrans.localPosition.x;
				rect.x += trophyWidth;

				Vector3 trophyTransPos = TrophyBaseTrans.localPosition;
				Vector3 classTransPos = ClassBaseTrans.localPosition;

				trophyTransPos.x = -(rect.x / 2) + trophyWidth;
				classTransPos.x = -(rect.x / 2) + trophyWidth;

				TrophyBaseTrans.localPosition = trophyTransPos;
				ClassBaseTrans.localPosition = classTransPos;
			}
		}

		/// <summary>
		/// Activates the other-player block and, when there is no weekly or daily ranking, hides
		/// the ranking section and closes its gap.
		/// </summary>
		void UpdateGuest()
		{
			Another.gameObject.SetActive(true);

			Params param = (Params)ParamBuffer;

			if (param.weeklyRanking != null || param.dailyRanking != null)
			{
				RankingLayout.gameObject.SetActive(true);
			}
			else
			{
				RankingLayout.gameObject.SetActive(false);

				// The separator line moves by `RankingLayoutSize` and the background height
				// shrinks by the same amount.
				Vector3 anotherLinePos = AnotherLine.transform.localPosition;
				anotherLinePos.y = AnotherLinePos + RankingLayoutSize;
				AnotherLinePos = anotherLinePos.y;
				AnotherLine.transform.localPosition = anotherLinePos;

				Vector3 anotherBgSize = AnotherBG.transform.localScale;
				anotherBgSize.y = AnotherBGSize - RankingLayoutSize;
				AnotherBGSize = anotherBgSize.y;
				AnotherBG.transform.localScale = anotherBgSize;
			}
		}

		/// <summary>
		/// Builds the own-player block: it reflects the stored quality and note-sync settings,
		/// closes the gaps left by hidden ranking or coupon sections, then shows the account
		/// buttons that match the login state.
		/// </summary>
		void UpdateMyInfo()
		{
			My.gameObject.SetActive(true);

			// A stored quality of 0 checks "low" and any other value checks "high"; `OnLowQ`
			// stores 0 and `OnHighQ` stores -1.
			if (Setting.Quality == 0)
			{
				PerformanceLow.isChecked = true;
			}
			else
			{
				PerformanceHigh.isChecked = true;
			}
			// Working copies start from the baseline fields on every call and carry the combined
			// shift forward, so the coupon step below adds to the ranking step; the fields
			// themselves are not changed.
			float syncLayoutY = SyncLayoutPos;
			float promotionLayoutY = PromotionLayoutPos;
			float infoLayoutY = InfoLayoutPos;
			float bgSize = MyBGSize;

			Params param = (Params)ParamBuffer;

			if (param.weeklyRanking != null || param.dailyRanking != null)
			{
				RankingLayout.gameObject.SetActive(true);
			}
			else
			{
				// E.g. info baseline -300, ranking height 120 and promotion height 80, with
				// neither section shown: info ends at -300 + 120 + 80 = -100, and a 700 background
				// shrinks to 700 - 120 - 80 = 500.
				RankingLayout.gameObject.SetActive(false);

				Vector3 syncLayoutPos = SyncLayout.transform.localPosition;
				syncLayoutPos.y = syncLayoutY + RankingLayoutSize;
				syncLayoutY = syncLayoutPos.y;
				SyncLayout.transform.localPosition = syncLayoutPos;

				Vector3 promotionLayoutPos = PromotionLayout.transform.localPosition;
				promotionLayoutPos.y = promotionLayoutY + RankingLayoutSize;
				promotionLayoutY = promotionLayoutPos.y;
				PromotionLayout.transform.localPosition = promotionLayoutPos;

				Vector3 infoLayoutPos = InfoLayout.transform.localPosition;
				infoLayoutPos.y = infoLayoutY + RankingLayoutSize;
				infoLayoutY = infoLayoutPos.y;
				InfoLayout.transform.localPosition = infoLayoutPos;

				Vector3 bgSizeV = MyBG.transform.localScale;
				bgSizeV.y = bgSize - RankingLayoutSize;
				bgSize = bgSizeV.y;
				MyBG.transform.localScale = bgSizeV;
			}
			
			SyncLayout.gameObject.SetActive(true);

			int noteSync = Setting.NoteSync;
			BgmSync[noteSync].isChecked = true;

			// The promotion section is shown only when the flag equals exactly 1; any other value
			// hides it and closes its height under the info section.
			if (CouponControl.IsCouponVisible == 1)
			{
				PromotionLayout.gameObject.SetActive(true);
			}
			else
			{
				PromotionLayout.gameObject.SetActive(false);

				Vector3 infoLayoutPos = InfoLayout.transform.localPosition;
				infoLayoutPos.y = infoLayoutY + PromotionLayoutSize;
				infoLayoutY = infoLayoutPos.y;
				InfoLayout.transform.localPosition = infoLayoutPos;

				Vector3 bgSizeV = MyBG.transform.localScale;
				bgSizeV.y = bgSize - PromotionLayoutSize;
				bgSize = bgSizeV.y;
				MyBG.transform.localScale = bgSizeV;
			}

			// Hides all three account layouts first, so only the one chosen next is visible;
			// `GuestWithLogout` stays hidden on this path.
			HideAuthButtonLayout();
			ShowAuthButtonLayout_SSNet();
		}

		/// <summary>
		/// Regular members get the account-management buttons; everyone else gets the guest
		/// buttons.
		/// </summary>
		void ShowAuthButtonLayout_SSNet()
		{
			if (LoginControl.IsRegularMember)
			{
				ShowAuthButtonLayout_SSNetRegular();
			}
			else
			{
				ShowAuthButtonLayout_SSNetGuest();
			}
		}

		void HideAuthButtonLayout()
		{
			Login.gameObject.SetActive(false);
			Guest.gameObject.SetActive(false);
			GuestWithLogout.gameObject.SetActive(false);
		}

		/// <summary>
		/// The first header shows the member's account code as it is.
		/// </summary>
		void ShowAuthButtonLayout_SSNetRegular()
		{
			LoginHeader1.text = LoginControl.AccountCode;
			LoginHeader2.text = LocaleControl.GetString(40103013);

			BtnLoginSupport.Text = LocaleControl.GetString(40104001);
			BtnLoginChangeEmail.Text = LocaleControl.GetString(40104004);
			BtnLoginChangePassword.Text = LocaleControl.GetString(40104005);
			BtnLoginAnotherLogin.Text = LocaleControl.GetString(40104006);

			Login.gameObject.SetActive(true);
		}

		void ShowAuthButtonLayout_SSNetGuest()
		{
			GuestHeader1.text = LocaleControl.GetString(40103011);
			GuestHeader2.text = LocaleControl.GetString(40103012);

			BtnGuestSupport.Text = LocaleControl.GetString(40104001);
			BtnGuestLogin.Text = LocaleControl.GetString(40104002);
			BtnGuestSignUp.Text = LocaleControl.GetString(40104003);

			Guest.gameObject.SetActive(true);
		}

		/// <summary>
		/// Sets the own-player background height to the baseline plus `modify` and keeps the
		/// draggable area 50 units taller than the background.
		/// </summary>
		void UpdateMyBgScale(float modify)
		{
			Vector3 bgSize = MyBG.transform.localScale;
			bgSize.y = MyBGSize + modify;
			MyBG.transform.localScale = bgSize;

			Vector3 draggableAreaScale = DraggableArea.transform.localScale;
			draggableAreaScale.y = bgSize.y + 50;
			DraggableArea.transform.localScale = draggableAreaScale;
		}

		/// <summary>
		/// Hides this popup while the edit popup is open; when the edit popup closes, this popup
		/// reappears and only the profile face and name are refreshed.
		/// </summary>
		void OnModify(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			Hide ();

			EditPopup.Params param = new EditPopup.Params();
			param.icon = LocaleControl.GetString (40201001);
			param.title = LocaleControl.GetString (40202001);
			param.message = LocaleControl.GetString (40203001);
			param.btnNameText = LocaleControl.GetString (40204001);
			param.btnProfileText = LocaleControl.GetString (40204002);

			Popup.Open( "Popup_Info_Edit", param,
				delegate(Popup pop, Popup.Result btn)
				{
					Show ();
					UpdateUserProfile();
				}
			);
		}

		/// <summary>
		/// One handler per note-sync checkbox, each passing its fixed index.
		/// </summary>
		void OnBGMSync0(UICheckbox.FLAG flag) { OnBGMSync(flag, 0); }
		void OnBGMSync1(UICheckbox.FLAG flag) { OnBGMSync(flag, 1); }
		void OnBGMSync2(UICheckbox.FLAG flag) { OnBGMSync(flag, 2); }
		void OnBGMSync3(UICheckbox.FLAG flag) { OnBGMSync(flag, 3); }
		void OnBGMSync4(UICheckbox.FLAG flag) { OnBGMSync(flag, 4); }

		/// <summary>
		/// Stores the index as the note-sync setting only when the flag has the select bit set and
		/// the click bit clear, and plays the select sound in that case.
		/// </summary>
		void OnBGMSync(UICheckbox.FLAG flag, int index)
		{
			if (((int)UICheckbox.FLAG.FLAG_SELECT & (int)flag) != 0 && ((int)UICheckbox.FLAG.FLAG_CLICK & (int)flag) == 0)
			{
				SoundFx.Play (AssetControl.SOUND_SELECT);
				Setting.NoteSync = index;
			}
		}

		/// <summary>
		/// After a half-second fade to black, configures the in-game view for a sync run, switches
		/// the play mode to auto sync, closes this popup, and loads the in-game loading scene.
		/// </summary>
		void OnTouchSync(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			Fade.Out(
				Color.black,
				0.5f,
				delegate
				{
					// These static switches are all set before the scene is opened; sync mode
					// enables invincibility and the miss, judgement and note-guide displays, and
					// turns off score, mission, rave and card-bonus displays.
					IngameView.EnableHud = false;
					IngameView.EnableMiss = true;
					IngameView.EnableJudgement = true;

					IngameView.EnableCoolbomb = true;
					IngameView.EnableCoolbombLong = true;
					IngameView.EnableNoteGuide = true;

					IngameView.EnableCardData = false;
					IngameView.EnableCardBonus = false;
					IngameView.EnableCardAction = true;
					IngameView.EnableCardChange = false;

					IngameView.EnableTopScore = false;
					IngameView.EnableMission = false;

					IngameView.EnableRaveAndGauge = false;
					IngameView.EnableRaveFx = false;
					IngameView.EnableRaveParticle = false;

					IngameView.EnableThemeBonus = false;

					IngameView.EnableAnalytics = true;
					IngameView.EnableNetwork = true;


					IngameView.IsSyncMode = true;
					IngameView.IsInvincible = true;
					IngameView.IsTutorialPlay = false;

					IngameView.IsCustomMode = true;

					IngameView.IsLogin = LoginControl.IsLogined;

					GameControl.PlayMode = GameControl.PLAYMODE_TYPE.AutoSync;

					Close ();
					SceneControl.OpenScene (SceneControl.SCENE_TYPE.IngameLoading, null, null);
				}
			);
		}

		/// <summary>
		/// The popup's change action closes this popup and reopens the current scene; closing the
		/// language popup without changing it only shows this popup again.
		/// </summary>
		void OnLanguage(GameObject go)
		{
			LanguagePopup.Params param = new LanguagePopup.Params();
			param.icon = LocaleControl.GetString(40801001);
			param.title = LocaleControl.GetString(40802001);
			param.btnOkText = LocaleControl.GetString(40804001);
			param.message = LocaleControl.GetString(40803001);
			param.changeAction =
				delegate
				{
					Close ();
					SceneControl.OpenScene (SceneControl.SceneId, null, null);
				};

			Hide ();

			Popup.Open( "Popup_Select_Language", param,
				delegate(Popup pop, Popup.Result btn)
				{
					Show ();
				}
			);
		}

		void OnFacebook()
		{
		}

		/// <summary>
		/// High quality stores -1 and low stores 0, the values `UpdateMyInfo` tests against.
		/// </summary>
		void OnHighQ(UICheckbox.FLAG flag) { OnQuality(flag, -1); }
		void OnLowQ(UICheckbox.FLAG flag) { OnQuality(flag, 0); }

		/// <summary>
		/// Uses the same select-without-click flag test as the note-sync handlers before storing
		/// the quality.
		/// </summary>
		void OnQuality(UICheckbox.FLAG flag, int index)
		{
			if (((int)UICheckbox.FLAG.FLAG_SELECT & (int)flag) != 0 && ((int)UICheckbox.FLAG.FLAG_CLICK & (int)flag) == 0)
			{
				SoundFx.Play(AssetControl.SOUND_SELECT);
				Setting.Quality = index;
			}
		}

		/// <summary>
		/// Opens the URL held by extra-resource entry 1101, passing 0.5 as the second argument.
		/// </summary>
		void OnSupport(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			ExtraResourceControl.Data eURL = ExtraResourceControl.Find(1101);

			UriExecuteControl.OpenUrlSafe(eURL.Asset.url, 0.5f);
		}

		/// <summary>
		/// Opens the shared login popup; `OnAnotherLogin` opens the same popup with different icon
		/// and title text.
		/// </summary>
		void OnLogin(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString (110101001);
			param.title = LocaleControl.GetString (110102001);

			Hide ();

			Popup.Open ("Popup_Info_Login", param,
				delegate(Popup pop, Popup.Result btn)
				{
					Show ();
				}
			);
		}

		/// <summary>
		/// The login callback rebuilds the whole layout, so a completed sign-up switches the
		/// account buttons; this popup is shown again when the sign-up popup closes.
		/// </summary>
		void OnSignUp(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			SignUpPopup.Params param = new SignUpPopup.Params();
			param.icon = LocaleControl.GetString (110401001);
			param.title = LocaleControl.GetString (110402001);
			param.loginCallback =
				delegate()
				{
					UpdateLayout();
				};

			Hide ();

			Popup.Open ("Popup_Sign_Up", param,
				delegate(Popup pop, Popup.Result btn)
				{
					Show ();
				}
			);
		}

		/// <summary>
		/// Rebuilds the layout after a successful change so the account header reflects the new
		/// account data.
		/// </summary>
		void OnChangeEmail(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			ChangeEmailPopup.Params param = new ChangeEmailPopup.Params();
			param.icon = LocaleControl.GetString (111001001);
			param.title = LocaleControl.GetString (111002001);
			param.btnChangeText = LocaleControl.GetString (111004001);
			param.changeCallback =
				delegate()
				{
					UpdateLayout();
				};

			Hide ();

			Popup.Open ("Popup_Info_ChangeEmail", param,
				delegate(Popup pop, Popup.Result btn)
				{
					Show ();
				}
			);
		}

		/// <summary>
		/// Same flow as the e-mail change: hide, open the child popup, rebuild on change, show on
		/// close.
		/// </summary>
		void OnChangePassword(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			ChangePasswordPopup.Params param = new ChangePasswordPopup.Params();
			param.icon = LocaleControl.GetString (111301001);
			param.title = LocaleControl.GetString (111302001);
			param.btnChangeText = LocaleControl.GetString (111304001);
			param.changeCallback =
				delegate()
				{
					UpdateLayout();
				};

			Hide ();

			Popup.Open ("Popup_Info_ChangePassword", param,
				delegate(Popup pop, Popup.Result btn)
				{
					Show ();
				}
			);
		}

		void OnAnotherLogin(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString (111601001);
			param.title = LocaleControl.GetString (111602001);

			Hide ();

			Popup.Open ("Popup_Info_Login", param,
				delegate(Popup pop, Popup.Result btn)
				{
					Show ();
				}
			);
		}

		/// <summary>
		/// The confirmation's answer arrives in the callback; this popup reappears in either case,
		/// and `LoginControl.Logout` runs only when the player confirms.
		/// </summary>
		void OnLogout(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			Hide ();

			ViewControl.OpenLogoutPopup(
				delegate(bool isOk)
				{
					Show ();

					if (isOk)
					{
						LoginControl.Logout ();
					}
				}
			);
		}

		void OnCenter(GameObject go)
		{
		}

		/// <summary>
		/// Opens the coupon popup with a close button and shows this popup again when it closes.
		/// </summary>
		void OnCoupon(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			Hide ();

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString (125001001);
			param.title = LocaleControl.GetString (125002001);
			param.useBtnX = true;

			Popup.Open ("Popup_Coupon", param,
				delegate(Popup pop, Popup.Result btn)
				{
					Show ();
				}
			);
		}

		/// <summary>
		/// On confirmed deletion the callback closes this popup and opens the restart screen;
		/// closing the delete popup calls `Show` on this one.
		/// </summary>
		void OnRegularLeave(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			DeleteAccountPopup.Params param = new DeleteAccountPopup.Params();
			param.icon = LocaleControl.GetString (111901001);
			param.title = LocaleControl.GetString (111902001);
			param.deletedCallback =
				delegate()
				{
					Close();
					Restart.Open();
				};

			Hide ();

			Popup.Open ("Popup_DeleteAccount", param,
				delegate(Popup pop, Popup.Result btn)
				{
					Show ();
				}
			);
		}

		/// <summary>
		/// Same structure as `OnRegularLeave`, with its own message and button texts passed to the
		/// leave popup.
		/// </summary>
		void OnMemberLeave(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			LeaveMemberPopup.Params param = new LeaveMemberPopup.Params();
			param.icon = LocaleControl.GetString (112201001);
			param.title = LocaleControl.GetString (112202001);
			param.message = LocaleControl.GetString (112203001);
			param.btnOkText = LocaleControl.GetString (112204001);
			param.btnCancelText = LocaleControl.GetString (112204002);
			param.deletedCallback =
				delegate()
				{
					Close();
					Restart.Open();
				};

			Hide ();

			Popup.Open ("Popup_MemberLeave", param,
				delegate(Popup pop, Popup.Result btn)
				{
					Show ();
				}
			);
		}
	}
}
