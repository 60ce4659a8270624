using System;
using UnityEngine;
using Ext.Unity3D.Cdn;
using com.quaretra.project.app.control.contents;

namespace com.quaretra.project.app.util
{
	// Plays the downloaded preview of the selected music, looping, and fades it out.
	public class MusicPreviewAssist
	{
		private MiniAudioCS sound = null;
		private int handle = -1;
		private float fadeTime = 0f;
		private float fadeStart = -1f;
		private float fadeVolume = 1f;

		public void PlayPreview(MusicControl.Data musicData)
		{
			StopPreview();
			if (musicData == null || !BgmPlayer.IsBgmSound)
				return;

			try
			{
				sound = MiniAudioCS.OpenOneshot(WWWFile.DownloadPath.GetFileInstalledUri(musicData.SoundPreviewDownloadPath));
			}
			catch (Exception)
			{
				// not downloaded yet: no preview
				sound = null;
				return;
			}
			handle = sound.Play(1f, 0.5f, 0f, true);
		}

		public void StopPreview()
		{
			if (sound != null)
			{
				MiniAudioCS.Stop(handle);
				sound.Close();
			}
			sound = null;
			handle = -1;
			fadeStart = -1f;
		}

		public void StopPreviewWithFadeOut(float time)
		{
			if (sound == null)
				return;
			fadeTime = time;
			fadeStart = Time.realtimeSinceStartup;
			fadeVolume = MiniAudioCS.GetVolume(handle);
		}

		// Called each frame: lowers the volume of a fading preview and stops it at the end.
		public void UpdateStopPreviewVolume()
		{
			if (sound == null || fadeStart < 0f)
				return;

			float rate = fadeTime > 0f ? (Time.realtimeSinceStartup - fadeStart) / fadeTime : 1f;
			if (rate >= 1f)
				StopPreview();
			else
				MiniAudioCS.SetVolume(handle, fadeVolume * (1f - rate));
		}
	}
}
