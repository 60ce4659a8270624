/*
 * Shows a popup with a player's profile face, nickname and a headphone amount, all filled once in
 * OnBuild from Params.
 */
using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D.Cdn;
using Ext.String;

using com.quaretra.project.app;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
	public class TakeHeadphonePopup : Popup
	{
		public class Params : Popup.Params
		{
			public WWWFile.DownloadPath profilePath;
			public string nickname;
			/// <summary>
			/// Shown with a leading plus sign after comma formatting by the ToCommaSeparatedStringI
			/// extension.
			/// </summary>
			public int headphone;
		}

		[SerializeField]
		private Profile profile;
		[SerializeField]
		private UnityEngine.UI.Text nickname;
		[SerializeField]
		private UnityEngine.UI.Text headphone;
	
		protected override void OnBuild()
		{
			base.OnBuild();
			
			var param = (Params)this.paramBuffer;
			
			this.profile.UpdateFace(param.profilePath);
			
			this.nickname.text = param.nickname;
			this.headphone.text = string.Format("+{0}", param.headphone.ToCommaSeparatedStringI(3));
		}
	}
}
