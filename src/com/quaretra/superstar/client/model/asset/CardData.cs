/*
 * Card asset row with theme and images; JSON keys groupID and artistID fill group and artist, and
 * sellStartAt and sellEndAt fill the nullable timeStartAt and timeEndAt.
 */
using com.quaretra.superstar.client.itf;
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.asset {
	public class CardData : IAsset, ITiming {
		public short theme { get; set; }
		public string cardImageSmall { get; set; }
		public string cardImageLarge { get; set; }

		[JsonProperty("groupID")]
		public short group { get; set; }
		[JsonProperty("artistID")]
		public short artist { get; set; }
		
		[JsonProperty("sellStartAt")]
		public long? timeStartAt { get; set; }
		[JsonProperty("sellEndAt")]
		public long? timeEndAt { get; set; }
	}
}
