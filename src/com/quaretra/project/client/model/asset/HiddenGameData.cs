/*
 * Asset row with a music code, a loading image, an optional forced difficulty, a display window,
 * condition script text and a float rate. ToString prints the row as indented JSON.
 */
using System;
using Newtonsoft.Json;

using com.quaretra.project.client.itf;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Hidden Game
    /// </summary>
    public class HiddenGameData : IAsset, ITiming
    {
        public short musicCode;
        public string loadingImage;
        /// <summary>
        /// Null when the data gives no difficulty.
        /// </summary>
        public Difficult? forceDifficult;

        [JsonProperty(PropertyName = "displayStartAt")]
        public Int64? timeStartAt { get; set; }
        [JsonProperty(PropertyName = "displayEndAt")]
        public Int64? timeEndAt { get; set; }

        public string conditionScript;

        public float rate;

        /// <summary>
        /// Serializes every public field and property, and the renamed ones are written under their
        /// JSON names, such as displayStartAt.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(
                this,
                Newtonsoft.Json.Formatting.Indented
            ).ToString();
        }
    }
}
