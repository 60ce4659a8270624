// Stand-in for the SEQ native library's SEQTempo struct (one tempo of a chart), filled by SeqContext from its plain text chart.
using System.Runtime.InteropServices;

namespace SEQ
{
	[StructLayout(LayoutKind.Sequential)]
	public struct SEQTempo
	{
		public float bpm;
		public float tickPerSec;
		public float secPerBeat;
	}
}
