/*
 * Store item that inherits code, quantities, sale window, orderIndex ordering and an int price
 * from IOrderedStoreGameMoneyAsset. It adds an expand count, a payment category and display
 * strings.
 */
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Card Inven Expand Item - Spread Diamond
    /// </summary>
    public class CardInvenExpandStoreData : IOrderedStoreGameMoneyAsset
    {
        public int currentExpandCount;
        public ItemCategory paymentCategory;
        public string productImage;
        public string productSmallImage;
        public string eventCode;
        public string analyticsData;
    }
}
