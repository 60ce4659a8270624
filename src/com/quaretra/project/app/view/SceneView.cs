/*
 * Shows and hides a scene by switching its Canvas components instead of the GameObject, so the
 * object stays active while nothing is drawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.project.app.view
{
	public class SceneView : View
	{
		#region Canvas
		public IEnumerable<Canvas> Canvases
		{
			// Fetched anew on each read, with inactive children included.
			get { return GetComponentsInChildren<Canvas>(true); }
		}

		public void ShowCanvases()
		{
			foreach (var canvas in Canvases)
				canvas.enabled = true;
		}

		public void HideCanvases()
		{
			foreach (var canvas in Canvases)
				canvas.enabled = false;
		}
		#endregion

		#region Visible
		public override void Show()
		{
			isShown = true;
			ShowCanvases();
		}

		public override void Hide()
		{
			isShown = false;
			HideCanvases();
		}
		#endregion
	}
}
