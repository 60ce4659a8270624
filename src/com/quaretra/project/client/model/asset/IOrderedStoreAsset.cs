using com.quaretra.project.client.itf;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Adds orderIndex, which satisfies ISorted for every store asset derived from this class.
    /// </summary>
    public abstract class IOrderedStoreAsset : IStoreAsset, ISorted
    {
        /// <summary>
        /// 목록 순서
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        [JsonProperty(PropertyName = "orderIndex")]
        public short index { get; set; }
    }
}
