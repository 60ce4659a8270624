namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 도전 과제 정보
    /// </summary>
    public class Challenge
    {
        public short musicID;

        public int achieveReference;
    }
}
