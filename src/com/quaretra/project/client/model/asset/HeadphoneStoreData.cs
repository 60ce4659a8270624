/*
 * Game-money store item that inherits code, quantities, sale window, order index and int price,
 * and adds image, event code and analytics strings.
 */
using System;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Headphone
    /// </summary>
    public class HeadphoneStoreData : IOrderedStoreGameMoneyAsset
    {
        public String productImage;
        public string eventCode;

        public string analyticsData;
    }
}
