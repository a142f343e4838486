namespace com.quaretra.superstar.app
{
	/// <summary>
	/// Observer ids GameControl notifies when a stage completes, in the Define.VIEW_EVENT number
	/// space (a completed stage counts as one play for PromotionControl, which listens on 505).
	/// </summary>
	public enum ObserverCode
	{
		APP_UPDATE_CONTENTS___STAGE_COMPLETE = (int)Define.VIEW_EVENT.EventPlayCount,
		REPORT_UPDATE_CONTENTS___COMPLETE_STAGE = (int)Define.VIEW_EVENT.MusicClear,
		REPORT_UPDATE_CONTENTS___COMPLETE_EASY_STAGE = (int)Define.VIEW_EVENT.MusicEasyClear,
		REPORT_UPDATE_CONTENTS___COMPLETE_NORMAL_STAGE = (int)Define.VIEW_EVENT.MusicNormalClear,
		REPORT_UPDATE_CONTENTS___COMPLETE_HARD_STAGE = (int)Define.VIEW_EVENT.MusicHardClear,
		REPORT_UPDATE_CONTENTS___COMPLETE_STAGE_SCORE = (int)Define.VIEW_EVENT.TakeScore,
		REPORT_UPDATE_CONTENTS___SPECIAL_GEM_STAT_COUNT = (int)Define.VIEW_EVENT.SpecialGem,
	}
}
