// Replacement for EnhancedUI's EnhancedScroller v2 (third-party asset): the delegate the scroller asks for its cells.
namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}
}
