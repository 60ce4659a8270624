/*
 * Builds the Store requests, all sent with the current user ID and token. They cover buying by a
 * short code, reading buy and select-card counts, the two-step Begin and Check purchase flows,
 * popup-store availability, inventory expansion, purchase events and item selection. Most calls
 * turn a successful JSON array into a model list, the Check calls read a JSON object, and the
 * Begin calls read a bare long purchase ID. Several buy methods come in pairs on one route: the
 * short form returns what was provided, while the form with a target user and description passes
 * back only the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.client.command
{
	public class Store : ICommand
	{
		
		/// <summary>
		/// Sent with the flag true, unlike buyHeadphone and buyRhythmPoint. The reply list is null
		/// both on failure and on a success with no result.
		/// </summary>
		public static Client.NetworkHandler buyRecommendItem(Action<Client.NetworkHandler, List<RecentProvide>> callback,  short code)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<RecentProvide> result = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JArray jsonObject = (JArray)handle.response.result;
							result = jsonObject.ToObject<List<RecentProvide>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, result);
						}
					},
					true,
					"Store", "buyRecommendItem", Client.userObjectID, Client.accessToken, code
               );
		}
		
		/// <summary>
		/// On success the reply must be a JSON array; each entry maps to one RecommendBuyCount.
		/// </summary>
		public static Client.NetworkHandler getBuyCount(Action<Client.NetworkHandler, List<RecommendBuyCount>> callback)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<RecommendBuyCount> result = null;
						if (handle.isSucceed)
						{
							JArray jsonObject = (JArray)handle.response.result;
							result = jsonObject.ToObject<List<RecommendBuyCount>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, result);
						}
					},
					false,
					"Store", "getBuyCount", Client.userObjectID, Client.accessToken
               );
		}
		
		/// <summary>
		/// Same shape as getBuyCount: a successful reply must be an array, mapped to
		/// SelectCardCount entries.
		/// </summary>
		public static Client.NetworkHandler getSelectCardCount(Action<Client.NetworkHandler, List<SelectCardCount>> callback)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<SelectCardCount> result = null;
						if (handle.isSucceed)
						{
							JArray jsonObject = (JArray)handle.response.result;
							result = jsonObject.ToObject<List<SelectCardCount>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, result);
						}
					},
					false,
					"Store", "getSelectCardCount", Client.userObjectID, Client.accessToken
               );
		}
		
		/// <summary>
		/// Shares the buyCardPack route with the overload below. Here only code is sent after the
		/// token, with the flag true.
		/// </summary>
		public static Client.NetworkHandler buyCardPack(Action<Client.NetworkHandler, List<RecentProvide>> callback, short code)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<RecentProvide> result = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JArray jsonObject = (JArray)handle.response.result;
							result = jsonObject.ToObject<List<RecentProvide>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, result);
						}
					},
					true,
					"Store", "buyCardPack", Client.userObjectID, Client.accessToken, code
           	);
		}

		/// <summary>
		/// Adds targetUserObjectID and description after code and parses nothing, so the callback
		/// has only the handler to check. This form sends the flag false.
		/// </summary>
		public static Client.NetworkHandler buyCardPack(Action<Client.NetworkHandler> callback, short code, long targetUserObjectID, string description)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						if (callback != null)
						{
							callback(handle);
						}
					},
					false,
					"Store", "buyCardPack", Client.userObjectID, Client.accessToken, code, targetUserObjectID, description
           	);
		}

		/// <summary>
		/// Same pairing as buyCardPack, but both buyHeadphone forms send the flag false.
		/// </summary>
		public static Client.NetworkHandler buyHeadphone(Action<Client.NetworkHandler, List<RecentProvide>> callback, short code)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<RecentProvide> result = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JArray jsonObject = (JArray)handle.response.result;
							result = jsonObject.ToObject<List<RecentProvide>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, result);
						}
					},
					false,
					"Store", "buyHeadphone", Client.userObjectID, Client.accessToken, code
           	);
		}
		
		/// <summary>
		/// The target form sends code, targetUserObjectID and description in that order and returns
		/// no provided list.
		/// </summary>
		public static Client.NetworkHandler buyHeadphone(Action<Client.NetworkHandler> callback, short code, long targetUserObjectID, string description)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						if (callback != null)
						{
							callback(handle);
						}
					},
					false,
					"Store", "buyHeadphone", Client.userObjectID, Client.accessToken, code, targetUserObjectID, description
           	);
		}
		
		/// <summary>
		/// The short form of buyRhythmPoint returns the provided list, or null on failure or an
		/// empty result.
		/// </summary>
		public static Client.NetworkHandler buyRhythmPoint(Action<Client.NetworkHandler, List<RecentProvide>> callback, short code)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<RecentProvide> result = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JArray jsonObject = (JArray)handle.response.result;
							result = jsonObject.ToObject<List<RecentProvide>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, result);
						}
					},
					false,
					"Store", "buyRhythmPoint", Client.userObjectID, Client.accessToken, code
           	);
		}
		
		/// <summary>
		/// Like the other target forms, success can only be read from the handler.
		/// </summary>
		public static Client.NetworkHandler buyRhythmPoint(Action<Client.NetworkHandler> callback, short code, long targetUserObjectID, string description)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						if (callback != null)
						{
							callback(handle);
						}
					},
					false,
					"Store", "buyRhythmPoint", Client.userObjectID, Client.accessToken, code, targetUserObjectID, description
           	);
		}
		
		/// <summary>
		/// 전용 상점 구입에 앞서서 Receipt정보를 서버로부터 얻어온다
		/// </summary>
		/// <param name="code">전용상점의 코드</param>
		public static Client.NetworkHandler buyDiamondBegin(Action<Client.NetworkHandler, long?> callback, short code, string clientVersion, Channel channel)
		{
			// The purchase ID is a long? so that null marks a failure, apart from any real ID. The
			// channel enum is sent as its int value, after code and clientVersion.
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						long? purchaseObjectID = null;
						if (handle.isSucceed)
						{
							purchaseObjectID = (long)handle.response.result;
						}
                		        
						if (callback != null)
						{
							callback(handle, purchaseObjectID);
						}
					},
					false,
					"Store", "buyDiamondBegin", 
					Client.userObjectID, Client.accessToken, code, clientVersion, (int)channel
           	);
		}
		
		/// <summary>
		/// 구매한 다이아몬드 상품의 Receipt정보를 서버에 확인요청하고 그 결과를 돌려받는다.
		/// </summary>
		/// <param name="purchaseObjectID">전용상점 구매Object</param>
		public static Client.NetworkHandler buyDiamondCheck(Action<Client.NetworkHandler, RecentProvideWithEvents> callback, long purchaseObjectID, string base64EncodedReceipt, Channel channel)
		{
			// Takes a purchase ID of the kind buyDiamondBegin yields and the receipt as a Base64
			// string. The reply object becomes RecentProvideWithEvents only on a success with a
			// non-null result.
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						RecentProvideWithEvents provideItem = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JObject jsonObject = (JObject)handle.response.result;
							provideItem = jsonObject.ToObject<RecentProvideWithEvents>();
						}
                		
						if (callback != null)
						{
							callback(handle, provideItem);
						}
					},
					true, 
					"Store", "buyDiamondCheck", Client.userObjectID, Client.accessToken, purchaseObjectID, base64EncodedReceipt, (int)channel
           	);
		}
		/// <summary>
		/// 전용 상점 구입에 앞서서 Receipt정보를 서버로부터 얻어온다
		/// </summary>
		/// <param name="code">전용상점 Code</param>
		public static Client.NetworkHandler buyPopupStoreBegin(Action<Client.NetworkHandler, long?> callback, short code, string clientVersion, Channel channel)
		{
			// Sends code and then the channel as int after the token, with the flag true, whereas
			// buyDiamondBegin sends false.
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						long? purchaseObjectID = null;
						if (handle.isSucceed)
						{
							purchaseObjectID = (long)handle.response.result;
						}
                		        
						if (callback != null)
						{
							callback(handle, purchaseObjectID);
						}
					},
					true,
					"Store", "buyPopupStoreBegin", Client.userObjectID, Client.accessToken, code, (int)channel
           	);
		}
		
		/// <summary>
		/// 전용상점 상품구매의 Receipt정보를 서버에 확인요청하고 그 결과를 돌려받는다.
		/// </summary>
		/// <param name="callback">네트워크 통신에 헨들러(결과를 가지고있음) 와 ProvideItem정보(핸들러에 성공할시 이 정보를 담고 있다)</param>
		/// <param name="purchaseObjectID">전용상점 구매Object</param>
		public static Client.NetworkHandler buyPopupStoreCheck(Action<Client.NetworkHandler, RecentProvideWithEvents> callback, long purchaseObjectID, string base64EncodedReceipt, Channel channel)
		{
			// Same reply handling as buyDiamondCheck, on the buyPopupStoreCheck route with the
			// same argument order.
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						RecentProvideWithEvents provideItem = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JObject jsonObject = (JObject)handle.response.result;
							provideItem = jsonObject.ToObject<RecentProvideWithEvents>();
						}
                		
						if (callback != null)
						{
							callback(handle, provideItem);
						}
					},
					true, 
					"Store", "buyPopupStoreCheck", Client.userObjectID, Client.accessToken, purchaseObjectID, base64EncodedReceipt, (int)channel
           	);
		}

		
		public static Client.NetworkHandler isAvailablePopupStore(Action<Client.NetworkHandler> callback, List<short> popupStoreCodeList, Action<int, bool> availableListener)
		{
			// The codes go out as one JSON array string; for codes 3 and 7 that string is "[3,7]".
			string popupStoreCodeListJson = JsonConvert.SerializeObject(popupStoreCodeList.ToArray());

			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						if(handle.isSucceed)
						{
							JObject jsonObject = (JObject)handle.response.result;
							// The reply is an object keyed by each code's decimal string. The loop
							// walks the live list held by the delegate, not the string that was
							// sent, so the list must not change between the call and the reply.
							// For a reply of {"3":true,"7":false}, the listener gets (0,true) and
							// then (1,false), all before the callback.
							for(int i = 0 ; i < popupStoreCodeList.Count ; ++i)
							{
								string key		= popupStoreCodeList[i].ToString();
								bool available  = jsonObject[key].ToObject<bool>();
								
								if(availableListener != null)
									availableListener(i, available);
							}
						}
						
						if (callback != null)
						{
							callback(handle);
						}
					},
					true, 
					"Store", "isAvailablePopupStore", Client.userObjectID, Client.accessToken, popupStoreCodeListJson
           	);
		}
		
		/// <summary>
		/// No item code is sent, so the request carries only the user ID and token, and the
		/// callback gets only the handler.
		/// </summary>
		public static Client.NetworkHandler buyInvenExpand(Action<Client.NetworkHandler> callback)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
                		if (callback != null)
						{
							callback(handle);
						}
					},
					true,
					"Store", "buyInvenExpand", Client.userObjectID, Client.accessToken
               );
		}
		
		/// <summary>
		/// A successful, non-null array becomes the PurchaseEventStatus list; otherwise the
		/// callback gets null.
		/// </summary>
		public static Client.NetworkHandler getPurchaseEvent(Action<Client.NetworkHandler, List<PurchaseEventStatus>> callback)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<PurchaseEventStatus> result = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JArray jsonObject = (JArray)handle.response.result;
							result = jsonObject.ToObject<List<PurchaseEventStatus>>();
						}
                		
						if (callback != null)
						{
							callback(handle, result);
						}
					},
					true, "Store", "getPurchaseEvent", Client.userObjectID, Client.accessToken
           	);
		}

		public static Client.NetworkHandler buyFenmevanCoinItem(Action<Client.NetworkHandler, List<RecentProvide>> callback,  short code)
		{
			// The method name differs from the route it sends, buySpecialItem, which matters when
			// matching it to server logs.
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<RecentProvide> result = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JArray jsonObject = (JArray)handle.response.result;
							result = jsonObject.ToObject<List<RecentProvide>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, result);
						}
					},
					false,
					"Store", "buySpecialItem", Client.userObjectID, Client.accessToken, code
               );
		}
		
		public static Client.NetworkHandler getSelectCardItem(Action<Client.NetworkHandler, List<RecentProvide>> callback, long storeCode, short cardCode)
		{
			// Sends the selectItem route with storeCode as a long and cardCode as a short, in that
			// order, and returns the provided list.
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<RecentProvide> result = null;
						
						if (handle.isSucceed && handle.response.result != null)
						{
							JArray jsonObject = (JArray)handle.response.result;
							result = jsonObject.ToObject<List<RecentProvide>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, result);
						}
					},
					false,
					"Store", "selectItem", Client.userObjectID, Client.accessToken, storeCode, cardCode
               );
		}
	}
}
