/*
 * Builds the rhythm point store from the loaded RhythmPointStoreData table. Open wraps each row in
 * a Data keyed by its code, then UpdateDisplayList derives the shown list, sorted by index and
 * filtered by each row's display term at TimeControl.CurrentTime. Map and DisplayList are null
 * before Open and after Close, so readers must check IsOpened first. Building each Data also
 * registers its product image with AssetControl for download.
 */
using System;
using System.Collections.Generic;

using static Ext.Unity3D.Cdn.WWWFile;
using com.quaretra.project.app.util;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents
{
	public class RhythmPointStoreControl
	{
		private const string CLASSNAME = "RhythmPointStoreControl";

		public static Boolean IsOpened { get; private set; }
		public static Dictionary<short, RhythmPointStoreControl.Data> Map { get; private set; }
		public static Ext.Collection.AntiGC.FastArray<RhythmPointStoreControl.Data> DisplayList { get; private set; }

		public static void Open()
		{
			// Close runs first so a second Open rebuilds from the current table instead of keeping
			// old entries.
			Close();

			IsOpened = true;
			Map = new Dictionary<short, RhythmPointStoreControl.Data>(Storage<short, RhythmPointStoreData>.Count);
			var node = Storage<short, RhythmPointStoreData>.First;
			while (node != null)
			{
				var info = node.Value;
				node = node.Next;
				// Dictionary.Add throws if two rows share a key.
				Map.Add(info.Key, new RhythmPointStoreControl.Data(info.Value));
			}
			// The list reflects the time of this call; a later UpdateDisplayList call is needed to
			// pick up products whose term has started or ended.
			UpdateDisplayList();
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
				DisplayList = null;
			}
		}

		public static void UpdateDisplayList()
		{
			if (IsOpened)
			{
				var list = new List<RhythmPointStoreControl.Data>(Map.Values);
				// Sorts by Index, ascending; List.Sort is not stable, so rows with equal indexes
				// may come in any order.
				list.Sort((l, r) => l.Index.CompareTo(r.Index));

				var time = TimeControl.CurrentTime;
				// The capacity is the row count, which is the most rows that can pass the term
				// filter.
				DisplayList = new Ext.Collection.AntiGC.FastArray<RhythmPointStoreControl.Data>(list.Count);
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].IsDisplayed(time))
					{
						DisplayList.Add(list[i]);
					}
				}
			}
		}

		public class Data
		{
			private RhythmPointStoreData model;

			public Data(RhythmPointStoreData model)
			{
				this.model = model;
				// Reading ProductImagePath here registers the image path for the built-in language
				// in effect when the row is built.
				AssetControl.AddDownloadPath(ProductImagePath);
			}

			public short Code
			{
				get { return model.code; }
			}

			public Term DisplayTerm
			{
				get { return TypeUtility.ToTerm(model, 5, -5); }
			}

			public int Index
			{
				get { return model.index; }
			}

			public int Quantity
			{
				get { return model.quantity; }
			}

			public int Price
			{
				get { return model.price; }
			}

			public string EventCode
			{
				get { return model.eventCode; }
			}

			public string AnalyticsData
			{
				get { return model.analyticsData; }
			}

			DownloadPath productImagePathKo;
			DownloadPath productImagePathEn;
			public DownloadPath ProductImagePath
			{
				get
				{
					// The URL is converted on every read; only the resulting DownloadPath is
					// cached, once per language variant.
					var path = AssetPathControl.ConvertImageURL(model.productImage, LocaleControl.LanguageBuiltInType.ToString());

					// Korean gets its own "_ko" path, and every other built-in language shares the
					// "_en" path.
					if (LocaleControl.LanguageBuiltInType == BuiltInLanguage.Type.ko)
					{
						if (productImagePathKo == null)
						{
							productImagePathKo = AssetPathControl.ToImagePath(path, AssetPathControl.PATH_FOLDER_IMAGE_STORE_RHYTHM_POINT, Code.ToString(), "_ko");
						}
						return productImagePathKo;
					}

					if (productImagePathEn == null)
					{
						productImagePathEn = AssetPathControl.ToImagePath(path, AssetPathControl.PATH_FOLDER_IMAGE_STORE_RHYTHM_POINT, Code.ToString(), "_en");
					}
					return productImagePathEn;
				}
			}

			public bool IsDisplayed(DateTime now)
			{
				// The caller supplies the time, so a whole list can be tested against one time
				// read.
				return DisplayTerm.Contains(now);
			}
		}
	}
}
