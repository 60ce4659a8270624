// Stand-in for the SEQ native library's SEQEvent struct (one note of a chart), filled by SeqContext from its plain text chart.
using System.Runtime.InteropServices;

namespace SEQ
{
	[StructLayout(LayoutKind.Sequential)]
	public struct SEQEvent
	{
		public int eventId;
		public int channelId;
		public int indexInChannel;
		public int tick;
		public int tickEnd;
		public int duration;
		public int objectId;
		public int property;
		public float sec;
		public float secEnd;
	}
}
