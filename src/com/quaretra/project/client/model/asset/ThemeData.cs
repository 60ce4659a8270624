/*
 * Theme asset with an index read from orderIndex, a locale name key, small and large name images,
 * analytics text, and a themeTypeCode of the same short type as the ThemeTypeData code.
 */
using System;
using com.quaretra.project.client.itf;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Theme
    /// </summary>
    public class ThemeData : IAsset, ISorted
    {
        [JsonProperty(PropertyName = "orderIndex")]
        public short index { get; set; }
        public int localeName;
        public String nameImageSmall;
        public String nameImageLarge;

        public string analyticsData;
        public short themeTypeCode;
    }
}
