/*
 * Shows a nickname and a profile face with their titles, and hands clicks on either back to the
 * caller. The public Refresh methods let the caller update the popup in place, without rebuilding
 * it, after a change.
 */
namespace com.quaretra.project.app.view.popup
{
	using System;

	using UnityEngine;
	using UnityEngine.UI;

	using Ext.Unity3D.Cdn;

	using com.quaretra.project.app.view.sub;

	public class EditPopup : Popup
	{
		[SerializeField] private Text textNickname;
		[SerializeField] private Text textNickTitle;
		[SerializeField] private Text textProfileTitle;
		[SerializeField] private Profile profile;

		public class Params : Popup.Params
		{
			public string				nickname;
			public string				nicknameTitle;
			public string				profileTitle;
			public WWWFile.DownloadPath		profilePath;

			public System.Action<EditPopup> nicknameClickedCallback;
			public System.Action<EditPopup> profileClickedCallback;
		}

		//--------------------------------------------------------------
		//	Function
		//--------------------------------------------------------------

		protected override void OnBuild()
		{
			base.OnBuild();

			{
				Params param = paramBuffer as Params;

				textNickTitle.text		= param.nicknameTitle;
				textProfileTitle.text	= param.profileTitle;

				// Routed through the same public methods the caller can use later, so the initial
				// values and later updates are shown the same way.
				RefreshNickname(param.nickname);
				RefreshProfile(param.profilePath);
			}
		}

		public void RefreshNickname(string nickname)
		{
			this.textNickname.text = nickname;
		}

		public void RefreshProfile(WWWFile.DownloadPath profilePath)
		{
			this.profile.UpdateFace(profilePath);
		}

		/// <summary>
		/// Passes the popup itself, so the callback can call RefreshNickname or RefreshProfile on
		/// it.
		/// </summary>
		public void OnNicknameClick()
		{
			Params param = paramBuffer as Params;

			if (param.nicknameClickedCallback != null)
			{
				param.nicknameClickedCallback(this);
			}
		}

		public void OnProfileClick()
		{
			Params param = paramBuffer as Params;
			if (param.profileClickedCallback != null)
			{
				param.profileClickedCallback(this);
			}
		}
	}
}
