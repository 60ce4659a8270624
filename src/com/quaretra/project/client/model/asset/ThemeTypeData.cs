/*
 * Asset row with one string for each grade letter C, B, A, S and R, background image and animation
 * names with an optional count and time, and three position strings.
 */
namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// ThemeType
    /// </summary>
    public class ThemeTypeData : IAsset
    {
        public string gradeC;
        public string gradeB;
        public string gradeA;
        public string gradeS;
        public string gradeR;
        public string backgroundImage;
        public string backgroundAnimation;
        public short? animationCount;
        public double? animationTime;
        public string emblemPosition;
        public string namePosition;
        public string themePosition;
    }
}
