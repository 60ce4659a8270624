/*
 * Implements IUser with settable properties.
 */
using com.quaretra.project.client.model.account.based;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 유저 정보
    /// </summary>
    public class User : IUser
    {
        public long objectID { get; set; }

        public string nickname { get; set; }

        /// <summary>
        /// Maps the JSON field profileImage onto profileCode, which stays null when the field is
        /// missing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "profileImage")]
        public int? profileCode { get; set; }

        public LeaderCard leaderCard { get; set; }
    }
}
