/*
 * Plain data holder for one inventory card: public fields only, no logic, with grade typed by
 * CardGrade.
 */
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 카드 인벤토리 정보
    /// </summary>
    public class Card
    {
        public long objectID;

        public short energy;

        public short score;

        public short level;

        public short cardID;

        public CardGrade grade;

        public bool isEquip;
    }
}
