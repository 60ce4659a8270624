/*
 * Runs the game's store flows: real-money purchases through SSP, each confirmed by a pair of
 * server calls, and in-game purchases and gifts paid from the balances held in UserControl. Open
 * and Close bound a store session. Open resets CountMap and bumps Generation, which stops any
 * product-info read still waiting from an earlier session; Close also drops the sku registrations
 * made with PutApiInfo. A real-money purchase runs in this order: the begin call reserves a
 * purchase object id, the id is saved in PlayerPrefs under the sku, SSP runs the store purchase,
 * and the receipt goes to the check call. Items and events granted along the way gather in two
 * shared lists that IAP_Close hands to the caller. Currency purchases check the local balance
 * first, call the server, lower the balance on success and register any provided cards with
 * CardBookControl.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ext.String;
using Ext.Async;
using com.quaretra.project.client.command;
using com.quaretra.project.app.control.based;

namespace com.quaretra.project.app.control.contents
{
	
	public class StoreControl
	{
		private const string CLASSNAME = "StoreControl";

		public static int ReadProductTimeout = 20;
		/// <summary>
		/// True only between Open and Close. FindCount reads CountMap only while this is set,
		/// because Close sets CountMap to null.
		/// </summary>
		public static bool IsOpened { get; private set; }

		/// <summary>
		/// Close runs first, so reopening drops the previous CountMap and api info. The Generation
		/// bump makes every product-info read started before this call see a changed generation and
		/// stop without calling back.
		/// </summary>
		public static void Open()
		{
			Close();
			
			IsOpened = true;
			// Starts empty on each open. GetBuyCount fills it only while it is non-null, that is,
			// while the store is open.
			CountMap = new System.Collections.Generic.Dictionary<short, long>();
			
			Generation++;
		}
		/// <summary>
		/// Does nothing when already closed. It does not change Generation, so a pending
		/// product-info read keeps waiting until the next Open.
		/// </summary>
		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				CountMap = null;
				// After any close, the skus must be registered again with PutApiInfo before
				// UpdateIncompleteTransaction can resolve them.
				ClearApiInfo();
			}
		}

		/** Key=ItemCode, value=Count */
		public static Dictionary<short, long> CountMap { get; private set; }
		/// <summary>
		/// Returns 0 both when the store is closed and when the code has no entry, so callers
		/// cannot tell those two cases apart.
		/// </summary>
		public static long FindCount (short code)
		{
			long value;
			
			if (IsOpened && CountMap.TryGetValue(code, out value))
			{
				return value;
			}
			return 0;
		}

		public static bool IapEnabled { get { return SSP.IsAvailable; } }

		public enum READ_PRODUCT_INFOS_RESULT
		{
			Ok,
			Except,
		}
		
		/// <summary>
		/// Session counter. Each read captures its value at start and compares it with the live
		/// value on every frame.
		/// </summary>
		private static int Generation = 0;
		/// <summary>
		/// The cancel lambda reads Generation when it is evaluated. Example: a read started at
		/// generation 3 sees 4 after the next Open, reports cancelled, and its callback never runs.
		/// </summary>
		public static void StartReadProductInfos (float timeout, Action<READ_PRODUCT_INFOS_RESULT> callback)
		{
			int gen = Generation;
			
			CoroutineTaskManager.AddTask(OnStartReadProductInfosTask(
				new CancellableSignal(() => { return gen != Generation; }),
				timeout,
				callback));
		}
		/// <summary>
		/// Queues the sku of every DiamondStoreControl and SpecialStoreControl entry with SSP, then
		/// starts one read. SSP's completion delegate writes the two locals, and the loop below
		/// polls them once per frame.
		/// </summary>
		private static IEnumerator OnStartReadProductInfosTask(CancellableSignal signal, float timeout, Action<READ_PRODUCT_INFOS_RESULT> callback)
		{
			bool isWait = true;
			bool isSucceed = false;
			
			foreach (DiamondStoreControl.Data data in DiamondStoreControl.Map.Values)
			{
				SSP.PushSku(data.Sku);
			}
			foreach (SpecialStoreControl.Data data in SpecialStoreControl.Map.Values)
			{
				SSP.PushSku(data.Sku);
			}
			SSP.StartReadProductInfos(timeout, 
				delegate(bool isExcept) {
					isWait = false;
					// SSP reports failure as isExcept, so the flag is inverted here to give
					// success.
					isSucceed = !isExcept;
				});
			
			yield return 0;
			
			// Cancellation is checked after each yielded frame, so a cancelled read ends at the
			// next frame.
			if (CancellableSignal.IsCanceled(signal))
				yield break;
			
			// This loop has no deadline of its own: the timeout goes only to SSP, and the wait
			// ends when SSP calls back or the signal cancels.
			while (isWait)
			{
				yield return 0;
				
				if (CancellableSignal.IsCanceled(signal))
					yield break;
			}
			
			if (callback != null)
				callback(isSucceed ? READ_PRODUCT_INFOS_RESULT.Ok : READ_PRODUCT_INFOS_RESULT.Except);
			
			yield break;
		}

		/// <summary>
		/// Prefers the price text SSP holds for the sku. Without it, it falls back to a symbol from
		/// LocaleControl and the given price formatted by ToCommaSeparatedStringR(3).
		/// </summary>
		public static void GetLocalizedPriceString(string sku, double price, out string symbolText, out string priceText)
		{
			SSP.PriceInfo priceInfo = SSP.GetPrice(sku);
			if (priceInfo != null)
			{
				symbolText = priceInfo.Symbol;
				priceText = priceInfo.LocalizedAmount;
			}
			else
			{
				symbolText = LocaleControl.GetString(62503013);
				priceText = price.ToCommaSeparatedStringR(3);
			}
		}
		
		/// <summary>
		/// Shared by every real-money flow. Each flow clears both lists at its start, the check
		/// callbacks append to them, and IAP_Close takes a snapshot and clears them.
		/// </summary>
		private static List<ProvideControl.Data> keepProvideList = new List<ProvideControl.Data>();
		private static List<short> keepEventList = new List<short>();
		/// <summary>
		/// Each failure value is a constant minus 2. For example, Cancel = -20999 - 2 = -21001 and
		/// Except = -20983 - 2 = -20985, while Ok stays 0.
		/// </summary>
		public enum IAP_RESULT
		{
			Ok =							0,
			
			Cancel =						-20999 -2,
			AlreadyReceived =				-20998 -2,
			NetworkExcept =					-20997 -2,
			InvalidPurchaseExcept =			-20996 -2,
			IapUnavailableExcept =			-20995 -2,
			IapStoreFailedExcept =			-20994 -2,
			IapAppleExcept_BadJson =		-20993 -2,
			IapAppleExcept_BadData =		-20992 -2,
			IapAppleExcept_InvalidReceipt =	-20991 -2,
			IapAppleExcept_InvalidSharedSecretKey =					-20990 -2,
			IapAppleExcept_InvalidReceiveServer =					-20989 -2,
			IapAppleExcept_Subscription =							-20988 -2,
			IapGoogleExcept_GoogleIabV3AlreadyOwned =				-20987 -2,
			
			NotImplementedExcept =			-20986 -2,
			ApiNotImplementedExcept =		-20985 -2,
			ExceededNumberOfPurchases =		-20984 -2,
			Except =						-20983 -2,
		}
		public delegate void OnPurchaseResultCallback(
			IAP_RESULT result, 
			int responseCode, 
			List<ProvideControl.Data> provideList,
			short[] events,
			string transactionId, 
			string skuDetail, 
			string purchaseData, 
			string dataSignature);

		/// <summary>
		/// Copies both shared lists before clearing them, so the list and array given to the
		/// callback stay filled after the clear.
		/// </summary>
		private static void IAP_Close
			(IAP_RESULT ret, int responseCode, string transactionId, string skuDetail, string purchaseData, string dataSignature, OnPurchaseResultCallback resultCallback)
		{
			List<ProvideControl.Data> provideList = new List<ProvideControl.Data>(keepProvideList);
			keepProvideList.Clear();
			
			short[] keepEvents = keepEventList.ToArray();
			keepEventList.Clear();
			
			if (resultCallback != null)
				resultCallback(ret, responseCode, provideList, keepEvents, transactionId, skuDetail, purchaseData, dataSignature);
		}
		/// <summary>
		/// Passes null for all four strings, while the begin-failure and unregistered-sku paths
		/// pass string.Empty.
		/// </summary>
		private static void IAP_Except (IAP_RESULT ret, int responseCode, OnPurchaseResultCallback resultCallback)
		{
			IAP_Close(ret, responseCode, null, null, null, null, resultCallback);
		}
		
		/// <summary>
		/// Server call that reserves a purchase object id for a product code. The callback gets the
		/// handle and the id.
		/// </summary>
		public delegate com.quaretra.project.client.Client.NetworkHandler BeginFunc (Action<
			com.quaretra.project.client.Client.NetworkHandler,
			 /* purchaseObjectID */ Nullable<Int64> 
			> callback,
			short code, string clientVersion, com.quaretra.project.client.model.type.Channel channel);
		/// <summary>
		/// Server call that takes the purchase object id and the base64 receipt. It returns the
		/// granted items and the affected events.
		/// </summary>
		public delegate com.quaretra.project.client.Client.NetworkHandler CheckFunc (Action<
			com.quaretra.project.client.Client.NetworkHandler,
			com.quaretra.project.client.model.account.RecentProvideWithEvents
			> callback,
			 long purchaseObjectID, string base64EncodedReceipt, com.quaretra.project.client.model.type.Channel channel);
		
		/// <summary>
		/// Starts a real-money purchase. Control passes from the begin call to SSP.StartPurchase,
		/// then to the check call, and ends in IAP_Close through SSP's final result delegate.
		/// </summary>
		private static void IAP_StartPurchase (
			BeginFunc beginFunc,
			CheckFunc checkFunc,
			short code, string sku, 
			OnPurchaseResultCallback resultCallback 
			)
		{
			keepProvideList.Clear();
			keepEventList.Clear();
			
			IAP_CallBegin(beginFunc, code, delegate(long? purchaseObjectId, int errorCode) {
				
				if (purchaseObjectId.HasValue)
				{
					// The id is saved before the store purchase starts. If the app stops before
					// the check completes, UpdateIncompleteTransaction can read it back by sku.
					PlayerPrefs.SetString(sku, purchaseObjectId.Value.ToString()); // 미리 저장. Update 함수로 찾을 것임.
					
					SSP.StartPurchase(
						sku,
						purchaseObjectId.ToString(),
						null,
						delegate(string sku_, byte[] receipt, object extraArgs, SSP.OnResponseFromGameServerCallback responseCallback) {
							// SSP hands over the receipt here. The server's response code, mapped
							// to an SSP.Response, tells SSP how to finish the transaction.
							IAP_CallCheck(
								checkFunc,
								purchaseObjectId.Value, receipt,
								delegate(int responseCode, List<ProvideControl.Data> provideList, short[] events) {
									if (provideList != null && 0 < provideList.Count)
										keepProvideList.AddRange(provideList);
                                    if (events != null && events.Length > 0)
                                        keepEventList.AddRange(events);
									
									// Deleted whatever responseCode the check returned, so a
									// failed check leaves no id for a later incomplete-transaction
									// pass.
									PlayerPrefs.DeleteKey(sku); // 이로서 업뎃 필요 없음 확정.
								
									SSP.Response response = IAP_ParseCheckCode(responseCode);
									responseCallback(response, responseCode);
								});
						},
						delegate(SSP.Result result) 
						{
							IAP_RESULT ret = IAP_ParseResultValue(result);
							IAP_Close(ret, result.gameServerRespondeCode, result.transactionId, result.skuDetail, result.purchaseData, result.dataSignature, resultCallback);
						});
				}
				else 
				{
					// The begin call failed or returned no usable id. Code -6011 gives
					// ExceededNumberOfPurchases and every other code gives Except, both with
					// response code -1.
					switch (errorCode)
					{
					case -6011:
							IAP_Close(IAP_RESULT.ExceededNumberOfPurchases, -1, string.Empty, string.Empty, string.Empty, string.Empty, resultCallback);
							break;
					default:
							IAP_Close(IAP_RESULT.Except, -1, string.Empty, string.Empty, string.Empty, string.Empty, resultCallback);
							break;
					}
				}
			});
		}
		/// <summary>
		/// Passes the id on only when the handle succeeded and the id is above -1, so an id of 0
		/// counts as valid and -1 does not. handle.code is forwarded in both cases.
		/// </summary>
		private static void IAP_CallBegin (BeginFunc beginFunc, short code, Action<Nullable<Int64>, int> nextStep)
		{
			beginFunc(delegate(com.quaretra.project.client.Client.NetworkHandler handle, /* purchaseObjectId */  Nullable<Int64> purchaseObjectID) {
				if (handle.isSucceed && -1 < purchaseObjectID.Value)
				{
					nextStep(purchaseObjectID, handle.code);
				}
				else 
				{
					nextStep(null, handle.code);
				}
			}, code, VersionControl.VersionString, VersionControl.TargetDevice);
		}
		/// <summary>
		/// Encodes the receipt as base64 and sets a 60-second timer on the call. On success it
		/// converts the provided list and registers it through Step2.
		/// </summary>
		private static void IAP_CallCheck (CheckFunc checkFunc, long purchaseObjectId, byte[] receipt, Action<int, List<ProvideControl.Data>, short[] /* events */> nextStep)
		{
			string receiptString = Convert.ToBase64String(receipt);
			
			checkFunc(
				delegate(com.quaretra.project.client.Client.NetworkHandler handle, com.quaretra.project.client.model.account.RecentProvideWithEvents recentProvideWithEvents)
				{
					if (handle.isSucceed)
					{
						var provides = recentProvideWithEvents.recentProvidedList;
						List<ProvideControl.Data> provideList = ProvideControl.CreateList(provides);
						IAP_CallCheck_Step2(provideList, delegate(API_RESULT result) {
							
							switch (result)
							{
							case API_RESULT.Ok: 
								// When registration fails, the lists become null but handle.code
								// is forwarded unchanged, so IAP_ParseCheckCode still judges by
								// the server's code.
								nextStep(handle.code, provideList, recentProvideWithEvents.effectedEvent); break;
							default: 
								nextStep(handle.code, null, null); break;
							}
						});
					}
					else 
					{
						nextStep(handle.code, null, null);
					}
				}, purchaseObjectId, receiptString, VersionControl.TargetDevice).setTimer(60, -1);// 영수증 검사는 60초 제한
		}
		/// <summary>
		/// CardBookControl's Invalid result is treated like Ok, and every other result becomes
		/// Except. The callback is optional.
		/// </summary>
		private static void IAP_CallCheck_Step2 (List<ProvideControl.Data> provideList, Action<API_RESULT> callback)
		{
			CardBookControl.RegistWithProvideList(provideList, delegate (API_RESULT result)
			{
				switch (result)
				{
				case API_RESULT.Ok:
				case API_RESULT.Invalid:
					if (callback != null)
						callback(API_RESULT.Ok); 
					break;
				default:
					if (callback != null)
						callback(API_RESULT.Except);
					break;
				}
			});
		}
		/// <summary>
		/// Example: 5 gives Success, -6025 gives InvalidPurchaseExcept, and -1 gives NetworkExcept,
		/// or InvalidPurchaseExcept when forceFinish is set.
		/// </summary>
		private static SSP.Response IAP_ParseCheckCode (int responseCode, bool forceFinish = false)
		{
			// 0 <= responseCode 면 받지는 거니까 무조건 성공처리
			if (responseCode >= 0)
				return SSP.Response.Success;
			switch (responseCode)
			{
			case -6009:
				return SSP.Response.DuplicateExcept;
			case -6011:
				return SSP.Response.ExceededNumberOfPurchases;
			case -6030:
			case -6027:
			case -6026:
			case -6025:
			case -6024:
			case -6023:
			case -6019:
				return SSP.Response.InvalidPurchaseExcept;
			default:
				if (forceFinish)
					return SSP.Response.InvalidPurchaseExcept;
				return SSP.Response.NetworkExcept;
			}
		}
		/// <summary>
		/// Maps SSP's layered state, then the system reason, then the verify reason, onto one
		/// IAP_RESULT. Any combination not listed breaks out and ends as Except.
		/// </summary>
		private static IAP_RESULT IAP_ParseResultValue (SSP.Result result)
		{
			switch (result.state)
			{
			case SSP.ResultState.Success:
				return IAP_RESULT.Ok;
			case SSP.ResultState.Canceled:
				return IAP_RESULT.Cancel;
			case SSP.ResultState.Duplicated:
				return IAP_RESULT.AlreadyReceived;
			case SSP.ResultState.ExceededNumberOfPurchases:
				return IAP_RESULT.ExceededNumberOfPurchases;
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
		/// Uses the diamond begin/check pair with the entry's code and sku. BuySpecial differs only
		/// in using the popup-store pair.
		/// </summary>
		public static void BuyDiamond (DiamondStoreControl.Data data, OnPurchaseResultCallback callback)
		{
			IAP_StartPurchase(Store.buyDiamondBegin, Store.buyDiamondCheck,
				data.Code, data.Sku, callback);
		}
		public static void BuySpecial (SpecialStoreControl.Data data, OnPurchaseResultCallback callback)
		{
			IAP_StartPurchase(Store.buyPopupStoreBegin, Store.buyPopupStoreCheck,
				data.Code, data.Sku, callback);
		}
		
		/// <summary>
		/// One sku's product code and the begin/check pair used to resume its unfinished purchase.
		/// </summary>
		private struct StoreApiInfo
		{
			public short code;
			public BeginFunc beginFunc;
			public CheckFunc checkFunc;
		}
		 
		/// <summary>
		/// Keyed by sku. Because Dictionary.Add is used, registering the same sku twice before a
		/// ClearApiInfo throws.
		/// </summary>
		private static Dictionary<string, StoreApiInfo> apiInfo = new Dictionary<string, StoreApiInfo>();
		public static void PutApiInfo (string sku, short code, BeginFunc beginFunc, CheckFunc checkFunc)
		{
			apiInfo.Add(sku, new StoreApiInfo(){ code = code, beginFunc = beginFunc, checkFunc = checkFunc}); 
		}
		public static void ClearApiInfo ()
		{
			apiInfo.Clear();
		}
		
		/// <summary>
		/// Asks SSP for unfinished purchases. Each one is checked with the server using the sku's
		/// registered CheckFunc and the id saved in PlayerPrefs when that purchase began.
		/// </summary>
		public static void UpdateIncompleteTransaction (OnPurchaseResultCallback resultCallback, bool forceFinish = false)
		{
			keepProvideList.Clear();
			keepEventList.Clear();
			
			SSP.StartIncompletePurchase(
				null, 
				delegate(string sku_, byte[] receipt, object extraArgs, SSP.OnResponseFromGameServerCallback responseCallback) { // methodA
					
					StoreApiInfo apiInfo_;
					
					if (apiInfo.TryGetValue(sku_, out apiInfo_))
					{
						if (PlayerPrefs.HasKey(sku_))
						{
							// long.Parse throws if the stored text is not a number.
							long purchaseObjectId = long.Parse(PlayerPrefs.GetString(sku_));
							
							IAP_CallCheck(apiInfo_.checkFunc, purchaseObjectId, receipt, delegate(int responseCode, List<ProvideControl.Data> provideList, short[] events) {
								if (provideList != null && 0 < provideList.Count)
									keepProvideList.AddRange(provideList);
								if (events != null && 0 < events.Length)
									keepEventList.AddRange(events);
								
								PlayerPrefs.DeleteKey(sku_); // 이로서 업뎃 필요 없음 확정.
								
								SSP.Response response = IAP_ParseCheckCode(responseCode, forceFinish);
								responseCallback(response, responseCode);
							});
						}
						else 
						{
							// No saved id means there is nothing to check. 1000 is at least 0, so
							// IAP_ParseCheckCode returns Success and SSP is told to finish.
							int responseCode = 1000; 
							SSP.Response response = IAP_ParseCheckCode(responseCode, forceFinish);
							responseCallback(response, responseCode);
						}
						
					}
					else 
					{
						// For an unregistered sku, the caller's callback gets
						// ApiNotImplementedExcept, and SSP's responseCallback is not called in
						// this branch.
						IAP_Close(IAP_RESULT.ApiNotImplementedExcept, 0, string.Empty, string.Empty, string.Empty, string.Empty, resultCallback);
					}
					
				}, 
				delegate(SSP.Result result) // methodB
				{
					// Final results go through IAP_Except, so every string argument reaches the
					// callback as null.
					IAP_RESULT ret = IAP_ParseResultValue(result);
					IAP_Except(ret, result.gameServerRespondeCode, resultCallback);
				},
				10, 
				true);
		}
		
		private enum CASH_TYPE
		{
			Diamond		= 0,
			RhythmPoint	= 1,
			FenmevanCoin	= 2,
		}
		private delegate client.Client.NetworkHandler buyFunc (Action<
			client.Client.NetworkHandler,
			List<client.model.account.RecentProvide>
			> callback,
			short code); 
		/// <summary>
		/// Checks the local balance first and returns -32201, -32202 or -32203 without any server
		/// call. After server success it lowers the matching balance and then registers the
		/// provided cards. The timer defaults to 60.
		/// </summary>
		private static void Buy(buyFunc func, short code, int price, CASH_TYPE cashType, Action<API_RESULT, int, List<ProvideControl.Data>> callback, float timer = 60)
		{
			switch (cashType)
			{
			case CASH_TYPE.Diamond:
				if (UserControl.Diamond < price)
				{
					if (callback != null)
						callback(API_RESULT.CashShortageExcept, -32201, null);
					return;
				}
			break;
			case CASH_TYPE.RhythmPoint:
				if (UserControl.RhythmPoint < price)
				{
					if (callback != null)
						callback(API_RESULT.GoldShortageExcept, -32202, null);
					return;
				}
			break;
			case CASH_TYPE.FenmevanCoin:
				if (UserControl.FenmevanCoin < price)
				{
					if (callback != null)
						callback(API_RESULT.FenmevanCoinShortageExcept, -32203, null);
					return;
				}
			break;
			}
			
			func (
				delegate (client.Client.NetworkHandler handle, List<client.model.account.RecentProvide> list)
				{
					if (handle.isSucceed)
					{
						switch (cashType)
						{
						case CASH_TYPE.Diamond:
							UserControl.DecreaseDiamond(price);
							break;
						case CASH_TYPE.RhythmPoint:
							UserControl.DecreaseRhythmPoint(price);
							break;
						case CASH_TYPE.FenmevanCoin:
							UserControl.DecreaseFenmevanCoin(price);
							break;
						}
						
						List<ProvideControl.Data> provideList = ProvideControl.CreateList(list);
						Buy_Step2(handle.code, provideList, callback);
					}
					else 
					{
						// Server failure codes are mapped to specific API_RESULT values, and any
						// other code gives Except. The handle code is passed through in every
						// case.
						switch (handle.code)
						{
						case -6001:
							if (callback != null)
								callback(API_RESULT.CashShortageExcept, handle.code, null);
							break;
						case -6004:
							if (callback != null)
								callback(API_RESULT.GoldShortageExcept, handle.code, null);
							break;
						case -6007:
							if (callback != null)
								callback(API_RESULT.ItemUpdateExcept, handle.code, null);
							break;
						case -6018:
							if (callback != null)
								callback(API_RESULT.NotEnoughBuyCountExcept, handle.code, null);
							break;
						case -6031:
							if (callback != null)
								callback(API_RESULT.FenmevanCoinShortageExcept, handle.code, null);
							break;
						default: 
							if (callback != null)
								callback(API_RESULT.Except, handle.code, null);
							break;
						}
					}
				}, code).setTimer(timer, -1);
		}
		/// <summary>
		/// Like IAP_CallCheck_Step2, but the caller gets the provide list only on Ok or Invalid,
		/// and null otherwise.
		/// </summary>
		private static void Buy_Step2(int handleCode, List<ProvideControl.Data> provideList, Action<API_RESULT, int, List<ProvideControl.Data>> callback)
		{
			CardBookControl.RegistWithProvideList(provideList, delegate (API_RESULT result)
			{
				switch (result)
				{
				case API_RESULT.Ok:
				case API_RESULT.Invalid:
					if (callback != null) 
						callback(API_RESULT.Ok, handleCode, provideList);
					break;
				default:
					if (callback != null)
						callback(API_RESULT.Except, handleCode, null);
					break;
				}
			});
		}
		
		public static void BuyRhythmPoint(RhythmPointStoreControl.Data data, Action<API_RESULT, int, List<ProvideControl.Data>> callback)
		{
			// Rhythm points are bought with diamonds.
			Buy(Store.buyRhythmPoint, data.Code, data.Price, CASH_TYPE.Diamond, callback);
		}
		
		public static void BuyHeadphone(HeadphoneStoreControl.Data data, Action<API_RESULT, int, List<ProvideControl.Data>> callback)
		{
			Buy(Store.buyHeadphone, data.Code, data.Price, CASH_TYPE.Diamond, callback);
		}

		public static void BuyRecommend(RecommendStoreControl.Data data, Action<API_RESULT, int, List<ProvideControl.Data>> callback)
		{
			// PaymentType 1 or 2 pays in diamonds, and any other value pays in rhythm points.
			Buy(Store.buyRecommendItem, data.Code, data.Price, data.PaymentType == 1 || data.PaymentType == 2 ? CASH_TYPE.Diamond : CASH_TYPE.RhythmPoint, callback);
		}
		
		public static void BuyCardPack (CardStoreControl.Data data, Action<API_RESULT, int, List<ProvideControl.Data>> callback)
		{
			// Only CARD_PACK_PREMIUM packs cost diamonds. Every other card pack costs rhythm
			// points.
			Buy(
				Store.buyCardPack, 
				data.Code, data.Price, data.PaymentType == client.model.type.ItemCategory.CARD_PACK_PREMIUM ? CASH_TYPE.Diamond : CASH_TYPE.RhythmPoint, callback);
		}
		
		public static void BuyFenmevanCoin (FenmevanCoinStoreControl.Data data, Action<API_RESULT, int, List<ProvideControl.Data>> callback)
		{
			Buy(Store.buyFenmevanCoinItem, data.Code, data.Price, CASH_TYPE.FenmevanCoin, callback);
		}
		
		private delegate client.Client.NetworkHandler sendFunc (Action<client.Client.NetworkHandler> callback,
			short code, long targetUserObjectID, string description);
		/// <summary>
		/// Gifts check and lower only the diamond balance. Here -6007 maps to DisableSendGift,
		/// where Buy maps the same code to ItemUpdateExcept.
		/// </summary>
		private static void Send (sendFunc func, short code, int price, long targetUserObjectID, string description, Action<API_RESULT> callback, 
			float timer = 60)
		{
			if (UserControl.Diamond < price)
			{
				if (callback != null)
					callback(API_RESULT.CashShortageExcept);
				return;
			}
			
			func (
				delegate (client.Client.NetworkHandler handle)
				{
					if (handle.isSucceed)
					{
						UserControl.DecreaseDiamond(price);
						
						if (callback != null)
							callback(API_RESULT.Ok);
					}
					else 
					{
						switch (handle.code)
						{
						case -6001:
							if (callback != null)
								callback(API_RESULT.CashShortageExcept);
							break;
						case -6004:
							if (callback != null)
								callback(API_RESULT.GoldShortageExcept);
							break;
						case -6007:
							if (callback != null)
								callback(API_RESULT.DisableSendGift);
							break;
						case -6018:
							if (callback != null)
								callback(API_RESULT.NotEnoughBuyCountExcept);
							break;
						default: 
							if (callback != null)
								callback(API_RESULT.Except);
							break;
						}
					}
				}, code, targetUserObjectID, description).setTimer(timer, -1);
		}
		
		public static void SendGiftCardPack (short code, int price, long targetUserObjectID, string description, Action<API_RESULT> callback)
		{
			// Converting the method group to sendFunc picks the Store.buyCardPack form whose
			// parameters match the gift call.
			Send(Store.buyCardPack, 
				code, price, targetUserObjectID, description, 
				callback);
		}
		
		public static void SendGiftHeadPhone (short code, int price, long targetUserObjectID, string description, Action<API_RESULT> callback)
		{
			Send(Store.buyHeadphone, 
				code, price, targetUserObjectID, description, 
				callback);
		}
		
		public static void SendGiftRhythmPoint (short code, int price, long targetUserObjectID, string description, Action<API_RESULT> callback)
		{
			Send(Store.buyRhythmPoint, 
				code, price, targetUserObjectID, description, 
				callback);
		}
		
		/// <summary>
		/// Makes no local balance check. On success, only the CARD_INVENTORY_EXPAND payment type
		/// changes local state: with Quantity 10 and BonusQuantity 5, both counts grow by 15 and
		/// diamonds drop by Price.
		/// </summary>
		public static void BuyCardInvenExpand (CardInvenExpandStoreControl.Data data, Action<API_RESULT> callback)
		{
			Store.buyInvenExpand(
				delegate (client.Client.NetworkHandler handle)
				{
					if (handle.isSucceed)
					{
						switch (data.PaymentType)
						{
						case client.model.type.ItemCategory.CARD_INVENTORY_EXPAND:
							UserControl.DecreaseDiamond(data.Price);
							int add = data.Quantity + data.BonusQuantity;
							UserControl.CardInvenExpandCount += add;
							UserControl.CardInvenMaxCount += add;
							break;
						}
						
						if (callback != null)
							callback(API_RESULT.Ok);
					}
					else 
					{
						if (callback != null)
							callback(API_RESULT.Except);
					}
				}).setTimer(60, -1);
		}
		/// <summary>
		/// Copies each returned count into its CashPurchaseEventDataControl entry. Codes with no
		/// local entry are skipped, and no timer is set on this call.
		/// </summary>
		public static void GetPurchaseEvent (Action<API_RESULT> callback)
		{
			Store.getPurchaseEvent(
				delegate (client.Client.NetworkHandler handle, List<client.model.account.PurchaseEventStatus> list)
				{
					if (handle.isSucceed)
					{
						foreach (client.model.account.PurchaseEventStatus eventStatus in list)
						{
							var eventData = CashPurchaseEventDataControl.GetData(eventStatus.code);
							if (eventData != null)
								eventData.PaymentCount = eventStatus.count;
						}
						
						if (callback != null)
							callback(API_RESULT.Ok);
					}
					else 
					{
						if (callback != null)
							callback(API_RESULT.Except);
					}
				}
				);
		}
		/// <summary>
		/// Replaces CountMap's contents with the server counts. If the store is closed, CountMap is
		/// null, so the counts are dropped but the callback still gets Ok.
		/// </summary>
		public static void GetBuyCount(Action<API_RESULT> callback)
		{
			Store.getBuyCount(
				delegate (client.Client.NetworkHandler handle, List<client.model.account.RecommendBuyCount> list)
				{
					if (handle.isSucceed)
					{
						if (CountMap != null)
						{
							CountMap.Clear();
							
							foreach (client.model.account.RecommendBuyCount item in list)
							{
								CountMap.Add(item.code, item.buyCount);
							}
						}
						
						if (callback != null)
							callback(API_RESULT.Ok);
					}
					else 
					{
						if (callback != null)
							callback(API_RESULT.Except);
					}
				}
				);
		}
		
		/// <summary>
		/// For each SELECT_CARD entry in FenmevanCoinStoreControl.Map, adds a SelectCardCount to
		/// UserControl.Item.selectCard, taking the count from the server list or 0 when the code is
		/// missing.
		/// </summary>
		public static void GetSelectCardCount (Action<API_RESULT> callback)
		{
			Store.getSelectCardCount(delegate (client.Client.NetworkHandler handle, List<client.model.account.SelectCardCount> list) {
				if (handle.isSucceed)
				{
					for (int i = 0; i < FenmevanCoinStoreControl.Map.Count; i++)
					{
						if (FenmevanCoinStoreControl.Map[i].ItemType == FenmevanCoinStoreControl.SpecialItemType.SELECT_CARD)
						{
							client.model.account.SelectCardCount item = new client.model.account.SelectCardCount();
							item.code = FenmevanCoinStoreControl.Map[i].ItemDetailCode;
							
							if (list.Exists(p => p.code.Equals(item.code)))
								item.count = list.Find(p => p.code.Equals(item.code)).count;
							else
								item.count = 0;
							
							UserControl.Item.selectCard.Add(item.code, item);
						}
					}
					
					if (callback != null)
						callback(API_RESULT.Ok);
				}
				else 
				{
					if (callback != null)
						callback(API_RESULT.Except);
				}
			});
		}
		
		/// <summary>
		/// Makes no balance check or deduction. A successful response goes through Buy_Step2 like a
		/// normal purchase.
		/// </summary>
		public static void getSelectCardItem (Action<API_RESULT, int, List<ProvideControl.Data>> callback,
			long storeCode, short cardCode)
		{
			Store.getSelectCardItem (delegate (client.Client.NetworkHandler handle, List<client.model.account.RecentProvide> list) {
				if (handle.isSucceed)
				{
					List<ProvideControl.Data> provideList = ProvideControl.CreateList(list);
					Buy_Step2(handle.code, provideList, callback);
				}
				else 
				{
					if (callback != null)
						callback(API_RESULT.Except, handle.code, null);
				}
			},
				storeCode, cardCode);
		}
		
		/// <summary>
		/// A null or empty list returns Except without a server call. setStoreData can only mark an
		/// entry unavailable and never sets one back to available.
		/// </summary>
		public static void IsAvailablePopupStore (List<SpecialStoreControl.Data> dataList, Action<API_RESULT> callback)
		{
			if (dataList == null || dataList.Count <= 0)
			{
				if (callback != null)
					callback(API_RESULT.Except);
				return;
			}
			
			List<short> codeList = new List<short>();
			for (int i = 0; i < dataList.Count; i++)
			{
				codeList.Add(dataList[i].Code);
			}
			
			Action<int, bool> setStoreData = delegate (int index, bool isAvailable) {
				if (!isAvailable)
					dataList[index].IsAvailable = false;
			};
			
			Store.isAvailablePopupStore(
				delegate (client.Client.NetworkHandler handle)
				{
					if (handle.isSucceed)
					{
						if (callback != null)
							callback(API_RESULT.Ok);
					}
					else 
					{
						if (callback != null)
							callback(API_RESULT.Except);
					}
				},
				codeList, setStoreData
				);
		}
	}
	
}
