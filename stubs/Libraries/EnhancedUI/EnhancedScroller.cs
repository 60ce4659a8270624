// Replacement for EnhancedUI's EnhancedScroller v2 (third-party asset, as modified for this project: page* fields, IsPressed,
// pageJumpComplete). It asks its delegate for the cell count, sizes and cell views, and creates, places and recycles the
// visible cells under the content of its ScrollRect; jumps move the content (linear tween). No rendering.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace EnhancedUI.EnhancedScroller
{
	public class EnhancedScroller : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEndDragHandler
	{
		public enum ScrollDirectionEnum
		{
			Vertical,
			Horizontal,
		}

		/// <summary>
		/// Only immediate and linear exist here. The library's TweenType also offers many easing
		/// curves.
		/// </summary>
		public enum TweenType
		{
			immediate,
			linear,
		}

		public delegate void PageJumpCompleteDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex);

		#region Inspector
		public ScrollDirectionEnum scrollDirection;
		public float spacing;
		public RectOffset padding = new RectOffset();
		public float snapJumpToOffset;
		public float snapCellCenterOffset;
		public float snapTweenTime;
		public TweenType snapTweenType;
		public float pageJumpToOffset;
		public float pageCellCenterOffset;
		public float pageTime;
		#endregion

		public PageJumpCompleteDelegate pageJumpComplete;

		ScrollRect scrollRect;
		RectTransform container;
		IEnhancedScrollerDelegate _delegate;
		bool reloadData;
		float scrollPosition;
		readonly List<float> cellSizes = new List<float>();
		readonly List<float> cellOffsets = new List<float>();
		readonly List<EnhancedScrollerCellView> activeCells = new List<EnhancedScrollerCellView>();
		readonly List<EnhancedScrollerCellView> recycledCells = new List<EnhancedScrollerCellView>();
		int activeStart;
		int activeEnd = -1;

		bool tweening;
		float tweenFrom;
		float tweenTo;
		float tweenDuration;
		float tweenElapsed;
		Action tweenComplete;

		#region Properties
		public IEnhancedScrollerDelegate Delegate
		{
			get { return _delegate; }
			set
			{
				_delegate = value;
				reloadData = true;
			}
		}

		public ScrollRect ScrollRect
		{
			get
			{
				Init();
				return scrollRect;
			}
		}

		public bool IsPressed { get; private set; }

		bool IsVertical
		{
			get { return ScrollDirectionEnum.Vertical == scrollDirection; }
		}

		public float ScrollRectSize
		{
			get
			{
				Rect r = ((RectTransform)transform).rect;
				return IsVertical ? r.height : r.width;
			}
		}

		public int NumberOfCells
		{
			get { return (null != _delegate) ? _delegate.GetNumberOfCells(this) : 0; }
		}

		public int StartDataIndex
		{
			get { return Math.Max(0, activeStart); }
		}

		public int EndDataIndex
		{
			get { return Math.Max(0, activeEnd); }
		}

		float ContentSize
		{
			get
			{
				int n = cellSizes.Count;
				float size = IsVertical ? padding.top + padding.bottom : padding.left + padding.right;
				return (0 < n) ? size + cellOffsets[n - 1] - cellOffsets[0] + cellSizes[n - 1] : size;
			}
		}

		float ScrollSize
		{
			get { return Math.Max(0.0f, ContentSize - ScrollRectSize); }
		}

		public float ScrollPosition
		{
			get { return scrollPosition; }
			set
			{
				Init();
				scrollPosition = Mathf.Clamp(value, 0.0f, ScrollSize);
				container.anchoredPosition = IsVertical ? new Vector2(container.anchoredPosition.x, scrollPosition) : new Vector2(-scrollPosition, container.anchoredPosition.y);
				RefreshVisibleCells();
			}
		}
		#endregion

		#region Mono
		void Awake()
		{
			Init();
		}

		void Update()
		{
			if (reloadData)
			{
				ReloadData();
			}

			if (tweening)
			{
				tweenElapsed += Time.deltaTime;
				float t = Mathf.Clamp01(tweenElapsed / tweenDuration);
				ScrollPosition = tweenFrom + (tweenTo - tweenFrom) * t;
				if (1.0f <= t)
				{
					tweening = false;
					if (null != tweenComplete)
					{
						tweenComplete();
					}
				}
			}
			else if (null != container)
			{
				// The content was moved by someone else (e.g. the ScrollRect): follow it.
				float p = IsVertical ? container.anchoredPosition.y : -container.anchoredPosition.x;
				// The position is polled each frame here. The library's scroller instead reacts to
				// the ScrollRect's onValueChanged event.
				if (p != scrollPosition)
				{
					scrollPosition = p;
					RefreshVisibleCells();
				}
			}
		}

		void Init()
		{
			if (null != scrollRect)
			{
				return;
			}
			scrollRect = GetComponent<ScrollRect>();
			if (null == scrollRect)
			{
				scrollRect = gameObject.AddComponent<ScrollRect>();
			}
			if (null == scrollRect.content)
			{
				var go = new GameObject("Container");
				go.transform.SetParent(transform, false);
				scrollRect.content = (RectTransform)go.transform;
			}
			container = scrollRect.content;
		}
		#endregion

		#region Data
		public void ReloadData()
		{
			ReloadData(0.0f);
		}

		public void ReloadData(float scrollPositionFactor)
		{
			Init();
			reloadData = false;
			tweening = false;
			for (int i = activeCells.Count - 1; 0 <= i; --i)
			{
				Recycle(activeCells[i]);
			}
			activeCells.Clear();
			activeStart = 0;
			activeEnd = -1;

			cellSizes.Clear();
			cellOffsets.Clear();
			float offset = IsVertical ? padding.top : padding.left;
			for (int i = 0, n = NumberOfCells; i < n; ++i)
			{
				float size = _delegate.GetCellViewSize(this, i);
				cellSizes.Add(size);
				cellOffsets.Add(offset);
				offset += size + spacing;
			}
			container.sizeDelta = IsVertical ? new Vector2(container.sizeDelta.x, ContentSize) : new Vector2(ContentSize, container.sizeDelta.y);
			ScrollPosition = scrollPositionFactor * ScrollSize;
		}

		public void RefreshActiveCellViews()
		{
			foreach (EnhancedScrollerCellView cell in activeCells)
			{
				cell.RefreshCellView();
			}
		}

		public void ClearAll()
		{
			foreach (EnhancedScrollerCellView cell in activeCells)
			{
				Destroy(cell.gameObject);
			}
			foreach (EnhancedScrollerCellView cell in recycledCells)
			{
				Destroy(cell.gameObject);
			}
			activeCells.Clear();
			recycledCells.Clear();
			activeStart = 0;
			activeEnd = -1;
		}
		#endregion

		#region Cells
		// A recycled cell made from this prefab, or a new instance of it.
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			Init();
			for (int i = 0; i < recycledCells.Count; ++i)
			{
				EnhancedScrollerCellView recycled = recycledCells[i];
				// Cells are matched by the prefab they were made from. The library matches
				// recycled cells by the cell view's cellIdentifier string.
				if (cellPrefab == recycled.prefab)
				{
					recycledCells.RemoveAt(i);
					return recycled;
				}
			}
			EnhancedScrollerCellView cell = Instantiate(cellPrefab);
			cell.prefab = cellPrefab;
			cell.transform.SetParent(container, false);
			return cell;
		}

		void Recycle(EnhancedScrollerCellView cell)
		{
			cell.gameObject.SetActive(false);
			recycledCells.Add(cell);
		}

		void RefreshVisibleCells()
		{
			int start = 0;
			int end = cellSizes.Count - 1;
			float viewEnd = scrollPosition + ScrollRectSize;
			while (start <= end && cellOffsets[start] + cellSizes[start] < scrollPosition)
			{
				++start;
			}
			while (start <= end && viewEnd < cellOffsets[end])
			{
				--end;
			}

			for (int i = activeCells.Count - 1; 0 <= i; --i)
			{
				EnhancedScrollerCellView cell = activeCells[i];
				if (cell.dataIndex < start || end < cell.dataIndex)
				{
					activeCells.RemoveAt(i);
					Recycle(cell);
				}
			}
			for (int i = start; i <= end; ++i)
			{
				if (i < activeStart || activeEnd < i)
				{
					AddCellView(i);
				}
			}
			activeStart = start;
			activeEnd = end;
		}

		void AddCellView(int dataIndex)
		{
			// Cell index always equals data index here, because this class has no looping. The
			// library's scroller supports looping, which gives cells separate cell indices.
			EnhancedScrollerCellView cell = _delegate.GetCellView(this, dataIndex, dataIndex);
			if (null == cell)
			{
				return;
			}
			cell.dataIndex = dataIndex;
			cell.cellIndex = dataIndex;
			var rt = (RectTransform)cell.transform;
			rt.SetParent(container, false);
			if (IsVertical)
			{
				// Cells are placed by anchored position and size here. The library lays them out
				// with a layout group and padder objects.
				rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -cellOffsets[dataIndex]);
				rt.sizeDelta = new Vector2(rt.sizeDelta.x, cellSizes[dataIndex]);
			}
			else
			{
				rt.anchoredPosition = new Vector2(cellOffsets[dataIndex], rt.anchoredPosition.y);
				rt.sizeDelta = new Vector2(cellSizes[dataIndex], rt.sizeDelta.y);
			}
			cell.gameObject.SetActive(true);
			activeCells.Add(cell);
		}
		#endregion

		#region Jump
		// Moves the cell of dataIndex to scrollerOffset (0..1 of the view) plus cellOffset (0..1 of the cell).
		public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0.0f, float cellOffset = 0.0f, bool useSpacing = true, TweenType tweenType = TweenType.immediate, float tweenTime = 0.0f, Action jumpComplete = null)
		{
			if (dataIndex < 0 || cellSizes.Count <= dataIndex)
			{
				return;
			}
			float cellSize = cellSizes[dataIndex] + (useSpacing ? spacing : 0.0f);
			float target = Mathf.Clamp(cellOffsets[dataIndex] - scrollerOffset * ScrollRectSize + cellOffset * cellSize, 0.0f, ScrollSize);
			if (TweenType.immediate == tweenType || tweenTime <= 0.0f)
			{
				tweening = false;
				ScrollPosition = target;
				if (null != jumpComplete)
				{
					jumpComplete();
				}
				return;
			}
			tweening = true;
			tweenFrom = scrollPosition;
			tweenTo = target;
			tweenDuration = tweenTime;
			tweenElapsed = 0.0f;
			tweenComplete = jumpComplete;
		}

		// Pages to the cell nearest the page position once a drag ends.
		void PageToNearestCell()
		{
			if (0 == cellSizes.Count)
			{
				return;
			}
			float cellPosition = scrollPosition + pageJumpToOffset * ScrollRectSize;
			int dataIndex = 0;
			while (dataIndex + 1 < cellOffsets.Count && cellOffsets[dataIndex + 1] <= cellPosition)
			{
				++dataIndex;
			}
			JumpToDataIndex(dataIndex, pageJumpToOffset, pageCellCenterOffset, true, snapTweenType, pageTime, () => {
				if (null != pageJumpComplete)
				{
					pageJumpComplete(this, dataIndex, dataIndex);
				}
			});
		}
		#endregion

		#region Pointer
		public void OnPointerDown(PointerEventData eventData)
		{
			IsPressed = true;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			IsPressed = false;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			PageToNearestCell();
		}
		#endregion
	}
}
