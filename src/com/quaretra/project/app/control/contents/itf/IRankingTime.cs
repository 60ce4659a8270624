using System;

namespace com.quaretra.project.app.control.contents.itf
{
	/// <summary> When a ranking entry was updated. </summary>
	public interface IRankingTime
	{
		/// <summary>
		/// Both members describe one instant, in milliseconds and as a DateTime.
		/// </summary>
		long UpdatedTimeMs { get; }
		DateTime UpdatedTime { get; }
	}
}
