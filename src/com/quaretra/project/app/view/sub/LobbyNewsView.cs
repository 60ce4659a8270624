//////////////////////////////////////////////////////////////////////////////////////////////////////
// 로비 뉴스 팝업 UI
//////////////////////////////////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.popup;

namespace com.quaretra.project.app.view.sub
{
	/////////////////////////////////////////////////////////////////////////////
	// LobbyNewsView
	/////////////////////////////////////////////////////////////////////////////
	public class LobbyNewsView : View, IEnhancedScrollerDelegate {
		/// <summary>
		/// EVENT.
		/// </summary>
		public enum EVENT
		{
			Item,
		}

		/// <summary>
		/// Sprite indices in dotSprites for inactive and active page dots.
		/// </summary>
		private const int DOT_OFF = 0;
		private const int DOT_ON = 1;

		[SerializeField] private EnhancedScroller scroller;
		[SerializeField] private ScrollRect scrollRect;
		[SerializeField] private EnhancedScrollerCellView cellViewPrefab;
		[SerializeField] private float space;
		[SerializeField] private UICache pageIndicator;
		[SerializeField] private SpritesComponent dotSprites;
		[SerializeField] private GameObject dotPrefab;
		/// <summary>
		/// Horizontal distance between neighbouring dot centres in SetupDots.
		/// </summary>
		[SerializeField] private float dotIntervalWidth;
		[SerializeField] private Color32 dotOffColor;
		[SerializeField] private Color32 dotOnColor;
		[SerializeField] private List<Image> dots;
		/// <summary>
		/// Paths of the news images, one per scroller cell; GetNumberOfCells and GetCellView read
		/// from it.
		/// </summary>
		private SmallList<WWWFile.DownloadPath> dataList;
		public delegate void PageJumpDelegate(int pageIndex);
		/// <summary>
		/// Raised with the new data index when a page jump reported by the scroller lands on a
		/// different page.
		/// </summary>
		public PageJumpDelegate PageJumpComplete;

		/// <summary>
		/// Stays false until SetNews accepts data, which keeps Update from auto-advancing before
		/// there is anything to show.
		/// </summary>
		private bool isLoaded = false;
		private int pageIndex = 0;
		/// <summary>
		/// refreshTime is the auto-advance interval in seconds; newTime is the Time.time at which
		/// the next advance fires.
		/// </summary>
		private float refreshTime = 0f;
		private float newTime = 0f;
		
		/// <summary>
		/// @brief 비활성 도트 색.
		/// </summary>
		public Color32 DotOffColor {
			set {
				this.dotOffColor = value;
			}
			get {
				return this.dotOffColor;
			}
		}

		/// <summary>
		/// @brief 활성 도트 색.
		/// </summary>
		public Color32 DotOnColor {
			set {
				this.dotOnColor = value;
			}
			get {
				return this.dotOnColor;
			}
		}

		void Start() {
			// Initialize.
			this.dataList = new SmallList<WWWFile.DownloadPath>();
			this.scroller.Delegate = this;

			// scroll event.
			this.scroller.pageJumpComplete = (scroller, cellIndex, dataIndex) => {
				// A jump that ends on the current page changes nothing, so the dots and the
				// external callback are skipped.
				if(this.pageIndex == dataIndex) {
					return;
				}

				this.pageIndex = dataIndex;
				this.RefreshDots();

				if(this.PageJumpComplete != null) {
					this.PageJumpComplete(dataIndex);
				}
			};

			this.isLoaded = false;
		}

		void Update() {
			if(!this.isLoaded) {
				return;
			}

			// refresh time.
			if(this.scroller.IsPressed || 0 < Popup.OpenCount) {
				// While the scroller is pressed or any popup is open the deadline keeps moving
				// forward, so pages advance only after refreshTime seconds without either.
				this.newTime = Time.time + this.refreshTime;
			}

			if(this.newTime < Time.time) {
				this.newTime = Time.time + this.refreshTime;
				// The index may run past the last page; JumpToDataIndex wraps it.
				this.JumpToDataIndex(this.pageIndex + 1);
			}
		}

		/// <summary>
		/// @brief 데이터 인덱스로 점프.
		/// </summary>
		/// <param name="dataIndex">Data index.</param>
		private void JumpToDataIndex(int dataIndex) {
			// Wraps the index: below 0 goes to the last cell and past the end goes to 0, so with 3
			// cells a request for 3 returns to 0 and -1 goes to 2.
			dataIndex = dataIndex < 0 ? (this.scroller.NumberOfCells - 1) : ((dataIndex < this.scroller.NumberOfCells) ? dataIndex : 0);
			var jumpOffset = this.scroller.pageJumpToOffset;
			var centerOffset = this.scroller.pageCellCenterOffset;
			var tween = this.scroller.snapTweenType;
			var time = this.scroller.pageTime;
			// Reuses the scroller's own page-jump settings; the completion callback updates
			// pageIndex and the dots after the tween ends.
			this.scroller.JumpToDataIndex(dataIndex, jumpOffset, centerOffset, true, tween, time, () => {
					this.pageIndex = dataIndex;
					this.RefreshDots(); 
				});
		}

		/// <summary>
		/// @brief 뉴스 설정.
		/// </summary>
		/// <param name="pathArray">Path array.</param>
		/// <param name="refreshTime">Refresh time.</param>
		public void SetNews(List<WWWFile.DownloadPath> pathArray, float refreshTime) {
			// Null or empty input returns early, leaving the previous news, dots and timer as they
			// were.
			if(pathArray == null || pathArray.Count <= 0)
				return;

			// set data.
			this.dataList = new SmallList<WWWFile.DownloadPath>();
			for(var i = 0; i < pathArray.Count; i++) {
				this.dataList.Add(pathArray[i]);
			}
			// ReloadData comes after dataList is filled because the scroller asks this delegate
			// for the count and the cells.
			this.scroller.ReloadData();

			// settings initialize.
			this.pageIndex = 0;

			// dots.
			this.SetupDots(pathArray.Count);
			this.RefreshDots();

			// scroll horizontal.
			if(pathArray.Count == 1) {
				// With a single page, horizontal dragging is turned off.
				this.scrollRect.horizontal = false;
			}
			else {
				this.scrollRect.horizontal = true;
			}

			// load.
			this.isLoaded = true;
			this.refreshTime = refreshTime;
			// The first auto-advance happens refreshTime seconds after this call.
			this.newTime = Time.time + this.refreshTime;
		}

		/// <summary>
		/// @brief 도트들 초기화.
		/// </summary>
		/// <param name="newsCount">News count.</param>
		private void SetupDots(int newsCount) {
			// The template is enabled so each clone starts active, then disabled again at the end
			// so the template itself stays hidden.
			this.dotPrefab.SetActive(true);

			// create dots.
			if(this.dots == null) {
				this.dots = new List<Image>();
			}

			// clear dots.
			this.ClearDots();

			// create dots.
			var modNum = newsCount % 2;
			// Offsets keep the dot row centred on the indicator: with 4 dots and width w,
			// centerIndex is 2 and positions are -1.5w, -0.5w, 0.5w, 1.5w; with 3 dots,
			// centerIndex is 2 and positions are -w, 0, w.
			var centerIndex = (newsCount >> 1) + modNum;
			for(int index = 0; index < newsCount; index++) {
				float centerX = 0f;
				if(modNum == 0) {
					centerX = index * this.dotIntervalWidth - this.dotIntervalWidth * centerIndex + this.dotIntervalWidth / 2f;
				}
				else {
					centerX = index * this.dotIntervalWidth - this.dotIntervalWidth * centerIndex + this.dotIntervalWidth;
				}

				var go = GameObject.Instantiate(this.dotPrefab) as GameObject;
				go.transform.SetParent(this.pageIndicator.transform);
				go.transform.name = index.ToString();
				go.transform.localPosition = new Vector3(centerX, 0, 0);
				var image = go.GetComponent<Image>();

				this.dots.Add(image);
			}

			this.dotPrefab.SetActive(false);
		}

		/// <summary>
		/// @brief 도트 모두 삭제.
		/// </summary>
		private void ClearDots() {
			// Destroys each previous dot's GameObject before the list is emptied, so repeated
			// SetNews calls do not stack dots.
			for(int index = 0; index < this.dots.Count; index++) {
				var image = this.dots[index];
				if(image != null) {
					GameObject.Destroy(image.gameObject);
				}
			}
			this.dots.Clear();
		}

		/// <summary>
		/// @brief 도트 갱신.
		/// </summary>
		private void RefreshDots() {
			// Only the dot at pageIndex gets the on sprite and colour; every other dot gets the
			// off pair.
			if(this.dots != null && 0 < this.dots.Count) {
				for(int index = 0; index < this.dots.Count; index++) {
					var image = this.dots[index];
					if(image != null) {
						if(this.pageIndex != index) {
							// off.
							image.sprite = this.dotSprites.GetSprite(DOT_OFF);
							image.color = this.dotOffColor;
							// SetNativeSize resizes each dot to match its newly assigned sprite.
							image.SetNativeSize();
						}
						else {
							// on.
							image.sprite = this.dotSprites.GetSprite(DOT_ON);
							image.color = this.dotOnColor;
							image.SetNativeSize();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the number of cells.
		/// </summary>
		public int GetNumberOfCells(EnhancedScroller scroller) {
			// dataList is created in Start, and this count drives how many cells the scroller
			// builds.
			return this.dataList.Count;
		}

		/// <summary>
		/// Gets the cell view size.
		/// </summary>
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
			return this.space;
		}

		/// <summary>
		/// Gets the cell view.
		/// </summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
			var cellView = this.scroller.GetCellView(this.cellViewPrefab) as LobbyNewsCellView;
			if(cellView != null) {
				cellView.name = dataIndex.ToString();
				// Each cell gets the path at its data index; clicks raise EVENT.Item with the
				// cell's GameObject.
				cellView.SetItem(this.dataList[dataIndex], (go) => {
					this.DoEvent(EVENT.Item, go);
				});
			}
			return cellView;
		}
	}
}
