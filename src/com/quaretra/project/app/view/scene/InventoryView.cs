/*
 * Runs the card inventory screen: it holds the sub-panels and buttons assigned in the inspector
 * and hands them to outside code through read-only properties. Show and Hide switch the whole
 * scene, the bottom bar, every sub-view and both buttons on or off together. The Show...Layout
 * methods work differently: each first calls HideAll to put every sub-view in its Inactive state,
 * then activates only the panels that layout needs and sets the two buttons itself. Button taps
 * are forwarded to DoEvent, either as this view's Store event or as the shared Back system event.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.scene
{
	public class InventoryView : SceneView
	{
		/// <summary>
		/// Events this view raises through DoEvent; Back is not listed here because OnBack raises
		/// the shared SYSTEM_EVENT value instead.
		/// </summary>
		public enum EVENT
		{
			// Show
			Store,
		}

		#region InspectorVariables

		[SerializeField]
		private UICache				bottom = null;

		[SerializeField]
		private InvenCardSelectView	selectView = null;

		[SerializeField]
		private InvenCardNoneView	noneView = null;

		[SerializeField]
		private InvenCardMainView	mainView = null;

		[SerializeField]
		private InvenCardEquipView	equipView = null;

		[SerializeField]
		private InvenCardIntensifyView intensifyView = null;

		[SerializeField]
		private InvenGroupView		groupView = null;

		[SerializeField]
		private InvenCardView		cardView = null;

		[SerializeField]
		private InvenSortView		sortView = null;

		[SerializeField]
		private ButtonCache			btnBack = null;

		[SerializeField]
		private ButtonCache			btnStore = null;

		/// <summary>
		/// Main and price colors for power-up, upgrade and rating-up; they come from the inspector
		/// and can be replaced at runtime through the setters below.
		/// </summary>
		[SerializeField]
		private Color32				powerupColor;

		[SerializeField]
		private Color32				powerupPriceColor;

		[SerializeField]
		private Color32				upgradeColor;

		[SerializeField]
		private Color32				upgradePriceColor;

		[SerializeField]
		private Color32				ratingupColor;

		[SerializeField]
		private Color32				ratingupPriceColor;

		[SerializeField]
		private SpritesComponent	btnBoxSprites = null;

		#endregion InspectorVariables

		#region PublishVariables

		public InvenCardSelectView SelectView
		{
			get { return selectView; }
		}

		public InvenCardNoneView NoneView
		{
			get { return noneView; }
		}
		
		public InvenCardMainView MainView
		{
			get { return mainView; }
		}

		public InvenCardEquipView EquipView
		{
			get { return equipView; }
		}

		public InvenCardIntensifyView IntensifyView
		{
			get { return intensifyView; }
		}

		public InvenGroupView GroupView
		{
			get { return groupView; }
		}

		public InvenCardView CardView
		{
			get { return cardView; }
		}

		public InvenSortView SortView
		{
			get { return sortView; }
		}

		public ButtonCache BtnStore
		{
			get { return btnStore; }
		}

		public Color32 PowerupColor
		{
			set { powerupColor = value; }
			get { return powerupColor;  }
		}

		public Color32 PowerupPriceColor
		{
			set { powerupPriceColor = value; }
			get { return powerupPriceColor; }
		}

		public Color32 UpgradeColor
		{
			set { upgradeColor = value; }
			get { return upgradeColor; }
		}

		public Color32 UpgradePriceColor
		{
			set { upgradePriceColor = value; }
			get { return upgradePriceColor; }
		}

		public Color32 RatingupColor
		{
			set { ratingupColor = value; }
			get { return ratingupColor; }
		}

		public Color32 RatingupPriceColor
		{
			set { ratingupPriceColor = value; }
			get { return ratingupPriceColor; }
		}
		
		public SpritesComponent BtnBoxSprites
		{
			get { return btnBoxSprites; }
		}
		
		#endregion PublishVariables

		#region PublishMethods

		/// <summary>
		/// Re-invokes colorCallback with the store button's box, that box's current color and 0;
		/// nothing happens when no callback is registered, but btnStore must be assigned or reading
		/// its Box throws.
		/// </summary>
		public override void Refresh()
		{
			if(colorCallback != null)
			{
				colorCallback(btnStore.Box, btnStore.Box.color, 0);
			}
		}

		/// <summary>
		/// Calls base first, then turns off the bottom bar, each sub-view and both buttons; Show
		/// mirrors this in the same order.
		/// </summary>
		public override void Hide()
		{
			base.Hide();

			bottom.gameObject.SetActive(false);

			selectView.Hide();
			noneView.Hide();
			mainView.Hide();
			equipView.Hide();
			intensifyView.Hide();
			groupView.Hide();
			cardView.Hide();
			sortView.Hide();
			btnBack.gameObject.SetActive(false);
			btnStore.gameObject.SetActive(false);
		}

		public override void Show()
		{
			base.Show();

			bottom.gameObject.SetActive(true);

			selectView.Show();
			noneView.Show();
			mainView.Show();
			equipView.Show();
			intensifyView.Show();
			groupView.Show();
			cardView.Show();
			sortView.Show();
			btnBack.gameObject.SetActive(true);
			btnStore.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// Touches only the eight sub-views through Inactive, leaving the bottom bar and buttons
		/// unchanged, which is why every layout method sets btnBack and btnStore explicitly
		/// afterwards.
		/// </summary>
		private void HideAll()
		{
			selectView.Inactive();
			noneView.Inactive();
			mainView.Inactive();
			equipView.Inactive();
			intensifyView.Inactive();
			groupView.Inactive();
			cardView.Inactive();
			sortView.Inactive();
		}

		/// <summary>
		/// Group, card list and sort panels with both buttons; unlike ShowMainLayout, the group
		/// panel is shown here instead of the select panel.
		/// </summary>
		public void ShowDefaultLayout()
		{
			HideAll();
			groupView.Active();
			cardView.Active();
			sortView.Active();
			btnBack.gameObject.SetActive(true);
			btnStore.gameObject.SetActive(true);
		}

		public void ShowMainLayout()
		{
			HideAll();
			selectView.Active();
			cardView.Active();
			sortView.Active();

			btnBack.gameObject.SetActive(true);
			btnStore.gameObject.SetActive(true);
		}

		/// <summary>
		/// The only layout that turns the back and store buttons off, so neither can raise its
		/// event while equipping.
		/// </summary>
		public void ShowEquipLayout()
		{
			HideAll();
			selectView.Active();
			equipView.Active();

			btnBack.gameObject.SetActive(false);
			btnStore.gameObject.SetActive(false);
		}

		/// <summary>
		/// Like the main layout plus the intensify panel between the select panel and the card
		/// list.
		/// </summary>
		public void ShowIntensifyLayout()
		{
			HideAll();
			selectView.Active();
			intensifyView.Active();
			cardView.Active();
			sortView.Active();

			btnBack.gameObject.SetActive(true);
			btnStore.gameObject.SetActive(true);
		}

		#endregion PublishMethods

		#region EventMethods

		public void OnStore(GameObject go)
		{
			DoEvent(EVENT.Store, go);
		}

		/// <summary>
		/// Raises SYSTEM_EVENT.Back from control.based rather than a value of this view's EVENT
		/// enum.
		/// </summary>
		public void OnBack(GameObject go)
		{
			DoEvent(control.based.SYSTEM_EVENT.Back, go);
		}
		#endregion EventMethods
	}

}
