// Game server stand-in: the weekly league and the superstar league week (ranking, week end, rewards, gifts).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class League
	{
		public const long WeekMs = 1000L * 60 * 60 * 24 * 7;

		// Monday 00:00 UTC of the week holding this time.
		public static long WeekStartOf(long ms)
		{
			DateTime day = DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime.Date;
			day = day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
			return new DateTimeOffset(day, TimeSpan.Zero).ToUnixTimeMilliseconds();
		}

		public static long Total(Member m)
		{
			return m.WeeklyScores.Sum(s => (long)s);
		}

		// The players of a league class, best total first.
		public static List<Member> Class(State state, short leagueClass)
		{
			return state.Members.Values.Where(m => m.LeagueClass == leagueClass).OrderByDescending(Total).ThenBy(m => m.WeeklyUpdatedAt).ToList();
		}

		// At a new week: each class is ranked, rewards and the new class wait for getReward, and scores start again.
		public static void Roll(State state)
		{
			long week = WeekStartOf(State.Now());
			if (week == state.WeekStart)
			{
				return;
			}
			StarLeague.Settle(state);
			state.WeekStart = week;
			foreach (short leagueClass in state.Members.Values.Select(m => m.LeagueClass).Distinct().ToList())
			{
				List<Member> ranked = Class(state, leagueClass);
				JArray ranking = new JArray(ranked.Select(m => Entry(m, false)));
				JObject info = state.Tables.Row("LeagueWeeklyInfoData", leagueClass);
				for (int i = 0; i < ranked.Count; i++)
				{
					Member m = ranked[i];
					int rank = i + 1;
					short next = leagueClass;
					if (info != null && rank <= (int)info["promote"] && state.Tables.Row("LeagueWeeklyInfoData", leagueClass + 1) != null)
					{
						next++;
					}
					else if (info != null && rank > ranked.Count - (int)info["degrade"] && leagueClass > 0 && state.Tables.Row("LeagueWeeklyInfoData", leagueClass - 1) != null)
					{
						next--;
					}
					List<int[]> items = state.Tables.Rows("LeagueWeeklyRewardData").Cast<JObject>()
						.Where(r => (int)r["leagueClass"] == leagueClass && (int)r["grade"] == rank)
						.Select(r => new[] { (int)r["paymentCategory"], (int)r["quantity"] }).ToList();
					if (Total(m) > 0)
					{
						m.LeagueReward = new JObject { ["leagueClass"] = leagueClass, ["updateClass"] = next, ["items"] = JArray.FromObject(items), ["ranking"] = ranking };
					}
					m.LeagueClass = next;
					m.WeeklyMusic = new short[] { -1, -1, -1, -1, -1 };
					m.WeeklyScores = new int[5];
					m.StarDays.Clear();
					m.StarLeague = false;
				}
			}
		}

		// A ranking row: the user, updatedAt, and either the 5 best musics and scores or the total.
		public static JObject Entry(Member m, bool musics)
		{
			JObject entry = Account.UserOf(m);
			entry["updatedAt"] = m.WeeklyUpdatedAt;
			if (musics)
			{
				for (int i = 0; i < 5; i++)
				{
					entry["music" + (i + 1) + "ID"] = m.WeeklyMusic[i];
					entry["score" + (i + 1)] = m.WeeklyScores[i];
				}
			}
			else
			{
				entry["totalScore"] = (int)Total(m);
			}
			return entry;
		}

		// Keeps the music's best score among the week's 5 best; answers how many players of the class it overtook,
		// each of whom gets a headphone from the player (takeLeagueGiftAll).
		public static int Score(State state, Member me, short music, int score, long now)
		{
			long before = Total(me);
			int slot = Array.IndexOf(me.WeeklyMusic, music);
			if (slot < 0 || me.WeeklyScores[slot] == 0)
			{
				slot = Array.IndexOf(me.WeeklyScores, me.WeeklyScores.Min());
			}
			if (me.WeeklyScores[slot] >= score)
			{
				return 0;
			}
			me.WeeklyMusic[slot] = music;
			me.WeeklyScores[slot] = score;
			me.WeeklyUpdatedAt = now;
			long after = Total(me);
			int overtaken = 0;
			foreach (Member rival in Class(state, me.LeagueClass).Where(m => m != me && Total(m) > before && Total(m) <= after))
			{
				rival.LeagueGifts.Add(new JObject { ["senderID"] = me.Player.objectID, ["quantity"] = 1, ["provideItem"] = Provide.FREE_HEADPHONE });
				overtaken++;
			}
			return overtaken;
		}
	}
}
