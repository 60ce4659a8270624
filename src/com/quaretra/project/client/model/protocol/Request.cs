/*
 * An API request packet that names a class and a method, with the parameters as an object array.
 */
namespace com.quaretra.project.client.model.protocol
{
    /// <summary>
    /// API 요청 패킷
    /// </summary>
    public class Request
    {
        public string clazz { get; set; }

        public string method { get; set; }

        public object[] paramz { get; set; }
    }
}
