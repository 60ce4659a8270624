/*
 * A scroller cell view that shows one texture; SetItem places the given texture in its RawImage.
 */
using UnityEngine;

using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;

namespace com.quaretra.project.app.view.sub
{
	public class HelpItemView : EnhancedScrollerCellView
	{
		//=============================== SerializeField

		[SerializeField]
		private RawImage rawImage;

		//=============================== MonoBehaviour
			
		//=============================== Implement View

		//=============================== NULLSTONE

		//=============================== Public

		public void SetItem(Texture2D texture)
		{
			// The texture is assigned without calling SetNativeSize, so the RawImage keeps its
			// current layout size whatever the texture's dimensions.
			rawImage.texture = texture;
		}

		//=============================== Protected

		//=============================== Private

		//=============================== Getter & Setter

		//=============================== Override

		//=============================== Event

		//=============================== InnerClass

		//=============================== DEBUG

		//=============================== CONSTANT
	}
}
