using System.Collections.Generic;

namespace com.quaretra.project.client.model.protocol
{
    /// <summary>
    /// API 응답 패킷 (code &lt; 0 : 실패)
    /// </summary>
    public class Response
    {
        public int code { get; set; }

        public object result { get; set; }

        public IEnumerable<Invoke> invoke { get; set; }
    }
}
