using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app
{
	/// <summary>
	/// Attendance text ids. ATP_ggg_KIND_0nnn encodes the key 31gggnnn (e.g. ATP_033_INFO_0011 is
	/// 31033011); the warning icon and title carry no number and are the attendance notice keys.
	/// </summary>
	public enum ALC
	{
		ATP_023_INFO_0001 = LocaleCodes.ATTENDANCE_ADDON_POP_COMPLETE,
		ATP_023_INFO_0002 = LocaleCodes.ATTENDANCE_ADDON_POP_REPLENISH_ONITEM,
		ATP_023_INFO_0003 = LocaleCodes.ATTENDANCE_ADDON_POP_REPLENISH_NOITEM,
		ATP_033_INFO_0011 = LocaleCodes.ATTENDANCE_POP_MSG_NO_DIAMOND,
		ATP_033_INFO_0012 = LocaleCodes.ATTENDANCE_POP_MSG_ALREADY_TAKEN,
		ATP_034_BTN_0002 = LocaleCodes.ATTENDANCE_POP_MSG_BTN_CLOSE,
		ICO_WARNING = LocaleCodes.ATTENDANCE_NOTICE_ERROR_ICON,
		TIT_WARNING = LocaleCodes.ATTENDANCE_NOTICE_ERROR_TITLE,
	}
}
