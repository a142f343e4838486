using System;
using System.Collections.Generic;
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
using type = com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.client.command
{
    /// <summary>
    /// Each method sends one named server command and hands the parsed reply to the callback; the
    /// callback always runs, success or not, so it must check handle.isSucceed itself.
    /// </summary>
    public class Attendance : ICommand
    {
		/// <summary>
		/// 사용자의 출석 정보를 가져온다.
		/// </summary>
		/// <param name="callback">서버로부터 출석 정보가 전달되면 불리는 Action</param>
        public static NetworkHandler getAttendanceInfo(Action<NetworkHandler, account.AttendanceInfo> callback)
        {
			return client.request ((NetworkHandler handle) => {

				// Stays null on failure, so callers get a null info object together with a failed
				// handle.
				account.AttendanceInfo result = (account.AttendanceInfo)null;
				
				if(handle.isSucceed) {

					Newtonsoft.Json.Linq.JObject _object = (Newtonsoft.Json.Linq.JObject)handle.response.result;
					result = _object.ToObject<account.AttendanceInfo>();
				}

				if(callback != null) {
					
					callback (handle, result);
				}
			}, false, "Attendance", "getAttendanceInfo", Client.userObjectID, Client.accessToken);
        }

		/// <summary>
		/// 사용자의 계정에 누적 출석 보상이 가능하면 가능만큼 적립한다.
		/// </summary>
		/// <param name="callback">요청이 완료되면 불리는 Action. 적립된 보상 목록이 전달된다.</param>
        public static NetworkHandler checkAttendance(Action <NetworkHandler, List<account.RecentProvide>> callback)
        {
			return client.request ((NetworkHandler handle) => {

				List<account.RecentProvide> result = null;
				// A successful reply may carry no result when nothing was credited; the callback
				// then gets a null list rather than an empty one.
				if(handle.isSucceed && handle.response.result != null) {	// 보상이 존재할경우

					Newtonsoft.Json.Linq.JArray _object = (Newtonsoft.Json.Linq.JArray)handle.response.result;
					result = _object.ToObject<List<account.RecentProvide>>();
				}

				if(callback != null) {
				
					callback (handle, result);
				}
			}, false, "Attendance", "checkAttendance", Client.userObjectID, Client.accessToken);
        }

		/// <summary>
		/// 누적 출석 리워드를 적립 한다. 단, 지불 비용을 충족해야 적립된다.
		/// </summary>
		/// <param name="callback">요청이 완료되면 불리는 Action. 적립된 보상 목록이 전달된다.</param>
		/// <param name="months">누적 출석 달</param>
		/// <param name="days">누적 출석 일</param>
		/// <param name="checkingDay">누적 출석을 체크할 날짜</param>
		/// <param name="clientVersion">클라이언트 버전</param>
		/// <param name="device">단말 구분</param>
        public static NetworkHandler requestReplenishment (Action<NetworkHandler, List<account.RecentProvide>> callback, string clientVersion, type.Device device, int months, int days, int checkingDay)
        {
			// The server parameter order differs from this method's signature: months, days and
			// checkingDay come before clientVersion and the device code.
			return client.request ((NetworkHandler handle) => {

				List<account.RecentProvide> result = null;
				if(handle.isSucceed && handle.response.result != null) {	// 보상이 존재할경우

					Newtonsoft.Json.Linq.JArray _object = (Newtonsoft.Json.Linq.JArray)handle.response.result;
					result = _object.ToObject<List<account.RecentProvide>>();
				}

				if(callback != null) {

					callback (handle, result);
				}
			}, false, "Attendance", "requestReplenishment", Client.userObjectID, months, days, checkingDay, clientVersion, (short)device, Client.accessToken);
        }
    }
}
