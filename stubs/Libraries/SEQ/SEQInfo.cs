// Stand-in for the SEQ native library's SEQInfo struct (chart header), filled by SeqContext from its plain text chart.
using System.Runtime.InteropServices;

namespace SEQ
{
	[StructLayout(LayoutKind.Sequential)]
	public struct SEQInfo
	{
		public int type;
		public int eventCount;
		public int resolution;
	}
}
