/*
 * Update notice asset with an order index, a target language, an optional showLimit, subject,
 * description and image, and a startAt/endAt window.
 */
using System;
using Newtonsoft.Json;
using com.quaretra.project.client.itf;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Update Notice 
    /// </summary>
    public class UpdateNoticeData : IAsset, ISorted, ITiming
    {
        [JsonProperty(PropertyName = "orderIndex")]
        public short index { get; set; }
        public Language targetLanguage;
        /// <summary>
        /// Nullable, so when the data gives no limit this reads as null.
        /// </summary>
        public short? showLimit;
        public string subject;
        public string description;
        public string image;

        [JsonProperty(PropertyName = "startAt")]
        public Int64? timeStartAt { get; set; }
        [JsonProperty(PropertyName = "endAt")]
        public Int64? timeEndAt { get; set; }
    }
}
