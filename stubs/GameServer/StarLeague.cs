// Game server stand-in: the "StarLeague" API clazz (superstar league: a music a day, rank, change, weekly reward).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class StarLeague
	{
		public static readonly Dictionary<string, Func<Call, object>> Methods = new Dictionary<string, Func<Call, object>>
		{
			{ "fenmevanStageStart", FenmevanStageStart },
			{ "fenmevanStageComplete", c => Game.Complete(c, true) },
			{ "getRank", GetRank },
			{ "getWeekPlayMusic", GetWeekPlayMusic },
			{ "changeMusic", ChangeMusic },
			{ "getFenmevanStageReword", GetReward },
		};

		// 1 (Monday) to 7.
		static int Today()
		{
			return ((int)DateTimeOffset.FromUnixTimeMilliseconds(State.Now()).UtcDateTime.DayOfWeek + 6) % 7 + 1;
		}

		// The player's music of the day: drawn from MusicData at first ask, and kept for the week.
		static StarDay Day(State state, Member me, int day)
		{
			StarDay star;
			if (!me.StarDays.TryGetValue(day, out star))
			{
				star = me.StarDays[day] = new StarDay { music = RandomMusic(state, -1) };
			}
			return star;
		}

		static int RandomMusic(State state, int excludedCode)
		{
			int[] codes = state.Tables.Rows("MusicData").Select(r => (int)r["code"]).Where(c => c != excludedCode).ToArray();
			return codes.Length == 0 ? excludedCode : codes[state.Random.Next(codes.Length)];
		}

		// (uid, tok, today, difficult): -8026 when the client's day is not the server's.
		static object FenmevanStageStart(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			League.Roll(state);
			int today = Today();
			if (call.Param<int>(2) != today)
			{
				throw new ApiError(ErrorCodes.STAR_DAY_MISMATCH);
			}
			StarDay star = Day(state, me, today);
			Game.Open(state, me, (short)star.music, call.Param<short>(3), true);
			me.StarLeague = true;
			return new JObject { ["fenmevanCoinAppear"] = state.CoinAppear ?? (short)state.Random.Next(0, 2), ["musicID"] = me.Session };
		}

		// Today's play: its best score and play count.
		public static void Score(State state, Member me, int score)
		{
			StarDay star = Day(state, me, Today());
			star.count++;
			star.score = Math.Max(star.score, score);
		}

		public static long Total(Member m)
		{
			return m.StarDays.Values.Sum(d => d.score);
		}

		static List<Member> Ranked(State state)
		{
			return state.Members.Values.Where(m => m.StarLeague).OrderByDescending(Total).ToList();
		}

		// {rank, totalScore, rate, isReceived, rankList: [user + totalScore, rank, shardID]}; ranks count from 0 as the client's
		// (it shows rank + 1; -1: not ranked)
		static object GetRank(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			League.Roll(state);
			List<Member> ranked = Ranked(state);
			int rank = ranked.IndexOf(me);
			JArray list = new JArray();
			for (int i = 0; i < ranked.Count; i++)
			{
				JObject entry = Account.UserOf(ranked[i]);
				entry["totalScore"] = (double)Total(ranked[i]);
				entry["rank"] = (long)i;
				entry["shardID"] = 0;
				list.Add(entry);
			}
			return new JObject
			{
				["rank"] = (long)rank,
				["totalScore"] = (double)Total(me),
				["rate"] = rank < 0 ? 100.0 : (rank + 1) * 100.0 / ranked.Count,
				["isReceived"] = me.StarReward != null,
				["rankList"] = list,
			};
		}

		// {curday, musicList: [{music, score, count, changeCount}] for the 7 days}
		static object GetWeekPlayMusic(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			League.Roll(state);
			JArray list = new JArray();
			for (int day = 1; day <= 7; day++)
			{
				list.Add(JObject.FromObject(Day(state, me, day)));
			}
			return new JObject { ["curday"] = Today(), ["musicList"] = list };
		}

		// Another music for today, its score and count starting again.
		static object ChangeMusic(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			int today = Today();
			StarDay star = Day(state, me, today);
			star.music = RandomMusic(state, star.music);
			star.score = 0;
			star.count = 0;
			star.changeCount++;
			return new JObject { ["day"] = (short)today, ["music"] = star.music, ["score"] = star.score, ["count"] = star.count, ["changeCount"] = star.changeCount };
		}

		// Sets each player's last-week reward (the items of the FenmevanStageRewardData rows whose rank range, gradeMin to
		// gradeMax, or else whose percentage range, rangeMin to rangeMax, holds the player), before the week's reset.
		public static void Settle(State state)
		{
			List<Member> ranked = Ranked(state);
			for (int i = 0; i < ranked.Count; i++)
			{
				Member m = ranked[i];
				int rank = i + 1;
				double rate = rank * 100.0 / ranked.Count;
				List<int[]> items = new List<int[]>();
				foreach (JObject row in state.Tables.Rows("FenmevanStageRewardData").Cast<JObject>())
				{
					bool byRank = row["gradeMax"].Type != JTokenType.Null;
					JToken min = row[byRank ? "gradeMin" : "rangeMin"], max = row[byRank ? "gradeMax" : "rangeMax"];
					double at = byRank ? rank : rate;
					if (min.Type == JTokenType.Null || at < (double)min || max.Type != JTokenType.Null && at > (double)max)
					{
						continue;
					}
					foreach (JObject item in JArray.Parse((string)row["rewardItem"]).Cast<JObject>().Where(item => (bool)item["b"]))
					{
						items.Add(new[] { (int)item["p"], (int)item["q"] });
					}
				}
				m.StarReward = new JObject
				{
					["turn"] = (int)(state.WeekStart / League.WeekMs),
					["rank"] = (long)i,
					["score"] = Total(m),
					["rate"] = rate,
					["leaderCard"] = m.Player.leaderCard == null ? null : JObject.FromObject(m.Player.leaderCard),
					["items"] = JArray.FromObject(items),
				};
			}
		}

		// {turn, rank, score, rate, leaderCard, reward: [...]} once; -11001 when there is none.
		static object GetReward(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			League.Roll(state);
			JObject pending = me.StarReward;
			if (pending == null)
			{
				throw new ApiError(ErrorCodes.NOT_REWARD_TIMING);
			}
			me.StarReward = null;
			JObject answer = (JObject)pending.DeepClone();
			answer.Remove("items");
			answer["reward"] = Provide.Rewards(state, me, "starLeagueReward", pending["items"].ToObject<List<int[]>>());
			return answer;
		}
	}
}
