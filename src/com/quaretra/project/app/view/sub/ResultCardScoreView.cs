using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

namespace com.quaretra.project.app.view.sub
{
	/// <summary>
	/// A list of card scores. Static data is bound per cell, and scores are re-fetched through the
	/// listener on each refresh.
	/// </summary>
	public class ResultCardScoreView : View, IEnhancedScrollerDelegate
	{
		public delegate ResultCardScoreItem.Params OnEventListener(ResultCardScoreItem view, int dataIndex);

		#region InspectorVariables

		[SerializeField]
		private EnhancedScroller	enhancedScroller = null;		// The scroll rect used in the list view.
		[SerializeField]
		private EnhancedScrollerCellView cellViewPrefab = null;		// A pre-configured cell to display.
		[SerializeField]
		private float				itemHeight = 0;					// 셀의 높이

		#endregion InspectorVariables

		#region PrivateVariables

		private OnEventListener		onEventListener;
		private List<ResultCardScoreItem.StaticParams> staticParamsList;

		#endregion PrivateVariables

		#region PublishMethods

		private void Awake()
		{
			// The scroller queries this view for counts and cells, so the delegate must be set
			// before SetData reloads.
			enhancedScroller.Delegate = this;
		}

		public void SetData(List<ResultCardScoreItem.StaticParams> staticParamsList, OnEventListener eventListener)
		{
			this.staticParamsList = staticParamsList;
			onEventListener = eventListener;

			// Rebuilds every cell. Refresh below only re-pulls scores for visible cells.
			enhancedScroller.ReloadData();
		}

		public void Refresh()
		{
			enhancedScroller.RefreshActiveCellViews();
		}

		// the number of cells in this list
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			// SetData must run first, because the list is null until then.
			return staticParamsList.Count;
		}

		// the size of any cell, since they're all the same in this example
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return itemHeight;
		}

		// the cell GameObject to show
		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			// Cells are recycled. A prefab that is not a ResultCardScoreItem yields null here.
			var cell = enhancedScroller.GetCellView(cellViewPrefab) as ResultCardScoreItem;

			if(cell != null)
			{
				cell.name = dataIndex.ToString();

				// set the cell indices, so they can be used by the programmer later,
				// if needed
				cell.dataIndex = dataIndex;
				cell.cellIndex = cellIndex;
				
				cell.SetItem(onEventListener, staticParamsList[dataIndex]);
			}
			return cell;
		}

		#endregion PublishMethods
	}
}
