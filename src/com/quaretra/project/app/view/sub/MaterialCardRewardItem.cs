/*
 * Reward slot that loads a CDN texture into its RawImage; a null path leaves the current texture
 * in place.
 */
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    public class MaterialCardRewardItem : View {
        [SerializeField] RawImage image = null;

        public void Refresh( WWWFile.DownloadPath path ) {
            if( path != null ) {
                WWWManaged.SetCdnTexture( image, path );
            }
        }
    }
}
