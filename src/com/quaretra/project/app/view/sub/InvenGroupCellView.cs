/*
 * Scroller cell for the group list. On first use it clones the serialized InvenGroupItemView
 * template under itself, and from then on it keeps using that clone. Content comes from a listener
 * that maps the item and the cell's dataIndex to Params, so a recycled cell shows new data by
 * calling RefreshCellView again.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
    public class InvenGroupCellView : EnhancedScrollerCellView
    {
        /// <summary>
        /// Called with the item view and the cell's data index, and expected to return the Params
        /// that Refresh draws.
        /// </summary>
        public delegate InvenGroupItemView.Params OnEventListener(InvenGroupItemView view, int dataIndex);

        #region -- FIELD ------------------------------------------------

        [SerializeField]
        private InvenGroupItemView item;
        [SerializeField]
        private bool isInstantiate;

        private OnEventListener onEventListener;

        #endregion

        #region -- PROPERTY ---------------------------------------------

        public InvenGroupItemView Item { get { return item; } }

		#endregion


		private void Awake()
        {
            isInstantiate = false;
        }

        /// <summary>
        /// Does nothing until SetItem has stored a listener; after that it redraws item for the
        /// current dataIndex.
        /// </summary>
        public override void RefreshCellView()
        {
            if (onEventListener != null)
            {
                item.Refresh(onEventListener(item, dataIndex));
            }
        }

        /// <summary>
        /// The first successful call clones the template, stores handler and runs callback once.
        /// Later calls only refresh, ignoring the new handler and never calling callback again. If
        /// the clone or its component is missing, nothing is stored, and the next call retries.
        /// </summary>
        public void SetItem(OnEventListener handler, System.Action<InvenGroupItemView> callback = null)
        {
            if (item == null)
            {
                return;
            }

            if (isInstantiate)
            {
                RefreshCellView();
                return;
            }

            // The clone is parented to this cell and reset to unit scale and zero local position
            // so it lines up with the cell.
            GameObject go = Instantiate(item.gameObject);

            if (go == null)
            {
                return;
            }

            go.name = item.name;
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            InvenGroupItemView itemView = go.GetComponent<InvenGroupItemView>();

            if (itemView == null)
            {
                return;
            }

            // From here on item refers to the clone, not the template.
            item = itemView;
            onEventListener = handler;
            isInstantiate = true;

            RefreshCellView();

            if (callback != null)
            {
                callback(item);
            }
        }
    }
}
