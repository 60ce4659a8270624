using com.quaretra.project.client.model.type;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 이벤트 출석체크 상태
    /// </summary>
    public class EventStatus
    {
        /// <summary>
        /// 이벤트 ID
        /// </summary>
        public long eventID;

        /// <summary>
        /// 이벤트의 현재 달성 값
        /// </summary>
        public int value;

        /// <summary>
        /// 1일 보상 지급 여부
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward1;

        /// <summary>
        /// 2일 보상 지급 여부 
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward2;

        /// <summary>
        /// 3일 보상 지급 여부 
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward3;

        /// <summary>
        /// 4일 보상 지급 여부 
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward4;

        /// <summary>
        /// 5일 보상 지급 여부
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward5;

        /// <summary>
        /// 6일 보상 지급 여부
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward6;

        /// <summary>
        /// 7일 보상 지급 여부
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward7;

        /// <summary>
        /// 새로고침 일시
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        [JsonProperty(PropertyName = "endAt")]
        public long refreshAt;
    }
}
