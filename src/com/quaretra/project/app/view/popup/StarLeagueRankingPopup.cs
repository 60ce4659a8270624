/*
 * Shows a single ranking entry by refreshing its RankingItem from the Params passed in.
 */
using UnityEngine;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
	public class StarLeagueRankingPopup : Popup
	{
		public class Params : Popup.Params
		{
			public RankingItem.Params itemParams;
		}

		#region SerializeField
		[SerializeField] private RankingItem item = null;
		#endregion

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			item.Refresh(param.itemParams);
		}
	}
}
