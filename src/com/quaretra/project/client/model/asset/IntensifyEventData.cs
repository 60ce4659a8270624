/*
 * Event asset that selects its targets through optional allCard, group, artist and theme filters.
 * It holds double rates for probability and price and a startAt/endAt window.
 */
using System;
using com.quaretra.project.client.itf;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Intensify Event
    /// </summary>
    public class IntensifyEventData : IAsset, ITiming
    {
        public bool? allCard;
        public short? groupID;
        public short? artistID;
        public short? theme;
        public double probabilityRate;
        public double priceRate;
        [JsonProperty(PropertyName = "startAt")]
        public Int64? timeStartAt { get; set; }
        [JsonProperty(PropertyName = "endAt")]
        public Int64? timeEndAt { get; set; }
    }
}
