/*
 * Passes Count and First through to Storage<short, LeagueWeeklyInfoData>. Callers can walk from
 * First in insertion order and get null when the store holds nothing.
 */
using System.Collections.Generic;
using com.quaretra.project.client.model.asset;

namespace com.quaretra.project.client.storage
{
    /// <summary>
    /// Storage&lt;short, LeagueWeeklyInfoData&gt; 의 단축
    /// </summary>
    public static class LeagueWeeklyInfoDataStorage
    {
        public static int Count { get { return Storage<short, LeagueWeeklyInfoData>.Count; } }

        public static LinkedListNode<KeyValuePair<short, LeagueWeeklyInfoData>> First { get { return Storage<short, LeagueWeeklyInfoData>.First; } }
    }
}
