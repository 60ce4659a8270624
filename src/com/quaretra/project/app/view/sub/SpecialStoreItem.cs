/*
 * Special-offer view with its own Param buffer. GetParam hands out one reused instance, cleared on
 * each call, which the caller fills and passes to Refresh. Refresh loads the CDN image and fills
 * the price and optional symbol text. Clicks raise EVENT.Detail with the clicked object.
 */
using Ext.Unity3D.Cdn;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    public class SpecialStoreItem : View {

        public enum EVENT {
            Detail,
        }

        public class Param : IDisposable {
            public WWWFile.DownloadPath imagePath;
            public string price;
            public string priceSymbol;

            public void Dispose() {
                imagePath = null;
                price = null;
                priceSymbol = null;
            }
        }

        protected Param paramBuffer;

        [SerializeField] RawImage image  = null;
        [SerializeField] Text     price  = null;
        [SerializeField] Text     priceSymbol = null;

        /// <summary>
        /// The same instance comes back every time after Dispose wipes it, so a Param obtained
        /// earlier is emptied by a later call.
        /// </summary>
        public Param GetParam() {
            if( paramBuffer == null ) {
                return paramBuffer = new Param();
            } else {
                paramBuffer.Dispose();
                return paramBuffer;
            }
        }
        /// <summary>
        /// Unlike StoreItem.Refresh, p is not stored in paramBuffer.
        /// </summary>
        public void Refresh( Param p ) {
            WWWManaged.SetCdnTexture( image, p.imagePath );

            price.text = p.price;

            if( priceSymbol != null ) {
                priceSymbol.text = p.priceSymbol;
            }
        }

        public void OnClick( GameObject go ) {
            DoEvent( EVENT.Detail, go );
        }
    }
}
