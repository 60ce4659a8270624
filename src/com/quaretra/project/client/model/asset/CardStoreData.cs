/*
 * Game-money store item, so it carries code, quantity, bonus quantity, sale window, order index
 * and an int price, plus a payment category and display strings.
 */
using com.quaretra.project.client.itf;
using com.quaretra.project.client.model.type;
using System.Xml.Serialization;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Card Store Item - Gem
    /// </summary>
    public class CardStoreData : IOrderedStoreGameMoneyAsset
    {
        public ItemCategory paymentCategory;
        public string productImage;
        public string eventCode;
        public string analyticsData;
    }
}
