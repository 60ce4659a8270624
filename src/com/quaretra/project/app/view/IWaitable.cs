/*
 * A thing that reports through IsDone whether its work has finished.
 */
namespace com.quaretra.project.app.view
{
	public interface IWaitable
	{
		bool IsDone { get; }
	}
}
