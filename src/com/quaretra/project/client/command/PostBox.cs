/*
 * Sends PostBox requests for the current user: taking attachments from one message, from all
 * messages or for one chosen item, deleting a message, pulling notices and loading the message
 * list. The take calls turn a successful, non-null JSON array into a RecentProvide list and pass
 * null otherwise. The delete, pull and list calls hand only the handler back. The list call first
 * stores the parsed messages through Storage, so the callback can read them from there.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.client.command
{
	public class PostBox : ICommand
	{
		/// <summary>
		/// messageObjectID is sent after the token. A success with a null result still gives a null
		/// list, so a null list does not by itself mean the request failed.
		/// </summary>
		public static Client.NetworkHandler takeAttachment(Action<Client.NetworkHandler, List<RecentProvide>> callback, long messageObjectID)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<RecentProvide> data = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JArray jsonObject = (JArray)handle.response.result;
							data = jsonObject.ToObject<List<RecentProvide>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, data);
						}
					},
					false,
					"PostBox", "takeAttachment", Client.userObjectID, Client.accessToken, messageObjectID
               );
		}
		
		/// <summary>
		/// Same reply handling as takeAttachment, but no message ID is sent, only the user ID and
		/// token.
		/// </summary>
		public static Client.NetworkHandler takeAttachmentAll(Action<Client.NetworkHandler, List<RecentProvide>> callback)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<RecentProvide> data = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JArray jsonObject = (JArray)handle.response.result;
							data = jsonObject.ToObject<List<RecentProvide>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, data);
						}
					},
					false,
					"PostBox", "takeAttachmentAll", Client.userObjectID, Client.accessToken
               );
		}
		
		/// <summary>
		/// messageID and then cardCode are sent after the token, in that order.
		/// </summary>
		public static Client.NetworkHandler takeAttachmentSelectItem(Action<Client.NetworkHandler, List<RecentProvide>> callback, long messageID, short cardCode)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						List<RecentProvide> data = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JArray jsonObject = (JArray)handle.response.result;
							data = jsonObject.ToObject<List<RecentProvide>>();
						}
                		        
						if (callback != null)
						{
							callback(handle, data);
						}
					},
					false,
					"PostBox", "takeAttachmentSelectItem", Client.userObjectID, Client.accessToken, messageID, cardCode
               );
		}
		
		/// <summary>
		/// Nothing is parsed from the reply; the callback must read success from the handler alone.
		/// </summary>
		public static Client.NetworkHandler delete(Action<Client.NetworkHandler> callback, long messageObjectID)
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
					"PostBox", "delete", Client.userObjectID, Client.accessToken, messageObjectID
               );
		}
		
		/// <summary>
		/// The callback gets only the handler; this method reads nothing from the reply.
		/// </summary>
		public static Client.NetworkHandler pullNoticeMessage(Action<Client.NetworkHandler> callback)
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
					"PostBox", "pullNoticeMessage", Client.userObjectID, Client.accessToken
               );
		}

		public static Client.NetworkHandler getMessageList(Action<Client.NetworkHandler> callback)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						if (handle.isSucceed)
						{
							JArray jsonObject = (JArray)handle.response.result;
							// Messages are opened into Storage keyed by each one's objectID under
							// the name "Storage". This happens before the callback runs, and
							// nothing is stored when the call fails.
							Storage<long, Message>.Open(jsonObject.ToObject<Message[]>(), delegate(Message v) { return v.objectID; }, "Storage");
						}
                		
						if (callback != null)
						{
							callback(handle);
						}
                
					},
					false, "PostBox", "getMessageList", Client.userObjectID, Client.accessToken
               );
		}
		
	}
}
