/*
 * Code, object ID and stat values, with a static instance slot that starts null.
 */
namespace com.quaretra.superstar.client.model.account {
	public class GemNoteStat {
		public static GemNoteStat instance = null;

		public short code { get; set; }
		public long objectID { get; set; }
		public int stat { get; set; }
	}
}
