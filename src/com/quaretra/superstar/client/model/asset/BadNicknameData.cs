/*
 * A filtered keyword with flags; the JSON key isStrict maps onto strict.
 */
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.asset {
	public class BadNicknameData : IAsset {
		public bool wordFilter { get; set; }
		public string keyword { get; set; }
		[JsonProperty("isStrict")]
		public bool strict { get; set; }
	}
}
