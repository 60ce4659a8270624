// Stand-in for the SEQ native sequencer library (libseq): charts are read by SeqContext in a plain text format; this class keeps the library's open/close state and its monotonic clock.
using System.Diagnostics;

namespace SEQ
{
	public static class seq
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();

		public static int seq_open(int contextCount, int sequencerCount, int threadCount)
		{
			return 0;
		}

		public static void seq_close()
		{
		}

		public static ulong seq_platform_time_ms()
		{
			return (ulong)clock.ElapsedMilliseconds;
		}

		internal static double seq_platform_time_sec()
		{
			return clock.Elapsed.TotalSeconds;
		}
	}
}
