// Stand-in for the Unity engine: Time from a real clock, sampled once per frame by PlayerLoop.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch startup = Stopwatch.StartNew();
		static double loopStart;
		static double frameStart = -1;
		static float frameTime;
		static float frameDelta;

		/// <summary>
		/// With no timeScale in this stub, time and unscaledTime always match, as do the two
		/// deltas.
		/// </summary>
		public static float time
		{
			get { return frameTime; }
		}

		public static float deltaTime
		{
			get { return frameDelta; }
		}

		public static float unscaledTime
		{
			get { return frameTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return frameDelta; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)startup.Elapsed.TotalSeconds; }
		}

		public static int frameCount
		{
			get { return PlayerLoop.frame; }
		}

		internal static void BeginFrame()
		{
			double now = startup.Elapsed.TotalSeconds;
			if (frameStart < 0) { loopStart = now; frameStart = now; }
			frameDelta = (float)(now - frameStart);
			frameStart = now;
			frameTime = (float)(now - loopStart);
		}

		internal static void Restart()
		{
			frameStart = -1;
			frameTime = 0f;
			frameDelta = 0f;
		}
	}
}
