using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

namespace com.quaretra.project.app.view.sub
{
	//====================================
	/// <summary>
	/// 카드 수집 전체 셀 뷰
	/// </summary>
	//====================================
	public class CardBookAllCellView : EnhancedScrollerCellView
	{
		#region field
		//====================================
		// temp
		//====================================
		protected Param paramBuffer;

		//====================================
		// inspector
		//====================================
		/// <summary>
		/// 시작 위치
		/// </summary>
		[SerializeField]
		private Vector2 startPosition = new Vector2(-400F, -50F);
		/// <summary>
		/// 카드간 범위
		/// </summary>
		[SerializeField]
		private Vector2 cardInterval = new Vector2(100F, -137F);
		/// <summary>
		/// 최대 열
		/// </summary>
		[SerializeField]
		private int maxColumn = 9;
		//====================================
		// - UI
		/// <summary>
		/// 셀 이름
		/// </summary>
		[SerializeField]
		private Text name;
		/// <summary>
		/// 수집 개수
		/// </summary>
		[SerializeField]
		private Text count;
		/// <summary>
		/// 라인
		/// </summary>
		[SerializeField]
		private Image line;
		/// <summary>
		/// 아이템의 프리팹
		/// </summary>
		[SerializeField]
		private CardCollectionView itemPrefab;
		/// <summary>
		/// 아이템들
		/// </summary>
		[SerializeField]
		private List<CardCollectionView> itemList;
		//====================================
		/// <summary>
		/// 초기화 여부
		/// </summary>
		[SerializeField]
		private bool isInstantiate;
		/// <summary>
		/// 이벤트 콜백
		/// </summary>
		private EventCallback eventCallback;
		#endregion

		#region method
		#region initilization
		/// <summary>
		/// 파라미터 값을 가져온다
		/// </summary>
		/// <returns></returns>
		public Param GetParam()
		{
			// Returns one shared buffer per cell. Each call clears its old contents, so callers
			// must not keep a returned Param across calls.
			if(paramBuffer == null)
				return paramBuffer = new Param();

			paramBuffer.Dispose();
			return paramBuffer;
		}

		/// <summary>
		/// 아이템리스트
		/// </summary>
		public List<CardCollectionView> ItemList
		{
			get
			{
				return itemList;
			}
		}
		#endregion

		#region monobehaviour
		/// <summary>
		/// 활성화 시
		/// </summary>
		private void Awake()
		{
			isInstantiate = false;
		}
		#endregion

		#region window
		/// <summary>
		/// 셀 뷰 갱신
		/// </summary>
		public override void RefreshCellView()
		{
			if(eventCallback == null)
				return;

			// The handler supplies data for this cell's dataIndex. p.cardParam needs an entry at
			// every index whose item is active.
			Param p = eventCallback(this, dataIndex);
			name.text = p.groupName;
			count.text = p.cardCount;
			for(int i = 0; i < itemList.Count; ++i)
			{
				CardCollectionView item = itemList[i];
				// Items beyond the current card count stay in the pool but inactive and are
				// skipped here.
				if(item == null || !item.gameObject.activeSelf)
					continue;

				item.Refresh(p.cardParam[i]);
			}
		}

		/// <summary>
		/// 아이템 배치
		/// </summary>
		/// <param name="cardCount"></param>
		/// <param name="handler"></param>
		/// <param name="callback"></param>
		public void SetItem(int cardCount, EventCallback handler, System.Action<CardCollectionView> callback = null)
		{
			if(itemPrefab == null)
				return;

			// The handler is stored only on the first call. Later calls keep the first handler and
			// ignore the one passed.
			if(isInstantiate == false)
			{
				itemList = new List<CardCollectionView>();

				// 데이타 설정
				eventCallback = handler;

				// 초기화
				isInstantiate = true;
			}

			// 초기화
			if(itemList != null)
			{
				// Every pooled item is hidden first, and then only the first cardCount are
				// re-enabled. Lowering the count hides extra items instead of destroying them.
				for(int i = 0; i < itemList.Count; ++i)
				{
					CardCollectionView view = itemList[i];
					if(view == null)
						continue;

					view.gameObject.SetActive(false);
				}

				// 필요한 개수 재배치

				for(int i = 0; i < cardCount; ++i)
				{
					// Existing slots are reused, and only indices past the pool size create new
					// items, so the pool grows but never shrinks. A null slot stays empty and is
					// not replaced.
					if(i < itemList.Count)
					{
						CardCollectionView view = itemList[i];
						if(view == null)
							continue;

						view.gameObject.SetActive(true);
					}
					else
					{
						CreateItem(i, callback);
					}
				}
			}

			// 갱신
			RefreshCellView();
		}
		#endregion

		#region inner method
		/// <summary>
		/// 아이템 생성
		/// </summary>
		/// <param name="index"></param>
		/// <param name="callback"></param>
		private void CreateItem(int index, System.Action<CardCollectionView> callback = null)
		{
			GameObject go = Instantiate(itemPrefab.gameObject);
			if(go != null)
			{
				go.name = index.ToString();
				go.transform.SetParent(transform);
				go.transform.localScale = Vector3.one;

				// Row-major grid, and maxColumn must be positive. With the defaults, index 10 is
				// column 1, row 1: (-400 + 100, -50 - 137) = (-300, -187).
				float posX = this.startPosition.x + (this.cardInterval.x * (index % this.maxColumn));
				float posY = this.startPosition.y + (this.cardInterval.y * (index / this.maxColumn));

				go.transform.localPosition = new Vector2(posX, posY);

				CardCollectionView view = go.GetComponent<CardCollectionView>();
				// An instance without CardCollectionView stays under this transform but is not
				// tracked in itemList.
				if(view == null)
					return;

				Button button = go.GetComponent<Button>();
				if(button != null)
				{
					// Clearing runtime listeners first leaves exactly one click handler on the new
					// instance.
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(() =>
					{
						if(callback != null)
							callback(view);
					});
				}

				itemList.Add(view);
			}
		}
		#endregion
		#endregion

		#region extra
		/// <summary>
		/// 파라미터
		/// </summary>
		public class Param : System.IDisposable
		{
			public string groupName;
			public string cardCount;
			public List<CardCollectionView.Params> cardParam;

			/// <summary>
			/// Only clears fields so GetParam can hand out the same instance again.
			/// </summary>
			public void Dispose()
			{
				groupName = null;
				cardCount = null;
				cardParam = null;
			}
		}

		/// <summary>
		/// 이벤트 콜백
		/// </summary>
		/// <param name="view"></param>
		/// <param name="dataIndex"></param>
		/// <returns></returns>
		public delegate Param EventCallback(CardBookAllCellView view, int dataIndex);
		#endregion
	}
}
