/*
 * Generic asset row with an enable flag plus five string and five nullable int values, all under
 * short JSON keys.
 */
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Common
    /// </summary>
    public class CommonData : IAsset
    {
        /// <summary>
        /// The JSON key is isEnable.
        /// </summary>
        [JsonProperty(PropertyName = "isEnable")]
        public bool enable;
        /// <summary>
        /// Keys sV01 to sV05 fill strValue1 to strValue5, so the zero-padded digits in the data
        /// must match.
        /// </summary>
        [JsonProperty(PropertyName = "sV01")]
        public string strValue1;
        [JsonProperty(PropertyName = "sV02")]
        public string strValue2;
        [JsonProperty(PropertyName = "sV03")]
        public string strValue3;
        [JsonProperty(PropertyName = "sV04")]
        public string strValue4;
        [JsonProperty(PropertyName = "sV05")]
        public string strValue5;
        /// <summary>
        /// Keys iV01 to iV05 fill value1 to value5; these are nullable, so an absent value reads as
        /// null, not 0.
        /// </summary>
        [JsonProperty(PropertyName = "iV01")]
        public int? value1;
        [JsonProperty(PropertyName = "iV02")]
        public int? value2;
        [JsonProperty(PropertyName = "iV03")]
        public int? value3;
        [JsonProperty(PropertyName = "iV04")]
        public int? value4;
        [JsonProperty(PropertyName = "iV05")]
        public int? value5;
    }
}
