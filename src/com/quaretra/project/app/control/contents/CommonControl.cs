/*
 * Holds general-purpose config rows from Storage, each carrying five strings and five integers,
 * and exposes them by CommonCodes enum value. Open rebuilds the map from Storage, and Close clears
 * it. GetString and GetValue go through the private Find. They fall back to an empty string or 0
 * when the map is closed or the code is missing, so callers cannot tell a missing row from an
 * empty value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.project.client;

using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents
{
    public class CommonControl
    {
        #region FIELD

        private const string CLASSNAME = "CommonControl";

        #endregion

        #region PROPERTY

        public static bool IsOpened { get; private set; }

        public static Dictionary<short, Data> Map { get; private set; }

        #endregion

        #region METHOD

        public static void Open()
        {
            Close();

            IsOpened = true;
            Map = new Dictionary<short, Data>(Storage<short, CommonData>.Count);
            Storage<short, CommonData>.LinkedListNode node;
            for (node = Storage<short, CommonData>.First; node != null; node = node.Next)
            {
                KeyValuePair<short, CommonData> pair = node.Value;
                Data val = new Data(pair.Value);
                Map.Add(pair.Key, val);
            }
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
            }
        }

        /// <summary>
        /// The enum value is cast to short to match the Storage key, so each CommonCodes member
        /// must equal its row's code.
        /// </summary>
        private static Data Find(CommonCodes code)
        {
            Data data;
            if (IsOpened && Map.TryGetValue((short)code, out data))
            {
                return data;
            }
            return null;
        }

        /// <summary>
        /// index must be 0-4. Any other index throws IndexOutOfRangeException when the row exists,
        /// but returns string.Empty when the row is missing. The stored string itself may be null.
        /// </summary>
        public static string GetString(CommonCodes code, int index = 0)
        {
            string ret = string.Empty;
            Data data = Find(code);
            if (data != null)
            {
                return data.stringArray[index];
            }
            return ret;
        }

        /// <summary>
        /// Same index range as GetString. A row whose field was null reads as 0 here, as does a
        /// missing row.
        /// </summary>
        public static int GetValue(CommonCodes code, int index = 0)
        {
            int ret = 0;
            Data data = Find(code);
            if (data != null)
            {
                return data.valueArray[index];
            }
            return ret;
        }

        // Data.
        public class Data
        {
            private CommonData model;

            public Data(CommonData model)
            {
                this.model = model;
                this.stringArray = new string[5];
                this.stringArray[0] = model.strValue1;
                this.stringArray[1] = model.strValue2;
                this.stringArray[2] = model.strValue3;
                this.stringArray[3] = model.strValue4;
                this.stringArray[4] = model.strValue5;
                // Null values are flattened to 0 at load time, so a stored 0 and an absent value
                // look the same to callers.
                this.valueArray = new int[5] { model.value1 ?? 0, model.value2 ?? 0, model.value3 ?? 0, model.value4 ?? 0, model.value5 ?? 0 };
            }

            public short Code
            {
                get { return model.code; }
            }

            public bool Enable
            {
                // Neither GetString nor GetValue checks this flag; callers that care must read it
                // themselves.
                get { return model.enable; }
            }

            public string[] stringArray { get; private set; }

            public int[] valueArray { get; private set; }
        }

        #endregion
    }
}
