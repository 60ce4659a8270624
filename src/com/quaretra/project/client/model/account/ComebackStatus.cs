namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 복귀 출석체크 보상 상태
    /// </summary>
    public class ComebackStatus
    {
        /// <summary>
        /// Comeback Attendance ID
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public short comebackAttendanceID;

        /// <summary>
        /// 1일 보상 지급 여부
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward1;

        /// <summary>
        /// 2일 보상 지급 여부 
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward2;

        /// <summary>
        /// 3일 보상 지급 여부 
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward3;

        /// <summary>
        /// 4일 보상 지급 여부 
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward4;

        /// <summary>
        /// 5일 보상 지급 여부
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward5;

        /// <summary>
        /// 6일 보상 지급 여부
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward6;

        /// <summary>
        /// 7일 보상 지급 여부
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public bool isTakeReward7;

        /// <summary>
        /// 출석체크 보상 종료 일시
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// (timespan since 1970-01-01 00:00:00 UTC)
        /// </remarks>
        public long endAt;
    }
}
