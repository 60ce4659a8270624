/*
 * Shows a card exchange in two phases: a ready view with the current card and an exchange button,
 * and a result view that flips to the new card. OnBuild shows the ready phase and disables OK. The
 * exchange button raises EVENT.Exchange through DoEvent, and RefreshCard is then called with the
 * new card. It plays the result animation while a coroutine swaps the card's visible side by its
 * rotation. When the animation ends, the coroutine resets the rotation, shows the new card's
 * reflection, enables OK and runs the optional callback.
 */
using System;
using System.Collections;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;


using com.quaretra.project.app;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
	public class ThemeExchangePopup : Popup
	{
		public enum EVENT
		{
			Exchange = 0,
		}

		public class Params : Popup.Params
		{
			public CardLargeView.Params cardParam = null;
			public string btnExchangeText;
			public string totalHeader;
			public int total = 0;
		}

		[SerializeField]
		private Transform ready;
		[SerializeField]
		private Image exchanger;
		[SerializeField]
		private CardLargeView card;
		[SerializeField]
		private ButtonCache btnExchange;

		[SerializeField]
		private Transform result;

		[SerializeField]
		private Animation resultAnim;

		[SerializeField]
		private Transform resultCardBase;
		[SerializeField]
		private Transform resultCardRear;
		[SerializeField]
		private Transform resultCardFront;

		[SerializeField]
		private CardLargeView beforeCard;
		[SerializeField]
		private CardLargeView afterCard;

		protected override void OnBuild()
		{
			base.OnBuild();
			
			var param = (Params)this.paramBuffer;
			
			this.ready .gameObject.SetActive(true);
			this.result.gameObject.SetActive(false);
			
			this.card.Refresh(param.cardParam);
			this.btnExchange.Text = param.btnExchangeText;
			this.btnExchange.gameObject.SetActive(true);

			this.beforeCard.Refresh(param.cardParam);
			// OK stays disabled until OnAnimTask sees the result animation finish.
			this.btnOk.Interactable = false;
		}

		public void RefreshCard(CardLargeView.Params cardParam, Action callback = null)
		{
			this.ready .gameObject.SetActive(false);
			this.result.gameObject.SetActive(true);
			
			this.afterCard.Refresh(cardParam);

			this.resultAnim.ForcePlay(true);
			CoroutineTaskManager.AddTask(this.OnAnimTask(callback));
		}

		private IEnumerator OnAnimTask(Action callback = null)
		{
			var wfef = new WaitForEndOfFrame();
			while(this.resultAnim.isPlaying == true)
			{
				var angle = this.resultCardBase.localEulerAngles.y;
				// The rear shows while the base's Y angle is in [90, 270), meaning turned away
				// from the viewer; e.g. 120 shows the rear and 300 the front.
				if(angle >= 90f && angle < 270f)
				{
					this.resultCardRear.gameObject.SetActive(true);
					this.resultCardFront.gameObject.SetActive(false);
				}
				else
				{
					this.resultCardRear.gameObject.SetActive(false);
					this.resultCardFront.gameObject.SetActive(true);
				}
				yield return wfef;
			}
			
			// The rotation is reset so the card ends facing forward whatever frame the animation
			// stopped on.
			this.resultCardBase.localEulerAngles = Vector3.zero;

			this.afterCard.ShowReflection();

			this.btnOk.Interactable = true;

			if(callback != null)
				callback();
		}

		/// <summary>
		/// Bound to the exchange button; forwards the click as EVENT.Exchange.
		/// </summary>
		public void OnExhange(GameObject go)
		{
			this.DoEvent(EVENT.Exchange, go);
		}
	}
}
