namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Rhythm Point Store Item - Headphone
    /// </summary>
    public class RhythmPointStoreData : IOrderedStoreGameMoneyAsset
    {
        /// <summary>
        /// Price, order and sale window are inherited from IOrderedStoreGameMoneyAsset.
        /// </summary>
        public string productImage;
        public string eventCode;
 
        public string analyticsData;
    }
}
