/*
 * Presents update notices as horizontally paged cells in an EnhancedScroller, with a row of page
 * indicator dots and automatic paging. The popup is its own scroller delegate, supplying one
 * equally sized cell per entry in Params.cellParams. pageIndex tracks the shown page. It is
 * updated by the scroller's pageJumpComplete hook after a swipe and by the completion of
 * JumpToDataIndex, and each update recolors the dots. Update advances one page every refreshTime
 * seconds, wrapping from the last page to the first, and delays that while the scroller is pressed
 * or an arrow jump is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;

using Ext.Unity3D.UI;

using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
	public class UpdateNoticePopup : Popup, IEnhancedScrollerDelegate
	{
		public enum EVENT
		{
			Link = 0,
		}
		
		public class Params : Popup.Params
		{
			public Action<int> pageJumpComplete = null;
			public List<UpdateNoticeCellView.Params> cellParams;
			public float refreshTime;
		}
		
		/// <summary>
		/// Size of every cell, returned by GetCellViewSize.
		/// </summary>
		[SerializeField] private float space;
		
		[SerializeField] private EnhancedScroller enhancedScroller;
		[SerializeField] private EnhancedScrollerCellView cellViewPrefab;
		
		[SerializeField]
		private UICache pageIndicator;
		[SerializeField]
		private GameObject dotPrefab;
		
		[SerializeField]
		private float dotIntervalWidth;
		[SerializeField]
		private Color32 dotOffColor;
		public Color32 DotOffColor
		{
			get { return this.dotOffColor; }
			set { this.dotOffColor = value; }
		}
		[SerializeField]
		private Color32 dotOnColor;
		public Color32 DotOnColor
		{
			get { return this.dotOnColor; }
			set { this.dotOnColor = value; }
		}
		[SerializeField]
		private List<Image> dots = null;

		[SerializeField]
		private ScrollRect scrollRect;

		/// <summary>
		/// Update does nothing until OnBuild has run.
		/// </summary>
		bool isLoaded = false;
		/// <summary>
		/// Set by the arrow buttons and cleared when their jump completes; while set, the
		/// auto-advance time keeps moving forward.
		/// </summary>
		bool isClicked = false;
		int pageIndex = 0;

		/// <summary>
		/// Time.time at which the next automatic page advance happens.
		/// </summary>
		float newTime = 0;

		protected override void OnAwake()
		{
			base.OnAwake();
			
			this.isLoaded = false;
		}
		
		protected override void OnBuild()
		{
			base.OnBuild();
			
			var param = (Params)this.paramBuffer;
			
			this.enhancedScroller.Delegate = this;
			// Runs on scroller-driven page changes; a repeat of the current page is ignored, so
			// the dots and callback update once per change.
			this.enhancedScroller.pageJumpComplete = (EnhancedScroller scroller, int cellIndex, int dataIndex) => {
				if(this.pageIndex == dataIndex)
					return;
				
				this.pageIndex = dataIndex;
				this.RefreshDots();

				if(param.pageJumpComplete != null)
					param.pageJumpComplete(dataIndex);
			};
			
			this.enhancedScroller.ReloadData();
			// Reset after reloading so the first dot is lit and the next auto-advance goes to page
			// 1.
			this.pageIndex = 0;
			
			this.SetupDots(param.cellParams.Count);
			this.RefreshDots();

			// Swiping is turned off when there is only one notice.
			if(param.cellParams.Count == 1)
				this.scrollRect.horizontal = false;
			else
				this.scrollRect.horizontal = true;

			this.isLoaded = true;
			this.isClicked = false;

			this.newTime = Time.time + param.refreshTime;
		}

		private void Update()
		{
			if(this.isLoaded == false)
				return;

			var param = (Params)this.paramBuffer;

			// Pressing or a pending arrow jump pushes the timer back a full refreshTime.
			if(this.enhancedScroller.IsPressed == true || this.isClicked == true)
				this.newTime = Time.time + param.refreshTime;

			// E.g. with refreshTime 5 and no input, five seconds after the last reset the popup
			// jumps to pageIndex + 1.
			if(this.newTime < Time.time)
			{
				this.newTime = Time.time + param.refreshTime;
				this.JumpToDataIndex(this.pageIndex + 1, true);
			}
		}

		private void JumpToDataIndex(int dataIndex, bool isTween)
		{
			// Wraps out-of-range indexes: -1 becomes the last cell and NumberOfCells becomes 0;
			// with 3 cells, 3 becomes 0.
			dataIndex = dataIndex<0 ? this.enhancedScroller.NumberOfCells-1 : (dataIndex < this.enhancedScroller.NumberOfCells ? dataIndex : 0);

			var a = this.enhancedScroller.pageJumpToOffset;
			var b = this.enhancedScroller.pageCellCenterOffset;
			var c = this.enhancedScroller.snapTweenType;
			// A zero duration makes the jump immediate when no tween is wanted.
			var d = isTween ? this.enhancedScroller.pageTime : 0;

			this.enhancedScroller.JumpToDataIndex(dataIndex, a, b, true, c, d,
				() => {
					this.isClicked = false;

					this.pageIndex = dataIndex;
					this.RefreshDots();

					// Only tweened jumps report to Params.pageJumpComplete.
					if(isTween == true)
					{
						var param = (Params)this.paramBuffer;
						
						if(param.pageJumpComplete != null)
							param.pageJumpComplete(dataIndex);
					}
				});
		}

		/// <summary>
		/// Clones dotPrefab once per notice under the indicator, centered on x 0 with
		/// dotIntervalWidth spacing. The prefab is active only while cloning, so the copies start
		/// active. E.g. width 20: 4 notices give half 2 and offsets -30, -10, 10, 30; 3 notices
		/// give half 2 and offsets -20, 0, 20.
		/// </summary>
		private void SetupDots(int newsCount)
		{
			this.dotPrefab.SetActive(true);
			if(this.dots != null)
				this.ClearDots();
			this.dots = new List<Image>();
			
			var odd = newsCount%2;
			var half = (newsCount >> 1) + odd;
			for(int i=0 ; i<newsCount ; ++i)
			{
				var width = 0f;

				if(odd == 0)
					width = (i*this.dotIntervalWidth) - ((this.dotIntervalWidth*half)) + (this.dotIntervalWidth/2);
				else
					width = (i*this.dotIntervalWidth) - ((this.dotIntervalWidth*half)) + this.dotIntervalWidth;

				var obj = (GameObject)GameObject.Instantiate(this.dotPrefab);
				
				obj.transform.SetParent(this.pageIndicator.transform);
				obj.transform.name = "" + i;
				obj.transform.localPosition = new Vector3(width, 0, 0);
				
				var img = obj.GetComponent<Image>();
				
				this.dots.Add(img);
			}
			
			this.dotPrefab.SetActive(false);
		}
		
		/// <summary>
		/// Destroys each dot's game object and empties the list so SetupDots can rebuild it.
		/// </summary>
		private void ClearDots()
		{
			for(int i=0 ; i<this.dots.Count ; ++i)
			{
				var dot = this.dots[i];
				if(dot != null)
					GameObject.Destroy(dot.gameObject);
			}
			this.dots.Clear();
		}
		
		/// <summary>
		/// Gives the dot at pageIndex dotOnColor and the rest dotOffColor, resizing each dot to its
		/// native size.
		/// </summary>
		private void RefreshDots()
		{
			if(this.dots != null && 0 < this.dots.Count)
			{
				for(int i=0 ; i<this.dots.Count ; ++i)
				{
					var dot = this.dots[i];
					if(dot != null)
					{
						if(this.pageIndex != i)
						{
							dot.color = this.dotOffColor;
							dot.SetNativeSize();
						}
						else
						{
							dot.color = this.dotOnColor;
							dot.SetNativeSize();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// The arrow buttons move one page with wrap-around and mark a click so auto-advance waits.
		/// </summary>
		public void OnLeft(GameObject go)
		{
			this.isClicked = true;
			this.JumpToDataIndex(this.pageIndex - 1, true);
		}
		
		public void OnRight(GameObject go)
		{
			this.isClicked = true;
			this.JumpToDataIndex(this.pageIndex + 1, true);
		}
		
		/// <summary>
		/// One cell per notice entry in Params.
		/// </summary>
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			var param = (Params)this.paramBuffer;
			
			return param.cellParams.Count;
		}
		
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return this.space;
		}
		
		/// <summary>
		/// Takes a recycled or new cell from the scroller and fills it with the entry at dataIndex;
		/// a cell that isn't an UpdateNoticeCellView comes back as null.
		/// </summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			var cellView = this.enhancedScroller.GetCellView(this.cellViewPrefab) as UpdateNoticeCellView;

			if(cellView != null)
			{
				var param = (Params)this.paramBuffer;
				
				cellView.name = dataIndex.ToString();
				cellView.SetItem(param.cellParams[dataIndex]);
			}
			
			return cellView;
		}
	}
}
