/*
 * Shows help pages as textures in a paged EnhancedScroller, serving as its data source through the
 * IEnhancedScrollerDelegate methods. Left and right buttons step through the pages and wrap around
 * at both ends. pageIndex holds the current page and is updated both by button jumps and by the
 * scroller's own page-jump callback, and changes are forwarded to PageJumpComplete. Tab toggles
 * raise Select only after Start has switched the first one on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

using EnhancedUI.EnhancedScroller;

namespace com.quaretra.project.app.view.scene {
    public class HelpView : SceneView, IEnhancedScrollerDelegate {
        public enum EVENT {
            Select,
        }
        public delegate void PageJumpDelegate(int pageIndex);

        [SerializeField] private List<Toggle> toggles;
        [SerializeField] private Text[] tabMenuStateTexts;

        [SerializeField] private EnhancedScroller scroller;
        [SerializeField] private EnhancedScrollerCellView cellViewPrefab;
        [SerializeField] private float itemSize;

        private EnhancedUI.SmallList<Texture2D> dataList;
        public HelpView.PageJumpDelegate PageJumpComplete;

        private bool isInit = false;
        private int pageIndex = 0;

        public Text[] TabMenuStateTexts { get { return tabMenuStateTexts; } }

        // Mono Methods
        void Awake() {
            this.dataList = new EnhancedUI.SmallList<Texture2D>();
            this.scroller.Delegate = this;
            // Fires for swipes as well. Reports of the page already current are dropped, so
            // PageJumpComplete sees only changes.
            this.scroller.pageJumpComplete = delegate(EnhancedScroller scroller, int cellIndex, int dataIndex) {
                if(pageIndex == dataIndex) {
                    return;
                }

                pageIndex = dataIndex;
                if(PageJumpComplete != null) {
                    PageJumpComplete(dataIndex);
                }
            };
        }

        /// <summary>
        /// isInit is set only after the first toggle is forced on, so that change does not raise
        /// Select in OnValueChanged.
        /// </summary>
        void Start() {
            Toggle t0 = toggles[0];
            if(t0 != null) {
                t0.isOn = true;
            }
            isInit = true;
        }

        /// <summary>
        /// Null or empty input keeps the previous pages. Otherwise the list is replaced, the page
        /// resets to 0 and the scroller rebuilds its cells.
        /// </summary>
        public void SetData(List<Texture2D> pathArray) {
            if(pathArray == null
            || pathArray.Count <= 0) {
                return;
            }

            dataList.Clear();
            for(int i = 0; i < pathArray.Count; ++ i) {
                dataList.Add(pathArray[i]);
            }
            pageIndex = 0;
            scroller.ReloadData();
        }

        private void JumpToDataIndex(int dataIndex, bool isTween) {
            // Wraps the index: with 5 cells, -1 becomes 4 and 5 becomes 0.
            if(dataIndex < 0) {
                dataIndex = scroller.NumberOfCells - 1;
            } else if(dataIndex >= scroller.NumberOfCells) {
                dataIndex = 0;
            }

            float centerOffset = scroller.pageCellCenterOffset;
            float cellJumpOffset = scroller.pageJumpToOffset;
            EnhancedScroller.TweenType tweenType = scroller.snapTweenType;
            // A zero tween time jumps at once, and the completion callback then updates pageIndex
            // without calling PageJumpComplete.
            float tweenTime = isTween ? scroller.pageTime : 0f;

            scroller.JumpToDataIndex(
                dataIndex, cellJumpOffset, centerOffset, true, 
                tweenType, tweenTime, delegate() {
                    pageIndex = dataIndex;
                    if(isTween && PageJumpComplete != null) {
                        PageJumpComplete(dataIndex);
                    }
                });
        }

        public int GetNumberOfCells(EnhancedScroller scroller) {
            return dataList.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
            return itemSize;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
            // The cell is named after its data index and given that page's texture.
            com.quaretra.project.app.view.sub.HelpItemView cell = this.scroller.GetCellView(cellViewPrefab) as com.quaretra.project.app.view.sub.HelpItemView;
            if(cell != null) {
                cell.name = dataIndex.ToString();
                cell.SetItem(dataList[dataIndex]);
            }
            return cell;
        }

        public void OnValueChanged(Toggle toggle) {
            // isInit suppresses events from the toggle that Start sets on, and only the toggle
            // turned on raises Select.
            if(toggle.isOn && isInit) {
                DoEvent<EVENT>(EVENT.Select, toggle.gameObject);
            }
        }

        public void OnLeft(GameObject go) {
            JumpToDataIndex(pageIndex - 1, true);
        }

        public void OnRight(GameObject go) {
            JumpToDataIndex(pageIndex + 1, true);
        }

        public void OnBack(GameObject go) {
            // Back is sent as its int value, unlike CardBookView, which passes the enum type.
            DoEvent<int>((int)com.quaretra.project.app.control.based.SYSTEM_EVENT.Back, go);
        }
    }
}
