/*
 * Holds the special store offers for this build's target device and decides which ones show. Open
 * keeps only rows whose targetDevice equals VersionControl.TargetDevice. Increase counts trigger
 * actions per place and action type, and GetDataList returns the offers that are ready now, sorted
 * by index. An offer is ready when it is still available, its counted actions have reached the
 * table's actionCount, it has shown fewer than the table's dayCount times today, and the current
 * time is inside its display term. The counters exist only in the Data objects, so Open and Close
 * discard them.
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
	/// <summary> The real-money popup store: an offer shows once its trigger action was done often enough, a few times a day. </summary>
	public class SpecialStoreControl
	{
		private const string CLASSNAME = "SpecialStoreControl";

		public static Boolean IsOpened { get; private set; }
		public static Dictionary<short, SpecialStoreControl.Data> Map { get; private set; }

		public static void Open()
		{
			// Close runs first, so a reopen builds fresh Data and ActionCount, DayCount and
			// IsAvailable start over.
			Close();

			IsOpened = true;
			Map = new Dictionary<short, SpecialStoreControl.Data>(Storage<short, SpecialStoreData>.Count);
			var node = Storage<short, SpecialStoreData>.First;
			while (node != null)
			{
				var info = node.Value;
				node = node.Next;
				// Rows for other devices never enter Map, so Find returns null for their codes.
				if (info.Value.targetDevice == VersionControl.TargetDevice)
				{
					Map.Add(info.Key, new SpecialStoreControl.Data(info.Value));
				}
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

		public static Data Find(int code)
		{
			Data data;
			// The int code is narrowed to the short key; before Open, or when no row has the code,
			// the result is null.
			if (IsOpened && Map.TryGetValue((short)code, out data))
				return data;

			return null;
		}

		/// <summary> Counts one trigger action done at a place of the game. </summary>
		public static void Increase(PrintSight printSight, ActionType actionType)
		{
			if (!IsOpened)
				return;

			// Every offer with the same place and action gets the count, so one action can advance
			// several offers at once.
			foreach (Data data in Map.Values)
			{
				if (data.PrintSight == printSight && data.ActionType == actionType)
				{
					data.ActionCount += 1;
				}
			}
		}

		/// <summary> The offers to show now, in list order. </summary>
		public static List<Data> GetDataList()
		{
			var list = new List<Data>();
			if (!IsOpened)
				return list;

			// The time is read once, so every offer is judged against the same moment.
			var time = TimeControl.CurrentTime;
			foreach (Data data in Map.Values)
			{
				if (data.IsReady(time))
				{
					list.Add(data);
				}
			}
			// Sorting happens after filtering; offers with equal indexes may come out in any
			// order.
			list.Sort((l, r) => l.Index.CompareTo(r.Index));
			return list;
		}

		public class Data
		{
			private SpecialStoreData model;
			/// <summary>
			/// The day that dayCount belongs to, compared against TimeControl.CurrentDay to reset
			/// the count lazily.
			/// </summary>
			private long day;
			private int dayCount;

			public Data(SpecialStoreData model)
			{
				this.model = model;
				// Offers start available, and callers switch this off.
				IsAvailable = true;
				AssetControl.AddDownloadPath(ProductImagePath);
			}

			public short Code
			{
				get { return model.code; }
			}

			public string Sku
			{
				get { return model.sku; }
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

			public double Price
			{
				get { return model.price; }
			}

			public string CurrencyCode
			{
				get { return model.currencyCode; }
			}

			public string AnalyticsData
			{
				get { return model.analyticsData; }
			}

			public string Subject
			{
				get { return LocaleControl.GetString(model.subject); }
			}

			public string Description
			{
				get { return LocaleControl.GetString(model.description); }
			}

			public string DetailDescription
			{
				get { return LocaleControl.GetString(model.detailDescription); }
			}

			public PrintSight PrintSight
			{
				get { return model.printSight; }
			}

			public ActionType ActionType
			{
				get { return model.actionType; }
			}

			/// <summary> False once bought, or when the server says the offer is closed. </summary>
			public bool IsAvailable { get; set; }

			/// <summary> Trigger actions counted since the offer last showed. </summary>
			public int ActionCount { get; set; }

			/// <summary> Times the offer showed today. </summary>
			public int DayCount
			{
				get
				{
					// On a new day the count resets to 0 before it is returned, e.g. an offer
					// shown twice yesterday reads 0 today.
					if (day != TimeControl.CurrentDay)
					{
						day = TimeControl.CurrentDay;
						dayCount = 0;
					}
					return dayCount;
				}
				set
				{
					// Setting the count stamps today's day, so the next read does not reset it.
					day = TimeControl.CurrentDay;
					dayCount = value;
				}
			}

			DownloadPath productImagePathKo;
			DownloadPath productImagePathEn;
			public DownloadPath ProductImagePath
			{
				get
				{
					var path = AssetPathControl.ConvertImageURL(model.productImage, LocaleControl.LanguageBuiltInType.ToString());

					// Same language rule as the rhythm point store: Korean uses "_ko" and every
					// other language uses "_en".
					if (LocaleControl.LanguageBuiltInType == BuiltInLanguage.Type.ko)
					{
						if (productImagePathKo == null)
						{
							productImagePathKo = AssetPathControl.ToImagePath(path, AssetPathControl.PATH_FOLDER_IMAGE_STORE_SPECIAL, Code.ToString(), "_ko");
						}
						return productImagePathKo;
					}

					if (productImagePathEn == null)
					{
						productImagePathEn = AssetPathControl.ToImagePath(path, AssetPathControl.PATH_FOLDER_IMAGE_STORE_SPECIAL, Code.ToString(), "_en");
					}
					return productImagePathEn;
				}
			}

			public bool IsDisplayed(DateTime now)
			{
				return DisplayTerm.Contains(now);
			}

			public bool IsReady(DateTime now)
			{
				// Example: with a table actionCount of 3 and dayCount of 2, an offer with
				// ActionCount 3 and DayCount 1 is ready inside its term, while at DayCount 2 it
				// waits for the next day. The && checks stop early, so the DayCount getter (which
				// may reset the count) runs only when the earlier checks pass.
				return IsAvailable && model.actionCount <= ActionCount && DayCount < model.dayCount && IsDisplayed(now);
			}
		}
	}
}
