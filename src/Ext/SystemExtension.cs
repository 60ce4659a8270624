using System;

namespace Ext
{
	/////////////////////////////////////////////////////////////////////////////
	// SystemExtension: date helpers
	/////////////////////////////////////////////////////////////////////////////
	public static class SystemExtension
	{
		static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		// the date that means "no date"
		public static readonly DateTime DateNone = DateTime.MinValue;

		public static DateTime MsToDateTime(this long ms)
		{
			return Epoch.AddMilliseconds(ms).ToLocalTime();
		}

		public static long DateTimeToUnixTimeMs(this DateTime time)
		{
			return (long)(time.ToUniversalTime() - Epoch).TotalMilliseconds;
		}
	}
}
