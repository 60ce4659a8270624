/*
 * BGM and effect sound settings, each shown as a label set and a toggle pair. Refresh copies the
 * labels, switches on one toggle per pair from the index values, and only then sets isInit, so the
 * changes it triggers itself are not forwarded. After that, a toggle turning on raises Bgm or
 * Effect with its GameObject.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;

using EnhancedUI.EnhancedScroller;

using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.sub
{
	public class InfoSoundView : View
	{
		//=============================== Private

		private Params paramBuffer;
		
		//=============================== SerializeField

		[SerializeField]
		private Text bgmHeader;
		[SerializeField]
		private Text bgmOn;
		[SerializeField]
		private Text bgmOff;
		[SerializeField]
		private List<Toggle> bgmToggles;
		[SerializeField]
		private Text effectHeader;
		[SerializeField]
		private Text effectOn;
		[SerializeField]
		private Text effectOff;
		[SerializeField]
		private List<Toggle> effectToggles;

		private bool isInit;
		[SerializeField]
		private float height = 180f;

		//=============================== MonoBehaviour
			
		//=============================== Implement View

		public Params GetParam()
		{
			// The buffer is shared; later calls clear it and return the same object.
			if (paramBuffer == null)
				return paramBuffer = new Params();

			paramBuffer.Dispose();

			return paramBuffer;
		}

		public float Height
		{
			get { return height; }
		}

		//=============================== NULLSTONE

		//=============================== Public

		public void Refresh(Params p)
		{
			if (p == null)
				return;

			bgmHeader.text = p.bgmHeader;
			bgmOn.text = p.bgmOn;
			bgmOff.text = p.bgmOff;

			// 0 picks toggles[0] and any other value picks toggles[1]. For example, 1 and 5 both
			// select the second toggle. This differs from the options view, which tests for -1.
			int bgmIndex = p.bgmIndex == 0 ? 0 : 1;
			var bgmToggle = bgmToggles[bgmIndex];
			if(bgmToggle != null)
				bgmToggle.isOn = true;

			effectHeader.text = p.effectHeader;
			effectOn.text = p.effectOn;
			effectOff.text = p.effectOff;

			// Same mapping for the effect pair: only 0 selects the first toggle.
			int effectIndex = p.effectIndex == 0 ? 0 : 1;
			var effectToggle = effectToggles[effectIndex];
			if(effectToggle != null)
				effectToggle.isOn = true;

			// isInit is set once both pairs are done and is never cleared, so later Refresh calls
			// do raise events.
			isInit = true;
		}
		
		public void SetPositionY(float y)
		{
			transform.SetLocalPositionY(y);
		}

		public void OnValueChangedBgm(Toggle go)
		{
			// Toggles turning off are ignored. Listeners tell the on and off choices apart by the
			// GameObject.
			if (go.isOn && isInit)
				DoEvent(EVENT.Bgm, go.gameObject);
		}

		public void OnValueChangedEffect(Toggle go)
		{
			if (go.isOn && isInit)
				DoEvent(EVENT.Effect, go.gameObject);
		}


		//=============================== Protected

		//=============================== Private

		//=============================== Getter & Setter

		//=============================== Override

		//=============================== Event

		//=============================== InnerClass

		public class Params : IDisposable
		{
			public string bgmHeader;
			public string bgmOn;
			public string bgmOff;
			public int bgmIndex;
			public string effectHeader;
			public string effectOn;
			public string effectOff;
			public int effectIndex;

			public void Dispose()
			{
				bgmHeader = null;
				bgmOn = null;
				bgmOff = null;
				// Both indexes reset to 0, which selects the first toggle of each pair.
				bgmIndex = 0;
				effectHeader = null;
				effectOn = null;
				effectOff = null;
				effectIndex = 0;
			}
		}

		//=============================== DEBUG

		//=============================== CONSTANT

		public enum EVENT
		{
			Bgm,
			Effect
		}
	}
}
