/*
 * Central app constants: numbered event identifiers, platform, payment and currency codes, prefab
 * resource paths, and the current device and payment selection. DEVICE_CURRENT and PAYMENT_CURRENT
 * stay null until InitMarketStatus runs, so any code that reads them has to run after that call.
 */
namespace com.quaretra.superstar.app
{
	public static class Define
	{
		/// <summary>
		/// Members without an explicit value take the previous value plus one. For example,
		/// CardUnequip is 102 and CardMaxCount is 106, and the User block runs from 201 to
		/// NewsUpdate at 220. Inserting a member in the middle of a block shifts every later value
		/// in that block, which changes any number that was already stored or sent.
		/// </summary>
		public enum VIEW_EVENT
		{
			CardEquip = 101,
			CardUnequip,
			CardGet,
			CardSell,
			CardCount,
			CardMaxCount,

			User = 201,
			Diamond,
			RhythmPoint,
			SpecialGem,
			Headphone,
			HeadphoneTime,
			CardInvenExpand,
			Exp,
			Level,
			CollectStars,
			NicknameChanger,
			Nickname,
			ProfileImage,
			Language,
			Mark,
			TutorialStep,
			TutorialComplete,
			Emblem,
			League,
			NewsUpdate,

			BuyMusic = 301,

			Subscribe = 401,
			SubscribeExpired,

			EventPurchaseDiamond = 501,
			EventPurchaseRhythmPoint,
			EventConsumeDiamond,
			EventConsumeRhythmPoint,
			EventPlayCount,
			/// <summary>
			/// This block counts up from 601 and ends with BuyItem at 620.
			/// </summary>
			MusicClear = 601,
			MusicEasyClear,
			MusicNormalClear,
			MusicHardClear,
			TakeScore,
			GetCardInNormal,
			GetCardInPremium,
			TryCardIntensify,
			GetCardS,
			GetCardA,
			GetCardB,
			GetCardC,
			AchieveDailyLeagueRank,
			GetFandomPoint,
			FandomDonateDiamond,
			FandomCheerFlower,
			FandomCheerLetter,
			FandomCheerHeart,
			TryCardUpgrade,
			BuyItem,

			/// <summary>
			/// FandomCheer's explicit 621 follows BuyItem's 620 directly. Adding a member to the
			/// 601 block would give two names the same number, and C# accepts duplicate enum values
			/// without any error.
			/// </summary>
			FandomCheer = 621,
			DailyLeagueScore = 622,
			Chatting = 701,
		}
		
		public enum EVENT
		{
			/// <summary>
			/// The values 10001 to 10003 lie outside every numeric range used by VIEW_EVENT.
			/// </summary>
			Back = 10001,
			AppSuspend,
			AppResume,
		}
		
		public enum CAPABILITY
		{
			UserInfo = 1,
		}

		public static readonly string DEVICE_IOS	= "IOS";
		public static readonly string DEVICE_ANDROID = "ANDROID";
		public static readonly string DEVICE_ALL = "ALL";
		
		public static readonly string PAYMENT_APPSTORE 	= "APP_STORE";
		public static readonly string PAYMENT_GOOGLEPLAY = "GOOGLE_PLAY";
		public static readonly string PAYMENT_PAYPAL = "PAYPAL";
		
		public static readonly string	MONEY_USD		= "USD";
		public static readonly string	MONEY_KRW		= "KRW";
		public static readonly string	MONEY_3RD		= "3RD";
		
		public static readonly string ProfilePath = "Prefabs/Common/Profile";
		public static readonly string SmallCardObjectPath = "Prefabs/Card/SmallCardObject";
		public static readonly string LargeCardObjectPath = "Prefabs/Card/LargeCardObject";
		public static readonly string NormalCardPackObjectPath = "Prefabs/CardPack/cardpack_normal";
		public static readonly string PremiumCardPackObjectPath = "Prefabs/CardPack/cardpack_premium";
		public static readonly string GroupObjectPath = "Prefabs/Scene_Inventory/group_object";
		public static readonly string MaterialObjectPath = "Prefabs/Scene_Inventory/material_object";
		public static readonly string CheerRewardObjectPath = "Prefabs/Scene_Inventory/cheer_reward_object";
		public static readonly string CardInfoAbilityPath = "Prefabs/Common/card_info_ability";
		public static readonly string CardInfoThemePath = "Prefabs/Common/card_info_theme";
		public static readonly string MusicObjectPath = "Prefabs/Common/music_object";
		public static readonly string SelectMusicObjectPath = "Prefabs/Scene_SelectMusic/select_music_object";
		public static readonly string SelectMusicHeaderPath = "Prefabs/Scene_SelectMusic/Folding_Open";
		public static readonly string SelectMusicRewardPath = "Prefabs/Scene_SelectMusic/Folding_Close";
		public static readonly string ResultObjectPath = "Prefabs/Scene_Result/result_object";
		public static readonly string ResultMusicObjectPath = "Prefabs/Scene_Result/result_music_object";
		public static readonly string ParticleWhitePath = "Prefabs/Effect/particle_white";
		public static readonly string ParticleYellowPath = "Prefabs/Effect/particle_yellow";
		public static readonly string ShopRecommendItemPath = "Prefabs/Popup_Shop/recommend_item";
		public static readonly string ShopCashItemPath = "Prefabs/Popup_Shop/cash_item";
		public static readonly string ShopGoldItemPath = "Prefabs/Popup_Shop/gold_item";
		public static readonly string ShopTicketItemPath = "Prefabs/Popup_Shop/ticket_item";
		public static readonly string ShopCardpackItemPath = "Prefabs/Popup_Shop/cardpack_item";
		public static readonly string ShopInvenExpandItemPath = "Prefabs/Popup_Shop/inven_expand_item";
		public static readonly string EventMenuObject = "Prefabs/Scene_Event/event_menu_object";
		public static readonly string EventStepObject = "Prefabs/Scene_Event/event_step_object";
		public static readonly string RankingObjectPath = "Prefabs/Common/ranking_object";
		public static readonly string DailyMissionObject = "Prefabs/Popup_Daily_Mission/DailyMissionObject";
		
		/// <summary>
		/// These have private setters and are assigned only in InitMarketStatus, so they read null
		/// before it runs.
		/// </summary>
		public static string DEVICE_CURRENT	{ get; private set; }
		public static string PAYMENT_CURRENT { get; private set; }

		/// <summary>
		/// Always selects the Android and Google Play pair, whatever the running platform is.
		/// Calling it again just assigns the same values.
		/// </summary>
		public static void InitMarketStatus()
		{
			DEVICE_CURRENT = DEVICE_ANDROID;
			PAYMENT_CURRENT = PAYMENT_GOOGLEPLAY;
		}

		public const short MUSIC_AUTOSYNC = 47;
	}
}
