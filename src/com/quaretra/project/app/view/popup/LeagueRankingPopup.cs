/*
 * Shows a league's ranking table: the class header, one RankingItem per entry, and promotion and
 * demotion markers at the top and bottom of the list. Ranks are zero-based list positions.
 * Promotion icons cover the first promote rows and demotion icons the last degrade rows. The icon
 * on the player's own row (myRank) uses myColor instead of the promote or degrade color. The items
 * list must have at least as many views as itemParams.
 */
using System.Collections.Generic;
using com.quaretra.project.app.view.sub;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.popup
{
    public class LeagueRankingPopup : Popup
    {
        [SerializeField] LeagueClassView leagueClass = null;
        [SerializeField] List<RankingItem> items = null;
        [SerializeField] List<Image> promoteIcons = null;
        [SerializeField] List<Image> degradeIcons = null;
        [SerializeField] Color32 myColor;
        [SerializeField] Color32 promoteColor;
        [SerializeField] Color32 degradeColor;

        public Color32 MyColor { get { return this.myColor; } set { this.myColor = value; } }
        public Color32 PromoteColor { get { return this.promoteColor; } set { this.promoteColor = value; } }
        public Color32 DegradeColor { get { return this.degradeColor; } set { this.degradeColor = value; } }

        public class Params : Popup.Params
        {
            public int trophyIndex;
            public string className;
            public int myRank;
            public int promote;
            public int degrade;

            public List<RankingItem.Params> itemParams;
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            Params args = (Params)paramBuffer;

            leagueClass.Index = args.trophyIndex;
            leagueClass.UseLight = false;
            leagueClass.ClassName = args.className;

            // 리스트 표기
            for (int i = 0; i < args.itemParams.Count; i++)
            {
                // Null entries are skipped in this pass.
                RankingItem.Params param = args.itemParams[i];
                if (param != null)
                {
                    items[i].Refresh(param);
                }
            }

            for (int i = 0; i < promoteIcons.Count; i++)
            {
                // Top icon i sits on rank i; for example, promote 3 shows icons 0 to 2 and hides
                // the rest.
                int rank = i;
                Color32 color = (rank == args.myRank) ? myColor : promoteColor;
                promoteIcons[i].color = color;

                promoteIcons[i].gameObject.SetActive(i < args.promote);
            }

            for (int i = 0; i < degradeIcons.Count; i++)
            {
                // Counted from the end of the list; for example, 10 items with degrade 2 put icon
                // 0 on rank 8 and icon 1 on rank 9, and myRank 9 colors icon 1 with myColor.
                int rank = args.itemParams.Count - args.degrade + i;
                Color32 color = (rank == args.myRank) ? myColor : degradeColor;
                degradeIcons[i].color = color;

                degradeIcons[i].gameObject.SetActive(i < args.degrade);
            }

            // Refreshes every item again, including null entries that the first pass skipped.
            for (int i = 0; i < args.itemParams.Count; i++)
            {
                items[i].Refresh(args.itemParams[i]);
            }  
        }
    }
}
