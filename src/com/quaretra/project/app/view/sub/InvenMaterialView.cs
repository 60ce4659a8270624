/*
 * Draws one material slot in two modes. With cardParams set, it shows the small card, and its
 * score and energy unless the card is a material card. With no cardParams, it shows a tinted empty
 * placeholder whose effect and enabled markers follow the flags. All choices come from Params on
 * each Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	public class InvenMaterialView : View
	{
        #region -- PARAM ------------------------------------------------

        /// <summary>
        /// As a struct, default(Params) has a null cardParams, so it draws a disabled empty slot
        /// with no effect.
        /// </summary>
        public struct Params
        {
            public bool isEffect;
            public bool isEnabled;
            public int score;
            public int energy;

            public CardSmallView.Params cardParams;
        }

        #endregion

        #region -- FIELD ------------------------------------------------

        [SerializeField]
        private Image empty;
        [SerializeField]
        private GameObject effect;
        [SerializeField]
        private GameObject enabled;
        [SerializeField]
        private GameObject scoreBase;
        [SerializeField]
        private Text score;
        [SerializeField]
        private GameObject energyBase;
        [SerializeField]
        private Text energy;
        [SerializeField]
        private CardSmallView card;
        [SerializeField]
        private Color32 enabledColor;
        [SerializeField]
        private Color32 disabledColor;

		#endregion


		public void Refresh(Params p)
        {
            // A non-null cardParams selects card mode, and isEffect and isEnabled are not read in
            // this mode.
            if (p.cardParams != null) // CARD
            {
                empty.gameObject.SetActive(false);
                enabled.SetActive(false);
                scoreBase.SetActive(true);
                score.text = p.score.ToString();
                energyBase.SetActive(true);
                energy.text = p.energy.ToString();
                card.gameObject.SetActive(true);
                card.Refresh(p.cardParams);

                // Score and energy are turned on above and then hidden again for material cards.
                if (p.cardParams.isMaterialCard)
                {
                    scoreBase.SetActive(false);
                    energyBase.SetActive(false);
                }
            }
            else // EMPTY
            {
                // In empty mode the score and energy panels and the card are all hidden.
                empty.gameObject.SetActive(true);
                effect.SetActive(p.isEffect);
                // isEnabled drives both the enabled marker and the placeholder tint.
                if (p.isEnabled)
                {
                    enabled.SetActive(true);
                    empty.color = enabledColor;

                }
                else
                {
                    enabled.SetActive(false);
                    empty.color = disabledColor;
                }
                scoreBase.SetActive(false);
                energyBase.SetActive(false);
                card.gameObject.SetActive(false);
            }
        }
	}
}
