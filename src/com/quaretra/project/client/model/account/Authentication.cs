using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.account.based;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 인증 정보
    /// </summary>
    public class Authentication
    {
        /// <summary>
        /// UserObjectID
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public long userObjectID;

        /// <summary>
        /// 인증 제공자
        /// </summary>
        public AuthProvider provider;

        /// <summary>
        /// 사용자를 식별하기 위한 식별자
        /// </summary>
        public string userID;

        /// <summary>
        /// This is a public field with no ignore attribute, so Json.NET serialization of this
        /// object includes it along with userID.
        /// </summary>
        public string localPassword;
    }
}
