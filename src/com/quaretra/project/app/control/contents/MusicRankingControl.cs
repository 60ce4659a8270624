/*
 * Caches per-music ranking data in Map while the control is open, filled from downloads and a
 * per-user JSON file cache. LoadRankData goes through Request, which downloads the ranking, merges
 * in the player's local high score, stores the result in Map, starts a background save and hands
 * the result to the callback; download failures hand back empty data instead. Data wraps a raw
 * MusicRank and rebuilds a sorted List of MusicRanking entries from it. Open must run before any
 * Map access, and Close sets Map to null.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using com.quaretra.project.app.control.contents.model;
using System.IO;
using System.Text;
using com.quaretra.project.client.model.account.based;
using com.quaretra.project.client.model.asset.custom;
using Ext;
using Ext.Async;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.app.control.contents.itf;
using Newtonsoft.Json;

namespace com.quaretra.project.app.control.contents
{
	public static class MusicRankingControl
	{

		private const string CLASSNAME = "MusicRankingControl";


		public static bool IsOpened {get; private set;}


		/// <summary>
		/// Closing first drops any previous map, so each Open starts with an empty one.
		/// </summary>
		public static void Open() {
			Close();
			IsOpened = true;
			Map = new Dictionary<short, Data>();
		}

		/// <summary>
		/// After this Map is null, so Get and DeleteCache throw until Open is called again.
		/// </summary>
		public static void Close() {
			if(IsOpened) {
				IsOpened = false;
				Map = null;
			}
		}


		public static Dictionary<short, Data> Map {get; private set;}
		public static Data Get(short musicCode) {
			Data result;
			if(Map.TryGetValue(musicCode, out result)) {
				return result;
			}
			return null;
		}

		private static CancellableSignal.BooleanFunction act;

		/// <summary>
		/// Count passed to Raw.Migrate when MigrateForMyRank builds a ranking for a player who has
		/// no entry.
		/// </summary>
		public static int DisplayCount = 100;
		/// <summary>
		/// 864,000 seconds, ten days: how long downloaded Summary data lasts before its next update
		/// time.
		/// </summary>
		public static long RefreshSummarySeconds = 10 * 24 * 60 *60;
		/// <summary>
		/// 1,800 seconds, for every other type.
		/// </summary>
		public static long RefreshViewSeconds = 30 * 60;

		/// <summary>
		/// Hands the work to Request with a signal built from !IsOpened. If Get throws because the
		/// control is closed, the warning is logged and callback is never called.
		/// </summary>
		public static void LoadRankData(short musicCode, bool needRequest, MusicRank.Type type, Action<Data> callback
			, bool isSummary = true) {
			CancellableSignal signal = new CancellableSignal(() => {
				return !IsOpened;
			});

			Data preData = null;
			try {
				preData = Get(musicCode);

				Request(signal, musicCode, type, callback);
			} catch(Exception e) {
				Debug.LogWarning("MUSICRANK_CONTROL_CHECK_RAMCACHE_EXCEPT:" + e);
			}
		}

		private static void Request(CancellableSignal signal, short musicCode, MusicRank.Type musicRankType, Action<Data> callback) {
			string uri = NetworkControl.GetMusicRankingAddress(musicCode, 
				MusicRank.Type.Summary == musicRankType);

			try {
				CustomAssetControl.Download(signal, uri, (CustomAssetControl.DOWNLOAD_RESULT ret, string value) => {
					// A cancelled download ends here without calling callback.
					if(CancellableSignal.IsCanceled(signal)) {
						return;
					}
					switch(ret) {
						case CustomAssetControl.DOWNLOAD_RESULT.Ok:
						{
							// The next update time is now plus the type's lifetime in ms; for
							// Summary, a nowMs of 1,000 gives a nextUpdateMs of 864,001,000.
							var nowMs = TimeControl.CurrentTimeMs;
							var seconds = musicRankType == MusicRank.Type.Summary ? RefreshSummarySeconds : RefreshViewSeconds;
							var dataStayTime = seconds * 1000;
							var nextUpdateMs = nowMs + dataStayTime;
							Data rankData = new Data(musicCode, MusicRank.Create(value, musicRankType, nowMs, nextUpdateMs));

							var i = 0;
							// When there is a local record, the player is forced into the list
							// with the local high score.
							var record = GameControl.GetRecord(musicCode);
							if(record != null) {
								if(rankData.MyRanking == null) {
									var item = new MusicRank.Item();
									UpdateUser(item, UserControl.Me);
									UpdateRecord(item, record.highscore, record.updatedAt);
									
									// RawIndex is set one past the end of the raw array, so a
									// later Link on this entry grows Raw.ranking to hold it.
									var newRanker = new MusicRanking(rankData.List.Count, item);
									rankData.List.Add(newRanker);
									rankData.MyRanking = newRanker;	
								} else {
									// Only identity and score are refreshed here; the entry's
									// update time stays as downloaded.
									rankData.MyRanking.UpdateUser(UserControl.Me);
									rankData.MyRanking.Score = record.highscore;
								}

								// Orders by score alone, highest first; List.Sort is unstable, so
								// equal scores may come out in any order.
								rankData.List.Sort((MusicRanking x, MusicRanking y) => {
									return y.Score.CompareTo(x.Score);
								});
								// Ranks are zero-based positions over the first 100 entries, and
								// anything after them is dropped: 101 entries get ranks 0 to 99,
								// and the last entry is removed.
								var count = rankData.List.Count;
								if(count > 100) count = 100;
								for(i = 0; i < count; i++) {
									rankData.List[i].Rank = i;
								} 
								
								if(rankData.List.Count > 100) {
									rankData.List.RemoveRange(100,  rankData.List.Count - 100);
								}


							}
							
							if(Map.ContainsKey(musicCode)) {
								Map.Remove(musicCode);
								Map.Add(musicCode, rankData);
							} else {
								Map.Add(musicCode, rankData);
							}
							// The save runs as a coroutine task with no completion callback, so
							// the callback below may run before the file is written.
							rankData.SaveCacheAsync(signal, null);
							LoadFinalStep(rankData, callback);

							
							break;
						}
						case CustomAssetControl.DOWNLOAD_RESULT.Except:
						// Failed or thrown downloads yield empty data that is neither stored in
						// Map nor cached.
						default: {
							LoadFinalStep(CreateEmptyRankData(musicCode), callback);
							break;
						}
					}
				});
			} catch(Exception e) {
				Debug.LogWarning("MUSICRANK_CONTROL_REQUEST_EXCEPT:" + e);
				LoadFinalStep(CreateEmptyRankData(musicCode), callback);
			}
		}

		private static void LoadFinalStep(Data rankData, Action<Data> callback) {

			if(callback != null) {
				callback(rankData);
			}
		}


		private static Data CreateEmptyRankData(short musicCode) {
			var raw = new MusicRank();
			raw.type = MusicRank.Type.Empty;
			raw.ranking = new MusicRank.Item[0];

			return new Data(musicCode, raw);
		}






		public static void UpdateUser(this MusicRank.Item item, IUser user) {
			item.objectID = user.objectID;
			item.nickname = user.nickname;
			item.profileCode = user.profileCode;
			item.leaderCard = user.leaderCard;
		}

		public static void UpdateRecord(this MusicRank.Item item, int score, long updatedAt) {
			item.highscore = score;
			item.updatedAt = updatedAt;
		}

		/// <summary>
		/// Returns -1 when the left side ranks ahead (higher score, then larger updatedAt, then
		/// larger objectID), 1 when the right side does, and 0 when all three match; scores of 500
		/// and 300 give -1.
		/// </summary>
		public static int CalcNewRanker(int l_highscore, int r_highscore
			, long l_updatedAt, long r_updatedAt, long l_objectID, long r_objectID) {
			if(l_highscore < r_highscore) return 1;
			if(l_highscore > r_highscore) return -1;
			
			if(l_updatedAt < r_updatedAt) return 1;
			if(l_updatedAt > r_updatedAt) return -1;
			
			if(l_objectID < r_objectID) return 1;
			if(l_objectID > r_objectID) return -1;
			return 0;
		}



		

		public class Data {
			
			public Data(short code, MusicRank raw) {
				Code = code;
				Raw = raw;
				Rebuild();
			}
			

			public short Code {get; private set;}
			protected MusicRank Raw;

			/// <summary>
			/// Grows the array to itemIndex + 1 when needed, so a length of 3 and an index of 5
			/// give length 6 with slots 3 and 4 null. List is not rebuilt.
			/// </summary>
			public void Link(int itemIndex, MusicRank.Item item) {
				if(itemIndex >= Raw.ranking.Length) {
					var grown = new MusicRank.Item[itemIndex + 1];
					Array.Copy(Raw.ranking, grown, Raw.ranking.Length);
					Raw.ranking = grown;
				}
				Raw.ranking[itemIndex] = item;
			}


			public MusicControl.Data Music {
				get {
					return MusicControl.GetData(Code);
				}
			}

			public List<MusicRanking> List {get; private set;}
			public MusicRanking WorldRanker {
				get {
					if(List != null && 0 < List.Count) {
						return List[0];
					}
					return null;
				}
			}
			public MusicRanking MyRanking {get; set;}

			/// <summary>
			/// Refreshes the player's entry with current user details while keeping its score and
			/// time, both in Raw and in place; without a Rebuild, order and ranks stay as they are.
			/// </summary>
			public void UpdateMyRankInfo_ForClient() {
				var temp = MyRanking;
				if(temp != null) {
					var item = new MusicRank.Item();
					UpdateUser(item, UserControl.Me);
					UpdateRecord(item, temp.Score, temp.UpdatedTimeMs);
					Link(temp.RawIndex, item);
					temp.UpdateRaw(item);
				}
			}


			
			/// <summary>
			/// Returns the current leader, or a new entry for user when their record ranks ahead of
			/// a different leader. The ObjectIDs differ there, so CalcNewRanker gives only -1 or 1;
			/// the new entry has RawIndex -1 and is not added to Raw or List.
			/// </summary>
			public MusicRanking CalcWorldRanker(User user, client.model.account.Record record) {
				var oldWorldRanker = WorldRanker;
				if(oldWorldRanker != null && record != null && oldWorldRanker.User.ObjectID != user.objectID) {
					var differentCalc = CalcNewRanker(oldWorldRanker.Score, record.highscore, 
					                                       oldWorldRanker.UpdatedTimeMs, record.updatedAt,
					                                       oldWorldRanker.User.ObjectID, user.objectID);
					if(differentCalc != -1) {
						var itemTemp = new MusicRank.Item();
						MusicRankingControl.UpdateUser(itemTemp, user);
						MusicRankingControl.UpdateRecord(itemTemp, record.highscore, record.updatedAt);
						return new MusicRanking(-1 , itemTemp);
					}
				}
				return oldWorldRanker;
			}

			public DateTime NextUpdateTime {
				get {
					return Raw.nextUpdate.MsToDateTime();
				}
			}

			public MusicRank.Type MusicRankType {
				get {
					return Raw.type;
				}
			}



			/// <summary>
			/// Creates one MusicRanking per raw item with RawIndex equal to its array index, sorts
			/// them with Ranking.Compare, sets Rank to the zero-based position and picks the entry
			/// whose ObjectID equals UserControl.ObjectID; if several match, the last one wins.
			/// </summary>
			public void Rebuild() {
				List = new List<MusicRanking>(Raw.ranking.Length);
				for(int i = 0; i < Raw.ranking.Length; i++) {
					List.Add(new MusicRanking(i, Raw.ranking[i]));
				}
				List.Sort(Ranking.Compare);
				MyRanking = null;
				var objectID = UserControl.ObjectID;
				for(var i = 0; i < List.Count; i++) {
					var temp = List[i];
					temp.Rank = i;
					if(temp.User.ObjectID == objectID) {
						MyRanking = temp;
					}
				}
			}


			public void Migrate(Data data) {
				Raw.Migrate(data.Raw, data.List.Count);
				Rebuild();
			}


			/// <summary>
			/// An existing entry is replaced, and the list rebuilt, only when CalcNewRanker gives
			/// 1, meaning differenceMyRanking ranks ahead. With no entry, differenceMyRanking is
			/// wrapped in a one-item Summary MusicRank with this data's next update time and
			/// migrated in.
			/// </summary>
			public void MigrateForMyRank(MusicRanking differenceMyRanking) {
				if(MyRanking != null) {
					var myRankingTemp = MyRanking;
					var differentCalc = CalcNewRanker(myRankingTemp.Score, differenceMyRanking.Score, 
						                          myRankingTemp.UpdatedTimeMs, differenceMyRanking.UpdatedTimeMs,
						                          myRankingTemp.User.ObjectID, differenceMyRanking.User.ObjectID);
					if(differentCalc == 1) {
						var itemTemp = new MusicRank.Item();
						UpdateUser(itemTemp, differenceMyRanking.User.Data);
						UpdateRecord(itemTemp, differenceMyRanking.Score, differenceMyRanking.UpdatedTimeMs);
						Link(myRankingTemp.RawIndex, itemTemp);
						Rebuild();
					}
				} else {
					var item = new MusicRank.Item();
					UpdateUser(item, differenceMyRanking.User.Data);
					UpdateRecord(item, differenceMyRanking.Score, differenceMyRanking.UpdatedTimeMs);
					var raw = new MusicRank();
					raw.ranking = new MusicRank.Item[] { item };
					raw.type = MusicRank.Type.Summary;
					raw.nextUpdate = NextUpdateTime.DateTimeToUnixTimeMs();
					Raw.Migrate(raw, DisplayCount);
					Rebuild();
				}
			}



			private class JsonCache {
				public short code;
				public MusicRank rankDataRaw;
			}

			/// <summary>
			/// The file is per user and per music code under AssetControl.PATH_FOLDER_DATA; the
			/// work itself runs in OnSave.
			/// </summary>
			public void SaveCacheAsync(CancellableSignal signal, Action callback) {
				var cache = new JsonCache();
				cache.code = Code;
				cache.rankDataRaw = Raw;
				string path = AssetControl.PATH_FOLDER_DATA + UserControl.ObjectID + "/" + Code + ".json";
				CoroutineTaskManager.AddTask(OnSave(signal, cache, path, callback));
			}

			/// <summary>
			/// Creates the folder, serializes, then writes UTF-8 text, yielding between steps. An
			/// exception in any step is logged and callback is invoked; a cancelled signal stops
			/// the task without invoking it.
			/// </summary>
			static IEnumerator OnSave(CancellableSignal signal, JsonCache cache, string path, Action callback) {

				try {
					var directoryPath = System.IO.Path.GetDirectoryName(path);
					if(!System.IO.Directory.Exists(directoryPath)) {
						System.IO.Directory.CreateDirectory(directoryPath);
					}
				} catch(Exception e) {
					Debug.LogWarning("MUSICRANK_CONTROL_SAVE_EXCEPT:" + e);
					if(callback != null) {
						callback();
					}
					yield break;
				}
				yield return 0;
				if(CancellableSignal.IsCanceled(signal)) {
					yield break;
				}

				
				string jsonText = null;
				try {
					jsonText = JsonConvert.SerializeObject(cache);
				} catch(Exception e) {
					Debug.LogWarning("MUSICRANK_CONTROL_SAVE_EXCEPT:" + e);
					if(callback != null) {
						callback();
					}
					yield break;
				}
				yield return 0;
				if(CancellableSignal.IsCanceled(signal)) {
					yield break;
				}
				if(jsonText != null) {
					try {
						File.WriteAllText(path, jsonText, Encoding.UTF8);
					} catch(Exception e) {
						Debug.LogWarning("MUSICRANK_CONTROL_SAVE_EXCEPT:" + e);
						if(callback != null) {
							callback();
						}
						yield break;
					}
					yield return 0;
					if(CancellableSignal.IsCanceled(signal)) {
						yield break;
					}
				}

				if(callback != null) {
					callback();
				}
				
			}

			/// <summary>
			/// When no file exists, callback gets null right away; otherwise OnLoad reads the file
			/// as a coroutine task.
			/// </summary>
			public static void
			LoadCacheAsync(CancellableSignal signal, short musicCode, Action<Data> callback) {
				string path = AssetControl.PATH_FOLDER_DATA + UserControl.ObjectID + "/" + musicCode + ".json";
				if(!File.Exists(path)) {
					if(callback != null) {
						callback(null);
					}
					return;
				}
				Debug.Log(" LoadCacheAsync :: " + path);
				CoroutineTaskManager.AddTask(OnLoad(signal, musicCode, path, callback));
			}


			/// <summary>
			/// Cached data is used only when Map has no entry for the code: it is wrapped in Data,
			/// added unless an entry appeared meanwhile, and passed to callback. Otherwise, or on
			/// any error, callback gets null; cancellation ends without a callback.
			/// </summary>
			static IEnumerator OnLoad(CancellableSignal signal, short musicCode, string path, Action<Data> callback) {

				if(CancellableSignal.IsCanceled(signal)) {
					yield break;
				}

				string jsonText = null;
				try {
					jsonText = File.ReadAllText(path, Encoding.UTF8);
				} catch(Exception e) {
					Debug.LogWarning("MUSICRANK_CONTROL_SAVE_EXCEPT:" + e);
					if(callback != null) {
						callback(null);
					}
					yield break;
				}
				
				yield return 0;
				if(CancellableSignal.IsCanceled(signal)) {
					yield break;
				}
				if(jsonText != null) {
					JsonCache cache = null;
					try {
						cache = JsonConvert.DeserializeObject<JsonCache>(jsonText);
					} catch(Exception e) {
						Debug.LogWarning("MUSICRANK_CONTROL_SAVE_EXCEPT:" + e);
						if(callback != null) {
							callback(null);
						}
						yield break;
					}
					yield return 0;
					if(CancellableSignal.IsCanceled(signal)) {
						yield break;
					}
					if(cache != null) {
						Data rankData = Get(musicCode);
						yield return 0;
						if(CancellableSignal.IsCanceled(signal)) {
							yield break;
						}
						if(rankData == null) {
							rankData = new Data(musicCode, cache.rankDataRaw);
							yield return 0;
							if(CancellableSignal.IsCanceled(signal)) {
								yield break;
							}
							if(!Map.ContainsKey(musicCode)) {
								Map.Add(musicCode, rankData);
							}
							yield return 0;
							if(CancellableSignal.IsCanceled(signal)) {
								yield break;
							}
							if(callback != null) {
								callback(rankData);
							}
							yield break;
						}
					}
				}
				yield return 0;
				if(CancellableSignal.IsCanceled(signal)) {
					yield break;
				}
				if(callback != null) {
					callback(null);
				}
			}




			/// <summary>
			/// Deletes the cached file if present, logging a failed delete, and always removes the
			/// code from Map.
			/// </summary>
			public static void DeleteCache(short code) {
				string path = AssetControl.PATH_FOLDER_DATA + UserControl.ObjectID + "/" + code + ".json";
				if(File.Exists(path)) {
					try {
						File.Delete(path);
					} catch(Exception e) {
						Debug.LogWarning(e);
					}
				}
				Map.Remove(code);
			}

		}



		/// <summary>
		/// Ranking entry for one raw item; RawIndex remembers its slot in Raw.ranking so Link can
		/// replace it, and UpdateRaw copies time, identity and score from an item.
		/// </summary>
		public class MusicRanking : Ranking {
			public MusicRanking(int rawIndex, MusicRank.Item raw) : base(raw) {
				RawIndex = rawIndex;
				UpdateRaw(raw);
			}
			

			public int RawIndex {get; set;}

			public void UpdateRaw(MusicRank.Item raw) {
				UpdatedAt = new RankingTime(raw);
				UpdateUser(raw);
				Score = raw.highscore;
			}
		}




	}


}
