using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	//====================================
	/// <summary>
	/// 카드 수집 그룹 셀 뷰
	/// </summary>
	//====================================
	public class CardBookGroupCellView : EnhancedScrollerCellView
	{
		#region field
		//====================================
		// temp
		//====================================
		protected Param paramBuffer;
		/// <summary>
		/// RectTransform (캐시)
		/// </summary>
		private RectTransform cachedRectTransform;

		//====================================
		// inspector
		//====================================
		/// <summary>
		/// 버튼
		/// </summary>
		[SerializeField]
		private ButtonCache button;
		//====================================
		// - UI
		/// <summary>
		/// 상태
		/// </summary>
		[SerializeField]
		private CardBookStatusView status;
		/// <summary>
		/// 엠블럼
		/// </summary>
		[SerializeField]
		private Emblem emblem;
		/// <summary>
		/// 그룹이름
		/// </summary>
		[SerializeField]
		private Text groupName;
		/// <summary>
		/// 뉴 마크
		/// </summary>
		[SerializeField]
		private Image newMark;
		/// <summary>
		/// 반사
		/// </summary>
		[SerializeField]
		private UICache reflection;
		/// <summary>
		/// 라인
		/// </summary>
		[SerializeField]
		private UICache line;
		/// <summary>
		/// 파티클
		/// </summary>
		[SerializeField]
		private ParticleEngine particle;
		//====================================
		/// <summary>
		/// 초기화 여부
		/// </summary>
		[SerializeField]
		private bool isInstantiate;
		/// <summary>
		/// 이벤트 리스너
		/// </summary>
		private OnEventListener onEventListener;
		/// <summary>
		/// 애니메이션 재생여부
		/// </summary>
		private bool isAlreadyUpdated;
		//====================================
		/// <summary>
		/// 애니메이션 클립
		/// </summary>
		[SerializeField]
		private AnimationClips anim;
		//====================================
		/// <summary>
		/// 대기 시간
		/// </summary>
		[SerializeField]
		private float waitTime = 0.2F;
		/// <summary>
		/// 지연 시간
		/// </summary>
		private float curTime;
		#endregion

		#region method
		#region initilization
		/// <summary>
		/// 파라미터 값을 가져온다
		/// </summary>
		/// <returns></returns>
		public Param GetParam()
		{
			// Returns one shared buffer per cell, cleared on each call. Callers must not keep the
			// previous Param.
			if(paramBuffer == null)
				return paramBuffer = new Param();

			paramBuffer.Dispose();
			return paramBuffer;
		}

		/// <summary>
		/// RectTransform (캐시)
		/// </summary>
		public RectTransform CachedRectTransform
		{
			get
			{
				// The RectTransform is looked up once and then reused.
				if(cachedRectTransform == null)
				{
					cachedRectTransform = GetComponent<RectTransform>();
				}
				return cachedRectTransform;
			}
		}

		/// <summary>
		/// 애니메이션
		/// </summary>
		public AnimationClips Anim
		{
			get
			{
				return anim;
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
		/// 갱신
		/// </summary>
		/// <param name="p"></param>
		private void Refresh(Param p)
		{
			// 상태
			status.Refresh(p.statusParams);

			// 이하는 null 스위칭 처리되므로 return 추가
			if(emblem == null)
				return;

			// 엠블럼
			emblem.UpdateEmblem(p.emblemPath, Emblem.DIRECTION.LeftTop);
			// 그룹이름
			groupName.text = p.groupName;
			// New
			newMark.gameObject.SetActive(p.isNew);

			// Line
			if(p.isMaxLevel)
			{
				// Activate before playing. In the other branch, stop before hiding.
				line.gameObject.SetActive(true);
				line.animation.ForcePlay();
			}
			else
			{
				line.animation.ForceStop();
				line.gameObject.SetActive(false);
			}

			// 반사
			if(p.isUpdatedTheme && !isAlreadyUpdated)
			{
				// Latches so the reflection plays at most once per cell instance. Awake is the
				// only reset, so a recycled cell shown for another dataIndex does not replay it.
				isAlreadyUpdated = true;
				reflection.animation.ForcePlay();
			}
		}

		/// <summary>
		/// 셀 뷰 갱신
		/// </summary>
		public override void RefreshCellView()
		{
			if(onEventListener == null)
				return;

			Refresh(onEventListener(this, dataIndex));
		}

		/// <summary>
		/// 아이템 배치
		/// </summary>
		/// <param name="handler"></param>
		/// <param name="callback"></param>
		public void SetItem(OnEventListener handler, System.Action<GameObject> callback = null)
		{
			// On reuse, the listener and click handler from the first call stay in place. The
			// handler and callback passed now are ignored, and only scale and data are refreshed.
			if(isInstantiate == true)
			{
				CachedRectTransform.localScale = Vector3.one;
				RefreshCellView();
				return;
			}

			isInstantiate = true;
			// 데이타 설정
			onEventListener = handler;

			CachedRectTransform.localScale = Vector3.one;

			// The refresh runs before the button is wired, so onEventListener must already be set.
			RefreshCellView();

			button.Button.onClick.RemoveAllListeners();
			button.Button.onClick.AddListener(() =>
			{
				// A click plays the press animation and shows the loading indicator. The callback
				// is invoked only after the WaitAnim delay.
				Anim.Ani.ForcePlay();
				LoadingIndicator.Active();
				CoroutineTaskManager.AddTask(WaitAnim(() =>
				{
					if(callback != null)
						callback(gameObject);
				}));
			});
		}
		#endregion

		#region inner method
		/// <summary>
		/// 애니메이션 대기
		/// </summary>
		/// <param name="Callback"></param>
		/// <returns></returns>
		private IEnumerator WaitAnim(System.Action Callback)
		{
			WaitForEndOfFrame wfef = new WaitForEndOfFrame();
			// With a waitTime of 0 the loop is skipped and the callback runs in the click frame.
			// Unscaled time keeps the 0.2 s delay independent of Time.timeScale, including when it
			// is 0.
			if(waitTime != 0F)
			{
				// curTime is a field, so every pending wait started from this cell shares this one
				// counter.
				curTime = 0F;
				while(curTime < waitTime)
				{
					// 시간 증분
					curTime += Time.unscaledDeltaTime;

					// 프레임 대기
					yield return wfef;
				}
			}

			// 실행
			if(Callback != null)
				Callback();
		}
		#endregion
		#endregion

		#region extra
		/// <summary>
		/// 파라미터
		/// </summary>
		public class Param : System.IDisposable
		{
			public CardBookStatusView.Param statusParams;
			public WWWFile.DownloadPath emblemPath;
			public string groupName;
			public bool isNew;
			public bool isRGrade;
			public bool isMaxLevel;
			public bool isUpdatedTheme;

			public void Dispose()
			{
				// Resets fields so GetParam can reuse the same instance.
				statusParams = null;
				emblemPath = null;
				groupName = null;
				isNew = false;
				isRGrade = false;
				isMaxLevel = false;
			}
		}

		/// <summary>
		/// 이벤트 리스너
		/// </summary>
		/// <param name="view"></param>
		/// <param name="dataIndex"></param>
		/// <returns></returns>
		public delegate Param OnEventListener(CardBookGroupCellView view, int dataIndex);
		#endregion
	}
}
