/*
 * Store item that adds a price-symbol label to the base image and price. The label is optional and
 * skipped when unassigned. Param.Dispose clears the symbol along with the base fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    public class DiamondStoreItem : StoreItem {
        public class Param : StoreItem.Param {
            public string priceSymbol;

            public override void Dispose() {
                base.Dispose();
                priceSymbol = null;
            }
        }

        [SerializeField] Text priceSymbol = null;

        protected override void OnRefresh() {
            var p = paramBuffer as Param;

            if( priceSymbol != null ) {
                priceSymbol.text = p.priceSymbol;
            }
        }
    }
}
