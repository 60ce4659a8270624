/*
 * OnBuild fills all three step panels at once, and ShowStep switches between them, so only the
 * active panel and buttons change as the user moves. OnClickOverride moves Gift to Input, Next
 * moves Input to Confirm, and No goes back to Input. Only an Ok on Confirm reaches the base click.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.popup
{
	// Sign-up in three steps: the gift offer, the e-mail/password input, the confirmation.
	public class SignUpPopup : InputPopup
	{
		public new class Params : InputPopup.Params
		{
			public string giftTitle;
			public string saveData;
			public string cardPack;
			public string description;
			public string okText;
			public string skipText;
			public string inputTitle;
			public string headerEmail;
			public string headerPassword;
			public string headerRetypePassword;
			public string nextText;
			public string confirmTitle;
			public string confirmMessage0;
			public string confirmMessage1;
			public string yesText;
			public string noText;
		}

		private enum STEP
		{
			Gift,
			Input,
			Confirm,
		}

		#region SerializeField
		[SerializeField] private GameObject giftStep = null;
		[SerializeField] private GameObject inputStep = null;
		[SerializeField] private GameObject confirmStep = null;
		[SerializeField] private Text giftTitle = null;
		[SerializeField] private Text saveData = null;
		[SerializeField] private Text cardPack = null;
		[SerializeField] private Text description = null;
		[SerializeField] private Text inputTitle = null;
		[SerializeField] private Text headerEmail = null;
		[SerializeField] private Text headerPassword = null;
		[SerializeField] private Text headerRetypePassword = null;
		[SerializeField] private Text confirmTitle = null;
		[SerializeField] private Text confirmMessage0 = null;
		[SerializeField] private Text confirmMessage1 = null;
		[SerializeField] private ButtonCache btnNext = null;
		#endregion

		/// <summary>
		/// Starts at Gift, and OnBuild sets it again through ShowStep.
		/// </summary>
		private STEP step = STEP.Gift;

		public Text HeaderEmail
		{
			get { return headerEmail; }
		}

		public Text HeaderPassword
		{
			get { return headerPassword; }
		}

		public Text HeaderRetypePassword
		{
			get { return headerRetypePassword; }
		}

		/// <summary>
		/// Public so code outside can enable Next; within this class it is only ever set to not
		/// interactable.
		/// </summary>
		public ButtonCache BtnNext
		{
			get { return btnNext; }
		}

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			giftTitle.text = param.giftTitle;
			saveData.text = param.saveData;
			cardPack.text = param.cardPack;
			description.text = param.description;
			inputTitle.text = param.inputTitle;
			headerEmail.text = param.headerEmail;
			headerPassword.text = param.headerPassword;
			headerRetypePassword.text = param.headerRetypePassword;
			btnNext.Text = param.nextText;
			// Next starts locked, so OnNext does nothing until something outside sets
			// Interactable.
			btnNext.Interactable = false;
			confirmTitle.text = param.confirmTitle;
			confirmMessage0.text = param.confirmMessage0;
			confirmMessage1.text = param.confirmMessage1;

			ShowStep(STEP.Gift);
		}

		private void ShowStep(STEP next)
		{
			var param = (Params)paramBuffer;
			step = next;

			giftStep.SetActive(step == STEP.Gift);
			inputStep.SetActive(step == STEP.Input);
			confirmStep.SetActive(step == STEP.Confirm);

			// The input step uses only Next, so Ok and Cancel are hidden there, and Next is hidden
			// everywhere else.
			btnOk.gameObject.SetActive(step != STEP.Input);
			btnCancel.gameObject.SetActive(step != STEP.Input);
			btnNext.gameObject.SetActive(step == STEP.Input);
			// Gift uses the ok and skip texts; Confirm gets yes and no, and so do the buttons
			// hidden during Input.
			BtnOkString = step == STEP.Gift ? param.okText : param.yesText;
			BtnCancelString = step == STEP.Gift ? param.skipText : param.noText;
			BtnOkEnable = true;
		}

		protected override bool OnClickOverride(GameObject go)
		{
			switch (step)
			{
			case STEP.Gift:
				if (retBuffer.isOk)
				{
					ShowStep(STEP.Input);
					// Ok on Gift moves on instead of passing; Cancel on Gift is the skip and
					// passes with true.
					return false;
				}
				return true;
			case STEP.Confirm:
				// Ok on Confirm hands over to the base popup's own click handling.
				if (retBuffer.isOk)
					return base.OnClickOverride(go);
				// No returns to Input; nothing resets Next's Interactable, so it stays as it was.
				OnNo();
				return false;
			default:
				// Input falls through here and passes, though its Ok and Cancel are hidden.
				return true;
			}
		}

		// Called by the Next button of the input step.
		public void OnNext(GameObject go)
		{
			if (btnNext.Interactable)
				ShowStep(STEP.Confirm);
		}

		// Back from the confirmation to the input.
		public void OnNo()
		{
			ShowStep(STEP.Input);
		}
	}
}
