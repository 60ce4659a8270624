//////////////////////////////////////////////////////////////////////////////////////////////////////
// LobbyLeaguePopup EnhancedScrollerCellView.
//////////////////////////////////////////////////////////////////////////////////////////////////////
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	/////////////////////////////////////////////////////////////////////////////
	// LobbyLeagueCellView
	/////////////////////////////////////////////////////////////////////////////
	public class LobbyLeagueCellView : EnhancedScrollerCellView {
		//////////////////////////////////////////////////////////
		// SerializeField.
		[SerializeField] private ButtonCache button;
		/// <summary>
		/// Template at first; the first SetItem replaces this reference with a clone parented to
		/// this cell.
		/// </summary>
		[SerializeField] private RankingItem item;
		/// <summary>
		/// Marks that the clone exists; Awake resets it, so a value saved in the scene is ignored.
		/// </summary>
		[SerializeField] private bool isInstantiate;

		/// <summary>
		/// Supplies display params for the item at a given data index; the cell calls it on every
		/// refresh.
		/// </summary>
		public delegate RankingItem.Params OnGetParamDelegate(RankingItem view, int dataIndex);
		private OnGetParamDelegate onGetParamDelegate;

		/// <summary>
		/// Gets the item.
		/// </summary>
		public RankingItem Item
		{
			get { return this.item; }
		}

		private void Awake()
		{
			this.isInstantiate = false;
		}

		/// <summary>
		/// Refreshs the cell view.
		/// </summary>
		public override void RefreshCellView()
		{
			// With no delegate there are no params, so the item keeps whatever it showed before.
			if(this.onGetParamDelegate != null)
				this.item.Refresh(this.onGetParamDelegate(this.item, this.dataIndex));
		}

		/// <summary>
		/// Sets the item.
		/// </summary>
		public void SetItem(OnGetParamDelegate _onGetParamDelegate, Action<GameObject> callback = null) {
			if(this.item == null)
				return;

			// After the first successful call only the stored delegate is used; the delegate and
			// callback passed to later calls are not stored.
			if(this.isInstantiate)
				this.RefreshCellView();
			else {
				// instantiate. 
				var go = GameObject.Instantiate(this.item.gameObject) as GameObject;
				// If cloning or the component lookup fails, isInstantiate stays false, so the next
				// call tries again.
				if(go == null)
					return;

				// settings.
				go.name = this.item.name;
				go.transform.SetParent(this.transform);
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				var view = go.GetComponent<RankingItem>();
				if(view == null)
					return;
				// From here item points at the clone, so later refreshes update the visible copy
				// instead of the template.
				this.item = view;
				this.onGetParamDelegate = _onGetParamDelegate;
				this.isInstantiate = true;
				this.RefreshCellView();

				// Clearing first keeps a single click listener, which reports this cell's
				// GameObject rather than the item's.
				this.button.Button.onClick.RemoveAllListeners();
				this.button.Button.onClick.AddListener(() => {
					if(callback != null)
						callback(this.gameObject);
				});
			}
		}
	}
}
