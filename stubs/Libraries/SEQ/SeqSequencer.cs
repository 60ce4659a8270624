// Stand-in for the SEQ native library's sequencer: a playback clock over a SeqContext (driven by seq's monotonic clock)
// that reports tick, beat and measure (4 beats a measure) and lists the events in view.
using System;
using System.Collections.Generic;

namespace SEQ
{
	public unsafe class SeqSequencer
	{
		SeqContext context;
		bool isPlaying;
		float sec;
		double clockBase;

		public List<int> ViewEventList { get; private set; } = new List<int>();

		public void Open(SeqContext context, int startTick, int viewCapacity)
		{
			this.context = context;
			ViewEventList = new List<int>(viewCapacity);
			isPlaying = false;
			Tick = startTick;
		}

		public void Close()
		{
			isPlaying = false;
			context = null;
			ViewEventList.Clear();
		}

		public void Play()
		{
			clockBase = seq.seq_platform_time_sec() - sec;
			isPlaying = true;
		}

		public void Pause()
		{
			if (isPlaying)
			{
				sec = (float)(seq.seq_platform_time_sec() - clockBase);
				isPlaying = false;
			}
		}

		public void Stop()
		{
			isPlaying = false;
		}

		// 1 while playing, 0 once the end is reached (the sequencer stops there).
		public int Update()
		{
			if (isPlaying)
			{
				sec = (float)(seq.seq_platform_time_sec() - clockBase);
				if (IsEnd())
				{
					isPlaying = false;
					return 0;
				}
			}
			return 1;
		}

		public bool IsPlaying()
		{
			return isPlaying;
		}

		public bool IsEnd()
		{
			return context.EndTick <= TickReal;
		}

		public float Sec
		{
			get { return sec; }
			set
			{
				sec = value;
				clockBase = seq.seq_platform_time_sec() - value;
			}
		}

		public int Tick
		{
			get { return (int)Math.Floor(TickReal); }
			set { Sec = context.TickToSec(value); }
		}

		public double TickReal
		{
			get { return sec * (double)context.GetTempo(0)->tickPerSec; }
		}

		public float Beat01
		{
			get
			{
				double beat = TickReal / context.Info->resolution;
				return (float)(beat - Math.Floor(beat));
			}
		}

		public float Measure
		{
			get { return (float)(TickReal / (context.Info->resolution * 4)); }
		}

		public float Measure01
		{
			get
			{
				double measure = TickReal / (context.Info->resolution * 4);
				return (float)(measure - Math.Floor(measure));
			}
		}

		// Lists the ids of the events from startEventId on that start at or before tickTo and end at or after tickFrom.
		public bool ViewEvent(int tickFrom, int tickTo, bool append, int startEventId)
		{
			if (!append)
			{
				ViewEventList.Clear();
			}
			for (int i = Math.Max(0, startEventId), e = context.Info->eventCount; i < e; ++i)
			{
				SEQEvent* ev = context.GetEvent(i);
				if (tickTo < ev->tick)
				{
					break;
				}
				if (tickFrom <= ev->tickEnd)
				{
					ViewEventList.Add(i);
				}
			}
			return 0 < ViewEventList.Count;
		}
	}
}
