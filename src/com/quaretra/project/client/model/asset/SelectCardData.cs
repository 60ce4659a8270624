using Newtonsoft.Json;
using com.quaretra.project.client.itf;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// 카드 선택 
    /// </summary>
    public class SelectCardData : IAsset32, ITiming
    {
        /// <summary>
        /// 그룹 정보
        /// </summary>
        public string groupData;

        /// <summary>
        /// 카드 정보
        /// </summary>
        public string cardData;

        /// <summary>
        /// 등급
        /// </summary>
        public short grade;

        /// <summary>
        /// 레벨
        /// </summary>
        public short level;

        /// <summary>
        /// 이미지
        /// </summary>
        public string productImage;

        /// <summary>
        /// 타입
        /// </summary>
        [JsonProperty(PropertyName = "messagetype")]
        public int? type;

        /// <summary>
        /// 제목
        /// </summary>
        public string subject;

        /// <summary>
        /// 설명
        /// </summary>
        public string description;

        /// <summary>
        /// 시작
        /// </summary>
        [JsonProperty(PropertyName = "startAt")]
        public long? timeStartAt { get; set; }

        /// <summary>
        /// 종료
        /// </summary>
        [JsonProperty(PropertyName = "endAt")]
        public long? timeEndAt { get; set; }
    }
}
