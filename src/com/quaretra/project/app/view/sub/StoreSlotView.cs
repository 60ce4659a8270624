/*
 * Wraps an EnhancedScroller as a list of maxCount store cells, each of fixed size space. It acts
 * as the scroller's delegate, passes the item type and data callbacks from SetSlot to each
 * recycled StoreCellView, and re-raises their click events. A drag sets the ScrollRect's
 * deceleration rate to 1, and Update lowers it over time until it reaches minRate or maxTime
 * passes. JumpToDataIndex centers a cell through the scroller, except near the end, where it sets
 * the position to the content's end directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ext.Unity3D;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using com.quaretra;

namespace com.quaretra.project.app.view.sub
{
    public class StoreSlotView : View, IEnhancedScrollerDelegate, IEnhancedScrollerDelegate2
        , IBeginDragHandler
    {
        #region Inspector Variables
        [SerializeField]
        private EnhancedScroller scroller = null;
        [SerializeField]
        private EnhancedScrollerCellView cellViewPrefab = null;
        [SerializeField]
        private ScrollRect scrollRect = null;
        /// <summary>
        /// Size of every cell, also used to work out the content length in JumpToDataIndex.
        /// </summary>
        [SerializeField]
        private float space = 0;
        /// <summary>
        /// Rate drop per second after a drag; minRate is the floor and the value left after a
        /// reset, and maxTime caps the ramp in seconds.
        /// </summary>
        [SerializeField]
        private float speed = 0;
        [SerializeField]
        private float minRate = 0;
        [SerializeField]
        private float maxTime = 0;
        #endregion

        #region Member Variables
        StoreCellView.ITEM_TYPE itemType;
        StoreCellView.OnGetParamDelegate onGetParamDelegate = null;
        StoreCellView.OnGetTimeDelegate onGetTimeDelegate = null;

        int maxCount;

        bool isStart = false;
        float tTime = 0;
        float val = 0;
        #endregion

        #region Properties
        public EnhancedScroller Scroller
        {
            get
            {
                return this.scroller;
            }
        }

        public ScrollRect _ScrollRect
        {
            get { return this.scrollRect; }
        }

        public float Space
        {
            get
            {
                return this.space;
            }
        }

        #endregion Properties
        #region Methods
        void Awake()
        {

            // Registering as Delegate lets the scroller ask this view for cell count, cell size
            // and cell views.
            this.scroller.Delegate = this;

            ScrollRectListener scrollRectListener = scroller.FindComponent<ScrollRectListener>();
            if (null != scrollRectListener)
            {
                scrollRectListener.scrollDelegate = this;
            }
        }

        /// <summary>
        /// After a drag, decelerationRate is 1 - speed * elapsed time. With speed 0.5 and minRate
        /// 0.1 it reaches the floor after 1.8 seconds unless maxTime is shorter, and either
        /// condition resets through InitScroll.
        /// </summary>
        void Update()
        {
            if (isStart == true)
            {
                tTime += Time.deltaTime;

                val += Time.deltaTime * speed;
                _ScrollRect.decelerationRate = 1 - val;

                if (_ScrollRect.decelerationRate <= minRate)
                {
                    InitScroll();
                }

                if (tTime > maxTime)
                {
                    InitScroll();
                }
            }
        }

        void InitScroll()
        {
            _ScrollRect.decelerationRate = this.minRate;

            tTime = 0;
            val = 0;
            isStart = false;
        }

        /// <summary>
        /// Stores the type, count and callbacks, then reloads so the scroller requests its cells
        /// again with the new values.
        /// </summary>
        public void SetSlot(
              StoreCellView.ITEM_TYPE type
            , int maxCount
            , StoreCellView.OnGetParamDelegate onGetParamDelegate
            , StoreCellView.OnGetTimeDelegate onGetTimeDelegate)
        {
            this.itemType = type;
            this.maxCount = maxCount;
            this.onGetParamDelegate = onGetParamDelegate;
            this.onGetTimeDelegate = onGetTimeDelegate;

            this.scroller.ReloadData();
        }

        public void Refresh()
        {
            this.scroller.RefreshActiveCellViews();
        }

        /// <summary>
        /// 데이터 인덱스로 자동 슬라이드 (화면 가운데에서 멈춘다)
        /// 이것은 EnhancedScroller가 내부적으로 보이지 않는 셀뷰들을 함께 계산해 주지 않기 때문에 생기는 견고화 코드
        /// </summary>
        public void JumpToDataIndex(int dataIndex, bool isTween)
        {
            // Negative indexes are ignored.
            if (0 > dataIndex)
                return;

            /// 스크롤 사이즈 - 스크롤 길이
            /// 만약 데이터 인덱스가 (끝에서 -2) 보다 작다면, 
            /// 보이지 않는 셀들이 있기 때문에 위치가 틀어지는 것을 보정
            /// 그렇지 않으면, 강제로 가장 끝으로 이동
            if (dataIndex < (this.maxCount - 2))
            {
                this.scroller.JumpToDataIndex(dataIndex
                    , scroller.snapJumpToOffset
                    , scroller.snapCellCenterOffset
                    , true
                    , scroller.snapTweenType
                    , isTween == true ? scroller.snapTweenTime : 0);
            }
            else
            {
                // Puts the view at the content's end: with 10 cells of 200, padding 20 and 20 and
                // a viewport of 800, the position is 2000 + 40 - 800 = 1240.
                float boundSize = scroller.ScrollRectSize;
                RectOffset padding = scroller.padding;

                scroller.ScrollPosition = (maxCount * space) + padding.left + padding.right - boundSize;
            }
        }

        public float ScrollPosition
        {
            get
            {
                return this.scroller.ScrollPosition;
            }
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return this.maxCount;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return this.space;
        }

        /// <summary>
        /// Takes a recycled cell from the scroller, names it by data index and rebinds it with the
        /// current type, callbacks and click listener.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            StoreCellView cellView = this.scroller.GetCellView(this.cellViewPrefab) as StoreCellView;

            if (null != cellView)
            {
                cellView.name = dataIndex.ToString();

                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;
                cellView.SetSlot(itemType, onGetParamDelegate, onGetTimeDelegate, OnClickListener);
            }
            return cellView;
        }

        void OnClickListener(int evt, object go)
        {
            DoEvent<int>(evt, go);
        }

        /// <summary>
        /// Each drag restarts the deceleration ramp from 1 with a zeroed timer.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            _ScrollRect.decelerationRate = 1.0f;
            if (isStart == true)
            {
                tTime = 0;
                val = 0;
                isStart = false;
            }

            isStart = true;
        }

        #endregion Methods
    }
}
