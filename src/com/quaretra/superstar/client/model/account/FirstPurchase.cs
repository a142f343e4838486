/*
 * Pairs an item category with a store code.
 */
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class FirstPurchase {
		public ItemCategory itemCategory { get; set; }
		public short storeCode { get; set; }
	}
}
