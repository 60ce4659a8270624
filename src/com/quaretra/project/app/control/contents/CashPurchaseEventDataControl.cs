/*
 * Turns each CashPurchaseEventData row in Storage into a Data wrapper keyed by its Storage key,
 * and answers lookups by event code or by diamond store code. Open rebuilds the map after first
 * calling Close. Building each Data registers its product image download path with AssetControl,
 * so Open also queues image downloads. Lookups return null while the map is closed. Each Data
 * tracks a PaymentCount that callers update, and IsValid compares it against BuyCount inside the
 * display term.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using static Ext.Unity3D.Cdn.WWWFile;

using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;
using com.quaretra.project.app.util;

namespace com.quaretra.project.app.control.contents
{
    public class CashPurchaseEventDataControl
    {
        #region FIELD

        private const string CLASSNAME = "CashPurchaseEventDataControl";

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
            Map = new Dictionary<short, Data>(Storage<short, CashPurchaseEventData>.Count);
            Storage<short, CashPurchaseEventData>.LinkedListNode node;
            for (node = Storage<short, CashPurchaseEventData>.First; node != null; node = node.Next)
            {
                KeyValuePair<short, CashPurchaseEventData> pair = node.Value;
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

        public static Data GetData(short code)
        {
            Data data;
            // Codes of zero or below are treated as absent and return null without touching the
            // map.
            if (IsOpened && 0 < code && Map.TryGetValue(code, out data))
                return data;
            return null;
        }

        /// <summary>
        /// Scans every entry linearly. It returns an empty array when nothing matches, but null
        /// when the map is closed or diamondCode is negative.
        /// </summary>
        public static Data[] GetDataWithDiamondCode(short diamondCode)
        {
            if (IsOpened && 0 <= diamondCode)
            {
                List<Data> list = new List<Data>();
                var iter = Map.GetEnumerator();
                while (iter.MoveNext())
                {
                    // An exception from one entry is logged as a warning and the scan moves on to
                    // the next entry, so one bad row does not drop the rest.
                    try
                    {
                        Data cashPurchEventData = iter.Current.Value;
                        if (cashPurchEventData.DiamondStoreCode == diamondCode)
                        {
                            list.Add(cashPurchEventData);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e);
                    }
                }
                return list.ToArray();
            }
            return null;
        }

        // Data.
        public class Data
        {
            private CashPurchaseEventData model;

            private DownloadPath productImagePathKo;
            private DownloadPath productImagePathEn;

            public Data(CashPurchaseEventData model)
            {
                this.model = model;
                this.PaymentCount = 0;
                // Only the path for the language active at construction is registered here. The
                // path for the other language is created lazily later but is not registered by
                // this constructor.
                AssetControl.AddDownloadPath(this.ProductImagePath);
            }

            public short Code
            {
                get { return model.code; }
            }

            public ItemCategory PaymentType
            {
                get { return model.paymentCategory; }
            }

            public short DiamondStoreCode
            {
                get { return model.diamondStoreCode; }
            }

            public short BuyCount
            {
                get { return model.buyCount; }
            }

            /// <summary>period when product available for purchase.</summary>
            public Term DisplayTerm
            {
                get
                {
                    // The term is rebuilt by TypeUtility.ToTerm on every access, unlike the cached
                    // term in ExtraNewsControl.Data.
                    return TypeUtility.ToTerm(model, +05, -60);
                }
            }

            /// <summary>Download path of the product explanation image</summary>
            public DownloadPath ProductImagePath
            {
                get
                {
                    // The URL is converted on every access, even when the path below is already
                    // cached.
                    string downloadUri = AssetPathControl.ConvertImageURL(model.productImage, LocaleControl.LanguageBuiltInType.ToString());
                    // Korean gets its own cached path with a "_ko" suffix. Every other language
                    // shares the "_en" path, so switching between two non-Korean languages reuses
                    // the first path built.
                    if (LocaleControl.LanguageBuiltInType == Language.koKR)
                    {
                        if (this.productImagePathKo == null)
                        {
                            this.productImagePathKo = AssetPathControl.ToImagePath(downloadUri, AssetPathControl.PATH_FOLDER_IMAGE_CASH_PURCHASE_EVENT, Code.ToString(), "_ko");
                        }
                        return this.productImagePathKo;
                    }
                    else
                    {
                        if (this.productImagePathEn == null)
                        {
                            this.productImagePathEn = AssetPathControl.ToImagePath(downloadUri, AssetPathControl.PATH_FOLDER_IMAGE_CASH_PURCHASE_EVENT, Code.ToString(), "_en");
                        }
                        return productImagePathEn;
                    }
                }
            }

            /// <summary>
            /// Starts at 0 and is set only from outside this class.
            /// </summary>
            public int PaymentCount { get; set; }

            public bool IsValid(DateTime time)
            {
                // Both conditions must hold. With BuyCount 3, the event is valid at PaymentCount
                // 0-2 and invalid from 3 on. A BuyCount of 0 is never valid.
                return DisplayTerm.Contains(time) && PaymentCount < BuyCount;
            }
        }

        #endregion
    }
}
