/*
 * Shows one calendar day cell from a reusable Params. The state decides whether the cell and its
 * day number are shown. The icon type decides how the reward quantity is drawn and at what scale.
 * The mask decides the check mark, a change animation and whether the button is clickable. Refresh
 * runs visibility, reward, mask and button in that order, and a click raises the Receipt event
 * through DoEvent.
 */
namespace com.quaretra.project.app.view.sub
{
	using UnityEngine;
	using System;
	using UnityEngine.UI;
	using Ext.Unity3D;
	using Ext.Unity3D.Cdn;
	using Ext.Unity3D.UI;
    using Ext.String;
	using System.Runtime.CompilerServices;

    /// <summary> 달력 뷰 </summary>
    public class CalendarItemView : View
    {
		/// <summary> 이벤트 타입 </summary>
		public enum EVENT
		{
			Receipt, // 수령
		}

		/// <summary> master.member_appear_check_appear_type </summary>
		public enum MASK
		{
			None,
			Today,
			Check,
			Changed,
		}

		/// <summary> master.appear_check_prize_appear_type </summary>
		public enum STATE
		{
			Disable,
			Enable,
			Reward,
		}

		/// <summary> master.appear_check_prize_image_type </summary>
		enum ICON_TYPE
		{
			Normal,
			Card,
			CardPack,
			GiftBox,
            Birthday,
		}

		#region Animation Member
		const int ANIM_CHECK = 0;
		const int ANIM_CHANGE = 1;
		#endregion

        Params paramBuffer = null;
        
		#region SerializedField Member
        [SerializeField] private ButtonCache button;
        [SerializeField] private AnimationClips anim;
        [SerializeField] private Text day;
        [SerializeField] private UICache reward;
        [SerializeField] private RawImage rewardImage;
        [SerializeField] private Text rewardText;
        [SerializeField] private Image badge;
        [SerializeField] private Text badgeText;
        [SerializeField] private UICache check;
		[SerializeField] private Vector3 defaultRewardScale = new Vector3(0.75f, 0.75f, 1f);
		[SerializeField] private Vector3 birthDayRewardScale = new Vector3(1.65f, 1.65f, 1f);
		#endregion

		/// <summary> 파라메터 </summary>
		public Params GetParam()
		{
			// The first call creates the shared buffer, and later calls clear and return that same
			// instance.
			if (paramBuffer == null) return paramBuffer = new Params();

			paramBuffer.Dispose();
			return paramBuffer;
		}

		/// <summary> 버튼 </summary>
		public ButtonCache Button { get { return button; } }
		
		/// <summary> 애니메이션 </summary>
		public AnimationClips Anim { get { return anim; } }

		/// <summary> 초기화 </summary>
		void Awake()
		{
			// Both start hidden. RefreshReward only ever turns reward on, so a cell whose Params
			// has no icon keeps whatever reward display it had before.
			reward.gameObject.SetActive(false);
			check.gameObject.SetActive(false);
		}

		/// <summary> 갱신 </summary>
		public void Refresh(Params p, int index = -1)
		{
			// A null Params leaves the cell untouched. An undefined state matches no case, but the
			// reward, mask and button steps still run.
			if (p == null) return;

			switch (p.state)
			{
				case STATE.Disable:
				gameObject.SetActive(false);
				break;

				case STATE.Enable:
				gameObject.SetActive(true);
				day.gameObject.SetActive(true);
				day.text = p.day.ToString();
				break;

				case STATE.Reward:
				gameObject.SetActive(true);
				day.gameObject.SetActive(false);
				break;
			}
			
			RefreshReward(p);
			RefreshMask(p.mask);
			RefreshButton(p, index);
		}

		/// <summary> 보상 갱신 </summary>
		void RefreshReward(Params p)
		{
			/// <note> 이미지가 없는 경우, 보상 표시 불가 </note>
			if (p.iconDownloadPath == null) return;

			reward.gameObject.SetActive(true);
			reward.transform.localScale = p.scale;
			
			rewardImage.SetCdnTexture(p.iconDownloadPath);
			// The scale is reset to the default first, so a cell reused after a Birthday reward
			// does not keep the larger scale.
			rewardImage.transform.localScale = defaultRewardScale;
			rewardText.gameObject.SetActive(false);
			badge.gameObject.SetActive(false);
			
			// iconType is a raw short cast to the enum. A value outside 0 to 4 matches no case and
			// leaves only the image shown.
			switch ((ICON_TYPE)p.iconType)
			{
				case ICON_TYPE.Normal:
				rewardText.gameObject.SetActive(true);
				rewardText.text = p.iconQuantity.ToCommaSeparatedStringI();
				break;

				case ICON_TYPE.Card:
				badge.gameObject.SetActive(true);
				badgeText.text = p.iconQuantity.ToCommaSeparatedStringI();
				break;

				case ICON_TYPE.CardPack:
				/// <note> 이미지만 표시됨, 개수 표시 불가 </note>
				break;

				case ICON_TYPE.GiftBox:
				/// <note> 이미지만 표시됨, 개수 표시 불가 </note>
				break;

				case ICON_TYPE.Birthday:
				rewardImage.transform.localScale = birthDayRewardScale;
				break;
			}
		}
		
		/// <summary> 마스크 갱신 </summary>
		void RefreshMask(MASK mask)
		{
			check.gameObject.SetActive(false);
			
			switch (mask)
			{
				case MASK.Check:
				check.gameObject.SetActive(true);
				break;

				// A Changed mask replays the change animation on every Refresh, not only on the
				// first one.
				case MASK.Changed:
				PlayChangeEffect();
				break;
			}
		}
		
		/// <summary> 버튼 갱신 </summary>
		void RefreshButton(Params p, int index = -1)
		{
			// The button starts disabled and is enabled in only two cases: Normal, Card and
			// CardPack when the mask is Today, or GiftBox and Birthday when index is negative (the
			// default). Check and Changed then force it off again. For example, a GiftBox cell
			// refreshed with index 2 stays disabled, while one with index -1 and mask None is
			// clickable.
			button.Interactable = false;

			switch ((ICON_TYPE)p.iconType)
			{
				case ICON_TYPE.Normal:
				case ICON_TYPE.Card:
				case ICON_TYPE.CardPack:
				if (p.mask == MASK.Today) button.Interactable = true;
				break;

				case ICON_TYPE.GiftBox:
				case ICON_TYPE.Birthday:
				if (index < 0) button.Interactable = true;
				break;
			}
			
			if (p.mask == MASK.Check || p.mask == MASK.Changed)
			{
				button.Interactable = false;
			}
		}
		
		/// <summary> 이펙트 재생 </summary>
		public void PlayCheckEffect()
		{
			check.gameObject.SetActive(true);
			anim.SelectedIndex = ANIM_CHECK;
			anim.Ani.ForcePlay(clip: true);
		}
		
		/// <summary> 이펙트 재생 </summary>
		void PlayChangeEffect()
		{
			check.gameObject.SetActive(true);
			anim.SelectedIndex = ANIM_CHANGE;
			anim.Ani.ForcePlay(clip: true);
		}

		#region Button.OnClick Callback

		public void OnClick(GameObject go)		
		{
			DoEvent(EVENT.Receipt, go);
		}

		#endregion

		/// <summary> 매개변수 </summary>
		public class Params : IDisposable
		{
			/// <summary> 수령가능 여부 </summary>
			public bool				isReward;
			
			/// <summary> 노출상태 </summary>
			public STATE			state;
			
			/// <summary> 보상상태 </summary>
			public MASK				mask;

			/// <summary> 일자 </summary>
			public int				day;

			/// <summary> 스케일 </summary>
			public Vector3			scale;

			/// <summary> 보상종류 </summary>
			public short			iconType;
			
			/// <summary> 보상이미지 </summary>
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath	iconDownloadPath;
			
			/// <summary> 보상수량 </summary>
			public int				iconQuantity;

			/// <summary>
			/// Resets to a hidden, unmasked Normal cell with no icon, and isReward keeps its
			/// previous value. scale becomes a zero vector, which RefreshReward applies to the
			/// reward, so callers need to set it.
			/// </summary>
			public void Dispose()
			{
				state = STATE.Disable;
				mask = MASK.None;
				day = 0;
				scale = new Vector3();
				iconType = 0;
				iconDownloadPath = null;
				iconQuantity = 0;
			}
		}
    }
}
