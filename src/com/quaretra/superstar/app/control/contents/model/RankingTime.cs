/*
 * Wraps a raw updated-at value in milliseconds and exposes it both as it is and as a DateTime
 * through MsToDateTime. Raw must be non-null before either property is read.
 */
using System;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.app.control.contents.itf;

namespace com.quaretra.superstar.app.control.contents.model
{
	public class RankingTime : IRankingTime
	{
        public RankingTime( IUpdatedAt raw )
        {
            Raw = raw;
        }

        public IUpdatedAt Raw
        {
            get;
            private set;
        }
		public long UpdatedTimeMs
		{
			get
			{
                return Raw.updatedAt;
			}
		}
		public DateTime UpdatedTime
		{
			get
			{
                return Raw.updatedAt.MsToDateTime();
			}
		}
	}
}
