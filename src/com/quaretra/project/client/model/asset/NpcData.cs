/*
 * Asset row with a nickname key and a profileCode read from the JSON key artistID.
 */
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Npc
    /// </summary>
    public class NpcData : IAsset
    {
        public int nickname;

        [JsonProperty(PropertyName = "artistID")]
        public short profileCode;
    }
}
