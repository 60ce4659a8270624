/*
 * Card type asset with images, theme, group and artist references, and a sale window exposed
 * through ITiming.
 */
using System;
using com.quaretra.project.client.itf;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Card
    /// </summary>
    public class CardData : IAsset, ITiming
    {
        public String cardImageSmall;
        public String cardImageLarge;
        public short theme;
        /// <summary>
        /// The JSON keys groupID and artistID fill group and artist.
        /// </summary>
        [JsonProperty(PropertyName = "groupID")]
        public short group;
        [JsonProperty(PropertyName = "artistID")]
        public short artist;

        /// <summary>
        /// The window comes from sellStartAt and sellEndAt, and either may be null.
        /// </summary>
        [JsonProperty(PropertyName = "sellStartAt")]
        public Int64? timeStartAt { get; set; }
        [JsonProperty(PropertyName = "sellEndAt")]
        public Int64? timeEndAt { get; set; }

        public bool isSelect;
        /// <summary>
        /// Null when the data omits it.
        /// </summary>
        public short? intensifyPercentage;
    }
}
