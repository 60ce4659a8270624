/*
 * Asset row holding minimum and maximum bounds for energy and for score, plus a point value, all
 * shorts.
 */
namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Card Balance
    /// </summary>
    public class CardBalanceData : IAsset
    {
        public short minEnergy;
        public short maxEnergy;
        public short minScore;
        public short maxScore;
        public short point;
    }
}
