/*
 * Public identity of a user: object ID, nickname, level, optional profile image and leader card;
 * Player derives from it.
 */
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class User : IUser {
		public long objectID { get; set; }
		public string nickname { get; set; }
		public short? profileImage { get; set; }
		public int level { get; set; }
		public LeaderCard leaderCard { get; set; }
	}
}
