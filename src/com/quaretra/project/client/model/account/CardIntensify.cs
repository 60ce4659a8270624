using com.quaretra.project.client.model.type;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 카드 강화 결과 
    /// </summary>
    public class CardIntensify
    {
        /// <summary>
        /// 강화 카드 현황(확률 게이지를 보여줄때 처리)
        /// </summary>
        [JsonProperty(PropertyName = "intensifyResult")]
        public CardIntensifyResult[] result;

        /// <summary>
        /// 해당하는 카드
        /// </summary>
        public Card card;

        /// <summary>
        /// 강화 보상 
        /// </summary>
        public RecentProvide provide;
    }
}
