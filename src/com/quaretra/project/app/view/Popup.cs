/*
 * A modal dialog kept on a shared stack of open popups. Load only instantiates the prefab. Open
 * fills the popup from Params in OnBuild, pushes it onto the stack, shows or hides it according to
 * the static Active flag, then runs OnRefresh and the loaded callback. Clicks and the back action
 * write into the Result buffer, play a sound and, if OnClickOverride agrees, call Close. Close
 * pops the popup, hands the Result to the result callback, then runs OnClose and destroys the
 * object. Subclasses extend it through the virtual hooks and AllocResultType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view
{
	public class Popup : View
	{
		/// <summary>
		/// Runs at most once per opening, inside Close, before OnClose and the destroy.
		/// </summary>
		public delegate void OnResultCallback(Popup popup, Popup.Result result);
		public delegate void OnLoadedCallback(Popup popup);

		/// <summary>
		/// A null Params passed to Open becomes a new one with these defaults. backBtnLock makes
		/// OnBack do nothing, and backBtnIsOk makes the back action count as Ok.
		/// </summary>
		public class Params
		{
			public bool foremost = false;
			public string icon = null;
			public string title = null;
			public string message = null;
			public string[] messageList = null;
			public string btnOkText = null;
			public string btnCancelText = null;
			public bool btnOkIsImage = false;
			public bool useBtnX = false;
			public bool backBtnLock = false;
			public bool backBtnIsOk = false;
		}

		/// <summary>
		/// A new one is made by AllocResultType on each Open and cleared before use, so a subclass
		/// can return a derived Result whose Clear resets its extra fields.
		/// </summary>
		public class Result
		{
			public bool isOk = false;
			public bool isX = false;
			public bool isUserAction = false;

			public virtual void Clear()
			{
				isOk = false;
				isX = false;
				isUserAction = false;
			}
		}

		#region Static
		/// <summary>
		/// Popups in opening order, so the last one is Focused. Open adds each popup, and Close or
		/// OnDestroy removes it.
		/// </summary>
		private static readonly List<Popup> opened = new List<Popup>();
		/// <summary>
		/// Open reads this flag too, so popups opened while it is false start hidden.
		/// </summary>
		private static bool active = true;

		public static event Action<bool> OnPopupShowEvents;

		public static string CloseSound { get; set; }
		public static string CancelSound { get; set; }
		public static string DecideSound { get; set; }
		public static string SelectSound { get; set; }

		public static int OpenCount
		{
			get { return opened.Count; }
		}

		public static Popup Focused
		{
			get { return opened.Count > 0 ? opened[opened.Count - 1] : null; }
		}

		// Shows (true) or hides (false) every open popup.
		public static bool Active
		{
			get { return active; }
			set
			{
				active = value;
				// Loops over a copy, so the loop is unaffected if the list changes during Show or
				// Hide.
				foreach (var popup in opened.ToArray())
				{
					if (value)
						popup.Show();
					else
						popup.Hide();
				}
			}
		}

		/// <summary>
		/// Returns null when the path has no prefab or the prefab has no Popup component. The
		/// instance is not opened until Open is called.
		/// </summary>
		public static Popup Load(string name, bool foremost)
		{
			var prefab = Resources.Load<GameObject>(name);
			if (prefab == null)
				return null;

			// foremost only decides the drawing layer, and nothing is drawn here.
			var go = UnityEngine.Object.Instantiate(prefab);
			go.name = name;
			return go.GetComponent<Popup>();
		}

		public static void CloseAll(bool withCallback)
		{
			// Loops over a copy because Close removes each popup from opened. Passing withCallback
			// false drops each callback first, so no caller receives a result.
			foreach (var popup in opened.ToArray())
			{
				if (!withCallback)
					popup.resultCallback = null;
				popup.Close();
			}
		}
		#endregion

		#region SerializeField
		[SerializeField] protected UICache popupBase = null;
		[SerializeField] protected Text icon = null;
		[SerializeField] protected Text title = null;
		[SerializeField] protected UICache messageBase = null;
		[SerializeField] protected Text[] messageText = null;
		[SerializeField] protected ButtonCache btnOk = null;
		[SerializeField] protected ButtonCache btnCancel = null;
		[SerializeField] protected ButtonCache btnX = null;
		[SerializeField] protected ScrollRect scroller = null;
		[SerializeField] protected UICache scrollArea = null;
		[SerializeField] protected RectCuller culler = null;
		[SerializeField] protected RawImage image = null;
		#endregion

		protected Params paramBuffer = null;
		protected Result retBuffer = null;
		private OnResultCallback resultCallback = null;
		private bool isAwaked = false;
		/// <summary>
		/// Captured once in Init, before any OnBuild resizes the scroll contents.
		/// </summary>
		private float contentsDefaultHeight = 0f;

		public bool IsOpened { get; private set; }

		#region Texts
		public string IconName
		{
			get { return icon ? icon.text : null; }
			set { if (icon) icon.text = value ?? string.Empty; }
		}

		public string TitleString
		{
			get { return title ? title.text : null; }
			set { if (title) title.text = value ?? string.Empty; }
		}

		public string MessageString
		{
			// Only the first Text of messageText is read or written.
			get { return MessageTextCount > 0 && messageText[0] ? messageText[0].text : null; }
			set { if (MessageTextCount > 0 && messageText[0]) messageText[0].text = value ?? string.Empty; }
		}

		public int MessageTextCount
		{
			get { return messageText != null ? messageText.Length : 0; }
		}
		#endregion

		#region Buttons
		public bool BtnOkEnable
		{
			get { return btnOk && btnOk.Interactable; }
			set { if (btnOk) btnOk.Interactable = value; }
		}

		public bool BtnOkVisible
		{
			get { return btnOk && btnOk.gameObject.activeSelf; }
			set { if (btnOk) btnOk.gameObject.SetActive(value); }
		}

		public string BtnOkString
		{
			get { return btnOk ? btnOk.Text : null; }
			set { if (btnOk) btnOk.Text = value ?? string.Empty; }
		}

		public bool BtnCancelVisible
		{
			get { return btnCancel && btnCancel.gameObject.activeSelf; }
			set { if (btnCancel) btnCancel.gameObject.SetActive(value); }
		}

		public string BtnCancelString
		{
			get { return btnCancel ? btnCancel.Text : null; }
			set { if (btnCancel) btnCancel.Text = value ?? string.Empty; }
		}

		public bool BtnXVisible
		{
			get { return btnX && btnX.gameObject.activeSelf; }
			set { if (btnX) btnX.gameObject.SetActive(value); }
		}

		public bool IsOK
		{
			get { return retBuffer != null && retBuffer.isOk; }
			set { if (retBuffer != null) retBuffer.isOk = value; }
		}

		public bool IsX
		{
			get { return retBuffer != null && retBuffer.isX; }
			set { if (retBuffer != null) retBuffer.isX = value; }
		}
		#endregion

		#region Image
		public Texture2D ImageTexture
		{
			get { return image ? image.texture as Texture2D : null; }
			set { if (image) image.texture = value; }
		}

		public Vector2 ImageScale
		{
			get { return image ? (Vector2)image.rectTransform.localScale : Vector2.one; }
			set { if (image) image.rectTransform.localScale = new Vector3(value.x, value.y, 1f); }
		}

		public bool ImageVisible
		{
			get { return image && image.gameObject.activeSelf; }
			set { if (image) image.gameObject.SetActive(value); }
		}
		#endregion

		#region Contents
		private RectTransform Contents
		{
			get { return scroller ? scroller.content : null; }
		}

		public float ContentsDefaultHeight
		{
			get { return contentsDefaultHeight; }
		}

		public float ContentsHeight
		{
			get { return Contents ? Contents.sizeDelta.y : 0f; }
			set { if (Contents) Contents.sizeDelta = new Vector2(Contents.sizeDelta.x, value); }
		}

		public float ContentsWidth
		{
			get { return Contents ? Contents.sizeDelta.x : 0f; }
		}

		// The drag area follows the height of the contents.
		public void UpdateDragArea()
		{
			if (scrollArea && scrollArea.rectTransform)
				scrollArea.rectTransform.sizeDelta = new Vector2(scrollArea.rectTransform.sizeDelta.x, ContentsHeight);
		}
		#endregion

		#region Life
		private void Awake()
		{
			Init();
		}

		// a popup destroyed without closing (the scene or the app goes) is no longer open
		private void OnDestroy()
		{
			opened.Remove(this);
		}

		private void Init()
		{
			// Both Awake and Open call Init, so this guard makes OnAwake run once, whichever of
			// the two comes first.
			if (isAwaked)
				return;
			isAwaked = true;
			contentsDefaultHeight = ContentsHeight;
			OnAwake();
		}

		public void Open(Params p, OnResultCallback resultCallback, OnLoadedCallback loadedCallback)
		{
			Init();

			paramBuffer = p ?? new Params();
			this.resultCallback = resultCallback;
			// A fresh buffer each time, so values left by an earlier opening are never read.
			retBuffer = AllocResultType();
			retBuffer.Clear();
			IsOpened = true;

			opened.Add(this);
			// With no popup open, the first Open raises the event with true. A second popup opened
			// on top raises nothing.
			if (opened.Count == 1 && OnPopupShowEvents != null)
				OnPopupShowEvents(true);

			// OnBuild fills the texts before the popup is shown, and the loaded callback sees the
			// finished popup.
			OnBuild();
			if (active)
				Show();
			else
				Hide();
			OnRefresh();

			if (loadedCallback != null)
				loadedCallback(this);
		}

		public Result GetResult()
		{
			return retBuffer;
		}

		public void Ok()
		{
			if (!IsOpened)
				return;
			// Only isOk is set, not isUserAction, so an Ok made in code can be told apart from a
			// click.
			retBuffer.isOk = true;
			Close();
		}

		public void Close()
		{
			if (!IsOpened)
				return;
			// Cleared first, so an Ok or Close called again from the callback returns at once.
			IsOpened = false;

			opened.Remove(this);
			// before the callback, which may open the next popup (and show it again)
			if (opened.Count == 0 && OnPopupShowEvents != null)
				OnPopupShowEvents(false);

			// the callback reads the popup's choice (SelectedIndex, inputs) before OnClose clears it
			var callback = resultCallback;
			resultCallback = null;
			if (callback != null)
				callback(this, retBuffer);

			OnClose();
			// OnDestroy will try to remove the popup again. List.Remove of an absent item just
			// returns false.
			Destroy(gameObject);
		}
		#endregion

		#region Click
		// Called by the buttons of the popup (Ok, Cancel, X).
		public void OnClick(GameObject go)
		{
			if (!IsOpened)
				return;

			// A click on any other object, such as Cancel, leaves both flags false.
			bool isOk = btnOk && go == btnOk.gameObject;
			bool isX = btnX && go == btnX.gameObject;
			// A click on a disabled Ok is ignored entirely: no result, no sound and no close.
			if (isOk && !BtnOkEnable)
				return;

			retBuffer.isOk = isOk;
			retBuffer.isX = isX;
			retBuffer.isUserAction = true;
			SoundFx.Play(isOk ? DecideSound : (isX ? CloseSound : CancelSound));

			// If the override returns false, the popup stays open, but retBuffer already holds
			// this click's values.
			if (OnClickOverride(go))
				Close();
		}

		public virtual void OnBack()
		{
			if (!IsOpened || paramBuffer.backBtnLock)
				return;

			// isX is left as it was, so it keeps the value from Clear or from an earlier click.
			retBuffer.isOk = paramBuffer.backBtnIsOk;
			retBuffer.isUserAction = true;
			SoundFx.Play(paramBuffer.backBtnIsOk ? DecideSound : CancelSound);

			// A null object lets an override tell the back action apart from a button click.
			if (OnClickOverride(null))
				Close();
		}
		#endregion

		#region Virtual
		protected virtual void OnAwake()
		{
		}

		protected virtual void OnBuild()
		{
			IconName = paramBuffer.icon;
			TitleString = paramBuffer.title;

			if (paramBuffer.messageList != null)
			{
				for (int i = 0; i < MessageTextCount; ++i)
				{
					// Each Text takes the entry at its index. Extra Texts are emptied, and extra
					// entries are dropped. For example, with 3 Texts and 2 entries, the third Text
					// is cleared.
					if (messageText[i])
						messageText[i].text = i < paramBuffer.messageList.Length ? paramBuffer.messageList[i] : string.Empty;
				}
			}
			else
			{
				MessageString = paramBuffer.message;
			}

			// When Ok is an image button, its text is left as the prefab set it.
			if (!paramBuffer.btnOkIsImage)
				BtnOkString = paramBuffer.btnOkText;
			BtnCancelString = paramBuffer.btnCancelText;
			BtnXVisible = paramBuffer.useBtnX;
			// Re-enabled on every build, so a disabled state set by a subclass must be reapplied
			// after OnBuild, for example in OnRefresh.
			BtnOkEnable = true;
		}

		protected virtual void OnRefresh()
		{
		}

		protected virtual void OnClose()
		{
		}

		protected virtual bool OnClickOverride(GameObject go)
		{
			return true;
		}

		protected virtual Popup.Result AllocResultType()
		{
			return new Result();
		}
		#endregion
	}
}
