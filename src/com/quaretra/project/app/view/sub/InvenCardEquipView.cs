/*
 * Card equip view: Refresh copies Params into the large card, the group and artist texts, the stat
 * panel, the theme panel and the two button labels. The button handlers raise Cancel or Equip
 * through DoEvent.
 */
using UnityEngine;
using Ext.Unity3D.UI;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	public class InvenCardEquipView : View
	{
		public class Params
		{
			public CardLargeView.Params		cardParams;
			public string					groupName;
			public string					artistName;
			public CardStatInfoView.Params	statParams;
			public int						deltaScore;
			public int						deltaEnergy;
			public string					themeHeader;
			public string					themeName;				
			public CardThemeInfoView.Params	themeParams;
			public string					btnEquipText;
			public string					btnCancelText;
		}

		public enum EVENT
		{
			Cancel, Equip,
		}

        [SerializeField] private CardLargeView          card;
        [SerializeField] private Text                   groupName;
        [SerializeField] private Text                   artistName;
        [SerializeField] private CardStatInfoView       stat;
        [SerializeField] private Text                   themeHeader;
        [SerializeField] private Text                   themeName;
        [SerializeField] private CardThemeInfoView      theme;
        [SerializeField] private ButtonCache            btnEquip;
        [SerializeField] private ButtonCache            btnCancel;

		public void Refresh(Params p)
		{
			card.Refresh(p.cardParams);
			groupName.text = p.groupName;
			artistName.text = p.artistName;
			// The stat panel gets the score and energy deltas along with its own params.
			stat.Refresh(p.statParams, p.deltaScore, p.deltaEnergy);
			themeHeader.text = p.themeHeader;
			themeName.text = p.themeName;
			theme.Refresh(p.themeParams);
			btnEquip.Text = p.btnEquipText;
			btnCancel.Text = p.btnCancelText;
		}

		/// <summary>
		/// Raises EVENT.Cancel with no payload; what happens next is up to the listeners of the
		/// View base.
		/// </summary>
		public void OnCancel()
		{
			DoEvent(EVENT.Cancel);
		}

		public void OnEquip()
		{
			DoEvent(EVENT.Equip);
		}
	}
}
