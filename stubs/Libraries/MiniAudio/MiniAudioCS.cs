// Stand-in for the MiniAudioCS native audio engine (miniaudio wrapper): plays nothing, but each voice keeps a playback
// position that advances with a real clock, so the play scene's audio sync works. Sound lengths are read from WAV headers.
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class MiniAudioCS
{
	const int STATE_PLAYING = 101;
	const int STATE_PAUSED = 102;

	public struct SoundInfo
	{
		public float secTimeLength;
	}

	class Voice
	{
		public MiniAudioCS sound;
		public int uniqueKey;
		public int state;
		public float volume;
		public bool looping;
		public double position;		// seconds, at clockStart
		public double clockStart;

		public double Sec
		{
			get
			{
				double sec = (STATE_PLAYING == state) ? position + (clock.Elapsed.TotalSeconds - clockStart) : position;
				return (looping && 0.0f < sound.Info.secTimeLength) ? sec % sound.Info.secTimeLength : sec;
			}
		}
	}

	static readonly object sync = new object();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static readonly List<Voice> voices = new List<Voice>();
	static int lastUniqueKey;

	public string Uri { get; private set; }
	public SoundInfo Info { get; private set; }
	public int Handle { get; private set; } = -1;
	public int UniqueKey { get; private set; } = -1;

	#region Engine
	public static void StartUp(Action<string> log, Action<string> warning, Action<string> error)
	{
		log("MiniAudioCS stand-in: no sound output, playback clock only");
	}

	public static void CleanUp()
	{
		StopAll();
	}

	public static void Update(float deltaTime)
	{
		lock (sync)
		{
			for (int i = 0; i < voices.Count; ++i)
			{
				Voice v = voices[i];
				if (null != v && STATE_PLAYING == v.state && !v.looping && v.sound.Info.secTimeLength <= v.Sec)
				{
					voices[i] = null;
				}
			}
		}
	}

	public static void Reset()
	{
		StopAll();
	}

	public static void StopAll()
	{
		lock (sync)
		{
			voices.Clear();
		}
	}

	public static void mina_restore()
	{
	}
	#endregion

	#region Sound
	public static MiniAudioCS OpenOneshot(string uri, bool isStream = true)
	{
		byte[] bytes = Libraries.UriReader.ReadAllBytes(uri);
		var sound = new MiniAudioCS();
		sound.Uri = uri;
		// A file that is not WAV gets length 0, so Update drops its voice at once, unless it
		// loops. miniaudio itself also decodes and plays formats such as MP3 and FLAC.
		sound.Info = new SoundInfo { secTimeLength = WavSeconds(bytes) };
		return sound;
	}

	// Length of a RIFF/WAVE file in seconds (data size / byte rate); 0 for anything else.
	static float WavSeconds(byte[] b)
	{
		if (b.Length < 12 || "RIFF" != System.Text.Encoding.ASCII.GetString(b, 0, 4) || "WAVE" != System.Text.Encoding.ASCII.GetString(b, 8, 4))
		{
			return 0.0f;
		}
		int byteRate = 0;
		for (int p = 12; p + 8 <= b.Length; )
		{
			string id = System.Text.Encoding.ASCII.GetString(b, p, 4);
			int size = BitConverter.ToInt32(b, p + 4);
			if ("fmt " == id)
			{
				byteRate = BitConverter.ToInt32(b, p + 16);
			}
			else if ("data" == id)
			{
				return (0 < byteRate) ? (float)size / byteRate : 0.0f;
			}
			p += 8 + size + (size & 1);
		}
		return 0.0f;
	}

	/// <summary>
	/// Pan is dropped and volume is only stored, so no loudness is ever applied. The engine being
	/// imitated mixes the voice and outputs its sound.
	/// </summary>
	public int Play(float volume = 1.0f, float pan = 0.5f, float start = 0.0f, bool bLooping = false)
	{
		lock (sync)
		{
			var v = new Voice { sound = this, uniqueKey = ++lastUniqueKey, state = STATE_PLAYING, volume = volume, looping = bLooping, position = start, clockStart = clock.Elapsed.TotalSeconds };
			int handle = voices.IndexOf(null);
			if (0 > handle)
			{
				handle = voices.Count;
				voices.Add(v);
			}
			else
			{
				voices[handle] = v;
			}
			Handle = handle;
			UniqueKey = v.uniqueKey;
			return handle;
		}
	}

	public void Close()
	{
		lock (sync)
		{
			for (int i = 0; i < voices.Count; ++i)
			{
				if (null != voices[i] && this == voices[i].sound)
				{
					voices[i] = null;
				}
			}
		}
	}
	#endregion

	#region Voice
	static Voice Find(int handle)
	{
		return (0 <= handle && handle < voices.Count) ? voices[handle] : null;
	}

	// 0 when the handle still plays the voice with that key, -1 otherwise.
	public static int mina_is_valid(int handle, int uniqueKey)
	{
		lock (sync)
		{
			Voice v = Find(handle);
			return (null != v && uniqueKey == v.uniqueKey) ? 0 : -1;
		}
	}

	public static int GetUniqueKey(int handle)
	{
		lock (sync)
		{
			Voice v = Find(handle);
			return (null != v) ? v.uniqueKey : -1;
		}
	}

	// 101 playing, 102 paused, -1 no voice.
	public static int GetState(int handle)
	{
		lock (sync)
		{
			Voice v = Find(handle);
			return (null != v) ? v.state : -1;
		}
	}

	public static float GetSecTime(int handle)
	{
		lock (sync)
		{
			Voice v = Find(handle);
			return (null != v) ? (float)v.Sec : 0.0f;
		}
	}

	public static void SetSecTime(int handle, float sec)
	{
		lock (sync)
		{
			Voice v = Find(handle);
			if (null != v)
			{
				v.position = sec;
				v.clockStart = clock.Elapsed.TotalSeconds;
			}
		}
	}

	public static void Pause(int handle)
	{
		lock (sync)
		{
			Voice v = Find(handle);
			if (null != v && STATE_PLAYING == v.state)
			{
				v.position = v.Sec;
				v.state = STATE_PAUSED;
			}
		}
	}

	public static void Resume(int handle)
	{
		lock (sync)
		{
			Voice v = Find(handle);
			if (null != v && STATE_PAUSED == v.state)
			{
				v.clockStart = clock.Elapsed.TotalSeconds;
				v.state = STATE_PLAYING;
			}
		}
	}

	public static void Stop(int handle)
	{
		lock (sync)
		{
			if (null != Find(handle))
			{
				voices[handle] = null;
			}
		}
	}

	public static float GetVolume(int handle)
	{
		lock (sync)
		{
			Voice v = Find(handle);
			return (null != v) ? v.volume : 0.0f;
		}
	}

	public static void SetVolume(int handle, float volume)
	{
		lock (sync)
		{
			Voice v = Find(handle);
			if (null != v)
			{
				v.volume = volume;
			}
		}
	}
	#endregion
}
