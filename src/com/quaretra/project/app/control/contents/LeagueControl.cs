/*
 * Keeps the current weekly league standings as static state and wraps the league server calls.
 * GetRank fetches the standings and passes them to Open. Open looks up the league class settings,
 * sorts the entries, lays them into a fixed table of MaxCount slots padded with placeholder rows,
 * and hands that table to NpcControl. Find and GetRanking read that table and return null until
 * Open has run. The Reward class builds a reward-time table the same way, but takes its top or
 * bottom layout from the static Promote left by the last Open, so GetRank should come before
 * GetReward.
 */
using Ext.Unity3D.Cdn;
using UnityEngine;
using Ext.Collection.AntiGC;
using Ext.Event;

using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.account.based;
using com.quaretra.project.client.model.type;

using System;
using System.Collections.Generic;

namespace com.quaretra.project.app.control.contents
{
    public class LeagueControl
    {
        #region Private Member
        private const string CLASSNAME = "LeagueControl";
        #endregion

        /// <summary>
        /// Row of the live weekly table; the int constructor makes an empty placeholder row for a
        /// slot that has no player.
        /// </summary>
        public class WeeklyRanking : Ranking
        {
            public WeeklyRanking(int rank)
            {
                this.Rank = rank;
            }
            /// <summary>
            /// Builds a filled row from a server entry: user fields go through the base
            /// constructor, and the record's total score is copied into Score.
            /// </summary>
            public WeeklyRanking(LeagueWeeklyInfo.Ranking raw)
                : base(raw as IUser)
            {
                this.UpdatedAt = new RankingTime(raw);
                this.Record = new RankingRecord(raw as IRecord);

                this.Score = this.Record.TotalScore;
            }
        }
        /// <summary>
        /// Row of the reward-time table; unlike WeeklyRanking it carries no record and takes its
        /// score straight from the entry's totalScore.
        /// </summary>
        public class RewardRanking : Ranking
        {
            public RewardRanking(int rank)
            {
                this.Rank = rank;
            }
            public RewardRanking(LeagueWeeklyReward.Ranking raw)
                : base(raw as IUser)
            {
                this.UpdatedAt = new RankingTime(raw);

                this.Score = raw.totalScore;
            }
        }

        /// <summary>
        /// Number of slots in every ranking table built here; both tables are padded to exactly
        /// this many rows.
        /// </summary>
        public static int MaxCount = 20;
        /// <summary>
        /// When above zero, this replaces the league class's Promote value in Open; set it to zero
        /// or less to use the class data instead.
        /// </summary>
        public static short ForcedPromote = 5;

        public static bool IsOpened { get; private set; }
        /// <summary>
        /// Replaces all league state: Close runs first, so a second Open rebuilds everything from
        /// the new server data.
        /// </summary>
        public static void Open(LeagueWeeklyInfo league)
        {
            Close();

            IsOpened = true;

            // Class settings come from LeagueWeeklyInfoControl, keyed by the league class cast to
            // short.
            LeagueWeeklyInfoControl.Data classData = LeagueWeeklyInfoControl.Find((short)league.leagueClass);

            LeagueClass = league.leagueClass;
            EndTime = league.endAt.MsToDateTime();
            Degrade = classData.Degrade;
            Promote = 0 < ForcedPromote ? ForcedPromote : classData.Promote;
            ClassName = classData.ClassName;
            ClassColor = classData.ClassColor;
            TipImageUrl = classData.TipImageUrl;

            // Null entries from the server are dropped before sorting.
            List<WeeklyRanking> rankingList = new List<WeeklyRanking>();
            for (int i = 0; i < league.ranking.Length; ++i)
            {
                LeagueWeeklyInfo.Ranking raw = league.ranking[i];
                if (raw == null)
                {
                    continue;
                }

                rankingList.Add(new WeeklyRanking(raw));
            }
            rankingList.Sort(Ranking.Compare);

            RankingList = new FastArray<WeeklyRanking>(MaxCount, MaxCount);

            for (int i = 0; i < rankingList.Count; ++i)
            {
                // With a positive Promote the sorted rows fill slots from the top; otherwise they
                // are pushed to the bottom. Example with MaxCount 20 and 3 rows: top layout gives
                // slots 0, 1, 2; bottom layout gives 20-(3-0)=17, then 18, 19.
                int index = 0 < Promote ? i : MaxCount - (rankingList.Count - i);

                // MyRanking is assigned only when a row belongs to the local player, and that row
                // is refreshed from UserControl.Me.
                if (rankingList[i].IsMe)
                {
                    MyRanking = rankingList[i];
                    MyRanking.UpdateUser(UserControl.Me);
                }

                RankingList[index] = rankingList[i];
                // Rank is overwritten with the 0-based slot index, so it follows the table
                // position rather than the server data.
                RankingList[index].Rank = index;
            }
            // Every slot left empty gets a placeholder carrying its own index, so after Open no
            // slot in RankingList is null.
            for (int i = 0; i < MaxCount; ++i)
            {
                RankingList[i] = RankingList[i] ?? new WeeklyRanking(i);
            }

            // NpcControl receives the full padded table, placeholders included, together with
            // Promote.
            NpcControl.SetupNpc(
                RankingList.ToArray(), MaxCount, 
                NpcControl.TYPE.Weekly, Promote);
        }
        /// <summary>
        /// Clearing RankingList, together with the IsOpened check, makes Find and GetRanking return
        /// null until the next Open.
        /// </summary>
        public static void Close()
        {
            if (false == IsOpened) { return; }
            IsOpened = false;

            RankingList = null;
        }

        public static LeagueWeeklyClass LeagueClass { get; private set; }
        public static DateTime EndTime { get; private set; }
        public static short Degrade { get; private set; }
        public static short Promote { get; private set; }
        public static string ClassName { get; private set; }
        public static Color32 ClassColor { get; private set; }
        public static string TipImageUrl { get; private set; }

        public static FastArray<WeeklyRanking> RankingList { get; private set; }
        public static WeeklyRanking MyRanking { get; private set; }

        /// <summary>
        /// Returns the row at a 0-based slot, or null when the league is not open or the slot is
        /// out of range; for example, rank 20 with MaxCount 20 gives null.
        /// </summary>
        public static WeeklyRanking Find(int rank)
        {
            if (false == IsOpened) { return null; }

            if (rank < 0 || RankingList.Count <= rank) { return null; }

            WeeklyRanking ret = RankingList[rank];
            if (ret != null) { return ret; }

            return null;
        }
        /// <summary>
        /// Linear search of the table by user object id; -1 is treated as no user and returns null
        /// without searching.
        /// </summary>
        public static WeeklyRanking GetRanking(long objectID)
        {
            if (false == IsOpened) { return null; }

            if (objectID == -1) { return null; }

            for (int i = 0; i < RankingList.Count; ++i)
            {
                WeeklyRanking _ranking = RankingList[i];
                if (_ranking == null || _ranking.User.ObjectID != objectID) { continue; }
                return _ranking;
            }
            return null;
        }
        /// <summary>
        /// True once the week's end time has been reached, counting the end moment itself.
        /// </summary>
        public static bool IsReward(DateTime now)
        {
            return EndTime <= now;
        }

        /// <summary>
        /// On success the league state is rebuilt before the two broadcast notifications go out, so
        /// listeners read the new standings; any failure reports Except.
        /// </summary>
        public static void GetRank(Action<API_RESULT> callback)
        {
            LeagueWeekly.getRank((Client.NetworkHandler handle, LeagueWeeklyInfo rank) =>
            {
                if (handle.isSucceed)
                {
                    Open(rank);

                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.league", null);
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.emblem", null);

                    if (callback != null) { callback.Invoke(API_RESULT.Ok); }
                }
                else
                {
                    int errorCode = handle.code;

                    if (callback != null) { callback.Invoke(API_RESULT.Except); }
                }
            });
        }
        public class Reward
        {
            /// <summary>
            /// Builds the reward view from one server result: the reward items with nulls skipped,
            /// and a MaxCount-slot table laid out like Open's.
            /// </summary>
            public Reward(LeagueWeeklyReward model)
            {
                this.model = model;

                this.ProvideList = new List<ProvideControl.Data>();
                for (int i = 0; i < model.reward.Length; ++i)
                {
                    RecentProvide raw = model.reward[i];
                    if (raw == null) { continue; }
                    this.ProvideList.Add(new ProvideControl.Data(raw));
                }

                List<RewardRanking> list = new List<RewardRanking>();
                for (int i = 0; i < model.ranking.Length; ++i)
                {
                    LeagueWeeklyReward.Ranking ranking = model.ranking[i];
                    if (ranking == null) { continue; }

                    list.Add(new RewardRanking(ranking));
                }
                list.Sort(Ranking.Compare);

                this.RankingList = new FastArray<RewardRanking>(LeagueControl.MaxCount, LeagueControl.MaxCount);

                for (int i = 0; i < list.Count; ++i)
                {
                    // Promote and MaxCount here are LeagueControl's statics, so the layout follows
                    // the last Open; if Open never ran, Promote is 0 and the rows go to the bottom
                    // slots.
                    int index = 0 < Promote ? i : MaxCount - (list.Count - i);

                    if (list[i].IsMe)
                    {
                        // This sets the Reward's own MyRanking, not the static one on
                        // LeagueControl.
                        MyRanking = list[i];
                    }

                    this.RankingList[index] = list[i];
                    this.RankingList[index].Rank = index;
                }
                for (int i = 0; i < LeagueControl.MaxCount; ++i)
                {
                    this.RankingList[i] = this.RankingList[i] ?? new RewardRanking(i);
                }

                NpcControl.SetupNpc(
                    this.RankingList.ToArray(), LeagueControl.MaxCount, 
                    NpcControl.TYPE.Weekly, LeagueControl.Promote);
            }

            private LeagueWeeklyReward model;

            /// <summary>
            /// Both accessors read and write the wrapped server model directly.
            /// </summary>
            public LeagueWeeklyClass LeagueClass { get { return this.model.leagueClass; } set { this.model.leagueClass = value; } }
            public LeagueWeeklyClass UpdateClass { get { return this.model.updateClass; } set { this.model.updateClass = value; } }

            public List<ProvideControl.Data> ProvideList { get; private set; }

            public FastArray<RewardRanking> RankingList { get; private set; }
            public RewardRanking MyRanking { get; private set; }
        }
        /// <summary>
        /// On success the weekly NPC building flag is set and tracking data is sent before the
        /// callback. Known failure codes map to specific results and every other code maps to
        /// Except, always with a null Reward.
        /// </summary>
        public static void GetReward(Action<API_RESULT, Reward> callback)
        {
            LeagueWeekly.getWeeklyReward((Client.NetworkHandler handle, LeagueWeeklyReward leagueReward) =>
            {
                if (handle.isSucceed)
                {
                    Reward rewardData = new Reward(leagueReward);

                    NpcControl.SetBuilding(NpcControl.TYPE.Weekly, true);

                    TrackingControl.SetTargetingData("LeagueClass", (int)rewardData.UpdateClass);

                    TrackingBusinessControl.SendProvideList(rewardData.ProvideList, "normal", "rewardLeague");
                    TrackingBusinessControl.SendLeagueResult(rewardData.LeagueClass, rewardData.UpdateClass);

                    if (callback != null) { callback.Invoke(API_RESULT.Ok, rewardData); }
                }
                else
                {
                    switch (handle.code)
                    {
                        case -11001:
                            if (callback != null) { callback.Invoke(API_RESULT.NotRewardTiming, null); }
                            break;
                        case -11002:
                            if (callback != null) { callback.Invoke(API_RESULT.RewardPeriodOver, null); }
                            break;
                        case -11003:
                            if (callback != null) { callback.Invoke(API_RESULT.HaveReward, null); }
                            break;
                        default:
                            if (callback != null) { callback.Invoke(API_RESULT.Except, null); }
                            break;
                    }
                }
            });
        }

        public class LeagueTakeHeadphone
        {
            public LeagueTakeHeadphone() { }
            /// <summary>
            /// Fills the display fields only when the sender is found in the open league table;
            /// otherwise Nickname and ProfilePath stay null and Quantity stays 0.
            /// </summary>
            public LeagueTakeHeadphone(GiveSendHeadphone sender)
            {
                WeeklyRanking r = GetRanking(sender.senderID);
                if (r != null)
                {
                    this.Nickname = r.Name;
                    this.ProfilePath = ViewControl.ToProfilePath(r.ProfileCode);
                    this.Quantity = sender.quantity;
                }
            }

            public string Nickname { get; set; }
            public WWWFile.DownloadPath ProfilePath { get; set; }
            public int Quantity { get; set; }
        }
        /// <summary>
        /// A null or empty server list skips all work and still reports Ok with a null list.
        /// Otherwise the quantities of all non-null entries are added to UserControl.FreeHeadphone
        /// and tracked as one total.
        /// </summary>
        public static void TakeLeagueGiftAll(Action<API_RESULT, List<LeagueTakeHeadphone>> callback)
        {
            LeagueWeekly.takeLeagueGiftAll((Client.NetworkHandler handle, List<GiveSendHeadphone> list) =>
            {
                if (handle.isSucceed)
                {
                    List<LeagueTakeHeadphone> rewads = null;
                    if (list != null && 0 < list.Count)
                    {
                        int count = list.Count;
                        int total = 0;
                        rewads = new List<LeagueTakeHeadphone>();
                        for (int i = 0; i < count; ++i)
                        {
                            GiveSendHeadphone sendercard = list[i];
                            if (sendercard != null)
                            {
                                rewads.Add(new LeagueTakeHeadphone(sendercard));
                                // The total adds the server quantities directly, so it includes
                                // senders not found in the table even though their entries show a
                                // Quantity of 0.
                                total += sendercard.quantity;
                            }
                        }

                        UserControl.FreeHeadphone += total;
                        TrackingControl.TrackEvent("01_economy", "07_earnHeadphone", "normal", null,
                            "quantity", total,
                            "FREE_leagueFallAstern", total, null, 0L);
                    }

                    if (callback != null) { callback.Invoke(API_RESULT.Ok, rewads); }
                }
                else
                {
                    int errorCode = handle.code;

                    if (callback != null) { callback.Invoke(API_RESULT.Except, null); }
                }
            });
        }
    }
}
