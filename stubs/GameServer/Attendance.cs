// Game server stand-in: the "Attendance" API clazz (daily attendance calendar, comeback attendance).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Attendance
	{
		// A player back after this long gets the 7-day comeback attendance.
		public const long ComebackAfterMs = League.WeekMs;
		public const long ComebackLastsMs = League.WeekMs;

		// The item of a reward's icon (its ExtraResourceData code, shown with that item's text): the attendance tables
		// name an icon kind (iconType: IconType) and an icon, not an item.
		static readonly Dictionary<int, int> IconItems = new Dictionary<int, int>
		{
			{ 201, Provide.FREE_DIAMOND }, { 202, Provide.FREE_RHYTHM_POINT }, { 203, Provide.FREE_HEADPHONE }, { 204, Provide.CARD_PACK_NORMAL },
		};

		public static readonly Dictionary<string, Func<Call, object>> Methods = new Dictionary<string, Func<Call, object>>
		{
			{ "getAttendanceInfo", GetAttendanceInfo },
			{ "checkAttendance", CheckAttendance },
			{ "comebackAttendanceGetAndTake", ComebackAttendanceGetAndTake },
		};

		static DateTime Today()
		{
			return DateTimeOffset.FromUnixTimeMilliseconds(State.Now()).UtcDateTime.Date;
		}

		// The days of this month already taken start again each month.
		static void Roll(Member me)
		{
			DateTime today = Today();
			int month = today.Year * 12 + today.Month;
			if (me.AttendanceMonth != month)
			{
				me.AttendanceMonth = month;
				me.AttendanceDays.Clear();
				me.AttendanceConsecutive = 0;
			}
		}

		// {day1..day31, consecutiveCount, replenishmentCount}
		static object GetAttendanceInfo(Call call)
		{
			Member me = call.Me();
			Roll(me);
			JObject info = new JObject();
			for (int day = 1; day <= 31; day++)
			{
				info["day" + day] = me.AttendanceDays.Contains(day);
			}
			info["consecutiveCount"] = me.AttendanceConsecutive;
			info["replenishmentCount"] = 0;
			return info;
		}

		// Today's rewards of AttendanceData and, on a consecutive count it names, of AttendanceConsecutiveData.
		static object CheckAttendance(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			Roll(me);
			DateTime today = Today();
			if (me.AttendanceDays.Contains(today.Day))
			{
				throw new ApiError(ErrorCodes.ATTENDANCE_ALREADY);
			}
			me.AttendanceDays.Add(today.Day);
			me.AttendanceConsecutive = (short)(me.LastAttendance == today.AddDays(-1) ? me.AttendanceConsecutive + 1 : 1);
			me.LastAttendance = today;

			List<int[]> items = new List<int[]>();
			JObject row = state.Tables.Rows("AttendanceData").Cast<JObject>()
				.FirstOrDefault(r => (int)r["months"] == today.Month && (int)r["days"] == today.Day);
			if (row != null)
			{
				for (int i = 1; i <= 5; i++)
				{
					JToken icon = row["icon" + i], quantity = row["quantity" + i];
					if (icon != null && icon.Type != JTokenType.Null && quantity != null && quantity.Type != JTokenType.Null)
					{
						items.Add(new[] { IconItems[(int)icon], (int)quantity });
					}
				}
			}
			JObject bonus = state.Tables.Rows("AttendanceConsecutiveData").Cast<JObject>()
				.FirstOrDefault(r => (int)r["months"] == today.Month && (int)r["consecutive"] == me.AttendanceConsecutive);
			if (bonus != null)
			{
				items.Add(new[] { IconItems[(int)bonus["icon"]], (int)bonus["quantity"] });
			}
			return Provide.Rewards(state, me, "attendance", items);
		}

		public static void StartComeback(State state, Member me, long now)
		{
			JObject row = state.Tables.Rows("ComebackAttendanceData").Cast<JObject>().FirstOrDefault();
			if (row == null)
			{
				return;
			}
			me.ComebackID = (short)row["code"];
			me.ComebackEndAt = now + ComebackLastsMs;
			me.ComebackTaken = new bool[7];
			me.ComebackLastTake = DateTime.MinValue;
		}

		// A comeback day's reward left to take today: the comeback week running, a day not taken, none taken today.
		public static bool ComebackLeftToday(Member me, long now)
		{
			return me.ComebackEndAt > now && Array.IndexOf(me.ComebackTaken, false) >= 0 && me.ComebackLastTake != Today();
		}

		// {status: {comebackAttendanceID, isTakeReward1..7, endAt}, take: [the next day's reward, once a day, tag "comeback-<day>"]}
		static object ComebackAttendanceGetAndTake(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			JArray take = new JArray();
			int next = Array.IndexOf(me.ComebackTaken, false);
			JObject row = state.Tables.Row("ComebackAttendanceData", me.ComebackID);
			if (ComebackLeftToday(me, State.Now()) && row != null)
			{
				int day = next + 1;
				me.ComebackTaken[next] = true;
				me.ComebackLastTake = Today();
				take.Add(Provide.Give(state, me, "comeback-" + day, IconItems[(int)row["icon" + day]], (int)row["quantity" + day]));
			}
			JObject status = new JObject { ["comebackAttendanceID"] = me.ComebackID, ["endAt"] = me.ComebackEndAt };
			for (int i = 0; i < 7; i++)
			{
				status["isTakeReward" + (i + 1)] = me.ComebackTaken[i];
			}
			return new JObject { ["status"] = status, ["take"] = take };
		}
	}
}
