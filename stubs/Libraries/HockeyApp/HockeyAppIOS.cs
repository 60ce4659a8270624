// Stand-in for the HockeyApp IOS crash-reporting SDK: nothing is sent; it only logs a line when it is set up.
using System;

public class HockeyAppIOS
{
	public delegate bool VerifyLogCallback(string logString, string stackTrace, UnityEngine.LogType type);

	static HockeyAppIOS ptr;

	public static HockeyAppIOS Ptr
	{
		get
		{
			if (null == ptr)
			{
				ptr = new HockeyAppIOS();
				UnityEngine.Debug.Log("HockeyAppIOS stand-in: crash reports are not sent");
			}
			return ptr;
		}
	}

	public Func<string> DeveloperCommendHandler;
	public VerifyLogCallback VerifyLogHandler;
	public Func<Exception, bool> VerifyExceptHandler;
}
