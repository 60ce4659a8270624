/*
 * Pages through a list of help textures, one per click, showing each one at its native size scaled
 * by imageScale.
 */
namespace com.quaretra.project.app.view.popup
{
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class FullHelpPopup : Popup
	{
		[SerializeField] private Vector2 imageScale;

		//--------------------------------------------------------------
		//	Popup.Params
		//--------------------------------------------------------------
		public class Params : Popup.Params
		{
			public List<Texture2D> textures;
		}

		//--------------------------------------------------------------
		//	Field
		//--------------------------------------------------------------
		private int stepIndex;

		//--------------------------------------------------------------
		//	Function
		//--------------------------------------------------------------

		protected override void OnBuild()
		{
			base.OnBuild();

			Params param = paramBuffer as Params;

			stepIndex = 0;
			// textures must hold at least one entry, because index 0 is read unconditionally. A
			// null entry hides the image.
			ImageTexture = param.textures[this.stepIndex];
			ImageScale = imageScale;
			ImageVisible = (ImageTexture != null);

			image.SetNativeSize();
		}

		protected override bool OnClickOverride(GameObject go)
		{
			Params param = paramBuffer as Params;
			// Returns false after advancing to the next texture, and true only when the last
			// texture is already shown.
			if (stepIndex < param.textures.Count - 1)
			{
				++stepIndex;
				ImageTexture = param.textures[this.stepIndex];
				ImageScale = imageScale;
				ImageVisible = (ImageTexture != null);
				image.SetNativeSize();

				return false;
			}

			return true;
		}
	}
}
