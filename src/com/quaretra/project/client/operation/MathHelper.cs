using UnityEngine;

namespace com.quaretra.project.client.operation
{
	public static class MathHelper
	{
		/// <summary>
		/// Progress to show while loading: it follows the expected time line (started at startTime, expectedSec long),
		/// never goes back below prev, never passes the current step's target.
		/// </summary>
		public static float CalculateATS(float startTime, float expectedSec, float target, float prev)
		{
			float expected = (0f < expectedSec) ? (Time.time - startTime) / expectedSec : 1f;
			return Mathf.Min(target, Mathf.Max(prev, expected));
		}
	}
}
