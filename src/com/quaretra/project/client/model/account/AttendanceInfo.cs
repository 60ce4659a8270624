using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 출석 정보 
    /// </summary>
    public class AttendanceInfo
    {
        /// <summary>
        /// Day 1
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day1;

        /// <summary>
        /// Day 2
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day2;
        /// <summary>
        /// Day 3
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day3;
        /// <summary>
        /// Day 4
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day4;
        /// <summary>
        /// Day 5
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day5;
        /// <summary>
        /// Day 6
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day6;
        /// <summary>
        /// Day 7
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day7;
        /// <summary>
        /// Day 8
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day8;
        /// <summary>
        /// Day 9
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day9;
        /// <summary>
        /// Day 10
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day10;
        /// <summary>
        /// Day 11
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day11;
        /// <summary>
        /// Day 12
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day12;
        /// <summary>
        /// Day 13
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day13;
        /// <summary>
        /// Day 14
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day14;
        /// <summary>
        /// Day 15
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day15;
        /// <summary>
        /// Day 16
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day16;
        /// <summary>
        /// Day 17
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day17;
        /// <summary>
        /// Day 18
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day18;
        /// <summary>
        /// Day 19
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day19;
        /// <summary>
        /// Day 20
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day20;
        /// <summary>
        /// Day 21
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day21;
        /// <summary>
        /// Day 22
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day22;
        /// <summary>
        /// Day 23
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day23;
        /// <summary>
        /// Day 24
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day24;
        /// <summary>
        /// Day 25
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day25;
        /// <summary>
        /// Day 26
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day26;
        /// <summary>
        /// Day 27
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day27;
        /// <summary>
        /// Day 28
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day28;
        /// <summary>
        /// Day 29
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day29;
        /// <summary>
        /// Day 30
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day30;
        /// <summary>
        /// Day 31
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public bool day31;

        /// <summary>
        /// 연속 출석일
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public short consecutiveCount;
        /// <summary>
        /// 남은 출석체크 보상 교체 가능 카운트 (월 1회)
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks> 
        public short replenishmentCount;

        /// <summary>
        /// Returns the 31 day flags as a new array indexed from zero, so day N is at index N-1:
        /// index 0 is day1 and index 30 is day31. The length is always 31, whatever the month,
        /// because the fields are fixed. Because a fresh array is built on every call, writing to
        /// it does not change the fields. Any reader that indexes by day number must subtract one
        /// first.
        /// </summary>
        public bool[] GetTakeRewardArray()
        {
            // The order here must match day1 through day31 exactly. If a day field is added,
            // removed or renamed, this list must change with it, or indices shift and every later
            // day reads the wrong flag. For example, dropping day2 from the list would put day3 at
            // index 1.
            return new bool[] {day1, day2, day3, day4, day5
                , day6, day7, day8, day9, day10, day11
                , day12, day13, day14, day15, day16, day17
                , day18, day19, day20, day21, day22, day23
                , day24, day25, day26, day27, day28, day29
                , day30, day31};
        }
    }
}
