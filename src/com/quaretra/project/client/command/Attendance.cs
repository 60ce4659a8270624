/*
 * Wraps the server's "Attendance" calls. Each sends the session's user ID and access token through
 * client.request and passes the parsed result to the callback. When the call failed or returned
 * nothing, the callback gets null parts. Attendance info arrives as one JSON object and the
 * check-in reward as a JSON array of RecentProvide. The comeback call returns both a status and
 * its rewards in one object.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using Newtonsoft.Json.Linq;

namespace com.quaretra.project.client.command {
	public class Attendance : ICommand
	{
		public static Client.NetworkHandler getAttendanceInfo(Action<Client.NetworkHandler, AttendanceInfo> callback)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					
					AttendanceInfo info = null;
					if (handle.isSucceed) {
						
						JObject j = (JObject)handle.response.result;
						info = j.ToObject<AttendanceInfo> ();
					}
					if (callback != null)
						callback (handle, info);	
				}
				, false
				, "Attendance", "getAttendanceInfo",
				Client.userObjectID, Client.accessToken
			);
		}
		
		public static Client.NetworkHandler checkAttendance(Action<Client.NetworkHandler, List<RecentProvide>> callback)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					List<RecentProvide> take = null;
					// A successful call with no result yields a null reward list rather than an
					// empty one.
					if (handle.isSucceed && handle.response.result != null) {
						JArray array = (JArray)handle.response.result;
						take = array.ToObject<List<RecentProvide>> ();	
					}
					if (callback != null) callback (handle, take);
				}
				, false
				, "Attendance", "checkAttendance",
				Client.userObjectID, Client.accessToken
			);
		}
		
		//내부전용
		private class ComebackResponse
		{
			/// <summary>
			/// Filled from the response object's status and take members, then split into the two
			/// callback arguments.
			/// </summary>
			public ComebackStatus status = null;
			public List<RecentProvide> take = null;
		}
		public static Client.NetworkHandler comebackAttendanceGetAndTake(Action<Client.NetworkHandler, ComebackStatus, List<RecentProvide>> callback)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					ComebackStatus s = null;
					List<RecentProvide> t = null;
					if (handle.isSucceed && handle.response.result != null) {
						JObject j = (JObject)handle.response.result;
						ComebackResponse response = j.ToObject<ComebackResponse>();
						s = response.status;
						t = response.take;
					}
					if (callback != null) callback (handle, s, t);
				}
				, false
				, "Attendance", "comebackAttendanceGetAndTake",
				Client.userObjectID, Client.accessToken
			);
		}
	}
}
