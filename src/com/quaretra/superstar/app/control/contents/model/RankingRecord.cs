/*
 * Turns a raw record of five music and score pairs into a list of RecordInfo sorted best first. It
 * exposes the top entry and the sum of all scores.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.app.control.contents.itf;

namespace com.quaretra.superstar.app.control.contents.model
{
    public class RankingRecord : IRankingRecord
    {
        public RankingRecord( IRecord raw )
        {
            Raw = raw;
            List = new List<RecordInfo>();
            List.Add( new RecordInfo( raw.music1ID, raw.score1 ) );
            List.Add( new RecordInfo( raw.music2ID, raw.score2 ) );
            List.Add( new RecordInfo( raw.music3ID, raw.score3 ) );
            List.Add( new RecordInfo( raw.music4ID, raw.score4 ) );
            List.Add( new RecordInfo( raw.music5ID, raw.score5 ) );
            // Orders by score, highest first. On a tie, an entry with MusicID -1 goes after a real
            // one; otherwise lower music ids come first. For example, (3,500), (-1,500), (1,500),
            // (2,800) become (2,800), (1,500), (3,500), (-1,500).
            List.Sort( (RecordInfo l, RecordInfo r )=>
            {
                if( l.Score < r.Score )
                    return +1;
                if( l.Score > r.Score )
                    return -1;
                if( l.MusicID == -1 )
                    return +1;
                if( r.MusicID == -1 )
                    return -1;
                return l.MusicID.CompareTo( r.MusicID );
            });
        }
        /// <summary>
        /// Keeps the given list as it is, without sorting; Raw stays null.
        /// </summary>
        public RankingRecord( List<RecordInfo> list )
        {
            List = list;
        }

        public IRecord Raw
        {
            get;
            private set;
        }
        public List<RecordInfo> List
        {
            get;
            private set;
        }
        public RecordInfo TopRecord
        {
            get
            {
                if( List != null && 0 < List.Count )
                    return List[0];
                return null;
            }
        }
        /// <summary>
        /// Adds all entries, including those with MusicID -1; 500 + 300 + 0 + 0 + 0 gives 800, and
        /// a null List gives 0.
        /// </summary>
        public int TotalScore
        {
            get
            {
                if( List == null )
                    return 0;
                int ret = 0;
                foreach( var entry in List )
                    ret += entry.Score;
                return ret;
            }
        }
        
    }
}
