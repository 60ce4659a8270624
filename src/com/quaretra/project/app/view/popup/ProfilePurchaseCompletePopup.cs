/*
 * During OnBuild, finds the Profile component at child path "Contents/Profile" and shows the
 * purchased face from profilePath. If that component is missing, the popup shows nothing extra.
 */
using UnityEngine;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
    public class ProfilePurchaseCompletePopup : Popup
    {
        public new class Params : Popup.Params
        {
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath profilePath;
        }

        protected override void OnBuild()
        {
            base.OnBuild();
            
            var p = (ProfilePurchaseCompletePopup.Params)(paramBuffer);
            
            var profile = Ext.Unity3D.UnityExtension.FindComponent<Profile>(this, "Contents/Profile");
            if (profile != null)
            {
                profile.UpdateFace(p.profilePath);
            }
        }
    }
}
