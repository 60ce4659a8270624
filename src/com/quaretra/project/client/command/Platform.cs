/*
 * Holds two Platform requests that are sent without the user ID or token. One reads a server
 * timestamp as a long. The other checks the client's asset bundle version and may store the
 * version the server returns.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using com.quaretra.project.client.model.asset;

namespace com.quaretra.project.client.command
{
	public class Platform : ICommand
	{
		/// <summary>
		/// isIgnoreAsset goes straight into the flag slot of client.request. On failure the
		/// callback gets 0, so only handle.isSucceed tells a real value from a failed call.
		/// </summary>
		public static Client.NetworkHandler getTimestamp(Action<Client.NetworkHandler, long> callback, bool isIgnoreAsset = false)
		{
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						long serverVersion = 0;
						if (handle.isSucceed)
						{
							serverVersion = (long)handle.response.result;
						}
                		        	
						if (callback != null)
						{
							callback(handle, serverVersion);
						}
					},
					isIgnoreAsset, "Platform", "getTimestamp"
               );
		}
	
		public delegate bool OnInstallAsset(Client.NetworkHandler handle, AssetContext bundle);
		/// <summary>
		/// The default of -1 means "use Client.assetVersion". Client.assetVersion is overwritten
		/// only when the callback exists, returns true and the bundle is not null. For example, a
		/// callback that returns false for bundle version 12 leaves the stored version as it was.
		/// Because of the short-circuit order, the callback still runs when the bundle is null.
		/// </summary>
		public static Client.NetworkHandler checkAssetBundle(OnInstallAsset callback, int clientAssetBundleVersion = -1)
		{
			if (clientAssetBundleVersion == -1)
			{
				clientAssetBundleVersion = Client.assetVersion;
			}
                
			return client.request(
					delegate(Client.NetworkHandler handle)
					{
						AssetContext bundle = null;
						if (handle.isSucceed && handle.response.result != null)
						{
							JObject jsonObject = (JObject)handle.response.result;
							bundle = jsonObject.ToObject<AssetContext>();
						}
                		        
						if (callback != null && callback(handle, bundle) && bundle != null)
						{
							Client.assetVersion = bundle.version;
						}
					},
					true,
					"Platform", "checkAssetBundle", clientAssetBundleVersion
               );
		}
		
	}
}
