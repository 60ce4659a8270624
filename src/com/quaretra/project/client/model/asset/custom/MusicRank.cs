/*
 * Holds one song's ranking list and merges copies of it. Create parses a JSON array of Item
 * entries and stamps every entry with the updatedAt the caller passes in. Migrate folds another
 * MusicRank into this one: for players in both lists it keeps the newer data, it appends the rest,
 * then sorts and trims to a cutline. Migrate replaces the ranking array, so a caller holding the
 * old array sees field updates made in place on shared entries but none of the additions.
 */
using System;
using System.Collections.Generic;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.account.based;

namespace com.quaretra.project.client.model.asset.custom
{
    /// <summary>
    /// 랭킹 정보
    /// </summary>
    /// <remarks>
    /// MusicRank
    /// </remarks>
    public class MusicRank
    {
        /// <summary>
        /// Create stores the given value unchanged, and Migrate never reads or changes it.
        /// </summary>
        public enum Type
        {
            Empty,
            Summary,
            Full
        }

        /// <summary>
        ///  랭킹 정보
        /// </summary>
        /// <remarks>
        /// MusicRank.ranking
        /// </remarks> 
        public class Item : IUpdatedAt, IUser
        {
            /// <summary>
            /// 유저 고유 번호
            /// </summary>
            /// <remarks>
            /// accountUser.objectID
            /// </remarks> 
            public long objectID { get; set; }

            /// <summary>
            /// 닉네임
            /// </summary>
            /// <remarks>
            /// accountUser.nickname
            /// </remarks> 
            public string nickname { get; set; }

            /// <summary>
            /// 프로필 아이콘의 코드
            /// </summary>
            /// <remarks>
            /// accountUser.profileCode
            /// </remarks> 
            [Newtonsoft.Json.JsonProperty(PropertyName = "profileImage")]
            public int? profileCode { get; set; }

            /// <summary>
            /// 리더 카드 정보
            /// </summary>
            /// <remarks>
            /// accountUser.leaderCard
            /// </remarks> 
            public LeaderCard leaderCard { get; set; }

            /// <summary>
            /// 최고 점수
            /// </summary>
            /// <remarks>
            ///  - accountSongRank.maxScore
            ///  - accountUser.maxScore
            /// </remarks> 
            public int highscore { get; set; }

            /// <summary>
            /// 갱신 일시
            /// </summary>
            /// <remarks>
            /// accountSongRank.updatedAt
            /// </remarks> 
            public long updatedAt { get; set; }
        }

        /// <summary>
        /// 타입
        /// </summary>
        public Type type { get; set; }

        /// <summary>
        /// 재갱신 일시
        /// </summary>
        /// <remarks>
        /// timespan since 1970-01-01 00:00:00 UTC
        /// </remarks> 
        public Int64 nextUpdate { get; set; }

        /// <summary>
        /// 랭킹 정보 목록
        /// </summary>
        public Item[] ranking { get; set; }

        /// <summary>
        /// 랭킹 정보 객체를 생성 한다
        /// </summary>
        /// <param name="jsonText">JSON</param>
        /// <param name="type">타입</param>
        /// <param name="updatedAt">갱신 일시</param>
        /// <param name="nextUpdate">재갱신 기본값</param>
        public static MusicRank Create(
            string jsonText,
            Type type,
            long updatedAt,
            long nextUpdate)
        {
            MusicRank ret = new MusicRank();
            ret.type = type;
            ret.nextUpdate = nextUpdate;
            // A JSON null deserializes to a null array, and the loop below then throws on its
            // Length.
            ret.ranking = Newtonsoft.Json.JsonConvert.DeserializeObject<Item[]>(jsonText);
            {
                var len = ret.ranking.Length;
                for(int i = 0; i < len; i++)
                {
                    // Overwrites any updatedAt in the JSON with the caller's value, so all entries
                    // from one call share a timestamp. Migrate compares these timestamps to decide
                    // which copy is newer.
                    ret.ranking[i].updatedAt = updatedAt;
                }
            }
            return ret;
        }

        /// <summary>
        /// 데이터를 병합한다
        /// </summary>
        /// <param name="another">다른 인스턴스</param>
        /// <param name="cutline">병합할 최대 갯수</param>
        public void Migrate(MusicRank another, int cutline)
        {
            // Works on a copy; ranking itself is only read by the loops and is replaced at the
            // end.
            List<Item> merged = new List<Item>(this.ranking);
            int ri = 0;
            // Each incoming entry is checked by a linear scan of the current entries, so the cost
            // grows with the product of both lengths.
            int rc = another.ranking.Length;
            for(; ri < rc; ri++)
            {
                bool isFound = false;
                Item arguR = another.ranking[ri];
                int li = 0;
                int lc = ranking.Length;
                for(; li < lc; li++)
                {
                    Item argmL = ranking[li];
                    // The same object is already present, so there is nothing to merge.
                    if (argmL == arguR)
                    {
                        isFound = true;
                        break;
                    }
                    else
                    {
                        // Same player held in a different object. Fields are copied onto the
                        // existing entry only when the incoming one is strictly newer, so an equal
                        // or older timestamp keeps the current data. In either case the player is
                        // not appended.
                        if (argmL.objectID == arguR.objectID)
                        {
                            if (argmL.updatedAt < arguR.updatedAt)
                            {
                                argmL.nickname = arguR.nickname;
                                argmL.profileCode = arguR.profileCode;
                                argmL.leaderCard = arguR.leaderCard;
                                argmL.highscore = arguR.highscore;
                                argmL.updatedAt = arguR.updatedAt;
                            }
                            isFound = true;
                            break;
                        }
                    }
                }
                if (isFound)
                {
                    continue;
                }
                // Reached only when no entry in the original ranking matched. The scan never looks
                // at entries added to merged earlier in this loop.
                merged.Add(arguR);
            }
            // Orders by highscore descending, then updatedAt descending, then objectID descending,
            // and returns 0 only when all three match. Example: two entries both scoring 900 with
            // updatedAt 5 and 8 compare as 1 for the 5 entry, so the 8 entry comes first.
            merged.Sort(
                (l, r) => l.highscore < r.highscore
                    ? 1
                    : l.highscore > r.highscore
                        ? -1
                        : l.updatedAt < r.updatedAt
                            ? 1
                            : l.updatedAt > r.updatedAt
                                ? -1
                                : l.objectID < r.objectID
                                    ? 1
                                    : l.objectID > r.objectID
                                        ? -1
                                        : 0
            );
            // Removes entries from the end down to index cutline, leaving the first cutline
            // entries. With 12 merged entries and a cutline of 10 it removes indices 11 and 10. A
            // cutline at or above the count removes nothing, and a cutline of 0 or below empties
            // the list.
            for (int i = merged.Count - 1; i >= cutline; i--)
            {
                merged.RemoveAt(i);
            }
            // Only ranking changes; type and nextUpdate keep this instance's values, not those of
            // another.
            ranking = merged.ToArray();
        }
    }
}
