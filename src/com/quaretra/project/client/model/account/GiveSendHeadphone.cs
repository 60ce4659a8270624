using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 헤드폰 증정 우편
    /// </summary>
    public class GiveSendHeadphone
    {
        /// <summary>
        /// 보낸사람 유저 ID
        /// </summary>
        /// <remarks>
        /// in version 1.5 or later
        /// </remarks>
        public long senderID;

        /// <summary>
        /// 수량
        /// </summary>
        /// <remarks>
        /// in version 1.5 or later
        /// </remarks>
        public int quantity;

        /// <summary>
        /// 보낸사람 지급 재화
        /// </summary>
        /// <remarks>
        /// in version 1.5 or later
        /// </remarks>
        public ItemCategory? provideItem;
    }
}
