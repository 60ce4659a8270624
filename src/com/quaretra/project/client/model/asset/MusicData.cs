/*
 * Song asset row with a lock flag, an optional linked music code, an order index, locale keys and
 * album styling. It also holds sound and sequence file names for three difficulties, hidden and
 * challengable flags, pattern counts, a group and star thresholds.
 */
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.itf;
using com.quaretra.project.client.model.account;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Music
    /// </summary>
    public class MusicData : IAsset, ISorted
    {
        public bool isLocked;

        /// <summary>
        /// A nullable short, the same type as the IAsset code, so it holds either a code value or
        /// null.
        /// </summary>
        public short? linkedMusic;

        [JsonProperty(PropertyName = "orderIndex")]
        public short index { get; set; }
        public int localeName;
        public int localeDisplayGroupName;
        public string composer;
        public string album;
        public string albumBgColor;
        public string albumFontColor;
        public string previewSound;
        public string sound;
        public string image;
        /// <summary>
        /// There is one sequence file per difficulty, matching the easy, normal and hard pattern
        /// counts below.
        /// </summary>
        public string seqEasy;
        public string seqNormal;
        public string seqHard;

        public string analyticsData;

        /// <summary>
        /// 공개 여부 필드
        /// </summary>
        public bool isHidden;

        /// <summary>
        /// 도전 가능 여부 필드
        /// </summary>
        public bool challengable;

        public short easyPatternCount;
        public short normalPatternCount;
        public short hardPatternCount;

        /// <summary>
        /// The JSON key groupData fills group.
        /// </summary>
        [JsonProperty(PropertyName = "groupData")]
        public short group;

        /// <summary>
        /// Three float thresholds, one for each star tier.
        /// </summary>
        public float oneStarMaxMiss;
        public float twoStarMaxMiss;
        public float threeStarMaxMiss;
    }
}
