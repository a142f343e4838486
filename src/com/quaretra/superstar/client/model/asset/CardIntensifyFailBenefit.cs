/*
 * One item category and its quantity, as a settable asset row.
 */
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.asset {
	public class CardIntensifyFailBenefit : IAsset {
		public ItemCategory itemCategory { get; set; }
		public int quantity { get; set; }
	}
}
