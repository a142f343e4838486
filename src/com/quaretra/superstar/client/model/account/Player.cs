/*
 * Extends User with account settings, currency balances, inventory limits and the last headphone
 * charge and login times, all as public fields.
 */
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class Player : User {
		public int device;
		public short language;
		public TutorialStep tutorialStep;
		public int cardInvenExpandCount;
		public int maxCardInvenCount;
		public int diamond;
		public int rhythmPoint;
		public int headphone;
		public int nicknameChanger;
		public int collectStars;
		public long lastHeadphoneCharge;
		public long lastLogin;
	}
}
