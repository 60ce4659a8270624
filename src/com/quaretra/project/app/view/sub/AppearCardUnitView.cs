/*
 * Tracks one card's reveal as a small state machine. ReadyToAppear hides the card in Ready, and
 * StartAppear shows it and plays the clip in Appear. Update moves it to Stopped when the clip
 * ends, and StartLoop sets Loop and turns on a highlight. IsAppearComplete, which the group view
 * polls, is true in Stopped or Loop.
 */
namespace com.quaretra.project.app.view.sub
{
	using UnityEngine;
	using Ext.Unity3D.UI;
	using Ext.Unity3D;

    public class AppearCardUnitView : View
	{
		private enum STATE
		{
			Ready = 0,
			Appear,
			Stopped,
			Loop
		}

        private STATE state;

        [SerializeField] private CardLargeView card;
        [SerializeField] private AnimationClips anim;


		/// <summary>
		/// 등장 애니메이션 경과 확인(true = 완료)
		/// </summary>
		public bool IsAppearComplete { get { return state == STATE.Stopped || state == STATE.Loop; } }

		/// <summary>
		/// 카드이미지 갱신
		/// </summary>
		public void Refresh(CardLargeView.Params p)
		{
            card.Refresh(p);
		}

		/// <summary>
		/// 변수 초기화
		/// </summary>
		public void ReadyToAppear()
		{
			state = STATE.Ready;

			gameObject.SetActive(false);
            card.HideReflection();
            card.HideSelectEffect();
		}

		/// <summary>
		/// 카드등장 애니메이션 시작
		/// </summary>
		public void StartAppear()
		{
			state = STATE.Appear;

			gameObject.SetActive(true);
			anim.Ani.ForcePlay(clip: true);
		}

		/// <summary>
		/// 카드반짝임 애니메이션 시작
		/// </summary>
		public void StartLoop(bool isSelect)
		{
			state = STATE.Loop;

            if (isSelect)
                card.ShowSelectEffect();
            else
    			card.ShowReflection();
		}

        private void Update()
        {
            // Update does not run while the object is inactive, so nothing changes here during
            // Ready.
            if(state == STATE.Appear && !anim.Ani.isPlaying)
            {
                state = STATE.Stopped;
            }
        }
    }
}
