/*
 * Game-money store item that adds a description key, images, an analytics string, an int payment
 * type and a buy count to the inherited price, quantities, window and order index.
 */
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Recommend Store Item - Gem
    /// </summary>
    public class RecommendStoreData : IOrderedStoreGameMoneyAsset
    {
        public int description;
        public string productImage;
        public string productSmallImage;

        public string analyticsData;
        public int paymentType;
        public short buyCount;
    }
}
