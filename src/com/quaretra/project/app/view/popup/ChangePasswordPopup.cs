/*
 * Input popup that fills the current, new and retype password headers from its Params on build and
 * exposes all three labels to callers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.popup
{
	public class ChangePasswordPopup : InputPopup
	{
		/// <summary>
		/// Hides InputPopup.Params with new, so the caller must pass this type for OnBuild's cast.
		/// </summary>
		public new class Params : InputPopup.Params
		{
			public string headerPassword;
			public string headerNewPassword;
			public string headerRetypePassword;
		}

		#region SerializeField
		[SerializeField] private Text headerPassword = null;
		[SerializeField] private Text headerNewPassword = null;
		[SerializeField] private Text headerRetypePassword = null;
		#endregion

		public Text HeaderPassword
		{
			get { return headerPassword; }
		}

		public Text HeaderNewPassword
		{
			get { return headerNewPassword; }
		}

		public Text HeaderRetypePassword
		{
			get { return headerRetypePassword; }
		}

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			headerPassword.text = param.headerPassword;
			headerNewPassword.text = param.headerNewPassword;
			headerRetypePassword.text = param.headerRetypePassword;
		}
	}
}
