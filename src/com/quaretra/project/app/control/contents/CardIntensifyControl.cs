/*
 * Builds and serves a per-row table of card intensify rates and prices, loaded from the
 * CardIntensifyData rows held in Storage. Open turns each stored row into an inner dictionary of
 * 30 Items. Each Item is keyed by a grade-and-level code from GetCode. Close drops the table.
 * Every Find overload returns null until Open has run and after Close, because IsOpened is checked
 * before Map is touched. The grade-based overloads turn (grade, level) pairs into codes with
 * GetCode and then fall through to the short-code lookups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.project.client;
using com.quaretra.project.app.util;

using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents
{
    public class CardIntensifyControl
    {
        #region FIELD

        private const string CLASSNAME = "CardIntensifyControl";

        public static readonly int MaterialIntensifyPrice = 0;

        #endregion

        #region PROPERTY

        public static bool IsOpened { get; private set; }
        /// <summary>
        /// Outer key is the Storage key of a CardIntensifyData row. Inner key is a code 0..29 from
        /// GetCode, and each inner value holds that column's rate and price. It is null whenever
        /// IsOpened is false.
        /// </summary>
        public static Dictionary<short, Dictionary<short, Item>> Map { get; private set; }

        #endregion

        #region METHOD

        public static void Open()
        {
            // Calling Close first lets Open be called again to rebuild the table from the current
            // Storage contents instead of adding to an old one.
            Close();

            IsOpened = true;
            // Capacity is preset to the Storage row count, since exactly one entry is added per
            // row.
            Map = new Dictionary<short, Dictionary<short, Item>>(Storage<short, CardIntensifyData>.Count);
            Storage<short, CardIntensifyData>.LinkedListNode node;
            for (node = Storage<short, CardIntensifyData>.First; node != null; node = node.Next)
            {
                KeyValuePair<short, CardIntensifyData> pair = node.Value;
                Dictionary<short, Item> dic = new Dictionary<short, Item>();
                CardIntensifyData val = pair.Value;
                // Inner keys must match GetCode: grades C, B, A and S take five slots each (0-4,
                // 5-9, 10-14, 15-19), and R takes ten slots (20-29). Reordering these lines
                // without changing GetCode would return the wrong column.
                dic.Add(0, new Item(val.C1, val.C1Price));
                dic.Add(1, new Item(val.C2, val.C2Price));
                dic.Add(2, new Item(val.C3, val.C3Price));
                dic.Add(3, new Item(val.C4, val.C4Price));
                dic.Add(4, new Item(val.C5, val.C5Price));
                dic.Add(5, new Item(val.B1, val.B1Price));
                dic.Add(6, new Item(val.B2, val.B2Price));
                dic.Add(7, new Item(val.B3, val.B3Price));
                dic.Add(8, new Item(val.B4, val.B4Price));
                dic.Add(9, new Item(val.B5, val.B5Price));
                dic.Add(10, new Item(val.A1, val.A1Price));
                dic.Add(11, new Item(val.A2, val.A2Price));
                dic.Add(12, new Item(val.A3, val.A3Price));
                dic.Add(13, new Item(val.A4, val.A4Price));
                dic.Add(14, new Item(val.A5, val.A5Price));
                dic.Add(15, new Item(val.S1, val.S1Price));
                dic.Add(16, new Item(val.S2, val.S2Price));
                dic.Add(17, new Item(val.S3, val.S3Price));
                dic.Add(18, new Item(val.S4, val.S4Price));
                dic.Add(19, new Item(val.S5, val.S5Price));
                dic.Add(20, new Item(val.R1, val.R1Price));
                dic.Add(21, new Item(val.R2, val.R2Price));
                dic.Add(22, new Item(val.R3, val.R3Price));
                dic.Add(23, new Item(val.R4, val.R4Price));
                dic.Add(24, new Item(val.R5, val.R5Price));
                dic.Add(25, new Item(val.R6, val.R6Price));
                dic.Add(26, new Item(val.R7, val.R7Price));
                dic.Add(27, new Item(val.R8, val.R8Price));
                dic.Add(28, new Item(val.R9, val.R9Price));
                dic.Add(29, new Item(val.R10, val.R10Price));
                // Dictionary.Add throws if two Storage nodes carry the same key, which would leave
                // Open half-built with IsOpened already true.
                Map.Add(pair.Key, dic);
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

        public static Dictionary<short, Item> Find(short code)
        {
            Dictionary<short, Item> val;
            // IsOpened is tested first so the null Map after Close is never dereferenced.
            if (IsOpened && Map.TryGetValue(code, out val))
            {
                return val;
            }
            return null;
        }

        /// <summary>
        /// Reads one cell: the row chosen by code, then the column chosen by subCode. The result is
        /// null if either key is absent.
        /// </summary>
        public static Item Find(short code, short subCode)
        {
            if (IsOpened)
            {
                Dictionary<short, Item> map = Find(code);
                Item val;
                if (map != null && map.TryGetValue(subCode, out val))
                {
                    return val;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the whole row for a grade and level. A pair that GetCode does not know gives -1
        /// and therefore null.
        /// </summary>
        public static Dictionary<short, Item> Find(CardGrade grade, short level)
        {
            if (IsOpened)
            {
                short code = GetCode(grade, level);
                if (0 <= code)
                {
                    return Find(code);
                }
            }
            return null;
        }

        /// <summary>
        /// Both pairs are converted with GetCode. For example, (B, 2, C, 1) gives row 6 and column
        /// 0, which reads that row's C1 rate and C1Price. Either unknown pair yields null.
        /// </summary>
        public static Item Find(CardGrade grade, short level, CardGrade subGrade, short subLevel)
        {
            if (IsOpened)
            {
                short code = GetCode(grade, level);
                if (0 <= code)
                {
                    short subCode = GetCode(subGrade, subLevel);
                    if (0 <= subCode)
                    {
                        return Find(code, subCode);
                    }
                }
            }
            return null;
        }

        public static short GetCode(CardGrade grade, short level)
        {
            // The key is the enum name followed by the level, so grade A with level 3 gives "A3".
            // A grade value with no enum name formats as a number and matches no case.
            string name = string.Format("{0}{1}", grade, level);

            switch (name)
            {
                case "C1":
                    return 0;
                case "C2":
                    return 1;
                case "C3":
                    return 2;
                case "C4":
                    return 3;
                case "C5":
                    return 4;
                case "B1":
                    return 5;
                case "B2":
                    return 6;
                case "B3":
                    return 7;
                case "B4":
                    return 8;
                case "B5":
                    return 9;
                case "A1":
                    return 10;
                case "A2":
                    return 11;
                case "A3":
                    return 12;
                case "A4":
                    return 13;
                case "A5":
                    return 14;
                case "S1":
                    return 15;
                case "S2":
                    return 16;
                case "S3":
                    return 17;
                case "S4":
                    return 18;
                case "S5":
                    return 19;
                case "R1":
                    return 20;
                case "R2":
                    return 21;
                case "R3":
                    return 22;
                case "R4":
                    return 23;
                case "R5":
                    return 24;
                case "R6":
                    return 25;
                case "R7":
                    return 26;
                case "R8":
                    return 27;
                case "R9":
                    return 28;
                // R is the only grade with more than five levels, up to level 10.
                case "R10":
                    return 29;
                default:
                    // Any other combination, such as level 0 or C6, returns -1. Callers test 0 <=
                    // code before looking it up.
                    return -1;
            }
        }

        // Data.
        public class Item
        {
            /// <summary>
            /// The constructor sets only Rate and Price. isMaterial stays false unless a caller
            /// sets it.
            /// </summary>
            public Item(double rate, int price)
            {
                this.Rate = rate;
                this.Price = price;
            }

            public double Rate { get; set; }
            public int Price { get; set; }
            public bool isMaterial { get; set; }
        }

        #endregion
    }
}
