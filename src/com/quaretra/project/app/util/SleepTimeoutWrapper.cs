// Stands in for Unity's Screen.sleepTimeout (the headless engine has no screen to dim): the setting is kept here.
namespace com.quaretra.project.app.util
{
	/// <summary> Screen sleep: never while playing, the system's setting elsewhere. </summary>
	public static class SleepTimeoutWrapper
	{
		/// <summary> Values of Unity's SleepTimeout. </summary>
		public const int NEVER_SLEEP = -1;
		public const int SYSTEM_SETTING = -2;

		static int wanted = SYSTEM_SETTING;

		/// <summary> The value the screen uses now (Screen.sleepTimeout). </summary>
		public static int SleepTimeout { get; private set; } = SYSTEM_SETTING;

		public static void SetNeverSleep()
		{
			wanted = NEVER_SLEEP;
			SleepTimeout = wanted;
		}

		public static void SetSystemSetting()
		{
			wanted = SYSTEM_SETTING;
			SleepTimeout = wanted;
		}

		/// <summary> Per frame: puts the wanted value back if the device changed it (after a resume). </summary>
		public static void UpdateSystemSetting()
		{
			if (SleepTimeout != wanted)
			{
				SleepTimeout = wanted;
			}
		}
	}
}
