using System.Collections.Generic;

namespace com.quaretra.project.app
{
	/// <summary>
	/// Sound effects from the built-in soundfx folder over MiniAudioCS, each opened once and played on demand.
	/// </summary>
	public static class SoundFx
	{
		static string folderUrl;
		static readonly Dictionary<string, MiniAudioCS> opened = new Dictionary<string, MiniAudioCS>();

		/// <summary>
		/// Closes whatever was opened under the previous folder before switching.
		/// </summary>
		public static void Create(string builtinSoundFolderUrl)
		{
			Destroy();
			folderUrl = builtinSoundFolderUrl;
		}

		public static void Destroy()
		{
			foreach (MiniAudioCS audio in opened.Values)
			{
				if (audio != null)
				{
					audio.Close();
				}
			}
			opened.Clear();
			folderUrl = null;
		}

		/// <summary> Plays the effect once, if the user wants effects. </summary>
		public static void Play(string name)
		{
			if (BgmPlayer.IsEffectSound == false || folderUrl == null || string.IsNullOrEmpty(name))
			{
				return;
			}
			MiniAudioCS audio;
			if (opened.TryGetValue(name, out audio) == false)
			{
				// A failed open is stored as null too, so the same name is not tried again until
				// Destroy.
				audio = MiniAudioCS.OpenOneshot(folderUrl + name, false);
				opened[name] = audio;
			}
			if (audio != null)
			{
				audio.Play();
			}
		}

		/// <summary> Opens the effect apart for a caller who plays it often and closes it himself. </summary>
		public static MiniAudioCS Optimize(string name, bool isStream)
		{
			if (folderUrl == null || string.IsNullOrEmpty(name))
			{
				return null;
			}
			// Not kept in the opened map, so Destroy does not close it.
			return MiniAudioCS.OpenOneshot(folderUrl + name, isStream);
		}
	}
}
