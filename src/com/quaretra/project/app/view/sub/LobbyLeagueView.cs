//////////////////////////////////////////////////////////////////////////////////////////////////////
// LobbyLeaguePopup UI
//////////////////////////////////////////////////////////////////////////////////////////////////////
using System;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using Ext.Unity3D.UI;
using com.quaretra.project.app.control.contents;

namespace com.quaretra.project.app.view.sub
{
	/////////////////////////////////////////////////////////////////////////////
	// LobbyLeagueView
	/////////////////////////////////////////////////////////////////////////////
	public class LobbyLeagueView : View, IEnhancedScrollerDelegate {
		/// <summary>
		/// EVENT.
		/// </summary>
		public enum EVENT
		{
			Item,
		}

		[SerializeField] private LeagueClassView leagueClass;
		[SerializeField] private LeagueStarClassView leagueStarClass;
		[SerializeField] private Text header;
		[SerializeField] private Text remainingTime;
		[SerializeField] private ButtonToggle toggleButton;
		[SerializeField] private EnhancedScroller scroller;
		[SerializeField] private EnhancedScrollerCellView cellViewPrefab;
		[SerializeField] private float space;
		private LobbyLeagueCellView.OnGetParamDelegate onGetParamDelegate;
		private int maxCount;

		/// <summary>
		/// Gets the league class.
		/// </summary>
		/// <value>The league class.</value>
		public LeagueClassView LeagueClass {
			get { return this.leagueClass; }
		}

		/// <summary>
		/// Gets the league star class.
		/// </summary>
		/// <value>The league star class.</value>
		public LeagueStarClassView LeagueStarClass {
			get { return this.leagueStarClass; }
		}

		/// <summary>
		/// Sets the header text.
		/// </summary>
		public string Header {
			set { this.header.text = value; }
			get { return this.header.text; }
		}

		/// <summary>
		/// Gets the toggle button.
		/// </summary>
		public ButtonToggle ToggleButton {
			get { return this.toggleButton; }
		}

		/// <summary>
		/// Gets the scroller.
		/// </summary>
		/// <value>The scroller.</value>
		public EnhancedScroller Scroller {
			get { return this.scroller; }
		}

		void Start() {
			// Initialize.
			this.scroller.Delegate = this;
		}

		/// <summary>
		/// Sets the remaining time.
		/// </summary>
		public void UpdateRemainingTime(TimeSpan time) {
			// Prints days:hours:minutes:seconds with at least two digits each. For example, 1 day
			// 2 h 3 m 4 s gives "01:02:03:04". Hours are the 0-23 component, not total hours.
			this.remainingTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", time.Days, time.Hours, time.Minutes, time.Seconds);
		}

		/// <summary>
		/// Sets the data.
		/// </summary>
		public void SetData(int maxCount, LobbyLeagueCellView.OnGetParamDelegate _onGetParamDelegate) {
			// maxCount and the delegate must be stored before ReloadData, because the scroller
			// reads GetNumberOfCells and GetCellView while reloading.
			this.maxCount = maxCount;
			this.onGetParamDelegate = _onGetParamDelegate;

			// reload.
			this.scroller.ReloadData();

			// league mode.
			if(GameControl.LeagueMode == GameControl.LEAGUE_TYPE.Weekly) {
				// Weekly mode shows the class view. Every other mode shows the star class view.
				this.leagueClass.gameObject.SetActive(true);
				this.LeagueStarClass.gameObject.SetActive(false);
			}
			else {
				this.leagueClass.gameObject.SetActive(false);
				this.LeagueStarClass.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// And the refresh.
		/// </summary>
		public void Refresh() {
			this.scroller.RefreshActiveCellViews();	
		}

		/// <summary>
		/// Gets the number of cells.
		/// </summary>
		public int GetNumberOfCells(EnhancedScroller scroller) {
			// No data list is kept here. The count is maxCount as given, and each row's data comes
			// from the delegate by index.
			return this.maxCount;
		}

		/// <summary>
		/// Gets the cell view size.
		/// </summary>
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
			// Every cell has the same size.
			return this.space;
		}

		/// <summary>
		/// Gets the cell view.
		/// </summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
			// The prefab must carry LobbyLeagueCellView. Otherwise this returns null to the
			// scroller.
			var cellView = this.scroller.GetCellView(this.cellViewPrefab) as LobbyLeagueCellView;
			if(cellView != null) {
				cellView.name = dataIndex.ToString();
				cellView.dataIndex = dataIndex;
				cellView.cellIndex = cellIndex;
				// Item clicks are forwarded as EVENT.Item with the cell's GameObject.
				cellView.SetItem(this.onGetParamDelegate, (go) => {
					this.DoEvent(EVENT.Item, go);
				});
			}
			return cellView;
		}
	}
}
