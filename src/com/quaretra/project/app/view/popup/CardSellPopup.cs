/*
 * Shows the card to sell and its price, both taken from Params.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
	public class CardSellPopup : Popup
	{
		public class Params : Popup.Params
		{
			public CardLargeView.Params cardParam;
			public int price;
		}

		#region SerializeField
		[SerializeField] private CardLargeView card = null;
		[SerializeField] private Text price = null;
		#endregion

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			card.Refresh(param.cardParam);
			// Uses group separators of the current culture, so 12345 becomes 12,345 with a comma
			// separator.
			price.text = param.price.ToString("#,0");
		}
	}
}
