// Replacement for EnhancedUI's EnhancedScroller v2 (third-party asset, as modified for this project): a delegate told when a drag begins.
using UnityEngine.EventSystems;

namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate2
	{
		void OnBeginDrag(PointerEventData eventData);
	}
}
