namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 슈퍼스타 리그 일차별 곡
    /// </summary>
    public class SuperstarLeagueMusic
    {
        /// <summary>
        /// 일차별 곡 정보
        /// </summary>
        public class MusicInfo
        {
            public int music { get; set; }

            public long score { get; set; }

            public int count { get; set; }

            public int changeCount { get; set; }
        }

        public int curday;

        public MusicInfo[] musicList;
    }
}
