/*
 * Store item for coins, showing a count badge, a use button and an optional time-limit banner. The
 * use button's sprite and interactivity follow Param.isUse. StoreCellView binds the Detail, Buy
 * and Use events and calls RefreshRemainingTime every frame. On each refresh, the image, price and
 * detail button are made visible and the banner is reset before Param is applied.
 */
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    public class FenmevanCoinStoreItem : StoreItem {

        /// <summary>
        /// Numbered from 20, so Detail = 20, Buy = 21 and Use = 22. These ints differ from
        /// RecommendStoreItem's Detail = 10 when StoreCellView forwards either as a plain int.
        /// </summary>
        public enum EVENT {
            Detail = 20,
            Buy,
            Use,
        }

        /// <summary>
        /// Param has no Dispose override here, so clearing a reused buffer resets only the base
        /// fields and leaves these values from the previous fill.
        /// </summary>
        public class Param : StoreItem.Param {
            public bool igonre;
            public bool isUse;
            public bool isTimeLimit;
            public string timeLimitHeader;
            public int count;
        }

        [SerializeField] GameObject      objTimeLimit       = null;
        [SerializeField] Text            headerTimeLimit    = null;
        [SerializeField] Text            textTimeLimit      = null;
        [SerializeField] SpritesComponent countSprits       = null;
        [SerializeField] Image           countBackground    = null;
        [SerializeField] NumberBox       countNumber        = null;
        [SerializeField] SpritesComponent useSprits         = null;
        [SerializeField] ButtonCache     btnDetail          = null;
        [SerializeField] ButtonCache     btnUse             = null;

        public ButtonCache BtnDetail { get { return btnDetail; } }
        public ButtonCache BtnUse { get { return btnUse; } }

        protected override void OnRefresh() {
            Param p = paramBuffer as Param;

            // With igonre set, only the base image and price change; every other widget keeps its
            // previous state.
            if( p.igonre == true ) {
                return;
            }

            Interactable( true );

            rawImageBox.SetAlpha( 1 );
            rawImageBox.gameObject.SetActive( true );

            textPrice.SetAlpha( 1 );
            textPrice.gameObject.SetActive( true );
            
            // The banner is hidden before each refresh and shown again only when isTimeLimit is
            // set.
            objTimeLimit.SetActive( false );

            btnDetail.gameObject.SetActive( true );

            btnUse.Button.interactable = p.isUse;

            // Sprite 1 is the usable look and sprite 0 the unusable one. The count background
            // follows the same rule.
            btnUse.Box.sprite = p.isUse ? useSprits.GetSprite( 1 ) : useSprits.GetSprite( 0 );
            countBackground.sprite = p.isUse ? countSprits.GetSprite( 1 ) : countSprits.GetSprite( 0 );

            // count must be non-negative, because the unchecked cast turns -1 into 4294967295.
            countNumber.SetValue( ( uint )p.count );

            if( p.isTimeLimit == true ) {
                objTimeLimit.SetActive( true );
                headerTimeLimit.text = p.timeLimitHeader;
            }
        }

        void Interactable( bool value ) {
        }

        /// <summary>
        /// Places the remaining-time text 15 units to the right of the header's current width. For
        /// example, a header 120 wide puts the text at local x 135.
        /// </summary>
        public void RefreshRemainingTime( string text ) {
            textTimeLimit.text  = text;
            
			textTimeLimit.transform.SetLocalPositionX( headerTimeLimit.rectTransform.rect.width + 15);
        }

        /// <summary>
        /// These handlers raise their event with the clicked object. StoreCellView replaces that
        /// object with the cell before passing it on.
        /// </summary>
        public void OnClick( GameObject go ) {
            DoEvent( EVENT.Detail, go );
        }

        public void OnClickBuy( GameObject go ) {
            DoEvent( EVENT.Buy, go );
        }

        public void OnClickUse( GameObject go ) {
            DoEvent( EVENT.Use, go );
        }
    }
}
