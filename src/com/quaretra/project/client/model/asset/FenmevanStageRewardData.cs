/*
 * Reward asset row with optional grade and range bounds, a reward item string, a locale name, and
 * five numbered pairs of icon and value.
 */
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Fenmevan Stage Reward
    /// </summary>
    public class FenmevanStageRewardData : IAsset
    {
        public int? gradeMin;
        public int? gradeMax;
        public int? rangeMin;
        public int? rangeMax;
        public string rewardItem;
        public int localeName;
        /// <summary>
        /// The JSON keys icon1 to icon5 fill iconCode1 to iconCode5, and each is nullable.
        /// </summary>
        [JsonProperty(PropertyName = "icon1")]
        public short? iconCode1;
        [JsonProperty(PropertyName = "icon2")]
        public short? iconCode2;
        [JsonProperty(PropertyName = "icon3")]
        public short? iconCode3;
        [JsonProperty(PropertyName = "icon4")]
        public short? iconCode4;
        [JsonProperty(PropertyName = "icon5")]
        public short? iconCode5;
        /// <summary>
        /// The JSON keys are rewardName1 to rewardName5, but they land in int itemValue fields. The
        /// data must therefore hold numbers there; a value that is not numeric fails
        /// deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "rewardName1")]
        public int? itemValue1;
        [JsonProperty(PropertyName = "rewardName2")]
        public int? itemValue2;
        [JsonProperty(PropertyName = "rewardName3")]
        public int? itemValue3;
        [JsonProperty(PropertyName = "rewardName4")]
        public int? itemValue4;
        [JsonProperty(PropertyName = "rewardName5")]
        public int? itemValue5;
    }
}
