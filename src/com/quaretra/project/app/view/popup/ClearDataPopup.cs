/*
 * Shows a clear-data prompt with a message supplied by the caller and the size to be freed, which
 * GetMemorySize formats in binary units.
 */
namespace com.quaretra.project.app.view.popup
{
	using UnityEngine;
	using UnityEngine.UI;

	public class ClearDataPopup : Popup
	{
		[SerializeField] private Text clearMemoryText;
		[SerializeField] private Text clearText;

		public class Params : Popup.Params
		{
			public long		clearMemorySize;
			public string	clearText;
		}

		//--------------------------------------------------------------
		//	Function
		//--------------------------------------------------------------
		protected override void OnBuild()
		{
			base.OnBuild();

			ClearDataPopup.Params param = paramBuffer as ClearDataPopup.Params;

			// Each text is filled only when its component is assigned.
			if (this.clearMemoryText  != null && this.clearMemoryText.text != null)
			{
				this.clearMemoryText.text	= GetMemorySize(param.clearMemorySize);
			}

			if (this.clearText != null && this.clearText.text != null)
			{
				this.clearText.text			= param.clearText;
			}
		}

		private static string GetMemorySize(long size)
		{
			// The thresholds are strict, so exactly 1024 bytes stays "1024 B". GB keeps two
			// decimals, so 1,610,612,736 bytes gives "1.50 GB". MB and KB are rounded to whole
			// numbers, so 5,242,880 bytes gives "5 MB".
			if (1024 * 1024 * 1024L < size)
			{
				double unit = 1024 * 1024 * 1024L;

				return string.Format("{0:F2} GB", (size / unit));
			}

			if (1024 * 1024 < size)
			{
				double unit = 1024 * 1024;

				return string.Format("{0:F0} MB", (size / unit));
			}

			if (1024 < size)
			{
				double unit = 1024;

				return string.Format("{0:F0} KB", (size / unit));
			}

			return size.ToString() + " B";
		}
	}
}
