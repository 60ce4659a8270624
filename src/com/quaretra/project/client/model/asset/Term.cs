using System;

namespace com.quaretra.project.client.model.asset
{
	/// <summary> A period of time [StartAt, EndAt) in which an item is shown or open. </summary>
	public class Term
	{
		public DateTime StartAt { get; private set; }
		public DateTime EndAt { get; private set; }

		public Term(DateTime startAt, DateTime endAt)
		{
			Set(startAt, endAt);
		}

		/// <summary> The period is not empty. </summary>
		public bool IsValid
		{
			get { return StartAt < EndAt; }
		}

		public void Set(DateTime startAt, DateTime endAt)
		{
			StartAt = startAt;
			EndAt = endAt;
		}

		public bool Contains(DateTime time)
		{
			return StartAt <= time && time < EndAt;
		}
	}
}
