/*
 * Displays a day number and a bonus percentage from the Params that the caller passes to Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	public class AlbumLockView : View
	{
		public class Params
		{
			public int day;
			public int addScore;
		}

		#region SerializeField
		[SerializeField] private Text day = null;
		[SerializeField] private Text addScore = null;
		#endregion

		public void Refresh(Params p)
		{
			day.text = p.day.ToString();
			// An addScore of 15 shows as "+15%".
			addScore.text = "+" + p.addScore + "%";
		}
	}
}
