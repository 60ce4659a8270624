using System;
using System.Collections.Generic;
using UnityEngine;

namespace Webview
{
	/// <summary> The open webview: the pages visited, back and close, and the view over the game (WebviewView) whose
	/// buttons go back and close it. The native page is not rebuilt: nothing is shown. </summary>
	public class WebviewRoot
	{
		readonly List<string> history = new List<string>();
		Action onClose;
		WebviewView view;

		public bool IsShow { get; private set; }

		public bool CanGoBack { get { return 1 < history.Count; } }

		public string Url { get { return history.Count > 0 ? history[history.Count - 1] : null; } }

		public void Show(string url, Action onClose)
		{
			this.onClose = onClose;
			history.Add(url);
			IsShow = true;
			if (!view)
			{
				view = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("WebviewView")).GetComponent<WebviewView>();
				UnityEngine.Object.DontDestroyOnLoad(view.gameObject);
				view.SetBtnBackAction(Back);
				view.SetBtnCloseAction(Hide);
			}
			view.Init();
			view.SetActiveRoot(true);
		}

		public void Back()
		{
			if (CanGoBack)
				history.RemoveAt(history.Count - 1);
		}

		public void Hide()
		{
			history.Clear();
			IsShow = false;
			if (view)
				view.SetActiveRoot(false);
			Action callback = onClose;
			onClose = null;
			if (callback != null)
				callback();
		}
	}
}
