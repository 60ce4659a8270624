// Stand-in for the Unity engine: Application (paths set by the host or a test, platform, log event, Quit).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string data = AppContext.BaseDirectory;
		static string streaming = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		static string persistent = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static void SetPaths(string dataPath, string streamingAssetsPath, string persistentDataPath)
		{
			data = dataPath;
			streaming = streamingAssetsPath;
			persistent = persistentDataPath;
			PlayerPrefs.Unload();
		}

		public static string dataPath
		{
			get { return data; }
		}

		public static string streamingAssetsPath
		{
			get { return streaming; }
		}

		public static string persistentDataPath
		{
			get { return persistent; }
		}

		public static string temporaryCachePath
		{
			get { return Path.Combine(persistent, "cache"); }
		}

		public static RuntimePlatform platform
		{
			// Always LinuxPlayer here, whatever the host runs on; Unity reports the platform
			// actually running.
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static string version { get; set; } = "1.0.0";

		public static bool isPlaying
		{
			// Always true here; Unity gives false in the Editor outside Play mode.
			get { return true; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		// True once the code has called Quit; the host ends its loop on it.
		public static bool quitRequested { get; private set; }

		public static void OpenURL(string url)
		{
			// Only logs the URL, where Unity opens it.
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			quitRequested = true;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null) handler(condition, stackTrace, type);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}
}
