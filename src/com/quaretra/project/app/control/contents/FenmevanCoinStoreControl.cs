/*
 * Loads every FenmevanCoinStoreData entry from Storage, with no device filter, into a static Map
 * of Data wrappers, and splits them into a display list and a hide list. Open clears earlier
 * state, fills Map and calls UpdateDisplayList, which sorts by Index and assigns each entry to
 * DisplayList or HideList depending on whether its display term contains TimeControl.CurrentTime.
 * IsUpdateDisplayList lets a caller poll whether any hidden entry has entered its term, which is
 * the cue to run UpdateDisplayList again. Close nulls Map and both lists. Each Data queues its
 * large product image for download when created.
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
	public class FenmevanCoinStoreControl
	{
		private const string CLASSNAME = "FenmevanCoinStoreControl";

		public static bool IsOpened { get; private set; }
		/// <summary>
		/// Keyed by int although Storage keys are short; each key is widened implicitly when added.
		/// </summary>
		public static Dictionary<int, FenmevanCoinStoreControl.Data> Map { get; private set; }
		public static Ext.Collection.AntiGC.FastArray<FenmevanCoinStoreControl.Data> DisplayList { get; private set; }
		public static Ext.Collection.AntiGC.FastArray<FenmevanCoinStoreControl.Data> HideList { get; private set; }

		public static void Open()
		{
			// Clearing first means repeated Open calls rebuild instead of adding to the old Map.
			Close();

			IsOpened = true;
			Map = new Dictionary<int, FenmevanCoinStoreControl.Data>(Storage<short, FenmevanCoinStoreData>.Count);
			var node = Storage<short, FenmevanCoinStoreData>.First;
			while (node != null)
			{
				var info = node.Value;
				node = node.Next;
				var data = new FenmevanCoinStoreControl.Data(info.Value);
				// Dictionary.Add throws on a repeated key, leaving IsOpened true with a partial
				// Map.
				Map.Add(info.Key, data);
			}
			UpdateDisplayList();
		}

		/// <summary>
		/// Every sorted entry ends up in exactly one of the two lists unless an exception skips it;
		/// a call while closed leaves both lists untouched.
		/// </summary>
		public static void UpdateDisplayList()
		{
            if (IsOpened)
            {
                var list = new List<FenmevanCoinStoreControl.Data>();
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
                // Ascending by Index; List.Sort is not stable, so ties may appear in either order.
                list.Sort((l, r) => 
                {
                    if(l.Index < r.Index)
                        return -1;
                    else if(l.Index > r.Index)
                        return 1;
                    else
                        return 0;
                });

                // One snapshot so all entries are split against the same instant.
                var time = TimeControl.CurrentTime;
                DisplayList = new Ext.Collection.AntiGC.FastArray<FenmevanCoinStoreControl.Data>(list.Count);	
                // Entries outside their term at that instant go here, whether their term has not
                // begun yet or has already ended.
                HideList = new Ext.Collection.AntiGC.FastArray<FenmevanCoinStoreControl.Data>(list.Count);
                for (int i = 0; i < list.Count; i++)
                {
                    try 
                    {
                        FenmevanCoinStoreControl.Data data = list[i];
                        if (data.IsDisplayed(time))
                        {
                            DisplayList.Add(data);
                        }
                        else 
                        {
                            HideList.Add(data);
                        }
                    }
                    catch (Exception ex) 
                    {
                        Debug.LogWarning(ex);
                        // i is the position in the sorted list, not the Map key.
                        Debug.LogWarning("IDX:" + i);
                    }
                }
            }
		}

        /// <summary>
        /// Only HideList is examined: the method returns true as soon as one hidden entry's term
        /// contains the current time. Entries in DisplayList whose term has since ended are not
        /// detected. While closed HideList is null, so the result is false.
        /// </summary>
        public static bool IsUpdateDisplayList()
        {
            if (HideList == null)
                return false;

            var time = TimeControl.CurrentTime;
            for (int i = 0; i < HideList.Count; i++)
            {
                FenmevanCoinStoreControl.Data data = HideList[i];
                if (data.IsDisplayed(time))
                {
                    return true;
                }
            }
            return false;
        }

		public static void Close()
		{
			// No-op unless open, so Open can call it safely before loading.
			if(IsOpened)
			{
				IsOpened = false;
				Map = null;
                DisplayList = null;
                HideList = null;
			}
		}

        /// <summary>
        /// Values are matched by position, 0 to 2, when ItemType casts the model's raw itemType.
        /// </summary>
        public enum SpecialItemType { THEME_CHANGER, MATERIAL_CARD, SELECT_CARD }
		
		public class Data
		{
			private FenmevanCoinStoreData model;

            public Data(FenmevanCoinStoreData model)
            {
                this.model = model;
                // Only the large image is queued here; the small image path is built the first
                // time ProductSmallImagePath is read.
                AssetControl.AddDownloadPath(ProductImagePath);
            }
		
			public short Code 
			{
                get
                {
                    return model.code;
                }
            }

			public Term DisplayTerm
			{
				get
				{
					return TypeUtility.ToTerm(model, 0, 0);
				}
			}


            public int ItemDetailCode
            {
				get
				{
					return model.itemDetailCode;
				}
            }

            public SpecialItemType ItemType
            {
				get
				{
					// The cast is not checked, so a raw value outside 0 to 2 becomes an unnamed
					// SpecialItemType instead of throwing.
					return (SpecialItemType)model.itemType;
				}
            }
			public int Index 
			{
                get
                {
                    return this.model.index;
                }
			}
		
			public short Quantity
			{
				get
				{
					return this.model.quantity;
				}
			}

			public short BonusQuantity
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

			public string Description
			{
				get
				{
					// Resolved through LocaleControl on every read, so the text follows the locale
					// in effect at that moment.
					return LocaleControl.GetString(this.model.description);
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
            /// The converted URL is recomputed on each read but used only to fill an empty cache.
            /// KO has its own cache, while all other languages share the "_en" one, so the first
            /// non-KO language's path stays cached.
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
																	          AssetPathControl.PATH_FOLDER_IMAGE_STORE_FENMEVAN_COIN,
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
		                                                                      AssetPathControl.PATH_FOLDER_IMAGE_STORE_FENMEVAN_COIN,
		                                                                      Code.ToString(), 
				                                                              "_en");
                        }
			            return productImagePathEn;
                    }
	            }
            }

            DownloadPath productSmallImagePathKo;
            DownloadPath productSmallImagePathEn;
            /// <summary>
            /// Same caching as ProductImagePath but with "_ko_s"/"_en_s" suffixes and the model's
            /// productSmallImage, in the same store folder.
            /// </summary>
            public DownloadPath ProductSmallImagePath
            {
	            get
	            {
		            var path = AssetPathControl.ConvertImageURL(this.model.productSmallImage,
                                                                LocaleControl.LanguageBuiltInType.ToString());

                    if (LocaleControl.LanguageBuiltInType == LocaleControl.LanguageBuiltInTypes.KO)
                    {
			            if(productSmallImagePathKo == null)
			            {
				            productSmallImagePathKo = AssetPathControl.ToImagePath(path,
																				   AssetPathControl.PATH_FOLDER_IMAGE_STORE_FENMEVAN_COIN,
		                                                                           Code.ToString(), 
				                                                                   "_ko_s");
                        }
			            return productSmallImagePathKo;
                    }
                    else
                    {
			            if(productSmallImagePathEn == null)
			            {
				            productSmallImagePathEn = AssetPathControl.ToImagePath(path,
		                                                                           AssetPathControl.PATH_FOLDER_IMAGE_STORE_FENMEVAN_COIN,
		                                                                           Code.ToString(), 
				                                                                   "_en_s");
                        }
			            return productSmallImagePathEn;
                    }
	            }
            }

            /// <summary>
            /// Only a term whose EndAt is exactly DateTime.MaxValue counts as unlimited; any other
            /// end value makes this true.
            /// </summary>
            public bool IsTimeLimit
            {
                get
                {
                    if (DisplayTerm.EndAt != DateTime.MaxValue)
                        return true;
                    else
                        return false;
                }
            }

			public bool IsDisplayed (DateTime now)
			{ 
				// DisplayTerm is rebuilt from the model on every call.
				return this.DisplayTerm.Contains(now);
			}
		}
	}
}
