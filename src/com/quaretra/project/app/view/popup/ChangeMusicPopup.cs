/*
 * Builds the album item from Params. On Ok it asks SuperstarLeagueControl to change the music
 * while the loading indicator runs.
 */
using UnityEngine;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.util;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
	// Changes today's star-league practice music; Ok asks the server for another music.
	public class ChangeMusicPopup : Popup
	{
		public class Params : Popup.Params
		{
			public AlbumStarItemView.Params itemParams;
			public MusicPreviewAssist preview;
		}

		#region SerializeField
		[SerializeField] private AlbumStarItemView album = null;
		#endregion

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			album.Refresh(param.itemParams, false);
		}

		protected override bool OnClickOverride(GameObject go)
		{
			// Cancel passes straight through.
			if (!retBuffer.isOk)
				return true;

			var param = (Params)paramBuffer;
			// Ok stays disabled while the request is out.
			BtnOkEnable = false;
			LoadingIndicator.Active();
			SuperstarLeagueControl.ChangeMusic((result, changedMusic) =>
			{
				LoadingIndicator.Complete();
				// The preview plays only on success and only when a preview was given; the popup
				// closes either way.
				if (result == API_RESULT.Ok && param.preview != null)
					param.preview.PlayPreview(SuperstarLeagueControl.Music.TodayMusicData);
				Close();
			});
			// Returns false here; closing comes from the reply callback instead.
			return false;
		}
	}
}
