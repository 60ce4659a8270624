/*
 * Input popup that fills in the current e-mail and three headers from its Params on build.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.popup
{
	public class ChangeEmailPopup : InputPopup
	{
		/// <summary>
		/// Hides InputPopup.Params with new; OnBuild casts paramBuffer to this type, so the caller
		/// must pass it.
		/// </summary>
		public new class Params : InputPopup.Params
		{
			public string email;
			public string headerEmail;
			public string headerNewEmail;
			public string headerPassword;
		}

		#region SerializeField
		[SerializeField] private Text email = null;
		[SerializeField] private Text headerEmail = null;
		[SerializeField] private Text headerNewEmail = null;
		[SerializeField] private Text headerPassword = null;
		#endregion

		/// <summary>
		/// Only the new-email and password headers are exposed; the current e-mail and its header
		/// have no accessor.
		/// </summary>
		public Text HeaderNewEmail
		{
			get { return headerNewEmail; }
		}

		public Text HeaderPassword
		{
			get { return headerPassword; }
		}

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			email.text = param.email;
			headerEmail.text = param.headerEmail;
			headerNewEmail.text = param.headerNewEmail;
			headerPassword.text = param.headerPassword;
		}
	}
}
