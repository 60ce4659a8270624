/*
 * Shows groups one page per cell in an EnhancedScroller and acts as the scroller's delegate.
 * SetData stores the cell count and the per-cell Params listener, then reloads. GetCellView wires
 * each cell's item so card clicks come out as this view's Item event. JumpToDataIndex wraps an
 * index into range and jumps using the scroller's own paging settings, and PageJumpComplete
 * reports the landed data index both for jumps made here and for the scroller's own page snaps.
 * OnLeft and OnRight only raise events; moving pages is left to the listener.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	public class InvenGroupView : View, IEnhancedScrollerDelegate
	{
        #region -- EVENT ------------------------------------------------

        public enum EVENT
        {
            Item,
            Left,
            Right,
        }

        #endregion

        /// <summary>
        /// Receives the data index of the page reached after a jump.
        /// </summary>
        public delegate void PageJumpDelegate(int pageIndex);
        public PageJumpDelegate PageJumpComplete;

        #region -- FIELD ------------------------------------------------

        [SerializeField]
        private Text count;
        [SerializeField]
        private EnhancedScroller scroller;
        [SerializeField]
        private EnhancedScrollerCellView cellViewPrefab;
        [SerializeField]
        private float space;

        private InvenGroupCellView.OnEventListener onEventListener;

        /// <summary>
        /// Returned to the scroller as the cell count.
        /// </summary>
        private int maxCount;
        #endregion


        #region -- PROPERTY ---------------------------------------------

        public string Count
        {
            get { return (count != null) ? count.text : string.Empty; }
            set { if (count != null) count.text = value; }
        }

        public EnhancedScroller Scroller
        {
            get { return scroller; }
        }

		#endregion


		private void Awake()
        {
            scroller.Delegate = this;

            // Forwards the scroller's own page-jump completions, dropping all but the data index.
            scroller.pageJumpComplete = (_scroller, cellIndex, dataIndex) =>
            {
                if (PageJumpComplete != null)
                {
                    PageJumpComplete(dataIndex);
                }
            };
        }

        /// <summary>
        /// The listener is stored before ReloadData because the reload builds cells that read it.
        /// </summary>
        public void SetData(int maxCount, InvenGroupCellView.OnEventListener eventListener)
        {
            this.maxCount = maxCount;
            onEventListener = eventListener;
            scroller.ReloadData();
        }

        /// <summary>
        /// Redraws visible cells through their stored listeners without changing the count.
        /// </summary>
        public void Refresh()
        {
            scroller.RefreshActiveCellViews();
        }

        public void JumpToDataIndex(int dataIndex, bool isTween)
        {
            // Out-of-range indices wrap around. With 5 cells, -1 becomes 4 and 5 becomes 0.
            dataIndex = (dataIndex < 0) ? scroller.NumberOfCells - 1 : (dataIndex < scroller.NumberOfCells) ? dataIndex : 0;

            float pageJumpToOffset = scroller.pageJumpToOffset;
            float pageCellCenterOffset = scroller.pageCellCenterOffset;
            EnhancedScroller.TweenType snapTweenType = scroller.snapTweenType;
            // Without a tween the jump takes zero time.
            float snapTime = (isTween) ? scroller.pageTime : 0;

            scroller.JumpToDataIndex(dataIndex, pageJumpToOffset, pageCellCenterOffset, true, snapTweenType, snapTime, () =>
            {
                // Only tweened jumps report completion from here.
                if (isTween)
                {
                    if (PageJumpComplete != null)
                    {
                        PageJumpComplete(dataIndex);
                    }
                }
            });
        }

        #region -- UI_EVENT ---------------------------------------------

        /// <summary>
        /// Both handlers only raise an event with the pressed object.
        /// </summary>
        public void OnLeft(GameObject go)
        {
            DoEvent(EVENT.Left, go);
        }

        public void OnRight(GameObject go)
        {
            DoEvent(EVENT.Right, go);
        }

        #endregion


        #region -- ENHANCED_SCROLLER ------------------------------------

        /// <summary>
        /// The scroller asks for the page count here.
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return maxCount;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return space;
        }

        /// <summary>
        /// Cells are recycled, so name, indices and item are reset here on every call.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            InvenGroupCellView cellView = this.scroller.GetCellView(cellViewPrefab) as InvenGroupCellView;

            if (cellView != null)
            {
                cellView.name = dataIndex.ToString();

                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;

                // SetItem runs this callback only when a cell first clones its item, so the Item
                // binding is added once per item.
                cellView.SetItem(onEventListener, (groupView) =>
                {
                    groupView.BindEvent<InvenGroupItemView.EVENT>(InvenGroupItemView.EVENT.Item, (evt, arg) =>
                    {
                        DoEvent(EVENT.Item, arg);
                    });
                });
            }

            return cellView;
        }
		#endregion
    }
}
