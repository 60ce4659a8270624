/*
 * Holds the play record for one music ID: the high score, the update time, a force-unlock flag,
 * and a nullable score grade for each of easy, normal and hard.
 */
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 곡별 플레이 기록
    /// </summary>
    public class Record
    {
        public short musicID { get; set; }

        public int highscore { get; set; }

        public ScoreGrade? easyScoreGrade { get; set; }

        public ScoreGrade? normalScoreGrade { get; set; }

        public ScoreGrade? hardScoreGrade { get; set; }

        public long updatedAt { get; set; }

        public bool isForceUnlock { get; set; }
    }
}
