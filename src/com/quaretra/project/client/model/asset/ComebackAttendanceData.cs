/*
 * Asset row with seven numbered slots, each made of iconType, icon, localeName and quantity. None
 * of the fields is nullable, so a slot absent from the data reads as 0. The slot count matches the
 * isTakeReward1 to isTakeReward7 flags in ComebackStatus.
 */
namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Comeback Attendance
    /// </summary>
    public class ComebackAttendanceData : IAsset
    {
        public short iconType1;
        public short iconType2;
        public short iconType3;
        public short iconType4;
        public short iconType5;
        public short iconType6;
        public short iconType7;
        public short icon1;
        public short icon2;
        public short icon3;
        public short icon4;
        public short icon5;
        public short icon6;
        public short icon7;
        /// <summary>
        /// Stored as ints, the same type as the code that LocaleData inherits from IAsset32.
        /// </summary>
        public int localeName1;
        public int localeName2;
        public int localeName3;
        public int localeName4;
        public int localeName5;
        public int localeName6;
        public int localeName7;
        public int quantity1;
        public int quantity2;
        public int quantity3;
        public int quantity4;
        public int quantity5;
        public int quantity6;
        public int quantity7;
    }
}
