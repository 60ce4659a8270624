/*
 * Cash purchase event asset holding an image, payment category, diamondStoreCode and buy count,
 * with a time window exposed through ITiming.
 */
using System;
using com.quaretra.project.client.itf;
using com.quaretra.project.client.model.type;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Cash Purchase Event
    /// </summary>
    public class CashPurchaseEventData : IAsset, ITiming
    {
        public string productImage;
        public ItemCategory paymentCategory;
        public short diamondStoreCode;
        public short buyCount;

        /// <summary>
        /// The window is read from startAt and endAt, not from the sellStartAt names used by store
        /// assets.
        /// </summary>
        [JsonProperty(PropertyName = "startAt")]
        public Int64? timeStartAt { get; set; }
        [JsonProperty(PropertyName = "endAt")]
        public Int64? timeEndAt { get; set; }
    }
}
