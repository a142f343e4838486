/*
 * Asset manifest: an overall version plus a map from a string key to a file name and its own
 * version; ToString prints it as indented JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.asset {
	public class AssetContext {
		public int version;
		public IDictionary<string, Context> context;

		public override string ToString() {
			return JsonConvert.SerializeObject(this, Formatting.Indented).ToString();
		}

		public class Context {
			public string file;
			public int version;
		}
	}
}
