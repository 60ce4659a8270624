/*
 * Wraps the "CardBook" server calls. getList fetches a target user's card-book entries as a list,
 * and regist sends cards to register. Both send the session's user ID and access token first.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using Newtonsoft.Json.Linq;

namespace com.quaretra.project.client.command {
	public class CardBook : ICommand
	{
		//카드 도감 정보 요청
		public static Client.NetworkHandler getList(Action<Client.NetworkHandler, List<CardBookInfo>> callback, long targetUserObjectID)
		{
			return client.request
			(
				delegate (Client.NetworkHandler handle) {
					List<CardBookInfo> custom = null;
					// Parsing depends on the result being present, not on handle.isSucceed.
					if(handle.response.result != null)
					{
						JArray array = (JArray)handle.response.result;
						custom = array.ToObject<List<CardBookInfo>> ();
					}
					if (callback != null) callback (handle, custom);
				}
				, false
				, "CardBook", "getList",
				Client.userObjectID, Client.accessToken, targetUserObjectID
			);
		}
		
		/// <summary>
		/// cardObjectIDList is sent exactly as the caller built it. Unlike
		/// CardInventory.multiEquip, no serialization happens here.
		/// </summary>
		public static Client.NetworkHandler regist(Action<Client.NetworkHandler> callback, string cardObjectIDList)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {

					if (callback != null) callback (handle);
				}
				, false
				, "CardBook", "regist",
				Client.userObjectID, Client.accessToken, cardObjectIDList
			);
		}
	}
}
