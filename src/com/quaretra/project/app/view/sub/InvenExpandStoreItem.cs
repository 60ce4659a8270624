/*
 * Store item that shows either the normal price block or a max-price label, depending on
 * isPriceMax. The max-price case also disables the Button found two levels up the hierarchy. This
 * refresh never turns that Button back on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    public class InvenExpandStoreItem : StoreItem {

        public class Param : StoreItem.Param {
            public bool isPriceMax;
            public string priceMax;

            public override void Dispose() {
                base.Dispose();
                isPriceMax = false;
                priceMax = null;
            }
        }

        [SerializeField] GameObject objPrice    = null;
        [SerializeField] GameObject objPriceMax = null;
        [SerializeField] Text       textPriceMax = null;

        protected override void OnRefresh() {
            Param p = paramBuffer as Param;
            objPrice.SetActive( false );
            objPriceMax.SetActive( false );

            if( p.isPriceMax == true ) {
                objPriceMax.SetActive( true );
                textPriceMax.text = p.priceMax;
                // The Button must sit on the grandparent transform; otherwise GetComponent returns
                // null and this assignment throws.
                transform.parent.parent.GetComponent<Button>().interactable = false;
            } else {
                objPrice.SetActive( true );
            }
        }
    }
}
