/*
 * Wraps the "CardInventory" server calls for equipping, upgrading, intensifying, selling and
 * re-theming cards, and for loading the card list. Each sends the session's user ID and access
 * token through client.request with ignoreAsset false. Array arguments are first serialized to a
 * JSON string. getCardList also changes local state: on success it opens a Storage keyed by card
 * objectID before the callback runs, so the callback can read the loaded cards.
 */
using UnityEngine;

using System;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.quaretra.project.client.command {
	public class CardInventory : ICommand
	{
		public static Client.NetworkHandler equip(Action<Client.NetworkHandler> callback, long cardObjectID)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					if (callback != null) callback (handle);
				}
				, false
				, "CardInventory", "equip",
				Client.userObjectID, Client.accessToken, cardObjectID
			);
		}
		
		public static Client.NetworkHandler multiEquip(Action<Client.NetworkHandler> callback, long[] cardObjectID)
		{
			// Example: {3, 9} becomes the string "[3,9]", sent as a single argument.
			string json = JsonConvert.SerializeObject (cardObjectID);
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					
					if (callback != null) callback (handle);
				}
				, false 
				, "CardInventory", "multiEquip",
				Client.userObjectID, Client.accessToken, json
			);
		}

		public static Client.NetworkHandler unequip(Action<Client.NetworkHandler> callback, long cardObjectID)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					if (callback != null) callback (handle);
				}
				, false
				, "CardInventory", "unequip",
				Client.userObjectID, Client.accessToken, cardObjectID
			);
		}

		/// <summary>
		/// The server receives targetCardObjectID before priceRate, an order that differs from this
		/// method's parameters.
		/// </summary>
		public static Client.NetworkHandler upgrade(Action<Client.NetworkHandler, CardIntensify> callback, long requestCardObjectID, double priceRate, long targetCardObjectID)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					CardIntensify option = null;
					if (handle.isSucceed) {
						JObject j = (JObject)handle.response.result;
						option = j.ToObject<CardIntensify>();
					}
					if (callback != null) callback (handle, option);	
				}
				, false
				, "CardInventory", "upgrade",
				Client.userObjectID, Client.accessToken, requestCardObjectID, targetCardObjectID, priceRate
			);
		}

		public static Client.NetworkHandler intensify(Action<Client.NetworkHandler, CardIntensify> callback, long intensifyCardObjectID, double probabilityRate, double priceRate, params long[] materialCardObjectID)
		{
			// Materials come in as params, so intensify(cb, 10, 1.0, 1.0, 4, 5) sends "[4,5]".
			// With no materials it sends "[]". The server then gets the target ID, this string,
			// probabilityRate and priceRate in that order.
			string order = JsonConvert.SerializeObject(materialCardObjectID);
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					CardIntensify option = null;
					if (handle.isSucceed) {
						JObject j = (JObject)handle.response.result;
						option = j.ToObject<CardIntensify>();
					}
					if (callback != null) callback (handle, option);	
				}
				, false
				, "CardInventory", "intensify",
				Client.userObjectID, Client.accessToken, intensifyCardObjectID, order, probabilityRate, priceRate
			);
		}
		
		/// <summary>
		/// Matches the changeTheme response, whose card sits under a "card" member.
		/// </summary>
		private class ExchangeTheme {
			public Card card = null;
		}
		
		public static Client.NetworkHandler sell(Action<Client.NetworkHandler> callback, long cardObjectID)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					if (callback != null) callback (handle);
				}
				, false
				, "CardInventory", "sell",
				Client.userObjectID, Client.accessToken, cardObjectID
			);
		}
		
		public static Client.NetworkHandler getCardList(Action<Client.NetworkHandler> callback)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					if (handle.isSucceed) {
						JArray array = (JArray)handle.response.result;
						
						// Each Card is keyed by its objectID in the storage named "Storage". This
						// happens before the callback, so the callback sees the loaded cards.
						Storage<long, Card>.Open(
							array.ToObject<Card[]>(),
							delegate(Card v) {
								return v.objectID;
							}
							, "Storage");
					}
					if (callback != null) callback (handle);	
				}
				, false
				, "CardInventory", "getCardList",
				Client.userObjectID, Client.accessToken
			);
		}

		public static Client.NetworkHandler changeTheme(Action<Client.NetworkHandler, Card> callback, long cardObjectID)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					Card card = null;
					if (handle.isSucceed) {
						JObject j = (JObject)handle.response.result;
						card = j.ToObject<ExchangeTheme>().card;
					}
					if (callback != null) callback (handle, card);	
				}
				, false
				, "CardInventory", "changeTheme",
				Client.userObjectID, Client.accessToken, cardObjectID
			);
		}
	}
}
