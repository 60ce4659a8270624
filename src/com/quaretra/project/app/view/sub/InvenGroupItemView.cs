/*
 * Draws one group row: the group name, up to twelve small card buttons laid out in one or two
 * centred rows, up to three summary labels, and a grade panel and a theme panel. Refresh is the
 * entry point and runs card refresh, card layout, summary layout, grade and theme in that order.
 * GetParam hands out a single reused Params buffer that a caller fills and passes back to Refresh.
 * OnCardItem forwards card clicks as EVENT.Item, which InvenGroupView binds to.
 */
using Ext.String;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WWW = UnityEngine.WWW;

namespace com.quaretra.project.app.view.sub
{
    public class InvenGroupItemView : View
    {
        #region -- EVENT ------------------------------------------------

        public enum EVENT
        {
            Item,
        }

        #endregion


        #region -- PARAM ------------------------------------------------

        /// <summary>
        /// One instance is reused by GetParam. Dispose clears nothing, so a caller must set every
        /// field it depends on before each Refresh.
        /// </summary>
        public class Params : IDisposable
        {
            public string name;
            public int memberCount;
            public int summaryCount;
            public List<CardSmallView.Params> cardParams;
            public List<string> summary;

            public string gradeHeader;
            public string gradeEmpty;
            /// <summary>
            /// A value of -1 marks that there is no grade; any other value selects a sprite from
            /// gradeSprites.
            /// </summary>
            public int gradeValue;
            public int gradeScore;

            public string themeHeader;
            public string themeEmpty;
            public int themeLevel;
            public WWWFile.DownloadPath themePath;
            public string themeText;

            public void Dispose()
            {

            }
        }

        #endregion


        /// <summary>
        /// Created on the first GetParam call and returned on every later call.
        /// </summary>
        protected Params paramBuffer = null;

        #region -- FIELD ------------------------------------------------

        [SerializeField]
        private Text groupName;

        [SerializeField]
        private List<Button> cardButtonList;
        [SerializeField]
        private List<CardSmallView> cardList;

        /// <summary>
        /// With the default interval of 85 by -116, neighbouring cards sit 85 units apart and a
        /// second row sits 116 units below the first.
        /// </summary>
        [SerializeField]
        private Vector2 cardInterval = new Vector2(85f, -116f);

        [SerializeField]
        private Text[] summary;

        [SerializeField]
        private Vector2 summaryInterval = new Vector2(95f, 0f);

        [SerializeField]
        private Text gradeHeader;
        [SerializeField]
        private Text gradeEmpty;
        [SerializeField]
        private SpritesComponent gradeSprites;
        [SerializeField]
        private Image grade;
        [SerializeField]
        private Image gradeIcon;
        [SerializeField]
        private GameObject gradeLight;
        [SerializeField]
        private Text gradeText;

        [SerializeField]
        private Text themeHeader;
        [SerializeField]
        private Text themeEmpty;
        [SerializeField]
        private Text themeLevel;
        [SerializeField]
        private RawImage theme;
        [SerializeField]
        private Image themeIcon;
        [SerializeField]
        private GameObject themeLight;
        [SerializeField]
        private Text themeText;

        [SerializeField]
        private Color32 enabledColor;
        [SerializeField]
        private Color32 disabledColor;

        #endregion


        #region -- PROPERTY ---------------------------------------------

        /// <summary>
        /// Returns the same object each time after the first call, so holding two results at once
        /// gives two references to one buffer.
        /// </summary>
        public Params GetParam()
        {
            if (paramBuffer == null)
            {
                return paramBuffer = new Params();
            }
            else
            {
                paramBuffer.Dispose();

                return paramBuffer;
            }
        }

        public List<Button> CardButtonList { get { return cardButtonList; } }

		#endregion


		/// <summary>
		/// cardList and p.cardParams must each hold at least memberCount entries, and the cards are
		/// refreshed before they are positioned.
		/// </summary>
		public void Refresh(Params p)
        {
            groupName.text = p.name;

            for (int i = 0; i < p.memberCount; i++)
            {
                cardList[i].Refresh(p.cardParams[i]);
            }

            AllocateCards(p.memberCount, p.summaryCount);
            AllocateSummary(p.summary);

            UpdateGrade(p);
            UpdateTheme(p);
        }

        private void UpdateGrade(Params p)
        {
            gradeHeader.text = p.gradeHeader;
            gradeEmpty.gameObject.SetActive(false);
            grade.gameObject.SetActive(false);
            gradeLight.SetActive(false);

            // A theme level alone enables the grade panel. For example, gradeScore 0 with
            // themeLevel 2 shows "+0" with the enabled colour and light.
            if (p.gradeScore > 0 || p.themeLevel > 0)
            {
                gradeText.text = string.Format("+{0}", p.gradeScore.ToCommaSeparatedStringI(3));
                gradeIcon.color = enabledColor;
                gradeLight.SetActive(true);
            }
            else
            {
                gradeIcon.color = disabledColor;
                gradeText.text = string.Empty;
            }

            // The sentinel -1 shows the gradeEmpty text in place of the grade sprite.
            if (p.gradeValue != -1)
            {
                grade.gameObject.SetActive(true);
                grade.sprite = gradeSprites.GetSprite(p.gradeValue);
            }
            else
            {
                gradeEmpty.gameObject.SetActive(true);
                gradeEmpty.text = p.gradeEmpty;
            }
        }

        private void UpdateTheme(Params p)
        {
            themeHeader.text = p.themeHeader;
            themeEmpty.gameObject.SetActive(false);
            theme.gameObject.SetActive(false);
            themeLevel.gameObject.SetActive(false);
            themeLight.SetActive(false);

            // A positive level loads the theme texture from the CDN path and shows "Lv N". Zero or
            // less shows the empty text and the disabled colour.
            if (0 < p.themeLevel)
            {
                theme.gameObject.SetActive(true);
                theme.SetCdnTexture(p.themePath);
                themeLevel.gameObject.SetActive(true);
                themeLevel.text = string.Format("Lv {0}", p.themeLevel);
                themeLight.SetActive(true);
                themeIcon.color = enabledColor;
                themeText.text = p.themeText;
            }
            else
            {
                themeEmpty.gameObject.SetActive(true);
                themeEmpty.text = p.themeEmpty;
                themeIcon.color = disabledColor;
                themeText.text = string.Empty;
            }
        }

        /// <summary>
        /// Every button gets a position, but only the first memberCount are left active. A
        /// memberCount outside 3 to 12 matches no case, so every button stays at the origin.
        /// </summary>
        private void AllocateCards(int memberCount, int summaryCount)
        {
            // Column count is memberCount divided by two, rounded up. For example, 11 gives 6, 9
            // gives 5 and 4 gives 2.
            int cullumCnt = (memberCount >> 1) + memberCount % 2;

            // half is the number of column steps moved left to centre a row. For example, 6
            // columns give 3 and 5 columns give 2.
            int half = cullumCnt >> 1;

            // x is half a card step, used to centre rows that have an even number of cards.
            float x = cardInterval.x * 0.5f;

            for (int i = 0; i < cardButtonList.Count; i++)
            {
                float px = 0f;
                float py = 0f;

                switch (memberCount)
                {
                    // For 12 with defaults, 6 columns and half 3: column 0 is at 0-255+42.5 =
                    // -212.5 and column 5 at 212.5, so each row is centred.
                    case 12:
                        px = (i % cullumCnt) * cardInterval.x - cardInterval.x * half + x;
                        py = (i / cullumCnt) * cardInterval.y;
                        break;
                    // The second row holds one card fewer, so it shifts a full step instead of
                    // half. For 11: row two's columns 0 to 4 land at -170 to 170.
                    case 11:
                        px = (i % cullumCnt) * cardInterval.x - cardInterval.x * half + (i < cullumCnt ? x : cardInterval.x);
                        py = (i / cullumCnt) * cardInterval.y;
                        break;
                    // 10 gives 5 columns of odd length, already centred without an offset: -170 to
                    // 170.
                    case 10:
                        px = (i % cullumCnt) * cardInterval.x - cardInterval.x * half;
                        py = (i / cullumCnt) * cardInterval.y;
                        break;
                    // For 9, the first row of 5 needs no offset, and the second row of 4 shifts
                    // half a step to span -127.5 to 127.5.
                    case 9:
                        px = (i % cullumCnt) * cardInterval.x - cardInterval.x * half + (i < cullumCnt ? 0f : x);
                        py = (i / cullumCnt) * cardInterval.y;
                        break;
                    case 8:
                        px = (i % cullumCnt) * cardInterval.x - cardInterval.x * half + x;
                        py = (i / cullumCnt) * cardInterval.y;
                        break;
                    // For 7, the first row of 4 matches 8, and the second row of 3 shifts a full
                    // step: -85, 0, 85.
                    case 7:
                        px = (i % cullumCnt) * cardInterval.x - cardInterval.x * half + (i < cullumCnt ? x : cardInterval.x);
                        py = (i / cullumCnt) * cardInterval.y;
                        break;
                    // Six or fewer cards use one row at y -50 and offset by the whole column
                    // count. For 6 this gives -212.5 up to 212.5.
                    case 6:
                        px = i * cardInterval.x - cardInterval.x * cullumCnt + x;
                        py = -50f;
                        break;
                    case 5:
                        px = i * cardInterval.x - cardInterval.x * cullumCnt + cardInterval.x;
                        py = -50f;
                        break;
                    // With summary text, the first two of four cards move 16 left and the last two
                    // move 16 right, widening the middle gap from 85 to 117.
                    case 4:
                        if (0 < summaryCount)
                        {
                            px = i * cardInterval.x - cardInterval.x * cullumCnt + x + (i < cullumCnt ? -16 : 16);
                        }
                        else
                        {
                            px = i * cardInterval.x - cardInterval.x * cullumCnt + x;
                        }
                        py = -50f;
                        break;
                    // With summary text, three cards use a 95 step (-95, 0, 95) instead of 85
                    // (-85, 0, 85).
                    case 3:
                        if (0 < summaryCount)
                        {
                            float interval = cardInterval.x + 10f;
                            px = i * interval - interval * cullumCnt + interval;
                        }
                        else
                        {
                            px = i * cardInterval.x - cardInterval.x * cullumCnt + cardInterval.x;
                        }
                        py = -50f;
                        break;
                }

                cardButtonList[i].transform.localPosition = new Vector3(px, py, 0f);
                cardButtonList[i].gameObject.SetActive((i < memberCount) ? true : false);
            }
        }

        /// <summary>
        /// All labels are hidden first, so leftover labels from a longer earlier list disappear.
        /// The list must not hold more entries than there are labels.
        /// </summary>
        private void AllocateSummary(List<string> summary)
        {
            for (int i = 0; i < this.summary.Length; i++)
            {
                this.summary[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < summary.Count; i++)
            {
                float px = 0;

                switch (summary.Count)
                {
                    // Three labels are centred on the middle one: with the default 95 step they
                    // sit at -95, 0 and 95.
                    case 3:
                        px = i * summaryInterval.x - summaryInterval.x;
                        break;
                    // Two labels are spread by twice a widened step: with the default step that is
                    // 101, so they sit at -101 and 101. Any other count leaves every label at x 0.
                    case 2:
                        const float fix = 6f;
                        float interval = summaryInterval.x + fix;
                        px = i * interval * 2f - interval;
                        break;
                }

                this.summary[i].gameObject.SetActive(true);
                this.summary[i].transform.localPosition = new Vector3(px, 0f, 0f);
                this.summary[i].text = summary[i];
            }
        }

        #region -- UI_EVENT ---------------------------------------------

        /// <summary>
        /// The clicked card object is the event argument. InvenGroupView re-raises it as its own
        /// Item event.
        /// </summary>
        public void OnCardItem(GameObject go)
        {
            DoEvent(EVENT.Item, go);
        } 

        #endregion
    }
}
