/*
 * Shows the fee to enter a star league play: the currency icon and the price.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.popup
{
	public class StarLeagueFeePlayPopup : Popup
	{
		public class Params : Popup.Params
		{
			// 3: rhythm point, otherwise diamond (CommonCodes.STARLEAGUE_PLAY_FEE_TYPE)
			public int PaymentType;
			public int price;
		}

		private const int PAYMENT_RHYTHM_POINT = 3;

		#region SerializeField
		[SerializeField] private Image payIcon = null;
		[SerializeField] private SpritesComponent payIconSprites = null;
		[SerializeField] private Text price = null;
		#endregion

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			if (payIconSprites)
				payIcon.sprite = payIconSprites.GetSprite(param.PaymentType == PAYMENT_RHYTHM_POINT ? 1 : 0);
			price.text = param.price.ToString("#,0");
		}
	}
}
