namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 선택 카드 아이템
    /// </summary>
    public class SelectCardItem
    {
        public int code;
    }
}
