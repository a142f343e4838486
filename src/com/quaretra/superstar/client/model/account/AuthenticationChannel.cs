/*
 * Holds an access token and an isExist flag as public fields.
 */
namespace com.quaretra.superstar.client.model.account {

	public class AuthenticationChannel {
		public string accessToken;
		public bool isExist;
	}
}
