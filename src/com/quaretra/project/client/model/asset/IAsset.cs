using System;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Base for assets keyed by a short code. The sibling classes below read the same JSON key,
    /// code, into a long, a string or an int. None of them derives from another, so each has
    /// exactly one code field.
    /// </summary>
    public abstract class IAsset
    {
        /// <summary>
        /// 고유 코드
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public short code;
    }

    /// <summary>
    /// Reads the JSON code key as a 64-bit value.
    /// </summary>
    public abstract class IAsset64
    {
        /// <summary>
        /// 고유 코드
        /// </summary>
        /// <remarks>
        /// in version 1.5 or later
        /// </remarks>
        [JsonProperty(PropertyName = "code")]
        public Int64 code64;
    }

    public abstract class IAssetStr
    {
        /// <summary>
        /// 고유 코드
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        [JsonProperty(PropertyName = "code")]
        public String codeStr;
    }

    public abstract class IAsset32
    {
        /// <summary>
        /// 고유 코드
        /// </summary>
        /// <remarks>
        /// in version 1.5 or later
        /// </remarks>
        [JsonProperty(PropertyName = "code")]
        public int code32;
    }
}
