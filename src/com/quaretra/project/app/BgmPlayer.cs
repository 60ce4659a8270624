using System.Collections.Generic;

namespace com.quaretra.project.app
{
	/// <summary>
	/// Background music over MiniAudioCS: the playing tracks, the scene's saved track, the user's sound options.
	/// </summary>
	public static class BgmPlayer
	{
		static string folderUrl;
		static readonly List<MiniAudioCS> playing = new List<MiniAudioCS>();

		static string savedName;
		static bool savedLoop = true;
		static float savedVolume = 1.0f;

		/// <summary> User option: background music on. </summary>
		public static bool IsBgmSound { get; set; } = true;
		/// <summary> User option: sound effects on. </summary>
		public static bool IsEffectSound { get; set; } = true;

		public static int Count { get { return playing.Count; } }

		public static void Create(string builtinBgmFolderUrl)
		{
			Destroy();
			folderUrl = builtinBgmFolderUrl;
		}

		public static void Destroy()
		{
			StopAll();
			folderUrl = null;
		}

		/// <summary> Drops the tracks that ended or were closed by someone else. </summary>
		public static void Update()
		{
			for (int i = playing.Count - 1; i >= 0; --i)
			{
				MiniAudioCS audio = playing[i];
				if (audio == null || 0 != MiniAudioCS.mina_is_valid(audio.Handle, audio.UniqueKey))
				{
					playing.RemoveAt(i);
				}
			}
		}

		public static MiniAudioCS GetAt(int index)
		{
			return playing[index];
		}

		public static int FindIndex(string name)
		{
			for (int i = 0; i < playing.Count; ++i)
			{
				if (playing[i] != null && playing[i].Uri != null && playing[i].Uri.EndsWith(name))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Plays a track from the built-in bgm folder.
		/// isSave: it becomes the track PlaySaveBgm plays again; isReuse: a track already playing under this name is returned as it is;
		/// isSingle: every other track stops.
		/// </summary>
		public static MiniAudioCS Play(string name, bool loop, int start, bool isSave, bool isReuse, bool isSingle)
		{
			return Play(name, loop, start, 1.0f, isSave, isReuse, isSingle);
		}

		/// <summary> Plays the track alone (the others stop) at the volume given, if the user wants music. </summary>
		public static void PlaySingle(string name, bool loop = true, float volume = 1.0f, bool isSave = true, bool isReuse = true)
		{
			if (IsBgmSound == false)
			{
				if (isSave)
				{
					Save(name, loop, volume);
				}
				StopAllBgm();
				return;
			}
			Play(name, loop, 0, volume, isSave, isReuse, true);
		}

		/// <summary> Plays the saved track again (after the music option was turned back on). </summary>
		public static void PlaySaveBgm()
		{
			if (string.IsNullOrEmpty(savedName) == false)
			{
				PlaySingle(savedName, savedLoop, savedVolume, true, true);
			}
		}

		/// <summary> Stops every track, keeping the saved one for PlaySaveBgm. </summary>
		public static void StopAllBgm()
		{
			for (int i = 0; i < playing.Count; ++i)
			{
				if (playing[i] != null)
				{
					playing[i].Close();
				}
			}
			playing.Clear();
		}

		/// <summary> Stops every track and forgets the saved one. </summary>
		public static void StopAll()
		{
			StopAllBgm();
			savedName = null;
		}

		public static void PauseAll()
		{
			for (int i = 0; i < playing.Count; ++i)
			{
				if (playing[i] != null)
				{
					MiniAudioCS.Pause(playing[i].Handle);
				}
			}
		}

		public static void ResumeAll()
		{
			for (int i = 0; i < playing.Count; ++i)
			{
				if (playing[i] != null)
				{
					MiniAudioCS.Resume(playing[i].Handle);
				}
			}
		}

		static MiniAudioCS Play(string name, bool loop, int start, float volume, bool isSave, bool isReuse, bool isSingle)
		{
			if (folderUrl == null || string.IsNullOrEmpty(name))
			{
				return null;
			}
			if (isSave)
			{
				Save(name, loop, volume);
			}
			Update();

			MiniAudioCS audio = null;
			int index = FindIndex(name);
			if (isReuse && index != -1)
			{
				audio = playing[index];
				MiniAudioCS.SetVolume(audio.Handle, volume);
			}
			if (isSingle)
			{
				for (int i = playing.Count - 1; i >= 0; --i)
				{
					if (playing[i] != audio)
					{
						if (playing[i] != null)
						{
							playing[i].Close();
						}
						playing.RemoveAt(i);
					}
				}
			}
			if (audio == null)
			{
				audio = MiniAudioCS.OpenOneshot(folderUrl + name, false);
				if (audio == null)
				{
					return null;
				}
				audio.Play(start: start, volume: volume, pan: 0.0f, bLooping: loop);
				playing.Add(audio);
			}
			return audio;
		}

		static void Save(string name, bool loop, float volume)
		{
			savedName = name;
			savedLoop = loop;
			savedVolume = volume;
		}
	}
}
