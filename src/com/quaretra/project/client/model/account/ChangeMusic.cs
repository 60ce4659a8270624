namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 진행중인 교체형 곡 이벤트 정보
    /// </summary>
    public class ChangeMusic
    {
        /// <summary>
        /// Day 
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public short day;

        /// <summary>
        /// Music ID
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public int music;

        /// <summary>
        /// 유저가 오늘 공개곡에서 플레이한 곡 개수
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public long score;

        /// <summary>
        /// 유저가 오늘 교체형 곡에서 플레이한 곡 개수
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public int count;

        /// <summary>
        /// 오늘 사용자가 곡 교체로 사용한 헤드폰 카운트 
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public int changeCount;
 
    }
}
