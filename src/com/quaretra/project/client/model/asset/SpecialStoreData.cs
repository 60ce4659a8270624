/*
 * Real-money store item with popup and detail text keys, print sight and action settings, and a
 * day count.
 */
using com.quaretra.project.client.model.type;
using System;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Special Store
    /// </summary>
    public class SpecialStoreData : IOrderedStoreRealMoneyAsset
    {
        public String productImage;
        /// <summary>
        /// The JSON key description fills detailDescription, while the field named description
        /// reads popupMessage; keep both mappings in mind when editing.
        /// </summary>
        [JsonProperty(PropertyName = "popupSubject")]
        public int subject;
        [JsonProperty(PropertyName = "popupMessage")]
        public int description;
        [JsonProperty(PropertyName = "description")]
        public int detailDescription;    
        public PrintSight printSight;
        public ActionType actionType;
        public short actionCount;
        public short dayCount;
        public string analyticsData;
        public string currencyCode;
    }
}
