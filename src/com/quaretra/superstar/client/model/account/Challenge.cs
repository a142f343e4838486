/*
 * Plain settable data: music ID, mission type, achieve reference, reward item as an int, and
 * quantity; no logic.
 */
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class Challenge {
		public short musicID { get; set; }
		public short missionType { get; set; }
		public int achieveReference { get; set; }
		public int rewardItem { get; set; }
		public short quantity { get; set; }
	}
}
