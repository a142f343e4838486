/*
 * One granted item: tag, category and quantity, with context kept as a raw JArray for callers to
 * parse.
 */
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.quaretra.superstar.client.model.account {
	public class RecentProvide {
		public string tag;
		public ItemCategory item;
		public int quantity;
		public JArray context;
	}
}
