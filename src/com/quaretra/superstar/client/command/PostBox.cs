/*
 * Wraps the server's "PostBox" calls for mail: claiming one or all attachments, deleting a
 * message, pulling notice mail into the box, and fetching the message list. Each call sends the
 * user's object ID and access token through client.request, whose handler lambda receives a
 * NetworkHandler and forwards it to the caller's callback. Only getMessageList stores data
 * locally, loading the fetched messages into Storage keyed by objectID. The other calls report
 * back through the callback alone, so a caller that needs the stored list refreshed after
 * claiming, deleting or pulling notices has to call getMessageList.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using static com.quaretra.superstar.client.Client;
using app = com.quaretra.superstar.app;
using prefs = com.quaretra.superstar.app.preferences;
using client = com.quaretra.superstar.client;
using account = com.quaretra.superstar.client.model.account;
using asset = com.quaretra.superstar.client.model.asset;
using stage = com.quaretra.superstar.client.model.stage;
using type = com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.client.command
{
    public class PostBox : ICommand
    {
        public PostBox()
        {

        }
		
		/// <summary>
		/// 일반 우편의 첨부물을 포스트 박스로 수령합니다
		/// </summary>
		/// <param name="callback">첨부물 수령이 끝나면 호출됩니다</param>
		/// <param name="messageObjectID">첨부물을 수령할 우편</param>
		public static NetworkHandler takeAttachment(Action<NetworkHandler, List<account.RecentProvide>> callback, long messageObjectID)
        {
			return client.request (delegate (NetworkHandler handle) {

				List<account.RecentProvide> result = null;
				// A successful call with a null result also leaves result null, so the callback
				// gets null both on failure and on a success that returns nothing.
				if (handle.isSucceed && handle.response.result != null) {

					JArray _object = (JArray)handle.response.result;

					result = _object.ToObject<List<account.RecentProvide>>();
				}

				if (callback != null) {
					
					callback (handle, result);
				}
			}, false, "PostBox", "takeAttachment", Client.userObjectID, Client.accessToken, messageObjectID);
        }
		
		/// <summary>
		/// 첨부물이 있는 우편물을 전체 수령합니다
		/// </summary>
		/// <param name="callback">첨부물 수령이 끝나면 호출됩니다</param>
		public static NetworkHandler takeAttachmentAll(Action<NetworkHandler, List<account.RecentProvide>> callback)
        {	
			return client.request (delegate (NetworkHandler handle) {

				List<account.RecentProvide> result = null;
				if (handle.isSucceed && handle.response.result != null) {

					JArray _object = (JArray)handle.response.result;

					result = _object.ToObject<List<account.RecentProvide>>();
				}

				if (callback != null) {
					
					callback (handle, result);
				}
			}, false, "PostBox", "takeAttachmentAll", Client.userObjectID, Client.accessToken);
        }
		
		/// <summary>
		/// 우편을 삭제합니다.
		/// </summary>
		/// <param name="callback">삭제 요청이 완료되면 호출됩니다.</param>
		/// <param name="messageObjectID">삭제할 우편</param>
		public static NetworkHandler delete(Action <NetworkHandler> callback, long messageObjectID)
        {
			// Only the handle reaches the callback, and the deleted message is not removed from
			// Storage here.
			return client.request (delegate (NetworkHandler handle) {

				if(callback != null) {
					
					callback (handle);
				}
			}, false, "PostBox", "delete", Client.userObjectID, Client.accessToken, messageObjectID);
        }
		
		/// <summary>
		/// 공지 우편을 포스트박스로 가져옵니다.
		/// </summary>
		/// <param name="callback">요청이 완료되면 호출됩니다.</param>
		public static NetworkHandler pullNoticeMessage(Action <NetworkHandler> callback)
        {
			return client.request (delegate (NetworkHandler handle) {

				if(callback != null) {
					
					callback (handle);
				}
			}, false, "PostBox", "pullNoticeMessage", Client.userObjectID, Client.accessToken);
        }
		
		/// <summary>
		/// 우편 목록 리스트를 가저와 갱신 합니다.
		/// </summary>
		/// <param name="callback">우편 요청이 완료되면 불리는 Ation</param>
		public static NetworkHandler getMessageList(Action <NetworkHandler> callback)
        {
			return client.request (delegate (NetworkHandler handle) {

				if(handle.isSucceed) {

					JArray _object = (JArray)handle.response.result;

					// Each message is keyed by its objectID for lookups through Storage<long,
					// account.Message>.
					Storage<long, account.Message>.Open(_object.ToObject<account.Message[]>(), (account.Message v)=>{
						return v.objectID;
					});
				}

				// The callback runs after Storage has been loaded, so it can read the new list. On
				// failure it still runs, but Storage is left untouched.
				if(callback != null) {
					
					callback (handle);
				}
			}, false, "PostBox", "getMessageList", Client.userObjectID, Client.accessToken);
        }
    }
}
