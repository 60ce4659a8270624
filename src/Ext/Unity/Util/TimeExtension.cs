using System;

namespace Ext.Unity.Util
{
	/////////////////////////////////////////////////////////////////////////////
	// TimeExtension: unix time in milliseconds to DateTime
	/////////////////////////////////////////////////////////////////////////////
	public static class TimeExtension
	{
		public static DateTime MsToDateTime(this long ms)
		{
			return SystemExtension.MsToDateTime(ms);
		}
	}
}
