// Game server stand-in: the music-ranking JSON (<ranking base><musicCode>/latest_first.json and /latest.json).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Ranking
	{
		public const int SummaryCount = 3;

		// Records a stage score as the player's best on the music.
		public static void Score(State state, Member member, short musicCode, int score, long now)
		{
			Dictionary<long, long[]> scores;
			if (!state.MusicRanking.TryGetValue(musicCode, out scores))
			{
				scores = state.MusicRanking[musicCode] = new Dictionary<long, long[]>();
			}
			long[] best;
			if (!scores.TryGetValue(member.Player.objectID, out best) || best[0] < score)
			{
				scores[member.Player.objectID] = new long[] { score, now };
			}
		}

		// [{objectID, nickname, profileImage, leaderCard, highscore, updatedAt}], best first; the summary keeps the top few.
		public static string Json(State state, short musicCode, bool summary)
		{
			JArray list = new JArray();
			Dictionary<long, long[]> scores;
			if (state.MusicRanking.TryGetValue(musicCode, out scores))
			{
				foreach (KeyValuePair<long, long[]> pair in scores.OrderByDescending(p => p.Value[0]).Take(summary ? SummaryCount : int.MaxValue))
				{
					Member member;
					if (!state.Members.TryGetValue(pair.Key, out member))
					{
						continue;
					}
					Player p = member.Player;
					list.Add(new JObject
					{
						["objectID"] = p.objectID,
						["nickname"] = p.nickname,
						["profileImage"] = p.profileCode,
						["leaderCard"] = p.leaderCard == null ? null : JObject.FromObject(p.leaderCard),
						["highscore"] = (int)pair.Value[0],
						["updatedAt"] = pair.Value[1],
					});
				}
			}
			return list.ToString(Formatting.None);
		}
	}
}
