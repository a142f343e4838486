/*
 * Adds a product image to IOrderedStoreRealMoneyAsset.
 */
using com.quaretra.superstar.client.itf;

namespace com.quaretra.superstar.client.model.asset {
	public class DiamondStoreData : IOrderedStoreRealMoneyAsset {
		public string productImage { get; set; }
	}
}
