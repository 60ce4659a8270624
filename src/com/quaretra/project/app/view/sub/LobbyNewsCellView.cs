//////////////////////////////////////////////////////////////////////////////////////////////////////
// LobbyNewsPopup EnhancedScrollerCellView.
//////////////////////////////////////////////////////////////////////////////////////////////////////
using System;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	/////////////////////////////////////////////////////////////////////////////
	// LobbyNewsCellView
	/////////////////////////////////////////////////////////////////////////////
	public class LobbyNewsCellView : EnhancedScrollerCellView {
		//////////////////////////////////////////////////////////
		// SerializeField.
		[SerializeField] private ButtonCache button;
		/// <summary>
		/// Target of the CDN texture set in SetItem.
		/// </summary>
		[SerializeField] private RawImage image;
		[SerializeField] private bool isInstantiate;

		/// <summary>
		/// Gets the button.
		/// </summary>
		public ButtonCache Button {
			get { return this.button; }
		}

		private void Awake()
		{
			this.isInstantiate = false;
		}

		/// <summary>
		/// Sets the item.
		/// </summary>
		public void SetItem(WWWFile.DownloadPath path, Action<GameObject> callback) {
			// Runs on every call because the scroller reuses cells for different entries, so the
			// texture must follow the new path.
			WWWManaged.SetCdnTexture(this.image, path);
			// Only the first call binds the click listener; the callback given to later calls is
			// ignored.
			if(this.isInstantiate)
				return;

			this.isInstantiate = true;
			// Clearing before adding leaves exactly one listener, which passes this cell's
			// GameObject to the callback.
			this.button.Button.onClick.RemoveAllListeners();
			this.button.Button.onClick.AddListener(() => {
				if(callback != null)
					callback(this.gameObject);
			});
		}
	}
}
