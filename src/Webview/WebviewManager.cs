using System;

namespace Webview
{
	/// <summary> Opens the webview over the game. The native page itself is not rebuilt here: nothing is shown. </summary>
	public static class WebviewManager
	{
		static WebviewRoot root;

		public static WebviewRoot GetRoot()
		{
			return root;
		}

		public static void Show(string url, Action onClose)
		{
			if (root == null)
				root = new WebviewRoot();
			root.Show(url, onClose);
		}
	}
}
