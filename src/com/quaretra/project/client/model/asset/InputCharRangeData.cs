using System;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Input Char Range
    /// </summary>
    public class InputCharRangeData : IAsset
    {
        /// <summary>
        /// Both bounds are kept as strings, exactly as read from the JSON.
        /// </summary>
        public string min;
        public string max;
    }
}
