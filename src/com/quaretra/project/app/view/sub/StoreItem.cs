/*
 * Base store item. Refresh stores the given Param, loads its CDN image into rawImageBox and sets
 * the price text. It then calls OnRefresh, so subclasses read paramBuffer cast to their own Param
 * type. GetParam hands out one reused base Param, cleared on each call.
 */
using System;
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    public class StoreItem : View {
        public class Param : IDisposable {
            public WWWFile.DownloadPath itemPath;
            public string price;

            public virtual void Dispose() {
                itemPath = null;
                price = null;
            }
        }

        protected Param paramBuffer;

        [SerializeField] protected RawImage rawImageBox = null;
        [SerializeField] RectTransform rectTransBox     = null;
        [SerializeField] protected Text textPrice   = null;

        /// <summary>
        /// Creates a base-type StoreItem.Param when the buffer is empty. Each later call clears and
        /// returns that same instance.
        /// </summary>
        public virtual Param GetParam() {
            if( paramBuffer == null ) {
                return paramBuffer = new Param();
            } else {
                paramBuffer.Dispose();
                return paramBuffer;
            }
        }

        public RectTransform RectTransBox { get { return rectTransBox; } }

        public void Refresh( Param p ) {
            // Stored before OnRefresh so that overrides read this p.
            paramBuffer = p;

            WWWManaged.SetCdnTexture( rawImageBox, p.itemPath );

            textPrice.text = p.price;

            OnRefresh();
        }

        protected virtual void OnRefresh() {

        }
    }
}
