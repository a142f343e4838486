/*
 * Maps the JSON keys recommendStoreCode and buyCnt onto code and buyCount.
 */
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.account {
	public class RecommendBuyCount {
		[JsonProperty("recommendStoreCode")]
		public short code;
		[JsonProperty("buyCnt")]
		public long buyCount;
	}
}
