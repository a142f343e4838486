/*
 * Holds short constants for extra resource codes: video variants, an emblem icon, ICON_START and
 * ICON_END, store unlock, versus ticket and auto sync, with gaps between groups.
 */
namespace com.quaretra.superstar.client.model.type
{
	public static class ExtraResourceCodes
	{
		public const short VIDEO_MAIN = 1;

		public const short VIDEO_EASY = 2;

		public const short VIDEO_NORMAL = 3;

		public const short VIDEO_HARD = 4;

		public const short EMBLEM_ICON = 101;

		public const short ICON_START = 201;

		public const short ICON_END = 1000;

		public const short STORE_UNLOCK = 1002;

		public const short VERSUS_TICKET = 1003;

		public const short AUTO_SYNC = 1004;
	}
}
