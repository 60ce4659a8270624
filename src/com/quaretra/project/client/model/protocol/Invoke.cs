namespace com.quaretra.project.client.model.protocol
{
    /// <summary>
    /// 서버 푸시 (응답에 포함된 호출)
    /// </summary>
    public class Invoke
    {
        public string method;

        public object[] paramz;
    }
}
