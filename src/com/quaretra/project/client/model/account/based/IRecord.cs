/*
 * A read-only view of five music ID and score pairs. LeagueWeeklyInfo.Ranking implements it, so
 * any five-song record can be read the same way.
 */
namespace com.quaretra.project.client.model.account.based
{
    /// <summary>
    /// 5곡 점수 기록
    /// </summary>
    public interface IRecord
    {
        short music1ID { get; }
        int score1 { get; }
        short music2ID { get; }
        int score2 { get; }
        short music3ID { get; }
        int score3 { get; }
        short music4ID { get; }
        int score4 { get; }
        short music5ID { get; }
        int score5 { get; }
    }
}
