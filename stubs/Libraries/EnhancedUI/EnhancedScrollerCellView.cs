// Replacement for EnhancedUI's EnhancedScroller v2 (third-party asset): base of a cell view the scroller creates and recycles.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public class EnhancedScrollerCellView : MonoBehaviour
	{
		public int cellIndex;
		public int dataIndex;

		// The prefab this cell was made from, so that the scroller recycles it for the same prefab only.
		internal EnhancedScrollerCellView prefab;

		public virtual void RefreshCellView()
		{
		}
	}
}
