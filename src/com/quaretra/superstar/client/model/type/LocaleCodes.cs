/*
 * Declares one static table of named int constants and does nothing else: no code here reads, maps
 * or checks these numbers, so a value takes effect only where other code names it. Each member is
 * a public const int, which C# copies into every referencing call site at compile time, so an
 * edited value reaches another assembly only after that assembly is rebuilt. Constants are grouped
 * loosely by name prefix. Declaration order never affects a value, and several groups are not
 * listed in ascending order, so the only way to tell whether a number is free is to search the
 * whole class.
 */
namespace com.quaretra.superstar.client.model.type
{
	/// <summary>
	/// Being static, the class cannot be instantiated or inherited and holds no state; members are
	/// reached as LocaleCodes.NAME. The largest value here, 200103011, is far below int.MaxValue
	/// (2147483647), so every entry fits an int; a ten-digit number above that limit would not
	/// compile as an int const. The compiler does not require distinct values, and one pair below
	/// does share a number (TEMP_HEADER_21102001 and TEMP_TITLE_21102001, both 21102001).
	/// </summary>
	public static class LocaleCodes
	{
		/// <summary>
		/// These three run 10800001, 10800002, 10800003. INGAME_BTN_LOBBY, INGAME_BTN_SELECT_MUSIC
		/// and INGAME_BTN_FORCE_CLEAR share the prefix but are declared much further down with
		/// values from 124503001, so a search by prefix finds two unrelated ranges.
		/// </summary>
		public const int INGAME_BTN_PAUSED = 10800001;
		public const int INGAME_BTN_MENU = 10800002;
		public const int INGAME_BTN_RESUME = 10800003;
		/// <summary>
		/// As in many POP groups here, the ICON, TITLE, MSG and BTN1 values step by 1000 in that
		/// order (20101001, 20102001, 20103001, 20104001). Where a group has a second button, BTN2
		/// is BTN1 plus 1, as ACCOUNT_CONFIRM_POP_BTN2 (20804002) shows. Following the same spacing
		/// for a new group keeps its numbers clear of its neighbours.
		/// </summary>
		public const int NEW_GAME_WELCOME_POP_ICON = 20101001;
		public const int NEW_GAME_WELCOME_POP_TITLE = 20102001;
		public const int NEW_GAME_WELCOME_POP_MSG = 20103001;
		public const int NEW_GAME_WELCOME_POP_BTN1 = 20104001;
		public const int ACCOUNT_CONFIRM_POP_ICON = 20801001;
		public const int ACCOUNT_CONFIRM_POP_TITLE = 20802001;
		public const int ACCOUNT_CONFIRM_POP_MSG = 20803001;
		public const int ACCOUNT_CONFIRM_POP_BTN1 = 20804001;
		public const int ACCOUNT_CONFIRM_POP_BTN2 = 20804002;
		/// <summary>
		/// The suffix and the value stay in step: HELP_MENU_n equals 20905001 + n, so HELP_MENU_3
		/// is 20905004. This run lies inside the 2090xxxx block that NEW_GAME_NICKNAME_CONFIRM_POP
		/// uses (20901001 to 20904002), so check both before adding an entry.
		/// </summary>
		public const int HELP_MENU_0 = 20905001;
		public const int HELP_MENU_1 = 20905002;
		public const int HELP_MENU_2 = 20905003;
		public const int HELP_MENU_3 = 20905004;
		/// <summary>
		/// Each IMG_T_ run counts up by one from a base ending in 06001: LEAGUE_n is 25106001 + n
		/// for n from 0 to 5, MUSIC_n is 25206001 + n, CARDS_n is 25306001 + n, and ETC_n is
		/// 25406001 + n. For example, IMG_T_CARDS_10 is 25306011. A new index only lines up if it
		/// keeps the same offset.
		/// </summary>
		public const int IMG_T_LEAGUE_0 = 25106001;
		public const int IMG_T_LEAGUE_1 = 25106002;
		public const int IMG_T_LEAGUE_2 = 25106003;
		public const int IMG_T_LEAGUE_3 = 25106004;
		public const int IMG_T_LEAGUE_4 = 25106005;
		public const int IMG_T_LEAGUE_5 = 25106006;
		public const int IMG_T_MUSIC_0 = 25206001;
		public const int IMG_T_MUSIC_1 = 25206002;
		public const int IMG_T_MUSIC_2 = 25206003;
		public const int IMG_T_CARDS_0 = 25306001;
		public const int IMG_T_CARDS_1 = 25306002;
		public const int IMG_T_CARDS_2 = 25306003;
		public const int IMG_T_CARDS_3 = 25306004;
		public const int IMG_T_CARDS_4 = 25306005;
		public const int IMG_T_CARDS_5 = 25306006;
		public const int IMG_T_CARDS_6 = 25306007;
		public const int IMG_T_CARDS_7 = 25306008;
		public const int IMG_T_CARDS_8 = 25306009;
		public const int IMG_T_CARDS_9 = 25306010;
		public const int IMG_T_CARDS_10 = 25306011;
		public const int IMG_T_ETC_0 = 25406001;
		public const int IMG_T_ETC_1 = 25406002;
		/// <summary>
		/// Tutorial names count from 1 and their values from 001, so TUTORIAL_INVEN_3 is 26306003.
		/// The LOBBY, MUSIC, INVEN and MESSAGE runs start at 26106001, 26206001, 26306001 and
		/// 26406001, giving each run its own hundred-thousand step.
		/// </summary>
		public const int TUTORIAL_LOBBY_1 = 26106001;
		public const int TUTORIAL_LOBBY_2 = 26106002;
		public const int TUTORIAL_MUSIC_1 = 26206001;
		public const int TUTORIAL_INVEN_1 = 26306001;
		public const int TUTORIAL_INVEN_2 = 26306002;
		public const int TUTORIAL_INVEN_3 = 26306003;
		public const int TUTORIAL_MESSAGE_1 = 26406001;
		/// <summary>
		/// LOBBY_BTN_READY (30103001) lies apart from INVENTORY, SHOP, MESSAGE and MISSION, which
		/// use the 302040xx run. NEWS_LOADING (30103004) shares READY's 301030xx run, and
		/// LOBBY_BTN_SINGLE is 34000302, so the LOBBY_BTN_ prefix covers three separate ranges.
		/// </summary>
		public const int LOBBY_BTN_READY = 30103001;
		public const int LOBBY_BTN_INVENTORY = 30204001;
		public const int LOBBY_BTN_SHOP = 30204002;
		public const int LOBBY_BTN_MESSAGE = 30204003;
		public const int LOBBY_BTN_MISSION = 30204005;
		/// <summary>
		/// INFO_POP buttons use 40104001 through 40104007 and then 40104010 through 40104012;
		/// header and text entries use the 401030xx run. The title pair differs only in its last
		/// digit: MY is 40102001 and USER is 40102002.
		/// </summary>
		public const int INFO_POP_ICON = 40101001;
		public const int INFO_POP_TITLE_MY = 40102001;
		public const int INFO_POP_TITLE_USER = 40102002;
		public const int INFO_POP_BTN_SUPPORT = 40104001;
		public const int INFO_POP_BTN_LOGIN = 40104002;
		public const int INFO_POP_BTN_SIGN_UP = 40104003;
		public const int INFO_POP_BTN_CHANGE_EMAIL = 40104004;
		public const int INFO_POP_BTN_CHANGE_PASSWORD = 40104005;
		public const int INFO_POP_BTN_ANOTHER_LOGIN = 40104006;
		public const int INFO_POP_BTN_TOUCH_SYNC = 40104007;
		public const int INFO_POP_BTN_LOGOUT = 40104010;
		public const int INFO_POP_BTN_COUPON = 40104011;
		public const int INFO_POP_BTN_ACCOUNT_INFO = 40104012;
		public const int INFO_POP_TEXT_LEADER_HEADER = 40103001;
		public const int INFO_POP_TEXT_EMBLEM_HEADER = 40103002;
		public const int INFO_POP_TEXT_WEEKLY_TOP_HEADER = 40103003;
		public const int INFO_POP_TEXT_TOTAL_SCORE_HEADER = 40103004;
		public const int INFO_POP_TEXT_BGM_SYNC_HEADER = 40103005;
		public const int INFO_POP_TEXT_BGM_SYNC1 = 40103006;
		public const int INFO_POP_TEXT_BGM_SYNC2 = 40103007;
		public const int INFO_POP_TEXT_TOUCH_SYNC_HEADER = 40103008;
		/// <summary>
		/// Declaration order does not follow value order here. INFO_POP_TEXT_COUPON_HEADER
		/// (40103021) comes before INFO_POP_TEXT_GUEST_HEADER1 (40103011), and NO_RECORD is
		/// 40103026. A new 401030xx number has to be checked against every line in this run, not
		/// just the lines next to it.
		/// </summary>
		public const int INFO_POP_TEXT_COUPON_HEADER = 40103021;
		public const int INFO_POP_TEXT_GUEST_HEADER1 = 40103011;
		public const int INFO_POP_TEXT_GUEST_HEADER2 = 40103012;
		public const int INFO_POP_TEXT_LOGIN_HEADER = 40103013;
		public const int INFO_POP_TEXT_QUALITY_HEADER = 40103014;
		public const int INFO_POP_TEXT_QUALITY_HIGHQ = 40103015;
		public const int INFO_POP_TEXT_QUALITY_LOWQ = 40103016;
		public const int INFO_POP_TEXT_DAILY_TOP_HEADER = 40103019;
		public const int INFO_POP_TEXT_DAILY_TOTAL_SCORE_HEADER = 40103020;
		public const int INFO_POP_TEXT_NO_RECORD = 40103026;
		public const int EDIT_INFO_POP_ICON = 40201001;
		public const int EDIT_INFO_POP_TITLE = 40202001;
		public const int EDIT_INFO_POP_MSG = 40203001;
		public const int EDIT_INFO_POP_BTN_NICKNAME = 40204001;
		public const int EDIT_INFO_POP_BTN_PROFILE = 40204002;
		public const int EDIT_INFO_POP_BTN_NATION = 40204003;
		/// <summary>
		/// The SELECT_PROFILE_POP and SELECT_NATION_POP groups have the same tail digits and differ
		/// by exactly 100000. For example, SELECT_NATION_POP_BTN2 (40604002) is
		/// SELECT_PROFILE_POP_BTN2 (40504002) plus 100000.
		/// </summary>
		public const int SELECT_PROFILE_POP_ICON = 40501001;
		public const int SELECT_PROFILE_POP_TITLE = 40502001;
		public const int SELECT_PROFILE_POP_MSG = 40503001;
		public const int SELECT_PROFILE_POP_BTN1 = 40504001;
		public const int SELECT_PROFILE_POP_BTN2 = 40504002;
		public const int SELECT_NATION_POP_ICON = 40601001;
		public const int SELECT_NATION_POP_TITLE = 40602001;
		public const int SELECT_NATION_POP_MSG = 40603001;
		public const int SELECT_NATION_POP_BTN1 = 40604001;
		public const int SELECT_NATION_POP_BTN2 = 40604002;
		public const int SUPPORT_POP_ICON = 40701001;
		public const int SUPPORT_POP_TITLE = 40702001;
		public const int SUPPORT_POP_MSG1 = 40703001;
		public const int SUPPORT_POP_MSG2 = 40703002;
		public const int SUPPORT_POP_BTN1 = 40704001;
		public const int LANGUAGE_POP_ICON = 40801001;
		public const int LANGUAGE_POP_TITLE = 40802001;
		/// <summary>
		/// LANGUAGE_POP_BTN1 (40804001) is declared before LANGUAGE_POP_MSG (40803001), which shows
		/// again that line order carries no meaning for the values.
		/// </summary>
		public const int LANGUAGE_POP_BTN1 = 40804001;
		public const int LANGUAGE_POP_MSG = 40803001;
		public const int INVENTORY_BTN_SHOP = 50104001;
		/// <summary>
		/// INVENTORY_ entries form several runs: 501030xx and 50104001 for the grade and theme
		/// texts and the shop button, 502030xx for sorting, 503030xx/503040xx for the info panel,
		/// and 504030xx/504040xx for the main panel. The EMPTY and HEADER texts alternate, so
		/// GRADE_EMPTY is 50103001 and THEME_HEADER is 50103004.
		/// </summary>
		public const int INVENTORY_TEXT_GRADE_EMPTY = 50103001;
		public const int INVENTORY_TEXT_GRADE_HEADER = 50103002;
		public const int INVENTORY_TEXT_THEME_EMPTY = 50103003;
		public const int INVENTORY_TEXT_THEME_HEADER = 50103004;
		/// <summary>
		/// The four sort texts run 50203001 to 50203004 in declaration order: GROUP, NEWSET,
		/// HIGH_GRADE, LOW_GRADE.
		/// </summary>
		public const int INVENTORY_SORT_TEXT_GROUP = 50203001;
		public const int INVENTORY_SORT_TEXT_NEWSET = 50203002;
		public const int INVENTORY_SORT_TEXT_HIGH_GRADE = 50203003;
		public const int INVENTORY_SORT_TEXT_LOW_GRADE = 50203004;
		public const int INVENTORY_INFO_TEXT_THEME_HEADER = 50303001;
		public const int INVENTORY_INFO_TEXT_THEME_EMPTY = 50303002;
		public const int INVENTORY_INFO_TEXT_SELECTED_CARD_NONE = 50303004;
		public const int INVENTORY_INFO_BTN_EQUIP = 50304001;
		public const int INVENTORY_INFO_BTN_CANCEL = 50304002;
		public const int INVENTORY_MAIN_TEXT_BIRTHDAY = 50403001;
		public const int INVENTORY_MAIN_TEXT_DEBUT = 50403002;
		public const int INVENTORY_MAIN_TEXT_DEBUT_ALBUM = 50403003;
		public const int INVENTORY_MAIN_BTN_EQUIP = 50404001;
		public const int INVENTORY_MAIN_BTN_UNEQUIP = 50404002;
		/// <summary>
		/// The main-panel buttons fill 50404001 through 50404006. The EQUIP_SLOT_EXCESS_POP
		/// entries, declared near the end of the class, continue this same run at 50404007 to
		/// 50404010, so a seventh MAIN_BTN numbered 50404007 would share its value with
		/// EQUIP_SLOT_EXCESS_POP_ICON.
		/// </summary>
		public const int INVENTORY_MAIN_BTN_POWERUP = 50404003;
		public const int INVENTORY_MAIN_BTN_UPGRADE = 50404004;
		public const int INVENTORY_MAIN_BTN_RATINGUP = 50404005;
		public const int INVENTORY_MAIN_BTN_MAXLEVEL = 50404006;
		public const int INVENTORY_MATERIAL_TEXT_HEADER = 50503001;
		public const int INVENTORY_MATERIAL_BTN_RECOMMEND = 50504001;
		public const int INVENTORY_MATERIAL_BTN_TRY = 50504002;
		/// <summary>
		/// The probability texts use 50503002 to 50503005, after the header at 50503001.
		/// CARD_INTENSIFY_BTN_RATINGUP (50504003) continues the material button run after RECOMMEND
		/// (50504001) and TRY (50504002), even though its name has a different prefix.
		/// </summary>
		public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_POWERUP = 50503002;
		public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_UPGRADE = 50503003;
		public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_RATINGUP = 50503004;
		public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_UPGRADE_PERFECT = 50503005;
		public const int CARD_INTENSIFY_BTN_RATINGUP = 50504003;
		public const int CARD_SELL_POP_ICON = 50601001;
		public const int CARD_SELL_POP_TITLE = 50602001;
		public const int CARD_SELL_POP_MSG = 50603001;
		public const int CARD_SELL_POP_BTN1 = 50604001;
		public const int CARD_SELL_POP_BTN2 = 50604002;
		/// <summary>
		/// GOTCHA_PERCENT_TEXT_n equals 50703000 + n, so GOTCHA_PERCENT_TEXT_4 is 50703004.
		/// </summary>
		public const int GOTCHA_PERCENT_TEXT_1 = 50703001;
		public const int GOTCHA_PERCENT_TEXT_2 = 50703002;
		public const int GOTCHA_PERCENT_TEXT_3 = 50703003;
		public const int GOTCHA_PERCENT_TEXT_4 = 50703004;
		/// <summary>
		/// THEME_RAVE_n equals 10600100 + n. Although these lines sit among the inventory entries,
		/// their values are near the 108000xx INGAME_BTN run, not the 50xxxxxx inventory numbers.
		/// </summary>
		public const int THEME_RAVE_1 = 10600101;
		public const int THEME_RAVE_2 = 10600102;
		public const int THEME_RAVE_3 = 10600103;
		public const int SHOP_POP_ICON = 60101001;
		public const int SHOP_POP_TITLE = 60102001;
		/// <summary>
		/// SHOP_POP_TEXT_CARD_EXPAND_MAX uses 60103001. The RECOMMEND and currency texts that
		/// follow use the 625030xx run shared with SHOP_POP_MENU_* further down.
		/// </summary>
		public const int SHOP_POP_TEXT_CARD_EXPAND_MAX = 60103001;
		public const int SHOP_POP_TEXT_RECOMMEND_TIME_LIMIT_HEADER = 62503010;
		public const int SHOP_POP_TEXT_RECOMMEND_LEVEL_LIMIT = 62503011;
		public const int SHOP_POP_TEXT_RECOMMEND_TIME_LIMIT_EMPTY = 62503012;
		public const int SHOP_POP_TEXT_DEFAULT_CURRENCY_SYMBOL = 62503013;
		public const int SHOP_POP_TEXT_RECOMMEND_EMPTY = 62503014;
		/// <summary>
		/// The DAY, HOUR and MINUTE texts for the time-limit display are consecutive: 62503015,
		/// 62503016, 62503017.
		/// </summary>
		public const int SHOP_POP_TEXT_RECOMMEND_TIME_LIMIT_DAY = 62503015;
		public const int SHOP_POP_TEXT_RECOMMEND_TIME_LIMIT_HOUR = 62503016;
		public const int SHOP_POP_TEXT_RECOMMEND_TIME_LIMIT_MINUTE = 62503017;
		/// <summary>
		/// SHOP_POP_TEXT_RECOMMEND_COUNT is 60403007, one past FAILED_BUY_POP_MSG_ITEM_UPDATE
		/// (60403006), not in the 625030xx shop run. A seventh FAILED_BUY message numbered 60403007
		/// would share its value.
		/// </summary>
		public const int SHOP_POP_TEXT_RECOMMEND_COUNT = 60403007;
		public const int BUY_SHOP_POP_ICON = 60201001;
		public const int BUY_SHOP_POP_TITLE = 60202001;
		public const int BUY_SHOP_POP_MSG = 60203001;
		public const int BUY_SHOP_POP_BTN1 = 60204001;
		public const int BUY_SHOP_POP_BTN2 = 60204002;
		public const int SUCCEED_BUY_POP_ICON = 60301001;
		public const int SUCCEED_BUY_POP_TITLE = 60302001;
		public const int SUCCEED_BUY_POP_MSG = 60303001;
		public const int SUCCEED_BUY_POP_BTN1 = 60304001;
		public const int FAILED_BUY_POP_ICON = 60401001;
		public const int FAILED_BUY_POP_TITLE = 60402001;
		/// <summary>
		/// The FAILED_BUY messages run 60403001 to 60403006 in declaration order: DIAMONDS, GOLDS,
		/// TICKET, INVEN_FULL, INVEN_EXPAND_OVER, ITEM_UPDATE. Any code that picks one by cause has
		/// to name the exact constant, because the numbers carry no ordering the compiler checks.
		/// </summary>
		public const int FAILED_BUY_POP_MSG_DIAMONDS = 60403001;
		public const int FAILED_BUY_POP_MSG_GOLDS = 60403002;
		public const int FAILED_BUY_POP_MSG_TICKET = 60403003;
		public const int FAILED_BUY_POP_MSG_INVEN_FULL = 60403004;
		public const int FAILED_BUY_POP_MSG_INVEN_EXPAND_OVER = 60403005;
		public const int FAILED_BUY_POP_MSG_ITEM_UPDATE = 60403006;
		public const int FAILED_BUY_POP_BTN1 = 60404001;
		public const int FAILED_IAP_POP_ICON = 60601001;
		public const int FAILED_IAP_POP_TITLE = 60602001;
		/// <summary>
		/// FAILED_IAP_POP_MSG (60603001), ALREADY (002) and 3RD (003) open a run that continues
		/// with FAILED_IAP_UNAVAILABLE and the APPSTORE and GOOGLEPLAY entries near the end of the
		/// class. Together they fill every value from 60603001 through 60603011.
		/// </summary>
		public const int FAILED_IAP_POP_MSG = 60603001;
		public const int FAILED_IAP_POP_MSG_ALREADY = 60603002;
		public const int FAILED_IAP_POP_MSG_3RD = 60603003;
		public const int FAILED_IAP_POP_BTN1 = 60604001;
		/// <summary>
		/// The critical-error group uses 611xxxxx and the retry group 6244xxxx. The retry group has
		/// two buttons, 62444001 and 62444002, and its only message is MSG1 (62443001).
		/// </summary>
		public const int FAILED_IAP_CRITICAL_ERROR_POP_ICON = 61101001;
		public const int FAILED_IAP_CRITICAL_ERROR_POP_TITLE = 61102001;
		public const int FAILED_IAP_CRITICAL_ERROR_POP_MSG = 61103001;
		public const int FAILED_IAP_CRITICAL_ERROR_POP_BTN1 = 61104001;
		public const int FAILED_IAP_RETRY_POP_ICON = 62441001;
		public const int FAILED_IAP_RETRY_POP_TITLE = 62442001;
		public const int FAILED_IAP_RETRY_POP_MSG1 = 62443001;
		public const int FAILED_IAP_RETRY_POP_BTN1 = 62444001;
		public const int FAILED_IAP_RETRY_POP_BTN2 = 62444002;
		public const int BUY_CANCEL_POP_ICON = 61301001;
		public const int BUY_CANCEL_POP_TITLE = 61302001;
		public const int BUY_CANCEL_POP_MSG = 61303001;
		public const int BUY_CANCEL_POP_BTN1 = 61304001;
		/// <summary>
		/// The market-common and cancel groups follow the same ICON/TITLE/MSG/BTN step of 1000,
		/// with bases 62301001 and 61301001.
		/// </summary>
		public const int FAILED_BUY_MARKET_COMMON_ICON = 62301001;
		public const int FAILED_BUY_MARKET_COMMON_TITLE = 62302001;
		public const int FAILED_BUY_MARKET_COMMON_MSG1 = 62303001;
		public const int FAILED_BUY_MARKET_COMMON_BTN1 = 62304001;
		public const int MESSAGE_EXPIRED_POP_ICON = 70301001;
		public const int MESSAGE_EXPIRED_POP_TITLE = 70302001;
		public const int MESSAGE_EXPIRED_POP_MSG = 70303001;
		public const int MESSAGE_EXPIRED_POP_BTN1 = 70304001;
		public const int MESSAGE_LIST_POP_ICON = 70401001;
		public const int MESSAGE_LIST_POP_TITLE = 70402001;
		/// <summary>
		/// The REMAINING texts for day, hour, minute and second run 70403001 to 70403004. FROM,
		/// SUPERSTAR, EXPIRED and NOTIFY continue at 005 to 008, and MESSAGE_NOT takes 70403009
		/// despite its shorter name.
		/// </summary>
		public const int MESSAGE_LIST_POP_TEXT_REMAINING_D = 70403001;
		public const int MESSAGE_LIST_POP_TEXT_REMAINING_H = 70403002;
		public const int MESSAGE_LIST_POP_TEXT_REMAINING_M = 70403003;
		public const int MESSAGE_LIST_POP_TEXT_REMAINING_S = 70403004;
		public const int MESSAGE_LIST_POP_TEXT_FROM = 70403005;
		public const int MESSAGE_LIST_POP_TEXT_SUPERSTAR = 70403006;
		public const int MESSAGE_LIST_POP_TEXT_EXPIRED = 70403007;
		public const int MESSAGE_LIST_POP_TEXT_NOTIFY = 70403008;
		public const int MESSAGE_NOT = 70403009;
		public const int MESSAGE_CONTENTS_POP_ICON = 70501001;
		public const int MESSAGE_CONTENTS_POP_TITLE = 70502001;
		/// <summary>
		/// The single-reward and all-rewards buttons are consecutive, 70504001 and 70504002.
		/// </summary>
		public const int MESSAGE_CONTENTS_POP_BTN_GET_REWARD = 70504001;
		public const int MESSAGE_CONTENTS_POP_BTN_GET_REWARD_ALL = 70504002;
		public const int MESSAGE_REWARD_POP_ICON = 70601001;
		public const int MESSAGE_REWARD_POP_TITLE = 70602001;
		public const int MESSAGE_REWARD_POP_BTN1 = 70604001;
		/// <summary>
		/// SELECT_MUSIC_BTN_UNLOCK and SHOP are 80604004 and 80604005, while START is 80104001. The
		/// SELECT_MUSIC_TEXT entries are spread across 80103007, 805030xx and 807030xx.
		/// </summary>
		public const int SELECT_MUSIC_BTN_UNLOCK = 80604004;
		public const int SELECT_MUSIC_BTN_SHOP = 80604005;
		public const int SELECT_MUSIC_BTN_START = 80104001;
		public const int SELECT_MUSIC_TEXT_PLAYLIST = 80103007;
		public const int RECORD_TEXT_NO_USER = 80303001;
		public const int RECORD_TEXT_NO_RECORD = 80303002;
		public const int MUSIC_RANKING_POP_ICON = 80401001;
		public const int MUSIC_RANKING_POP_TITLE = 80402001;
		public const int MUSIC_RANKING_POP_BTN1 = 80404001;
		public const int SELECT_MUSIC_TEXT_SORT = 80503001;
		public const int SELECT_MUSIC_TEXT_UNSORT = 80503002;
		/// <summary>
		/// The three difficulty texts run 90103001 (EASY), 90103002 (NORMAL) and 90103003 (HARD).
		/// </summary>
		public const int INGAME_LOADING_TEXT_DIFFICULT_EASY = 90103001;
		public const int INGAME_LOADING_TEXT_DIFFICULT_NORMAL = 90103002;
		public const int INGAME_LOADING_TEXT_DIFFICULT_HARD = 90103003;
		/// <summary>
		/// Names in this stretch use two prefixes, INGAME_LODING_ and INGAME_LOADING_. A text
		/// search for one prefix does not find the other, so look up entries by value or check both
		/// spellings.
		/// </summary>
		public const int INGAME_LODING_TEXT_REWARD_HEADER_MISSION = 90203001;
		public const int INGAME_LODING_TEXT_REWARD_HEADER_CHALLENGE = 90303001;
		public const int INGAME_LODING_TEXT_CLEAR = 90403006;
		public const int INGAME_LODING_TEXT_CHALLENGE_SCORE = 90503007;
		public const int INGAME_LODING_TEXT_CLEAR_HEADER_MISSION = 90603008;
		public const int INGAME_LOADING_TEXT_WORLD_HEADER = 90803010;
		public const int INGAME_LOADING_TEXT_MY_HEADER = 90903011;
		public const int INGAME_LODING_TEXT_REWARD_HEADER_1 = 91103013;
		/// <summary>
		/// From here on, many values have nine digits (this one is 100101001). They are still well
		/// inside the int range.
		/// </summary>
		public const int RESULT_NEW_RECORD_POP_ICON = 100101001;
		public const int RESULT_NEW_RECORD_POP_TITLE_WORLD = 100102001;
		public const int RESULT_NEW_RECORD_POP_TITLE_MY = 100102002;
		public const int RESULT_NEW_RECORD_POP_BTN1 = 100104001;
		public const int RESULT_RANKING_REVERSAL_POP_ICON = 100201001;
		public const int RESULT_RANKING_REVERSAL_POP_TITLE = 100202001;
		public const int RESULT_RANKING_REVERSAL_POP_BTN1 = 100204001;
		public const int RESULT_WEEKLY_REWARD_POP_ICON = 100301001;
		public const int RESULT_WEEKLY_REWARD_POP_TITLE = 100302001;
		public const int RESULT_WEEKLY_REWARD_POP_MSG = 100303001;
		public const int RESULT_WEEKLY_REWARD_POP_BTN1 = 100304001;
		public const int RESULT_RANKING_LEADER_CARD_POP_ICON = 100401001;
		public const int RESULT_RANKING_LEADER_CARD_POP_TITLE = 100402001;
		public const int RESULT_RANKING_LEADER_CARD_POP_BTN1 = 100404001;
		/// <summary>
		/// The game-rewards, inventory-full and level-up groups keep the 1000 step, with bases
		/// 100501001, 100601001 and 100801001.
		/// </summary>
		public const int RESULT_GAME_REWARDS_POP_ICON = 100501001;
		public const int RESULT_GAME_REWARDS_POP_TITLE = 100502001;
		public const int RESULT_GAME_REWARDS_POP_BTN1 = 100504001;
		public const int REWARD_INVEN_FULL_POP_ICON = 100601001;
		public const int REWARD_INVEN_FULL_POP_TITLE = 100602001;
		public const int REWARD_INVEN_FULL_POP_MSG = 100603001;
		public const int REWARD_INVEN_FULL_POP_BTN1 = 100604001;
		/// <summary>
		/// REWARD_POP is declared among the 100xxxxxx result entries but uses 30121001, 30122001
		/// and 30124001, next to the lobby values. It has no MSG entry.
		/// </summary>
		public const int REWARD_POP_ICON = 30121001;
		public const int REWARD_POP_TITLE = 30122001;
		public const int REWARD_POP_BTN1 = 30124001;
		public const int RESULT_BTN_NEXT = 100704001;
		public const int RESULT_BTN_RETRY = 100704002;
		/// <summary>
		/// RESULT_TEXT values share the 1007030xx run with REWARD_POP_TEXT_SUBSCRIBE (100703016),
		/// LEVEL (017) and BURNING_TIME (020), which are declared much further down.
		/// RESULT_TEXT_CLEARED (018) and FAILED (019) sit between them.
		/// </summary>
		public const int RESULT_TEXT_MISSION = 100703001;
		public const int RESULT_TEXT_TOTAL_SCORE = 100703002;
		public const int RESULT_TEXT_NO_THEME = 100703003;
		public const int RESULT_TEXT_NO_MISSION = 100703004;
		public const int RESULT_TEXT_MISSION_CLEAR = 100703005;
		public const int RESULT_TEXT_CHALLENGE = 100703006;
		public const int RESULT_TEXT_NOTE_TYPE_START = 100703011;
		public const int RESULT_TEXT_NOTE_TITLE = 100703015;
		public const int RESULT_TEXT_CLEARED = 100703018;
		public const int RESULT_TEXT_FAILED = 100703019;
		/// <summary>
		/// LOGIN_POP_BTN1 (110104001) is declared before the two text headers (110103001,
		/// 110103002). The succeed and failed login groups move up to the 1102 and 1103 blocks.
		/// </summary>
		public const int LOGIN_POP_ICON = 110101001;
		public const int LOGIN_POP_TITLE = 110102001;
		public const int LOGIN_POP_BTN1 = 110104001;
		public const int LOGIN_POP_TEXT_EMAIL_HEADER = 110103001;
		public const int LOGIN_POP_TEXT_PASSWORD_HEADER = 110103002;
		public const int SUCCEED_LOGIN_POP_MSG = 110203001;
		public const int SUCCEED_LOGIN_POP_BTN = 110204001;
		public const int FAILED_LOGIN_POP_ICON = 110301001;
		public const int FAILED_LOGIN_POP_MSG = 110303001;
		public const int FAILED_LOGIN_POP_BTN1 = 110304001;
		public const int SIGN_UP_POP_ICON = 110401001;
		public const int SIGN_UP_POP_TITLE = 110402001;
		public const int SIGN_UP_POP_TEXT_GIFT = 110403001;
		public const int SIGN_UP_POP_TEXT_SECURITY = 110403002;
		/// <summary>
		/// The sign-up flow uses a block for each step: 1104 for the first popup, 1105 for input,
		/// 1106 for confirm, 1107 for result, 1108 for failure and 1109 for the reward failure. The
		/// SIGN_UP_FAIL group has three buttons, 110804001 to 110804003.
		/// </summary>
		public const int SIGN_UP_NEW_POP_MSG = 110403004;
		public const int SIGN_UP_NEW_POP_BTN1 = 110404001;
		public const int SIGN_UP_NEW_POP_BTN2 = 110404002;
		public const int SIGN_UP_INPUT_POP_TEXT = 110503001;
		public const int SIGN_UP_INPUT_POP_BTN = 110504001;
		public const int SIGN_UP_INPUT_POP_EMAIL_HEADER = 110503002;
		public const int SIGN_UP_INPUT_POP_PASSWORD_HEADER = 110503003;
		public const int SIGN_UP_INPUT_POP_RETYPE_PASSWORD_HEADER = 110503004;
		public const int SIGN_UP_CONFIRM_POP_TEXT = 110603001;
		public const int SIGN_UP_CONFIRM_POP_MSG1 = 110603002;
		public const int SIGN_UP_CONFIRM_POP_MSG2 = 110603003;
		public const int SIGN_UP_CONFIRM_POP_BTN1 = 110604001;
		public const int SIGN_UP_CONFIRM_POP_BTN2 = 110604002;
		public const int SIGN_UP_RESULT_POP_MSG = 110703001;
		public const int SIGN_UP_RESULT_POP_BTN1 = 110704001;
		public const int SIGN_UP_FAIL_POP_ICON = 110801001;
		public const int SIGN_UP_FAIL_POP_TITLE = 110802001;
		public const int SIGN_UP_FAIL_POP_MSG1 = 110803001;
		public const int SIGN_UP_FAIL_POP_MSG2 = 110803002;
		public const int SIGN_UP_FAIL_POP_BTN1 = 110804001;
		public const int SIGN_UP_FAIL_POP_BTN2 = 110804002;
		public const int SIGN_UP_FAIL_POP_BTN3 = 110804003;
		public const int FAILED_SIGN_UP_REWARD_POP_MSG = 110903001;
		public const int FAILED_SIGN_UP_REWARD_POP_BTN1 = 110904001;
		public const int CHANGE_EMAIL_POP_ICON = 111001001;
		public const int CHANGE_EMAIL_POP_TITLE = 111002001;
		public const int CHANGE_EMAIL_POP_BTN1 = 111004001;
		/// <summary>
		/// CHANGE_EMAIL_POP_BTN1 (111004001) is declared before its text headers (111003001 to
		/// 111003003), and CHANGE_PASSWORD follows the same pattern in the 1113 block.
		/// </summary>
		public const int CHANGE_EMAIL_POP_TEXT_EMAIL_OLD_HEADER = 111003001;
		public const int CHANGE_EMAIL_POP_TEXT_EMAIL_HEADER = 111003002;
		public const int CHANGE_EMAIL_POP_TEXT_PASSWORD_HEADER = 111003003;
		public const int SUCCEED_EMAIL_POP_ICON = 111101001;
		public const int SUCCEED_EMAIL_POP_MSG = 111103001;
		public const int SUCCEED_EMAIL_POP_BTN1 = 111104001;
		public const int FAILED_EMAIL_POP_ICON = 111201001;
		/// <summary>
		/// The two FAILED_EMAIL messages are 111203001 (INCORRECT) and 111203002 (EXISTS). Both
		/// share one ICON and one BTN1.
		/// </summary>
		public const int FAILED_EMAIL_POP_MSG_INCORRECT = 111203001;
		public const int FAILED_EMAIL_POP_MSG_EXISTS = 111203002;
		public const int FAILED_EMAIL_POP_BTN1 = 111204001;
		public const int CHANGE_PASSWORD_POP_ICON = 111301001;
		public const int CHANGE_PASSWORD_POP_TITLE = 111302001;
		public const int CHANGE_PASSWORD_POP_BTN1 = 111304001;
		public const int CHANGE_PASSWORD_POP_TEXT_HEADER = 111303001;
		public const int CHANGE_PASSWORD_POP_TEXT_NEW_HEADER = 111303002;
		public const int CHANGE_PASSWORD_POP_TEXT_NEW_RE_HEADER = 111303003;
		public const int SUCCEED_PASSWORD_POP_ICON = 111401001;
		public const int SUCCEED_PASSWORD_POP_MSG = 111403001;
		public const int SUCCEED_PASSWORD_POP_BTN1 = 111404001;
		public const int FAILED_PASSWORD_POP_ICON = 111501001;
		public const int FAILED_PASSWORD_POP_MSG = 111503001;
		public const int FAILED_PASSWORD_POP_BTN1 = 111504001;
		public const int ANOTHER_LOGIN_POP_ICON = 111601001;
		public const int ANOTHER_LOGIN_POP_TITLE = 111602001;
		/// <summary>
		/// The VERIFY_TEXT entries run 111703001 to 111703009.
		/// VERIFY_TEXT_NICKNAME_LENGTH_NOT_VALID and VERIFY_TEXT_NICKNAME_NOT_VALID (113303001,
		/// 113303002) are different values from VERIFY_TEXT_NICKLENGTH_NOT_VALID and
		/// VERIFY_TEXT_NICKNOT_VALID here, so the similar names lead to different entries.
		/// </summary>
		public const int VERIFY_TEXT_NOT_VALID = 111703001;
		public const int VERIFY_TEXT_EMAIL_NOT_VALID = 111703002;
		public const int VERIFY_TEXT_PASSWORD_NOT_MATCH = 111703003;
		public const int VERIFY_TEXT_PASSWORD_LENGTH_NOT_VALID = 111703004;
		public const int VERIFY_TEXT_CURRENT_PASSWORD_LENGTH_NOT_VALID = 111703005;
		public const int VERIFY_TEXT_NEW_PASSWORD_NOT_MATCH = 111703006;
		public const int VERIFY_TEXT_NEW_PASSWORD_LENGTH_NOT_VALID = 111703007;
		public const int VERIFY_TEXT_NICKLENGTH_NOT_VALID = 111703008;
		public const int VERIFY_TEXT_NICKNOT_VALID = 111703009;
		public const int EXAMPLE_TEXT_EMAIL = 111803001;
		public const int EXAMPLE_TEXT_PASSWORD = 111803002;
		public const int EXAMPLE_TEXT_NICKNAME = 111803003;
		public const int DELETE_ACCOUNT_POP_ICON = 111901001;
		public const int DELETE_ACCOUNT_POP_TITLE = 111902001;
		public const int DELETE_ACCOUNT_POP_WARNING_FULL = 111903001;
		public const int DELETE_ACCOUNT_POP_WARNING_INPUT = 111903002;
		/// <summary>
		/// The two DELETE_ACCOUNT buttons (111904001, 111904002) are declared between the warnings
		/// (111903001, 111903002) and the headers (111903003 to 111903006), so the 1119030xx run
		/// continues after the buttons.
		/// </summary>
		public const int DELETE_ACCOUNT_POP_BTN1 = 111904001;
		public const int DELETE_ACCOUNT_POP_BTN2 = 111904002;
		public const int DELETE_ACCOUNT_POP_TEXT_EMAIL_HEADER = 111903003;
		public const int DELETE_ACCOUNT_POP_TEXT_PASSWORD_HEADER = 111903004;
		public const int DELETE_ACCOUNT_POP_TEXT_PASSWORD_RE_HEADER = 111903005;
		public const int DELETE_ACCOUNT_POP_TEXT_PASSWORD_EXAMPLE = 111903006;
		public const int DELETE_ACCOUNT_COMPLETE_POP_ICON = 112001001;
		public const int DELETE_ACCOUNT_COMPLETE_POP_TITLE = 112002001;
		public const int DELETE_ACCOUNT_COMPLETE_POP_MSG = 112003001;
		public const int DELETE_ACCOUNT_COMPLETE_POP_BTN1 = 112004001;
		public const int DELETE_ACCOUNT_FAILURE_POP_ICON = 112101001;
		public const int DELETE_ACCOUNT_FAILURE_POP_TITLE = 112102001;
		public const int DELETE_ACCOUNT_FAILURE_POP_MSG = 112103001;
		public const int DELETE_ACCOUNT_FAILURE_POP_BTN1 = 112104001;
		/// <summary>
		/// The nickname account-deletion groups use the 1122 and 1123 blocks. Their input warning
		/// and example text are 112203001 and 112203002.
		/// </summary>
		public const int DELETE_NICK_ACCOUNT_POP_ICON = 112201001;
		public const int DELETE_NICK_ACCOUNT_POP_TITLE = 112202001;
		public const int DELETE_NICK_ACCOUNT_POP_WARNING_INPUT = 112203001;
		public const int DELETE_NICK_ACCOUNT_POP_TEXT_NICKEXAMPLE = 112203002;
		public const int DELETE_NICK_ACCOUNT_POP_BTN1 = 112204001;
		public const int DELETE_NICK_ACCOUNT_POP_BTN2 = 112204002;
		public const int FAILED_DELETE_NICK_ACCOUNT_POP_ICON = 112301001;
		public const int FAILED_DELETE_NICK_ACCOUNT_POP_TITLE = 112302001;
		public const int FAILED_DELETE_NICK_ACCOUNT_POP_MSG = 112303001;
		public const int FAILED_DELETE_NICK_ACCOUNT_POP_BTN1 = 112304001;
		public const int SIGN_UP_POP_DUPLICATE_ICON = 112401001;
		public const int SIGN_UP_POP_DUPLICATE_TITLE = 112402001;
		public const int SIGN_UP_POP_DUPLICATE_MSG = 112403001;
		public const int SIGN_UP_POP_DUPLICATE_BTN1 = 112404001;
		/// <summary>
		/// OPEN_CARD_POP has three consecutive buttons, 120104001 to 120104003. Its TEXT_TOUCHPACK
		/// (120103001) takes the MSG position.
		/// </summary>
		public const int OPEN_CARD_POP_ICON = 120101001;
		public const int OPEN_CARD_POP_TITLE = 120102001;
		public const int OPEN_CARD_POP_BTN1 = 120104001;
		public const int OPEN_CARD_POP_BTN2 = 120104002;
		public const int OPEN_CARD_POP_BTN3 = 120104003;
		public const int OPEN_CARD_POP_TEXT_TOUCHPACK = 120103001;
		public const int CARD_INTENSIFY_POP_ICON = 120201001;
		/// <summary>
		/// The three CARD_INTENSIFY_POP titles are 120202001 (POWERUP), 120202002 (UPGRADE) and
		/// 120202003 (RATINGUP).
		/// </summary>
		public const int CARD_INTENSIFY_POP_TITLE_POWERUP = 120202001;
		public const int CARD_INTENSIFY_POP_TITLE_UPGRADE = 120202002;
		public const int CARD_INTENSIFY_POP_TITLE_RATINGUP = 120202003;
		public const int CARD_INTENSIFY_POP_BTN1 = 120204001;
		public const int CARD_INTENSIFY_POP_BTN2 = 120204002;
		public const int CARD_INTENSIFY_POP_BTN_NEXT = 120204003;
		public const int CARD_INTENSIFY_POP_BTN_POWERUP = 120204004;
		public const int CARD_INTENSIFY_POP_BTN_UPGRADE = 120204005;
		/// <summary>
		/// Despite its prefix, CARD_INTENSIFY_POP_TEXT_REWARD_HEADER (51013001) lies in the 510
		/// range. It sits between INVENTORY_SUMMARY_* (51003001 to 51003003) and
		/// CARD_INTENSIFY_POP_TEXT_* (51023001 to 51023003), not in the 1202 block used by the rest
		/// of its group.
		/// </summary>
		public const int CARD_INTENSIFY_POP_TEXT_REWARD_HEADER = 51013001;
		public const int EXIT_POP_ICON = 120301001;
		public const int EXIT_POP_TITLE = 120302001;
		public const int EXIT_POP_MSG = 120303001;
		public const int EXIT_POP_BTN1 = 120304001;
		public const int EXIT_POP_BTN2 = 120304002;
		public const int LEAGUE_GIFT_TICKET_POP_ICON = 120401001;
		public const int LEAGUE_GIFT_TICKET_POP_TITLE = 120402001;
		public const int LEAGUE_GIFT_TICKET_POP_MSG = 120403001;
		public const int LEAGUE_GIFT_TICKET_POP_BTN1 = 120404001;
		public const int MAX_TICKET_EXCEPTION_POP_ICON = 120501001;
		public const int MAX_TICKET_EXCEPTION_POP_TITLE = 120502001;
		public const int MAX_TICKET_EXCEPTION_POP_MSG = 120503001;
		public const int MAX_TICKET_EXCEPTION_POP_BTN1 = 120504001;
		public const int DUPLICATE_LOGIN_POP_ICON = 120601001;
		public const int DUPLICATE_LOGIN_POP_TITLE = 120602001;
		public const int DUPLICATE_LOGIN_POP_MSG = 120603001;
		public const int DUPLICATE_LOGIN_POP_BTN1 = 120604001;
		public const int INSTALL_MUSIC_POP_ICON = 120701001;
		public const int INSTALL_MUSIC_POP_TITLE = 120702001;
		public const int INSTALL_MUSIC_POP_BTN2 = 120704001;
		public const int SUCCEED_INSTALL_POP_ICON = 120801001;
		public const int SUCCEED_INSTALL_POP_TITLE = 120802001;
		public const int SUCCEED_INSTALL_POP_BTN1 = 120804001;
		public const int FAILED_INSTALL_POP_ICON = 120901001;
		public const int FAILED_INSTALL_POP_TITLE = 120902001;
		public const int FAILED_INSTALL_POP_MSG = 120903001;
		public const int FAILED_INSTALL_POP_BTN1 = 120904001;
		public const int FAILED_INSTALL_POP_BTN2 = 120904002;
		public const int LEAGUE_REWARD_POP_ICON = 121201001;
		public const int LEAGUE_REWARD_POP_TITLE = 121202001;
		public const int LEAGUE_REWARD_POP_BTN1 = 121204001;
		/// <summary>
		/// NET_FAILED_POP_MSG, MSG2 and BTN1 to BTN4 use the 1213 block, while NET_FAILED_POP_ICON
		/// and NET_FAILED_POP_TITLE further down use 121801001 and 121802001, so one prefix spans
		/// two blocks.
		/// </summary>
		public const int NET_FAILED_POP_MSG = 121303001;
		public const int NET_FAILED_POP_MSG2 = 121303002;
		public const int NET_FAILED_POP_BTN1 = 121304001;
		public const int NET_FAILED_POP_BTN2 = 121304002;
		public const int NET_FAILED_POP_BTN3 = 121304003;
		public const int NET_FAILED_POP_BTN4 = 121304004;
		/// <summary>
		/// The NET_ groups here are listed with BTN first and ICON, MSG and TITLE after, but their
		/// values keep the usual step: ICON 121501001, TITLE 121502001, MSG 121503001, BTN1
		/// 121504001.
		/// </summary>
		public const int NET_ASSET_UPDATE_POP_BTN1 = 121504001;
		public const int NET_ASSET_UPDATE_POP_ICON = 121501001;
		public const int NET_ASSET_UPDATE_POP_MSG = 121503001;
		public const int NET_ASSET_UPDATE_POP_TITLE = 121502001;
		public const int NET_DOWNLOAD_DATA_WARNING_POP_BTN1 = 121604001;
		public const int NET_DOWNLOAD_DATA_WARNING_POP_BTN2 = 121604002;
		public const int NET_DOWNLOAD_DATA_WARNING_POP_BTN3 = 121604003;
		public const int NET_DOWNLOAD_DATA_WARNING_POP_ICON = 121601001;
		public const int NET_DOWNLOAD_DATA_WARNING_POP_MSG = 121603001;
		public const int NET_DOWNLOAD_DATA_WARNING_POP_TITLE = 121602001;
		public const int NET_DOWNLOAD_FAILED_POP_BTN1 = 121704001;
		public const int NET_DOWNLOAD_FAILED_POP_BTN2 = 121704002;
		public const int NET_DOWNLOAD_FAILED_POP_ICON = 121701001;
		public const int NET_DOWNLOAD_FAILED_POP_MSG = 121703001;
		public const int NET_DOWNLOAD_FAILED_POP_TITLE = 121702001;
		public const int NET_FAILED_POP_ICON = 121801001;
		public const int NET_FAILED_POP_TITLE = 121802001;
		public const int NET_FAILED_STORAGE_POP_BTN1 = 121904001;
		public const int NET_FAILED_STORAGE_POP_ICON = 121901001;
		public const int NET_FAILED_STORAGE_POP_MSG = 121903001;
		public const int NET_FAILED_STORAGE_POP_TITLE = 121902001;
		public const int NET_NOT_CONNECT_POP_BTN1 = 122004001;
		public const int NET_NOT_CONNECT_POP_BTN2 = 122004002;
		public const int NET_NOT_CONNECT_POP_ICON = 122001001;
		public const int NET_NOT_CONNECT_POP_MSG = 122003001;
		public const int NET_NOT_CONNECT_POP_TITLE = 122002001;
		public const int NET_SERVER_MAINTENANCE_POP_BTN1 = 122104001;
		public const int NET_SERVER_MAINTENANCE_POP_ICON = 122101001;
		public const int NET_SERVER_MAINTENANCE_POP_MSG = 122103001;
		public const int NET_SERVER_MAINTENANCE_POP_TITLE = 122102001;
		/// <summary>
		/// NET_SERVER_UPDATE_POP_MSG2 is MSG plus 1 (123103002). NET_SERVER_UPDATE uses the 1231
		/// block, apart from the 1221 maintenance block.
		/// </summary>
		public const int NET_SERVER_UPDATE_POP_BTN1 = 123104001;
		public const int NET_SERVER_UPDATE_POP_ICON = 123101001;
		public const int NET_SERVER_UPDATE_POP_MSG = 123103001;
		public const int NET_SERVER_UPDATE_POP_MSG2 = 123103002;
		public const int NET_SERVER_UPDATE_POP_TITLE = 123102001;
		public const int NET_RESTART_POP_ICON = 124301001;
		public const int NET_RESTART_POP_TITLE = 124302001;
		public const int NET_RESTART_POP_MSG1 = 124303001;
		public const int NET_RESTART_POP_BTN1 = 124304001;
		/// <summary>
		/// NET_RESTART_POP_MSG2 and BTN2 move to the 1244 block (124403001, 124404001) instead of
		/// following MSG1 and BTN1 in the 1243 block.
		/// </summary>
		public const int NET_RESTART_POP_MSG2 = 124403001;
		public const int NET_RESTART_POP_BTN2 = 124404001;
		/// <summary>
		/// The nickname edit popup uses 412xxxxx and its confirm popup 413xxxxx. In each, a BUY
		/// button follows BTN1 and BTN2 as the third consecutive value, for example 41304003.
		/// </summary>
		public const int EDIT_NICKNAME_POP_ICON = 41201001;
		public const int EDIT_NICKNAME_POP_TITLE = 41202001;
		public const int EDIT_NICKNAME_POP_MSG = 41203001;
		public const int EDIT_NICKNAME_POP_BTN1 = 41204001;
		public const int EDIT_NICKNAME_POP_BTN2 = 41204002;
		public const int EDIT_NICKNAME_POP_BTN_BUY = 41204003;
		public const int EDIT_NICKNAME_POP_CONFIRM_ICON = 41301001;
		public const int EDIT_NICKNAME_POP_CONFIRM_TITLE = 41302001;
		public const int EDIT_NICKNAME_POP_CONFIRM_MSG1 = 41303001;
		public const int EDIT_NICKNAME_POP_CONFIRM_MSG2 = 41303002;
		public const int EDIT_NICKNAME_POP_CONFIRM_BTN1 = 41304001;
		public const int EDIT_NICKNAME_POP_CONFIRM_BTN2 = 41304002;
		public const int EDIT_NICKNAME_POP_CONFIRM_BTN_BUY = 41304003;
		/// <summary>
		/// NEW_GAME_NICKNAME_CONFIRM_POP uses 209xxxxx and NEW_GAME_NICKNAME_POP uses 210xxxxx.
		/// Both are listed alphabetically, so BTN values come first.
		/// </summary>
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_BTN1 = 20904001;
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_BTN2 = 20904002;
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_ICON = 20901001;
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_MSG1 = 20903001;
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_MSG2 = 20903002;
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_TITLE = 20902001;
		public const int NEW_GAME_NICKNAME_POP_BTN1 = 21004001;
		public const int NEW_GAME_NICKNAME_POP_ICON = 21001001;
		public const int NEW_GAME_NICKNAME_POP_MSG = 21003001;
		public const int NEW_GAME_NICKNAME_POP_TITLE = 21002001;
		public const int VERIFY_TEXT_NICKNAME_LENGTH_NOT_VALID = 113303001;
		public const int VERIFY_TEXT_NICKNAME_NOT_VALID = 113303002;
		/// <summary>
		/// TERMS_ entries fill 200103004 to 200103011 in declaration order. The URL entries, like
		/// the rest of the class, hold only an int; no text or address is stored here.
		/// </summary>
		public const int TERMS_TERMS_TEXT = 200103004;
		public const int TERMS_TERMS_URL = 200103005;
		public const int TERMS_TERMS_SPRITE_AGREE = 200103006;
		public const int TERMS_TERMS_SPRITE_DISAGREE = 200103007;
		public const int TERMS_POLICY_TEXT = 200103008;
		public const int TERMS_POLICY_URL = 200103009;
		public const int TERMS_POLICY_SPRITE_AGREE = 200103010;
		public const int TERMS_POLICY_SPRITE_DISAGREE = 200103011;
		public const int FAILED_NICKNAME_POP_BTN1 = 124204001;
		public const int FAILED_NICKNAME_POP_ICON = 124201001;
		public const int FAILED_NICKNAME_POP_MSG_BAD = 124203001;
		/// <summary>
		/// FAILED_NICKNAME_POP_MSG_FAILED is 110313001, near the login block, while the other
		/// FAILED_NICKNAME entries use 1242xxxxx.
		/// </summary>
		public const int FAILED_NICKNAME_POP_MSG_FAILED = 110313001;
		public const int FAILED_NICKNAME_POP_MSG_EXISTS = 124203002;
		public const int FAILED_NICKNAME_POP_TITLE = 124202001;
		public const int SELECT_MUSIC_CHAPTER_TEXT = 80703003;
		/// <summary>
		/// The loading and result mission types are parallel lists in the same order (CLEAR,
		/// ALL_COMBO, COMBO, SCORE, SPERFECT, PERFECT, GOOD, MISS). Each RESULT value is the
		/// matching INGAME_LOADING value plus 1000; for example, SCORE goes from 91203004 to
		/// 91204004. The two loading headers continue the first run at 009 and 010.
		/// </summary>
		public const int INGAME_LOADING_MISSION_TYPE_CLEAR = 91203001;
		public const int INGAME_LOADING_MISSION_TYPE_ALL_COMBO = 91203002;
		public const int INGAME_LOADING_MISSION_TYPE_COMBO = 91203003;
		public const int INGAME_LOADING_MISSION_TYPE_SCORE = 91203004;
		public const int INGAME_LOADING_MISSION_TYPE_SPERFECT = 91203005;
		public const int INGAME_LOADING_MISSION_TYPE_PERFECT = 91203006;
		public const int INGAME_LOADING_MISSION_TYPE_GOOD = 91203007;
		public const int INGAME_LOADING_MISSION_TYPE_MISS = 91203008;
		public const int INGAME_LOADING_TEXT_MISSION_HEADER = 91203009;
		public const int INGAME_LOADING_TEXT_ACHIEVE_HEADER = 91203010;
		public const int RESULT_MISSION_TYPE_CLEAR = 91204001;
		public const int RESULT_MISSION_TYPE_ALL_COMBO = 91204002;
		public const int RESULT_MISSION_TYPE_COMBO = 91204003;
		public const int RESULT_MISSION_TYPE_SCORE = 91204004;
		public const int RESULT_MISSION_TYPE_SPERFECT = 91204005;
		public const int RESULT_MISSION_TYPE_PERFECT = 91204006;
		public const int RESULT_MISSION_TYPE_GOOD = 91204007;
		public const int RESULT_MISSION_TYPE_MISS = 91204008;
		/// <summary>
		/// The menu entries share the 625030xx run with the SHOP_POP_TEXT entries above. MENU and
		/// DAY take 62503001 to 62503009 (RECOMMEND is 009 though listed first), and TEXT takes 010
		/// to 017, so every number from 62503001 to 62503017 is used.
		/// </summary>
		public const int SHOP_POP_MENU_RECOMMEND = 62503009;
		public const int SHOP_POP_MENU_CASH = 62503001;
		public const int SHOP_POP_MENU_GOLD = 62503002;
		public const int SHOP_POP_MENU_TICKET = 62503003;
		public const int SHOP_POP_MENU_CARDPACK = 62503004;
		public const int SHOP_POP_MENU_INVEN_EXPAND = 62503005;
		public const int SHOP_POP_MENU_MONTHLY_FREE = 62503006;
		public const int SHOP_POP_MENU_PACKAGE = 62503007;
		public const int SHOP_POP_TEXT_DAY = 62503008;
		public const int INGAME_BTN_LOBBY = 124503001;
		public const int INGAME_BTN_SELECT_MUSIC = 124503002;
		public const int INGAME_BTN_FORCE_CLEAR = 124503003;
		public const int REWARD_POP_TEXT_SUBSCRIBE = 100703016;
		public const int REWARD_POP_TEXT_LEVEL = 100703017;
		public const int REWARD_POP_TEXT_BURNING_TIME = 100703020;
		/// <summary>
		/// COUPON_POP_ICON and TITLE are in the 1250 block, while its messages and button are in
		/// the 1251 block. COUPON_INPUT_POP also uses 1250 (125003001 to 125004002), so the two
		/// coupon groups are interleaved.
		/// </summary>
		public const int COUPON_POP_ICON = 125001001;
		public const int COUPON_POP_TITLE = 125002001;
		public const int COUPON_POP_MSG_COMFIRM = 125103001;
		public const int COUPON_POP_MSG_EXCEPTION1 = 125103002;
		public const int COUPON_POP_MSG_EXCEPTION2 = 125103003;
		public const int COUPON_POP_MSG_EXCEPTION3 = 125103004;
		public const int COUPON_POP_MSG_EXCEPTION4 = 125103005;
		public const int COUPON_POP_BTN1 = 125104001;
		public const int COUPON_INPUT_POP_MSG1 = 125003001;
		public const int COUPON_INPUT_POP_MSG2 = 125003002;
		public const int COUPON_INPUT_POP_MSG3 = 125003003;
		public const int COUPON_INPUT_POP_MSG_DUMMY = 125003004;
		public const int COUPON_INPUT_POP_BTN1 = 125004001;
		public const int COUPON_INPUT_POP_BTN2 = 125004002;
		/// <summary>
		/// EVENT_ entries use four blocks: 14001 for the time text, 14003 for the reward popup, and
		/// 14004 for the main icon, title, texts and tab button.
		/// </summary>
		public const int EVENT_ICON = 140041001;
		public const int EVENT_TITLE = 140042001;
		public const int EVENT_REWARD_RECEIPT_TEXT = 140043001;
		public const int EVENT_REWARD_COMPLETE_TEXT = 140043002;
		public const int EVENT_TAB_BTN = 140044001;
		public const int EVENT_TIME_TEXT = 140013001;
		public const int EVENT_REWARD_POP_ICON = 140031001;
		public const int EVENT_REWARD_POP_TITLE = 140032001;
		public const int EVENT_REWARD_POP_MSG = 140033001;
		public const int EVENT_REWARD_POP_BTN1 = 140034001;
		public const int INVENTORY_SUMMARY_VOCAL = 51003001;
		public const int INVENTORY_SUMMARY_DANCE = 51003002;
		public const int INVENTORY_SUMMARY_RHYTHM = 51003003;
		public const int USER_GRADE_MEMBER = 41403001;
		public const int USER_GRADE_SPECIAL_MEMBER = 41403002;
		public const int USER_GRADE_SUPER_MEMBER = 41403003;
		/// <summary>
		/// Each TEMP_ name ends with its own value. If a value changes, the name still shows the
		/// old number, so both have to be edited together.
		/// </summary>
		public const int TEMP_BTN_OK_21104001 = 21104001;
		public const int TEMP_BTN_OK_21104002 = 21104002;
		public const int TEMP_HEADER_21102001 = 21102001;
		public const int TEMP_CONTENT1_21103001 = 21103001;
		public const int TEMP_CONTENT2_21103002 = 21103002;
		public const int TEMP_CONTENT1_21103003 = 21103003;
		public const int TEMP_CONTENT2_21103004 = 21103004;
		public const int TEMP_CONTENT1_21103005 = 21103005;
		public const int TEMP_CONTENT2_21103006 = 21103006;
		public const int TEMP_CONTENT1_21203001 = 21203001;
		public const int TEMP_CONTENT2_21203002 = 21203002;
		public const int TEMP_CONTENT1_21203003 = 21203003;
		public const int TEMP_CONTENT2_21203004 = 21203004;
		public const int TEMP_CONTENT1_21203005 = 21203005;
		public const int TEMP_CONTENT2_21203006 = 21203006;
		public const int TEMP_CONTENT1_21203007 = 21203007;
		public const int TEMP_CONTENT2_21203008 = 21203008;
		public const int TEMP_CONTENT1_21303003 = 21303003;
		public const int TEMP_CONTENT2_21303004 = 21303004;
		public const int TEMP_CONTENT1_21303007 = 21303007;
		public const int TEMP_CONTENT2_21303008 = 21303008;
		public const int TEMP_CONTENT1_21303009 = 21303009;
		public const int TEMP_CONTENT2_21303010 = 21303010;
		public const int TEMP_CONTENT1_21403001 = 21403001;
		public const int TEMP_CONTENT2_21403002 = 21403002;
		public const int TEMP_CONTENT1_21103007 = 21103007;
		public const int TEMP_CONTENT2_21103008 = 21103008;
		public const int TEMP_CONTENT1_21103010 = 21103010;
		public const int TEMP_CONTENT2_21103011 = 21103011;
		public const int TEMP_CONTENT1_21303005 = 21303005;
		public const int TEMP_CONTENT2_21303006 = 21303006;
		public const int TEMP_CONTENT2_21503001 = 21503001;
		public const int TEMP_CONTENT2_21503002 = 21503002;
		public const int TEMP_TITLE_21102002 = 21102002;
		/// <summary>
		/// This value equals TEMP_HEADER_21102001. Both names resolve to the same entry; used
		/// together as case labels in one switch they fail to compile, and adding both with
		/// Dictionary.Add throws ArgumentException on the second.
		/// </summary>
		public const int TEMP_TITLE_21102001 = 21102001;
		public const int TEMP_MESSAGE_21103009 = 21103009;
		/// <summary>
		/// These two TEMP_ titles lie in the 301120xx range, next to the lobby and reward values
		/// rather than the 21xxxxxx TEMP_ runs.
		/// </summary>
		public const int TEMP_TITLE_30112001 = 30112001;
		public const int TEMP_TITLE_30112002 = 30112002;
		/// <summary>
		/// The 1252 TEMP_ entries follow the coupon blocks and use their 1000 step for TITLE,
		/// MESSAGE and BTN_OK. INPUT_BACKGROUND and the two TEXT entries fill 125213002 to
		/// 125213004, between MESSAGE values 001 and 005.
		/// </summary>
		public const int TEMP_TITLE_125212001 = 125212001;
		public const int TEMP_MESSAGE_125213001 = 125213001;
		public const int TEMP_BTN_OK_125214001 = 125214001;
		public const int TEMP_INPUT_BACKGROUND_125213002 = 125213002;
		public const int TEMP_TEXT_125213003 = 125213003;
		public const int TEMP_TEXT_125213004 = 125213004;
		public const int TEMP_TITLE_125212002 = 125212002;
		public const int TEMP_BTN_OK_125214002 = 125214002;
		public const int TEMP_MESSAGE_125213005 = 125213005;
		/// <summary>
		/// Here FAILED takes 51023001 and the two SUCCEED texts take 002 and 003, though FAILED is
		/// declared last.
		/// </summary>
		public const int CARD_INTENSIFY_POP_TEXT_SUCCEED = 51023002;
		public const int CARD_INTENSIFY_POP_TEXT_SUCCEED_R = 51023003;
		public const int CARD_INTENSIFY_POP_TEXT_FAILED = 51023001;
		/// <summary>
		/// These follow SELECT_MUSIC_CHAPTER_TEXT (80703003) as 80703004 to 80703006.
		/// </summary>
		public const int SELECT_MUSIC_TEXT_HEADER1 = 80703004;
		public const int SELECT_MUSIC_TEXT_HEADER2 = 80703005;
		public const int SELECT_MUSIC_TEXT_REWARD = 80703006;
		/// <summary>
		/// The two LEAGUE_EXCEPT groups use a sub-step of 20 inside the 1212 block: base 121211001
		/// and base 121231001, each with the usual 1000 step for TITLE, MSG and BTN1.
		/// </summary>
		public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_ICON = 121211001;
		public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_TITLE = 121212001;
		public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_MSG = 121213001;
		public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_BTN1 = 121214001;
		public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_ICON = 121231001;
		public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_TITLE = 121232001;
		public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_MSG = 121233001;
		public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_BTN1 = 121234001;
		/// <summary>
		/// The FANDOM group has only a MSG (141143001) and BTN1 (141144001).
		/// </summary>
		public const int FANDOM_EXCEPT_ALREADY_OTHER_FANDOM_POP_MSG = 141143001;
		public const int FANDOM_EXCEPT_ALREADY_OTHER_FANDOM_POP_BTN1 = 141144001;
		/// <summary>
		/// The daily and weekly league titles are 30203001 and 30203002, next to the 302040xx lobby
		/// buttons.
		/// </summary>
		public const int LOBBY_LEAGUE_DAILY_TITLE_TEXT = 30203001;
		public const int LOBBY_LEAGUE_WEEKLY_TITLE_TEXT = 30203002;
		public const int STORE_TO_BE_CONTINUE_POP_ICON = 150001001;
		public const int STORE_TO_BE_CONTINUE_POP_TITLE = 150002001;
		public const int STORE_TO_BE_CONTINUE_POP_MSG = 150003001;
		public const int STORE_TO_BE_CONTINUE_POP_BTN1 = 150004001;
		public const int LOGOUT_POP_ICON = 114001001;
		public const int LOGOUT_POP_TITLE = 114002001;
		public const int LOGOUT_POP_MSG = 114003001;
		public const int LOGOUT_POP_BTN1 = 114004001;
		public const int LOGOUT_POP_BTN2 = 114004002;
		/// <summary>
		/// FAILED_GETDATA uses base 126101001, SDK_TYPE1_ERROR 126111001 and LOGIN_SESSION_EXPIRED
		/// 126121001, so these three groups are spaced 10000 apart within the 1261 and 1262 blocks.
		/// </summary>
		public const int FAILED_GETDATA_POP_ICON = 126101001;
		public const int FAILED_GETDATA_POP_TITLE = 126102001;
		public const int FAILED_GETDATA_POP_MSG = 126103001;
		public const int FAILED_GETDATA_POP_BTN1 = 126104001;
		public const int FAILED_IAP_CHANNEL_ICON = 62601001;
		public const int FAILED_IAP_CHANNEL_TITLE = 62602001;
		public const int FAILED_IAP_CHANNEL_MSG1 = 62603001;
		public const int FAILED_IAP_CHANNEL_BTN1 = 62604001;
		public const int LOADING_TIP_TEXT1 = 170103001;
		/// <summary>
		/// DAILY_MISSION_POP spreads over several blocks: 3201 for icon, title and button, 3202 for
		/// refresh and timeout, 3203 for the nonexistent and subscription messages plus the restart
		/// button, and 3204 for LEAGUE_RANK. SUBSCRIBE_REWARD continues in 3201.
		/// </summary>
		public const int DAILY_MISSION_POP_ICON = 32011001;
		public const int DAILY_MISSION_POP_TITLE = 32012001;
		public const int DAILY_MISSION_POP_BTN1 = 32014001;
		public const int DAILY_MISSION_POP_MSG_REFRESH = 32023001;
		public const int DAILY_MISSION_POP_MSG_TIMEOUT = 32023002;
		public const int DAILY_MISSION_POP_MSG_NONEXISTENT = 32033001;
		public const int DAILY_MISSION_POP_MSG_SUBSCRIBE_INVALID = 32033002;
		public const int DAILY_MISSION_POP_MSG_SUBSCRIBE_EXPIRE = 32033003;
		public const int DAILY_MISSION_POP_BTN_RESTART = 32034001;
		public const int DAILY_MISSION_POP_LEAGUE_RANK = 32043001;
		public const int SUBSCRIBE_REWARD_TITLE1 = 32013001;
		public const int SUBSCRIBE_REWARD_TITLE2 = 32013002;
		public const int SUBSCRIBE_REWARD_LOCK_TEXT1 = 32015001;
		public const int SUBSCRIBE_REWARD_LOCK_TEXT2 = 32015002;
		public const int ATTENDANCE_POP_ICON = 31011001;
		public const int ATTENDANCE_POP_TITLE = 31012001;
		public const int ATTENDANCE_POP_BTN_OK = 31014001;
		public const int ATTENDANCE_POP_CONS_TITLE = 31012002;
		public const int ATTENDANCE_POP_DAILY_TITLE = 31012003;
		public const int ATTENDANCE_POP_DAILY_TODAY = 31013001;
		public const int ATTENDANCE_POP_RECEIPT_MSG = 31013002;
		/// <summary>
		/// Names do not follow runs here: ATTENDANCE_ADDON_POP_BTN_REPLE_FREE and BTN_REPLE_COST
		/// are 31023004 and 31023005, in the addon message run, while BTN_REPLE_TEXT and
		/// BTN_CANCEL_TEXT are 31024001 and 31024002.
		/// </summary>
		public const int ATTENDANCE_ADDON_POP_COMPLETE = 31023001;
		public const int ATTENDANCE_ADDON_POP_REPLENISH_ONITEM = 31023002;
		public const int ATTENDANCE_ADDON_POP_REPLENISH_NOITEM = 31023003;
		public const int ATTENDANCE_ADDON_POP_BTN_REPLE_TEXT = 31024001;
		public const int ATTENDANCE_ADDON_POP_BTN_CANCEL_TEXT = 31024002;
		public const int ATTENDANCE_ADDON_POP_BTN_REPLE_FREE = 31023004;
		public const int ATTENDANCE_ADDON_POP_BTN_REPLE_COST = 31023005;
		public const int ATTENDANCE_POP_MSG_BTN_OK = 31034001;
		public const int ATTENDANCE_POP_MSG_BTN_CLOSE = 31034002;
		public const int ATTENDANCE_POP_MSG_END_EVENT = 31033001;
		public const int ATTENDANCE_POP_MSG_END_TODAY = 31033002;
		public const int ATTENDANCE_POP_MSG_MUST_CHECK = 31033003;
		/// <summary>
		/// NO_DIAMOND and ALREADY_TAKEN jump to 31033011 and 31033012, after END_EVENT, END_TODAY
		/// and MUST_CHECK at 31033001 to 31033003.
		/// </summary>
		public const int ATTENDANCE_POP_MSG_NO_DIAMOND = 31033011;
		public const int ATTENDANCE_POP_MSG_ALREADY_TAKEN = 31033012;
		public const int ATTENDANCE_POP_TXT_EVENT_DOUBLE = 31013003;
		public const int ATTENDANCE_POP_TXT_EVENT_PREMIUM = 31013004;
		public const int ATTENDANCE_POP_TXT_EVENT_SURPRISE = 31013005;
		public const int ATTENDANCE_POP_REWARD_TITLE = 31042001;
		public const int ATTENDANCE_NOTICE_ERROR_ICON = 31051001;
		public const int ATTENDANCE_NOTICE_ERROR_TITLE = 31052001;
		public const int ATTENDANCE_NOTICE_ERROR_MSG = 31053001;
		public const int ATTENDANCE_NOTICE_ERROR_BTN_RESTART = 31054001;
		/// <summary>
		/// These four values and the two MARKET_URL values at the end are three-digit numbers. They
		/// cannot collide with the eight- and nine-digit entries, and they sort before all of them.
		/// </summary>
		public const int FIRST_DOWNLOAD_PLEASE_WAIT = 101;
		public const int FIRST_DOWNLOAD_MSG = 102;
		public const int LOADING_MSG = 103;
		public const int UPDATING_MSG = 104;
		/// <summary>
		/// The two purchase-induction buttons differ in more than the last digit: BTN_SHOP is
		/// 63004001 and BTN_PURCHASE is 63104002.
		/// </summary>
		public const int PURCHASE_INDUCTION_BTN_SHOP = 63004001;
		public const int PURCHASE_INDUCTION_BTN_PURCHASE = 63104002;
		public const int NEWS_LOADING = 30103004;
		public const int ITEM_BUY_CONFIRM_POP_ICON = 62701001;
		public const int ITEM_BUY_CONFIRM_POP_TITLE = 62702001;
		public const int ITEM_BUY_CONFIRM_POP_MSG = 62703001;
		public const int ITEM_BUY_CONFIRM_POP_BTN1 = 62704001;
		public const int ITEM_BUY_CONFIRM_POP_BTN2 = 62704002;
		/// <summary>
		/// The LEVEL_TEXT entries run 42013001 to 42013004 in declaration order. LEVELUP_POP uses a
		/// separate block starting at 100801001.
		/// </summary>
		public const int LEVEL_TEXT_SCORE_BONUS = 42013001;
		public const int LEVEL_TEXT_GOLD_BONUS = 42013002;
		public const int LEVEL_TEXT_EXP = 42013003;
		public const int LEVEL_TEXT_MAX = 42013004;
		public const int LEVELUP_POP_ICON = 100801001;
		public const int LEVELUP_POP_TITLE = 100802001;
		public const int LEVELUP_POP_BTN1 = 100804001;
		public const int SDK_TYPE1_ERROR_POP_ICON = 126111001;
		public const int SDK_TYPE1_ERROR_POP_TITLE = 126112001;
		public const int SDK_TYPE1_ERROR_POP_MSG1 = 126113001;
		public const int SDK_TYPE1_ERROR_POP_BTN1 = 126114001;
		public const int LOGIN_SESSION_EXPIRED_POP_ICON = 126121001;
		public const int LOGIN_SESSION_EXPIRED_POP_TITLE = 126122001;
		public const int LOGIN_SESSION_EXPIRED_POP_MSG1 = 126123001;
		public const int LOGIN_SESSION_EXPIRED_POP_BTN1 = 126124001;
		public const int REWARD_NOTICE_POP_ICON = 80801001;
		public const int REWARD_NOTICE_POP_TITLE = 80802001;
		public const int REWARD_NOTICE_POP_MSG = 80803001;
		public const int REWARD_NOTICE_POP_BTN1 = 80804001;
		/// <summary>
		/// PAYMENT_METHODn equals 127103000 + n, so PAYMENT_METHOD3 is 127103003.
		/// </summary>
		public const int PAYMENT_METHOD1 = 127103001;
		public const int PAYMENT_METHOD2 = 127103002;
		public const int PAYMENT_METHOD3 = 127103003;
		/// <summary>
		/// Declaration order differs from value order: INTENSIFY_GROUP is 001, UPGRADE_GROUP 002,
		/// INTENSIFY_SOLO 003 and UPGRADE_SOLO 004, with ACQUIRE_GROUP and ACQUIRE_SOLO at 005 and
		/// 006.
		/// </summary>
		public const int NOTIFICATION_SUCCESS_CARD_INTENSIFY_GROUP = 33013001;
		public const int NOTIFICATION_SUCCESS_CARD_INTENSIFY_SOLO = 33013003;
		public const int NOTIFICATION_SUCCESS_CARD_UPGRADE_GROUP = 33013002;
		public const int NOTIFICATION_SUCCESS_CARD_UPGRADE_SOLO = 33013004;
		public const int NOTIFICATION_SUCCESS_CARD_ACQUIRE_GROUP = 33013005;
		public const int NOTIFICATION_SUCCESS_CARD_ACQUIRE_SOLO = 33013006;
		/// <summary>
		/// NAME_EVENT_RESTART uses base 142101001 and NAME_EVENT_RETRY 142111001. RETRY has two
		/// buttons, 142114001 and 142114002.
		/// </summary>
		public const int NAME_EVENT_RESTART_POP_ICON = 142101001;
		public const int NAME_EVENT_RESTART_POP_TITLE = 142102001;
		public const int NAME_EVENT_RESTART_POP_MSG = 142103001;
		public const int NAME_EVENT_RESTART_POP_BTN1 = 142104001;
		public const int NAME_EVENT_RETRY_POP_ICON = 142111001;
		public const int NAME_EVENT_RETRY_POP_TITLE = 142112001;
		public const int NAME_EVENT_RETRY_POP_MSG = 142113001;
		public const int NAME_EVENT_RETRY_POP_BTN1 = 142114001;
		public const int NAME_EVENT_RETRY_POP_BTN2 = 142114002;
		public const int RECOMMEND_DESCRIPTION_POP_ICON = 63201001;
		public const int RECOMMEND_DESCRIPTION_POP_TITLE = 63202001;
		public const int RECOMMEND_DESCRIPTION_POP_BTN1 = 63204001;
		/// <summary>
		/// LOBBY_BTN_SINGLE (34000302) matches none of the other LOBBY_BTN runs.
		/// </summary>
		public const int LOBBY_BTN_SINGLE = 34000302;
		public const int EQUIP_SLOT_EXCESS_POP_ICON = 50404007;
		public const int EQUIP_SLOT_EXCESS_POP_TITLE = 50404008;
		public const int EQUIP_SLOT_EXCESS_POP_MSG = 50404009;
		public const int EQUIP_SLOT_EXCESS_POP_BTN1 = 50404010;
		/// <summary>
		/// These continue the FAILED_IAP_POP_MSG run above: BAD_DATA 60603004, INVALID_RECEIPT 005,
		/// INVALID_SHARED_SECRET_KEY 006, INVALID_RECEIPT_SERVER 007, SUBSCRIPTION 008, BAD_JSON
		/// 009, UNAVAILABLE 010, GOOGLEPLAY_ALREADY_OWN 011. They are not listed in that order.
		/// </summary>
		public const int FAILED_IAP_UNAVAILABLE = 60603010;
		public const int FAILED_IAP_APPSTORE_BAD_JSON = 60603009;
		public const int FAILED_IAP_APPSTORE_BAD_DATA = 60603004;
		public const int FAILED_IAP_APPSTORE_INVALID_RECEIPT = 60603005;
		public const int FAILED_IAP_APPSTORE_INVALID_SHARED_SECRET_KEY = 60603006;
		public const int FAILED_IAP_APPSTORE_INVALID_RECEIPT_SERVER = 60603007;
		public const int FAILED_IAP_APPSTORE_SUBSCRIPTION = 60603008;
		public const int FAILED_IAP_GOOGLEPLAY_ALREADY_OWN = 60603011;
		/// <summary>
		/// The three IAP error groups below use consecutive blocks, 1233, 1234 and 1235, each with
		/// the usual 1000 step. The RECOVERY group has two buttons, 123504001 and 123504002.
		/// </summary>
		public const int FAILED_IAP_NOTIMPL_ICON = 123301001;
		public const int FAILED_IAP_NOTIMPL_TITLE = 123302001;
		public const int FAILED_IAP_NOTIMPL_MSG = 123303001;
		public const int FAILED_IAP_NOTIMPL_BTN1 = 123304001;
		public const int FAILED_IAP_APINOTIMPL_ICON = 123401001;
		public const int FAILED_IAP_APINOTIMPL_TITLE = 123402001;
		public const int FAILED_IAP_APINOTIMPL_MSG = 123403001;
		public const int FAILED_IAP_APINOTIMPL_BTN1 = 123404001;
		public const int FAILED_IAP_RECOVERY_INCOMPLETE_PURCHASE_EXCEPT_ICON = 123501001;
		public const int FAILED_IAP_RECOVERY_INCOMPLETE_PURCHASE_EXCEPT_TITLE = 123502001;
		public const int FAILED_IAP_RECOVERY_INCOMPLETE_PURCHASE_EXCEPT_MSG = 123503001;
		public const int FAILED_IAP_RECOVERY_INCOMPLETE_PURCHASE_EXCEPT_BTN1 = 123504001;
		public const int FAILED_IAP_RECOVERY_INCOMPLETE_PURCHASE_EXCEPT_BTN2 = 123504002;
		/// <summary>
		/// INTENSIFY_MISS_MATCH_PRICE_POP uses the 520 range with the usual ICON, TITLE, MSG and
		/// BTN1 step.
		/// </summary>
		public const int INTENSIFY_MISS_MATCH_PRICE_POP_ICON = 52011001;
		public const int INTENSIFY_MISS_MATCH_PRICE_POP_TITLE = 52012001;
		public const int INTENSIFY_MISS_MATCH_PRICE_POP_MSG = 52013001;
		public const int INTENSIFY_MISS_MATCH_PRICE_POP_BTN1 = 52014001;
		/// <summary>
		/// Like TERMS_TERMS_URL, these hold plain ints, 201 and 202, and no address.
		/// </summary>
		public const int MARKET_URL_APPSTORE = 201;
		public const int MARKET_URL_GOOGLEPLAY = 202;
	}
}
