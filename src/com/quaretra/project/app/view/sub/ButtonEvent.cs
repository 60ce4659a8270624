/*
 * Fills a button's label, its badge sprite and whether a card mark is shown, all through Refresh.
 * RefreshPrice sets only the button's price, so it can be called separately from Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	// A button with an event badge (rating-up / power-up) and a price.
	public class ButtonEvent : View
	{
		#region SerializeField
		[SerializeField] private ButtonCache button = null;
		[SerializeField] private Image badge = null;
		[SerializeField] private GameObject rCardMark = null;
		#endregion

		public void Refresh(string text, Sprite sprite, bool isRCard)
		{
			button.Text = text;
			badge.sprite = sprite;
			rCardMark.SetActive(isRCard);
		}

		public void RefreshPrice(string price)
		{
			button.Price = price;
		}
	}
}
