/*
 * A list of RecentProvide entries plus the short codes of affected events.
 */
using System.Collections.Generic;

namespace com.quaretra.superstar.client.model.account {
	public class RecentProvideWithEvents {
		public List<RecentProvide> recentProvidedList { get; set; }
		public short[] effectedEvent { get; set; }
	}
}
