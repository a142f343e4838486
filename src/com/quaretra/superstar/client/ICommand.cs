/*
 * Base for command classes: it gives subclasses the Client singleton, and its static constructor
 * registers listeners that store a refreshed access token and raise Client's new-message and
 * match-point flags.
 */
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;

namespace com.quaretra.superstar.client {
	public abstract class ICommand {
		protected static Client client = Client.instance;

		static ICommand() {
			Client.registInvokeListener("refreshAccessToken", (paramz) => {
				Client.accessToken = (string)paramz[0];
			});
			Client.registInvokeListener("sendCardPackInPostBox", (paramz) => {
				Client.IsNewMessage = true;
			});
			Client.registInvokeListener("passedMatchPoint", (paramz) => {
				Client.PassedMatchPoint = true;
			});
		}
	}
}
