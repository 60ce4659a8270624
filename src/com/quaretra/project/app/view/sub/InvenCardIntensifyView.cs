/*
 * Fills a card panel and raises Material, Recommend or Try events. Refresh shows the materials,
 * then uses the isRCard, isMaxLevel and isEvent flags to show one of two try buttons, plain or
 * event, and to choose its colors. It also sets the probability texts and color. In the non-R
 * branch the event button is used only below max level.
 */
using Ext.String;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	public class InvenCardIntensifyView : View
	{
		public enum EVENT
		{
			Material,
            Recommend,
            Try,
		}

	    /// <summary>
	    /// A struct, so each Refresh gets its own copy of the flags and colors, though the material
	    /// list inside is still a shared reference.
	    /// </summary>
	    public struct Params
	    {
	        public string header;
            public string recommendText;
            public string tryText;
            public Color32 ratingupColor;
            public Color32 ratingupPriceColor;
            public Color32 upgradeColor;
            public Color32 upgradePriceColor;
            public Color32 powerupColor;
            public Color32 powerupPriceColor;
            public Sprite ratingupSprite;
            public Sprite powerupSprite;
            public int price;
            public bool isEvent;
            public List<InvenMaterialView.Params> materialParams;
            public bool isRCard;
            public bool isMaxLevel;
            public string probabilityHeader;
            public string probability;
            public bool isLow;
	    }

		[SerializeField] private Text							header;
		[SerializeField] private List<InvenMaterialView>		materialList;
        [SerializeField] private Text                           probabilityHeader;
        [SerializeField] private Text                           probability;
        [SerializeField] private Ext.Unity3D.UI.ButtonCache     btnRecommend;
        [SerializeField] private Ext.Unity3D.UI.ButtonCache     btnTry;
        [SerializeField] private ButtonEvent                    btnTryEvent;

        [SerializeField] private Color32                        probabilityLow;
        [SerializeField] private Color32                        probabilityHigh;

        public List<InvenMaterialView>	MaterialList
		{
			get { return materialList; }
		}

		public void Refresh(Params p)
		{
			header.text = p.header;

			// Indexes materialParams by view position, so it must hold at least as many entries as
			// materialList.
			for (int idx = 0; idx < materialList.Count; ++idx)
			{
				materialList[idx].Refresh(p.materialParams[idx]);
			}

            // Both try buttons are hidden first, so only the branch below leaves one of them
            // visible.
            btnTry.gameObject.SetActive(false);
		    btnTryEvent.gameObject.SetActive(false);
            // R cards: isEvent picks the event button with the ratingup sprite; otherwise the
            // plain button gets ratingup colors with IsSweep on, and the header text is used as
            // given.
            if (p.isRCard)
		    {
                if (p.isEvent)
                {
                    btnTryEvent.gameObject.SetActive(true);

                    btnTryEvent.Refresh(p.tryText, p.ratingupSprite, p.isRCard);
                    btnTryEvent.RefreshPrice(p.price.ToCommaSeparatedStringI());
                }
                else
                {
                    btnTry.gameObject.SetActive(true);

                    btnTry.Text = p.tryText;
                    btnTry.Box.color = p.ratingupColor;
                    btnTry.Price = p.price.ToCommaSeparatedStringI();
                    btnTry.PriceBox.color = p.ratingupPriceColor;
                    btnTry.IsSweep = true;
                }

                probabilityHeader.text = p.probabilityHeader;
                probability.color = (p.isLow) ? probabilityLow : probabilityHigh;
		    }
		    else
		    {
		        // Max level ignores isEvent and isLow: the plain button gets upgrade colors, and
		        // the probability always uses the high color.
		        if (p.isMaxLevel)
		        {
                    btnTry.gameObject.SetActive(true);

                    btnTry.Text = p.tryText;
                    btnTry.Box.color = p.upgradeColor;
                    btnTry.Price = p.price.ToCommaSeparatedStringI();
                    btnTry.PriceBox.color = p.upgradePriceColor;
                    probability.color = probabilityHigh;
                }
                else
                {
                    // Below max level, isEvent picks the event button with the powerup sprite, and
                    // otherwise the plain button gets powerup colors; for example, isLow true
                    // colors the probability with probabilityLow.
                    if (p.isEvent)
                    {
                        btnTryEvent.gameObject.SetActive(true);

                        btnTryEvent.Refresh(p.tryText, p.powerupSprite, p.isRCard);
                        btnTryEvent.RefreshPrice(p.price.ToCommaSeparatedStringI());
                    }
                    else
                    {
                        btnTry.gameObject.SetActive(true);

                        btnTry.Text = p.tryText;
                        btnTry.Box.color = p.powerupColor;
                        btnTry.Price = p.price.ToCommaSeparatedStringI();
                        btnTry.PriceBox.color = p.powerupPriceColor;
                    }

                    probability.color = (p.isLow) ? probabilityLow : probabilityHigh;
                }

                // Non-R headers get a trailing space, and IsSweep is turned off on the plain
                // button even when it stays hidden.
                probabilityHeader.text = string.Format("{0} ", p.probabilityHeader);
                btnTry.IsSweep = false;
		    }

            btnRecommend.Text = p.recommendText;
            probability.text = p.probability;
		}

		/// <summary>
		/// Passes the clicked material object along with the event.
		/// </summary>
		public void OnMaterial(GameObject go)
		{
			DoEvent(EVENT.Material, go);
		}

        public void OnRecommend()
        {
            DoEvent(EVENT.Recommend);
        }

		public void OnTry()
		{
			DoEvent(EVENT.Try);
		}
	}
}
