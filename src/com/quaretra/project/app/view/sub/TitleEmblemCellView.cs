/*
 * Scroller cell that only exposes the RawImage an emblem texture is drawn into.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    public class TitleEmblemCellView : EnhancedScrollerCellView {

        [SerializeField]
        private RawImage image;
        
        public RawImage Image { get { return image; } }

    }
}
