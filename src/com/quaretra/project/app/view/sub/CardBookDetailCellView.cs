using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	//====================================
	/// <summary>
	/// 카드 수집 세부 셀 뷰
	/// </summary>
	//====================================
	public class CardBookDetailCellView : EnhancedScrollerCellView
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
		private Vector2 startPosition = new Vector2(-215.0F, -20F);
		/// <summary>
		/// 카드간 범위
		/// </summary>
		[SerializeField]
		private Vector2 cardInterval = new Vector2(104.0F, -142F);
		/// <summary>
		/// 최대 열
		/// </summary>
		[SerializeField]
		private int maxColumn = 6;
		//====================================
		// - UI
		/// <summary>
		/// 테마 애니메이션
		/// </summary>
		[SerializeField]
		private Animation themeUpdatedAni;
		/// <summary>
		/// 테마
		/// </summary>
		[SerializeField]
		private RawImage theme;
		/// <summary>
		/// 영수증 버튼
		/// </summary>
		[SerializeField]
		private ButtonCache btnReceipt;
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
		/// <summary>
		/// 테마 업데이트 재생여부
		/// </summary>
		private bool isAlreadyUpdated;
		#endregion

		#region method
		#region initilization
		/// <summary>
		/// 파라미터 값을 가져온다
		/// </summary>
		/// <returns></returns>
		public Param GetParam()
		{
			// Returns one shared buffer per cell. Each call resets it, so callers must not keep a
			// returned Param across calls.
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
			isAlreadyUpdated = false;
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

			Param p = eventCallback(this, dataIndex);
			// The theme texture is reassigned on every refresh, because recycled cells may show a
			// different dataIndex.
			theme.SetCdnTexture(p.themePath);
			
			// The theme animation is forced on every refresh where p.isUpdated is true, including
			// refreshes after scroller recycling.
			if(p.isUpdated)
				themeUpdatedAni.ForcePlay();

			for(int i = 0; i < itemList.Count; ++i)
			{
				CardCollectionView item = itemList[i];
				if(item == null || !item.gameObject.activeSelf)
					continue;

				// p.cardParam needs an entry at every active item index. Inactive pool items
				// beyond memberCount are skipped.
				item.RefreshWithMark(p.cardParam[i]);
			}

			line.gameObject.SetActive(p.isLineVisible);
			btnReceipt.gameObject.SetActive(p.isMe);
		}

		/// <summary>
		/// 아이템 배치
		/// </summary>
		/// <param name="memberCount"></param>
		/// <param name="handler"></param>
		/// <param name="callback"></param>
		public void SetItem(int memberCount, EventCallback handler, System.Action<CardCollectionView> callback = null, System.Action receiptCallback = null)
		{
			if(itemPrefab == null)
				return;

			// The handler and the receipt click handler are bound only on the first call. Handlers
			// and receiptCallback passed later are ignored.
			if(isInstantiate == false)
			{
				itemList = new List<CardCollectionView>();

				// 데이타 설정
				eventCallback = handler;

				// 초기화
				isInstantiate = true;

				// 버튼
				btnReceipt.Button.onClick.RemoveAllListeners();
				btnReceipt.Button.onClick.AddListener(() =>
				{
					if(receiptCallback != null)
						receiptCallback();
				});
			}

			// 초기화
			if(itemList != null)
			{
				// All items are hidden first, and then only the first memberCount are re-enabled
				// or created. The pool grows but never shrinks.
				for(int i = 0; i < itemList.Count; ++i)
				{
					CardCollectionView view = itemList[i];
					if(view == null)
						continue;

					view.gameObject.SetActive(false);
				}

				// 필요한 개수 재배치
				for(int i = 0; i < memberCount; ++i)
				{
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

				// Row-major grid with maxColumn 6. Index 7 is column 1, row 1: (-215 + 104, -20 -
				// 142) = (-111, -162).
				float posX = this.startPosition.x + (this.cardInterval.x * (index % this.maxColumn));
				float posY = this.startPosition.y + (this.cardInterval.y * (index / this.maxColumn));

				go.transform.localPosition = new Vector2(posX, posY);

				CardCollectionView view = go.GetComponent<CardCollectionView>();
				if(view == null)
					return;

				// Clicks are wired through the item's own ButtonCache, not a Button on the root
				// object.
				ButtonCache button = view.Button;
				if(button != null)
				{
					button.Button.onClick.RemoveAllListeners();
					button.Button.onClick.AddListener(() =>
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
			public WWWFile.DownloadPath themePath;
			public bool isUpdated;
			public List<CardCollectionView.Params> cardParam;
			public bool isLineVisible;
			public bool isMe;

			public void Dispose()
			{
				themePath = null;
				isUpdated = false;
				cardParam = null;
				// After a reset, the line and the receipt button are shown unless the handler sets
				// these to false.
				isLineVisible = true;
				isMe = true;
			}
		}

		/// <summary>
		/// 이벤트 콜백
		/// </summary>
		/// <param name="view"></param>
		/// <param name="dataIndex"></param>
		/// <returns></returns>
		public delegate Param EventCallback(CardBookDetailCellView view, int dataIndex);
		#endregion
	}
}
