namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 카드도감 정보
    /// </summary>
    /// <remarks>
    /// CardBookInfo
    /// </remarks>
    public class CardBookInfo
    {
        /// <summary>
        /// 카드 코드
        /// </summary>
        /// <remarks>
        /// CardBook.cardID
        /// </remarks> 
        public short cardID { get; set; }

        /// <summary>
        /// 카드 등급
        /// </summary>
        /// <remarks>
        /// CardBook.grade
        /// </remarks> 
        public type.CardGrade grade { get; set; }

        /// <summary>
        /// 카드 획득 일시
        /// </summary>
        /// <remarks>
        /// CardBook.createdAt
        /// </remarks> 
        public long createdAt { get; set; }
    }
}
