/*
 * Groups a CardIntensifyResult array, read from the JSON key intensifyResult, with a Card and a
 * RecentProvide.
 */
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.account {
	public class CardIntensify {
		[JsonProperty("intensifyResult")]
		public CardIntensifyResult[] result;
		public Card card;
		public RecentProvide provide;
	}
}
