using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace com.quaretra.project.app.view.sub
{
	//====================================
	/// <summary>
	/// 카드 수집 그룹 뷰
	/// </summary>
	//====================================
	public class CardBookGroupView : View, IEnhancedScrollerDelegate
	{
		#region field
		//====================================
		// inspector
		//====================================
		/// <summary>
		/// 스크롤
		/// </summary>
		[SerializeField]
		private EnhancedScroller scroller;
		/// <summary>
		/// 셀 뷰의 프리팹
		/// </summary>
		[SerializeField]
		private EnhancedScrollerCellView cellViewPrefab;
		/// <summary>
		/// 셀 뷰간 공간
		/// </summary>
		[SerializeField]
		private float space;
		//====================================
		/// <summary>
		/// 이벤트 리스너
		/// </summary>
		private CardBookGroupCellView.OnEventListener onEventListener;
		/// <summary>
		/// 최대 개수
		/// </summary>
		private int maxCount;
		#endregion

		#region method
		#region monobehaviour
		/// <summary>
		/// 시작 시
		/// </summary>
		private void Start()
		{
			// The delegate is assigned in Start. ReloadData asks the delegate for counts and
			// cells, so SetItemSetting depends on Start having run.
			scroller.Delegate = this;
		}
		#endregion

		#region property
		/// <summary>
		/// 스크롤러
		/// </summary>
		public EnhancedScroller Scroller
		{
			get
			{
				return this.scroller;
			}
		}
		#endregion

		#region window
		/// <summary>
		/// 셀 뷰 설정
		/// </summary>
		/// <param name="maxCount"></param>
		/// <param name="eventListener"></param>
		public void SetItemSetting(int maxCount, CardBookGroupCellView.OnEventListener eventListener)
		{
			// Count and listener must be stored before ReloadData, which rebuilds cells through
			// GetNumberOfCells and GetCellView.
			this.maxCount = maxCount;
			this.onEventListener = eventListener;

			// Reload
			scroller.ReloadData();
		}

		/// <summary>
		/// 갱신
		/// </summary>
		public void Refresh()
		{
			// Re-reads data for visible cells only, without rebuilding. Use SetItemSetting when
			// the count changes.
			scroller.RefreshActiveCellViews();
		}
		#endregion
		#endregion

		#region IEnhancedScrollerDelegate implementation
		/// <summary>
		/// Enhanced Scroller 갯수를 얻는다.
		/// </summary>
		/// <param name="scroller"></param>
		/// <returns></returns>
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			return this.maxCount;
		}

		/// <summary>
		/// Enhanced Scroller Cell 사이즈를 얻는다.
		/// </summary>
		/// <param name="scroller"></param>
		/// <param name="dataIndex"></param>
		/// <returns></returns>
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			// Every cell has the same size, taken from space.
			return this.space;
		}

		/// <summary>
		/// Enhanced Scroller Cell 뷰를 얻는다.
		/// </summary>
		/// <param name="scroller"></param>
		/// <param name="dataIndex"></param>
		/// <param name="cellIndex"></param>
		/// <returns></returns>
		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			// Cells come from the scroller's recycle pool. If the prefab is not a
			// CardBookGroupCellView, the cast yields null and null is returned.
			CardBookGroupCellView view = this.scroller.GetCellView(this.cellViewPrefab) as CardBookGroupCellView;
			if(view != null)
			{
				view.name = dataIndex.ToString();
				// dataIndex must be set before SetItem, because its refresh passes dataIndex to
				// the listener.
				view.dataIndex = dataIndex;
				view.cellIndex = cellIndex;
				view.SetItem(onEventListener, (_game_object) =>
				{
					DoEvent(EVENT.Item, _game_object);
				});
			}

			return view;
		}
		#endregion

		#region enum
		/// <summary>
		/// 이벤트
		/// </summary>
		public enum EVENT
		{
			/// <summary>
			/// 아이템
			/// </summary>
			Item,
		}
		#endregion
	}
}
