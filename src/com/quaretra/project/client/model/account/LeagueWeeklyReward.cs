/*
 * Holds a weekly league's reward data: two league classes, the items given as RecentProvide
 * entries, and a ranking of Users with their total score and update time.
 */
using com.quaretra.project.client.model.account.based;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 주간 리그 보상
    /// </summary>
    public class LeagueWeeklyReward
    {
        /// <summary>
        /// 지난 주간 리그 최종 랭킹
        /// </summary>
        public class Ranking : User, IUpdatedAt
        {
            public int totalScore { get; set; }

            public long updatedAt { get; set; }
        }

        public LeagueWeeklyClass leagueClass { get; set; }

        public LeagueWeeklyClass updateClass { get; set; }

        public RecentProvide[] reward;

        public Ranking[] ranking;
    }
}
