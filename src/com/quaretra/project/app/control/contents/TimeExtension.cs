using System;

namespace com.quaretra.project.app.control.contents
{
	public static class TimeExtension
	{
		/// <summary> Unix time in milliseconds to local DateTime. </summary>
		public static DateTime MsToDateTime(long ms)
		{
			return Ext.SystemExtension.MsToDateTime(ms);
		}
	}
}
