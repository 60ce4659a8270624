/*
 * Drives the action bar for one selected inventory card: Refresh takes a Params bundle and sets
 * the intensify, exchange, info and equip button texts plus an exchange counter, and four UI
 * handlers turn button presses into EVENT values through DoEvent. Intensify uses two alternative
 * buttons, a plain ButtonCache and a ButtonEvent. The isRCard, isMaxLevel and isEvent flags decide
 * which of the two is shown and with which text, colour and sprite. Refresh has to be called again
 * whenever those flags change, because the view keeps no state of its own beyond its serialized
 * references.
 */
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	public class InvenCardMainView : View
	{
		#region -- EVENT ------------------------------------------------

		/// <summary>
		/// One value per UI handler below, so listeners bound to this view can tell which button
		/// was pressed.
		/// </summary>
		public enum EVENT
		{
			Info,
            Change,
            Intensify,
            ExchangeTheme,
        }

		#endregion


		#region -- PARAM ------------------------------------------------

		/// <summary>
		/// Filled by the caller for each Refresh; the three flags select the intensify branch, and
		/// the remaining fields are only read by the branch they match.
		/// </summary>
		public class Params
		{
            public bool isRCard;
            public bool isMaxLevel;
            public bool isEquip;

            public string maxLevelText;
            public string ratingupText;
            public string upgradeText;
            public string powerupText;

            public Color32 ratingupColor;
            public Color32 upgradeColor;
            public Color32 powerupColor;

            public Sprite ratingupSprite;
            public Sprite powerupSprite;

            public string exchangeText;
            public string infoText;
            public string equipText;
            public string unequipText;

            /// <summary>
            /// Refresh casts this to uint for the number box, so it is expected to be zero or more.
            /// </summary>
            public int exchangeCount;

            public bool isEvent;
        }
		#endregion


		#region -- FIELD ------------------------------------------------

		[SerializeField]
		private ButtonCache btnExchange;
        [SerializeField]
        private ButtonCache btnInfo;
        [SerializeField]
        private ButtonCache btnChange;
        [SerializeField]
        private ButtonCache btnIntensify;

        /// <summary>
        /// Shown instead of btnIntensify only when isEvent is set and the card is not at max level.
        /// </summary>
        [SerializeField]
        private ButtonEvent btnIntensifyEvent;

        [SerializeField]
        protected Ext.Unity3D.UI.NumberBox numberExchange;
		#endregion


		public void Refresh(Params p)
        {
            // Both intensify buttons are hidden first, and every branch below activates exactly
            // one of them, so one intensify button is visible after each Refresh.
            btnIntensify.gameObject.SetActive(false);
            btnIntensifyEvent.gameObject.SetActive(false);

            if (p.isRCard)
            {
                // For an R card at max level the plain button stays visible but shows
                // maxLevelText, cannot be pressed, and has its sweep turned off.
                if (p.isMaxLevel)
                {
                    btnIntensify.gameObject.SetActive(true);
                    btnIntensify.Text = p.maxLevelText;
                    btnIntensify.Box.color = p.ratingupColor;
                    btnIntensify.Interactable = false;
                    btnIntensify.IsSweep = false;
                }
                else
                {
                    // The event button takes a sprite rather than a colour; the last argument is
                    // true on this R-card path and false on the non-R path below.
                    if (p.isEvent)
                    {
                        btnIntensifyEvent.gameObject.SetActive(true);
                        btnIntensifyEvent.Refresh(p.ratingupText, p.ratingupSprite, true);
                    }
                    else
                    {
                        btnIntensify.gameObject.SetActive(true);
                        btnIntensify.Text = p.ratingupText;
                        btnIntensify.Box.color = p.ratingupColor;
                        btnIntensify.Interactable = true;
                        btnIntensify.IsSweep = true;
                    }
                }
            }
            else
            {
                // For a non-R card, max level shows the upgrade text and colour rather than a
                // disabled button.
                if (p.isMaxLevel)
                {
                    btnIntensify.gameObject.SetActive(true);
                    btnIntensify.Text = p.upgradeText;
                    btnIntensify.Box.color = p.upgradeColor;
                }
                else
                {
                    if (p.isEvent)
                    {
                        btnIntensifyEvent.gameObject.SetActive(true);
                        btnIntensifyEvent.Refresh(p.powerupText, p.powerupSprite, false);
                    }
                    else
                    {
                        btnIntensify.gameObject.SetActive(true);
                        btnIntensify.Text = p.powerupText;
                        btnIntensify.Box.color = p.powerupColor;
                    }
                }

                // On the non-R path these two settings apply to btnIntensify even when the event
                // button is the one on screen, so a later Refresh that shows it starts from a
                // clickable, non-sweeping state.
                btnIntensify.Interactable = true;
                btnIntensify.IsSweep = false;
            }

            btnExchange.Text = p.exchangeText;

            btnInfo.Text = p.infoText;

            // The same button reads as unequip when the card is equipped and as equip otherwise.
            btnChange.Text = p.isEquip ? p.unequipText : p.equipText;

            numberExchange.SetValue((uint)p.exchangeCount);
        }

        #region -- UI EVENT ---------------------------------------------

        /// <summary>
        /// Each handler raises its EVENT with no argument, so listeners get no sender object.
        /// </summary>
        public void OnInfo()
        {
            DoEvent(EVENT.Info);
        }

        public void OnChange()
        {
            DoEvent(EVENT.Change);
        }

        public void OnIntensify()
        {
            DoEvent(EVENT.Intensify);
        }

        public void OnExchangeTheme()
        {
            DoEvent(EVENT.ExchangeTheme);
        }

		#endregion
    }
}
