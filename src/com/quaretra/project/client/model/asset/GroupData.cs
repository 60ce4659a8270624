/*
 * Group asset with locale names, emblem fields, a display window and an order index.
 */
using System;
using com.quaretra.project.client.itf;
using com.quaretra.project.client.model.type;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Group
    /// </summary>
    public class GroupData : IAsset, ISorted, ITiming
    {
        /// <summary>
        /// The JSON key equipableSlot fills memberCount, so the name in code differs from the name
        /// in the data.
        /// </summary>
        [JsonProperty(PropertyName = "equipableSlot")]
        public short memberCount;
        public int localeName;
        public int cardLocaleName;
        public string emblemImage;
        /// <summary>
        /// Nullable, so when the data has no value this stays null.
        /// </summary>
        public short? emblemIndex;
        public string emblemBuiltInResId;

        public string analyticsData;

        /// <summary>
        /// The window keys are displayStartAt and displayEndAt, unlike the sell keys used by store
        /// assets.
        /// </summary>
        [JsonProperty(PropertyName = "displayStartAt")]
        public Int64? timeStartAt { get; set; }
        [JsonProperty(PropertyName = "displayEndAt")]
        public Int64? timeEndAt { get; set; }

        [JsonProperty(PropertyName = "orderIndex")]
        public short index { get; set; }
        public int profileGroupName;
    }
}
