/*
 * Wraps the play-session server calls: starting and finishing a normal or superstar league stage,
 * tutorial steps, stage status and giving up a challenge. A start call stores the server's music
 * ID in Client.sessionID, and the matching complete call sends that value back. So a start must
 * succeed before its complete is issued. Both complete calls share resultPlayComplete, which reads
 * the reward list and picks out a novel ID. getStageStatus also loads the user's records into a
 * Storage keyed by musicID before its callback runs.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;
using Newtonsoft.Json.Linq;

namespace com.quaretra.project.client.command {
	public class Game : ICommand
	{
		//내부전용
		private class StageStartResponse
		{
			/// <summary>
			/// Read as a long here but stored into Client.sessionID as an int.
			/// </summary>
			public long musicID = 0L;
			public Challenge challenge = null;
		}
		
		public static Client.NetworkHandler stageStart(Action<Client.NetworkHandler, Challenge> callback, short musicCode, short difficult)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					long musicID = 0L;
					Challenge ch = null;
					if (handle.isSucceed) {
						JObject j = (JObject)handle.response.result;
						StageStartResponse response = j.ToObject<StageStartResponse>();
						musicID = response.musicID;
						ch = response.challenge;
						// Narrowed to int, the same type the league start stores.
						Client.sessionID = (int)musicID;
					}
					if (callback != null) callback (handle, ch);
				}
				, false
				, "Game", "stageStart",
				Client.userObjectID, Client.accessToken, musicCode, difficult
			);
		}

		//내부전용
		private class SuperstarLeagueStartResponse
		{
			/// <summary>
			/// Copied into Client.fenmevanCoinNumber on success.
			/// </summary>
			public short fenmevanCoinAppear;
			public int musicID;
		}
		//스타리그 : 시작
		public static Client.NetworkHandler superstarLeagueStart(Action<Client.NetworkHandler> callback, int today, short difficult)
		{
			// Goes to "StarLeague"/"fenmevanStageStart" rather than to the "Game" class.
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					if (handle.isSucceed) {
						JObject j = (JObject)handle.response.result;
						SuperstarLeagueStartResponse response = j.ToObject<SuperstarLeagueStartResponse>();
						Client.sessionID = response.musicID;
						Client.fenmevanCoinNumber = response.fenmevanCoinAppear;
					}
					if (callback != null) callback (handle);
				}
				, false
				, "StarLeague", "fenmevanStageStart",
				Client.userObjectID, Client.accessToken, today, difficult
			);
		}
		
		public static Client.NetworkHandler stageComplete(Action<Client.NetworkHandler
			, List<RecentProvide>, int> callback, int score, short miss, short good, short perfect, short sPerfect, short combo, long leaderCardObjectID, bool missionVerify)
		{			
			// Client.sessionID is read when this method is called, so it carries the ID from the
			// last successful start.
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					resultPlayComplete(handle, callback);
				}
				, true
				, "Game", "stageComplete"
				, Client.userObjectID, Client.accessToken, Client.sessionID, score, miss, good, perfect, sPerfect, combo, leaderCardObjectID
				, missionVerify
			);
		}

		/// <summary>
		/// Sends the same fields as stageComplete, plus four star-judgement counts and no
		/// missionVerify flag.
		/// </summary>
		public static Client.NetworkHandler superstarLeagueComplete(Action<Client.NetworkHandler
			, List<RecentProvide>, int> callback, int score, short miss, short good, short perfect, short sPerfect, short combo, long leaderCardObjectID, short starMiss, short starGood, short starPerfect, short starSPerfect)
		{			
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					resultPlayComplete(handle, callback);
				}
				, true
				, "StarLeague", "fenmevanStageComplete"
				, Client.userObjectID, Client.accessToken, Client.sessionID, score, miss, good, perfect, sPerfect, combo, leaderCardObjectID
				, starMiss, starGood, starPerfect, starSPerfect
			);
		}

		/// <summary>
		/// Scans the rewards in order for the first one whose tag contains "leagueGiftHeadPhone"
		/// and reports its quantity as the novel ID. The ID is 0 when nothing matches or the call
		/// failed. Example: tags "gold" and "leagueGiftHeadPhone" with quantities 100 and 7 give 7.
		/// </summary>
		private static void resultPlayComplete(Client.NetworkHandler handle, Action<Client.NetworkHandler,List<RecentProvide>,int> callback) {
			List<RecentProvide> take = null;
			int novelID = 0;
			if (handle.isSucceed && handle.response.result != null) {
				JArray array = (JArray)handle.response.result;
				take = array.ToObject<List<RecentProvide>> ();	

				if(take != null) 
				{
					for(int i=0; i<take.Count; ++i) 
					{
						RecentProvide rp = take[i];
						// Null entries are skipped rather than ending the scan.
						if(rp == null) continue;
						
						if(rp.tag.Contains("leagueGiftHeadPhone"))
						{
							novelID = rp.quantity;
							break;
						}
					}
				}
			}
			if (callback != null) 
				callback (handle, take, novelID);
		}
		
		public static Client.NetworkHandler tutorialStepComplete(Action<Client.NetworkHandler, List<RecentProvide>> callback, short step)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					List<RecentProvide> take = null;
					if (handle.isSucceed && handle.response.result != null) {
						JArray array = (JArray)handle.response.result;
						take = array.ToObject<List<RecentProvide>> ();	
					}
					if (callback != null) callback (handle, take);
				}
				, false
				, "Game", "tutorialStepComplete",
				Client.userObjectID, Client.accessToken, step
			);
		}
		
		//내부전용
		private class StageStatusResponse
		{
			/// <summary>
			/// Each record is keyed by its musicID when opened in Storage&lt;short, Record&gt;.
			/// </summary>
			public Record[] musicList = null;
			public Challenge challenge = null;	
		}	
		
		public static Client.NetworkHandler getStageStatus(Action<Client.NetworkHandler, Challenge> callback)
		{
			return client.request
			(
				delegate(Client.NetworkHandler handle) {
					
					Challenge challenge = null;
					Record[] records = null;
					if (handle.isSucceed) {
						JObject j = (JObject)handle.response.result;
						StageStatusResponse response = j.ToObject<StageStatusResponse>();
						records = response.musicList;
						challenge = response.challenge;	
						// Records are stored before the callback, so the callback can read them.
						Storage<short, Record>.Open(records, delegate(Record v) {
							return v.musicID;
						}, "Storage");
					}
					if (callback != null) callback (handle, challenge);
				}
				, false
				, "Game", "getStageStatus",
				Client.userObjectID, Client.accessToken
			);
		}

		/// <summary>
		/// Sends only the user ID and token; the callback gets the raw handler.
		/// </summary>
		public static Client.NetworkHandler giveUpChallenge(Action<Client.NetworkHandler> callback)
		{
			return client.request
			(
			delegate(Client.NetworkHandler handle) {
				if (callback != null) callback (handle);
			}
			, false
			, "Game", "giveUpChallenge",
			Client.userObjectID, Client.accessToken
			);
		}
	}
}
