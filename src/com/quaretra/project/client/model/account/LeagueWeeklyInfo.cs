/*
 * Holds a weekly league's class, its end time and a ranking list. Each Ranking entry is a User
 * with five music ID and score pairs and an update time. Ranking gives public setters to the
 * getters that IRecord and IUpdatedAt ask for. The deserialized entries can therefore be read
 * through either interface.
 */
using com.quaretra.project.client.model.account.based;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 주간 리그 정보
    /// </summary>
    public class LeagueWeeklyInfo
    {
        /// <summary>
        /// 주간 리그 랭킹 (5곡 기록)
        /// </summary>
        public class Ranking : User, IRecord, IUpdatedAt
        {
            public short music1ID { get; set; }
            public int score1 { get; set; }
            public short music2ID { get; set; }
            public int score2 { get; set; }
            public short music3ID { get; set; }
            public int score3 { get; set; }
            public short music4ID { get; set; }
            public int score4 { get; set; }
            public short music5ID { get; set; }
            public int score5 { get; set; }

            public long updatedAt { get; set; }
        }

        public LeagueWeeklyClass leagueClass;

        public long endAt;

        public Ranking[] ranking;
    }
}
