/*
 * Holds attendance flags for days 1 to 31 plus two counters, and flattens the daily flags into an
 * array for index-based use. Each dayN property keeps its own bool, so a bound JSON object maps
 * key by key; GetTakeRewardArray turns them into a zero-based array a caller can loop over.
 */
namespace com.quaretra.superstar.client.model.account {
	public class AttendanceInfo {
		public bool day1 { get; set; }
		public bool day2 { get; set; }
		public bool day3 { get; set; }
		public bool day4 { get; set; }
		public bool day5 { get; set; }
		public bool day6 { get; set; }
		public bool day7 { get; set; }
		public bool day8 { get; set; }
		public bool day9 { get; set; }
		public bool day10 { get; set; }
		public bool day11 { get; set; }
		public bool day12 { get; set; }
		public bool day13 { get; set; }
		public bool day14 { get; set; }
		public bool day15 { get; set; }
		public bool day16 { get; set; }
		public bool day17 { get; set; }
		public bool day18 { get; set; }
		public bool day19 { get; set; }
		public bool day20 { get; set; }
		public bool day21 { get; set; }
		public bool day22 { get; set; }
		public bool day23 { get; set; }
		public bool day24 { get; set; }
		public bool day25 { get; set; }
		public bool day26 { get; set; }
		public bool day27 { get; set; }
		public bool day28 { get; set; }
		public bool day29 { get; set; }
		public bool day30 { get; set; }
		public bool day31 { get; set; }

		/// <summary>
		/// Two counters kept as received; nothing in this class derives or checks them.
		/// </summary>
		public short consecutiveCount { get; set; }
		public short replenishmentCount { get; set; }

		/// <summary>
		/// Builds a new 31-element array on each call, so callers can change it without touching
		/// this object; dayN goes to index N-1, e.g. day1 to [0] and day31 to [30].
		/// </summary>
		public bool[] GetTakeRewardArray() {
			bool[] takeRewardArray = new bool[31];

			takeRewardArray[0] = this.day1;
			takeRewardArray[1] = this.day2;
			takeRewardArray[2] = this.day3;
			takeRewardArray[3] = this.day4;
			takeRewardArray[4] = this.day5;
			takeRewardArray[5] = this.day6;
			takeRewardArray[6] = this.day7;
			takeRewardArray[7] = this.day8;
			takeRewardArray[8] = this.day9;
			takeRewardArray[9] = this.day10;
			// day31 is written out of sequence here, but its slot is the last one, index 30, so
			// the result still follows the order of the days.
			takeRewardArray[30] = this.day31;
			takeRewardArray[10] = this.day11;
			takeRewardArray[11] = this.day12;
			takeRewardArray[12] = this.day13;
			takeRewardArray[13] = this.day14;
			takeRewardArray[14] = this.day15;
			takeRewardArray[15] = this.day16;
			takeRewardArray[16] = this.day17;
			takeRewardArray[17] = this.day18;
			takeRewardArray[18] = this.day19;
			takeRewardArray[19] = this.day20;
			takeRewardArray[20] = this.day21;
			takeRewardArray[21] = this.day22;
			takeRewardArray[22] = this.day23;
			takeRewardArray[23] = this.day24;
			takeRewardArray[24] = this.day25;
			takeRewardArray[25] = this.day26;
			takeRewardArray[26] = this.day27;
			takeRewardArray[27] = this.day28;
			takeRewardArray[28] = this.day29;
			takeRewardArray[29] = this.day30;

			return takeRewardArray;
		}
	}
}
