/*
 * Represents one ranking row: a Person built from the user record, plus rank, score, per-music
 * records and an update time, each read with fallbacks when missing. Compare orders rows for
 * sorting by higher score, then larger UpdatedTimeMs, then larger user object id. RecordInfo is
 * the music id and score pair used by the record lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using com.quaretra.superstar.client;
using com.quaretra.superstar.client.Api;
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.network;
using com.quaretra.superstar.client.sns;
using com.quaretra.superstar.client.storage;

using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.type;

using com.quaretra.superstar.app.control.contents.itf;

namespace com.quaretra.superstar.app.control.contents.model
{
	public class Ranking
	{
        public Ranking()
        {

        }
        public Ranking( IUser user )
        {
            UpdateUser( user );
        }

        public Person User
        {
            get;
            set;
        }
        /// <summary>
        /// Requires a login and a match on both the object id and the nickname of the current user.
        /// </summary>
        public bool IsMe
        {
            get
            {
                if( LoginControl.IsLogined && User != null )
                {
                    if( User.ObjectID == UserControl.ObjectID && this.Name == UserControl.Nickname )
                        return true;
                }
                return false;
            }
		}
		public string Name
		{
			get
			{
				return User != null ? User.Name : string.Empty;
			}
		}
		public short ProfileArtistCode
		{
			get
			{
                return User != null ? User.ProfileArtistCode : (short)(-1);
            }
		}
		/// <summary>
		/// Always -1: User holds no level.
		/// </summary>
		public int Level
		{
			get
			{
                return -1;
			}
		}
        public InventoryControl.CardItem CardItem
        {
            get
            {
                return User != null ? User.CardItem : null;
            }
        }
		public short EmblemGroupCode
		{
			get
			{
                return User != null ? User.EmblemGroupCode : (short)(-1);
			}
		}

        public long Rank
		{
			get;
            set;
		}
        public int Score
		{
			get;
			set;
		}
		public IRankingRecord Record
		{
			get;
			set;
		}
        public RecordInfo TopRecord
        {
            get
            {
                return Record != null ? Record.TopRecord : null;
            }
        }
        public List<RecordInfo> RecordList
        {
            get
            {
                return Record != null ?  Record.List : null;
            }
        }
        /// <summary>
        /// Reuses an existing Person, so its CardItem can carry over when the new user's leader
        /// card is missing or not found.
        /// </summary>
        public void UpdateUser( IUser user )
        {
            if( User == null )
                User = new Person();
            User.SetData( user );
        }
        /// <summary>
        /// User is null after the parameterless constructor until UpdateUser or the setter fills
        /// it.
        /// </summary>
        public void ExtractPath( List<WWWFile.DownloadPath> paths )
        {
            User.ExtractPath( paths );
        }
        /// <summary>
        /// Returns -1 when there is no record or the index is out of range; with five entries,
        /// index 5 gives -1.
        /// </summary>
        public int GetRecordScore( int index )
        {
            if( RecordList == null || index < 0 || RecordList.Count <= index )
                return -1;
            return RecordList[index].Score;
        }
        public short GetRecordMusic( int index )
        {
            if( RecordList == null || index < 0 || RecordList.Count <= index )
                return -1;
            return RecordList[index].MusicID;
        }
        public IRankingTime UpdatedAt
        {
            get;
            set;
        }
		public long UpdatedTimeMs
		{
			get
			{
                // A missing UpdatedAt gives -1, so in Compare such rows sort after every row with
                // a real time and the same score.
                return UpdatedAt != null ?  UpdatedAt.UpdatedTimeMs : -1;
			}
		}
		public DateTime UpdatedTime
		{
			get
			{
                return UpdatedAt != null ? UpdatedAt.UpdatedTime : SystemExtension.DateNone;
			}
		}
    
		/// <summary>
		/// For example, A with score 100 and time 2000 against B with score 100 and time 1500
		/// returns -1, so A comes first. The object id tie-break needs User on both rows.
		/// </summary>
		public static int Compare( Ranking l, Ranking r )
		{
            // 1. 점수가 높다
            if( l.Score < r.Score )
                return +1;
            if( l.Score > r.Score )
                return -1;
            if( l.UpdatedTimeMs < r.UpdatedTimeMs )
                return +1;
            if( l.UpdatedTimeMs > r.UpdatedTimeMs )
                return -1;
            if( l.User.ObjectID < r.User.ObjectID )
                return +1;
            if( l.User.ObjectID > r.User.ObjectID )
                return -1;
			return 0;
		}
    }
    /// <summary>
    /// Mutable pair of a music id and the score recorded for it.
    /// </summary>
    public class RecordInfo
    {
        public short MusicID;
        public int Score;

        public RecordInfo( short id, int score )
        {
            MusicID = id;
            Score = score;
        }
    }
}
