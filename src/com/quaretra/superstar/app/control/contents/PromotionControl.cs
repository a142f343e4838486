/*
 * Keeps the client's promotion event state and wraps the coupon, reward and status server calls.
 * Open turns each server EventStatus into an EventItem that has seven steps looked up from master
 * data, sorts the list and registers observer handlers. Those handlers add purchase, consumption
 * or play amounts to the Value of matching events. Close clears the list and unregisters the same
 * handlers. Step states come from comparing Value with each step's threshold and taken flag.
 * UseCoupon, GetReward and GetStatus turn the network handler result into enum codes for the
 * caller's callback.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.client;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.master;
using com.quaretra.superstar.client.master.info;
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.resource;

namespace com.quaretra.superstar.app.control.contents
{
	public class PromotionControl
	{
		private const string CLASSNAME = "PromotionControl";

		#region public interface


		/// <summary>
		/// class 이벤트의 내부데이터 관리
		/// </summary>
		public  class  EventStepItem
		{
			/// <summary>
			/// Master-data row for this step's code; its Value is the threshold that the owning
			/// event's Value must reach.
			/// </summary>
			public EventStepControl.Data 		Data 		  {get; private set;}
			/// <summary>
			/// Settable from outside so a caller can mark a step as taken after a reward is
			/// granted.
			/// </summary>
			public bool 						IsTakeReward  {get; set;}
			/// <summary>
			/// One-based position of the step, 1 to 7, given by the EventItem constructor.
			/// </summary>
			public int							Number		  { get; private set;}
			
			public EventStepItem(short code ,bool isTakeReward,int number)
			{
				Data = EventStepControl.Find(code);
				IsTakeReward = isTakeReward;
				Number = number;
			}

			
		}

		/// <summary>
		/// 이벤트데이터
		/// </summary>
		public class EventItem
		{
			/// <summary>
			/// Server status object; the Value setter writes straight into it, so observer
			/// increments change the same EventStatus instance that was passed to Open.
			/// </summary>
			private EventStatus 				Raw			{get; set;}

			public long 						EventID		{get {return Raw.eventID;}}
			public EventControl.Data 			Data 		{get; private set;}
			/// <summary>
			/// True only for the four DAILY_* purchase and consume categories.
			/// </summary>
			public bool							isDailyEvent{get { if (Data.Type == EventCategory.DAILY_PURCHASE_RP ||
																	    Data.Type == EventCategory.DAILY_PURCHASE_DIAMOND ||
																	    Data.Type == EventCategory.DAILY_CONSUME_RP ||
																		Data.Type == EventCategory.DAILY_CONSUME_DIAMOND) return true; return false;}}
			public int 							Value		{
															    get {return Raw.value;}
															    set {Raw.value = value;}
															}
			/// <summary>
			/// refreshAt is in milliseconds and converted through MsToDateTime; IsRefreshStatus
			/// compares this with the current time.
			/// </summary>
			public DateTime 					RefreshTime	{	get { return Raw.refreshAt.MsToDateTime();}}
			/// <summary>
			/// Shown while now is inside the active term; after the term it stays shown until
			/// ExpiredTime only if a reachable, untaken step remains. Example: term ended,
			/// ExpiredTime not reached, Value 50, an untaken step at 30 makes IsReceipt true, so
			/// the event is shown.
			/// </summary>
			public bool							IsShow		{
																get
																{
																	DateTime now = TimeControl.CurrentTime;

																	// 활성화 영역내에 포함될경우 진행중
																	if (Data.ActivatedTerm.Contains(now))
																	{
																		return true;
																	}

																	// 유효기간이 지났거나 수령할 보상이 없을 경우 표시하지 않음
																	if ((Data.ExpiredTime <= now ) || IsReceipt == false)
																	{
																		return false;
																	}

																	return true;
																}
															}
			/// <summary>
			/// Same as IsShow's first check alone: true only inside the active term.
			/// </summary>
			public bool				isIng			{
																get
																{
																	DateTime now = TimeControl.CurrentTime;
																	
																	// 활성화 영역내에 포함될경우 진행중
																	if (Data.ActivatedTerm.Contains(now))
																	{
																		return true;
																	}															
																	return false;
																}
															}
			/// <summary>
			/// True when any untaken step has a threshold at or below Value. Example: Value 40,
			/// steps 10 (taken), 30 (untaken) gives true at the second step.
			/// </summary>
			public bool							IsReceipt	{
																get
																{
																	int count = Step.Count;
																	for (int index = 0; index < count; index++)
																	{
																		EventStepItem item = Step[index];
																		if (item.IsTakeReward == false && item.Data.Value <= Value)
																		{
																			return true;
																		}
																	}

																	return false;
																}
															}

			/// <summary>
			/// True only when every step is taken; with an empty Step list the loop never runs and
			/// it returns true.
			/// </summary>
			public bool				isAllGet			{
															get
															{
																 int count = Step.Count;
																 for (int index = 0; index < count; index++)
																 {
																 	 EventStepItem item = Step[index];
																 	 if (item.IsTakeReward == false)
																 	 {
																 		 return false;
																 	 }
																 }

																 return true;
															}
														}
			public List<EventStepItem> 			Step    	{get; private set;}
			
			/// <summary>
			/// If the master-data lookup yields null, the item keeps an empty Step list; otherwise
			/// seven steps are added in order, so Step[i].Number equals i + 1.
			/// </summary>
			public EventItem(EventStatus raw)
			{
				Raw = raw;
				
				Data = EventControl.Find(raw.eventID);
				Step = new List<EventStepItem>();
				
				// 예외발생 
				if (Data == null)
				{
					return;
				}
				
				Step.Add(new EventStepItem(Data.Step1 ,raw.isTakeReward1 , 1));
				Step.Add(new EventStepItem(Data.Step2 ,raw.isTakeReward2 , 2));
				Step.Add(new EventStepItem(Data.Step3 ,raw.isTakeReward3 , 3));
				Step.Add(new EventStepItem(Data.Step4 ,raw.isTakeReward4 , 4));
				Step.Add(new EventStepItem(Data.Step5 ,raw.isTakeReward5 , 5));
				Step.Add(new EventStepItem(Data.Step6 ,raw.isTakeReward6 , 6));
				Step.Add(new EventStepItem(Data.Step7 ,raw.isTakeReward7 , 7));
			}
			
			
			/// <summary>
			/// Taken is checked before the threshold, so a taken step reports Take even when Value
			/// meets it. Example: Value 40, thresholds 10 (taken), 30, 50 gives Take, Receipt,
			/// None.
			/// </summary>
			public List<REWARD_TYPE> RewardStatus()
			{
				List<REWARD_TYPE> list = new List<REWARD_TYPE>();
				int count = Step.Count;
				
				for (int i = 0; i < count; i++)
				{
					EventStepItem item = Step[i];
					if (item.IsTakeReward)
					{
						list.Add(REWARD_TYPE.Take);
					}
					else
					if (item.Data.Value <= Value)
					{
						list.Add(REWARD_TYPE.Receipt);
					}
					else
					{
						list.Add(REWARD_TYPE.None);
					}
				}
				
				return list;
			}
			
			/// <summary>
			/// Ratio of Value to each step threshold, not clamped, so it can exceed 1. Example:
			/// Value 15, threshold 30 gives 0.5. Float division means a zero threshold yields
			/// infinity or NaN instead of an exception.
			/// </summary>
			public List<float> GetProgress()
			{
				List<float> list = new List<float>();
				foreach (EventStepItem item in Step)
				{
					list.Add((float)Value / (float)item.Data.Value);
				}
				return list;
			}
		}


		public  static int 		CharLength 			= 4;  // 쿠폰길이

		

		public  static bool					IsOpened 				{get; private set;}
		/// <summary>
		/// Null until Open runs and again after Close.
		/// </summary>
		public  static FastArray<EventItem>	EventList				{get; private set;}
		/// <summary>
		/// Reset to false by Open and set to true by a successful UseCoupon.
		/// </summary>
		public  static bool					IsUsed					{get ; set;}			// 쿠폰을 사용하였는지
		public  static int					IsCouponVisible			= 1;					// 쿠폰 레이아웃 출력여부
		
		/// <summary>
		/// 이벤트 데이터 입수
		/// </summary>
		/// <param name="list"></param>
		public static void Open(List<EventStatus> list)
		{
			// Closing first unregisters handlers left from an earlier Open, so each server
			// notification is not applied twice.
			Close();

			IsOpened    		= true;
			IsUsed      		= false;
			
			int count = list.Count;
			EventList = new FastArray<EventItem>(count);
			foreach (EventStatus item in list)
			{
				EventList.Add( new EventItem(item) );
			}
			
			// Orders by ascending Index, then by later StartTime first, then by ascending EventID.
			// Example: equal Index, start times day 2 and day 1 puts the day 2 event first.
			EventList.Sort( (l ,r) => 
			               l.Data.Index     > r.Data.Index     ? 1 : l.Data.Index     < r.Data.Index     ? -1 : 
			               l.Data.StartTime < r.Data.StartTime ? 1 : l.Data.StartTime > r.Data.StartTime ? -1 :
			               l.EventID        > r.EventID        ? 1 : l.EventID        < r.EventID        ? -1 : 0 );
			
			// 서버로부터 알림받을 이벤트등록
			ObserverMap.Regist(501, OnUpdatePurchaseRhythmPoint);
			// Each ID is paired with one handler; Close must unregister exactly these pairs.
			ObserverMap.Regist(502, OnUpdatePurchaseDiamond);
			ObserverMap.Regist(504, OnUpdateConsumeRhythmPoint);
			ObserverMap.Regist(503, OnUpdateConsumeDiamond);
			ObserverMap.Regist(505, OnUpdatePlayCount);
		}


		/// <summary>
		/// 원하는 타입만 찾아준다.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static List<PromotionControl.EventItem> FindEvent(EventCategory type)
		{
			// Returns null when not opened, which every handler checks. The returned list is new,
			// but its items are the same objects as in EventList, so changing their Value changes
			// the stored events.
			if(IsOpened)
			{
				List <PromotionControl.EventItem> list = new List<EventItem>();
				int count = EventList.Count;
				for( int i = 0 ; i < count ; ++i)
				{
					// Null entries are skipped before Data is read.
					if(EventList[i] == null)
						continue;
					else if(EventList[i].Data.Type == type)
						list.Add(EventList[i]);
				}
				return list;
			}
			return null;
		}
		
		
		/// <summary>
		/// 이벤트해지
		/// </summary>
		public static void Close()
		{
			// The guard makes repeated Close calls harmless, and Unregist runs only while the
			// handlers are registered.
			if (IsOpened)
			{
				IsOpened = false;
				EventList = null;
				
				//서버로부터 알림받을 이벤트 해지
				ObserverMap.Unregist(501, OnUpdatePurchaseRhythmPoint);
				ObserverMap.Unregist(502, OnUpdatePurchaseDiamond);
				ObserverMap.Unregist(504, OnUpdateConsumeRhythmPoint);
				ObserverMap.Unregist(503, OnUpdateConsumeDiamond);
				ObserverMap.Unregist(505, OnUpdatePlayCount);
			}
		}
		#endregion
		

		/// <summary>
		/// 이벤트가 있는지 ?
		/// </summary>
		public static bool IsEvent
		{
			get
			{
				// Has no IsOpened check, unlike IsRefreshStatus; it reads the list that Open
				// built.
				return ( 0 < EventList.Count );
			}
		}


		/// <summary>
		/// 갱신시간이 지난게 있는지
		/// </summary>
		public static bool IsRefreshStatus
		{
			get
			{
				// True as soon as any event's refresh time has passed; false when not opened or
				// the list is null.
				DateTime now = TimeControl.CurrentTime;
				if (IsOpened == false || EventList == null)
				{
					return false;
				}
				int count = EventList.Count;
				for (int index = 0; index < count; index++)
				{
					EventItem item = EventList[index];
					if (item != null && item.RefreshTime <= now)
					{
						return true;
					}
				}
				return false;
			}
		}

		#region observer interface
		
		/// <summary>
		/// action is unboxed with (int), so it must carry a boxed int or the cast throws
		/// InvalidCastException. Each purchase or consume handler adds the amount to both the
		/// general and the daily category. Example: buying 100 adds 100 to every PURCHASE_RP and
		/// every DAILY_PURCHASE_RP event.
		/// </summary>
		private static void OnUpdatePurchaseRhythmPoint(int evt ,object action)
		{
			//일반 리듬포인트 구매시
			List<EventItem> list = FindEvent(EventCategory.PURCHASE_RP);
			if(list != null)
			{
				foreach(EventItem item in list)
				{
					item.Value += (int) action;
				}
			}
			//일간 리듬포인트 구매
			List<EventItem> listDaily = FindEvent(EventCategory.DAILY_PURCHASE_RP);
			if(listDaily != null)
			{
				foreach(EventItem item in listDaily)
				{
					item.Value += (int) action;
				}
			}
		}

		private static void OnUpdatePurchaseDiamond(int evt, object action)
		{
			//일반 다이아몬드 구매
			List<EventItem> list = FindEvent(EventCategory.PURCHASE_DIAMOND);
			if(list !=null)
			{
				foreach(EventItem item in list)
				{
					item.Value += (int)action;
				}
			}
			//일간 다이아몬드 구매
			List<EventItem> listDaily = FindEvent(EventCategory.DAILY_PURCHASE_DIAMOND);
			if(listDaily != null)
			{
				foreach(EventItem item in listDaily)
				{
					item.Value += (int) action;
				}
			}
		}

		private static void OnUpdateConsumeRhythmPoint(int evt,object action)
		{
			//일반 리듬포인트 소비
			List<EventItem> list = FindEvent(EventCategory.CONSUME_RP);
			if(list !=null)
			{
				foreach(EventItem item in list)
				{
					item.Value += (int) action;
				}
			}
			//일간 리듬포인트 소비
			List<EventItem> listDaily = FindEvent(EventCategory.DAILY_CONSUME_RP);
			if(listDaily != null)
			{
				foreach(EventItem item in listDaily)
				{
					item.Value += (int) action;
				}
			}
		}

		private static void OnUpdateConsumeDiamond(int evt,object action)
		{
			//일반 다이아몬드 소비
			List<EventItem> list = FindEvent(EventCategory.CONSUME_DIAMOND);
			if(list !=null)
			{
				foreach(EventItem item in list)
				{
					item.Value += (int) action;
				}
			}
			//일간 다이아몬드 소비
			List<EventItem> listDaily = FindEvent(EventCategory.DAILY_CONSUME_DIAMOND);
			if(listDaily != null)
			{
				foreach(EventItem item in listDaily)
				{
					item.Value += (int) action;
				}
			}
		}

		/// <summary>
		/// Ignores action and adds exactly 1 per notification to each PLAY event.
		/// </summary>
		private static void OnUpdatePlayCount(int evt, object action)
		{
			//플레이 회수
			List<EventItem> list = FindEvent(EventCategory.PLAY);
			if(list !=null)
			{
				foreach(EventItem item in list)
				{
					item.Value += 1;
				}
			}
		}
		#endregion

		/// <summary>
		/// Counts events whose IsShow is true; it reads EventList without an IsOpened check.
		/// </summary>
		public static int getShowCount()
		{
			int cnt = 0;
			for(int i = 0 ; i < EventList.Count ; i++)
			{
				if(EventList[i].IsShow)
					cnt++;
			}

			return cnt;
		}
		#region command interface
		
		/// <summary>
		/// 쿠폰을 주운다
		/// </summary>
		/// <param name="number">쿠폰번호</param>
		/// <param name="callback">콜백</param>
		public static void UseCoupon(string number, Action<USE_COUPON_RESULT> callback)
		{
			// On success, MessageControl.IsNewMark and IsUsed are set before the callback runs.
			// The coupon number is passed as the last argument of the request.
			Promotion.useCoupon(
				(NetworkHandler handle) =>
				{
					if (handle.isSucceed)
					{
						MessageControl.IsNewMark = true;
						IsUsed = true;
						
						if (callback != null)
						{
							callback(USE_COUPON_RESULT.Ok);
						}
					}
					else
					{
						// Failure codes not listed here are reported to the caller as Except.
						switch (handle.code)
						{
						// Each known server code maps to its own result value; a null callback
						// means the result is dropped.
						case -9000:
							if (callback != null)
							{
								callback(USE_COUPON_RESULT.AlreadyUsedCoupon);
							}
							break;
							
						case -9001:
							if (callback != null)
							{
								callback(USE_COUPON_RESULT.NotExistCoupon);
							}
							break;
							
						case -9002:
							if (callback != null)
							{
								callback(USE_COUPON_RESULT.ExpiredCoupon);
							}
							break;
						case -9005:
							if (callback != null)
							{
								callback(USE_COUPON_RESULT.AlreadyUsedSameCoupon);
							}
							break;
						default:
							if (callback != null)
							{
								callback(USE_COUPON_RESULT.Except);
							}
							break;
						}
					}
				},
				number
			);
		}
		
		/// <summary>
		/// 쿠폰을 받은경우 반환 리턴값
		/// </summary>
		public enum USE_COUPON_RESULT
		{
			/// <summary>
			/// 성공(다이아몬드)가 추가됨
			/// </summary>
			Ok,
			
			/// <summary>
			/// 실패(에러가 떳을경우)
			/// </summary>
			Except,
			
			/// <summary>
			/// 이미 사용한 쿠폰
			/// </summary>
			AlreadyUsedCoupon,
			
			/// <summary>
			/// 쿠폰이 존재하지 않음
			/// </summary>
			NotExistCoupon,
			
			/// <summary>
			/// 쿠폰이 기간만료됨
			/// </summary>
			ExpiredCoupon,
			
			/// <summary>
			/// 같은 번호의 쿠폰을 이미 사용하였음
			/// </summary>
			AlreadyUsedSameCoupon
		}

		/// <summary>
		/// 이벤트 보상을 받는다.
		/// <param name="eventID"> 이벤트 ID </param>
		/// <param name="step">  단계에따라 보상을 지급함</param>
		/// </summary>
		public static void GetReward(long eventID,short step, Action<GET_REWARD_RESULT ,List<ProvideControl.Data>> callback)
		{
			// On success the RecentProvide list is converted through ProvideControl.CreateList. On
			// failure the callback gets a null list. No step's IsTakeReward is changed here.
			Promotion.getReward(
				(NetworkHandler handle, List<RecentProvide> list ) =>
				{
					List<ProvideControl.Data> provData = null;
					if (handle.isSucceed)
					{
						provData = ProvideControl.CreateList(list);
						if (callback != null)
						{
							callback(GET_REWARD_RESULT.Ok , provData);
						}
					}
					else
					{
						if (callback != null)
						{
							callback(GET_REWARD_RESULT.Except , provData );
						}
					}
				},
				eventID, step
			);
		}
		
		/// <summary>
		/// 받은 보상의 리턴값
		/// </summary>
		public enum  GET_REWARD_RESULT
		{
			Ok,
			Except,
		} ;

		/// <summary>
		/// 이벤트 정보를 갱신한다.
		/// </summary>
		/// <param name="callback">콜백(실패 및 성공 반환)</param>
		public static void GetStatus(Action<GET_STATUS_RESULT> callback)
		{
			// The status list given to the handler is not used here; only success or failure
			// reaches the callback.
			Promotion.getStatus(
				(NetworkHandler handle, List<EventStatus> list ) =>
				{
					if (handle.isSucceed)
					{
						if (callback != null)
						{
							callback(GET_STATUS_RESULT.Ok);
						}
					}
					else
					{
						if (callback != null)
						{
							callback(GET_STATUS_RESULT.Except);
						}
					}
				}
			);
		}
		
		/// <summary>
		/// 서버로부터 정보를 받을 경우 반환리턴값
		/// </summary>
		public enum GET_STATUS_RESULT
		{
			Ok,
			Except,
		} ;
		
		/// <summary>
		/// Per-step states produced by RewardStatus, one entry per step in Step order.
		/// </summary>
		public enum REWARD_TYPE
		{
			/// <summary>
			/// 필수값을 만족하지 못함
			/// </summary>
			None                    = 0,
			
			/// <summary>
			/// 필수값을 만족해 보상수령이 가능함
			/// </summary>
			Receipt                 = 1,
			
			/// <summary>
			/// 보상을 받음
			/// </summary>
			Take                    = 2,
		}
	
		#endregion
	}
}
