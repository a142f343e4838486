using System;
using System.Collections.Generic;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json.Linq;

namespace com.quaretra.superstar.client.command {

	/// <summary>
	/// Store purchase and purchase-history requests. Each call returns the handler from
	/// client.request and passes the parsed result to the callback only when one was given.
	/// </summary>
	public class Store : ICommand {

		/// <summary>
		/// AssetBegin/AssetEnd 패킷 무시 여부<br /> * 클라이언트 버전 강제 업데이트 로직에 관여하며, AssetBegin/AssetEnd를 무시하는 APIs에 대해 true.
		/// </summary>
		public static bool ignoreAssetBegin = false;

		/// <summary>
		/// Returns null when the request failed or the result is empty, so callers must check for
		/// null as well as handle.isSucceed.
		/// </summary>
		private static List<RecentProvide> ToRecentProvideList(Client.NetworkHandler handle) {
			List<RecentProvide> recentProvideList = null;
			if (handle.isSucceed) {
				if (handle.response.result != null) {
					// The cast assumes the result is a JSON array; any other shape throws an
					// InvalidCastException here, inside the response delegate.
					JArray arr = (JArray)handle.response.result;
					recentProvideList = arr.ToObject<List<RecentProvide>>();
				}
			}
			return recentProvideList;
		}

		/// <summary>
		/// Like ToRecentProvideList, but the result is expected to be a JSON object holding both
		/// the provided list and the affected event codes.
		/// </summary>
		private static RecentProvideWithEvents ToRecentProvideListWithEvents(Client.NetworkHandler handle) {
			RecentProvideWithEvents recentProvideWithEvents = null;
			if (handle.isSucceed) {
				if (handle.response.result != null) {
					JObject obj = (JObject)handle.response.result;
					recentProvideWithEvents = obj.ToObject<RecentProvideWithEvents>();
				}
			}
			return recentProvideWithEvents;
		}

		/// <summary>
		/// 스토어에서 기록 파일을 선물 형태(=메시지 전송)로 구매 요청합니다.
		/// </summary>
		public static Client.NetworkHandler buyRecommendItem(Action<Client.NetworkHandler, List<RecentProvide>> callback, short code) {
			// The second argument is always true here, so buyRecommendItem skips
			// AssetBegin/AssetEnd whatever ignoreAssetBegin is set to.
			return client.request(delegate (Client.NetworkHandler handle) {
				if (callback != null) {
					callback(handle, ToRecentProvideList(handle));
				}
			}, true, "Store", "buyRecommendItem", Client.userObjectID, Client.accessToken, code);
		}

		/// <summary>
		/// 스토어에서 리듬 포인트를 구매 요청합니다.
		/// </summary>
		public static Client.NetworkHandler buyRhythmPoint(Action<Client.NetworkHandler, List<RecentProvide>> callback, short code) {
			// This passes the shared ignoreAssetBegin flag, so a change to that static field
			// alters how this request is handled.
			return client.request(delegate (Client.NetworkHandler handle) {
				if (callback != null) {
					callback(handle, ToRecentProvideList(handle));
				}
			}, ignoreAssetBegin, "Store", "buyRhythmPoint", Client.userObjectID, Client.accessToken, code);
		}

		/// <summary>
		/// 스토어에서 헤드폰을 구매 요청합니다.
		/// </summary>
		public static Client.NetworkHandler buyHeadphone(Action<Client.NetworkHandler, List<RecentProvide>> callback, short code) {
			return client.request(delegate (Client.NetworkHandler handle) {
				if (callback != null) {
					callback(handle, ToRecentProvideList(handle));
				}
			}, ignoreAssetBegin, "Store", "buyHeadphone", Client.userObjectID, Client.accessToken, code);
		}

		/// <summary>
		/// 스토어에서 응원카드를 구매 요청합니다.<br />
		/// 보상으로 주어진 카드들이 우편함으로 직접 도착하기 때문에, API 호출 직후 우편을 갱신해주어야 합니다.
		/// </summary>
		public static Client.NetworkHandler buyCardPack(Action<Client.NetworkHandler, List<RecentProvide>> callback, short code) {
			// The cards arrive in the post box, so the caller has to refresh messages after this
			// returns.
			return client.request(delegate (Client.NetworkHandler handle) {
				if (callback != null) {
					callback(handle, ToRecentProvideList(handle));
				}
			}, true, "Store", "buyCardPack", Client.userObjectID, Client.accessToken, code);
		}

		/// <summary>
		/// 스토어에서 응원카드 인벤토리 확장을 구매 요청합니다
		/// </summary>
		public static Client.NetworkHandler buyInvenExpand(Action<Client.NetworkHandler> callback) {
			// No payload is parsed; the caller reads any result from the handle itself.
			return client.request(delegate (Client.NetworkHandler handle) {
				if (callback != null) {
					callback(handle);
				}
			}, true, "Store", "buyInvenExpand", Client.userObjectID, Client.accessToken);
		}

		/// <summary>
		/// 획득된 다이아 목록을 확인할 수 있는 이벤트 버튼을 숨겨야 할 시간을 UTC Millis로 반환하는 것으로 보입니다.
		/// </summary>
		public static Client.NetworkHandler buyDiamondBegin(Action<Client.NetworkHandler, long?> callback, short code, string clientVersion, Device device) {
			// This begins a diamond purchase. The device is sent as its int value, and the server
			// result is read as a long.
			return client.request(
			(handle) => {
				long? hideEventUtcMillis = null;
				if (handle.isSucceed) {
					// The unboxing cast assumes the result is a boxed long. A null or an int
					// result throws here, so a success without a value is not tolerated.
					hideEventUtcMillis = (long)handle.response.result;
				}
				if (callback != null) {
					callback(handle, hideEventUtcMillis);
				}
			}, ignoreAssetBegin, "Store", "buyDiamondBegin", Client.userObjectID, Client.accessToken, code, clientVersion, (int)device);
		}

		/// <summary>
		/// 영수증을 검증 요청보냅니다.
		/// </summary>
		public static Client.NetworkHandler buyDiamondCheck(Action<Client.NetworkHandler, RecentProvideWithEvents> callback, long purchaseObjectID, string base64EncodedReceipt, Device device) {
			// Receipt verification. purchaseObjectID should be the one tied to the buyDiamondBegin
			// flow, and the receipt is sent exactly as passed, already base64.
			return client.request(delegate (Client.NetworkHandler handle) {
				if (callback != null) {
					callback(handle, ToRecentProvideListWithEvents(handle));
				}
			}, true, "Store", "buyDiamondCheck", Client.userObjectID, Client.accessToken, purchaseObjectID, base64EncodedReceipt, (int)device);
		}

		/// <summary>
		/// 유저가 참여하고 있는 스토어 이벤트들에 대해 최신 상태 정보를 요청합니다.
		/// </summary>
		public static Client.NetworkHandler getPurchaseEvent(Action<Client.NetworkHandler, List<PurchaseEventStatus>> callback) {
			return client.request(delegate (Client.NetworkHandler handle) {
				List<PurchaseEventStatus> purchaseEventStatusList = null;
				// Unlike the other calls this does not check isSucceed, so a failed response that
				// carries a non-null result still gets parsed.
				if (handle.response.result != null) {
					JArray arr = (JArray)handle.response.result;
					purchaseEventStatusList = arr.ToObject<List<PurchaseEventStatus>>();
				}
				if (callback != null) {
					callback(handle, purchaseEventStatusList);
				}
			}, true, "Store", "getPurchaseEvent", Client.userObjectID, Client.accessToken);
		}

		/// <summary>
		/// 유자의 구매 이력 확인 요청 보낸다.
		/// </summary>
		public static Client.NetworkHandler getBuyCount(Action<Client.NetworkHandler, List<RecommendBuyCount>> callback) {
			return client.request(delegate (Client.NetworkHandler handle) {
				List<RecommendBuyCount> buyCountList = null;
				// Only isSucceed is checked. A successful response with a null result leaves arr
				// null, and ToObject then throws.
				if (handle.isSucceed) {
					JArray arr = (JArray)handle.response.result;
					buyCountList = arr.ToObject<List<RecommendBuyCount>>();
				}
				if (callback != null) {
					callback(handle, buyCountList);
				}
			}, false, "Store", "getBuyCount", Client.userObjectID, Client.accessToken);
		}
	}
}
