/*
 * Builds the diamond store catalogue from the DiamondStoreData entries in Storage. Only entries
 * whose targetDevice equals VersionControl.TargetDevice are kept, each wrapped in a Data object
 * and stored in a static Map under its storage key. Open clears any earlier state, fills Map, then
 * calls UpdateDisplayList, which sorts the entries by Index and keeps those whose display term
 * contains TimeControl.CurrentTime. IsOpened, Map and DisplayList are shared static state: Find
 * and UpdateDisplayList give nothing until Open has run, and Close nulls both collections. Each
 * Data looks up its cash purchase events and queues its product image for download when built.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using static Ext.Unity3D.Cdn.WWWFile;
using com.quaretra.project.app.util;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents
{
    public class DiamondStoreControl
    {
        private const string CLASSNAME = "DiamondStoreControl";

        public static Boolean IsOpened { get; private set; }
        public static Dictionary<short, DiamondStoreControl.Data> Map { get; private set; }
        public static Ext.Collection.AntiGC.FastArray<DiamondStoreControl.Data> DisplayList { get; private set; }

        public static void Open()
        {
            // Resetting first makes a repeated Open rebuild from scratch instead of adding to the
            // old Map, where Add would throw on the keys already present.
            Close();

            IsOpened = true;
            // Capacity is the full storage count, although the device filter below may keep fewer
            // entries.
            Map = new Dictionary<short, DiamondStoreControl.Data>(Storage<short, DiamondStoreData>.Count);

            var node = Storage<short, DiamondStoreData>.First;
            while (node != null)
            {
                var info = node.Value;
                node = node.Next;
                // Entries for other devices are skipped here, so Find returns null for their codes
                // and they never reach DisplayList.
                if(info.Value.targetDevice == VersionControl.TargetDevice)
                {
                    DiamondStoreControl.Data data = new DiamondStoreControl.Data(info.Value);
                    // Dictionary.Add throws on a repeated key, which would end Open with IsOpened
                    // already true and Map only partly filled.
                    Map.Add(info.Key, data);
                }
            }
            UpdateDisplayList();
        }

        public static void Close()
        {
            // The guard makes Close a no-op when nothing is open, so Open can call it
            // unconditionally.
            if(IsOpened)
            {
                IsOpened = false;
                Map = null;
                DisplayList = null;
            }
        }

        public static Data Find(short code)
        {
            Data data;
            // Returns null both while closed and for codes that are absent, including codes
            // dropped by the device filter.
            if (IsOpened && Map.TryGetValue(code, out data))
                return data;

            return null;
        }

        /// <summary>
        /// Each call replaces DisplayList with a new array, so a caller still holding the previous
        /// reference keeps the old contents; while closed nothing happens and DisplayList stays
        /// null.
        /// </summary>
        public static void UpdateDisplayList()
        {
            if (IsOpened)
            {
                var list = new List<DiamondStoreControl.Data>();
                var enumerator = Map.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // An exception while reading an entry is logged, and only that entry is left
                    // out of the list.
                    try
                    {
	                    var data = enumerator.Current.Value;
	                    list.Add(data);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogWarning(ex);
                    }
                }
                // Ascending by Index, e.g. indexes 3, 1, 2 become 1, 2, 3; List.Sort is not
                // stable, so entries with equal Index can come out in either order.
                list.Sort((l, r) => 
                {
                    if(l.Index < r.Index)
                        return -1;
                    else if(l.Index > r.Index)
                        return 1;
                    else
                        return 0;
                });

                // A single time snapshot means every entry is tested against the same instant
                // during this rebuild.
                var time = TimeControl.CurrentTime;
                DisplayList = new Ext.Collection.AntiGC.FastArray<DiamondStoreControl.Data>(list.Count);	
                for (int i = 0; i < list.Count; i++)
                {
                    try 
                    {
                        DiamondStoreControl.Data data = list[i];
                        if (data.IsDisplayed(time))
                        {
                            DisplayList.Add(data);
                        }
                    }
                    catch (Exception ex) 
                    {
                        Debug.LogWarning(ex);
                        // i is the position in the sorted list, not the Map key, so it identifies
                        // the failing entry only within this call.
                        Debug.LogWarning("IDX:" + i);
                    }
                }
            }
        }

		/// <summary>
		/// Read-only view over one DiamondStoreData row, plus the cash purchase events linked to
		/// its code and cached image download paths.
		/// </summary>
		public class Data
		{
			private DiamondStoreData model;

			public Data (DiamondStoreData model)
			{
				this.model = model;
                // Code reads model, so model must be assigned before this line; Events keeps
                // whatever GetDataWithDiamondCode returned at construction and is not refreshed
                // later.
                Events = CashPurchaseEventDataControl.GetDataWithDiamondCode(Code);
                // Registers the path for the language active at construction time; a later
                // language change does not queue the other language's image.
                AssetControl.AddDownloadPath(ProductImagePath);
			}

			public int DisplayIndex 
			{
				get;
				set;
			}

			public short Code 
			{
                get
                {
                    return model.code;
                }
            }
			public string Sku 
			{
                get
                {
                    return model.sku;
                }
            }

			public Term DisplayTerm 
			{
				get
				{
					return TypeUtility.ToTerm(this.model, 5, -5);
				}
			}
			public int Index 
			{
                get
                {
                    return this.model.index;
                }
			}
			public int Quantity 
			{
                get
                {
                    return this.model.quantity;
                }
			}
			public int BonusQuantity 
			{
                get
                {
                    return this.model.bonusQuantity;
                }
			}
			public Channel TargetDevice 
			{
                get
                {
                    return this.model.targetDevice;
                }
			}
			public double Price 
			{
                get
                {
                    return this.model.price;
                }
			}
			public string CurrencyCode 
			{
                get
                {
                    return this.model.currencyCode;
                }
			}
            public string AnalyticsData
            {
	            get
	            {
		            return model.analyticsData;
	            }
            }

            DownloadPath productImagePathKo;
            DownloadPath productImagePathEn;
            /// <summary>
            /// ConvertImageURL runs on every read, but its result is used only when the cache for
            /// the current branch is empty. KO has its own cache, while every other language shares
            /// the "_en" cache. So after switching between two non-KO languages, the path built for
            /// the first one is still returned.
            /// </summary>
            public DownloadPath ProductImagePath
            {
	            get
	            {
                    var path = AssetPathControl.ConvertImageURL(this.model.productImage,
                                                                LocaleControl.LanguageBuiltInType.ToString());

                    if (LocaleControl.LanguageBuiltInType == LocaleControl.LanguageBuiltInTypes.KO)
                    {
			            if(productImagePathKo == null)
			            {
				            productImagePathKo = AssetPathControl.ToImagePath(path,
																	          AssetPathControl.PATH_FOLDER_IMAGE_STORE_DIAMOND,
		                                                                      Code.ToString(), 
				                                                              "_ko");
                        }
			            return productImagePathKo;
                    }
                    else
                    {
			            if(productImagePathEn == null)
			            {
				            productImagePathEn = AssetPathControl.ToImagePath(path,
		                                                                      AssetPathControl.PATH_FOLDER_IMAGE_STORE_DIAMOND,
		                                                                      Code.ToString(), 
				                                                              "_en");
                        }
			            return productImagePathEn;
                    }
	            }
            }

            public CashPurchaseEventDataControl.Data[] Events { get; private set; }
            /// <summary>
            /// True when at least one linked event is valid at time: with three events and one
            /// valid, checker ends at 1 and the result is true; with no events it is false.
            /// </summary>
            public bool IsEvent(DateTime time)
            {
	            int checker = 0;
	            for(int i = 0; i < Events.Length; i++)
	            {
	            	CashPurchaseEventDataControl.Data data = Events[i];
	            	if(data.IsValid(time) == true)
	            	{
	            		checker++;
	            	}
	            }
	            
	            return 0 < checker;
            }
            /// <summary>
            /// Each linked event whose Code appears in eventDataCodes gets PaymentCount raised once
            /// per appearance, so codes {7, 7} raise event 7 by two; codes with no linked event are
            /// ignored.
            /// </summary>
            public void OnPurchase(short[] eventDataCodes)
            {
	            for(int i = 0; i < Events.Length; i++)
	            {
	            	CashPurchaseEventDataControl.Data data = Events[i];
	            	for(int j = 0; j < eventDataCodes.Length; j++)
	            	{
	            		if(data.Code == eventDataCodes[j])
	            		{
	            			data.PaymentCount++;
	            		}
	            	}
	            }
            }


			/// <summary>
			/// DisplayTerm is rebuilt by ToTerm on every call, so each check reads the model's
			/// current term.
			/// </summary>
			public bool IsDisplayed(DateTime now)
			{ 
				return this.DisplayTerm.Contains(now);
			}
		}
    }
}
