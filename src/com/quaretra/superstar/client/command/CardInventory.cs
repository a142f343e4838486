using System;
using System.Collections.Generic;
using Newtonsoft.Json;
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
    /// <summary>
    /// Card commands; the boolean passed to client.request is false here, the same as for most
    /// commands in these files.
    /// </summary>
    public class CardInventory : ICommand
    {
        public CardInventory() : base()
        {

        }
		
		/// <summary>
		/// 착용하려는 카드를 서버로 전달하여 착용 목록을 갱신한다.
		/// </summary>
		/// <param name="callback">요청이 완료되면 불리는 Action</param>
		/// <param name="cardObjectID">요청에 필요한 카드의 고유 ID</param>
        public static NetworkHandler equip(Action <NetworkHandler> callback, params long[] cardObjectID)
        {
			// One ID goes to "equip" as a plain long; two or more go to "multiEquip" as a single
			// JSON array string, for example [12,34].
			if(cardObjectID.Length == 1) {

				return client.request ((NetworkHandler handle) => {

					if(callback != null) {
						
						callback (handle);
					}
				}, false, "CardInventory", "equip", Client.userObjectID, Client.accessToken, cardObjectID[0]);

			} else if(cardObjectID.Length > 1) {

				string arrayParams = JsonConvert.SerializeObject (cardObjectID);

				return client.request ((NetworkHandler handle) => {

					if(callback != null) {

						callback (handle);
					}
				}, false, "CardInventory", "multiEquip", Client.userObjectID, Client.accessToken, arrayParams);

			} else {

				// An empty ID list sends nothing and returns null, so callers must null-check the
				// handle and the callback never runs.
				return null;
			}
        }
		
		/// <summary>
		/// 착용 카드 해제
		/// </summary>
		/// <param name="callback">요청이 완료되면 불리는 Action</param>
		/// <param name="cardObjectID">요청에 필요한 카드의 고유 ID</param>
        public static NetworkHandler unequip(Action <NetworkHandler> callback, long cardObjectID)
        {
			return client.request ((NetworkHandler handle) => {

				if (callback != null) {

					callback (handle);
				}
			}, false, "CardInventory", "unequip", Client.userObjectID, Client.accessToken, cardObjectID);
        }

		/// <summary>
		/// 제작 요청(합성)
		/// </summary>
		/// <param name="callback">요청이 완료되면 불리는 Action. 요청에 사용한 재료의 제작비용 및 결과로 생성된 카드 정보가 전달된다.</param>
		/// <param name="requestCardObjectID">제작 요청을 하는 대상 카드의 고유 ID</param>
		/// <param name="priceRate">가격 할인률</param>
		/// <param name="targetCardObjectID">합성 재료의 카드의 고유 ID</param>
		public static NetworkHandler upgrade (Action<NetworkHandler, account.CardIntensify> callback, long requestCardObjectID, short priceRate, long targetCardObjectID)
        {
			// The argument order on the wire is request card, target card, then priceRate, not the
			// order of the parameters here.
			return client.request ((NetworkHandler handle) => {

				account.CardIntensify result = (account.CardIntensify)null;

				if(handle.isSucceed) {

					Newtonsoft.Json.Linq.JObject _object = (Newtonsoft.Json.Linq.JObject)handle.response.result;
					result = _object.ToObject<account.CardIntensify>();
				}

				if (callback != null) {

					callback (handle, result);
				}
			}, false, "CardInventory", "upgrade", Client.userObjectID, Client.accessToken, requestCardObjectID, targetCardObjectID, priceRate);
        }

		/// <summary>
		/// 제련 요청
		/// </summary>
		/// <param name="callback">요청이 완료되면 불리는 Action. 요청에 사용한 재료의 제작비용 및 결과로 생성된 카드 정보가 전달된다.</param>
		/// <param name="intensifyCardObjectID">제련 요청을 하는 대상 카드의 고유 ID</param>
		/// <param name="priceRate">가격 할인률</param>
		/// <param name="materialCardObjectID">제련 재료의 카드의 고유 ID</param>
        public static NetworkHandler intensify (Action <NetworkHandler, account.CardIntensify> callback, long intensifyCardObjectID, short priceRate, params long[] materialCardObjectID)
        {
			// Material IDs travel as one JSON array string even when there is only one material;
			// with none it is "[]".
			string result = JsonConvert.SerializeObject (materialCardObjectID);

			// Sent as intensify card, material array string, then priceRate.
			return client.request ((NetworkHandler handle) => {

				account.CardIntensify result2 = (account.CardIntensify)null;

				if(handle.isSucceed) {

					Newtonsoft.Json.Linq.JObject _object = (Newtonsoft.Json.Linq.JObject)handle.response.result;
					result2 = _object.ToObject<account.CardIntensify>();
				}

				if (callback != null) {

					callback (handle, result2);
				}
			}, false, "CardInventory", "intensify", Client.userObjectID, Client.accessToken, intensifyCardObjectID, result, priceRate);
        }

		/// <summary>
		/// 카드 판매 요청
		/// </summary>
		/// <param name="callback">요청이 완료되면 불리는 Action</param>
		/// <param name="cardObjectID">요청에 필요한 카드의 고유 ID</param>
        public static NetworkHandler sell (Action<NetworkHandler> callback, long cardObjectID)
        {
			return client.request ((NetworkHandler handle) => {

				if (callback != null) {

					callback (handle);
				}
			}, false, "CardInventory", "sell", Client.userObjectID, Client.accessToken, cardObjectID);
        }
		
		/// <summary>
		/// 사용자 세션으로 등록한 카드 리스트를 가져온다.
		/// </summary>
		/// <param name="callback">서버로부터 카드 목록이 전달되면 불리는 Action</param>
		public static NetworkHandler getCardList(Action <NetworkHandler> callback)
        {
			// On success the card store is reopened from the server list, keyed by objectID,
			// before the callback runs, so the callback sees the new list.
			return client.request ((NetworkHandler handle) => {

				if(handle.isSucceed) {

					Newtonsoft.Json.Linq.JArray _object = (Newtonsoft.Json.Linq.JArray)handle.response.result;

					// Cards with duplicate objectIDs share one key; the behaviour then depends on
					// Storage.Open.
					Storage<long, account.Card>.Open(_object.ToObject<account.Card[]>(), (account.Card v)=>{
						return v.objectID;
					});
				}

				if(callback != null) {

					callback (handle);
				}
			}, false, "CardInventory", "getCardList", Client.userObjectID, Client.accessToken);
        }
		
		/// <summary>
		/// 응원 카드팩 구입
		/// </summary>
		/// <param name="callback">응원 카드팩 구입 요청이 완료되면 불리는 Action. 획득한 카드의 정보가 전달된다.</param>
		/// <param name="code">요청하는 카드팩의 코드</param>
		/// <param name="clientVersion">클라이언트 버전</param>
		/// <param name="device">단말 구분</param>
		public static NetworkHandler buyCheerCardPack (Action <NetworkHandler, List<account.RecentProvide>> callback, short code, string clientVersion, type.Device device)
        {
			// The pack code is sent before the client version and the device code, which is cast
			// to short.
			return client.request ((NetworkHandler handle) => {

				List<account.RecentProvide> result = null;
				if(handle.isSucceed && handle.response.result != null) {	// 보상이 존재할경우

					Newtonsoft.Json.Linq.JArray _object = (Newtonsoft.Json.Linq.JArray)handle.response.result;
					result = _object.ToObject<List<account.RecentProvide>>();
				}

				if (callback != null) {

					callback (handle, result);
				}
			}, false, "CardInventory", "buyCheerCardPack", Client.userObjectID, Client.accessToken, code, clientVersion, (short)device);
        }
    }
}
