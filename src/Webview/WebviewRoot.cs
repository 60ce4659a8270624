using System;
using System.Collections.Generic;

namespace Webview
{
	/// <summary> The open webview: the pages visited, back and close. The native page is not rebuilt: nothing is shown. </summary>
	public class WebviewRoot
	{
		readonly List<string> history = new List<string>();
		Action onClose;

		public bool IsShow { get; private set; }

		public bool CanGoBack { get { return 1 < history.Count; } }

		public void Show(string url, Action onClose)
		{
			this.onClose = onClose;
			history.Add(url);
			IsShow = true;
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
			Action callback = onClose;
			onClose = null;
			if (callback != null)
				callback();
		}
	}
}
