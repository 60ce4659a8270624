namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 선택 카드 구매 횟수
    /// </summary>
    public class SelectCardCount
    {
        public int code { get; set; }

        public long count { get; set; }
    }
}
