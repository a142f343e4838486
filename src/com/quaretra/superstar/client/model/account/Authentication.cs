/*
 * Carries a user object ID, auth provider, user ID and local password as public fields.
 */
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class Authentication {
		public long userObjectID;
		public AuthProvider provider;
		public string userID;
		public string localPassword;
	}
}
