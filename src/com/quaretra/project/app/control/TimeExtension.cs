using System;

namespace com.quaretra.project.app.control
{
	public static class TimeExtension
	{
		static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary> Unix time in milliseconds to local DateTime. </summary>
		public static DateTime MsToDateTime(this long ms)
		{
			return Epoch.AddMilliseconds(ms).ToLocalTime();
		}

		/// <summary> DateTime to unix time in milliseconds. </summary>
		public static long DateTimeToUnixTimeMs(this DateTime time)
		{
			return (long)(time.ToUniversalTime() - Epoch).TotalMilliseconds;
		}
	}
}
