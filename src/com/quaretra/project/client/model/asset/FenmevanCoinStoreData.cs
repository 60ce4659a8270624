/*
 * Store-like asset that does not derive from the store base classes. It therefore declares its own
 * price, quantities, an index read from orderIndex, and a sellStartAt/sellEndAt window, and it
 * implements ISorted and ITiming.
 */
using System;
using com.quaretra.project.client.itf;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Fenmevan Coin Store
    /// </summary>
    public class FenmevanCoinStoreData : IAsset, ISorted, ITiming
    {
        public short itemType;
        public int itemDetailCode;
        public int description;
        /// <summary>
        /// An int price, as in the game-money store assets, not the double used by the real-money
        /// ones.
        /// </summary>
        public int price;
        public short quantity;
        public short bonusQuantity;
        [JsonProperty(PropertyName = "orderIndex")]
        public short index { get; set; }
        public String productImage;
        public String productSmallImage;

        public string analyticsData;

        [JsonProperty(PropertyName = "sellStartAt")]
        public Int64? timeStartAt { get; set; }
        [JsonProperty(PropertyName = "sellEndAt")]
        public Int64? timeEndAt { get; set;  }
    }
}
