/*
 * Shows one reward: an icon from sprites or a CDN image, the amount, and up to two bonus lines.
 * When the reward can be used now, Ok becomes a use button and Cancel is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.popup
{
	public class RewardPopup : Popup
	{
		/// <summary>
		/// Member order is the sprite index in itemSprites, from Unlock at 0 to ThemeChanger at 7.
		/// </summary>
		public enum TYPE
		{
			Unlock,
			Diamond,
			RhythmPoint,
			Headphone,
			DalomCoin,
			MaterialCard,
			SelectCard,
			ThemeChanger,
		}

		public class Bonus
		{
			public bool isValid;
			public int bonus;
			public string text;
		}

		public class Params : Popup.Params
		{
			public TYPE type;
			public int value;
			public Bonus burningTime;
			public Bonus comeback;
			public WWWFile.DownloadPath itemPath;
			// text of the Ok button when the reward can be used at once (the Cancel button keeps it)
			public string btnUseText;
			public bool isStore;
		}

		#region SerializeField
		[SerializeField] private Image itemIcon = null;
		[SerializeField] private SpritesComponent itemSprites = null;
		[SerializeField] private RawImage itemImage = null;
		[SerializeField] private Text value = null;
		[SerializeField] private Text burningTimeText = null;
		[SerializeField] private Text comebackText = null;
		#endregion

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;

			// A download path takes the place of the sprite icon, so only one of the two is
			// active.
			itemIcon.gameObject.SetActive(param.itemPath == null);
			if (itemSprites)
				itemIcon.sprite = itemSprites.GetSprite((int)param.type);
			itemImage.gameObject.SetActive(param.itemPath != null);
			if (param.itemPath != null)
				WWWManaged.SetCdnTexture(itemImage, param.itemPath);

			// Unlock shows no amount, though the text is still set; 1500, for example, is written
			// as 1,500.
			value.gameObject.SetActive(param.type != TYPE.Unlock);
			value.text = param.value.ToString("#,0");

			RefreshBonus(burningTimeText, param.burningTime);
			RefreshBonus(comebackText, param.comeback);

			// In the store, or with no use text, Cancel is hidden and Ok keeps its text.
			bool canUse = param.btnUseText != null && !param.isStore;
			if (canUse)
				BtnOkString = param.btnUseText;
			BtnCancelVisible = canUse;
		}

		private void RefreshBonus(Text text, Bonus bonus)
		{
			bool visible = bonus != null && bonus.isValid;
			text.gameObject.SetActive(visible);
			if (visible)
				text.text = string.Format(bonus.text, bonus.bonus);
		}
	}
}
