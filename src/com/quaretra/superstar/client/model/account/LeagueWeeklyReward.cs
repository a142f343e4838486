/*
 * Weekly league outcome: the old and updated class, granted rewards, and rankings read from the
 * JSON key rankInfo.
 */
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace com.quaretra.superstar.client.model.account {
	public class LeagueWeeklyReward {
		public LeagueWeeklyClass leagueClass;
		public LeagueWeeklyClass updateClass;
		public List<RecentProvide> reward;
		
		[JsonProperty("rankInfo")]
		public List<Ranking> ranking;

		public class Ranking : User, IUpdatedAt {
			/// <summary>
			/// The server sends this as updateAt; the attribute maps it onto updatedAt.
			/// </summary>
			[JsonProperty("updateAt")]
			public long updatedAt { get; set; }
			public int totalScore { get; set; }
		}
	}
}
