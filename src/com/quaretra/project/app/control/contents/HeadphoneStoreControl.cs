/*
 * Loads every HeadphoneStoreData entry from Storage, without device filtering, into a static Map
 * of Data wrappers keyed by code. It keeps a DisplayList, ordered by Index, of the entries whose
 * display term contains the current time. Open must run before Find or UpdateDisplayList return
 * anything: it clears earlier state, fills Map and builds the list once. Entries outside their
 * term are simply left out of DisplayList, so the only way to pick up one that later enters its
 * term is to call UpdateDisplayList again. Each Data queues its product image for download when
 * created.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using static Ext.Unity3D.Cdn.WWWFile;
using com.quaretra.project.app.util;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents
{
    public class HeadphoneStoreControl
    {
        private const string CLASSNAME = "HeadphoneStoreControl";

        public static Boolean IsOpened { get; private set; }
        public static Dictionary<short, HeadphoneStoreControl.Data> Map { get; private set; }
        public static Ext.Collection.AntiGC.FastArray<HeadphoneStoreControl.Data> DisplayList { get; private set; }

        public static void Open()
        {
            // Resetting first prevents Add from throwing on keys left over from an earlier Open.
            Close();

            IsOpened = true;
            Map = new Dictionary<short, HeadphoneStoreControl.Data>(Storage<short, HeadphoneStoreData>.Count);
            var node = Storage<short, HeadphoneStoreData>.First;
            while (node != null)
            {
                var info = node.Value;
                node = node.Next;
                HeadphoneStoreControl.Data data = new HeadphoneStoreControl.Data(info.Value);
                // Dictionary.Add throws on a repeated key, ending Open with IsOpened true and Map
                // partly filled.
                Map.Add(info.Key, data);
            }
            UpdateDisplayList();
        }

        public static void Close()
        {
            // The guard lets Open call Close even when nothing is open.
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
			// Null when closed or when the code is not in Map.
			if (IsOpened && Map.TryGetValue(code, out data))
				return data;

			return null;
		}

        /// <summary>
        /// A new DisplayList replaces the old one on each call, so references held elsewhere keep
        /// the previous contents; does nothing while closed.
        /// </summary>
        public static void UpdateDisplayList()
        {
            if (IsOpened)
            {
                var list = new List<HeadphoneStoreControl.Data>();
                var enumerator = Map.GetEnumerator();
                while (enumerator.MoveNext())
                {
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
                // Ascending by Index; ties may come out in either order because List.Sort is not
                // stable.
                list.Sort((l, r) => 
                {
                    if(l.Index < r.Index)
                        return -1;
                    else if(l.Index > r.Index)
                        return 1;
                    else
                        return 0;
                });

                // All entries are checked against this single instant.
                var time = TimeControl.CurrentTime;
                DisplayList = new Ext.Collection.AntiGC.FastArray<HeadphoneStoreControl.Data>(list.Count);	
                for (int i = 0; i < list.Count; i++)
                {
                    try 
                    {
                        HeadphoneStoreControl.Data data = list[i];
                        if (data.IsDisplayed(time))
                        {
                            DisplayList.Add(data);
                        }
                    }
                    catch (Exception ex) 
                    {
                        Debug.LogWarning(ex);
                        // i is the sorted-list position of the entry that threw, not its code.
                        Debug.LogWarning("IDX:" + i);
                    }
                }
            }
        }

		public class Data
		{
			private HeadphoneStoreData model;

            public Data (HeadphoneStoreData model)
			{
				this.model = model;
                // Code, used inside ProductImagePath, reads model, so model must be set first; the
                // image queued is for the language active now.
                AssetControl.AddDownloadPath(ProductImagePath);
			}

			public short Code 
			{
                get
                {
                    return this.model.code;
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
			public int Price 
			{
                get
                {
                    return this.model.price;
                }
			}
			public string EventCode 
			{
                get
                {
                    return this.model.eventCode;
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
            /// The converted URL is used only to fill an empty cache. KO and all other languages
            /// have one cache each, so a switch between two non-KO languages keeps the first path.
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
																	          AssetPathControl.PATH_FOLDER_IMAGE_STORE_HEADPHONE,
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
		                                                                      AssetPathControl.PATH_FOLDER_IMAGE_STORE_HEADPHONE,
		                                                                      Code.ToString(), 
				                                                              "_en");
                        }
			            return productImagePathEn;
                    }
	            }
            }

			public bool IsDisplayed(DateTime now)
			{ 
				// DisplayTerm comes from ToTerm on every call, using the model's current values.
				return this.DisplayTerm.Contains(now);
			}
		}
    }
}
