namespace com.quaretra.project.client.model.account.based
{
    /// <summary>
    /// 갱신 일시를 가진 정보
    /// </summary>
    public interface IUpdatedAt
    {
        long updatedAt { get; }
    }
}
