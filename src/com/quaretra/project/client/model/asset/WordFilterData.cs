namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Word Filter
    /// </summary>
    public class WordFilterData : IAsset
    {
        /// <summary>
        /// This is the only field besides the inherited code, and it stays null when absent.
        /// </summary>
        public string keyword;
    }
}
