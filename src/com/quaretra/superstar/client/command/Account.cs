using System;
using Newtonsoft.Json.Linq;
using static com.quaretra.superstar.client.Client;
using account = com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.command {

	/// <summary>
	/// Account commands: sign-up, login, token refresh, credential change, leave and profile
	/// changes. login stores the user id and access token that every later command sends.
	/// </summary>
	public class Account : ICommand {

		/// <summary>
		/// Reply shape of login.
		/// </summary>
		private class loginResponse {
			public account.Player player;
			public long authObjectID;
			public string accessToken;
			public account.GemNoteStat gemNoteStat;
		}

		/// <summary>
		/// 새 인증 정보(계정 코드, 비밀번호)를 발급받는다.
		/// </summary>
		public static NetworkHandler createAuthentication(Action<NetworkHandler, account.Authentication> callback) {
			// The callback, when given, always runs, with a null result unless the request
			// succeeded. A successful reply must be a JSON object, or the cast throws.
			return client.request(delegate (NetworkHandler handle) {
				account.Authentication result = null;
				if (handle.isSucceed) {
					result = ((JObject)handle.response.result).ToObject<account.Authentication>();
				}
				if (callback != null) {
					callback(handle, result);
				}
			}, false, "Account", "createAuthentication");
		}

		/// <summary>
		/// 발급받은 인증 정보로 계정을 만든다.
		/// </summary>
		public static NetworkHandler createAccount(Action<NetworkHandler> callback, AuthProvider auth, string accountCode, string password, string nickname, short languageCode, Device device, bool createNow) {
			// Unlike the session commands below, this sends no user ID or access token.
			return client.request(callback, false, "Account", "createAccount", auth, accountCode, password, nickname, languageCode, device, createNow);
		}

		/// <summary>
		/// 로그인한다. 성공하면 사용자 ID와 접근 토큰이 Client에 저장된다.
		/// </summary>
		public static NetworkHandler login(Action<NetworkHandler, account.Player, long?> callback, AuthProvider auth, string accountCode, string password, Device device, bool createNow, bool isTokenRefresh, bool isSimpleTest) {
			// On failure, player and the auth object ID stay null, and Client keeps its old ID and
			// token.
			return client.request(delegate (NetworkHandler handle) {
				account.Player player = null;
				long? authObjectID = null;
				if (handle.isSucceed) {
					loginResponse result = ((JObject)handle.response.result).ToObject<loginResponse>();
					player = result.player;
					authObjectID = result.authObjectID;
					// These are stored before the callback runs, so requests the callback starts
					// already carry the new ID and token.
					Client.userObjectID = player.objectID;
					Client.accessToken = result.accessToken;
					// This replaces the shared GemNoteStat with the reply's value.
					account.GemNoteStat.instance = result.gemNoteStat;
				}
				if (callback != null) {
					callback(handle, player, authObjectID);
				}
			}, false, "Account", "login", auth, accountCode, password, device, createNow, isTokenRefresh, isSimpleTest);
		}

		/// <summary>
		/// 접근 토큰을 새로 발급받는다.
		/// </summary>
		public static NetworkHandler refreshAccessToken(Action<NetworkHandler> callback) {
			// This sends whatever ID and token Client holds at call time, which is what login last
			// stored.
			return client.request(delegate (NetworkHandler handle) {
				// A result that is not a string leaves the old token in place, yet the callback
				// still runs.
				if (handle.isSucceed && handle.response.result is string) {
					Client.accessToken = (string)handle.response.result;
				}
				if (callback != null) {
					callback(handle);
				}
			}, false, "Account", "refreshAccessToken", Client.userObjectID, Client.accessToken);
		}

		/// <summary>
		/// 인증 수단, 계정 코드 또는 비밀번호를 바꾼다. 결과는 전환 보상(RecentProvide 배열)이다.
		/// </summary>
		public static NetworkHandler changeAuthentication(Action<NetworkHandler> callback, long authObjectID, string password, AuthProvider newAuth, string newAccountCode, string newPassword, Device device) {
			// The reward array stays in handle.response for the callback to read; nothing in
			// Client changes here.
			return client.request(callback, false, "Account", "changeAuthentication", Client.userObjectID, Client.accessToken, authObjectID, password, newAuth, newAccountCode, newPassword, device);
		}

		/// <summary>
		/// 회원 탈퇴.
		/// </summary>
		public static NetworkHandler leave(Action<NetworkHandler> callback, AuthProvider auth, string accountCode, string password) {
			// Like the commands below, this reads Client's user ID and token when called, not when
			// the reply comes.
			return client.request(callback, false, "Account", "leave", Client.userObjectID, Client.accessToken, auth, accountCode, password);
		}

		public static NetworkHandler isValidNickname(Action<NetworkHandler> callback, string nickname) {
			return client.request(callback, false, "Account", "isValidNickname", Client.userObjectID, Client.accessToken, nickname);
		}

		public static NetworkHandler changeNickname(Action<NetworkHandler> callback, string nickname) {
			return client.request(callback, false, "Account", "changeNickname", Client.userObjectID, Client.accessToken, nickname);
		}

		public static NetworkHandler changeLanguage(Action<NetworkHandler> callback, short language) {
			return client.request(callback, false, "Account", "changeLanguage", Client.userObjectID, Client.accessToken, language);
		}

		public static NetworkHandler changeProfileImage(Action<NetworkHandler> callback, short artistCode) {
			return client.request(callback, false, "Account", "changeProfileImage", Client.userObjectID, Client.accessToken, artistCode);
		}
	}
}
