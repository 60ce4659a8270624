/*
 * Wraps four StarLeague server requests, and each one is built the same way. It passes a response
 * delegate, a false flag, the route pair and the current Client.userObjectID and accessToken to
 * client.request, then returns the handler that call gives back. When the handler reports success,
 * the delegate casts the result to a JObject and maps it onto the method's model type; on failure
 * the model stays null. The callback gets both the handler and the model, so callers check
 * handle.isSucceed before using the model. The user ID and token are read at call time, so they
 * must already be set.
 */
using System;
using Newtonsoft.Json.Linq;
using com.quaretra.project.client.model.account;

public class SuperstarLeague : com.quaretra.project.client.ICommand
{
    /// <summary>
    /// 슈퍼스타리그 등수를 가져온다.
    /// </summary>
    public static com.quaretra.project.client.Client.NetworkHandler GetRank(Action<com.quaretra.project.client.Client.NetworkHandler, SuperstarLeagueRank> callback)
    {
        // The delegate runs when the response arrives, not during this call; GetRank returns the
        // handler right away.
        return client.request(
                delegate(com.quaretra.project.client.Client.NetworkHandler handle)
                {
                    SuperstarLeagueRank info = null;
                    if (handle.isSucceed)
                    {
                        // On success the server result must be a JSON object, because it is cast
                        // straight to JObject with no null check first.
                        JObject jsonObject = (JObject)handle.response.result;
                        info = jsonObject.ToObject<SuperstarLeagueRank>();
                    }

                    // A null callback is allowed: the request is still sent and the parsed rank is
                    // dropped.
                    if (callback != null)
                    {
                        callback(handle, info);
                    }
                },
                false,
                "StarLeague", "getRank", com.quaretra.project.client.Client.userObjectID, com.quaretra.project.client.Client.accessToken
           );
    }
    /// <summary>
    /// 슈퍼스타리그 음악을 가져온다.
    /// </summary>
    public static com.quaretra.project.client.Client.NetworkHandler GetMusic(Action<com.quaretra.project.client.Client.NetworkHandler, SuperstarLeagueMusic> callback)
    {
        // Same pattern as GetRank, but the route sent is getWeekPlayMusic, so the method name and
        // the server name differ.
        return client.request(
                delegate(com.quaretra.project.client.Client.NetworkHandler handle)
                {
                    SuperstarLeagueMusic info = null;
                    if (handle.isSucceed)
                    {
                        JObject jsonObject = (JObject)handle.response.result;
                        info = jsonObject.ToObject<SuperstarLeagueMusic>();
                    }

                    if (callback != null)
                    {
                        callback(handle, info);
                    }
                },
                false,
                "StarLeague", "getWeekPlayMusic", com.quaretra.project.client.Client.userObjectID, com.quaretra.project.client.Client.accessToken
           );
    }

    /// <summary>
    /// 슈퍼스타리그 재도전.
    /// </summary>
    public static com.quaretra.project.client.Client.NetworkHandler ChangeMusic(Action<com.quaretra.project.client.Client.NetworkHandler, ChangeMusic> callback)
    {
        // Only the user ID and token are sent, so nothing in this request names which music to
        // change to.
        return client.request(
                delegate(com.quaretra.project.client.Client.NetworkHandler handle)
                {
                    ChangeMusic info = null;
                    if (handle.isSucceed)
                    {
                        JObject jsonObject = (JObject)handle.response.result;
                        info = jsonObject.ToObject<ChangeMusic>();
                    }

                    if (callback != null)
                    {
                        callback(handle, info);
                    }
                },
                false,
                "StarLeague", "changeMusic", com.quaretra.project.client.Client.userObjectID, com.quaretra.project.client.Client.accessToken
           );
    }

    /// <summary>
    /// 슈퍼스타리그 Reward 요청하기.
    /// </summary>
    public static com.quaretra.project.client.Client.NetworkHandler GetReward(Action<com.quaretra.project.client.Client.NetworkHandler, SuperstarLeagueReward> callback)
    {
        // The route sent is getFenmevanStageReword, not a name matching GetReward, which matters
        // when tracing this call on the server side.
        return client.request(
                delegate(com.quaretra.project.client.Client.NetworkHandler handle)
                {
                    SuperstarLeagueReward info = null;
                    if (handle.isSucceed)
                    {
                        JObject jsonObject = (JObject)handle.response.result;
                        info = jsonObject.ToObject<SuperstarLeagueReward>();
                    }

                    if (callback != null)
                    {
                        callback(handle, info);
                    }
                },
                false,
                "StarLeague", "getFenmevanStageReword", com.quaretra.project.client.Client.userObjectID, com.quaretra.project.client.Client.accessToken
           );
    }
}
