namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 구매 이벤트 횟수
    /// </summary>
    public class PurchaseEventStatus
    {
        public short code;

        public int count;
    }
}
