// Game server stand-in: the "LeagueWeekly" API clazz (weekly ranking, week-end reward, headphone gifts).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class LeagueWeekly
	{
		public static readonly Dictionary<string, Func<Call, object>> Methods = new Dictionary<string, Func<Call, object>>
		{
			{ "getRank", GetRank },
			{ "getReward", GetReward },
			{ "takeLeagueGiftAll", TakeLeagueGiftAll },
		};

		// {leagueClass, endAt, ranking: [user + updatedAt + music1ID..5, score1..5]}, the player included; while last week's
		// reward waits, endAt is last week's end, so the client asks for it (LeagueRewardAssist).
		static object GetRank(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			League.Roll(state);
			int max = state.Tables.Config(Tables.LEAGUE_WEEKLY_MAX_MEMBER_COUNT, 20);
			List<Member> ranked = League.Class(state, me.LeagueClass);
			List<Member> shown = ranked.Take(max).ToList();
			if (!shown.Contains(me))
			{
				shown[shown.Count - 1] = me;
			}
			return new JObject
			{
				["leagueClass"] = me.LeagueClass,
				["endAt"] = state.WeekStart + (me.LeagueReward != null ? 0 : League.WeekMs),
				["ranking"] = new JArray(shown.Select(m => League.Entry(m, true))),
			};
		}

		// Last week's result once: {leagueClass, updateClass, reward: [...], ranking: [...]}; -11001 when there is none.
		static object GetReward(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			League.Roll(state);
			JObject pending = me.LeagueReward;
			if (pending == null)
			{
				throw new ApiError(ErrorCodes.NOT_REWARD_TIMING);
			}
			me.LeagueReward = null;
			JArray reward = Provide.Rewards(state, me, "leagueReward", pending["items"].ToObject<List<int[]>>());
			return new JObject { ["leagueClass"] = pending["leagueClass"], ["updateClass"] = pending["updateClass"], ["reward"] = reward, ["ranking"] = pending["ranking"] };
		}

		// The headphones rivals gave when they overtook the player: [{senderID, quantity, provideItem}].
		static object TakeLeagueGiftAll(Call call)
		{
			Member me = call.Me();
			JObject[] gifts = me.LeagueGifts.ToArray();
			me.LeagueGifts.Clear();
			foreach (JObject gift in gifts)
			{
				me.Player.freeHeadphone += (int)gift["quantity"];
			}
			return gifts;
		}
	}
}
