/*
 * Store item that shows either the normal or the premium card pack view, chosen by Param.isNormal.
 * The chosen view is refreshed with the pack index and the reflection flag. Param extends the base
 * store parameters with these three fields.
 */
using UnityEngine;

namespace com.quaretra.project.app.view.sub {
    public class CardPackStoreItem : StoreItem {
        public class Param : StoreItem.Param {
            public bool isNormal;
            public bool isReflection;
            public int packIndex;

            /// <summary>
            /// Clearing a reused buffer puts packIndex at -1, not 0.
            /// </summary>
            public override void Dispose() {
                base.Dispose();

                isNormal = false;
                isReflection = false;
                packIndex = -1;
            }
        }

        [SerializeField] CardPackView normalPack = null;
        [SerializeField] CardPackView premiumPack = null;

        public override StoreItem.Param GetParam() {
            return base.GetParam();
        }

        /// <summary>
        /// paramBuffer was set by StoreItem.Refresh just before this call. Both packs are hidden
        /// first so exactly one is active afterwards; isNormal false selects the premium pack.
        /// </summary>
        protected override void OnRefresh() {
            var p = paramBuffer as Param;
            
            normalPack.gameObject.SetActive( false );
            premiumPack.gameObject.SetActive( false );

            if( p.isNormal ) {
                normalPack.gameObject.SetActive( true );
                normalPack.Refresh( p.packIndex, p.isReflection );
            } else {
                premiumPack.gameObject.SetActive( true );
                premiumPack.Refresh( p.packIndex, p.isReflection );
            }
        }
    }
}
