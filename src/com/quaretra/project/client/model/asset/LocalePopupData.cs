using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// 로케일 팝업 정보
    /// </summary>
    public class LocalePopupData : IAsset32
    {
        /// <summary>
        /// 팝업 아이콘의 번호
        /// </summary>
        public int icon;

        /// <summary>
        /// 팝업 메시지의 제목의 번호
        /// </summary>
        public int title;

        /// <summary>
        /// 팝업 메시지의 본문의 번호
        /// </summary>
        [JsonProperty(PropertyName = "msgs")]
        public int[] messages;

        /// <summary>
        /// 버튼 목록의 번호
        /// </summary>
        [JsonProperty(PropertyName = "btns")]
        public int[] buttons;
    }
}
