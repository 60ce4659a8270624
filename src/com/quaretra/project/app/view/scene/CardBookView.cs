/*
 * Drives the card book screen. It shows or hides all of its panels and buttons together, fills
 * three header strips (another player's profile, the best group and the collection count) and
 * centers each strip's icon and text horizontally. Button handlers turn clicks into this view's
 * EVENT values, or into SYSTEM_EVENT.Back, through DoEvent. Refresh hands the two buttons' box
 * colors to colorCallback. SetOthers also makes the inventory button non-interactive.
 */
using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.scene {
    public class CardBookView : SceneView {
        public enum EVENT {
            Inventory,
            AllCard,
            BestCardBook,
        }

        [SerializeField] private Animation anim;

        [SerializeField] private UICache othersBase;
        [SerializeField] private UICache othersProfileBase;
        [SerializeField] private Profile othersProfile;
        [SerializeField] private Text othersNickname;
        [SerializeField] private Text header;
        [SerializeField] private ButtonCache btnAllCard;
        [SerializeField] private ButtonCache btnBack;

        [SerializeField] private UICache bestBase;
        [SerializeField] private UICache bestStatusBase;
        [SerializeField] private CardBookStatusView bestStatus;
        [SerializeField] private Text bestHeader;
        [SerializeField] private Text bestGroupName;

        [SerializeField] private UICache collectionBase;
        [SerializeField] private Text collectionHeader;
        [SerializeField] private Image collectionIcon;
        [SerializeField] private Text collectionCount;

        [SerializeField] private ButtonCache btnInventory;
        
        [SerializeField] private CardBookGroupView groupView;
        [SerializeField] private UICache shadow;

        /// <summary>
        /// Gap passed to CalculateCenterLeftRight between each strip's left element and its text,
        /// one per strip.
        /// </summary>
        [SerializeField] private float othersPaddingWidth   = 10f;
        [SerializeField] private float bestPaddingWidth     = 36f;
        [SerializeField] private float collectionPaddingWidth = 15f;

        public Animation Anim { get { return anim; } }
        public UICache OthersBase { get { return othersBase; } }
        public Text Header { get { return header; } }
        public ButtonCache BtnAllCard { get { return btnAllCard; } }

        public ButtonCache BtnInventory { get { return btnInventory; } }
        public CardBookGroupView GroupView { get { return groupView; } }

        /// <summary>
        /// Does nothing when no colorCallback is set. The last argument tells the callback which
        /// box it got: 0 for inventory, 1 for all-card.
        /// </summary>
        public override void Refresh() {
            if (colorCallback != null) {
                colorCallback(btnInventory.Box, btnInventory.Box.color, 0);
                colorCallback(btnAllCard.Box, btnAllCard.Box.color, 1);
            }
        }

        /// <summary>
        /// Mirrors Show element by element, so any panel added to one list must be added to the
        /// other. Panels go through HideTransform, while the shadow and the two buttons are
        /// switched with SetActive.
        /// </summary>
        public override void Hide() {
            base.Hide();
            bestBase.transform.HideTransform();
            collectionBase.transform.HideTransform();
            btnInventory.transform.HideTransform();
            othersBase.transform.HideTransform();
            header.transform.HideTransform();
            groupView.Hide();
            shadow.gameObject.SetActive(false);
            btnAllCard.gameObject.SetActive(false);
            btnBack.gameObject.SetActive(false);
        }

        public override void Show() {
            base.Show();
            bestBase.transform.ShowTransform();
            collectionBase.transform.ShowTransform();
            btnInventory.transform.ShowTransform();
            othersBase.transform.ShowTransform();
            header.transform.ShowTransform();
            groupView.Show();
            shadow.gameObject.SetActive(true);
            btnAllCard.gameObject.SetActive(true);
            btnBack.gameObject.SetActive(true);
        }

        /// <summary>
        /// text is a format string with the nickname at {0}; for example "{0}'s book" with "abc"
        /// gives "abc's book".
        /// </summary>
        public void SetOthers(Ext.Unity3D.Cdn.WWWFile.DownloadPath path, string text, string nicname) {
            btnInventory.Interactable = false;
            othersProfile.UpdateFace(path);
            othersNickname.text = string.Format(text, nicname);
            // Unity's bool conversion skips the layout step when either reference is missing or
            // destroyed.
            if (othersProfileBase && othersNickname) {
                // Forcing the fitter now resizes the label to the new text before centering.
                // Otherwise the centering would be computed from the label's old width.
                ContentSizeFitter fitter = othersNickname.GetComponent<ContentSizeFitter>();
                if (fitter) {
                    fitter.SetLayoutHorizontal();
                    fitter.SetLayoutVertical();
                }
                // posA and posB are the x positions that CalculateCenterLeftRight returns for the
                // base and the label, given the padding.
                UIExtension.CenterPositionAB pos = 
                    othersProfileBase.rectTransform.CalculateCenterLeftRight(othersNickname.rectTransform, othersPaddingWidth);
                othersProfileBase.transform.SetLocalPositionX(pos.posA);
                othersNickname.transform.SetLocalPositionX(pos.posB);
            }
        }

        public void SetBest(string header, string groupName, CardBookStatusView.Param p) {
            bestHeader.text     = header;
            bestGroupName.text  = groupName;
            bestStatus.Refresh(p);
            if (bestStatusBase && bestHeader && bestGroupName) {
                float hw = bestHeader.preferredWidth;
                float gw = bestGroupName.preferredWidth;
                // Only the wider label is fitted and used for centering, and both labels then get
                // the same x. For example, a header 120 wide and a group name 200 wide picks the
                // group name; on a tie the header is used.
                RectTransform r = hw < gw ? bestGroupName.rectTransform : bestHeader.rectTransform;
                ContentSizeFitter fitter = r.GetComponent<ContentSizeFitter>();
                if (fitter) {
                    fitter.SetLayoutHorizontal();
                    fitter.SetLayoutVertical();
                }
                UIExtension.CenterPositionAB pos =
                    bestStatusBase.rectTransform.CalculateCenterLeftRight(r, bestPaddingWidth);
                bestStatusBase.transform.SetLocalPositionX(pos.posA);
                bestHeader.transform.SetLocalPositionX(pos.posB);
                bestGroupName.transform.SetLocalPositionX(pos.posB);
            }
        }

        public void SetCollection(string header, string text, int count, int maxCount) {
            collectionHeader.text = header;
            // {0} is count and {1} is maxCount; for example "{0}/{1}" with 12 and 40 gives
            // "12/40".
            collectionCount.text = string.Format(text, count, maxCount);
            if (collectionIcon && collectionCount) {
                ContentSizeFitter fitter = collectionCount.GetComponent<ContentSizeFitter>();
                if (fitter) {
                    fitter.SetLayoutHorizontal();
                    fitter.SetLayoutVertical();
                }
                UIExtension.CenterPositionAB pos =
                    collectionIcon.rectTransform.CalculateCenterLeftRight(collectionCount.rectTransform, collectionPaddingWidth);
                collectionIcon.transform.SetLocalPositionX(pos.posA);
                collectionCount.transform.SetLocalPositionX(pos.posB);
            }
        }

        /// <summary>
        /// Takes no GameObject, so the event is raised without a sender, unlike the other handlers.
        /// </summary>
        public void OnInventory() {
            DoEvent<EVENT>(EVENT.Inventory);
        }

        public void OnClickAllCard(GameObject go) {
            DoEvent<EVENT>(EVENT.AllCard, go);
        }

        /// <summary>
        /// Back is raised with the shared SYSTEM_EVENT type rather than this view's EVENT.
        /// </summary>
        public void OnBack(GameObject go) {
            DoEvent<com.quaretra.project.app.control.based.SYSTEM_EVENT>
                (com.quaretra.project.app.control.based.SYSTEM_EVENT.Back, go);
        }

        public void OnBestGroup(GameObject go) {
            DoEvent<EVENT>(EVENT.BestCardBook, go);
        }
    }
}
