// Stand-in for the SEQ native library's chart context: reads a chart in the plain text format below (not the native binary
// format) and keeps SEQInfo, SEQTempo and the SEQEvents in unmanaged memory (the code dereferences the pointers), freed on Close.
//
// Chart format (one directive a line, fields separated by blanks):
//   # comment lines start with '#'
//   resolution <ticks per beat>        e.g. resolution 480   (default 480)
//   tempo <beats per minute>           e.g. tempo 120        (default 120)
//   type <int>                         SEQInfo.type (default 0)
//   end <tick>                         optional: tick where the sequence ends (default: two measures after the last note ends)
//   event <tick> <channel> <duration> <objectId> <property>
//                                      one note: channel = lane, duration in ticks (0 = tap note); events in tick order
// Derived: eventId = running index, indexInChannel = index among the events of that channel, tickEnd = tick + duration,
// sec = tick / tickPerSec, secEnd = tickEnd / tickPerSec, tickPerSec = resolution * bpm / 60, secPerBeat = 60 / bpm.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace SEQ
{
	public unsafe class SeqContext
	{
		SEQInfo* info;
		SEQTempo* tempo;
		SEQEvent* events;

		internal int EndTick { get; private set; }

		public SEQInfo* Info
		{
			get { return info; }
		}

		public SEQTempo* GetTempo(int index)
		{
			return tempo + index;
		}

		public SEQEvent* GetEvent(int index)
		{
			return events + index;
		}

		public void OpenFromUri(string uri)
		{
			Close();

			string text = Encoding.UTF8.GetString(Libraries.UriReader.ReadAllBytes(uri));
			int resolution = 480;
			float bpm = 120.0f;
			int type = 0;
			int endTick = -1;
			var list = new List<SEQEvent>();
			var channelCounts = new Dictionary<int, int>();

			foreach (string rawLine in text.Split('\n'))
			{
				string line = rawLine.Trim();
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				switch (f[0])
				{
					case "resolution":
						resolution = int.Parse(f[1], CultureInfo.InvariantCulture);
						break;
					case "tempo":
						bpm = float.Parse(f[1], CultureInfo.InvariantCulture);
						break;
					case "type":
						type = int.Parse(f[1], CultureInfo.InvariantCulture);
						break;
					case "end":
						endTick = int.Parse(f[1], CultureInfo.InvariantCulture);
						break;
					case "event":
						var e = new SEQEvent();
						e.eventId = list.Count;
						e.tick = int.Parse(f[1], CultureInfo.InvariantCulture);
						e.channelId = int.Parse(f[2], CultureInfo.InvariantCulture);
						e.duration = int.Parse(f[3], CultureInfo.InvariantCulture);
						e.objectId = int.Parse(f[4], CultureInfo.InvariantCulture);
						e.property = int.Parse(f[5], CultureInfo.InvariantCulture);
						e.tickEnd = e.tick + e.duration;
						int inChannel;
						channelCounts.TryGetValue(e.channelId, out inChannel);
						e.indexInChannel = inChannel;
						channelCounts[e.channelId] = inChannel + 1;
						list.Add(e);
						break;
					default:
						throw new FormatException("SEQ chart: unknown directive '" + f[0] + "' in " + uri);
				}
			}

			float tickPerSec = resolution * bpm / 60.0f;
			int lastTickEnd = 0;
			info = (SEQInfo*)Marshal.AllocHGlobal(sizeof(SEQInfo));
			tempo = (SEQTempo*)Marshal.AllocHGlobal(sizeof(SEQTempo));
			events = (SEQEvent*)Marshal.AllocHGlobal(sizeof(SEQEvent) * Math.Max(1, list.Count));
			for (int i = 0; i < list.Count; ++i)
			{
				SEQEvent e = list[i];
				e.sec = e.tick / tickPerSec;
				e.secEnd = e.tickEnd / tickPerSec;
				events[i] = e;
				lastTickEnd = Math.Max(lastTickEnd, e.tickEnd);
			}
			info->type = type;
			info->eventCount = list.Count;
			info->resolution = resolution;
			tempo->bpm = bpm;
			tempo->tickPerSec = tickPerSec;
			tempo->secPerBeat = 60.0f / bpm;
			EndTick = 0 <= endTick ? endTick : (lastTickEnd / (resolution * 4) + 2) * resolution * 4;
		}

		public void Close()
		{
			if (info != null)
			{
				Marshal.FreeHGlobal((IntPtr)info);
				Marshal.FreeHGlobal((IntPtr)tempo);
				Marshal.FreeHGlobal((IntPtr)events);
				info = null;
				tempo = null;
				events = null;
			}
		}

		public int SecToTick(float sec)
		{
			return (int)Math.Round(sec * tempo->tickPerSec);
		}

		public float TickToSec(int tick)
		{
			return tick / tempo->tickPerSec;
		}

		public static void OpenJni(string activityClass)
		{
		}

		public static void CloseJni()
		{
		}
	}
}
