/*
 * Lays out a scrollable message: an optional CDN image or gift sprite above the message, the
 * message texts, and an optional receipt button. OnBuild adds up a content height from
 * startPosition, the image or gift height, each message text's preferred height and the paddings.
 * It then sizes the content to at least ContentsDefaultHeight and enables vertical scrolling only
 * when the sum exceeds that default. Adding an image or gift also moves messageBase down by the
 * same amount. Receipt and image clicks are passed back to caller handlers with objectID or
 * imageURI, and ReceiptComplete greys the receipt area out.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Ext.Unity3D.Cdn;
using Ext.Unity3D;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.popup {
    public class MessageContentsPopup : Popup {
        public enum GiftType {
            RHYTHM_POINT        = 0,
            HEADPHONE           = 1,
            CARD_PACK_PREMIUM   = 2,
        }

        /// <summary>
        /// The new modifier hides the inherited Params nested type; paramBuffer is cast to this
        /// one.
        /// </summary>
        public new class Params : Popup.Params {
            public WWWFile.DownloadPath imageDownloadPath;
            public Uri imageURI;

            public DateTime expiredTime;
            public long objectID;

            public bool isReceipt;
            public string receiptText;

            public bool isGift;
            public GiftType giftType;
            public int quantity;

            public Action<Int64, MessageContentsPopup> OnClickedReceiptHandler;
            public Action<Uri, MessageContentsPopup> OnClickedImageHandler;
        }

        [SerializeField] GameObject objReceiptBtn = null;
        [SerializeField] GameObject objReceiptBtnArea = null;
        [SerializeField] Image imageReceiptIcon = null;
        [SerializeField] Text textReceipt = null;
        [SerializeField] RectTransform rectTransReceiptBtnBase = null;

        [SerializeField] Image imageGift = null;
        [SerializeField] global::Ext.Unity3D.UI.SpritesComponent giftSprites = null;

        [SerializeField] float startPosition = 0;

        [SerializeField] float imagePadding = 0;
        [SerializeField] float messagePadding = 0;
        [SerializeField] float bottomPadding = 0;

        /// <summary>
        /// Records whether the content overflowed the default height, which is also written to
        /// scroller.vertical.
        /// </summary>
        private bool isActiveScroll = false;

        /// <summary>
        /// Shows and hides by toggling the scroller and the scroll area transform, without calling
        /// the base methods.
        /// </summary>
        public override void Show() {
            scroller.enabled = true;
            scrollArea.transform.ShowTransform();
        }

        public override void Hide() {
            scroller.enabled = false;
            scrollArea.transform.HideTransform();
        }

        protected override void OnBuild() {
            base.OnBuild();

            Params args = (Params) paramBuffer;
            float contentsHeight = startPosition;

            // The image and gift start hidden; at most one of them is shown below.
            this.ImageVisible = false;
            imageGift.gameObject.SetActive(false);

            // image가 있을때만 출력
            if (args.imageDownloadPath != null && !string.IsNullOrEmpty(args.imageDownloadPath.Url()) && !string.IsNullOrEmpty(args.imageDownloadPath.FilePath())) {
                // A download path with a non-empty url and file path takes precedence over a gift;
                // with neither, the height is reduced by 7.
                UpdateImage(args.imageDownloadPath, ref contentsHeight);
            } else if (args.isGift) {
                UpdateImageGift(args.giftType, args.quantity, ref contentsHeight);
            } else {
                contentsHeight -= 7;
            }

            // Heights are summed from every messageText element, whether or not Params has a
            // message.
            for (int i = 0; i < messageText.Length; ++i) {
                contentsHeight += messageText[i].preferredHeight;
            }

            // messagePadding is added only when Params carries a message.
            if (!string.IsNullOrEmpty(args.message)) {
                contentsHeight += messagePadding;
            }
            if (!string.IsNullOrEmpty(args.receiptText)) { 
                textReceipt.text = args.receiptText;
            }
            // ResetReceiptPosition runs after the receipt text is set, so the button is centred
            // using the new text width.
            objReceiptBtn.SetActive(args.isReceipt);
            ResetReceiptPosition();

            contentsHeight += bottomPadding;
            // For example, with a default of 600, a sum of 450 becomes 600 with no scrolling, and
            // a sum of 800 stays 800 and scrolls.
            ContentsHeight = (contentsHeight < ContentsDefaultHeight) ? ContentsDefaultHeight : contentsHeight;

            isActiveScroll = contentsHeight > ContentsDefaultHeight;
            scroller.vertical = isActiveScroll;

            UpdateDragArea();
        }
        
        private void UpdateImage(WWWFile.DownloadPath path, ref float contentsHeight) {
            // The texture loads through a callback that sets ImageVisible regardless of the
            // success flag; the layout below uses the image rect's current height, not the loaded
            // texture's size.
            WWWManaged.SetCdnTexture(image, path, null, delegate (bool succed) {
                this.ImageVisible = true;
            });

            var imageHegiht = image.rectTransform.GetHeight() + imagePadding;
            var pos = messageBase.rectTransform.anchoredPosition;

            // For example, a rect height of 300 with imagePadding 20 moves messageBase down by 320
            // and adds 320 to the content height.
            pos.y -= imageHegiht;
            messageBase.rectTransform.anchoredPosition = pos;

            contentsHeight += imageHegiht;
        }

        private void UpdateImageGift(GiftType type, int quantity, ref float contentsHeight) {
            SpriteCache w_spriteCache;
            // Sprite index by quantity for the premium pack: 5 uses 2, 10 uses 3, 30 uses 4, and
            // any other quantity uses 2; other gift types use their enum value.
            if (type == GiftType.CARD_PACK_PREMIUM) {
                if (quantity == 5) {
                    w_spriteCache = giftSprites.GetSpriteCache((int)GiftType.CARD_PACK_PREMIUM);
                }
                else if (quantity == 10) {
                    w_spriteCache = giftSprites.GetSpriteCache((int)GiftType.CARD_PACK_PREMIUM + 1);
                }
                else if (quantity == 30) {
                    w_spriteCache = giftSprites.GetSpriteCache((int)GiftType.CARD_PACK_PREMIUM + 2);
                }
                else {
                    w_spriteCache = giftSprites.GetSpriteCache((int)GiftType.CARD_PACK_PREMIUM);
                }
            }
            else {
                w_spriteCache = giftSprites.GetSpriteCache((int)type);
            }

            imageGift.sprite = w_spriteCache.sprite;
            // The native size is applied before the height is read, so the layout follows the
            // chosen sprite.
            imageGift.SetNativeSize();
            imageGift.gameObject.SetActive(true);

            var imageHegiht = imageGift.rectTransform.GetHeight() + imagePadding;
            var pos = messageBase.rectTransform.anchoredPosition;

            pos.y -= imageHegiht;
            messageBase.rectTransform.anchoredPosition = pos;

            contentsHeight += imageHegiht;
        }

        private void ResetReceiptPosition() {
            float textPosX = textReceipt.rectTransform.anchoredPosition.x + textReceipt.preferredWidth;
            Vector2 anchoredPos = rectTransReceiptBtnBase.anchoredPosition;
            // Centres the button base on the text's right edge; for example, a text x of 40 and a
            // width of 160 give an x of -100.
            anchoredPos.x = textPosX * -0.5f;
            rectTransReceiptBtnBase.anchoredPosition = anchoredPos;
        }

        public void OnClickedReceipt() {
            Params args = (Params) paramBuffer;
            if (args.OnClickedReceiptHandler != null) {
                args.OnClickedReceiptHandler(args.objectID, this);
            }
        }

        public void OnClickedImage() {
            Params args = (Params) paramBuffer;
            // Without a URI, nothing happens even when a handler is set.
            if (args.imageURI == null)
                return;

            if (args.OnClickedImageHandler != null) {
                args.OnClickedImageHandler(args.imageURI, this);
            }
        }

        public void ReceiptComplete() {
            // Hides the button area and turns the icon and text grey, so the receipt shows as
            // completed.
            objReceiptBtnArea.SetActive(false);
            imageReceiptIcon.color = new Color32(90, 90, 90, 255);
            textReceipt.color = new Color32(90, 90, 90, 255);
        }
    }
}
