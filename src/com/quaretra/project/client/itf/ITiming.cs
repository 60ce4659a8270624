namespace com.quaretra.project.client.itf
{
    /// <summary>
    /// 시작/종료 일시를 가진 데이터
    /// </summary>
    public interface ITiming
    {
        long? timeStartAt { get; set; }

        long? timeEndAt { get; set; }
    }
}
