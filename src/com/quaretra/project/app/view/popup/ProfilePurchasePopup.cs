/*
 * Shows a profile purchase confirmation. OnBuild fills the Profile at child path
 * "Contents/Profile" with the face and artist name, writes the price into priceText, and chooses
 * the currency icon from PaymentType. Each serialized reference is checked first, so the popup
 * still builds when a reference is left unset.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.String;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
    public class ProfilePurchasePopup : Popup
    {
        public new class Params : Popup.Params
        {
            public string groupName;
            public string artistName;
            public int PaymentType;
            public int price;
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath profilePath;
        }

        private enum cash_type : int
        {
            diamond = 0,
            rhythm = 1,
        }

        [SerializeField] private Text priceText;
        [SerializeField] private SpritesComponent cashTypeSprites;
        [SerializeField] private Image cashTypeImage;

        protected override void OnBuild()
        {
            base.OnBuild();
            
            var p = (ProfilePurchasePopup.Params)(paramBuffer);
            
            var profile = Ext.Unity3D.UnityExtension.FindComponent<Profile>(this, "Contents/Profile");
            if (profile != null)
            {
                profile.UpdateFace(p.profilePath);
                profile.UpdateProfileName(p.artistName);
            }

            if (priceText != null) {
                // The integer price is formatted with ToCommaSeparatedStringI, using 3 as its
                // argument.
                priceText.text = p.price.ToCommaSeparatedStringI(3);
            }
            
            if (cashTypeSprites != null && cashTypeImage) {
                // Starts as diamond, so PaymentType 1 and any value other than 3 all show the
                // diamond icon; only 3 selects rhythm.
                var cashType = cash_type.diamond;

                if (p.PaymentType == 1) {
                    // ダイヤ (注意: クライアント定数なので、やめましょう)
                    cashType = cash_type.diamond;
                }
                else if (p.PaymentType == 3) {
                    // リズム (注意: クライアント定数なので、やめましょう)
                    cashType = cash_type.rhythm;
                }
                else {
                    // 無料の場合はここには来ない
                }

                // The enum value is used as the sprite index, 0 for diamond and 1 for rhythm.
                var sprite = cashTypeSprites.GetSprite((int)cashType);
                if (sprite == null) {
                    // If no sprite is found, the image keeps its previous sprite.
                    return;
                }

                cashTypeImage.sprite = sprite;
            }
        }
    }
}
