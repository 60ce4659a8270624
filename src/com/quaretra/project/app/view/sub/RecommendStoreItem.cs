/*
 * Recommended store item. Each refresh restores full opacity and hides the sold-out, time-limit
 * and count overlays. It then shows whichever overlays its Param asks for. Sold out is applied
 * last: it dims the image, price and header to 0.6 alpha and hides the count even when isCount is
 * set. The remaining-time text is pushed every frame from StoreCellView.
 */
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    public class RecommendStoreItem : StoreItem {

        public enum EVENT {
            /// <summary>
            /// Detail is 10, so it stays distinct from the coin item's 20 to 22 once forwarded as
            /// an int.
            /// </summary>
            Detail = 10,
        }

        public class Param : StoreItem.Param {
            public bool isCount;
            public string count;

            public bool isSoldout;
            public bool isTimeLimit;
            public string timeLimitHeader;

            public bool igonre;
        }

        [SerializeField] GameObject      objTimeLimit       = null;
        [SerializeField] Text            headerTimeLimit    = null;
        [SerializeField] Text            textTimeLimit      = null;
        [SerializeField] GameObject      objCount           = null;
        [SerializeField] Text            textCount          = null;
        [SerializeField] ButtonCache btnDetail          = null;
        [SerializeField] GameObject      objSoldOut         = null;

        public ButtonCache BtnDetail { get { return btnDetail; } }

        protected override void OnRefresh() {
            Param p = paramBuffer as Param;

            // With igonre set, only the base image and price change; overlays keep their previous
            // state.
            if( p.igonre == true ) {
                return;
            }

            Interactable( true );

            rawImageBox.SetAlpha( 1 );
            rawImageBox.gameObject.SetActive( true );

            textPrice.SetAlpha( 1 );
            textPrice.gameObject.SetActive( true );

            // Overlays are reset on every refresh because a recycled scroller cell reuses this
            // item for another entry.
            objSoldOut.SetActive( false );
            objTimeLimit.SetActive( false );
            objCount.SetActive( false );

            if( p.isCount == true ) {
                objCount.SetActive( true );
                textCount.text = p.count;
            }

            // Alpha is restored here because a previous sold-out refresh dims the header to 0.6.
            headerTimeLimit.SetAlpha( 1 );
            textTimeLimit.gameObject.SetActive( true );

            if( p.isTimeLimit == true ) {
                objTimeLimit.SetActive( true );
                headerTimeLimit.text = p.timeLimitHeader;
            }

            btnDetail.gameObject.SetActive( true );

            // Coming after the count and time-limit steps, the sold-out state overrides them.
            // StoreCellView also disables the cell button for sold-out entries.
            if( p.isSoldout == true ) {
                Interactable( false );

                rawImageBox.SetAlpha( 0.6f );
                textPrice.SetAlpha( 0.6f );
                headerTimeLimit.SetAlpha( 0.6f );

                objSoldOut.SetActive( true );
                objCount.SetActive( false );
            }
        }

        void Interactable( bool value ) {

        }

        /// <summary>
        /// Receives the string from the cell's time delegate every frame.
        /// </summary>
        public void RefreshRemainingTime( string text ) {
            textTimeLimit.text = text;
        }

        public void OnClick( GameObject go ) {
            DoEvent( EVENT.Detail, go );
        }
    }
}
