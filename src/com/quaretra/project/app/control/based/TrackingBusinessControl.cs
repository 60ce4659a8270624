// Stand-in for the business analytics sends: every value is written to the log, nothing is sent.
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.control.based
{
	/// <summary>
	/// Writes business values to the Unity log under a "[TrackingBusiness]" prefix; the card grade
	/// counts are read from InventoryControl.CardMap at call time.
	/// </summary>
	public static class TrackingBusinessControl
	{
		public static void SendProvideList(List<ProvideControl.Data> provideList, string eventName, string analytics)
		{
			// A null list logs nothing, and an empty list also logs nothing because the loop body
			// never runs.
			if (provideList == null)
			{
				return;
			}
			for (int i = 0; i < provideList.Count; ++i)
			{
				ProvideControl.Data data = provideList[i];
				// One entry per provided item, e.g. eventName "Attend" with a quantity of 3 ends
				// in "x3".
				Log("Provide", string.Format("{0} {1} {2} x{3}", eventName, analytics, data.ItemType, data.Quantity));
			}
		}

		/// <summary>
		/// The caller's name becomes the entry kind, so one method serves several differently named
		/// events.
		/// </summary>
		public static void SendDiamond(string name, int value)
		{
			Log(name, value.ToString());
		}

		public static void SendRhythmPoint(string name, int value)
		{
			Log(name, value.ToString());
		}

		public static void SendHeadphone(string name, int value)
		{
			Log(name, value.ToString());
		}

		public static void SendFenmevanCoin(string name, int value)
		{
			Log(name, value.ToString());
		}

		public static void SendBuyInvenExpand(CardInvenExpandStoreControl.Data data)
		{
			Log("BuyInvenExpand", data.Code.ToString());
		}

		public static void SendExpasionInventory(int freeSlots)
		{
			Log("ExpasionInventory", freeSlots.ToString());
		}

		public static void SendHaveCard(string name, int count)
		{
			Log(name, count.ToString());
		}

		public static void SendHaveCard_R()
		{
			// The count is taken when called, so it reflects the inventory at that moment rather
			// than when a card was gained.
			Log("haveCard_R", CountGrade(CardGrade.R).ToString());
		}

		public static void SendHaveCard_S()
		{
			Log("haveCard_S", CountGrade(CardGrade.S).ToString());
		}

		public static void SendCardBook(CardBookControl.Info info)
		{
			// A null info logs "none" instead of calling ToString on null.
			Log("CardBook", info == null ? "none" : info.ToString());
		}

		public static void SendLeagueResult(LeagueWeeklyClass leagueClass, LeagueWeeklyClass updateClass)
		{
			Log("LeagueResult", string.Format("{0} -> {1}", leagueClass, updateClass));
		}

		/// <summary>
		/// Walks every card in the inventory on each call; it returns 0 when no card has the grade.
		/// </summary>
		static int CountGrade(CardGrade grade)
		{
			int count = 0;
			foreach (InventoryControl.CardItem item in InventoryControl.CardMap.Values)
			{
				if (item.Grade == grade)
				{
					++count;
				}
			}
			return count;
		}

		static void Log(string name, string text)
		{
			Debug.Log(string.Format("[TrackingBusiness] {0} {1}", name, text));
		}
	}
}
