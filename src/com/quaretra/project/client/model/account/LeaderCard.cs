/*
 * Holds a leader card's ID, grade and level. Each User carries one as its leaderCard.
 */
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 리더 카드 정보
    /// </summary>
    public class LeaderCard
    {
        public short cardID { get; set; }

        public CardGrade grade { get; set; }

        public short level { get; set; }
    }
}
