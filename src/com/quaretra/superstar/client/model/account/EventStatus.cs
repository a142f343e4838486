/*
 * Progress for one event: an ID, an int value and seven reward-taken flags. The JSON key endAt is
 * read into refreshAt, so serialized output also uses endAt.
 */
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.account {
	public class EventStatus {

		public long eventID { get; set; }
		public int value { get; set; }
		public bool isTakeReward1 { get; set; }
		public bool isTakeReward2 { get; set; }
		public bool isTakeReward3 { get; set; }
		public bool isTakeReward4 { get; set; }
		public bool isTakeReward5 { get; set; }
		public bool isTakeReward6 { get; set; }
		public bool isTakeReward7 { get; set; }

		/// <summary>
		/// eventStatus 항목에 부여된 EndAt 값을 그대로 반환합니다.
		/// </summary>
		[JsonProperty("endAt")]
		public long refreshAt { get; set; }
	}
}
