/*
 * Profile asset keyed by the int code from IAsset32. It holds group and artist references, an
 * image, type fields, purchase terms, a startAt/endAt window and an order index.
 */
using System;
using com.quaretra.project.client.itf;
using com.quaretra.project.client.model.type;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Profile
    /// </summary>
    public class ProfileData : IAsset32, ISorted, ITiming
    {
        /// <summary>
        /// The JSON keys groupID and artistID fill groupCode and artistCode.
        /// </summary>
        [JsonProperty(PropertyName = "groupID")]
        public short groupCode;
        [JsonProperty(PropertyName = "artistID")]
        public short artistCode;
        public string profileImage;
        public short eventType;
        public short profileType;
        /// <summary>
        /// The JSON key purchase fills saleItem.
        /// </summary>
        [JsonProperty(PropertyName = "purchase")]
        public short saleItem;
        /// <summary>
        /// Nullable, while price stays an int that reads 0 when absent.
        /// </summary>
        public short? paymentType;
        public int price;
        public string eventCode;

        public string analyticsData;

        [JsonProperty(PropertyName = "startAt")]
        public Int64? timeStartAt { get; set; }
        [JsonProperty(PropertyName = "endAt")]
        public Int64? timeEndAt { get; set; }
        [JsonProperty(PropertyName = "orderIndex")]
        public short index { get; set; }
    }
}
