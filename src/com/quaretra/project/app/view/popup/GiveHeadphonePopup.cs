/*
 * Shows how many headphones were awarded and a ranking list in which the "Me" row and degraded
 * rows are marked. OnBuild walks itemParams in order and pairs entry i with the i-th status image,
 * reward marker and RankingItem. Those three lists therefore need at least as many entries as
 * itemParams.
 */
namespace com.quaretra.project.app.view.popup
{
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.UI;

	using Ext.String;
	using com.quaretra.project.app.view.sub;

	public class GiveHeadphonePopup : Popup
	{
		[SerializeField]	private Text		headphone;
		[SerializeField]	private List<RankingItem>	items;
		[SerializeField]	private List<Image>	status;
		[SerializeField]	private List<Transform> reward;
		[SerializeField]	private Color32	myColor;
		[SerializeField]	private Color32	degradeColor;

		//--------------------------------------------------------------
		//	Property
		//--------------------------------------------------------------
		public Color32 MyColor { get { return myColor; } set {myColor = value;} }
		public Color32 DegradeColor { get { return degradeColor; } set {degradeColor = value;} }


		//--------------------------------------------------------------
		//	Popup.Params
		//--------------------------------------------------------------
		public class Params : Popup.Params
		{
			public int		headphone;
			public int		promote;
			public int		degrade;

			public RankingItem.Params[]	itemParams;
		}

		//--------------------------------------------------------------
		//	Function
		//--------------------------------------------------------------

		protected override void OnBuild()
		{
			base.OnBuild();

			GiveHeadphonePopup.Params param = paramBuffer as GiveHeadphonePopup.Params;

			// The count is shown with a leading plus sign.
			this.headphone.text = string.Format("+{0}", param.headphone.ToCommaSeparatedStringI());

			// init
			for (int i = 0; i < param.itemParams.Length; ++i)
			{
				Image status = this.status[i];
				Transform reward = this.reward[i];
				RankingItem rankItem = this.items[i];

				// Both markers start hidden, so rows of other types show neither marker. A null
				// entry also leaves its RankingItem unrefreshed.
				status.gameObject.SetActive(false);
				reward.gameObject.SetActive(false);

				RankingItem.Params itemParam = param.itemParams[i];

				if (itemParam != null)
				{
					if (itemParam.type == RankingItem.TYPE.Me)
					{
						status.gameObject.SetActive(true);
						status.color = myColor;
					}
					else if (itemParam.type == RankingItem.TYPE.Degrade)
					{
						status.gameObject.SetActive(true);
						status.color = degradeColor;
						// A degraded row shows its status image in degradeColor turned by 180
						// degrees, and its reward marker is shown.
						status.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
						reward.gameObject.SetActive(true);
					}

					rankItem.Refresh(itemParam);
				}
			}
		}
	}
}
