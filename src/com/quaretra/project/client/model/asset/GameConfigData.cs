/*
 * Config asset row that may set a string, a nullable int, a float or a bool value; whichever the
 * data omits stays null.
 */
using System;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Game Config
    /// </summary>
    public class GameConfigData : IAsset
    {
        public String stringValue;
        public int? integerValue;
        public float? floatValue;
        public bool? booleanValue;
    }
}
