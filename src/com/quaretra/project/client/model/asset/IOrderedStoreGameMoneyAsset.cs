using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// The game-money price is an int, while the real-money sibling uses a double.
    /// </summary>
    public abstract class IOrderedStoreGameMoneyAsset : IOrderedStoreAsset
    {
        /// <summary>
        /// 가격
        /// </summary>
        /// <remarks>
        /// in version 1.0
        /// </remarks>
        public int price;
    }
}
