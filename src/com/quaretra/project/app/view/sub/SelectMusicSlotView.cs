/*
 * Supplies an EnhancedScroller with music slot cells as its data delegate and, when the scroller
 * carries a ScrollRectListener, becomes that listener's scrollDelegate. SetSlot stores the count,
 * the shared cell listener and the click event before reloading. A drag start sets the
 * ScrollRect's decelerationRate to 1. Update then lowers it each frame until minRate is reached or
 * maxTime passes, and pins it at minRate.
 */
using System;
using Ext.Unity3D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using EnhancedUI.EnhancedScroller;

namespace com.quaretra.project.app.view.sub {

    public class SelectMusicSlotView : View, IEnhancedScrollerDelegate, IEnhancedScrollerDelegate2 {

        public enum EVENT {
            Slot,
            Change,
        }

        /// <summary>
        /// -1 means no enlarged cell. The matching data index gets 1.2 times space, so with space
        /// 200 that cell is 240 and every other cell 200.
        /// </summary>
        public int largeCellIndex = -1;

        [SerializeField]
        private EnhancedScroller scroller;

        [SerializeField]
        private EnhancedScrollerCellView cellViewPrefab;

        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private float space;

        private SelectMusicSlotCellView.OnEventListener onEventListener;

        private int maxCount;

        private EVENT eventClick;

        public EnhancedScroller Scroller { get { return scroller; } }

        public ScrollRect _ScrollRect { get { return scrollRect; } }

        public float Space { get { return space; } }

        private void Awake() {
            scroller.Delegate = this;
            ScrollRectListener listener = scroller.FindComponent<ScrollRectListener>();
            if(listener!=null) {
                listener.scrollDelegate = this;
            }
        }

        [SerializeField]
        private float speed;

        [SerializeField]
        private float minRate;
        [SerializeField]
        private float maxTime;

        private bool isStart = false;

        private float tTime = 0;
        private float val = 0;


        /// <summary>
        /// Example: speed 0.5 gives val 0.2 and a rate of 0.8 after 0.4 s. With minRate 0.1 the
        /// ramp ends at 1.8 s unless maxTime is shorter. The rate is written before the check, so
        /// it can dip below minRate for one step before InitScroll resets it.
        /// </summary>
        private void Update() {
            if (isStart) {
                
                tTime += Time.deltaTime;
                val += Time.deltaTime * speed;
                _ScrollRect.decelerationRate = 1 - val;
                if (_ScrollRect.decelerationRate <= minRate) {
                    InitScroll();
                }

                if(tTime > maxTime) {
                    InitScroll();
                }
            }            
        }

        private void InitScroll() {
            _ScrollRect.decelerationRate = minRate;
            tTime = 0;
            val = 0;
            isStart = false;
        }

        /// <summary>
        /// The fields are set before ReloadData, which asks this view again for count, sizes and
        /// cells. Before the first call maxCount is 0 and the list is empty.
        /// </summary>
        public void SetSlot(int maxCount, SelectMusicSlotCellView.OnEventListener eventListener, EVENT eventClick = EVENT.Slot) {
            this.maxCount = maxCount;
            onEventListener = eventListener;
            this.eventClick = eventClick;
            scroller.ReloadData();
        }

        public void Refresh() {
            scroller.RefreshActiveCellViews();
        }

        /// <summary>
        /// Negative indexes are ignored. The last two indexes go to the content end, counting every
        /// cell as space wide: 10 cells of 200 with padding 20 and 20 and an 800 view give 2000 +
        /// 40 - 800 = 1240. Other indexes use the scroller's snap settings and jump instantly when
        /// isTween is false.
        /// </summary>
        public void JumpToDataIndex(int dataIndex, bool isTween) {
            if (dataIndex < 0)
                return;

            if (dataIndex < maxCount - 2) {
                float jump = scroller.snapJumpToOffset;
                float center = scroller.snapCellCenterOffset;
                EnhancedScroller.TweenType type = scroller.snapTweenType;
                float time =  (isTween) ? scroller.snapTweenTime : 0;

                scroller.JumpToDataIndex(dataIndex, jump, center, true, type, time);
            } else {
                float screenSize = scroller.ScrollRectSize;
                RectOffset offset = scroller.padding;
                scroller.ScrollPosition = maxCount * space + offset.left + offset.right - screenSize;
            }
        }

        public float ScrollPosition{ get { return scroller.ScrollPosition; } }

        #region IEnhancedScrollerDelegate implementation

        public int GetNumberOfCells(EnhancedScroller scroller) {
            return maxCount;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
            if (largeCellIndex != -1 && largeCellIndex == dataIndex) {
                return space * 1.2f;
            } else {
                return space;
            }
        }

        /// <summary>
        /// The lambda reads eventClick when the cell fires, so a later SetSlot changes the event
        /// sent by cells already built. A prefab of another type gives null from the cast, and null
        /// is returned.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
            SelectMusicSlotCellView cellView = this.scroller.GetCellView(cellViewPrefab) as SelectMusicSlotCellView;
            if (cellView != null) {
                cellView.name = "" + dataIndex;
                
                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;
                cellView.SetSlot(onEventListener, (go) => DoEvent(eventClick, go));
            }
            return cellView;
        }
        #endregion

        /// <summary>
        /// A rate of 1 keeps the flung velocity from decaying. A drag during a running ramp resets
        /// its counters, so the ramp starts over.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData) {
            _ScrollRect.decelerationRate = 1;
            if (isStart) {
                tTime = 0;
                val = 0;
                isStart = false;
            }
            isStart = true;
        }
    }

}
