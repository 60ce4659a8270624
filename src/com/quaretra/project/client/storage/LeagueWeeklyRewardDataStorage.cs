/*
 * Gives short access to Count and First of Storage<short, LeagueWeeklyRewardData>. Walking starts
 * at First in insertion order, and First is null if the store is empty.
 */
using System.Collections.Generic;
using com.quaretra.project.client.model.asset;

namespace com.quaretra.project.client.storage
{
    /// <summary>
    /// Storage&lt;short, LeagueWeeklyRewardData&gt; 의 단축
    /// </summary>
    public static class LeagueWeeklyRewardDataStorage
    {
        public static int Count { get { return Storage<short, LeagueWeeklyRewardData>.Count; } }

        public static LinkedListNode<KeyValuePair<short, LeagueWeeklyRewardData>> First { get { return Storage<short, LeagueWeeklyRewardData>.First; } }
    }
}
