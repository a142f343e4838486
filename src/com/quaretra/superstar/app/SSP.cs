/*
 * Runs in-app purchasing on top of SSIAPCS as coroutines scheduled through CoroutineTaskManager:
 * reading product prices, running a purchase, and recovering an incomplete purchase, with each
 * outcome reported through a caller callback. Open must come before PushSku or any Start method,
 * because it creates the SKU set and price map that those methods use and Close sets back to null.
 * Each coroutine polls SSIAPCS.State once per frame until SSIAPCS.IsDone. Each one holds a
 * CancellableSignal tied to Generation, so closing or reopening abandons it without calling its
 * callback. Purchase flows pass the receipt to a caller-supplied request callback, and
 * SendReceiptToServer hands the game-server answer back through keepServerResponse and
 * keepServerResponseCode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace com.quaretra.superstar.app
{
	public static class SSP
	{
		public delegate void OnReadedCallback(bool isExcept);
		public delegate void OnCloseCallback(Result result);
		public delegate void OnRequestToGameServerCallback(string sku, bool incompletePurchase, byte[] receipt, OnResponseFromGameServerCallback responseCallback);
		public delegate void OnResponseFromGameServerCallback(Response response, int responseCode);

		public enum ResultState
		{
			Success,
			Canceled,
			Duplicated,
			NetworkExcept,
			InvalidPurchaseExcept,
			IapSystemExcept,
		}

		public enum Response
		{
			Success,
			NetworkExcept,
			InvalidPurchaseExcept,
			DuplicateExcept,
		}

		public enum IapSystemExceptReason
		{
			None,
			Unavailable,
			AlreadyProcessed,
			StoreFailed,
			VerifyFailed,
			LogicExcept,
			PurchaseNotFound,
			UnknownState,
		}

		public enum VerifyFailedReason
		{
			None,
			BadJson,
			BadData,
			InvalidReceipt,
			InvalidSharedSecretKey,
			InvalidReceiveServer,
			Subscription,
			GoogleIabV3AlreadyOwned,
		}

		/// <summary>
		/// Both collections are null until Open and again after Close. PushSku and
		/// StartReadProductInfos use them without a null check.
		/// </summary>
		static HashSet<string> SkuList = null;
		static Dictionary<string, PriceInfo> PriceMap = null;
		/// <summary>
		/// Hand-off slot filled at the end of SendReceiptToServer, because an iterator cannot
		/// return a value. The calling coroutine reads it and resets it to Success and -1.
		/// </summary>
		static Response keepServerResponse = Response.Success;
		static int keepServerResponseCode = -1;

		public static bool IsOpened
		{
			get
			{
				return SSIAPCS.IsOpened;
			}
		}

		public static bool IsAvailable
		{
			get
			{
				return SSIAPCS.IsAvailable;
			}
		}

		/// <summary>
		/// Incremented by each Open. A signal records the value current when it was made.
		/// </summary>
		static int Generation = 0;
		/// <summary>
		/// The signal reports canceled once IsOpened is false or Open has run again. Example: a
		/// task made while Generation is 1 is canceled when a second Open raises it to 2.
		/// </summary>
		static CancellableSignal GenerateSignal()
		{
			int gen = Generation;
			return new CancellableSignal(delegate () { return !IsOpened || (gen != Generation); });
		}

		/// <summary>
		/// Pushed SKUs and cached prices from an earlier session are dropped here.
		/// </summary>
		public static void Open()
		{
			SSIAPCS.Open();
			SkuList = new HashSet<string>();
			PriceMap = new Dictionary<string, PriceInfo>();
			Generation++;
		}

		/// <summary>
		/// Generation is left alone here: running tasks stop through the IsOpened half of their
		/// signal. IsRunning is cleared here because a canceled task exits before it would clear
		/// the flag itself.
		/// </summary>
		public static void Close()
		{
			if (SSIAPCS.IsOpened)
			{
				SSIAPCS.Close();
			}
			IsRunning = false;
			SkuList = null;
			PriceMap = null;
		}

		public static bool IsRunning
		{
			get;
			private set;
		}

		public static bool IsReadedProductInfos
		{
			get
			{
				return SSIAPCS.IsReadedProductInfos;
			}
		}

		/// <summary>
		/// A SKU that was already pushed is ignored.
		/// </summary>
		public static void PushSku(string sku)
		{
			if (SkuList.Contains(sku))
			{
				return;
			}
			SkuList.Add(sku);
		}

		/// <summary>
		/// If IAP is unavailable, or SSIAPCS is still busy with another operation, the callback
		/// gets true and nothing starts. Otherwise the pushed SKUs are copied into an array, the
		/// read is started, and polling is scheduled. A timer of 0 or less means no timeout.
		/// </summary>
		public static void StartReadProductInfos(float timer, OnReadedCallback callback)
		{
			const string Name = "SSP_START_READ_PRODUCTINFOS_EXCEPT";

			if (!SSIAPCS.IsAvailable)
			{
				Debug.LogWarning(Name + "_IAP_NOT_AVAILABLE.");
				if (callback != null)
				{
					callback(true);
				}
				return;
			}
			if (!SSIAPCS.IsDone)
			{
				Debug.LogError(Name + "_LOGIC_ERROR. STATE:" + SSIAPCS.State + ", SUBSTATE:" + SSIAPCS.SubState + ", ERROR:" + SSIAPCS.LastError);
				if (callback != null)
				{
					callback(true);
				}
				return;
			}

			IsRunning = true;

			List<string> skus = new List<string>(SkuList.Count);
			foreach (var sku in SkuList)
			{
				skus.Add(sku);
			}
			SSIAPCS.ReadProductInfos(skus.ToArray());

			CoroutineTaskManager.AddTask(DoReadProductInfos(GenerateSignal(), timer, callback));
		}

		/// <summary>
		/// State 101 keeps waiting, subject to the timeout. State 103 and any state not handled
		/// finish with isExcept true. State 102 rebuilds PriceMap. The timeout uses
		/// realtimeSinceStartup. Example: with timer 5 and a start at 10.0 s, the read is canceled
		/// and finished at 15.0 s, and isExcept stays false.
		/// </summary>
		static IEnumerator DoReadProductInfos(CancellableSignal signal, float timer, OnReadedCallback callback)
		{
			{
				float timeStart = Time.realtimeSinceStartup;
				bool isExcept = false;
				while (!SSIAPCS.IsDone)
				{
					switch (SSIAPCS.State)
					{
						case 101:
							if (0 < timer)
							{
								float time = Time.realtimeSinceStartup - timeStart;
								if (timer <= time)
								{
									SSIAPCS.CancelReadProductInfos();
									SSIAPCS.FinishReadProductInfos();
								}
							}
							break;
						case 103:
							SSIAPCS.FinishReadProductInfos();
							isExcept = true;
							break;
						case 102:
							{
								SSIAPCS.FinishReadProductInfos();
								// The map is rebuilt from scratch, so prices from an earlier read
								// for SKUs that now have no currency are removed.
								PriceMap.Clear();
								foreach (var sku in SkuList)
								{
									var currencyCode = SSIAPCS.GetPriceCurrencyString(sku);
									// A SKU with an empty currency string gets no entry, so
									// GetPrice returns null for it.
									if (!string.IsNullOrEmpty(currencyCode))
									{
										var price = new PriceInfo(sku,
											currencyCode,
											SSIAPCS.GetPriceAmount(sku),
											SSIAPCS.GetPriceAmountAdvanced(sku, 2, 1),
											SSIAPCS.GetPriceAmountLocalizedString(sku),
											SSIAPCS.GetPriceSymbol(sku),
											SSIAPCS.GetPriceSymbolWithoutCurrencyCode(sku)
										);
										PriceMap.Add(sku, price);
									}
									else
									{
										Debug.LogWarning("SSP_PRICE_NOT_FOUND:" + sku);
									}
								}
								break;
							}
						default:
							int state = SSIAPCS.State;
							// The error is logged and cleared, and polling continues until SSIAPCS
							// reports done.
							Debug.LogError("SSP_LOGIC_ERROR_STATE#1: " + state + ", SUBSTATE:" + SSIAPCS.SubState + ", ERROR:" + SSIAPCS.LastError);
							SSIAPCS.ClearLastError();
							isExcept = true;
							break;
					}
					yield return null;
					if (CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				// One more frame passes after SSIAPCS is done. A cancel during that frame
				// suppresses the callback and leaves IsRunning to Close.
				yield return null;
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}

				IsRunning = false;

				if (callback != null)
				{
					callback(isExcept);
				}
			}
		}

		/// <summary>
		/// Price data for one SKU as read from SSIAPCS. ToString gives indented JSON of all its
		/// public fields.
		/// </summary>
		public class PriceInfo
		{
			public string Sku;
			public string CurrencyString;
			public double Amount;
			public double AmountRoundedDigit2;
			public string LocalizedAmount;
			public string Symbol;
			public string SymbolWithoutCurrencyCode;

			public PriceInfo(string productId, string currencyString, double amount, double amountRoundedDigit2, string localizedAmount, string symbol, string symbolWithoutCurrencyCode)
			{
				this.Sku = productId;
				this.CurrencyString = currencyString;
				this.Amount = amount;
				this.AmountRoundedDigit2 = amountRoundedDigit2;
				this.LocalizedAmount = localizedAmount;
				this.Symbol = symbol;
				this.SymbolWithoutCurrencyCode = symbolWithoutCurrencyCode;
			}

			public override string ToString()
			{
				return JsonConvert.SerializeObject(this, Formatting.Indented);
			}
		}
		/// <summary>
		/// Returns null when SSP is closed or when the SKU has no cached price.
		/// </summary>
		public static PriceInfo GetPrice(string sku)
		{
			PriceInfo ret;
			if ((PriceMap != null) && PriceMap.TryGetValue(sku, out ret))
			{
				return ret;
			}
			return null;
		}

		/// <summary>
		/// Outcome passed to OnCloseCallback. gameServerRespondeCode stays -1 unless the game
		/// server answered.
		/// </summary>
		public struct Result
		{
			public bool incompletePurchase;
			public int gameServerRespondeCode;
			public ResultState state;
			public IapSystemExceptReason iapSystemExceptReason;
			public VerifyFailedReason verifyFailedReason;
			public Result(bool incompletePurchase, int gameServerRespondeCode, ResultState state, IapSystemExceptReason iapSystemExceptReason, VerifyFailedReason verifyFailedReason)
			{
				this.incompletePurchase = incompletePurchase;
				this.gameServerRespondeCode = gameServerRespondeCode;
				this.state = state;
				this.iapSystemExceptReason = iapSystemExceptReason;
				this.verifyFailedReason = verifyFailedReason;
			}

			/// <summary>
			/// Error code -31001 maps to VerifyFailed with its own verify reason. Any other code
			/// becomes LogicExcept, and verifyFailedReason keeps its earlier value.
			/// </summary>
			public void SetIapSystemExceptFromErrorCode(int errorCode)
			{
				state = SSP.ResultState.IapSystemExcept;
				switch (errorCode)
				{
					case -31001:
						iapSystemExceptReason = IapSystemExceptReason.VerifyFailed;
						verifyFailedReason = VerifyFailedReason.GoogleIabV3AlreadyOwned;
						break;

					default:
						iapSystemExceptReason = IapSystemExceptReason.LogicExcept;
						break;
				}
			}

			/// <summary>
			/// Maps each server Response to the ResultState of the same meaning. A value outside
			/// the enum, such as a cast integer, throws.
			/// </summary>
			public void SetResponse(Response response, int responseCode)
			{
				gameServerRespondeCode = responseCode;
				switch (response)
				{
					case Response.Success:
						state = ResultState.Success;
						break;
					case Response.DuplicateExcept:
						state = ResultState.Duplicated;
						break;
					case Response.NetworkExcept:
						state = ResultState.NetworkExcept;
						break;
					case Response.InvalidPurchaseExcept:
						state = ResultState.InvalidPurchaseExcept;
						break;
					default:
						throw new Exception("SSP_UNKNOWN_RESPONSE:" + response + ", RESPONSE_CODE:" + gameServerRespondeCode);
				}
			}
		}

		/// <summary>
		/// The guards match StartPurchase, except that every Result here has incompletePurchase set
		/// to true. setSignal decides whether SSIAPCS is told to start the flow. waitTime is
		/// counted in Time.time, so it follows the time scale.
		/// </summary>
		public static void StartIncompletePurchase(OnRequestToGameServerCallback requestCallback, OnCloseCallback closeCallback, float waitTime, bool setSignal)
		{
			const string Name = "SSP_START_INCOMPLETE_PURCHASE_EXCEPT";

			if (!SSIAPCS.IsAvailable)
			{
				Debug.LogError(Name + "_IAP_NOT_AVAILABLE.");
				if (closeCallback != null)
				{
					closeCallback(new Result(true, -1, ResultState.IapSystemExcept, IapSystemExceptReason.Unavailable, VerifyFailedReason.None));
				}
				return;
			}
			if (!SSIAPCS.IsDone)
			{
				Debug.LogError(Name + "_LOGIC_ERROR. STATE:" + SSIAPCS.State + ", SUBSTATE:" + SSIAPCS.SubState + ", ERROR:" + SSIAPCS.LastError);
				if (closeCallback != null)
				{
					closeCallback(new Result(true, -1, ResultState.IapSystemExcept, IapSystemExceptReason.AlreadyProcessed, VerifyFailedReason.None));
				}
				return;
			}

			IsRunning = true;

			if (setSignal)
			{
				SSIAPCS.StartIncompletePurchaseFlow();
			}

			CoroutineTaskManager.AddTask(OnIncompletePurchaseTask(GenerateSignal(), requestCallback, closeCallback, Time.time + waitTime));
		}

		/// <summary>
		/// Waits until the deadline for SSIAPCS to become busy, handles that one flow until it is
		/// done, and leaves after one more frame. If SSIAPCS stays idle, the result keeps its
		/// starting values. Example: with waitTime 3 and no flow starting, after about 3 s the
		/// callback gets Success, incompletePurchase true and code -1.
		/// </summary>
		static IEnumerator OnIncompletePurchaseTask(CancellableSignal signal, OnRequestToGameServerCallback requestCallback, OnCloseCallback closeCallback, float timer)
		{
			Result ret = new Result(true, -1, ResultState.Success, IapSystemExceptReason.None, VerifyFailedReason.None);

			while (Time.time < timer)
			{
				bool isStart = false;
				if (!SSIAPCS.IsDone)
				{
					isStart = true;

					while (!SSIAPCS.IsDone)
					{
						switch (SSIAPCS.State)
						{
							case 301:
								break;
							case 303:
								{
									int errCode = SSIAPCS.LastError;
									SSIAPCS.FinishPurchase();
									ret.SetIapSystemExceptFromErrorCode(errCode);
								}
								break;
							case 302:
								{
									// No SKU is passed in for recovery, so it is taken from the
									// pending purchase itself.
									string sku = SSIAPCS.SkuFromIncompletePurchase;
									var e = SendReceiptToServer(signal, sku, true, requestCallback);
									while (e.MoveNext())
									{
										yield return e.Current;
										if (CancellableSignal.IsCanceled(signal))
										{
											yield break;
										}
									}
									if (CancellableSignal.IsCanceled(signal))
									{
										yield break;
									}
									// Reading and resetting the slot together keeps a stale answer
									// from leaking into a later purchase.
									var response = keepServerResponse;
									var responseCode = keepServerResponseCode;
									keepServerResponse = Response.Success;
									keepServerResponseCode = -1;
									ret.SetResponse(response, responseCode);
								}
								break;
							// State 304 finishes the purchase and reports PurchaseNotFound.
							case 304:
								SSIAPCS.FinishPurchase();
								ret.state = ResultState.IapSystemExcept;
								ret.iapSystemExceptReason = IapSystemExceptReason.PurchaseNotFound;
								break;
							default:
								Debug.LogError("SSP_LOGIC_ERROR_STATE#2: " + SSIAPCS.State + ", SUBSTATE:" + SSIAPCS.SubState + ", " + SSIAPCS.LastError);
								SSIAPCS.ClearLastError();
								ret.state = ResultState.IapSystemExcept;
								ret.iapSystemExceptReason = IapSystemExceptReason.UnknownState;
								break;
						}

						yield return null;
						if (CancellableSignal.IsCanceled(signal))
						{
							yield break;
						}
					}
				}

				yield return null;
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
				if (isStart)
				{
					break;
				}
			}

			IsRunning = false;

			if (closeCallback != null)
			{
				closeCallback(ret);
			}
		}

		/// <summary>
		/// The auth token must be set on SSIAPCS before StartPurchaseFlow reads it. The coroutine
		/// is queued after the flow has started.
		/// </summary>
		public static void StartPurchase(string sku, string storeAuthToken, OnRequestToGameServerCallback requestCallback, OnCloseCallback closeCallback)
		{
			const string Name = "SSP_START_PURCHASE_EXCEPT";

			if (!SSIAPCS.IsAvailable)
			{
				Debug.LogError(Name + "_IAP_NOT_AVAILABLE.");
				if (closeCallback != null)
				{
					closeCallback(new Result(false, -1, ResultState.IapSystemExcept, IapSystemExceptReason.Unavailable, VerifyFailedReason.None));
				}
				return;
			}
			if (!SSIAPCS.IsDone)
			{
				Debug.LogError(Name + "_LOGIC_ERROR. STATE:" + SSIAPCS.State + ", SUBSTATE:" + SSIAPCS.SubState + ", ERROR:" + SSIAPCS.LastError);
				if (closeCallback != null)
				{
					closeCallback(new Result(false, -1, ResultState.IapSystemExcept, IapSystemExceptReason.AlreadyProcessed, VerifyFailedReason.None));
				}
				return;
			}

			IsRunning = true;

			SSIAPCS.StoreAuthToken = storeAuthToken;
			SSIAPCS.StartPurchaseFlow(sku);

			CoroutineTaskManager.AddTask(OnPurchase(GenerateSignal(), sku, storeAuthToken, requestCallback, closeCallback));
		}

		static IEnumerator OnPurchase(CancellableSignal signal, string sku, string storeAuthToken, OnRequestToGameServerCallback requestCallback, OnCloseCallback closeCallback)
		{
			// The result starts as Canceled, so a flow that ends without reaching a handled state
			// is reported as canceled.
			Result ret = new Result(false, -1, ResultState.Canceled, IapSystemExceptReason.None, VerifyFailedReason.None);

			while (!SSIAPCS.IsDone)
			{
				switch (SSIAPCS.State)
				{
					case 201:
						break;
					case 221:
						SSIAPCS.FinishPurchase();
						ret.state = ResultState.IapSystemExcept;
						ret.iapSystemExceptReason = IapSystemExceptReason.StoreFailed;
						break;
					case 222:
						SSIAPCS.FinishPurchase();
						ret.state = ResultState.Canceled;
						break;
					case 203:
						{
							int errCode = SSIAPCS.LastError;
							SSIAPCS.FinishPurchase();
							ret.SetIapSystemExceptFromErrorCode(errCode);
						}
						break;
					case 202:
						{
							var e = SendReceiptToServer(signal, sku, false, requestCallback);
							while (e.MoveNext())
							{
								yield return e.Current;
								if (CancellableSignal.IsCanceled(signal))
								{
									yield break;
								}
							}
							if (CancellableSignal.IsCanceled(signal))
							{
								yield break;
							}
							var response = keepServerResponse;
							var responseCode = keepServerResponseCode;
							keepServerResponse = Response.Success;
							keepServerResponseCode = -1;
							ret.SetResponse(response, responseCode);
						}
						break;
					default:
						Debug.LogError("SSP_LOGIC_ERROR_STATE#3: " + SSIAPCS.State + ", SUBSTATE:" + SSIAPCS.SubState + ", ERROR:" + SSIAPCS.LastError);
						SSIAPCS.ClearLastError();
						ret.state = ResultState.IapSystemExcept;
						ret.iapSystemExceptReason = IapSystemExceptReason.UnknownState;
						break;
				}
				yield return null;
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}

			{
				// Whatever the outcome, the SKU's cached price is refreshed after the flow: it is
				// replaced if present and added if not. This needs PriceMap to exist, that is, SSP
				// still open.
				var currencyCode = SSIAPCS.GetPriceCurrencyString(sku);
				if (!string.IsNullOrEmpty(currencyCode))
				{
					var price = new PriceInfo(sku,
						currencyCode,
						SSIAPCS.GetPriceAmount(sku),
						SSIAPCS.GetPriceAmountAdvanced(sku, 2, 1),
						SSIAPCS.GetPriceAmountLocalizedString(sku),
						SSIAPCS.GetPriceSymbol(sku),
						SSIAPCS.GetPriceSymbolWithoutCurrencyCode(sku)
					);
					PriceInfo oldPrice_;
					if (PriceMap.TryGetValue(sku, out oldPrice_))
					{
						PriceMap[sku] = price;
					}
					else
					{
						PriceMap.Add(sku, price);
					}
				}
			}

			IsRunning = false;

			if (closeCallback != null)
			{
				closeCallback(ret);
			}
		}

		/// <summary>
		/// The request callback must call the delegate it is given. Until then this loop yields
		/// every frame, and only cancellation ends it. If the delegate is called during
		/// requestCallback itself, isWait is already false and no frame passes. A null
		/// requestCallback never clears isWait.
		/// </summary>
		static IEnumerator SendReceiptToServer(CancellableSignal signal, string sku, bool isIncomplete, OnRequestToGameServerCallback requestCallback)
		{
			byte[] receipt = SSIAPCS.Receipt;

			bool isWait = true;
			Response response = Response.Success;
			int responseCode = -1;
			if (requestCallback != null)
			{
				requestCallback(sku, isIncomplete, receipt, delegate (Response setResponse, int setResponseCode)
				{
					isWait = false;
					response = setResponse;
					responseCode = setResponseCode;
				});
			}

			while (isWait)
			{
				yield return null;
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}

			// NetworkExcept force-clears the purchase. The other three answers finish it normally.
			switch (response)
			{
				case Response.NetworkExcept:
					SSIAPCS.ForceClearPurchase();
					break;
				case Response.Success:
				case Response.InvalidPurchaseExcept:
				case Response.DuplicateExcept:
					SSIAPCS.FinishPurchase();
					break;
			}

			keepServerResponse = response;
			keepServerResponseCode = responseCode;
		}
	}
}
