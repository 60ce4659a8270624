/*
 * Card book section: a header, a group name, a nested status view and a button label. A caller
 * fills the buffer from GetParam and passes it to Refresh. Refresh copies the texts and hands
 * statusParams on to the CardBookStatusView. OnCardBook raises the CardBook event.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;
using Ext.Unity3D.UI;

using EnhancedUI.EnhancedScroller;

using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.sub
{
	public class InfoCardBookView : View
	{
		//=============================== Private

		private Params paramBuffer;

		//=============================== SerializeField

		[SerializeField]
		private Text header;
		[SerializeField]
		private Text groupName;
		[SerializeField]
		private CardBookStatusView status;
		[SerializeField]
		private ButtonCache btnCardBook;
		[SerializeField]
		private float height = 138f;

		//=============================== MonoBehaviour
			
		//=============================== Implement View

		public Params GetParam()
		{
			// The same buffer is reused; each call after the first clears it before returning it.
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

			header.text = p.header;
			groupName.text = p.groupName;
			// The status params go straight to the nested view's Refresh. After GetParam this
			// field is null unless the caller sets it again.
			status.Refresh(p.statusParams);
			btnCardBook.Text = p.btnText;
		}

		public void SetPositionY(float y)
		{
			transform.SetLocalPositionY(y);
		}

		public void OnCardBook()
		{
			DoEvent(EVENT.CardBook, null);
		}

		//=============================== Protected

		//=============================== Private

		//=============================== Getter & Setter

		//=============================== Override

		//=============================== Event

		//=============================== InnerClass

		public class Params : IDisposable
		{
			public string header;
			public string groupName;
			public CardBookStatusView.Param statusParams;
			public string btnText;

			/// <summary>
			/// Dispose drops the reference to the status params without changing the object itself,
			/// so whatever was passed before stays as it was.
			/// </summary>
			public void Dispose()
			{
				header = null;
				groupName = null;
				statusParams = null;
				btnText = null;
			}
		}

		//=============================== DEBUG

		//=============================== CONSTANT

		public enum EVENT
		{
			CardBook,
		}
	}
}
