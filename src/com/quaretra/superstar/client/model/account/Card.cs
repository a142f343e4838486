/*
 * One card's object ID, card ID, grade, energy, score, level and equipped state, as public fields.
 */
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class Card {
		public long objectID;
		public short energy;
		public short score;
		public short level;
		public short cardID;
		public CardGrade grade;
		public bool isEquip;
	}
}
