/*
 * Graphics quality and language options. Refresh sets the labels and switches on one graphics
 * toggle. Only after that does it set isInit, so the change it triggers itself is not reported.
 * After that, turning a toggle on raises Select with that toggle's GameObject, and the language
 * button raises Language.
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
	public class InfoOptionView : View
	{
		//=============================== Private

		private Params paramBuffer;
		
		//=============================== SerializeField
		
		[SerializeField]
		private Text graphicHeader;
		[SerializeField]
		private Text graphicHigh;
		[SerializeField]
		private Text graphicLow;
		[SerializeField]
		private List<Toggle> toggles;
		[SerializeField]
		private Text languageHeader;
		[SerializeField]
		private ButtonCache btnLanguage;

		//============================================================

		private bool isInit;
		[SerializeField]
		private float height = 180f;

		//=============================== MonoBehaviour
			
		//=============================== Implement View

		public Params GetParam()
		{
			// The same buffer is reused and cleared by Dispose on each call after the first.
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

			graphicHeader.text = p.graphicHeader;
			graphicHigh.text = p.graphicHigh;
			graphicLow.text = p.graphicLow;
			languageHeader.text = p.languageHeader;
			btnLanguage.Text = p.btnLanguageText;

			// Only -1 selects toggles[0]; any other value selects toggles[1]. For example, 0 (the
			// Dispose default) and 2 both pick toggles[1]. The list needs at least two entries.
			int index = p.graphicIndex == -1 ? 0 : 1;
			var toggle = toggles[index];
			if(toggle != null)
				toggle.isOn = true;

			// isInit is never set back to false, so a second Refresh that turns a toggle on does
			// raise Select.
			isInit = true;
		}

		public void SetPositionY(float y)
		{
			transform.SetLocalPositionY(y);
		}

		public void OnValueChanged(Toggle go)
		{
			// Toggles switching off are ignored, so only the toggle being turned on reports. Its
			// GameObject is how listeners tell the choices apart.
			if (go.isOn && isInit)
				DoEvent(EVENT.Select, go.gameObject);
		}

		public void OnLanguage()
		{
			DoEvent(EVENT.Language, null);
		}

		//=============================== Protected

		//=============================== Private

		//=============================== Getter & Setter

		//=============================== Override

		//=============================== Event

		//=============================== InnerClass

		public class Params : IDisposable
		{
			public string graphicHeader;
			public string graphicHigh;
			public string graphicLow;
			public int graphicIndex;
			public string languageHeader;
			public string btnLanguageText;

			public void Dispose()
			{
				graphicHeader = null;
				graphicHigh = null;
				graphicLow = null;
				// The reset value 0 leads to toggles[1] in Refresh, not to the -1 case.
				graphicIndex = 0;
				languageHeader = null;
				btnLanguageText = null;
			}
		}

		//=============================== DEBUG

		//=============================== CONSTANT

		public enum EVENT
		{
			Select,
			Language,
		}
	}
}
