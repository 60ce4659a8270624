/*
 * Asset row holding a grade value with optional minimum and maximum bounds, plus ability and card
 * book values.
 */
namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Card Grade Bonus
    /// </summary>
    public class CardGradeBonusData : IAsset
    {
        public float gradeValue;
        public float? minGradeValue;
        public float? maxGradeValue;
        public int abilityValue;
        public int cardBookValue;
    }
}
