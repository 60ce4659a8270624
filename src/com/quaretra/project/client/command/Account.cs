/*
 * Wraps the server's "Account" calls. Each static method forwards its arguments to client.request,
 * or to client.requestFront in login, along with a method name. It then turns the returned handler
 * into typed results for the caller's callback. Results are parsed from handle.response.result as
 * a JObject or JArray. Most calls send Client.userObjectID and Client.accessToken first, so they
 * depend on login having stored the user ID. The callback is called on failure too, with null
 * results.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using Newtonsoft.Json.Linq;

namespace com.quaretra.project.client.command {
	public class Account : ICommand
	{
		//내부 전용
		private class LoginResponse
		{
			/// <summary>
			/// login copies this onto player.nickname, replacing whatever the "user" object
			/// carried.
			/// </summary>
			public string nickname = null;			//유저가 변경한 닉네임
			public long authObjectID;			//현재 사용중인 인증의 고유 ID
			/// <summary>
			/// Maps the JSON "user" member to this field.
			/// </summary>
			[Newtonsoft.Json.JsonProperty("user")]
			public Player player = null;
		}

		/// <summary>
		/// Has the same shape as client.request and client.requestFront, so login can pick either
		/// one at run time.
		/// </summary>
		private delegate Client.NetworkHandler RequestFunc(Action<Client.NetworkHandler> callback, bool ignoreAsset, string clazz, string method, params object[] paramz);

		//임시 accessToken 요청
		public static Client.NetworkHandler createAuthentication(Action<Client.NetworkHandler, Authentication> callback)
		{
			// Sends no user ID or token, unlike most calls here. A successful result is read as an
			// Authentication object.
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					Authentication auth = null;
					if (handle.isSucceed) {
				
						JObject j = (JObject)handle.response.result;
						auth = j.ToObject<Authentication> ();
					}
					if (callback != null)
						callback (handle, auth);	
				}
				, false
				, "Account", "createAuthentication"
			);
		}
		//계정 생성 요청
		public static Client.NetworkHandler createAccount(Action<Client.NetworkHandler> callback, AuthProvider authProvider, string authProviderUserID, string authProviderAccessToken, string nickname, short languageCode, Channel channel, bool isIgnoreAssetUpdate = true)
		{
			// channel goes out as a short. The server receives the six arguments in the order
			// shown.
			return client.request
			(
				delegate (Client.NetworkHandler handle) {
					if (callback != null) callback(handle);
				}
				, false
				, "Account", "createAccount",
				authProvider, authProviderUserID, authProviderAccessToken, nickname, languageCode, (short)channel
			);
		}

		//계정 접속 요청
		public static Client.NetworkHandler login(Action<Client.NetworkHandler, Player ,long?> callback, AuthProvider authProvider, string authProviderUserID, string authProviderAccessToken, Channel channel, bool immediately, bool isUpdateAccessToken = false, bool isIgnoreAssetUpdate = false)
		{
			RequestFunc func = null;

			if (isUpdateAccessToken) {
				// requestFront is chosen only when isUpdateAccessToken is true. The response
				// handling is the same either way.
				func = client.requestFront;
			} else {
				func = client.request;
			}

			return func
			(
				delegate(Client.NetworkHandler handle) {
					
					Player player = null;
					long? authObjectID = null;
					if (handle.isSucceed) {
						
						JObject j = (JObject)handle.response.result;
						LoginResponse response = j.ToObject<LoginResponse> ();
						player = response.player;
						// Example: a response with nickname "n", authObjectID 5 and a user object
						// gives the callback that player renamed "n", plus 5.
						player.nickname = response.nickname;
						authObjectID = response.authObjectID;
						// Later calls read this ID when they are invoked. A call made before this
						// line runs sends the previous value.
						Client.userObjectID = player.objectID;
					}
					if (callback != null)
						callback (handle, player, authObjectID);	
				}
				, isIgnoreAssetUpdate
				, "Account", "login",
				authProvider, authProviderUserID, authProviderAccessToken, (short)channel, immediately
			);
		}

		//계정 탈퇴 요청
		public static Client.NetworkHandler leave(Action<Client.NetworkHandler> callback, AuthProvider authProvider, string authProviderUserID, string currentAuthProviderAccessToken)
		{
			// Sends the session's ID and token, followed by the provider credentials being left.
			return client.request
			(
				delegate(Client.NetworkHandler handle) {

					if (callback != null) callback (handle);
				}
				, false
				, "Account", "leave",
				Client.userObjectID, Client.accessToken, authProvider, authProviderUserID, currentAuthProviderAccessToken	
			);
		}

		//accessToken 갱신 요청
		public static Client.NetworkHandler refreshAccessToken(Action<Client.NetworkHandler> callback)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {

					if (callback != null) callback (handle);
				}
				, false
				, "Account", "refreshAccessToken",
				Client.userObjectID, Client.accessToken
			);
		}
		//인증 변경 요청
		public static Client.NetworkHandler changeAuthentication(Action<Client.NetworkHandler, List<RecentProvide>> callback, long authObjectId, string curAuthAccessToken, AuthProvider authProvider, string newAuthUserID, string newAuthAccessToken, Channel newChannel)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					List<RecentProvide> take = null;
					if (handle.isSucceed) {
						JArray array = (JArray)handle.response.result;
						// A null result leaves take null instead of being converted.
						if (array != null) {
							take = array.ToObject<List<RecentProvide>> ();	
						}
					}
					if (callback != null) 
						callback (handle, take);
				}
				, false
				, "Account", "changeAuthentication",
				Client.userObjectID, Client.accessToken, authObjectId, curAuthAccessToken, authProvider, newAuthUserID, newAuthAccessToken, newChannel
			);
		}

		//언어 변경 요청
		public static Client.NetworkHandler changeLanguage(Action<Client.NetworkHandler> callback, short language)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {

					if (callback != null) callback (handle);
				}
				, false
				, "Account", "changeLanguage",
				Client.userObjectID, Client.accessToken, language
			);
		}
		//프로필 변경 요청
		public static Client.NetworkHandler changeProfileImage(Action<Client.NetworkHandler> callback, int profileCode)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {

					if (callback != null) callback (handle);
				}
				, false
				, "Account", "changeProfileImage",
				Client.userObjectID, Client.accessToken, profileCode
			);
		}
		//프로필 구매
		public static Client.NetworkHandler buyProfileImage(Action<Client.NetworkHandler> callback, int code)
		{
			// Passes true as the ignoreAsset flag, as getBuyProfileImage does, unlike the other
			// calls in this class.
			return client.request
			(
				delegate(Client.NetworkHandler handle) {

					if (callback != null) callback (handle);
				}
				, true
				, "Account", "buyProfileImage",
				Client.userObjectID, Client.accessToken, code
			);
		}
		
		//프로필 구매
		public static Client.NetworkHandler getBuyProfileImage(Action<Client.NetworkHandler, List<int>> callback)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					List<int> list = null;
					// Checks the result for null before casting, so a success with no result gives
					// a null list.
					if (handle.isSucceed && handle.response.result != null) {
						JArray array = (JArray)handle.response.result;
						list = array.ToObject<List<int>> ();	
					}
					if (callback != null) callback (handle, list);
				}
				, true
				, "Account", "getBuyProfileImage",
				Client.userObjectID, Client.accessToken
			);
		}
		
		//닉네임 유효성 체크
		public static Client.NetworkHandler isValidNickname(Action<Client.NetworkHandler> callback, string nickname)
		{
			return client.request
			(
				delegate (Client.NetworkHandler handle) {
					
					if (callback != null) callback (handle);
				}
				, false
				, "Account", "isValidNickname",
				Client.userObjectID, Client.accessToken, nickname
			);
		}
		
		//닉네임 변경 요청
		public static Client.NetworkHandler changeNickname(Action<Client.NetworkHandler> callback, string nickname)
		{
			return client.request
			(
				delegate (Client.NetworkHandler handle) {

					if (callback != null) callback (handle);
				}
				, false
				, "Account", "changeNickname",
				Client.userObjectID, Client.accessToken, nickname
			);
		}
		
		//타유저 정보 요청
		public static Client.NetworkHandler getUserData(Action<Client.NetworkHandler> callback, long searchUserObjectID)
		{
			// Returns the raw handler; the caller reads the other user's data from it.
			return client.request
			(
				delegate (Client.NetworkHandler handle) {
					
					if (callback != null) callback (handle);
				}
				, false
				, "Account", "getUserData",
				Client.userObjectID, Client.accessToken, searchUserObjectID
			);
		}
		
		//닉네임으로 타유자 정보 요청
		public static Client.NetworkHandler getUserDataWithNickname(Action<Client.NetworkHandler, User> callback, string nickname)
		{
			return client.request
			(
				delegate (Client.NetworkHandler handle) {
					User user = null;
					// Parsing depends on the result being present, not on handle.isSucceed.
					if(handle.response.result != null)
					{
						JObject j = (JObject)handle.response.result;
						user = j.ToObject<User> ();
					}
					if (callback != null) callback (handle, user);
				}
				, false
				, "Account", "getUserDataWithNickname",
				Client.userObjectID, Client.accessToken, nickname
			);
		}
	}
}
