/*
 * Holds popup codes as plain int constants, so callers pass and compare ints rather than an enum
 * type.
 */
namespace com.quaretra.project.client.model.type
{
    public static class PopupCodes
    {
        /// <summary>
        /// Each constant name must be referenced with its exact spelling as declared here.
        /// </summary>
        public const int THEME_EXHCANGE_QUESTION = 0;
        public const int THEME_EXCHANGE_NO_MORE_THEME = 1;
        public const int THEME_EXCHANGE_NOT_ENOUGH = 2;
        public const int THEME_EXCHANGE_NO_GROUP = 3;
        public const int THEME_EXHCHANGE_SPECIAL_QUESTION = 4;
        public const int NOTICE_STARLEAGUE_START_ERROR = 5;
        public const int RETRY_CHALLENGE_SUCCEEDED = 6;
        public const int RETRY_CHALLENGE_FAILED = 7;
        /// <summary>
        /// The values run 0 to 10 with no gaps or repeats, so each code maps to exactly one
        /// constant.
        /// </summary>
        public const int THEME_EXCHANGE_NO_AVAILABLE_THEME = 8;
        public const int CHALLENGE_MISSION_GIVEUP = 9;
        public const int CHALLENGE_MISSION_GIVEUP2 = 10;
    }
}
