/*
 * News asset with a target language, image and uri, and a display window read from startAt and
 * endAt through ITiming.
 */
using System;
using Newtonsoft.Json;
using com.quaretra.project.client.itf;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Extra News
    /// </summary>
    public class ExtraNewsData : IAsset, ITiming
    {
        public Language targetLanguage;
        public string image;
        public string uri;

        [JsonProperty(PropertyName = "startAt")]
        public Int64? timeStartAt { get; set; }
        [JsonProperty(PropertyName = "endAt")]
        public Int64? timeEndAt { get; set; }
    }
}
