/*
 * News asset shaped like ExtraNewsData, with an added index read from orderIndex for ISorted. It
 * holds a target language, image, uri and a startAt/endAt window.
 */
using System;
using com.quaretra.project.client.itf;
using com.quaretra.project.client.model.type;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// News 
    /// </summary>
    public class NewsData : IAsset, ISorted, ITiming
    {
        [JsonProperty(PropertyName = "orderIndex")]
        public short index { get; set; }
        public Language targetLanguage;
        public string image;
        public string uri;

        [JsonProperty(PropertyName = "startAt")]
        public Int64? timeStartAt { get; set; }
        [JsonProperty(PropertyName = "endAt")]
        public Int64? timeEndAt { get; set; }
    }
}
