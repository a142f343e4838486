/*
 * Event tied to a diamond store code and a buy count; JSON startAt and endAt fill the nullable
 * timeStartAt and timeEndAt.
 */
using com.quaretra.superstar.client.itf;
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.asset {
	public class CashPurchaseEventData : IAsset, ITiming {
		public short diamondStoreCode;
		public string productImage;
		public short buyCount;
		public int paymentCategory;
		
		[JsonProperty("startAt")]
		public long? timeStartAt { get; set; }
		[JsonProperty("endAt")]
		public long? timeEndAt { get; set; }
	}
}
