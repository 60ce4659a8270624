using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Ext.String;

namespace com.quaretra.project.app.view.sub
{
	//====================================
	/// <summary>
	/// 출석 연속보상 아이템 뷰
	/// </summary>
	//====================================
	public class ConsecutionItemView : View
	{
		#region field
		//====================================
		// temp
		//====================================
		private STATE state;
		/// <summary>
		/// One buffer reused by GetParam. Each call clears the previous contents.
		/// </summary>
		private Params paramBuffer;
		/// <summary>
		/// RectTransform (캐시)
		/// </summary>
		[SerializeField]
		private RectTransform rectTransform;

		//====================================
		// inspector
		//====================================
		/// <summary>
		/// 보상 효과 알파 값
		/// </summary>
		[SerializeField]
		private float rewardAlpha = 0.3F;
		/// <summary>
		/// 보상 기본 스케일
		/// </summary>
		[SerializeField]
		private Vector3 defaultRewardScale = new Vector3(0.6F, 0.6F, 1F);
		//====================================
		// - UI
		/// <summary>
		/// 애니메이션
		/// </summary>
		[SerializeField]
		private AnimationClips anim;
		/// <summary>
		/// Day
		/// </summary>
		[SerializeField]
		private Text day;
		/// <summary>
		/// 보상 Carrier
		/// </summary>
		[SerializeField]
		private UICache reward;
		/// <summary>
		/// 보상 캔버스 그룹
		/// </summary>
		[SerializeField]
		private CanvasGroup rewardCanvasGroup;
		/// <summary>
		/// 보상 이미지
		/// </summary>
		[SerializeField]
		private RawImage rewardImage;
		/// <summary>
		/// 보상 텍스트
		/// </summary>
		[SerializeField]
		private Text rewardText;
		/// <summary>
		/// 보상 배지
		/// </summary>
		[SerializeField]
		private Image badge;
		/// <summary>
		/// 보상 배지 텍스트
		/// </summary>
		[SerializeField]
		private Text badgeText;
		/// <summary>
		/// 확인 스프라이트
		/// </summary>
		[SerializeField]
		private UICache check;
		/// <summary>
		/// 빛 이펙트
		/// </summary>
		[SerializeField]
		private UICache effect;

		//====================================
		// callback
		//====================================
		private System.Action completeCallback;
		#endregion

		#region property
		public STATE State
		{
			get
			{
				return state;
			}
		}

		/// <summary>
		/// param을 얻는다.
		/// </summary>
		/// <returns></returns>
		public Params GetParam()
		{
			if(paramBuffer == null)
				return paramBuffer = new Params();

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
				return this.rectTransform;
			}
		}
		#endregion

		#region monobehaviour
		/// <summary>
		/// 활성화 시
		/// </summary>
		private void Awake()
		{
			// Reward, check and effect start hidden. Reward appears only once RefreshReward gets
			// an icon path or PlayCheckEffect runs.
			reward.gameObject.SetActive(false);
			check.gameObject.SetActive(false);
			effect.gameObject.SetActive(false);
		}
		#endregion

		#region use window method
		/// <summary>
		/// 갱신
		/// </summary>
		/// <param name="p"></param>
		public void Refresh(Params p)
		{
			if(p == null)
				return;

			// The state is applied last, so its alpha and check mark sit on top of the freshly set
			// reward.
			this.CachedTransform.SetLocalPositionX(p.position);
			day.text = p.day.ToString();
			RefreshReward(p);
			RefreshState(p.state);
		}

		/// <summary>
		/// 보상 갱신
		/// </summary>
		private void RefreshReward(Params p)
		{
			// 아이콘
			if(p.iconDownloadPath == null)
				return;

			// With no icon path the method returned early, leaving text, badge and any earlier
			// icon as they were.
			reward.gameObject.SetActive(true);
			rewardImage.SetCdnTexture(p.iconDownloadPath);

			// 색상
			rewardText.gameObject.SetActive(false);
			badge.gameObject.SetActive(false);

			// iconType is cast without a range check. CardPack, GiftBox, Birthday and unknown
			// values show only the image, with text and badge hidden.
			switch((ICON_TYPE)p.iconType)
			{
				case ICON_TYPE.Normal:
					rewardText.gameObject.SetActive(true);
					rewardText.text = p.iconQuantity.ToCommaSeparatedStringI();
					break;
				case ICON_TYPE.Card:
					badge.gameObject.SetActive(true);
					badgeText.text = p.iconQuantity.ToCommaSeparatedStringI();
					break;
				// 카드팩
				case ICON_TYPE.CardPack:
					break;
				// 선물 상자
				case ICON_TYPE.GiftBox:
					break;
				// Special (생일선물)
				case ICON_TYPE.Birthday:
					break;
			}
		}

		/// <summary>
		/// 아이템 상태
		/// </summary>
		/// <param name="state"></param>
		public void RefreshState(STATE state)
		{
			this.state = state;
			// The check mark is hidden first, so only Checked shows it. A state with no case keeps
			// the previous alpha.
			check.gameObject.SetActive(false);
			switch(state)
			{
				case STATE.Normal:
					rewardCanvasGroup.alpha = 1F;
					check.gameObject.SetActive(false);
					break;
				case STATE.Checked:
					// Checked dims the reward to rewardAlpha, 0.3 by default.
					rewardCanvasGroup.alpha = this.rewardAlpha;
					check.gameObject.SetActive(true);
					break;
			}
		}

		/// <summary>
		/// 출첵시 이펙트 재생
		/// </summary>
		/// <param name="callback"></param>
		public void PlayCheckEffect(System.Action callback = null)
		{
			// A new call replaces any pending callback, so only the latest runs when the effect
			// ends.
			this.completeCallback = callback;
			reward.gameObject.SetActive(true);
			effect.gameObject.SetActive(true);
			anim.Ani.ForcePlay();
			// The signal cancels the task once this component is destroyed, because Unity's ==
			// null is true for destroyed objects. The callback then never runs.
			CoroutineTaskManager.AddTask(OnTask(
				new Ext.Async.CancellableSignal(() => { return this == null; })
				));
		}

		/// <summary>
		/// 이펙트가 끝나는 것을 감지하는 이벤트
		/// </summary>
		/// <param name="signal"></param>
		/// <returns></returns>
		private IEnumerator OnTask(Ext.Async.CancellableSignal signal)
		{
			WaitForEndOfFrame wfef = new WaitForEndOfFrame();
			
			// At least one frame always passes before isPlaying is checked.
			do
			{
				yield return wfef;

				// 코루틴 취소 체크
				if(Ext.Async.CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			} while(anim.Ani.isPlaying);
			// After the animation the reward goes back to defaultRewardScale, (0.6, 0.6, 1) unless
			// set in the inspector.
			reward.transform.localScale = this.defaultRewardScale;

			// 완료 콜백 실행
			if(this.completeCallback != null)
				this.completeCallback();

			// Cleared after the call, so a callback that starts another effect has that new
			// callback cleared here.
			this.completeCallback = null;
		}
		#endregion

		#region extra
		/// <summary>
		/// 아이콘 타입
		/// </summary>
		private enum ICON_TYPE
		{
			/// <summary>
			/// 떨떨하트
			/// </summary>
			Normal,
			/// <summary>
			/// 카드
			/// </summary>
			Card,
			/// <summary>
			/// 카드팩
			/// </summary>
			CardPack,
			/// <summary>
			/// 선물 상자
			/// </summary>
			GiftBox,
			/// <summary>
			/// Special (생일선물)
			/// </summary>
			Birthday,
		}

		/// <summary>
		/// 상태
		/// </summary>
		public enum STATE
		{
			/// <summary>
			/// 일반
			/// </summary>
			Normal,
			/// <summary>
			/// 첵
			/// </summary>
			Checked,
		}

		/// <summary>
		/// 출석 연속보상 아이템 뷰 정보
		/// </summary>
		public class Params : System.IDisposable
		{
			/// <summary>
			/// The local x position applied in Refresh.
			/// </summary>
			public float position;                                //출석 보상 아이템 position x 값
			public STATE state;
			public short day;                                     //출첵 Day
			/// <summary>
			/// Holds an ICON_TYPE value stored as a short.
			/// </summary>
			public short iconType;
			public WWWFile.DownloadPath iconDownloadPath;
			public int iconQuantity;								// 보상 개수

			public void Dispose()
			{
				position = 0F;
				state = STATE.Normal;
				day = 0;
				iconType = 0;
				iconDownloadPath = null;
				iconQuantity = 0;
			}
		}
		#endregion
	}
}
