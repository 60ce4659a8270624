/*
 * A scroller cell that clones its CardSmallView template into itself on the first SetItem and
 * refreshes that clone afterwards. RefreshCellView asks the stored listener for the card's params
 * by dataIndex, then toggles a highlight image and the button tint. The handler and click callback
 * are bound only on the first successful SetItem; later calls just update isShowLight and refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using EnhancedUI.EnhancedScroller;

namespace com.quaretra.project.app.view.sub
{
	public class InvenCardCellView : EnhancedScrollerCellView
	{
		[SerializeField] private ButtonCache	button;
		[SerializeField] private CardSmallView	item;
		[SerializeField] private bool 			isInstantiate = false;		
		private OnEventListener					onEventListener;

        [SerializeField] private Image          lightImage;
        [SerializeField] private Vector3        itemScale = new Vector3(0.8f, 0.8f, 1.0f);

        public delegate CardSmallView.Params OnEventListener(CardSmallView view, int dataIndex);
        
        private bool isShowLight = false;

        public CardSmallView Item
        {
            get { return item; }
        }

		void Awake()
		{
			// Resets the serialized flag so that a fresh cell always clones its template on the
			// first SetItem.
			isInstantiate = false;
		}

		public override void RefreshCellView()
		{
			if(null != onEventListener)
			{
				item.RefreshWithMark(onEventListener(item, dataIndex));
			}

            // Highlight and color tint apply only to material cards, and only when the last
            // SetItem asked for light.
            if (item.IsMaterialCard && isShowLight)
            {
                button.Button.transition = Selectable.Transition.ColorTint;
                LightVisible = true;
            }
            else
            {
                button.Button.transition = Selectable.Transition.None;
                LightVisible = false;
            }
		}

		public void SetItem(OnEventListener handler, bool isShowLight, System.Action<GameObject> callback = null)
		{
			if(null == item)
			{
				return;
			}

            this.isShowLight = isShowLight;
			if(isInstantiate)
			{
				RefreshCellView();
				return;
			}

			// The clone replaces item below, becomes the first sibling so it draws behind the
			// others, and is scaled by itemScale, which defaults to 0.8 in x and y.
			GameObject resItem = Instantiate(item.gameObject);
			if (null == resItem)
			{
				return;
			}
			
			resItem.name = item.name;
			resItem.transform.SetParent(transform);
			resItem.transform.localScale = itemScale;
			resItem.transform.localPosition = Vector3.zero;
			resItem.transform.SetSiblingIndex(0);

			CardSmallView cardItem = resItem.GetComponent<CardSmallView>();
			if (null == cardItem)
			{
				return;
			}
			
			item = cardItem;
			isInstantiate = true;
			onEventListener = handler;
			RefreshCellView();
			
			button.Button.onClick.RemoveAllListeners();
			button.Button.onClick.AddListener(()=>{
			    if (null != callback)
			    {
			        callback(gameObject);
			    }
			});

		    
		}

        public bool LightVisible
        {
            get
            {
                // Reads false, and ignores writes, when no light image is assigned.
                if (null != lightImage && null != lightImage.gameObject)
                {
                    return lightImage.gameObject.activeSelf;
                }

                return false;
            }
            set
            {
                if (null != lightImage && null != lightImage.gameObject)
                {
                    lightImage.gameObject.SetActive(value);
                }
            }
        }
	}
}
