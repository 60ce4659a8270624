//////////////////////////////////////////////////////////////////////////////////////////////////////
// 카드 1개 뽑기 View
//////////////////////////////////////////////////////////////////////////////////////////////////////
using System;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	/////////////////////////////////////////////////////////////////////////////
	// OpenCardOneView
	/////////////////////////////////////////////////////////////////////////////
	public class OpenCardOneView : View {
		//////////////////////////////////////////////////////////
		// Const.
		//////////////////////////////////////////////////////////
		private const int ANIM_LOOP = 0;
		/// <summary>
		/// Clip indices in anim: the idle loop and the opening animation.
		/// </summary>
		private const int ANIM_OPEN = 1;

		// 상태.
		public enum STATE
		{
			Loop,
			Open,
			Complete,
			Select,
		}

		// 상태값.
		private STATE state;

		[SerializeField] private ButtonCache	button;
		[SerializeField] private AnimationClips	anim;
		[SerializeField] private Text touch;
		/// <summary>
		/// Invoked once when the state reaches Complete or Select, then cleared.
		/// </summary>
		private Action nextCallback;
		private string openSound;

		/// <summary>
		/// @brief 상태.
		/// </summary>
		public STATE State { get { return this.state; } }

		/// <summary>
		/// Open.
		/// </summary>
		public void Open(Action nextCallback, string touchText, string openSound, STATE state = STATE.Loop) {
			// 다음 콜백 설정.
			this.gameObject.SetActive(true);
			// The button may still be disabled from an earlier OnTouch or Open state, so reopening
			// enables it again.
			if(!this.button.Interactable) {
				// 버튼 설정.
				this.button.Interactable = true;
			}
			this.nextCallback = nextCallback;
			this.touch.text = touchText;
			this.openSound = openSound;

			// 상태 설정.
			this.SetState(state);
		}

		/// <summary>
		/// Close.
		/// </summary>
		public void Close() {
			// Dropping the callback here means a later Complete does not invoke the old one.
			this.nextCallback = null;
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// @brief 상태 설정.
		/// </summary>
		private void SetState(STATE state) {
			this.state = state;

			switch(this.state) {
				case STATE.Loop:
					// 상단 카드 루프 출력.
					this.anim.SelectedIndex = ANIM_LOOP;
					// Loop and Open each select a clip and force it to play; only Loop leaves the
					// button pressable.
					this.anim.Ani.ForcePlay(true);
					this.button.Interactable = true;
					break;
				case STATE.Open:
					this.anim.SelectedIndex = ANIM_OPEN;
					this.anim.Ani.ForcePlay(true);
					this.button.Interactable = false;
					break;
				case STATE.Complete:
				// Complete and Select both fire the stored callback, so calling Open with either
				// state runs it at once.
				case STATE.Select:
					if(this.nextCallback != null) {
						this.nextCallback();
					}
					this.nextCallback = null;
					break;
			}
		}

		void Update() {
			// Polls every frame while in Open and moves to Complete once the opening clip stops
			// playing.
			if(this.state == STATE.Open) {
				if(!this.anim.Ani.isPlaying) {
					this.SetState(STATE.Complete);
				}
			}
		}

		/// <summary>
		/// 선택 처리.
		/// </summary>
		public void OnTouch() {
			SoundFx.Play(this.openSound);
			// Disabled right away so touches during the fade cannot start a second open sequence.
			this.button.Interactable = false;
			// Fades out to white over 0.1 seconds, then back in over 0.1 seconds, and only then
			// starts the opening animation.
			Fade.Out(Color.white, 0.1f, () => {
				Fade.In(Color.white, 0.1f, () => {
					this.SetState(STATE.Open);
				});
			});
		}
	}
}
