/*
 * Keeps a static table of card store entries from Storage<short, CardStoreData> and a
 * time-filtered, Index-ordered list of the ones to show. Open discards earlier state and wraps
 * every stored record in a Data object keyed by its storage key. It then calls UpdateDisplayList,
 * which copies the wrapped entries, sorts them by Index and keeps only those whose display term
 * contains the current time. Each Data queues its product image for download when created. Find
 * and UpdateDisplayList only act while open, and Close drops both collections.
 */
namespace com.quaretra.project.app.control.contents
{
    using System;
    using System.Collections.Generic;

    using Ext.Collection.AntiGC;
    using Ext.Unity3D.Cdn;

    using com.quaretra.project.app.util;
    using com.quaretra.project.client.model.asset;
    using com.quaretra.project.client.model.type;
    using com.quaretra.project.client.storage;

    using UnityEngine;

    //--------------------------------------------------
    public class CardStoreControl
    {
        //--------------------------------------------------
        private const string CLASSNAME = "CardStoreControl";

        //--------------------------------------------------
        public class Data
        {
            /// <summary>
            /// Wrapped record. All properties read through to it on each access.
            /// </summary>
            private CardStoreData model;

            //--------------------------------------------------
            private WWWFile.DownloadPath productImagePathKo;
            /// <summary>
            /// Per-language cached image paths. ko uses the Korean slot and every other language
            /// uses the English one; each is filled once and reused.
            /// </summary>
            private WWWFile.DownloadPath productImagePathEn;

            //--------------------------------------------------

            public Data (CardStoreData model)
            {
                this.model = model;

                // Calling the getter here caches the path for the current language and hands it to
                // AssetControl for download at creation time.
                AssetControl.AddDownloadPath (ProductImagePath);
            }

            //--------------------------------------------------

            public short Code
            {
                get { return model.code; }
            }

            //--------------------------------------------------

            public Term DisplayTerm
            {
                // Evaluated through TypeUtility.ToTerm on each read, not stored.
                get { return TypeUtility.ToTerm (model, 5, -5); }
            }

            //--------------------------------------------------

            public int Index
            {
                // Sort key for DisplayList, in ascending order.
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
                    // Resolved on every call but only used when the slot for the current language
                    // is still empty.
                    var url = AssetPathControl.ConvertImageURL (model.productImage, LocaleControl.LanguageBuiltInType.ToString ());

                    // Example: Code 7 with ko builds the path with name "7" and suffix "_ko" under
                    // the card store folder. Any other language uses "_en".
                    if (LocaleControl.LanguageBuiltInType == BuiltInLanguage.Type.ko)
                    {
                        if (productImagePathKo == null)
                        {
                            productImagePathKo = AssetPathControl.ToImagePath (url, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD, Code.ToString (), "_ko");
                        }

                        return productImagePathKo;
                    }

                    if (productImagePathEn == null)
                    {
                        productImagePathEn = AssetPathControl.ToImagePath (url, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD, Code.ToString (), "_en");
                    }

                    return productImagePathEn;
                }
            }

            //--------------------------------------------------

            public bool IsDisplayed (DateTime now)
            {
                // The caller supplies the time, so a whole list can be judged against one instant.
                return DisplayTerm.Contains (now);
            }
        }

        //--------------------------------------------------

        public static bool IsOpened { get; private set; }

        //--------------------------------------------------

        public static Dictionary<short, Data> Map { get; private set; }

        /// <summary>
        /// The subset of Map shown now, in Index order. It is rebuilt by UpdateDisplayList and is
        /// null after Close.
        /// </summary>
        public static FastArray<Data> DisplayList { get; private set; }

        //--------------------------------------------------

        public static void Open ()
        {
            // Clears prior state so repeated Open calls rebuild from Storage.
            Close ();

            IsOpened = true;

            Map = new Dictionary<short, Data> (Storage<short, CardStoreData>.Count);

            // Walks Storage as a linked list of key/value nodes.
            var it = Storage<short, CardStoreData>.First;

            while (it != null)
            {
                var keyPair = it.Value;
                // Advances to the next node before building the Data, so the rest of the loop body
                // uses only the node already read.
                it = it.Next;

                var data = new Data (keyPair.Value);

                // Keyed by the storage key, not by Data.Code. Add throws ArgumentException on a
                // repeated key.
                Map.Add (keyPair.Key, data);
            }

            // The display list is derived from Map, so it is built last.
            UpdateDisplayList ();
        }

        //--------------------------------------------------

        public static void Close ()
        {
            if (IsOpened)
            {
                IsOpened = false;

                Map       = null;
                DisplayList = null;
            }
        }

        //--------------------------------------------------

        public static Data Find (short code)
        {
            Data data;

            // Short-circuits when closed, because Map is null then.
            if (IsOpened && Map.TryGetValue (code, out data))
            {
                return data;
            }

            return null;
        }

        //--------------------------------------------------

        public static void UpdateDisplayList ()
        {
            // Does nothing while closed, leaving DisplayList null. Calling it again while open
            // rebuilds the list against the time at that call.
            if (IsOpened)
            {
                var temp = new List<Data> ();

                var enumerator = Map.GetEnumerator ();

                // A failure reading one entry is logged and skipped, so one bad entry does not
                // stop the rebuild.
                while (enumerator.MoveNext ())
                {
                    try
                    {
                        var data = enumerator.Current.Value;
                        temp.Add (data);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning (e);
                    }
                }

                #region Temp sort with index

                // Ascending by Index. List.Sort is not stable, so entries with equal Index may
                // come out in any order.
                temp.Sort (delegate (Data l, Data r) { return l.Index < r.Index ? -1 : l.Index > r.Index ? 1 : 0; });

                #endregion

                // Reading the time once also means every entry is judged against the same instant.
                var now = TimeControl.CurrentTime; // PerformanceUpdate : 매번 now 접근하면 no alloc 플랫폼에서 성능이 저하됨.

                // Capacity fits every sorted entry, even though only displayed ones are added.
                DisplayList = new FastArray<Data> (temp.Count);

                for (var i = 0; i < temp.Count; i++)
                {
                    try
                    {
                        var slot = temp[i];

                        // Entries outside their display term are dropped. A thrown exception is
                        // logged with the position i in the sorted list, and the remaining entries
                        // are still processed.
                        if (slot.IsDisplayed (now))
                        {
                            DisplayList.Add (slot);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning (e);
                        Debug.LogWarning ("IDX:" + i);
                    }
                }
            }
        }
    }
}
