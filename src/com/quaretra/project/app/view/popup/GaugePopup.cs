/*
 * Shows a popup that starts with only a cancel button and, when a progress callback is given, a
 * fill gauge. OnBuild resets the gauge and queues OnProgress with CoroutineTaskManager. At each
 * frame end the coroutine asks the callback for progress and clamps it to 0..1. It stops once the
 * gauge is full or the popup has closed. When full, Complete reapplies the icon, title and message
 * from the build parameters and swaps the cancel button for OK.
 */
using System.Collections;
using System.Collections.Generic;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.popup
{
	public class GaugePopup : Popup
	{
		public class Params : Popup.Params
		{
			public ProgressCallback progressCallback = null;
			public float delayTime;
			public float displayTerm;

			public com.quaretra.project.app.view.sub.TipView.OnMessageCallback tip = null;
		}
		
		public class Result : Popup.Result
		{
			public bool isComplete = false;

			public override void Clear()
			{
				base.Clear();
				
				this.isComplete = false;
			}
		}

		/// <summary>
		/// Returns the current progress; values outside 0..1 are clamped before filling the gauge,
		/// so 1.3 counts as finished and -0.2 as empty.
		/// </summary>
		public delegate float ProgressCallback(GaugePopup pop);

		[SerializeField]
		private UICache gaugeBase;
		[SerializeField]
		private Image gauge;
		[SerializeField]
		private com.quaretra.project.app.view.sub.TipView tip;

		public bool GaugeVisible
		{
			get { return this.gaugeBase != null && this.gaugeBase.gameObject != null ? this.gaugeBase.gameObject.activeSelf : false; }
			set { if(this.gaugeBase != null && this.gaugeBase.gameObject != null) this.gaugeBase.gameObject.SetActive(value); }
		}
		
		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)this.paramBuffer;
			
			this.BtnCancelVisible = true;
			this.BtnOkVisible = false;

			if(param.progressCallback != null)
			{
				this.GaugeVisible = true;
				this.gauge.fillAmount = 0f;
				CoroutineTaskManager.AddTask(this.OnProgress(param.progressCallback));
			}
			else
			{
				this.GaugeVisible = false;
			}

			this.tip.Setup(param.delayTime, param.displayTerm, param.tip);
			
			if(this.colorCallback != null)
			{
				this.colorCallback(this.gauge, this.gauge.color, 0);
				this.colorCallback(this.btnOk.Box, this.btnOk.Box.color, 1);
			}
		}

		private IEnumerator OnProgress(ProgressCallback callback)
		{
			var wfef = new WaitForEndOfFrame();

			do
			{
				yield return wfef;

				// Leaves without calling Complete if the popup closed while the task was waiting.
				if(!this.IsOpened)
					yield break;

				this.gauge.fillAmount = Mathf.Clamp01(callback(this));
			}
			while(this.gauge.fillAmount < 1f);

			this.Complete();
		}

		private void Complete()
		{
			var param = (Params)this.paramBuffer;
			
			this.IconName = param.icon;
			this.TitleString = param.title;
			this.MessageString = param.message;

			this.BtnCancelVisible = false;
			this.BtnOkVisible = true;
		}
	}
}
