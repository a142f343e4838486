/*
 * Three public fields, two shorts and a CardGrade, serialized under their own one-letter names.
 */
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class LeaderCard {
		public short c;
		public CardGrade g;
		public short l;
	}
}
