/*
 * Lets the user pick a profile picture from the artists that have one. It collects those artists
 * and preloads their images behind a loading indicator. It then opens a selection popup whose
 * items, selection marks and optional restore slot are driven by callbacks. OK sends the chosen
 * artist to UserControl.ChangeProfileImage, and cancelling reports the code that was passed to
 * Open.
 */
using System.Collections.Generic;
using UnityEngine;
using Ext.Unity3D;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;


namespace com.quaretra.project.app.scene
{
	public class ChangeProfileAssist
	{
		/// <summary>
		/// Receives whether the profile changed and the artist code now in effect.
		/// </summary>
		public delegate void CompleteCallback(bool isOk, short code);

		private CompleteCallback completeCallback = null;

		/// <summary>
		/// Kept so that a cancel can report the code given to Open.
		/// </summary>
		private short prevArtistCode = -1;

		private static ChangeProfileAssist Instance = null;


		public static void Open(short code, bool isCancellable, CompleteCallback callback = null)
		{
			if(Instance == null)
			{
				Instance = new ChangeProfileAssist();
			}

			Instance.Start(code, isCancellable, callback);
		}

		public static void Close()
		{
			Instance = null;
		}


		private void Complete(bool isOk, short code)
		{
			if(completeCallback != null)
			{
				completeCallback(isOk, code);
			}

			completeCallback = null;
		}


		private void Start(short code, bool isCancellable, CompleteCallback callback)
		{
			prevArtistCode = code;
			completeCallback = callback;

			var param = new ChangeProfilePopup.Params();
			param.icon = LocaleControl.GetString(StringTable.ID.Popup_change_profile_icon);
			param.title = LocaleControl.GetString(StringTable.ID.Popup_change_profile_title);
			param.message = LocaleControl.GetString(StringTable.ID.Popup_change_profile_message);
			param.btnOkText = LocaleControl.GetString(StringTable.ID.Popup_change_profile_btn_ok);
			param.btnCancelText = LocaleControl.GetString(StringTable.ID.Popup_change_profile_btn_cancel);
			param.useBtnX = isCancellable;
			// Non-cancellable mode hides the X button, locks the back button and leaves out the
			// restore slot.
			param.backBtnLock = (isCancellable == false);
			param.isCancellable = isCancellable;

			// Only artists marked as having a profile image are offered. Item indexes refer to
			// this list.
			var artistDataList = new List<ArtistControl.Data>();
			foreach(var pair in ArtistControl.Map)
			{
				var data = pair.Value;
				if(data.IsProfileImage == false)
				{
					continue;
				}

				artistDataList.Add(data);
			}

			var artistData = ArtistControl.Find(code);
			param.itemCount = artistDataList.Count;
			// Set to -1 when the code is unknown or its artist has no profile image, because
			// IndexOf returns -1 for a missing item.
			param.selectedIndex = (artistData == null ? -1 : artistDataList.IndexOf(artistData));
			param.createItemCallback = (pop, index, go) =>
			{
				var comp = go.FindComponent<Profile>("Profile/Profile");
				if(comp != null)
				{
					comp.UpdateFace(artistDataList[index].ProfileImagePath);
				}
			};

			param.selectCallback = (pop, index, go) =>
			{
				SoundFx.Play(AssetControl.SOUND_SELECT);
				if(go != null)
				{
					go.FindObject("Select").SetActive(true);
				}

				if(isCancellable)
				{
					// The restore slot is marked only while the starting choice is selected.
					pop.Restore.transform.FindObject("Select").SetActive(index == param.selectedIndex);
				}

				// OK is enabled for any real index and disabled for -1.
				pop.BtnOkEnable = !(index == -1);
			};

			param.deselectCallback = (pop, index, go) =>
			{
				if(go != null)
				{
					go.FindObject("Select").SetActive(false);
				}

				pop.BtnOkEnable = !(index == -1);
			};

			if(isCancellable)
			{
				param.useRestore = true;
				param.createRestoreCallback = (pop, go) =>
				{
					var comp = go.FindComponent<Profile>("Profile/Profile");
					if(comp != null)
					{
						if(artistData != null)
						{
							comp.UpdateFace(artistData.ProfileImagePath);
						}
						else
						{
							comp.UpdateFace(null);
						}
					}
				};

				param.restoreCallback = (pop, go) =>
				{
					SoundFx.Play(AssetControl.SOUND_SELECT);
					// Restore sets the selection back to the starting index.
					pop.SelectedIndex = param.selectedIndex;
				};
			}

			var pathList = new List<Ext.Unity3D.Cdn.WWWFile.DownloadPath>();
			for(int i = 0; i < artistDataList.Count; i++)
			{
				pathList.Add(artistDataList[i].ProfileImagePath);
			}


			LoadingIndicator.Active();
			// The popup opens only after the listed images have been preloaded.
			AssetControl.PreloadTexture(pathList, () =>
			{
				LoadingIndicator.Complete();
				ViewControl.OpenPopup
				(
						"Custom/Popup_Info_ChangeProfile",
						param,
						(pop, btn) =>
						{
							if(btn.isOk)
							{
								var changeProfilePop = (ChangeProfilePopup)pop;
								int index = changeProfilePop.SelectedIndex;

								// The selected index points into artistDataList.
								RequestChangeProfile(artistDataList[index]);
							}
							else
							{
								Complete(false, prevArtistCode);
							}
						}
				);
			});
		}

		private void RequestChangeProfile(ArtistControl.Data artistData)
		{
			LoadingIndicator.Active();
			UserControl.ChangeProfileImage(artistData, (result) =>
			{
				LoadingIndicator.Complete();

				// Only an Ok result calls Complete, and it reports the new artist's code.
				switch(result)
				{
					case API_RESULT.Ok:
					{
						Complete(true, artistData.Code);
					}

					break;
				}
			});
		}
	}
}
