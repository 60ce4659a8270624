/*
 * Lists every card-book group in a recycled EnhancedScroller list, with the popup acting as the
 * scroller's delegate. The cell count, each cell's height and each cell's contents all come from
 * Params. A click inside a cell is forwarded to the caller's onClickEventHandler, together with
 * this popup and the cell's data index.
 */
using com.quaretra.project.app.view.sub;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace com.quaretra.project.app.view.popup
{
	public class CardBookAllPopup : Popup, IEnhancedScrollerDelegate
	{

		[SerializeField]
		public class Params : Popup.Params
		{
			public int							allCount;
			public List<int>					cardCountByGroupList;
			public CardBookAllCellView.EventCallback	eventCallback;
			public Action<CardBookAllPopup, CardCollectionView, int>	onClickEventHandler;
		}

		[SerializeField]
		private EnhancedScroller		enhancedScroller;
		[SerializeField]
		private EnhancedScrollerCellView cellViewPrefab;

		[SerializeField]
		private int defaultSpace	= 198;
		[SerializeField]
		private int cellIntervalY	= 137;
		[SerializeField]
		private int maxColumn		= 9;

		#region implements Popup
		protected override void OnBuild()
		{
			base.OnBuild();

			// The delegate must be set before ReloadData, because ReloadData asks it for the
			// count, the sizes and the views.
			enhancedScroller.Delegate = this;
			enhancedScroller.ReloadData(0);
		}

		protected override void OnRefresh()
		{
			base.OnRefresh();

			enhancedScroller.RefreshActiveCellViews();
		}
		#endregion

		#region IEnhancedScrollerDelegate
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			Params param = (Params)paramBuffer;

			return param.allCount;
		}

		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			Params param = (Params)paramBuffer;

			int count = param.cardCountByGroupList[dataIndex];

			// Integer division adds one cellIntervalY row for every further maxColumn cards. With
			// maxColumn 9, 9 cards give 198 and 10 cards give 198 + 137 = 335. A count of 0 also
			// gives 198, since -1 / 9 truncates to 0. cardCountByGroupList needs an entry for
			// every index below allCount.
			return defaultSpace + cellIntervalY * ((count - 1) / maxColumn);
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			CardBookAllCellView elem = enhancedScroller.GetCellView(cellViewPrefab) as CardBookAllCellView;

			if(elem != null)
			{
				Params param = (Params)paramBuffer;

				int count = param.cardCountByGroupList[dataIndex];

				elem.name			= dataIndex.ToString();
				elem.dataIndex		= dataIndex;
				elem.cellIndex		= cellIndex;
				// The lambda captures dataIndex, so each click reports the group that the cell was
				// filled for.
				elem.SetItem(count, param.eventCallback, (CardCollectionView cardView)=>
				{
					if(param.onClickEventHandler != null)
					{
						param.onClickEventHandler(this, cardView, dataIndex);
					}
				});
			}

			return elem;
		}
		#endregion
	}
}
