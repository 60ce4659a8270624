using System.Collections.Generic;
using com.quaretra.project.app.control.contents.model;

namespace com.quaretra.project.app.control.contents.itf
{
	/// <summary> The records behind a ranking entry. </summary>
	public interface IRankingRecord
	{
		/// <summary>
		/// Read-only view; implementers supply the records and the total.
		/// </summary>
		RecordInfo TopRecord { get; }
		List<RecordInfo> List { get; }
		int TotalScore { get; }
	}
}
