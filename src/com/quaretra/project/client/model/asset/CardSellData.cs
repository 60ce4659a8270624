namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Card Sell
    /// </summary>
    public class CardSellData : IAsset
    {
        /// <summary>
        /// This is the only field besides the inherited code, and it defaults to 0 when absent.
        /// </summary>
        public int price;
    }
}
