namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Extra Resource
    /// </summary>
    public class ExtraResourceData : IAsset
    {
        /// <summary>
        /// This is the only field besides the inherited code, and it stays null when absent.
        /// </summary>
        public string url;
    }
}
