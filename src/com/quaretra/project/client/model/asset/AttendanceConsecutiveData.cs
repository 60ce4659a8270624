/*
 * Asset row keyed by the short code from IAsset, with icon type, icon, months, consecutive and
 * quantity fields and no logic.
 */
namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Attendance Consecutive
    /// </summary>
    public class AttendanceConsecutiveData : IAsset
    {
        public short iconType;
        public short icon;
        public short months;
        public short consecutive;
        public int quantity;
    }
}
