/*
 * A single int price per asset row.
 */
namespace com.quaretra.superstar.client.model.asset {
	public class CardSellData : IAsset {
		public int price { get; set; }
	}
}
