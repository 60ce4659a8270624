/*
 * Asset row that pairs the inherited short code with one string value.
 */
namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Language 
    /// </summary>
    public class LanguageData : IAsset
    {
        public string value;
    }
}
