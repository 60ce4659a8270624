/*
 * Attendance asset row keyed by months and days. It has five numbered reward slots, each made of
 * an icon type, an icon and a quantity that share one suffix number.
 */
namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Attendance
    /// </summary>
    public class AttendanceData : IAsset
    {
        /// <summary>
        /// Every field except months and days is nullable, so a slot missing from the data reads as
        /// null rather than 0.
        /// </summary>
        public short? headerIconType;
        public short? iconType1;
        public short? iconType2;
        public short? iconType3;
        public short? iconType4;
        public short? iconType5;
        public short? icon1;
        public short? icon2;
        public short? icon3;
        public short? icon4;
        public short? icon5;
        public short? birthday;
        public short months;
        public short days;
        public int? quantity1;
        public int? quantity2;
        public int? quantity3;
        public int? quantity4;
        public int? quantity5;
    }
}
