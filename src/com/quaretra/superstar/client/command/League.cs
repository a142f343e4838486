/*
 * Requests weekly league data under the server service name "LeagueWeekly": the weekly rank, the
 * weekly field reward, and the collection of all headphone gifts. Each method sends the user's
 * object ID and access token through client.request and returns its NetworkHandler. The handler
 * lambda deserializes the server result only when the request succeeded, then passes it to the
 * caller's callback, which receives null on failure.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using static com.quaretra.superstar.client.Client;
using app = com.quaretra.superstar.app;
using prefs = com.quaretra.superstar.app.preferences;
using client = com.quaretra.superstar.client;
using account = com.quaretra.superstar.client.model.account;
using container = com.quaretra.superstar.client.model.container;

namespace com.quaretra.superstar.client.command
{
    public class League : ICommand
    {
        public League()
        {

        }

		/// <summary>
		/// 주간 순위 정보를 요청한다.
		/// </summary>
		/// <param name="callback">서버로부터 주간 순위 정보가 전달되면 불리는 Action</param>
		public static NetworkHandler getWeeklyRank(Action<NetworkHandler, account.LeagueWeekly> callback)
        {
            // The server call is named "getRank" under "LeagueWeekly", not after this method or
            // class, so renaming either here does not change the request that is sent.
            return client.request(delegate(NetworkHandler handle)
            {

                account.LeagueWeekly result = null;
                // On failure result stays null, so callers must check handle.isSucceed rather than
                // rely on a non-null result.
                if (handle.isSucceed)
                {
                    JObject _object = (JObject)handle.response.result;
                    result = _object.ToObject<account.LeagueWeekly>();
                }

                if (callback != null)
                {
                    callback(handle, result);
                }
            }, false, "LeagueWeekly", "getRank", Client.userObjectID, Client.accessToken);
        }

		/// <summary>
		/// 주간 필드 보상을 가져간다.
		/// </summary>
		/// <param name="callback">서버로부터 주간 보상 정보가 전달되면 불리는 Action</param>
		public static NetworkHandler getWeeklyReward(Action<NetworkHandler, account.LeagueWeeklyReward> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                account.LeagueWeeklyReward result = null;
                if (handle.isSucceed)
                {
                    JObject _object = (JObject)handle.response.result;
                    result = _object.ToObject<account.LeagueWeeklyReward>();
                }

                if (callback != null)
                {
                    callback(handle, result);
                }
            }, false, "LeagueWeekly", "getReward", Client.userObjectID, Client.accessToken);
        }

        /// <summary>
		/// 주간 필드 이어폰 보상을 가져간다.
		/// </summary>
		/// <param name="callback">서버로부터 주간 보상 정보가 전달되면 불리는 Action</param>
        public static NetworkHandler takeLeagueGiftAll(Action<NetworkHandler, List<account.GiveSendHeadPhone>> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                List<account.GiveSendHeadPhone> result = null;
                if (handle.isSucceed)
                {
                    // Unlike the two methods above, this response is read as a JSON array and
                    // converted into a list of gift entries.
                    JArray _object = (JArray)handle.response.result;
                    result = _object.ToObject<List<account.GiveSendHeadPhone>>();
                }

                if (callback != null)
                {
                    // The callback runs whether or not the request succeeded, so it also signals
                    // completion for failed calls.
                    callback(handle, result);
                }
            }, false, "LeagueWeekly", "takeLeagueGiftAll", Client.userObjectID, Client.accessToken);
        }
    }
}
