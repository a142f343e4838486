/*
 * Store row with a payment category and product image, on top of IOrderedStoreGameMoneyAsset.
 */
using com.quaretra.superstar.client.itf;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.asset {
	public class CardStoreData : IOrderedStoreGameMoneyAsset {
		public ItemCategory paymentCategory { get; set; }
		public string productImage { get; set; }
	}
}
