using VIEW_EVENT = com.quaretra.superstar.app.Define.VIEW_EVENT;

namespace App
{
	/// <summary>
	/// Observer ids UserControl notifies (it imports this namespace and passes them as int), equal
	/// to the Define.VIEW_EVENT ids the views register.
	/// </summary>
	public static class EID
	{
		/// <summary>
		/// Each value must stay the cast of its VIEW_EVENT member. A literal here could drift from
		/// the id the views register, and UserControl's notifications would stop matching them.
		/// </summary>
		public const int USER_OPENED = (int)VIEW_EVENT.User;
		public const int USER_DIAMOND_CHANGED = (int)VIEW_EVENT.Diamond;
		public const int USER_RHYTHM_POINT_CHANGED = (int)VIEW_EVENT.RhythmPoint;
		public const int USER_HEADPHONE_CHANGED = (int)VIEW_EVENT.Headphone;
		public const int USER_HEADPHONE_REMAINING_TIME_CHANGED = (int)VIEW_EVENT.HeadphoneTime;
		public const int CARD_INVEN_EXPAND_COUNT_CHANGED = (int)VIEW_EVENT.CardInvenExpand;
		public const int CARD_INVEN_MAX_COUNT_CHANGED = (int)VIEW_EVENT.CardMaxCount;
		public const int USER_LEVEL_CHANGED = (int)VIEW_EVENT.Level;
		public const int USER_STARS_CHANGED = (int)VIEW_EVENT.CollectStars;
		public const int USER_NICKNAME_CHANGER_CHANGED = (int)VIEW_EVENT.NicknameChanger;
		public const int USER_NICKNAME_CHANGED = (int)VIEW_EVENT.Nickname;
		public const int USER_PROFILE_ARTIST_CHANGED = (int)VIEW_EVENT.ProfileImage;
		public const int USER_LANGUAGE_CHANGED = (int)VIEW_EVENT.Language;
		public const int USER_TUTORIAL_STEP_CHANGED = (int)VIEW_EVENT.TutorialStep;
	}
}
