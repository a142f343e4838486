/*
 * Store row for inventory expansion: current expand count, payment category and two product
 * images, on top of IOrderedStoreGameMoneyAsset.
 */
using com.quaretra.superstar.client.itf;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.asset {
	public class CardInvenExpandStoreData : IOrderedStoreGameMoneyAsset {
		public int currentExpandCount { get; set; }
		public ItemCategory paymentCategory { get; set; }
		public string productImage { get; set; }
		public string productSmallImage { get; set; }
	}
}
