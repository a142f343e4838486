/*
 * A short code paired with a short count.
 */
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.account {
	public class PurchaseEventStatus {
		public short code { get; set; }
		public short count { get; set; }
	}
}
