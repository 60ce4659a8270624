/*
 * List cell for update notices that loads an image from a CDN path and fills header and
 * description text from a Params object.
 */
using System;
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    using EnhancedUI.EnhancedScroller;

    public class UpdateNoticeCellView : EnhancedScrollerCellView
    {

        [SerializeField]
        private RawImage image;

        [SerializeField]
        private Text header;

        [SerializeField]
        private Text description;

        /// <summary>
        /// Cleared in Awake and set by the first SetItem, so any serialized value is overwritten.
        /// </summary>
        [SerializeField]
        private bool isInstantiate;


        public class Params
        {
            public WWWFile.DownloadPath imagePath;
            public String header;
            public String description;
        }

        void Awake() {
            isInstantiate = false;
        }


        /// <summary>
        /// p must not be null. The texture is requested again on every call.
        /// </summary>
        public void SetItem(Params p) {
            WWWManaged.SetCdnTexture(image, p.imagePath, null, null, true, true);
            header.text = p.header;
            description.text = p.description;

            if (isInstantiate) {
                return;
            }

            isInstantiate = true;
        }


    }
}
