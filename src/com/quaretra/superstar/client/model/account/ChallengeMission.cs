/*
 * Code and target score, plus a static instance slot shared process-wide that starts null.
 */
namespace com.quaretra.superstar.client.model.account {
	public class ChallengeMission {
		public static ChallengeMission instance = null;
		public short code;
		public int targetScore;
	}
}
