/*
 * Asks the user to confirm clearing old sound and music-image files, showing the total space they
 * use. The same file arrays are used both to size the popup and for deletion, so the size shown
 * matches what is removed. The callback gets true once deletion finishes and false on cancel.
 */
using UnityEngine;
using System.IO;

using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.control;

namespace com.quaretra.project.app.scene
{
	public class ClearDataAssist
	{
		public delegate void CompleteCallback(bool isOk);
		CompleteCallback completeCallback;


		public static void Open(CompleteCallback callback = null)
		{
			if (ClearDataAssist.Instance == null)
				ClearDataAssist.Instance = new ClearDataAssist();

			ClearDataAssist.Instance.Start(callback);
		}

		public static void Close()
		{
			ClearDataAssist.Instance = null;
		}



		static ClearDataAssist Instance = null;

		
		void Complete(bool clear)
		{
			if (this.completeCallback != null)
				this.completeCallback(clear);
			this.completeCallback = null;
		}


		void Start(CompleteCallback callback)
		{
			this.completeCallback = callback;

			ClearDataPopup.Params p = new ClearDataPopup.Params();
			p.icon = LocaleControl.GetString(21700024);
			p.title = LocaleControl.GetString(21700025);
			p.message = LocaleControl.GetString(21700026);
			p.btnOkText = LocaleControl.GetString(21700027);

			// Both settings are doubled before being passed as bounds; the image folder is
			// filtered with the same sound-based bounds.
			int baseSoundFile = SystemControl.BaseSoundFile * 2;
			int saveSoundFile = SystemControl.SaveSoundFile * 2;
			FileInfo[] soundFileArray = AssetControl.GetFileInfoOld(AssetControl.PATH_FOLDER_SOUND, baseSoundFile, saveSoundFile);
			FileInfo[] imageFileArray = AssetControl.GetFileInfoOld(AssetPathControl.PATH_FOLDER_IMAGE_MUSIC.ToString(), baseSoundFile, saveSoundFile);

			p.clearMemorySize = AssetControl.GetFileSize(soundFileArray);
			p.clearMemorySize += AssetControl.GetFileSize(imageFileArray);
			p.clearText = LocaleControl.GetString(21600004);

			ViewControl.OpenPopup("Custom/Popup_Clear_Data", p, delegate (Popup pop, Popup.Result btn)
			{
				if (btn.isOk)
				{
					SoundFx.Play(AssetControl.SOUND_SELECT);

					LoadingIndicator.Active();
					// Deletion runs as a coroutine task; its success flag is ignored, and true is
					// reported either way.
					CoroutineTaskManager.AddTask(AssetControl.DeleteFile(soundFileArray, imageFileArray, delegate (bool success)
					{
						LoadingIndicator.Complete();
						Complete(true);
					}));

					
				}
				else
					Complete(false);
			});
		}
	}
}
