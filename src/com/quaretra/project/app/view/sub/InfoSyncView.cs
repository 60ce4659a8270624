/*
 * Timing settings: a BGM choice made with a toggle list, and a touch sync button. Refresh copies
 * the labels and switches on the toggle at syncIndex, then sets isInit so that only changes made
 * after that are forwarded. A toggle turning on raises Select with its GameObject, and the button
 * raises TouchSync.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;
using Ext.Unity3D.UI;

using EnhancedUI.EnhancedScroller;

using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.sub
{
	public class InfoSyncView : View
	{
		//=============================== Private

		private Params paramBuffer;
		
		//=============================== SerializeField
		
		[SerializeField]
		private Text bgmHeader;
		[SerializeField]
		private Text bgmDefault;
		[SerializeField]
		private Text bgmSlower;
		[SerializeField]
		private List<Toggle> toggles;
		[SerializeField]
		private Text touchHeader;
		[SerializeField]
		private ButtonCache btnTouchSync;

		//============================================================

		private bool isInit;
		[SerializeField]
		private float height = 180f;

		//=============================== MonoBehaviour
			
		//=============================== Implement View

		public Params GetParam()
		{
			// The buffer is reused; calls after the first return it cleared.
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
			bgmDefault.text = p.bgmDefault;
			bgmSlower.text = p.bgmSlower;
			touchHeader.text = p.touchHeader;
			btnTouchSync.Text = p.btnTouchSyncText;

			// Unlike the sound and option views, syncIndex is used directly as the index. Any
			// value from 0 to toggles.Count - 1 is valid, and a value outside that range throws
			// ArgumentOutOfRangeException.
			var toggle = toggles[p.syncIndex];
			if(toggle != null)
				toggle.isOn = true;

			// This flag is never cleared, so toggle changes from a later Refresh are forwarded
			// too.
			isInit = true;
		}
		
		public void SetPositionY(float y)
		{
			transform.SetLocalPositionY(y);
		}

		//=============================== Protected

		//=============================== Private

		//=============================== Getter & Setter

		//=============================== Override

		//=============================== Event

		public void OnValueChanged(Toggle go)
		{
			// Only the toggle that turns on reports; toggles turning off are ignored.
			if (go.isOn && isInit)
				DoEvent(EVENT.Select, go.gameObject);
		}

		public void OnTouchSync()
		{
			DoEvent(EVENT.TouchSync, null);
		}

		//=============================== InnerClass

		public class Params : IDisposable
		{
			public string bgmHeader;
			public string bgmDefault;
			public string bgmSlower;
			public int syncIndex;
			public string touchHeader;
			public string btnTouchSyncText;

			public void Dispose()
			{
				bgmHeader = null;
				bgmDefault = null;
				bgmSlower = null;
				// The reset value 0 selects the first toggle in Refresh.
				syncIndex = 0;
				touchHeader = null;
				btnTouchSyncText = null;
			}
		}

		//=============================== DEBUG

		//=============================== CONSTANT

		public enum EVENT
		{
			Select,
			TouchSync,
		}
	}
}
