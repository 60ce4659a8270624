/*
 * Builds a static table of the store entries held in Storage<short, CardInvenExpandStoreData>,
 * wrapping each stored record in a Data object. Open discards any earlier state, wraps every
 * record, keys it by its CurrentExpandCount, and picks the entry for count 0 as First. Find and
 * First are only usable between Open and Close. Each Data queues its large and small product image
 * paths with AssetControl as soon as it is created. Its other properties read straight through to
 * the model.
 */
namespace com.quaretra.project.app.control.contents
{
    using System;
    using System.Collections.Generic;

    using Ext.Unity3D.Cdn;

    using com.quaretra.project.app.util;
    using com.quaretra.project.client.model.asset;
    using com.quaretra.project.client.model.type;
    using com.quaretra.project.client.storage;

    //--------------------------------------------------
    public class CardInvenExpandStoreControl
    {
        //--------------------------------------------------
        private const string CLASSNAME = "CardInvenExpandStoreControl";

        //--------------------------------------------------
        public class Data
        {
            /// <summary>
            /// Source record. Every property below reads from it on each access, so values follow
            /// whatever the record holds.
            /// </summary>
            private CardInvenExpandStoreData model;

            //--------------------------------------------------

            private WWWFile.DownloadPath productImagePathKo;
            /// <summary>
            /// Cached paths, one per language slot. The Korean slot serves only
            /// BuiltInLanguage.Type.ko and the English slot serves every other language; each is
            /// built on first need and then reused.
            /// </summary>
            private WWWFile.DownloadPath productImagePathEn;

            /// <summary>
            /// Same caching scheme for the small product image, with its own suffixes.
            /// </summary>
            private WWWFile.DownloadPath productSmallImagePathKo;
            private WWWFile.DownloadPath productSmallImagePathEn;

            //--------------------------------------------------

            public Data (CardInvenExpandStoreData model)
            {
                this.model = model;

                // Reading both getters here builds and caches the paths for the language active at
                // construction. It also queues them for download, so images are requested as soon
                // as Open wraps the record.
                AssetControl.AddDownloadPath (ProductImagePath);
                AssetControl.AddDownloadPath (ProductSmallImagePath);
            }

            //--------------------------------------------------

            public short Code
            {
                get { return model.code; }
            }

            //--------------------------------------------------

            public Term DisplayTerm
            {
                // Calls TypeUtility.ToTerm on every read rather than caching the result, so the
                // term always reflects the current model.
                get { return TypeUtility.ToTerm (model, 5, -5); }
            }

            //--------------------------------------------------

            public int Index
            {
                get { return model.index; }
            }

            public int Quantity
            {
                get { return model.quantity; }
            }

            public int BonusQuantity
            {
                get { return model.bonusQuantity; }
            }

            //--------------------------------------------------

            public ItemCategory PaymentType
            {
                get { return model.paymentCategory; }
            }

            public int Price
            {
                get { return model.price; }
            }

            /// <summary>
            /// Used by Open as the dictionary key, so it must differ across all stored records.
            /// </summary>
            public int CurrentExpandCount
            {
                get { return model.currentExpandCount; }
            }

            //--------------------------------------------------

            public string EventCode
            {
                get { return model.eventCode; }
            }

            public string AnalyticsData
            {
                get { return model.analyticsData; }
            }

            public WWWFile.DownloadPath ProductImagePath
            {
                get
                {
                    // The URL is resolved on every call, but it only matters the first time a
                    // language slot is filled. After that the cached path is returned and this
                    // value is discarded.
                    var url = AssetPathControl.ConvertImageURL (model.productImage, LocaleControl.LanguageBuiltInType.ToString ());

                    // Any language other than ko falls through to the English slot. For example,
                    // with Code 12 in ko the path is built with name "12" and suffix "_ko"; in any
                    // other language the suffix is "_en".
                    if (LocaleControl.LanguageBuiltInType == BuiltInLanguage.Type.ko)
                    {
                        if (productImagePathKo == null)
                        {
                            productImagePathKo = AssetPathControl.ToImagePath (url, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD_INVEN_EXPAND, Code.ToString (), "_ko");
                        }

                        return productImagePathKo;
                    }

                    if (productImagePathEn == null)
                    {
                        productImagePathEn = AssetPathControl.ToImagePath (url, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD_INVEN_EXPAND, Code.ToString (), "_en");
                    }

                    return productImagePathEn;
                }
            }

            public WWWFile.DownloadPath ProductSmallImagePath
            {
                get
                {
                    // Same flow as ProductImagePath. For example, Code 12 in ko gives suffix
                    // "_ko_s", and any other language gives "_en_s".
                    var url = AssetPathControl.ConvertImageURL (model.productSmallImage, LocaleControl.LanguageBuiltInType.ToString ());

                    if (LocaleControl.LanguageBuiltInType == BuiltInLanguage.Type.ko)
                    {
                        if (productSmallImagePathKo == null)
                        {
                            productSmallImagePathKo = AssetPathControl.ToImagePath (url, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD_INVEN_EXPAND, Code.ToString (), "_ko_s");
                        }

                        return productSmallImagePathKo;
                    }

                    if (productSmallImagePathEn == null)
                    {
                        productSmallImagePathEn = AssetPathControl.ToImagePath (url, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD_INVEN_EXPAND, Code.ToString (), "_en_s");
                    }

                    return productSmallImagePathEn;
                }
            }

            //--------------------------------------------------

            public bool IsDisplayed (DateTime now)
            {
                // The caller passes the time, so a batch of checks can share one instant.
                return DisplayTerm.Contains (now);
            }
        }

        //--------------------------------------------------

        public static bool IsOpened { get; private set; }

        //--------------------------------------------------

        public static Dictionary<int, Data> Map { get; private set; }

        public static int DisplayCount { get; private set; }

        public static Data First { get; private set; }

        //--------------------------------------------------

        public static void Open ()
        {
            // Closing first discards the previous Map and First, so Open can be called repeatedly
            // to rebuild from the current Storage contents.
            Close ();

            IsOpened = true;

            // Presized to the stored record count because each record yields one entry.
            Map = new Dictionary<int, Data> (Storage<short, CardInvenExpandStoreData>.Count);

            foreach (var keyValue in Storage<short, CardInvenExpandStoreData>.KeyValues)
            {
                var data = new Data (keyValue.Value);

                // Dictionary.Add throws ArgumentException if two records share a
                // CurrentExpandCount. That aborts Open after IsOpened is already true.
                Map.Add (data.CurrentExpandCount, data);
            }

            if (Map.Count == 0)
            {
                DisplayCount = 0;
            }
            else
            {
                // DisplayCount is only ever 0 or 1 here. First is the record whose
                // CurrentExpandCount is 0, and it is null when no such record exists, even if Map
                // is non-empty.
                DisplayCount = 1;
                First       = Find (0);
            }
        }

        //--------------------------------------------------

        public static void Close ()
        {
            // Guarded so Close does nothing when nothing is open. DisplayCount keeps its last
            // value.
            if (IsOpened)
            {
                IsOpened = false;

                Map       = null;
                First    = null;
            }
        }

        //--------------------------------------------------

        public static Data Find (int count)
        {
            Data data;

            // IsOpened is checked first so Map, which is null after Close, is never dereferenced.
            // A count with no entry also yields null.
            if (IsOpened && Map.TryGetValue (count, out data))
            {
                return data;
            }

            return null;
        }
    }
}
