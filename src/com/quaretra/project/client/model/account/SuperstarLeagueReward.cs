/*
 * Holds one league turn's rank, score and rate, together with the leader card and the rewards
 * given.
 */
namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 슈퍼스타 리그 보상
    /// </summary>
    public class SuperstarLeagueReward
    {
        public int turn;

        public long rank;

        public long score;

        public double rate;

        public LeaderCard leaderCard;

        public RecentProvide[] reward;
    }
}
