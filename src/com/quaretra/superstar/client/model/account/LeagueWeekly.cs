/*
 * A weekly league snapshot: the league class, an end time as a long, and a ranking list.
 */
using System.Collections.Generic;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class LeagueWeekly {
		public LeagueWeeklyClass leagueClass;
		public long endAt;
		public List<Ranking> ranking;

		/// <summary>
		/// Each ranking row repeats User's identity members rather than inheriting User, adds
		/// updatedAt, and keeps five fixed music ID and score pairs instead of a collection, so a
		/// sixth slot would need new properties.
		/// </summary>
		public class Ranking : IRecord, IUpdatedAt, IUser {
			public long objectID { get; set; }
			public string nickname { get; set; }
			public short? profileImage { get; set; }
			public int level { get; set; }
			public LeaderCard leaderCard { get; set; }
			public long updatedAt { get; set; }
			public short music1ID { get; set; }
			public int score1 { get; set; }
			public short music2ID { get; set; }
			public int score2 { get; set; }
			public short music3ID { get; set; }
			public int score3 { get; set; }
			public short music4ID { get; set; }
			public int score4 { get; set; }
			public short music5ID { get; set; }
			public int score5 { get; set; }
		}
	}
}
