namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 추천 상품 구매 횟수
    /// </summary>
    public class RecommendBuyCount
    {
        public short code;

        public long buyCount;
    }
}
