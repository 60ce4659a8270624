/*
 * Lists inventory cards in an EnhancedScroller by acting as its delegate. SetData stores the cell
 * count, a per-cell listener and a highlight flag, then reloads every cell. Refresh only changes
 * the flag and redraws the cells already on screen. Each recycled InvenCardCellView receives the
 * listener, the flag and a callback that re-raises its click as EVENT.Item from this view.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	public class InvenCardView : View, IEnhancedScrollerDelegate
	{
        #region -- EVENT ------------------------------------------------

        public enum EVENT
        {
            Item,
        }

        #endregion

        #region -- FIELD ------------------------------------------------

        [SerializeField]
        private Text count;
        [SerializeField]
        private EnhancedScroller scroller;
        [SerializeField]
        private EnhancedScrollerCellView cellViewPrefab;
        [SerializeField]
        private float space;

        /// <summary>
        /// Passed to every cell in GetCellView; it is set by SetData, so cells built before the
        /// first SetData call receive null.
        /// </summary>
        private InvenCardCellView.OnEventListener onEventListener;

        private int maxCount;
        /// <summary>
        /// Read in GetCellView, so a change only reaches cells that are built or refreshed after
        /// it.
        /// </summary>
        private bool isShowLight;
        #endregion

        #region -- PROPERTY ---------------------------------------------

        /// <summary>
        /// Returns an empty string and ignores writes when no count label is assigned.
        /// </summary>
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


		/// <summary>
		/// The delegate must be in place before SetData calls ReloadData, because the scroller
		/// queries this object for its cell count and cells.
		/// </summary>
		private void Awake()
        {
            scroller.Delegate = this;
        }

        /// <summary>
        /// ReloadData rebuilds every cell view from the new count and listener.
        /// </summary>
        public void SetData(int maxCount, bool isIntensify, InvenCardCellView.OnEventListener eventListener)
        {
            this.maxCount = maxCount;
            onEventListener = eventListener;
            isShowLight = isIntensify;
            scroller.ReloadData();
        }

        /// <summary>
        /// RefreshActiveCellViews redraws only the visible cells, which is cheaper than SetData
        /// when only the highlight flag changes.
        /// </summary>
        public void Refresh(bool isMaterialCardLight)
        {
            isShowLight = isMaterialCardLight;
            scroller.RefreshActiveCellViews();
        }

        #region -- ENHANCED_SCROLLER ------------------------------------

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return maxCount;
        }

        /// <summary>
        /// Every row has the same serialized size.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return space;
        }

        /// <summary>
        /// Cells come from the scroller's recycle pool, so every field written here must be reset
        /// for the new dataIndex.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            InvenCardCellView cellView = this.scroller.GetCellView(cellViewPrefab) as InvenCardCellView;

            if (cellView != null)
            {
                cellView.name = dataIndex.ToString();

                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;

                // Each cell is shrunk to 80% in x and y, and z is left at 1.
                cellView.transform.localScale = new Vector3(.8f, .8f, 1f);

                // The lambda re-raises the cell's click as this view's Item event and carries the
                // clicked object.
                cellView.SetItem(onEventListener, isShowLight, (go) =>
                {
                    DoEvent(EVENT.Item, go);
                });
            }

            return cellView;
        }
		#endregion
    }
}
