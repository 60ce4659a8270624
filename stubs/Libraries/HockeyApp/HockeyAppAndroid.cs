// Stand-in for the HockeyApp Android crash-reporting SDK: nothing is sent; it only logs a line when it is set up.
using System;

public class HockeyAppAndroid
{
	public delegate bool VerifyLogCallback(string logString, string stackTrace, UnityEngine.LogType type);

	static HockeyAppAndroid ptr;

	public static HockeyAppAndroid Ptr
	{
		get
		{
			if (null == ptr)
			{
				ptr = new HockeyAppAndroid();
				UnityEngine.Debug.Log("HockeyAppAndroid stand-in: crash reports are not sent");
			}
			return ptr;
		}
	}

	public Func<string> DeveloperCommendHandler;
	public VerifyLogCallback VerifyLogHandler;
	public Func<Exception, bool> VerifyExceptHandler;
}
