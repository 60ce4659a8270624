/*
 * Read-only user fields. User implements them, and ranking entries inherit them from User.
 */
namespace com.quaretra.project.client.model.account.based
{
    /// <summary>
    /// 유저 공통 정보
    /// </summary>
    public interface IUser
    {
        long objectID { get; }

        string nickname { get; }

        int? profileCode { get; }

        LeaderCard leaderCard { get; }
    }
}
