/*
 * Declares enums for tutorial steps, score grades, star goals, operators, positions, messages and
 * music, several with explicit values or aliases.
 */
using UnityEngine;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.type
{
    public enum TutorialStep
    {
        /// <summary>
        /// None is -1, outside the zero-based step range.
        /// </summary>
        None = -1,
        AUTOSYNC_PLAY = 0,
        PROFILE_SETTING,
        /// <summary>
        /// START aliases AUTOSYNC_PLAY, so both equal 0.
        /// </summary>
        START = AUTOSYNC_PLAY,
    }
	
	public enum ScoreGrade
	{
		None = -1,
		/// <summary>
		/// Grades run by difficulty, then stars, three each: EASY 0–2, NORMAL 3–5, HARD 6–8, so
		/// HARD_TWO_STAR is 7.
		/// </summary>
		EASY_ONE_STAR = 0,
		EASY_TWO_STAR,
		EASY_THREE_STAR,
		NORMAL_ONE_STAR,
		NORMAL_TWO_STAR,
		NORMAL_THREE_STAR,
		HARD_ONE_STAR,
		HARD_TWO_STAR,
		HARD_THREE_STAR,
		
	}
	
	public enum StarAchieveType
	{
		CLEAR = 0,
		COMBO,
		SCORE,
		SPERFECT,
		PERFECT,
		GOOD,
		MISS,
		/// <summary>
		/// STAGE_CLEAR aliases CLEAR, so both equal 0.
		/// </summary>
		STAGE_CLEAR = CLEAR,
	}
	
	public enum OperatorType
	{
		ADD = 0,
		MULTIPLY,
	}

    public enum PositionType
    {
        VOCAL = 0,
        DANCE,
        RHYTHM,
    }

	public enum MessageType
	{
		CARD = 0,
		NOTICE = 1,
		EVENT = 2,
		GIFT = 3,
	}
	
	public enum MessageStatus
	{
		UNCONFIRMED = 0,
		OPENED = 1,
		DELETED = 2,
		EXPIRED = 3,
	}

    public enum MusicType
    {
        FREE = 0,
        BASE = 1,
        MUSIC = 2,
    }
}
