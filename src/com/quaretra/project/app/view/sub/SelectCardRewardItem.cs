/*
 * Reward slot that loads a CDN texture into its exposed RawImage, with extra SetCdnTexture
 * arguments; a null path skips loading.
 */
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    public class SelectCardRewardItem : View {
        [SerializeField] RawImage image = null;
        public RawImage Image { get { return image; } }

        public void Refresh( WWWFile.DownloadPath path ) {
            if( path != null ) {
                WWWManaged.SetCdnTexture( image, path, null, null, false, true );
            }
        }
    }
}
