// Stand-in for the analytics SDK behind TrackingControl: every event is written to the log, nothing is sent.
using UnityEngine;

namespace com.quaretra.project.app.control
{
	/// <summary>
	/// Writes analytics calls to the Unity log under a "[Tracking]" prefix and sends nothing; the
	/// only state is the version from Open and whether a session is open.
	/// </summary>
	public static class TrackingControl
	{
		/// <summary>
		/// Set by Open so that the later Close and session entries log the same app version; it
		/// stays null until Open has run.
		/// </summary>
		static string version;
		/// <summary>
		/// StartSession and EndSession each log only when they change this flag, so repeated calls
		/// add no duplicate entries.
		/// </summary>
		static bool isSession;

		public static void Open(string appVersion)
		{
			version = appVersion;
			Log("Open", appVersion);
			// Open starts a session at once, so a StartSession called after Open logs nothing
			// until EndSession runs.
			StartSession();
		}

		public static void Close()
		{
			// The session ends before the close entry, so the log reads EndSession then Close;
			// with no open session only Close is logged.
			EndSession();
			Log("Close", version);
		}

		public static void StartSession()
		{
			if (isSession == false)
			{
				isSession = true;
				Log("StartSession", version);
			}
		}

		public static void EndSession()
		{
			if (isSession == true)
			{
				isSession = false;
				Log("EndSession", version);
			}
		}

		public static void TrackEvent(string category, string action, string label, string subLabel = null, string key1 = null, long value1 = 0, string key2 = null, long value2 = 0, string key3 = null, long value3 = 0)
		{
			// Null keys print as empty text and unused values as 0, e.g. TrackEvent("a", "b", "c")
			// logs "a/b/c/ =0 =0 =0".
			Log("TrackEvent", string.Format("{0}/{1}/{2}/{3} {4}={5} {6}={7} {8}={9}", category, action, label, subLabel, key1, value1, key2, value2, key3, value3));
		}

		public static void TrackPurchase(string sku, string analytics, string currencyCode, double price, int quantity, string transactionId, string skuDetail, string purchaseData, string signature)
		{
			Log("TrackPurchase", string.Format("{0} {1} {2} {3} x{4} tr={5}", sku, analytics, currencyCode, price, quantity, transactionId));
		}

		public static void Retention(string name)
		{
			Log("Retention", name);
		}

		public static void FirstTimeExperience(string name)
		{
			Log("FirstTimeExperience", name);
		}

		public static void SetTargetingData(string key, int value)
		{
			Log("SetTargetingData", string.Format("{0}={1}", key, value));
		}

		public static void SetCustomCohort(int index, string value)
		{
			Log("SetCustomCohort", string.Format("{0}={1}", index, value));
		}

		public static void SetUserLevel(int level)
		{
			Log("SetUserLevel", level.ToString());
		}

		/// <summary>
		/// Every public method goes through here, so each entry has the same prefix, then the kind,
		/// then the text.
		/// </summary>
		static void Log(string kind, string text)
		{
			Debug.Log(string.Format("[Tracking] {0} {1}", kind, text));
		}
	}
}
