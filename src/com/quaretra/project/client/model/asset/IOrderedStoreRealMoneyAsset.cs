using com.quaretra.project.client.model.type;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Real-money store base: price is a double, and sku is the in-app purchase identifier paired
    /// with targetDevice.
    /// </summary>
    public abstract class IOrderedStoreRealMoneyAsset : IOrderedStoreAsset
    {
        /// <summary>
        /// 인앱 결제를 위한 식별 문자열
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public string sku;

        /// <summary>
        /// 타겟 디바이스
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public Channel targetDevice;

        /// <summary>
        /// 가격
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public double price;
    }
}
