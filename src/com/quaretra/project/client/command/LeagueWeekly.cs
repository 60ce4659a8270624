/*
 * Sends the three LeagueWeekly requests, each with the current user ID and token, and turns a
 * successful result into a model before calling back. The rank and reward replies are read as JSON
 * objects, while the gift reply is read as a JSON array into a list. On failure the callback gets
 * null along with the handler, so handle.isSucceed is the test to use.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.client.command
{
	public class LeagueWeekly : ICommand
	{
		public static Client.NetworkHandler getRank(Action<Client.NetworkHandler, LeagueWeeklyInfo> callback)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						LeagueWeeklyInfo info = null;
						if (handle.isSucceed)
						{
							JObject jsonObject = (JObject)handle.response.result;
							info = jsonObject.ToObject<LeagueWeeklyInfo>();
						}
                		        
						if (callback != null)
						{
							callback(handle, info);
						}
					},
					false,
					"LeagueWeekly", "getRank",Client.userObjectID,Client.accessToken
               );
		}

		
		/// <summary>
		/// Named getWeeklyReward here, but the route it sends is getReward.
		/// </summary>
		public static Client.NetworkHandler getWeeklyReward(Action<Client.NetworkHandler, LeagueWeeklyReward> callback)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						LeagueWeeklyReward data = null;
						if (handle.isSucceed)
						{
							JObject jsonObject = (JObject)handle.response.result;
							data = jsonObject.ToObject<LeagueWeeklyReward>();
						}
                		        
						if (callback != null)
						{
							callback(handle, data);
						}
					},
					false,
					"LeagueWeekly", "getReward",Client.userObjectID,Client.accessToken
               );
		}

		/// <summary>
		/// Unlike the two calls above, the success result must be a JSON array, and each array
		/// entry becomes one GiveSendHeadphone in the list.
		/// </summary>
		public static Client.NetworkHandler takeLeagueGiftAll(Action<Client.NetworkHandler, List<GiveSendHeadphone>> callback)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<GiveSendHeadphone> data = null;
						if (handle.isSucceed)
						{
							JArray jsonObject = (JArray)handle.response.result;
							data = jsonObject.ToObject<List<GiveSendHeadphone>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, data);
						}
					},
					false,
					"LeagueWeekly", "takeLeagueGiftAll",Client.userObjectID,Client.accessToken
               );
		}
	}
}
