using com.quaretra.superstar.app.popup;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// Ids ViewControl listens on: observer ids are the Define.VIEW_EVENT values, the popup lock and
	/// scene hide/show ids are Popup's. Fade, LoadingIndicator, Wait and SceneControl's lock ids
	/// have no number in the code; 7772-7775 (next to Popup.SCREEN_LOCK) are free.
	/// </summary>
	public enum EVENT_TYPE
	{
		USER_INFO = (int)Define.VIEW_EVENT.User,
		DIAMOND = (int)Define.VIEW_EVENT.Diamond,
		RHYTHM_POINT = (int)Define.VIEW_EVENT.RhythmPoint,
		HEADPHONE = (int)Define.VIEW_EVENT.Headphone,
		HEADPHONE_TIME = (int)Define.VIEW_EVENT.HeadphoneTime,
		NICKNAME = (int)Define.VIEW_EVENT.Nickname,
		PROFILE_IMAGE = (int)Define.VIEW_EVENT.ProfileImage,
		EMBLEM = (int)Define.VIEW_EVENT.Emblem,
		LEAGUE_TYPE = (int)Define.VIEW_EVENT.League,

		SCREEN_LOCK_POPUPSYSTEM = Popup.SCREEN_LOCK,
		SCREEN_LOCK_FADE = 7772,
		SCREEN_LOCK_LOADING_INDICATOR = 7773,
		SCREEN_LOCK_WAIT = 7774,
		SCREEN_LOCK_SCENE_CONTROL = 7775,
		SCENE_HIDE = Popup.SCENE_HIDE,
		SCENE_SHOW = Popup.SCENE_SHOW,
	}
}
