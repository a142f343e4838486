/*
 * Runs the client side of the shop. Real-money purchases go through SSP and server receipt checks,
 * and in-game purchases spend diamonds or rhythm points through Store requests. It also refreshes
 * purchase-event counts and per-item buy counts. An in-app purchase flows through four steps. A
 * begin request returns a purchase object id. SSP then supplies a receipt, and a check request
 * sends that receipt base64-encoded. Granted items and events collect in shared static lists until
 * IAP_Close hands them to the caller and empties them. Open and Close manage a generation counter,
 * CountMap and the SKU-to-API registrations, and Close also drops those registrations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.type;
using model = com.quaretra.superstar.client.model;

namespace com.quaretra.superstar.app.control.contents
{
public class StoreControl
{
public enum TYPE {
	  Diamond,
	  RhythmPoint,
	  Haedphone,
	  Card,
	  CardInvenExpand
	}

	/// <summary>
	/// Ok is zero and every failure has its own negative value. IAP_ParseResultValue picks the
	/// value, and Except is its fallback for any state or reason it does not match.
	/// </summary>
	public enum IAP_RESULT {
		Ok								= 0,
		Cancel							= -21001,
		AlreadyReceived					= -21000,
		NetworkExcept					= -20999,
		InvalidPurchaseExcept			= -20998,
		IapUnavailableExcept			= -20997,
		IapStoreFailedExcept			= -20996,
		IapAppleExcept_BadJson			= -20995,
		IapAppleExcept_BadData			= -20994,
		IapAppleExcept_InvalidReceipt	= -20993,
		IapAppleExcept_InvalidSharedSecretKey		= -20992,
		IapAppleExcept_InvalidReceiveServer			= -20991,
		IapAppleExcept_Subscription					= -20990,
		IapGoogleExcept_GoogleIabV3AlreadyOwned		= -20989,
		NotImplementedExcept					= -20988,
		ApiNotImplementedExcept					= -20987,
		Except									= -20986,
	}
	
	/// <summary>
	/// Buy reports CashShortageExcept for a lack of diamonds and GoldShortageExcept for a lack of
	/// rhythm points, both from its local pre-check and from server codes.
	/// </summary>
	public enum BUY_RESULT {
		Ok,
		CashShortageExcept,
		GoldShortageExcept,
		ItemUpdateExcept,
		NotEnoughBuyCountExcept,
		Except
	}

	public enum CARDINVEN_RESULT {
		Ok,
		Except
	}

	public enum READ_PRODUCT_INFOS_RESULT {
		Ok,
		Except
	}
	
	public enum GET_FIRST_PURCHASE_STATUS_RESULT {
		Ok,
		Except
	}
	public enum GET_BUY_COUNT_RESULT {
		Ok,
		Except
	}
		
    private const  string CLASSNAME						= "StoreControl";
	/// <summary>
	/// Each Open increments this. Product-read tasks capture the value and treat any later change
	/// as cancellation.
	/// </summary>
	private static int    Generation					= 0;
	
	public static bool IsOpened
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Open calls Close first, so reopening discards the old CountMap and the API registrations
	/// before the new generation starts.
	/// </summary>
	public static void Open()
	{		
		Close();
		
		IsOpened = true;
		++Generation;
		
        CountMap = new Dictionary<short, long>();		
	}
	
	/// <summary>
	/// Close does nothing while already closed. Because it clears the API registrations, callers
	/// must call PutApiInfo again after the next Open.
	/// </summary>
	public static void Close()
	{
		if (IsOpened)
		{
			IsOpened = false;
			CountMap = null;
			ClearApiInfo();
		}
	}
	
	/// <summary>
	/// This is null while closed. GetBuyCount fills it, keyed by item code.
	/// </summary>
	public static Dictionary <short, long> CountMap
	{
		get;
		private set;
	}	
				
	/// <summary>
	/// The IsOpened test keeps the lookup off the null map. A closed store and an unknown code both
	/// yield 0.
	/// </summary>
	public static long FindCount(short code)
	{
		long value;
		if (IsOpened && CountMap.TryGetValue(code, out value))
			return value;
		return 0;
	}
	
	public static bool	IapEnabled 
	{
		get { return SSP.IsAvailable; }
	}
	
	/// <summary>
	/// The signal reports cancellation once Open has run again after this call. The task then ends
	/// without invoking the callback.
	/// </summary>
	public static void StartReadProductInfos(float timeout, Action<READ_PRODUCT_INFOS_RESULT> callback)
	{
		int gen = Generation;
		CoroutineTaskManager.AddTask(OnStartReadProductInfosTask(new CancellableSignal(() => { return gen != Generation; }), timeout, callback));
	}
	
	/// <summary>
	/// Every diamond SKU is pushed to SSP before the read starts. The SSP completion callback
	/// clears isWait, and the loop polls it once per yield.
	/// </summary>
	private static IEnumerator OnStartReadProductInfosTask(CancellableSignal signal, float timeout, Action<READ_PRODUCT_INFOS_RESULT> callback)
	{
		bool	isWait		= true;
		bool	isSucceed	= false;

		foreach (DiamondStoreControl.Data data in DiamondStoreControl.Map.Values)
			SSP.PushSku(data.Sku);
		
		SSP.StartReadProductInfos(timeout,
		delegate(bool isExcept)
		{
			isWait		= false;
			isSucceed	= !isExcept;
		});
		
		// A cancellation seen at either check ends the task silently, so a reopen during the wait
		// leaves the caller with no result.
		yield return 0;
		if (CancellableSignal.IsCanceled(signal))
			yield break;

		while (isWait)
		{
			yield return 0;
			if (CancellableSignal.IsCanceled(signal))
				yield break;
		}

		if (null != callback)
			callback(isSucceed ? READ_PRODUCT_INFOS_RESULT.Ok : READ_PRODUCT_INFOS_RESULT.Except);
	}	
	
	/// <summary>
	/// The store's own symbol and localized amount are used when SSP has a price for the SKU.
	/// Otherwise the symbol comes from a localized string and the amount from the table price. The
	/// data argument is only read.
	/// </summary>
	public static void GetLocalizedPriceString(ref DiamondStoreControl.Data data, out string symbol, out string price)
	{
		SSP.PriceInfo priceInfo = SSP.GetPrice(data.Sku);
		symbol	= String.Empty;
		price	= String.Empty;
		if (null != priceInfo)
		{
			symbol	= priceInfo.Symbol;
			price	= priceInfo.LocalizedAmount;
		}
		else
		{
			symbol	= LocaleControl.GetString(62503013);
			price	= data.Price.ToCommaSeparatedString();
		}
	}
	
	
	/** @brief 購入ストアAPI共通
     */
    private static List<ProvideControl.Data> keepProvideList		= new List<ProvideControl.Data>();
    /// <summary>
    /// This list, with keepProvideList, accumulates grants and events from every check response in
    /// one flow. An incomplete-transaction run with several receipts adds all of them here.
    /// </summary>
    private static List<short>               keepEventList			= new List<short>();

	
	/// <summary>
	/// The provide list is copied and the events converted to an array before clearing. The
	/// callback therefore gets a snapshot that the next flow's Clear cannot change.
	/// </summary>
	private static void IAP_Close(IAP_RESULT ret, int responseCode, Action<IAP_RESULT, int, List<ProvideControl.Data>, short[]> resultCallback)
	{
		List<ProvideControl.Data>	list	= new List<ProvideControl.Data>(keepProvideList);
		keepProvideList.Clear();

		short[]	events	= keepEventList.ToArray();
		keepEventList.Clear();
		
		if (null != resultCallback)
			resultCallback(ret, responseCode, list, events);
	}
	
	/// <summary>
	/// The lists are cleared first, then the begin request runs. When begin fails, the flow closes
	/// with Except and code -1 without starting an SSP purchase.
	/// </summary>
	private static void IAP_StartPurchase
	(
		BeginFunc beginFunc,
		CheckFunc checkFunc,
		short     code,
		String    sku,
		Action<IAP_RESULT, int, List<ProvideControl.Data>, short[]> resultCallback)
	{
		keepProvideList.Clear();
		keepEventList.Clear();
		
		IAP_CallBegin(beginFunc, code, (long? purchaseObjectId) =>
		{
			if (purchaseObjectId != null)
			{
				SSP.StartPurchase(
					sku,
					purchaseObjectId.ToString(),
					delegate(String sku_, bool incompletePurchase, Byte[] receipt, SSP.OnResponseFromGameServerCallback responseCallback)
					{
						// The check result is merged into the keep lists. The server code is then
						// translated and passed back to SSP through responseCallback. The final
						// outcome arrives later in the second delegate.
						IAP_CallCheck(checkFunc, (long) purchaseObjectId, receipt, delegate(int responseCode, List<ProvideControl.Data> provideList, short[] events)
						{
							if (null != provideList && 0 < provideList.Count)
								keepProvideList.AddRange(provideList);
							if (null != events && 0 < events.Length)
								keepEventList.AddRange(events);
							
							SSP.Response response = IAP_ParseCheckCode(responseCode);
							responseCallback(response, responseCode);
						});
					},
					delegate(SSP.Result result)
					{
						// The SSP result becomes an IAP_RESULT, and the server response code it
						// carries is passed on with the collected lists.
						IAP_RESULT ret = IAP_ParseResultValue(result);
						IAP_Close(ret, result.gameServerRespondeCode, resultCallback);
					}
				);
			}
			else
			{
				IAP_Close(IAP_RESULT.Except, -1, resultCallback);
			}
		});
	}

	/// <summary>
	/// The id is passed on only when the request succeeded and the id is zero or more. Every other
	/// case passes null, which the callers turn into Except.
	/// </summary>
	private static void IAP_CallBegin(BeginFunc beginFunc, short code, Action<long?> nextStep)
	{
		beginFunc(
				delegate(Client.NetworkHandler handle, long? purchaseObjectId)
				{
					if (handle.isSucceed && -1 < purchaseObjectId.Value)
					{
						nextStep(purchaseObjectId);
					}
					else
					{
						nextStep(null);
					}
				},
				code,
				VersionControl.VersionString,
				VersionControl.TargetDevice
				);
	}

	/// <summary>
	/// The raw receipt bytes are sent as base64 with a 60 timer. On failure, handle.code is
	/// forwarded with null lists, so grants are built and observers notified only on success.
	/// </summary>
	private static void IAP_CallCheck(CheckFunc checkFunc, long purchaseObjectId, Byte[] receipt, Action<int, List<ProvideControl.Data>, short[]> nextStep)
	{
		string base64EncodedReceipt = Convert.ToBase64String(receipt);
				
		checkFunc(
				delegate(Client.NetworkHandler handle, client.model.account.RecentProvideWithEvents recentProvideWithEvents)
				{
					if (handle.isSucceed)
					{
						List<ProvideControl.Data> provideList = IAP_GenerateProvideList(recentProvideWithEvents.recentProvidedList);
						nextStep(handle.code, provideList, recentProvideWithEvents.effectedEvent);
											
					}
					else
					{
						nextStep(handle.code, null, null);
					}
				},
				purchaseObjectId,
				base64EncodedReceipt,
				VersionControl.TargetDevice).setTimer(60, -1);
	}
	
	/// <summary>
	/// Each diamond grant sends REWARD_TO_DIAMOND with its quantity. For example, grants of 100 and
	/// 50 produce two notifications, 100 and then 50. NORMAL_EVENTS fires once even when the list
	/// is null.
	/// </summary>
	private static List<ProvideControl.Data> IAP_GenerateProvideList(List<client.model.account.RecentProvide> list)
	{
		List<ProvideControl.Data> provideList	= ProvideControl.CreateList(list);
		if (null != provideList)
		{
			foreach (ProvideControl.Data data in provideList)
			{
                switch (data.ItemType)
				{
				case ItemCategory.DIAMOND: //ダイヤ
					ObserverMap.NotifyObservers(ObserverMap.NOTIFY_ID.REWARD_TO_DIAMOND, data.Quantity);
					break;
				}
			}
		}

		ObserverMap.NotifyObservers(ObserverMap.NOTIFY_ID.NORMAL_EVENTS, null);
		
		return provideList;
	}
	
	/// <summary>
	/// Any code of zero or more is Success, and the listed codes map to Duplicate or
	/// InvalidPurchase. For example, -6009 gives DuplicateExcept. An unlisted code such as -7000
	/// gives NetworkExcept, or InvalidPurchaseExcept when forceFinish is set.
	/// </summary>
	private static SSP.Response IAP_ParseCheckCode(int responseCode, bool forceFinish = false)
	{
		if (0 <= responseCode)
			return SSP.Response.Success;
		
		switch (responseCode)
		{
		case -6009:				// -6009 コンテンツが取得不能、もしくは無料課金でなかった場合、もしくは消費済みの場合
			return SSP.Response.DuplicateExcept;
		case -6030:				// -6030 アプリケーションチェックに失敗した
		case -6027:				// -6027 iOS 受け取り情報が不正
		case -6026:				// -6026 iOS SharedSecret Key間違い
		case -6025:				// -6025 iOS 受け取り情報から取得したレシートが不正
		case -6024:				// -6024 iOS 受け取り情報のJSON形式が不正
		case -6023:				// -6023 iOS 受け取り情報が不正
		case -6019:				// -6019 Recommendが二重設定されているため
			return SSP.Response.InvalidPurchaseExcept;
		default:
			if (forceFinish)	// こちらに入ってきた時に強制的に終了させる場合
				return SSP.Response.InvalidPurchaseExcept;
			return SSP.Response.NetworkExcept;
		}
	}
	
	/// <summary>
	/// The nested switches descend from state to system reason to verify reason. Any unmatched
	/// value falls through to the final Except.
	/// </summary>
	private static IAP_RESULT IAP_ParseResultValue(SSP.Result result)
	{
		switch (result.state)
		{
		case SSP.ResultState.Success:
			return IAP_RESULT.Ok;
		case SSP.ResultState.Canceled:
			return IAP_RESULT.Cancel;
		case SSP.ResultState.Duplicated:
			return IAP_RESULT.AlreadyReceived;
		case SSP.ResultState.NetworkExcept:
			return IAP_RESULT.NetworkExcept;
		case SSP.ResultState.InvalidPurchaseExcept:
			return IAP_RESULT.InvalidPurchaseExcept;
		case SSP.ResultState.IapSystemExcept:
			switch (result.iapSystemExceptReason)
			{
			case SSP.IapSystemExceptReason.Unavailable:
				return IAP_RESULT.IapUnavailableExcept;
			case SSP.IapSystemExceptReason.StoreFailed:
				return IAP_RESULT.IapStoreFailedExcept;
			case SSP.IapSystemExceptReason.VerifyFailed:
				switch (result.verifyFailedReason)
				{
				case SSP.VerifyFailedReason.BadJson:
					return IAP_RESULT.IapAppleExcept_BadJson;
				case SSP.VerifyFailedReason.BadData:
					return IAP_RESULT.IapAppleExcept_BadData;
				case SSP.VerifyFailedReason.InvalidReceipt:
					return IAP_RESULT.IapAppleExcept_InvalidReceipt;
				case SSP.VerifyFailedReason.InvalidSharedSecretKey:
					return IAP_RESULT.IapAppleExcept_InvalidSharedSecretKey;
				case SSP.VerifyFailedReason.InvalidReceiveServer:
					return IAP_RESULT.IapAppleExcept_InvalidReceiveServer;
				case SSP.VerifyFailedReason.Subscription:
					return IAP_RESULT.IapAppleExcept_Subscription;
				case SSP.VerifyFailedReason.GoogleIabV3AlreadyOwned:
					return IAP_RESULT.IapGoogleExcept_GoogleIabV3AlreadyOwned;
				}
				break;
			}
			break;
		}
		return IAP_RESULT.Except;
	}
	
	/// <summary>
	/// Both signatures are the shape of the Store request methods that PutApiInfo registers and
	/// BuyDiamond passes in.
	/// </summary>
	public delegate Client.NetworkHandler BeginFunc(Action<Client.NetworkHandler, long?> callback, short code, String clientVersion, client.model.type.Device device);
	public delegate Client.NetworkHandler CheckFunc(Action<Client.NetworkHandler, client.model.account.RecentProvideWithEvents> callback, long purchaseObjectID, String base64EncodedReceipt, client.model.type.Device device);

    ///! 未処理の課金情報追加
    private struct StoreApiInfo
    {
        public short     code;
        public BeginFunc beginFunc;
        public CheckFunc checkFunc;
    }

    /// <summary>
    /// Registrations are keyed by SKU and used only by UpdateIncompleteTransaction. PutApiInfo uses
    /// Add, so registering the same SKU twice throws.
    /// </summary>
    private static Dictionary<String, StoreApiInfo> apiInfo			= new Dictionary<String, StoreApiInfo>();
	
	public static void PutApiInfo(String sku, short code, BeginFunc beginFunc, CheckFunc checkFunc)
	{
		apiInfo.Add(sku, new StoreApiInfo() { code = code, beginFunc = beginFunc, checkFunc = checkFunc });
	}
	
	public static void ClearApiInfo()
	{
		apiInfo.Clear();
	}

	/// <summary>
	/// Receipts SSP still holds are replayed through the begin and check requests registered for
	/// their SKU. forceFinish makes unrecognised check codes count as invalid instead of network
	/// errors.
	/// </summary>
	public static void UpdateIncompleteTransaction(Action<IAP_RESULT, int, List<ProvideControl.Data>, short[]> resultCallback, bool forceFinish = false)
	{
		keepProvideList.Clear();
		keepEventList.Clear();
		
		SSP.StartIncompletePurchase(
			// 購入レシート処理
			delegate(String sku, bool incompletePurchase, Byte[] receipt, SSP.OnResponseFromGameServerCallback responseCallback)
			{
				StoreApiInfo apiInfo;
				if (!StoreControl.apiInfo.TryGetValue(sku, out apiInfo))
				{
					// An unregistered SKU closes the flow immediately with ApiNotImplementedExcept
					// and code 0. Its responseCallback is not called.
					IAP_Close(IAP_RESULT.ApiNotImplementedExcept, 0, resultCallback);
					return;
				}

				// The captured registration supplies the begin and check requests, the same two
				// steps IAP_StartPurchase uses for a fresh purchase.
				IAP_CallBegin(apiInfo.beginFunc, apiInfo.code, (long? purchaseObjectId) =>
				{
					if (purchaseObjectId != null)
					{
						IAP_CallCheck(apiInfo.checkFunc, (long) purchaseObjectId, receipt, (int responseCode, List<ProvideControl.Data> provideList, short[] events) =>
						{
							if (null != provideList && 0 < provideList.Count)
								keepProvideList.AddRange(provideList);
							if (null != events && 0 < events.Length)
								keepEventList.AddRange(events);
							
							SSP.Response response = IAP_ParseCheckCode(responseCode, forceFinish);
							responseCallback(response, responseCode);
						});
					}
					else
					{
						IAP_Close(IAP_RESULT.Except, -1, resultCallback);
					}
				});
			},
			delegate(SSP.Result result)
			{
				IAP_RESULT ret = IAP_ParseResultValue(result);
				IAP_Close(ret, result.gameServerRespondeCode, resultCallback);
			},
			10,
			true
		);
	}


	/** @brief 購入処理
     */
	public static void BuyDiamond(DiamondStoreControl.Data data, Action<IAP_RESULT, int, List<ProvideControl.Data>, short[]> callback)
	{
		// Diamond purchases use the fixed diamond begin and check requests, with the code and SKU
		// taken from the table row.
		IAP_StartPurchase(Store.buyDiamondBegin, Store.buyDiamondCheck, data.Code, data.Sku, callback);
	}
	
	private enum CASH_TYPE	// お金の種類、Diamond(購入時に必要なダイヤ)、RhythmPoint(購入時に必要なリズムポイント)
	{
		Diamonds,			// ダイヤ
		RhythmPoint,		// リズムポイント
	}

    private delegate Client.NetworkHandler buyFunc(Action<Client.NetworkHandler, List<client.model.account.RecentProvide>> callback, short code);
    /// <summary>
    /// The balance is checked locally before any request. For example, 50 diamonds against a price
    /// of 100 reports CashShortageExcept with -32201 and sends nothing. On server success the price
    /// is deducted locally and observers are told.
    /// </summary>
    private static void Buy(buyFunc func, short code, int price, CASH_TYPE cashType, Action<BUY_RESULT, int, List<ProvideControl.Data>> callback, float timer = 60)
	{
		// OPTV-123327:ダイヤが無い状態でもMoney画面が起動してしまうため応急処置
        if (cashType == CASH_TYPE.Diamonds)
		{
            if (UserControl.Diamond < price)
		    {
                if (null != callback)
                    callback(BUY_RESULT.CashShortageExcept, -32201, null);
                return;
		    }
		}
        if (cashType == CASH_TYPE.RhythmPoint)
		{
            if (UserControl.RhythmPoint < price)
		    {
                if (null != callback)
                    callback(BUY_RESULT.GoldShortageExcept, -32202, null);
                return;
		    }
		}
		
		// The handler maps known server failure codes to BUY_RESULT values, and anything else
		// becomes Except.
		func(
			delegate(Client.NetworkHandler handle, List<client.model.account.RecentProvide> list)
			{
				if (handle.isSucceed)
				{
					List<ProvideControl.Data> provideList	= ProvideControl.CreateList(list);
					
					switch (cashType)
					{
					case CASH_TYPE.Diamonds:
						// The local balance is reduced only after the server confirms the
						// purchase.
						UserControl.Diamond		-= price;
						ObserverMap.NotifyObservers(ObserverMap.NOTIFY_ID.CONSUME_TO_DIAMOND, price);
						break;
					case CASH_TYPE.RhythmPoint:
						UserControl.RhythmPoint	-= price;
						ObserverMap.NotifyObservers(ObserverMap.NOTIFY_ID.CONSUME_TO_GOLD, price);
						break;
					}
					
					if (null != callback)
						callback(BUY_RESULT.Ok, handle.code, provideList);
					
				}
				else
				{
					switch (handle.code)
					{
					 case -6001: // 購入に必要なお金が足りません
						if (null != callback)
							callback(BUY_RESULT.CashShortageExcept, handle.code, null);
						break;
					 case -6004: // 購入に必要なお金が足りません
						if (null != callback)
							callback(BUY_RESULT.GoldShortageExcept, handle.code, null);
						break;
					 case -6007: // アイテムに変更があった
						if (null != callback)
							callback(BUY_RESULT.ItemUpdateExcept, handle.code, null);
						break;
					 case -6018: // 個数制限のあるアイテムの場合所有個数が制限を超えています
						if (null != callback)
							callback(BUY_RESULT.NotEnoughBuyCountExcept, handle.code, null);
						break;
					 default:
						if (null != callback)
							callback(BUY_RESULT.Except, handle.code, null);
						break;
					}
				}
			},
			code).setTimer(timer, -1);
	}
	
	public static void BuyRhythmPoint(RhythmPointStoreControl.Data data, Action<BUY_RESULT, int, List<ProvideControl.Data>> callback)
	{
		// Rhythm points are bought with diamonds, so the diamond balance is the one checked and
		// charged.
		Buy(Store.buyRhythmPoint, data.Code, data.Price, CASH_TYPE.Diamonds, callback);
	}

	public static void BuyHeadphone(HeadphoneStoreControl.Data data, Action<BUY_RESULT, int, List<ProvideControl.Data>> callback)
	{
		Buy(Store.buyHeadphone, data.Code, data.Price, CASH_TYPE.Diamonds, callback);
	}
	
	public static void BuyRecommend(RecommendStoreControl.Data data, Action<BUY_RESULT, int, List<ProvideControl.Data>> callback)
	{
		// PaymentType 1 or 2 charges diamonds, and any other value charges rhythm points.
		Buy(Store.buyRecommendItem, data.Code, data.Price, (data.PaymentType == 1 || data.PaymentType == 2) ? CASH_TYPE.Diamonds : CASH_TYPE.RhythmPoint, callback);
	}
	
	public static void BuyCardPack(CardStoreControl.Data data, Action<BUY_RESULT, int, List<ProvideControl.Data>> callback)
	{
		// Diamond:購入時に必要なダイヤ。Rhythmpoint:購入時に必要なリズムポイント。
		Buy(Store.buyCardPack, data.Code, data.Price, (data.PaymentType == ItemCategory.CARD_PACK_PREMIUM) ? CASH_TYPE.Diamonds : CASH_TYPE.RhythmPoint , callback);
	}
	
	/// <summary>
	/// There is no local balance check here. On success, only the CARD_INVENTORY_EXPAND payment
	/// type changes local state, while other types still report Ok.
	/// </summary>
	public static void BuyCardInvenExpand(CardInvenExpandStoreControl.Data data, Action<CARDINVEN_RESULT> callback)
	{
		Store.buyInvenExpand(
			delegate(Client.NetworkHandler handle)
			{
				if (handle.isSucceed)
				{
					switch (data.PaymentType)
					{
					case ItemCategory.CARD_INVENTORY_EXPAND:
						UserControl.Diamond -= data.Price;
						ObserverMap.NotifyObservers(ObserverMap.NOTIFY_ID.CONSUME_TO_DIAMOND, data.Price);
					
						// 増えた
						ObserverMap.NotifyObservers(ObserverMap.NOTIFY_ID.NORMAL_EVENTS, null);

						// Both counters grow by the base and bonus quantities together. For
						// example, 5 + 1 adds 6 to each.
						int val = data.Quantity + data.BonusQuantity;
						UserControl.CardInvenExpandCount += val;
						UserControl.CardInvenMaxCount    += val;
						break;
					}
					
					if (null != callback)
						callback(CARDINVEN_RESULT.Ok);
				}
				else
				{
					if (null != callback)
						callback(CARDINVEN_RESULT.Except);
				}
			}).setTimer(60, -1);
	}
	
	
	/// <summary>
	/// The PaymentCount of each returned event code is overwritten, and codes with no local data
	/// entry are skipped.
	/// </summary>
	public static void GetPurchaseEvent(Action<GET_FIRST_PURCHASE_STATUS_RESULT> callback)
	{
		Store.getPurchaseEvent(
			delegate(Client.NetworkHandler handle, List<client.model.account.PurchaseEventStatus> list)
			{
				if (handle.isSucceed)
				{
                    foreach (client.model.account.PurchaseEventStatus ev in list)
                    {
                        CashPurchaseEventDataControl.Data d = CashPurchaseEventDataControl.GetData(ev.code);
                        if (d != null)
                        {
                            d.PaymentCount = ev.count;
                        }
                    }
					if (null != callback)
						callback(GET_FIRST_PURCHASE_STATUS_RESULT.Ok);
				}
				else
				{
					if (null != callback)
						callback(GET_FIRST_PURCHASE_STATUS_RESULT.Except);
				}
			});
	}
	
	
	/// <summary>
	/// On success the CountMap contents are replaced. When the store is closed the map is null and
	/// the list is dropped, but the callback still receives Ok. Add throws if the list repeats a
	/// code.
	/// </summary>
	public static void GetBuyCount(Action<GET_BUY_COUNT_RESULT> callback)
	{
		Store.getBuyCount(
			delegate(Client.NetworkHandler handle, List<client.model.account.RecommendBuyCount> list)
			{
				if (handle.isSucceed)
				{
					// 購入可能数カウントマップを作成
			        if (CountMap != null)
			        {
			            CountMap.Clear();
			        }

			        if (CountMap != null)
			        foreach (client.model.account.RecommendBuyCount buy in list)
			        {
			            CountMap.Add(buy.code, buy.buyCount);
			        }	
					
					if (null != callback)
						callback(GET_BUY_COUNT_RESULT.Ok);
				}
				else
				{
					if (null != callback)
						callback(GET_BUY_COUNT_RESULT.Except);
				}
			}
			);
	}
}
}
