/*
 * Holds the client-side state for the daily attendance board and the comeback attendance event,
 * and wraps the server calls that fill that state. Open resets the state and marks the board
 * usable. GetAttendanceInfo then fetches the server's info and, through OpenList, builds a map
 * keyed by day, but only while the board is opened; Find and IsTakeReward read that map.
 * CheckAttendance and ComebackAttendanceGetAndTake each run two steps: the server call, then
 * card-book registration of the granted rewards, before reporting a single API_RESULT to the
 * caller. All state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model.account;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents.model;
using Ext;

namespace com.quaretra.project.app.control.contents
{
	public class AttendanceSystemControl {
		private const string CLASSNAME = "AttendanceSystemControl";
		
		public delegate void CheckAttendanceCallback (API_RESULT result, List<ProvideControl.Data> list);
		
		public enum MONTH_TEXT {
			JANUARY = 1,
			FEBRUARY = 2,
			MARCH = 3,
			APRIL = 4,
			MAY = 5,
			JUNE = 6,
			JULY = 7,
			AUGUST = 8,
			SEPTEMBER = 9,
			OCTOBER = 10,
			NOVEMBER = 11,
			DECEMBER = 12
		}
		
		/// <summary>
		/// Pairs one day's table data from AttendanceControl.Find with whether the reward for that
		/// day was already taken.
		/// </summary>
		public class AttendanceItem {
			
			public AttendanceControl.Data Data { get; private set; }
			public bool IsTakeReward { get; set; }
			
			public AttendanceItem (int day, bool isTakeReward) {
				IsTakeReward = isTakeReward;
				Data = AttendanceControl.Find((short) day);
			}
		}
		
		public static bool IsOpened { get; private set; }
		public static Dictionary<int, AttendanceItem> Map { get; private set; }
		public static short ConsecutiveCount { get; private set; }
		public static DateTime LastOpenTime { get; set; }

		public static void Open () {
			// On a reopen, Close discards the previous map, comeback item and LastOpenTime before
			// IsOpened is set again. On the first open, Close returns early and clears nothing.
			Close();
			
			IsOpened = true;
		}
		
		public static void Close () {
			// Does nothing when not opened. ConsecutiveCount and ComebackLastOpenTime are left as
			// they were.
			if (IsOpened == false) return;
			
			IsOpened = false;
			Map = null;
			
			LastOpenTime = Ext.SystemExtension.DateNone;
			ComebackItem = null;
		}

		public static void OpenList (AttendanceInfo info) {
			if (IsOpened) {
				ConsecutiveCount = info.consecutiveCount;
				// Each entry i of this array maps to day i+1, so takeRewardArray[0] is day 1. The
				// loop count comes from AttendanceControl.Map, so the array must hold at least
				// that many entries.
				bool[] takeRewardArray = info.GetTakeRewardArray();
				
				int cnt = AttendanceControl.Map.Count;
				Map = new Dictionary<int, AttendanceItem>(cnt);
				
				for (int i=0; i<cnt; ++i) {
					AttendanceItem item = new AttendanceItem(i+1, takeRewardArray[i]);
					Map.Add(i + 1, item);
				}
			}
		}
		
		public static AttendanceItem Find (int day) {
			// Returns null when the board is closed, when OpenList has not yet built the map, or
			// when the day has no entry.
			if (IsOpened == false || Map == null) return null;
			
			AttendanceItem result = null;
			if (Map.TryGetValue(day, out result))
				return result;
			
			return null;
		}
		
		public static string GetMonthText (int month) {
			// For example, 3 gives "MARCH", while 0 or 13 gives an empty string.
			if (month < 1 || month > 12) return string.Empty;
			
			MONTH_TEXT ret = (MONTH_TEXT) month;
			return ret.ToString();
		}

		public static bool IsTakeReward {
			get {
				if (IsOpened == false) return false;
				
				// The key is the day of the month from TimeControl.CurrentTime, so on the 15th
				// this looks up day 15. A missing entry counts as not taken.
				DateTime current = TimeControl.CurrentTime;
				AttendanceItem item = Find(current.Day);
				
				if (item != null) {
					return item.IsTakeReward;
				}
				return false;
			}
		}
		
		public static void GetAttendanceInfo (Action<API_RESULT> callback) {
			Attendance.getAttendanceInfo((handle, info) => {
				if (handle.isSucceed) {
					// A failed call reports Except and leaves Map as it was.
					OpenList(info);
					
					if (callback != null)
						callback(API_RESULT.Ok);
				} else {
					int code = handle.code;
					
					if (callback != null)
						callback(API_RESULT.Except);
				}
			});
		}
		
		public static void CheckAttendance (CheckAttendanceCallback callback, string tag="") {
			Attendance.checkAttendance((handle, list) => {
				if (handle.isSucceed) {
					List<ProvideControl.Data> provideList = ProvideControl.CreateList(list);
					
					// Tracking is sent before card-book registration, so the rewards are tracked
					// even if registration later fails.
					TrackingBusinessControl.SendProvideList(provideList, "normal", "rewardDaily");
					
					CheckAttendance_Step2(provideList, callback, tag);
				} else {
					// The server codes -12008 and -6001 both map to NotEnoughDiamond and -12009
					// maps to AlreadyTakeReward. Every failure passes a null list.
					switch (handle.code) {
						case -12008:
						case -6001:
							if (callback != null)
								callback(API_RESULT.NotEnoughDiamond, null);
							break;
							
						case -12009:
							if (callback != null)
								callback(API_RESULT.AlreadyTakeReward, null);
							break;
						
						default:
							if (callback != null)
								callback(API_RESULT.Except, null);
							break;
					}
				}
			});
		}
		
		private static void CheckAttendance_Step2 (List<ProvideControl.Data> provideList, CheckAttendanceCallback callback, string tag="") {
			CardBookControl.RegistWithProvideList(provideList, (result) => {
				// Invalid is reported to the caller as Ok with the full provide list. Any other
				// result drops the list and reports Except.
				switch (result) {
					case API_RESULT.Ok:
					case API_RESULT.Invalid:
						if (callback != null)
							callback(API_RESULT.Ok, provideList);
						break;
						
					default:
						if (callback != null)
							callback(API_RESULT.Except, null);
						break;
				}
			}, tag, false);
		}
		
		public static DateTime ComebackLastOpenTime { get; set; }
		public static ComebackAttendanceItem ComebackItem { get; set; }
		
		public class ComebackAttendanceItem {
			ComebackStatus status;
			
			public ComebackAttendanceControl.Data Data { get; private set; }
			public List<ProvideControl.Data> ProvideList { get; private set; }
			public List<bool> RewardList { get; private set; }
			
			public DateTime EndTime {
				get {
					return status.endAt.MsToDateTime();
				}
			}
			
			/// <summary>
			/// The seven flags become RewardList in order, so index 0 holds isTakeReward1.
			/// </summary>
			public ComebackAttendanceItem (ComebackStatus status, List<ProvideControl.Data> provideList) {
				this.status = status;
				Data = ComebackAttendanceControl.Find(this.status.comebackAttendanceID);
				ProvideList = provideList;

				List<bool> takeList = new List<bool>();
				takeList.Add(this.status.isTakeReward1);
				takeList.Add(this.status.isTakeReward2);
				takeList.Add(this.status.isTakeReward3);
				takeList.Add(this.status.isTakeReward4);
				takeList.Add(this.status.isTakeReward5);
				takeList.Add(this.status.isTakeReward6);
				takeList.Add(this.status.isTakeReward7);

				RewardList = takeList;
			}
			
			public PackageItem GetPackageItem (int index) {
				// Returns null when there is no data or no items. Otherwise the index must be
				// below Data.Item.Count.
				if (Data == null || Data.Item == null || Data.Item.Count <= 0) return null;
				return Data.Item[index];
			}
		}
		
		public static void ComebackAttendanceGetAndTake (Action<API_RESULT> callback) {
			// Both guards answer without calling the server. The expiry check only runs when an
			// item is cached from an earlier call, so the first call always reaches the server
			// once the client flag allows it.
			if (com.quaretra.project.client.Client.isComebackAttendance == false) {
				if (callback != null)
					callback(API_RESULT.Unavailable);
				return;
			}
			
			if (ComebackItem != null) {
				DateTime currentTime = TimeControl.CurrentTime;
				if (currentTime > ComebackItem.EndTime) {
					if (callback != null)
						callback(API_RESULT.ComebackRewardOver);
					return;
				}
			}
			
			Attendance.comebackAttendanceGetAndTake((handle, status, recent) => {
				if (handle.isSucceed) {
					List<ProvideControl.Data> provideList = ProvideControl.CreateList(recent);
					
					TrackingBusinessControl.SendProvideList(provideList, "normal", "rewardComeback");
					
					ComebackAttendanceGetAndTake_Step2(status, provideList, callback);
				} else {
					int code = handle.code;
					if (callback != null)
						callback(API_RESULT.Except);
				}
			});
		}
		
		private static void ComebackAttendanceGetAndTake_Step2 (ComebackStatus status, List<ProvideControl.Data> provideList, Action<API_RESULT> callback) {
			CardBookControl.RegistWithProvideList(provideList, (result) => {
				switch (result) {
					case API_RESULT.Ok:
					case API_RESULT.Invalid:
						// ComebackItem is replaced only after registration returns Ok or Invalid.
						// A null status clears it.
						ComebackItem = (status != null) ? new ComebackAttendanceItem(status, provideList) : null;
						if (callback != null)
							callback(API_RESULT.Ok);
						break;
						
					default:
						if (callback != null)
							callback(API_RESULT.Except);
						break;
				}
			}, string.Empty, false);
		}
	}
}
