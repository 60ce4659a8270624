/*
 * Holds the player's own superstar league rank, total score and rate, and whether the reward was
 * received. It also holds a rankList of Users, each with a shard, a rank and a total score.
 */
namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 슈퍼스타 리그 랭킹
    /// </summary>
    public class SuperstarLeagueRank
    {
        /// <summary>
        /// 랭커 정보
        /// </summary>
        public class RankInfo : User
        {
            public int shardID { get; set; }

            public int rank { get; set; }

            public int totalScore { get; set; }
        }

        public long rank;

        /// <summary>
        /// Stored as a double here, while RankInfo.totalScore is an int.
        /// </summary>
        public double totalScore;

        public double rate;

        public bool isReceived { get; set; }

        public RankInfo[] rankList { get; set; }
    }
}
