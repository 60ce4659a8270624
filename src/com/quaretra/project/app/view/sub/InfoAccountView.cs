/*
 * Account section of a stacked info layout. A caller takes the reusable Params from GetParam,
 * fills it, and passes it to Refresh. Refresh activates either the guest block or the regular
 * block and copies header and button texts into it by index. Button handlers raise EVENT values
 * through DoEvent, and Leave carries the TYPE so a listener can tell which account kind asked.
 * Height and SetPositionY let a container place the sections one below another.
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
	public class InfoAccountView : View
	{
		//=============================== Private

		private Params paramBuffer;
		
		//=============================== SerializeField
		
		[SerializeField]
		private Member guest;
		[SerializeField]
		private Member regular;
		[SerializeField]
		private float height = 269f;

		//=============================== MonoBehaviour
			
		//=============================== Implement View

		public Params GetParam()
		{
			// The first call creates the buffer. Later calls reset it with Dispose and return the
			// same instance, so a caller must finish with one Params before calling this again.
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

			// member stays null for a cast value that is not Guest or Regular; then neither block
			// is toggled and no text is copied.
			Member member = null;
			switch(p.type)
			{
			case TYPE.Guest:
				guest.gameObject.SetActive(true);
				regular.gameObject.SetActive(false);
				member = guest;
				break;
			case TYPE.Regular:
				guest.gameObject.SetActive(false);
				regular.gameObject.SetActive(true);
				member = regular;
				break;
			}

			if (member != null)
			{
				// The loop runs over the block's own header list, so p.headers needs at least that
				// many entries. For example, three header Texts read p.headers[0] to [2], and
				// fewer entries throw ArgumentOutOfRangeException. A null Text is skipped but
				// still uses up its index.
				for(int i = 0; i < member.headers.Count; i++)
				{
					var header = member.headers[i];
					if (header != null)
						header.text = p.headers[i];
				}
				// The same index rule applies to buttons and p.btnText.
				for(int i = 0; i < member.buttons.Count; i++)
				{
					var btn = member.buttons[i];
					if (btn != null)
						btn.Text = p.btnText[i];
				}
			}
		}

		public void SetPositionY(float y)
		{
			transform.SetLocalPositionY(y);
		}

		public void OnLeaveGuest()
		{
			// Both leave handlers raise the same Leave event and differ only in the TYPE argument.
			DoEvent(EVENT.Leave, TYPE.Guest);
		}

		public void OnSupprt()
		{
			DoEvent(EVENT.Support, null);
		}

		public void OnLogin()
		{
			DoEvent(EVENT.Login, null);
		}

		public void OnSignup()
		{
			DoEvent(EVENT.Signup, null);
		}

		public void OnLeaveRegular()
		{
			DoEvent(EVENT.Leave, TYPE.Regular);
		}

		public void OnChangeEmail()
		{
			DoEvent(EVENT.ChangeEmail, null);
		}

		public void OnChangePassword()
		{
			DoEvent(EVENT.ChangePassword, null);
		}

		public void OnAnotherLogin()
		{
			DoEvent(EVENT.AnotherLogin, null);
		}

		public void OnClearData()
		{
			DoEvent(EVENT.ClearData, null);
		}

		//=============================== Protected

		//=============================== Private

		//=============================== Getter & Setter

		//=============================== Override

		//=============================== Event

		//=============================== InnerClass

		public class Params : IDisposable
		{
			public TYPE type;
			public List<string> headers;
			public List<string> btnText;

			public Params()
			{
				headers = new List<string>();
				btnText = new List<string>();
			}

			public void Dispose()
			{
				// Dispose resets the buffer for reuse rather than releasing anything. The type
				// goes back to Guest, and the lists are emptied but kept.
				type = TYPE.Guest;
				headers.Clear();
				btnText.Clear();
			}
		}

		/// <summary>
		/// Serializable so each block's object, buttons and headers can be assigned in the
		/// inspector.
		/// </summary>
		[System.Serializable]
		public class Member
		{
			public GameObject gameObject;
			public List<ButtonCache> buttons;
			public List<Text> headers;
		}

		//=============================== DEBUG

		//=============================== CONSTANT

		public enum EVENT
		{
			Support,
			Login,
			Signup,
			ChangeEmail,
			ChangePassword,
			AnotherLogin,
			Leave,
			ClearData
		}

		public enum TYPE
		{
			Guest,
			Regular
		}
	}
}
