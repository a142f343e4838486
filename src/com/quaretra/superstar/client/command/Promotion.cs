using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static com.quaretra.superstar.client.Client;
using app = com.quaretra.superstar.app;
using prefs = com.quaretra.superstar.app.preferences;
using client = com.quaretra.superstar.client;
using account = com.quaretra.superstar.client.model.account;
using container = com.quaretra.superstar.client.model.container;
using asset = com.quaretra.superstar.client.model.asset;
using stage = com.quaretra.superstar.client.model.stage;

namespace com.quaretra.superstar.client.command
{
    /// <summary>
    /// Promotion commands all pass true as the client.request flag.
    /// </summary>
    public class Promotion : ICommand
    {
        public Promotion() : base()
        {

        }
		
		/// <summary>
		/// 유통사에서 사용하는 이벤트 코드를 입력하면 이벤트 보상 테이블의 발송 목록을 불러와 우편함에 추가합니다.
		/// </summary>
		/// <param name="callback">우편함에 삽입한 후 호출합니다.</param>
		/// <param name="number">이벤트 번호 8자리</param>
        public static NetworkHandler useCoupon(Action<NetworkHandler> callback, string number)
        {
            return client.request(delegate(NetworkHandler handle)
            {
                if (callback != null)
                {
                    callback(handle);
                }
            }, true, "Promotion", "useCoupon", Client.userObjectID, Client.accessToken, number);
        }
		
		/// <summary>
		/// 등록된 이벤트의 보상을 요청합니다
		/// </summary>
		/// <param name="callback">우편함에 삽입된 메일로 삽입하고 종료합니다. 보상 받을 아이템의 수행부는 아이템 사용 api를 따릅니다</param>
		/// <param name="eventID">현재 유지중인 이벤트의 코드</param>
		/// <param name="step">계단식 보상 지급인 경우의 단계 필드</param>
        public static NetworkHandler getReward(Action<NetworkHandler, System.Collections.Generic.List<account.RecentProvide>> callback, long eventID, short step)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                System.Collections.Generic.List<account.RecentProvide> result = null;
                // Only isSucceed is checked here, so a null result on success would fail at the
                // cast.
                if (handle.isSucceed)
                {
                    JArray _object = (JArray)handle.response.result;
                    result = _object.ToObject<System.Collections.Generic.List<account.RecentProvide>>();
                }

                if (callback != null)
                {
                    callback(handle, result);
                }
            }, true, "Promotion", "getReward", Client.userObjectID, Client.accessToken, eventID, step);
        }

		/// <summary>
		/// 진행중인 이벤트 리스트와 이벤트의 현 단계를 불러옵니다
		/// </summary>
		/// <param name="callback">서버 응답 Callback</param>
        public static NetworkHandler getStatus(Action<NetworkHandler, System.Collections.Generic.List<account.EventStatus>> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                System.Collections.Generic.List<account.EventStatus> result = null;
                if (handle.isSucceed)
                {
                    JArray _object = (JArray)handle.response.result;
                    result = _object.ToObject<System.Collections.Generic.List<account.EventStatus>>();
                }

                if (callback != null)
                {
                    callback(handle, result);
                }
            }, true, "Promotion", "getStatus", Client.userObjectID, Client.accessToken);
        }
    }
}
