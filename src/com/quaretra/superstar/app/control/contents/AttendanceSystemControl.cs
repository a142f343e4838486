/*
 * Holds the client-side state of the attendance book in static members and wraps the server
 * attendance calls. Open resets that state and creates the reward buffers. GetAttendanceInfo then
 * passes the server's info to OpenList, which builds the per-day items. CheckAttendance and
 * RequestReplenishment split the returned rewards by tag: the daily ones go to the callback and
 * the consecutive ones stay behind for GetConsecutiveRewardList. Failed requests are turned into
 * CHECK_ATTENDANCE_RESULT codes by ResultAttendanceRequest, and the last open time and today's
 * attendance flag are kept in UserControl.Prefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.model.asset;
using System.Linq;

namespace com.quaretra.superstar.app.control.contents
{
    public class AttendanceSystemControl
    {
        /// <summary>
        /// Both buffers are filled by GetAttendanceRewardList and created in Open, so Open has to
        /// run before any reward request comes back successfully.
        /// </summary>
        private static List<RecentProvide> attendanceRewardList;
        private static List<RecentProvide> consecutiveRewardList;

        /// <summary>
        /// Maps 1 to 12 to the MONTH_TEXT name, e.g. 3 gives "MARCH"; anything outside that range,
        /// such as 0 or 13, gives an empty string.
        /// </summary>
        public static string GetMonthText(int month)
        {
            if (month < 1 || month > 12)
            {
                return string.Empty;
            }

            MONTH_TEXT textCode = (MONTH_TEXT)month;
            return textCode.ToString();
        }

        public enum MONTH_TEXT
	    {
		    JANUARY = 1,
            FEBRUARY = 2,
            MARCH = 3,
            APRIL = 4,
            MAY = 5,
            JUNE = 6,
            JULY = 7,
            AUGUST = 8,

            SEPTEMBER = 9,
            OCTOBER = 10,
            NOVEMBER = 11,
            DECEMBER = 12,
	    }

        /// <summary>
        /// Last info handed to OpenList. ConsecutiveCount, ReplenishItemCount and
        /// RequestReplenishment read it, and Close does not clear it.
        /// </summary>
        private static AttendanceInfo attendanceInfo = null;

        public static int ReplenishCost { get; set; }

        public static bool IsOpened { get; private set; }

        public static Dictionary<int, AttendanceItem> Map { get; private set; }

        public static FastArray<AttendanceItem> DisplayList { get; private set; }

        /// <summary>
        /// Millisecond timestamp kept as a string in prefs; "0" is returned when nothing has been
        /// stored yet.
        /// </summary>
        private static string LastOpenTimeMs
        {
            get { return UserControl.Prefs.GetString("attendance_time", "0"); }
            set { UserControl.Prefs.SetString("attendance_time", value, false); }
        }

        /// <summary>
        /// Reads and writes go through LastOpenTimeMs, so the value is stored at millisecond
        /// precision and anything finer is lost on set.
        /// </summary>
        public static DateTime LastOpenTime
        {
            get { return long.Parse(LastOpenTimeMs).MsToDateTime(); }
            set { LastOpenTimeMs = value.DateTimeToUnixTimeMs().ToString(); }
        }

        /// <summary>
        /// The stored flag counts only while LastOpenTime falls on the current date. On a later
        /// date the flag is first reset to 0 and OpenedToday is returned instead, so a previous
        /// day's attendance is not reported as today's.
        /// </summary>
        public static bool AttendedToday
        {
            get
            {
                // 다른 날, 출석부를 처음 여는 날일 경우
                if (LastOpenTime.Date < TimeControl.CurrentTime.Date)
                {
                    UserControl.Prefs.SetInt("attendance_today", 0, false);
                    return OpenedToday;
                }
                else
                {
                    return UserControl.Prefs.GetInt("attendance_today", 0) == 1;
                }
            }
            set { UserControl.Prefs.SetInt("attendance_today", value ? 1 : 0, false); }
        }

        // 현재 날짜에 출석부를 열었는지 여부
        public static bool OpenedToday { get; set; }

        /// <summary>
        /// Close first drops any earlier Map and DisplayList, then the reward buffers are recreated
        /// empty and OpenedToday is cleared.
        /// </summary>
        public static void Open()
        {
            Close();

            IsOpened = true;
            attendanceRewardList = new List<RecentProvide>(10);
            consecutiveRewardList = new List<RecentProvide>(10);
            OpenedToday = false;
        }

        /// <summary>
        /// Returns null while closed or when the day has no item; days are keyed from 1, not 0.
        /// </summary>
        public static AttendanceItem Find(int day)
        {
            if (IsOpened)
            {
                AttendanceItem data = null;
                if (Map.TryGetValue(day, out data))
                {
                    return data;
                }
            }
            return null;
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
                DisplayList = null;
            }
        }

        /// <summary>
        /// Pairs a day's attendance data, looked up by its day number, with whether that day's
        /// reward has been taken.
        /// </summary>
        public class AttendanceItem
        {
            public AttendanceItem(int day, bool isTakeReward)
            {
                IsTakeReward = isTakeReward;
                Data = AttendanceControl.Find((short)day);
            }

            public AttendanceControl.Data Data { get; private set; }
            public bool IsTakeReward { get; set; }
        }

        /// <summary>
        /// Does nothing unless Open has run. Builds one item per day known to
        /// AttendanceControl.Map, numbered from 1: with 28 days, day 1 takes takeRewardArray[0] and
        /// day 28 takes takeRewardArray[27]. Map and DisplayList hold the same item objects, so
        /// setting IsTakeReward through one shows in the other.
        /// </summary>
        public static void OpenList(AttendanceInfo info)
        {
            if (IsOpened)
            {
                attendanceInfo = info;
                bool[] takeRewardArray = attendanceInfo.GetTakeRewardArray();

                int dayCount = AttendanceControl.Map.Count;
                Map = new Dictionary<int, AttendanceItem>(dayCount);
                DisplayList = new FastArray<AttendanceItem>(dayCount);
                for (int i = 0; i < dayCount; i++)
                {
                    AttendanceItem data = new AttendanceItem(i + 1, takeRewardArray[i]);
                    Map.Add(i + 1, data);
                    DisplayList.Add(data);
                }
            }
        }

        /// <summary>
        /// Reads 0 and ignores writes until OpenList has stored an info.
        /// </summary>
        public static short ConsecutiveCount
        {
            get { return attendanceInfo != null ? attendanceInfo.consecutiveCount : (short)0; }
            set { if (attendanceInfo != null) attendanceInfo.consecutiveCount = value; }
        }

        public static int ReplenishItemCount
        {
            get { return attendanceInfo != null ? attendanceInfo.replenishmentCount : 0; }
        }

        /// <summary>
        /// Clears both shared buffers, then sorts each entry by tag. "attendanceReward" entries go
        /// into the returned list and "attendanceConsecutiveReward" entries go into the buffer read
        /// by GetConsecutiveRewardList; any other tag is dropped. The returned list is the shared
        /// buffer itself, so the next call empties it.
        /// </summary>
        private static List<RecentProvide> GetAttendanceRewardList(List<RecentProvide> list)
        {
            attendanceRewardList.Clear();
            consecutiveRewardList.Clear();

            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].tag == "attendanceReward")
                {
                    attendanceRewardList.Add(list[i]);
                }
                else if (list[i].tag == "attendanceConsecutiveReward")
                {
                    consecutiveRewardList.Add(list[i]);
                }
            }

            return attendanceRewardList;
        }

        /// <summary>
        /// Reflects only the most recent successful CheckAttendance or RequestReplenishment, since
        /// those calls refill the buffer.
        /// </summary>
        public static List<ProvideControl.Data> GetConsecutiveRewardList()
        {
            return ProvideControl.CreateList(consecutiveRewardList);
        }

        public enum CHECK_ATTENDANCE_RESULT
        {
            /* 0 */                Ok = 0,			    // 정상적입니다.				
            /* 1 */                Except,			    // 이유는 모르나 실패하였다.
            /* 2 */                DifferentTime,	    // checkAttendance()의 ClientTime값과 서버에 설정된 Time값이 차이가 큽니다.
            /* 3 */                InvalidDateTime,	// 잘못된 시간 정보 입니다.
            /* 4 */                RequestOnNextday,   // 어제 날짜로 요청을 보내면.. 리턴 에러
            /* 5 */                InvalidAttendanceInfo,


            /* 6 */                NotExistUserInfo,
            /* 7 */                NotExistDailyData,
            /* 8 */                NotExistConsecutiveData,
            /* 9 */                NotExistEventData,
            /* 10 */               NotEnoughDiamond, 
            /* 11 */               AlreadyTakeReward,
        }

        /// <summary>
        /// On success the callback gets Ok and no reward list; the per-day state is read from Map
        /// and DisplayList instead.
        /// </summary>
        public static void GetAttendanceInfo(Action<CHECK_ATTENDANCE_RESULT, List<ProvideControl.Data>> callback)
        {
            Attendance.getAttendanceInfo((handle, info) =>
            {
                // The list is rebuilt from the info of a successful request; a failed one brings
                // none and leaves the last list.
                if (info != null) OpenList(info);

                if (handle.isSucceed)
                {
                    if (callback != null) callback(CHECK_ATTENDANCE_RESULT.Ok, null);
                }
                else
                {
                    ResultAttendanceRequest( handle, callback );
                }
            } );
        }

        /// <summary>
        /// The callback receives only the daily rewards; the consecutive rewards from the same
        /// reply wait in the buffer for GetConsecutiveRewardList.
        /// </summary>
        public static void CheckAttendance(Action<CHECK_ATTENDANCE_RESULT, List<ProvideControl.Data>> callback)
        {
            Attendance.checkAttendance((handle, list) =>
            {
                if(handle.isSucceed)
                {
                    List<ProvideControl.Data> attendanceRewardList = ProvideControl.CreateList(GetAttendanceRewardList( list ));
                    if ( callback != null ) callback( CHECK_ATTENDANCE_RESULT.Ok, attendanceRewardList );
                }
                else
                {
                    ResultAttendanceRequest(handle, callback);
                }
            } );
        }

        public enum USE_COUPON_RESULT
        {
            /* 0 */                Ok = 0,			    // 정상적입니다.				
            /* 1 */                Except,			    // 이유는 모르나 실패하였다.
            /* 2 */                AlreadyUsedCoupon,	// 이미 사용했던 쿠폰.
            /* 3 */                NotExistCoupon,	    // 존재하지 않는 쿠폰.
            /* 4 */                ExpiredCoupon,	    // 기간이 만료된 쿠폰.
            /* 5 */                AlreadyUsedSameCoupon,	// 동일한 쿠폰을 이미 이 유저가 사용했었다.
        }

        /// <summary>
        /// Sends the version, device, current month, current day of month and the chosen day. After
        /// a success with a callback, if the stored info shows no replenishment items left,
        /// ReplenishCost is taken from the local diamond count. For example, 100 diamonds with a
        /// cost of 30 leaves 70, and observers under 503 are then told the amount.
        /// </summary>
        public static void RequestReplenishment(int selectedDay, Action<CHECK_ATTENDANCE_RESULT, List<ProvideControl.Data>> callback)
        {
            Attendance.requestReplenishment((handle, list) =>
            {
                if (handle.isSucceed)
                {
                    List<ProvideControl.Data> attendanceRewardList = ProvideControl.CreateList(GetAttendanceRewardList(list));
                    if (callback != null)
                    {
                        callback(CHECK_ATTENDANCE_RESULT.Ok, attendanceRewardList);
                        // Runs after the callback, so the callback still sees the diamond count
                        // from before the deduction.
                        if ( attendanceInfo.replenishmentCount <= 0 )
                        {
                            UserControl.Diamond -= ReplenishCost;
                            ObserverMap.NotifyObservers( 503, ReplenishCost );
                        }
                    }
                }
                else
                {
                    ResultAttendanceRequest(handle, callback);
                }
            }, VersionControl.VersionString, VersionControl.TargetDevice, TimeControl.CurrentTime.Month, TimeControl.CurrentDayOfMonth, selectedDay);
        }

        /// <summary>
        /// Turns a failed handle code into a result. -12008 and -6001 give NotEnoughDiamond, -12009
        /// gives AlreadyTakeReward, and any other code gives Except; the reward list passed on is
        /// always null.
        /// </summary>
        public static void ResultAttendanceRequest(NetworkHandler handle, Action<CHECK_ATTENDANCE_RESULT, List<ProvideControl.Data>> callback)
        {
            switch (handle.code)
            {
            case -12008:	// 금액이 부족하면 돌려줌.
			case -6001:
				if (callback != null) callback( AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.NotEnoughDiamond, null);
				break;
	        case -12009:
		        if (callback != null) callback( AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.AlreadyTakeReward, null );
		        break;
	        default:
		        if (callback != null) callback( AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.Except, null );
		        break;
            }
        }
    }
}
