/*
 * Lays out the popup's message texts as a vertical list after the base build, then sets
 * ContentsHeight from the last text's position and height.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.popup
{
	public class DebugPopup : Popup
	{
		[SerializeField]
		private float itemPadding;

		protected override void OnBuild()
		{
			base.OnBuild();

			var y = 0f;

			for(int i=0 ; i<this.MessageTextCount ; ++i)
			{
				if(i == 0)
					continue;

				// Each text goes below the previous one by that one's preferred height plus
				// itemPadding; e.g. previous at y -40, height 60, padding 10 puts this one at
				// -110.
				y = this.messageText[i-1].rectTransform.anchoredPosition.y - (this.messageText[i-1].preferredHeight+this.itemPadding);
				this.messageText[i].rectTransform.anchoredPosition = new Vector2(0, y);

			}

			var text = this.messageText[this.MessageTextCount - 1];
			this.ContentsHeight = 190 + -text.rectTransform.anchoredPosition.y + text.preferredHeight + 250;
		}
	}
}
