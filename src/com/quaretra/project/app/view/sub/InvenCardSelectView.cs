/*
 * Fills a detail panel for one selected card. Refresh passes the nested Params parts to the large
 * card, stat and theme sub-views, copies the group, artist and theme strings into labels, and then
 * decides whether an equipped icon or a sell button is visible. OnSell is the one UI handler, and
 * it raises EVENT.Sell with the pressed object.
 */
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	public class InvenCardSelectView : View
	{
        #region -- EVENT ------------------------------------------------

        public enum EVENT
        {
            Sell,
        }

        #endregion

        #region -- PARAM ------------------------------------------------

        /// <summary>
        /// The nested Params objects go unchanged to their sub-views, and deltaScore and
        /// deltaEnergy go to the stat view alongside statParams.
        /// </summary>
        public class Params
        {
            public CardLargeView.Params cardParams;

            public string groupName;
            public string artistName;

            public CardStatInfoView.Params statParams;

            public int deltaScore;
            public int deltaEnergy;

            public string themeHeader;
            public string themeName;

            public CardThemeInfoView.Params themeParams;

            public bool isEquip;
            public bool isSell;
        }
		#endregion


		#region -- FIELD ------------------------------------------------

		[SerializeField]
        private CardLargeView card;
        [SerializeField]
        private Text groupName;
        [SerializeField]
        private Text artistName;

        [SerializeField]
        private CardStatInfoView stat;

        [SerializeField]
        private Text themeHeader;
        [SerializeField]
        private Text themeName;

        [SerializeField]
        private CardThemeInfoView theme;

        [SerializeField]
        private Image equipIcon;
        [SerializeField]
        private ButtonCache btnSell;
		#endregion


		public void Refresh(Params p)
        {
            card.Refresh(p.cardParams);
            groupName.text = p.groupName;
            artistName.text = p.artistName;
            // The stat view gets the two deltas as separate arguments next to its own Params.
            stat.Refresh(p.statParams, p.deltaScore, p.deltaEnergy);
            themeHeader.text = p.themeHeader;
            themeName.text = p.themeName;
            theme.Refresh(p.themeParams);
            
            // isEquip takes precedence over isSell. With both true, the equip icon shows and the
            // sell button stays hidden; with both false, neither is shown.
            if (p.isEquip)
            {
                equipIcon.gameObject.SetActive(true);
                btnSell.gameObject.SetActive(false);
            }
            else if (p.isSell)
            {
                equipIcon.gameObject.SetActive(false);
                btnSell.gameObject.SetActive(true);
            }
            else
            {
                equipIcon.gameObject.SetActive(false);
                btnSell.gameObject.SetActive(false);
            }
        }

        #region -- UI EVENT ---------------------------------------------

        /// <summary>
        /// The clicked GameObject is passed through as the event argument.
        /// </summary>
        public void OnSell(GameObject go)
        {
            DoEvent(EVENT.Sell, go);
        }

        #endregion
    }
}
