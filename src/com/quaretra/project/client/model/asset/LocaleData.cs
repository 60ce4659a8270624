/*
 * Locale asset keyed by the int code from IAsset32, holding an array of strings.
 */
namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Locale
    /// </summary>
    public class LocaleData : IAsset32
    {
        public string[] value;
    }
}
