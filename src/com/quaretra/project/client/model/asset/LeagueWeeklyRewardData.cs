/*
 * Reward asset row keyed by league class and grade, giving an item category and a quantity.
 */
using com.quaretra.project.client.model.type;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// League Weekly Reward
    /// </summary>
    public class LeagueWeeklyRewardData : IAsset
    {
        /// <summary>
        /// The JSON key is paymentCategory.
        /// </summary>
        [JsonProperty(PropertyName = "paymentCategory")]
        public ItemCategory itemCategory;

        public LeagueWeeklyClass leagueClass;
        public int grade;
        public int quantity; 
    }
}
