/*
 * Scrolls a strip of emblem textures loaded from CDN paths, with every cell soft-masked to this
 * view's rect. SetEmblem copies the paths, reloads the scroller, hides the view and arms Update.
 * Update counts frames and, from the second frame after setup, shows the view and moves the scroll
 * position each frame. Speed is per frame, so it follows the frame rate.
 */
using System;
using System.Collections.Generic;
using Ext.Unity3D.Cdn;
using RandomchaosLtd.SAUIM;
using UnityEngine;

namespace com.quaretra.project.app.view.sub
{
    public class TitleEmblemView : com.quaretra.project.app.view.View, EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate {

        [SerializeField]
        private Texture2D maskTexture;

        [SerializeField]
        private EnhancedUI.EnhancedScroller.EnhancedScroller scroller;

        [SerializeField]
        private EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellViewPrefab;

        [SerializeField]
        private float space;

        [SerializeField]
        private float scrollX = 1.5f;

        public bool IsSetup { get; private set; }

        private EnhancedUI.SmallList<WWWFile.DownloadPath> dataList;

        private float posX;

        /// <summary>
        /// Counts Update calls, not seconds. SetEmblem resets it.
        /// </summary>
        private float waitTime;

        private void Awake() {
            dataList = new EnhancedUI.SmallList<WWWFile.DownloadPath>();

            scroller.Delegate = this;

            IsSetup = false;
        }


        /// <summary>
        /// The first advance adds posX, which SetEmblem set to the scroll position at that moment;
        /// each later frame adds scrollX. waitTime grows even before setup, but SetEmblem zeroes
        /// it, so one Update passes without scrolling.
        /// </summary>
        private void Update()
        {
            if(IsSetup && 1 <= waitTime)
            {
                if (!IsShown)
                {
                    Show();
                }
                scroller.ScrollPosition += posX;
                posX = scrollX;
            }

            waitTime++;
            
        }

        /// <summary>
        /// A null or empty list is ignored, leaving the earlier emblems and scrolling as they were.
        /// </summary>
        public void SetEmblem(List<WWWFile.DownloadPath> pathArray) {
            if (pathArray == null || pathArray.Count <= 0) {
                return;
            }

            dataList = new EnhancedUI.SmallList<WWWFile.DownloadPath>();

            for (int index = 0; index < pathArray.Count; index++)
            {
                dataList.Add(pathArray[index]);
            }

            scroller.ReloadData();
            Hide();
            waitTime = 0;
            posX = scroller.ScrollPosition;
            IsSetup = true;
        }

        #region IEnhancedScrollerDelegate implementation

        public int GetNumberOfCells(EnhancedUI.EnhancedScroller.EnhancedScroller scroller) {
            return dataList.Count;
        }

        public float GetCellViewSize(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex) {
            return space;
        }

        /// <summary>
        /// The texture request and the 0.7 scale are reapplied whenever a cell is reused. The
        /// SoftMaskScript is added only once per image, taking this view's RectTransform as mask
        /// area and maskTexture as alpha.
        /// </summary>
        public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex) {
            TitleEmblemCellView cellView = this.scroller.GetCellView(cellViewPrefab) as TitleEmblemCellView;
            if (cellView != null)
            {
                cellView.name = "" + dataIndex;
                WWWManaged.SetCdnTexture(cellView.Image, dataList[dataIndex], null, null, true, true);       

                cellView.Image.rectTransform.localScale = new Vector3( 0.7f, 0.7f, 1);
                
                SoftMaskScript m = cellView.Image.GetComponent<SoftMaskScript>();
                if (m == null)
                {


                    m = cellView.Image.gameObject.AddComponent<SoftMaskScript>();
                    m.MaskArea = this.GetComponent<RectTransform>();
                    m.AlphaMask = this.maskTexture;
                }
            }
            return cellView;           
        }

        #endregion
        

    }


}
