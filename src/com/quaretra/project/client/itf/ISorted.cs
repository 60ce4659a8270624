namespace com.quaretra.project.client.itf
{
    /// <summary>
    /// 정렬 순서를 가진 데이터
    /// </summary>
    public interface ISorted
    {
    }
}
