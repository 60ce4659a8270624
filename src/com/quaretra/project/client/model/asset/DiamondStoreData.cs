/*
 * Real-money store item that inherits sku, target device and a double price, and adds an image, a
 * currency code and an analytics string.
 */
using com.quaretra.project.client.model.type;
using System;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Diamond Store
    /// </summary>
    public class DiamondStoreData : IOrderedStoreRealMoneyAsset
    {
        public String productImage;
        public string currencyCode;

        public String analyticsData;
    }
}
