/*
 * Reads typed game configuration values from the GameConfigData store and falls back to a default
 * supplied by the caller. Every GetSafe overload casts the GameConfig key to short and looks the
 * record up with Storage<short, GameConfigData>.Find. It then picks the record field that fits the
 * requested type, and the numeric overloads also fall back between the integer and float fields.
 * When the record or field is missing, or any step throws, it logs a warning with the key and
 * default and returns the default. The type of the default argument selects the overload, so
 * GetSafe(0, key) reads an int while GetSafe(0f, key) reads a float.
 */
using UnityEngine;
using System;

using Ext.Unity3D;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control
{
    public static class ConfigControl
    {
        #region Get Safe
        /// <summary>
        /// Tries integerValue first and then floatValue; the whole lookup sits inside a try block
        /// so a failing read still yields defaultValue.
        /// </summary>
        public static int GetSafe(int defaultValue, GameConfig key)
        {
            try
            {
                // The store is keyed by short, so the enum's numeric value is narrowed to short to
                // form the record code.
                GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
                if (data != null)
                {
                    if (data.integerValue.HasValue)
                    {
                        return (int)data.integerValue;
                    }
                    else if (data.floatValue.HasValue)
                    {
                        // The explicit cast truncates toward zero: a floatValue of 2.9 returns 2
                        // and -2.9 returns -2.
                        return (int)data.floatValue;
                    }
                    else
                    {
                        Debug.LogWarningFormat("GameConfigData.integerValue.HasValue = false\nGameConfigData.floatValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                    }
                }
                else
                {
                    Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
            }
            catch (Exception e)
            {
                // Any exception from the lookup or conversion is only logged; control falls
                // through to the final return, so the caller receives defaultValue instead of an
                // exception.
                Debug.LogWarning(e);
            }

            return defaultValue;
        }
        /// <summary>
        /// Same order as the int overload: integerValue first, then floatValue truncated toward
        /// zero.
        /// </summary>
        public static long GetSafe(long defaultValue, GameConfig key)
        {
            try
            {
                GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
                if (data != null)
                {
                    if (data.integerValue.HasValue)
                    {
                        return (long)data.integerValue;
                    }
                    else if (data.floatValue.HasValue)
                    {
                        return (long)data.floatValue;
                    }
                    else
                    {
                        Debug.LogWarningFormat("GameConfigData.integerValue.HasValue = false\nGameConfigData.floatValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                    }
                }
                else
                {
                    Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }
        /// <summary>
        /// Same order as the int overload, with the result cast down to short.
        /// </summary>
        public static short GetSafe(short defaultValue, GameConfig key)
        {
            try
            {
                GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
                if (data != null)
                {
                    if (data.integerValue.HasValue)
                    {
                        return (short)data.integerValue;
                    }
                    else if (data.floatValue.HasValue)
                    {
                        return (short)data.floatValue;
                    }
                    else
                    {
                        Debug.LogWarningFormat("GameConfigData.integerValue.HasValue = false\nGameConfigData.floatValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                    }
                }
                else
                {
                    Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }
        /// <summary>
        /// The order is reversed for floating-point results: floatValue wins, and integerValue is
        /// only converted when no float is stored, so an integerValue of 3 returns 3.0f.
        /// </summary>
        public static float GetSafe(float defaultValue, GameConfig key)
        {
            try
            {
                GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
                if (data != null)
                {
                    if (data.floatValue.HasValue)
                    {
                        return (float)data.floatValue;
                    }
                    else if (data.integerValue.HasValue)
                    {
                        return (float)data.integerValue;
                    }
                    else
                    {
                        Debug.LogWarningFormat("GameConfigData.floatValue.HasValue = false\nGameConfigData.integerValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                    }
                }
                else
                {
                    Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }
        /// <summary>
        /// Same float-first order as the float overload; a stored floatValue is widened to double.
        /// </summary>
        public static double GetSafe(double defaultValue, GameConfig key)
        {
            try
            {
                GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
                if (data != null)
                {
                    if (data.floatValue.HasValue)
                    {
                        return (double)data.floatValue;
                    }
                    else if (data.integerValue.HasValue)
                    {
                        return (double)data.integerValue;
                    }
                    else
                    {
                        Debug.LogWarningFormat("GameConfigData.floatValue.HasValue = false\nGameConfigData.integerValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                    }
                }
                else
                {
                    Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }
        /// <summary>
        /// A null or empty stringValue counts as absent, so a record that stores an empty string
        /// still returns defaultValue.
        /// </summary>
        public static string GetSafe(string defaultValue, GameConfig key)
        {
            try
            {
                GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
                if (data != null)
                {
                    if (!string.IsNullOrEmpty(data.stringValue))
                    {
                        return data.stringValue;
                    }
                    else
                    {
                        Debug.LogWarningFormat("GameConfigData.stringValue = null or empty\nkey : {0}, defaultValue : {1}", key, defaultValue);
                    }
                }
                else
                {
                    Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }
        /// <summary>
        /// Only booleanValue is considered; an integer 0 or 1 in the record is not converted and
        /// yields defaultValue.
        /// </summary>
        public static bool GetSafe(bool defaultValue, GameConfig key)
        {
            try
            {
                GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
                if (data != null)
                {
                    if (data.booleanValue.HasValue)
                    {
                        return (bool)data.booleanValue;
                    }
                    else
                    {
                        Debug.LogWarningFormat("GameConfigData.booleanValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                    }
                }
                else
                {
                    Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }
        /// <summary>
        /// Accepts a color either as a packed integer in integerValue or as hexadecimal text in
        /// stringValue, and integerValue wins when both are present.
        /// </summary>
        public static Color32 GetSafe(Color32 defaultValue, GameConfig key)
        {
            try
            {
                GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
                if (data != null)
                {
                    if (data.integerValue.HasValue)
                    {
                        // Casting to uint keeps the packed bits of the stored value; the ToColor32
                        // extension from Ext.Unity3D splits them into channels.
                        return ((uint)data.integerValue).ToColor32();
                    }
                    else if (!string.IsNullOrEmpty(data.stringValue))
                    {
                        // Base-16 parsing turns text such as "FF8800FF" into 0xFF8800FF. Non-hex
                        // text throws FormatException and more than eight digits throws
                        // OverflowException; the catch below handles both and the default is
                        // returned.
                        return Convert.ToUInt32(data.stringValue, 16).ToColor32();
                    }
                    else
                    {
                        Debug.LogWarningFormat("GameConfigData.integerValue.HasValue = false\nGameConfigData.stringValue = null or empty\nkey : {0}, defaultValue : {1}", key, defaultValue);
                    }
                }
                else
                {
                    Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }

            return defaultValue;
        }
        #endregion
    }
}
