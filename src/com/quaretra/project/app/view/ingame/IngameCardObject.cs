/*
 * Draws one card slot from IngameRenderer's sprite tables: the card picture on Fill, a tier frame
 * with stars or a star number, and a glow for high tiers. When the card has no tier, it shows an
 * empty frame instead. Refresh hides the tier parts first and rebuilds the whole look on each
 * call.
 */
using com.quaretra.project.ngui;
using com.quaretra.project.app.view.scene;
using UnityEngine;
using UnityMath = UnityEngine.Mathf;

namespace com.quaretra.project.app.view.ingame
{
    public class IngameCardObject : NView 
    {
        /// <summary>
        /// Fill scale for a card with a tier; an empty slot copies TierEmpty's scale instead.
        /// </summary>
        public readonly static Vector3	DefaultSize = new Vector3(85, 120, 1);
        
        public UICache              Parent;
        public UICache              Fill;
        public UICache              Tier;
        public UICache              TierEmpty;
        public UICache              StarBase;
        public UICache[]            Stars;
        public UINumber             StarCount;
        public UICache              Glow;
        
        public void Rebuild()
        {
            Parent.Rebuild(Parent.gameObject, true);
            Fill.Rebuild(Fill.gameObject, true);
            Tier.Rebuild(Tier.gameObject, false);
            TierEmpty.Rebuild(TierEmpty.gameObject, false);
            Glow.Rebuild(Glow.gameObject, false);
        }
        
     
        /// <summary>
        /// cardTier -1 means no tier, and only TierEmpty shows. Tier 4 shows starCount as a number;
        /// lower tiers light the first starCount Stars with that tier's star sprite, so starCount
        /// must not exceed Stars.Length. Glow shows for tier 4 and above.
        /// </summary>
        public void Refresh(IngameRenderer renderer, int cardNumber, int cardTier, int starCount)
        {
            HideTiers();
            
            Fill.sprite.sprite = renderer.CardAtlasSprites[cardNumber];
            Fill.transform.localPosition = Vector3.zero;

            StarBase.gameObject.SetActive(false);
            for (int i = 0, n = Stars.Length; i < n; ++i)
            {
                Stars[i].gameObject.SetActive(false);
            }
            
            
            
            StarCount.gameObjectCache.SetActive(false);
            if (-1 != cardTier)
            {
                Fill.transform.localScale = DefaultSize;
                // The tier frame sprite is looked up by cardNumber, like the card picture.
                Tier.sprite.sprite = renderer.TierAtlasSprites[cardNumber];
                Tier.sprite.MakePixelPerfect();
                Tier.gameObject.SetActive(true);
                if (4 == cardTier)
                {
                    StarCount.gameObjectCache.SetActive(true);
                    StarCount.Value = (uint)starCount;
                }
                else
                {
                    StarBase.gameObject.SetActive(true);
                    for (int i = 0; i < starCount; ++i)
                    {
                        Stars[i].gameObject.SetActive(true);
                        Stars[i].sprite.sprite = renderer.CardStarSprites[cardTier];
                    }
                }
                Glow.gameObject.SetActive(4 <= cardTier);
            }
            else
            {
                Fill.transform.localScale = TierEmpty.transform.localScale;
                TierEmpty.gameObject.SetActive(true);
            }
        }

        public void HideTiers()
        {
            Tier.gameObject.SetActive(false);
            TierEmpty.gameObject.SetActive(false);
            Glow.gameObject.SetActive(false);
        }
    }
}
