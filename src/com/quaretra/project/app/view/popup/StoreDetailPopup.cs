/*
 * Sizes the detail popup to its message text by summing the texts' preferred heights with fixed
 * paddings and the button height. Only when the total exceeds the default height does it grow the
 * contents, move OK below the text and enable vertical scrolling.
 */
namespace com.quaretra.project.app.view.popup
{
	using UnityEngine;
	using UnityEngine.UI;
	using Ext.Unity3D;

	public class StoreDetailPopup : Popup
	{
		[SerializeField] float defaultMessageY = 172;
		[SerializeField] float defaultBtnY = -513;
		[SerializeField] float messagePaddingHeight = 70f;
		[SerializeField] float bottomPaddingHeight = 53f;

		protected override void OnBuild()
		{
			base.OnBuild();

			Popup.Params param = paramBuffer;

			float messagesHeight = 0f;
			for (int i = 0; i < this.messageText.Length; i++)
				messagesHeight += this.messageText[i].preferredHeight;

			float contentsHeight = defaultMessageY + messagesHeight + messagePaddingHeight + btnOk.rectTransform.sizeDelta.y + bottomPaddingHeight;
			// For example, 172 + 300 of text + 70 + a 100 button + 53 gives 695, which puts OK at
			// -(695 - 100 - 53) = -542.
			float c = -(contentsHeight - btnOk.rectTransform.sizeDelta.y - bottomPaddingHeight);

			bool isPaddingHeight = contentsHeight > ContentsDefaultHeight;
			this.ContentsHeight = isPaddingHeight ? contentsHeight : this.ContentsDefaultHeight;
			this.btnOk.transform.SetLocalPositionY(isPaddingHeight ? c : defaultBtnY);
			this.scroller.vertical = isPaddingHeight;
		}
	}
}
