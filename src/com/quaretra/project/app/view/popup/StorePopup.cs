/*
 * Builds and runs a tabbed store popup. OnBuild takes a Params object from paramBuffer, labels
 * seven menu tabs, selects the starting tab and swaps the background music for the shop track.
 * SetState marks one tab as selected and hands that tab's pooled StoreItem views to a per-tab
 * refresher. The refresher pulls item data from the matching Func in Params and lays out a
 * horizontal scroller, except that the Recommend and FenmevanCoin tabs fill a StoreSlotView
 * instead. Tab, cell and button clicks parse an index from the clicked GameObject's name and
 * report it through the Params callbacks, so the caller owns all purchase logic. Music crossfades
 * run as coroutines that share static lists and a static Generation counter, and OnClose reverses
 * the swap made in OnBuild.
 */
using System;
using System.Collections; 
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


using Ext.Event;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using Ext.Unity3D.Cdn;
using Ext.Collection.AntiGC;

using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
    public class StorePopup : Popup
    {
	    /// <summary>
	    /// One tab: its selection highlight, icon and title, the root object shown only while the
	    /// tab is selected, and the pooled item views that the refreshers fill.
	    /// </summary>
	    [Serializable]
	    public class Menu
	    {    
		    public Image imageSelect; 
		    public Image imageIcon;
		    public Text textTitle; 		
		    public GameObject ItemBase;
		    public List<StoreItem> Items;					
	    }

        /// <summary>
        /// Tab identifiers. The numeric values double as indexes into menus and menuTitleArray, and
        /// OnMenu parses them from tab object names, so the order must stay in step with the
        /// serialized menu list.
        /// </summary>
        public enum TYPE
		{
			Recommend = 0,
            FenmevanCoin,
			Diamond,
			RhythmPoint,
			Headphone,
			CardPack,
            InvenExpand,
		}

        /// <summary>
        /// Everything the caller supplies: the starting tab, the tab titles, per-tab item data
        /// providers, and the callbacks through which clicks and currency refreshes are reported.
        /// </summary>
        public class Params : Popup.Params
        {
            /// <summary>
            /// Returns the text for a slot index in the slot view; RefreshSlot falls back to an
            /// empty string when this is unset.
            /// </summary>
            public delegate string UpdateCallback(StorePopup storePopup, int index);

            public TYPE type;
            /// <summary>
            /// Must hold at least seven titles, one per TYPE value in order; OnBuild reads indexes
            /// 0 to 6 directly.
            /// </summary>
            public string[] menuTitleArray;
            public string specialMessage;
            /// <summary>
            /// Each provider is called every time its tab is drawn, not once, so each redraw picks
            /// up current data. A null array from the pooled-item tabs leaves every item hidden,
            /// and a null array from a slot tab gives zero slots.
            /// </summary>
            public Func<RecommendStoreItem.Param[]> recommendParamsFunc;            
            public Func<FenmevanCoinStoreItem.Param[]> fenmevanCoinParamsFunc;
            public Func<DiamondStoreItem.Param[]> diamondParamsFunc;
            public Func<StoreItem.Param[]> rhythmPointParamsFunc;
            public Func<StoreItem.Param[]> headphoneParamsFunc;
            public Func<CardPackStoreItem.Param[]> cardPackParamsFunc;
            /// <summary>
            /// Unlike the other providers this returns one Param, which is written into the first
            /// pooled item of the tab.
            /// </summary>
            public Func<InvenExpandStoreItem.Param> invenExpandParamsFunc;
            public Action<StorePopup, int, TYPE> itemClickedCallback;
            public Action<StorePopup, int, TYPE> itemDetailClickedCallback;
            public Action<StorePopup, int, Params> itemUseClickedCallback;
            /// <summary>
            /// Called with true on build and on headphone broadcasts, and with false on Show.
            /// OnClose clears it, so refresh requests that arrive after close do nothing.
            /// </summary>
            public Action<StorePopup, bool> cashInfoCallback;
            public UpdateCallback updateCallback;
            public WWWFile.DownloadPath profileImagePath;            
        }

        /// <summary>
        /// Key used both to start the shop track and to find it again in BgmPlayer when closing.
        /// </summary>
        public static string BGM_SHOP = "shop";

	    /// <summary>
	    /// Read by (int)TYPE through SelectedMenu, so entry i must be the tab for TYPE value i.
	    /// </summary>
	    [SerializeField] List<StorePopup.Menu> menus;
	    /// <summary>
	    /// Currently selected tab; SetState writes it before redrawing.
	    /// </summary>
	    public TYPE Type; 
		private StorePopup.Menu SelectedMenu
		{
			get{ return this.menus[(int)this.Type];}
		}

        [SerializeField] Text nickName;
        public Text NickName
        {
            get { return this.nickName; }
        }

	    [SerializeField] private Text headphone;
        public Text Headphone
        {
            get { return this.headphone; }
        }

	    [SerializeField] private Text rhythmPoint;
	    public Text RhythmPoint
	    {
		    get{return this.rhythmPoint;}
	    }

	    [SerializeField] private Text diamond;
	    public Text Diamond
	    {
		    get{return this.diamond;}
	    }

        [SerializeField] private Text fenmevanCoin;
        public Text FenmevanCoin
        {
            get { return this.fenmevanCoin; }
        }

        [SerializeField] private ScrollRect diamondScroll;
        [SerializeField] private RectTransform diamondContainer;
        public RectTransform DiamondContainer
        {
            get { return this.diamondContainer; }
        }

        [SerializeField] private ScrollRect rhythmPointScroll;
        [SerializeField] private RectTransform rhythmPointContainer;
        public RectTransform RhythmPointContainer
        {
            get { return this.rhythmPointContainer; }
        }

        [SerializeField] private ScrollRect headphoneScroll;
        [SerializeField] private RectTransform headphoneContainer;
        public RectTransform HeadphoneContainer
        {
            get { return this.headphoneContainer; }
        }

        [SerializeField] private ScrollRect cardpackScroll;
        [SerializeField] private RectTransform cardpackContainer;
        public RectTransform CardpackContainer
        {
            get { return this.cardpackContainer; }
        }

        /// <summary>
        /// Shown by scaling it to one only on the FenmevanCoin tab; see SetTapEffect.
        /// </summary>
        [SerializeField] private RectTransform fenmevanCoinFrontEffect;

        [SerializeField] private Profile profile;

        [SerializeField] Text specialMessage;
        public Text SpecialMessage
        {
            get { return this.specialMessage; }
        }
        [SerializeField] UICache specialMessageBase;

	    /// <summary>
	    /// Cast from paramBuffer once in OnBuild; the click handlers and refreshers read their
	    /// callbacks and providers from here.
	    /// </summary>
	    private Params param;	    
        /// <summary>
        /// Set by RefreshSlot for the slot tab being drawn. The cell factory lambda reads
        /// itemParams through this field at call time, so it returns data from the latest
        /// RefreshSlot call.
        /// </summary>
        private StoreCellView.ITEM_TYPE itemType;
        private StoreItem.Param[] itemParams;

        /// <summary>
        /// Static fade work lists: FO holds tracks being faded down and FI holds tracks being faded
        /// up. Both are cleared and refilled on every build and close, and the running coroutines
        /// iterate these same list objects.
        /// </summary>
        private static LinkedList<MiniAudioCS> PrevBgmsFO = new LinkedList<MiniAudioCS>();
        private static LinkedList<MiniAudioCS> PrevBgmsFI = new LinkedList<MiniAudioCS>();
        /// <summary>
        /// Per-instance record of the tracks that were playing before the shop track started, so
        /// OnClose can fade them back in.
        /// </summary>
        private FastArray<MiniAudioCS> PrevBgms = new FastArray<MiniAudioCS>(4);
        /// <summary>
        /// Bumped on every build and close. Each fade coroutine captures its value and stops once
        /// it differs, so a newer crossfade cancels an older one before that one touches the reused
        /// static lists again.
        /// </summary>
        private static int Generation = 0;

        /// <summary>
        /// Used only by ResetScaleBg to build the content height from the lowest item.
        /// </summary>
        private float bgStartY = 209.0f;
        private float bgEndHeidht = 17.0f;

        private readonly Color baseColor = new Color(1.0f, 1.0f, 1.0f, 0.9f);

        /// <summary>
        /// Layout constants for the horizontal shop scrollers. maxItemCount is the item count at
        /// which GetScrollValue reaches zero offset, scrollSpaceValue is the X offset per step it
        /// returns, itemSpaceValue is the container width per GetContainerValue step, and
        /// scrollbarSize is the fixed handle size.
        /// </summary>
        private readonly int maxItemCount = 9;
        private readonly float scrollSpaceValue = 175.0f;
        private readonly float itemSpaceValue = 350.0f;
        private readonly float fenmevanItemSpaceValue = 347.0f;
        private readonly float scrollbarSize = 0.15f;
        /// <summary>
        /// Static flag set while a store popup is built and not yet closed; RefreshHeadphone
        /// ignores broadcasts when it is false.
        /// </summary>
        public static bool isOpenStore = false;

        /// <summary>
        /// Subscribes to headphone broadcasts, labels the tabs, draws the starting tab, then
        /// crossfades from whatever music was playing to the shop track.
        /// </summary>
        protected override void OnBuild()
        {
            base.OnBuild();

            BroadcastTunnel<string, object[]>.Add("com.quaretra.store.user.headphone", new Action<object[]>(RefreshHeadphone));

            StorePopup.isOpenStore = true;

            // paramBuffer must be a StorePopup.Params; any other type throws InvalidCastException
            // here.
            this.param = (Params)this.paramBuffer;
            
            // Needs seven menus and seven titles; a shorter menuTitleArray or menus list throws an
            // index exception.
            this.menus[0].textTitle.text = param.menuTitleArray[0];
            this.menus[1].textTitle.text = param.menuTitleArray[1];
            this.menus[2].textTitle.text = param.menuTitleArray[2];
            this.menus[3].textTitle.text = param.menuTitleArray[3];
            this.menus[4].textTitle.text = param.menuTitleArray[4];
            this.menus[5].textTitle.text = param.menuTitleArray[5];
            this.menus[6].textTitle.text = param.menuTitleArray[6];

	        // SetState draws the starting tab and calls that tab's provider, so Params must be
	        // filled in before the popup is built.
	        this.SetState(param.type);
            this.SetProfile(param.profileImagePath);
            this.SetCashInfo(true);

            this.SpecialMessage.text = param.specialMessage;

            
            // A new generation makes any fade still running from an earlier open or close stop at
            // its next frame.
            Generation++;
            // When BGM is muted, no shop track is started and newaudio stays null, so only the
            // fade-out runs.
            MiniAudioCS newaudio = BgmPlayer.IsBgmSound ? BgmPlayer.Play(StorePopup.BGM_SHOP, true, 0, true, true, false) : null;            
            PrevBgmsFO.Clear();
            PrevBgmsFI.Clear();
            // Every other track in BgmPlayer is remembered in PrevBgms for OnClose and queued for
            // fade-out; the new shop track is skipped so it is not faded out with them.
            for (int i = 0, isize = BgmPlayer.Count; i < isize; ++i)
            {
                MiniAudioCS audio = BgmPlayer.GetAt(i);
                if (audio == newaudio)
                {
                    continue;
                }
                this.PrevBgms.Add(audio);
                PrevBgmsFO.AddLast(audio);
            }
            if (0 < PrevBgmsFO.Count)
            {
                // isAutoClose is false, so the previous tracks end at volume zero but stay open
                // and can be faded back in on close.
                CoroutineTaskManager.AddTask(FadeOutAudio(PrevBgmsFO, 0.0334f, false, Generation));
            }
            if (BgmPlayer.IsBgmSound)
            {
                PrevBgmsFI.AddLast(newaudio);
                CoroutineTaskManager.AddTask(FadeInAudio(PrevBgmsFI, 0.0334f, Generation));
            }
       }
		
	    /// <summary>
	    /// Undoes OnBuild in order: unsubscribes, detaches the cash callback, then fades out and
	    /// closes the shop track while fading the remembered tracks back in.
	    /// </summary>
	    protected override void OnClose()
        {
            BroadcastTunnel<string, object[]>.Remove("com.quaretra.store.user.headphone", new Action<object[]>(RefreshHeadphone));
            
            // Clearing this makes any later SetCashInfo call, such as one from a late headphone
            // broadcast, do nothing.
            this.param.cashInfoCallback = null;
            StorePopup.isOpenStore = false;


            // A new generation stops the build-time fades, including a shop-track fade-in that may
            // still be running.
            ++Generation;
            PrevBgmsFO.Clear();            
            int index = 0;
            // -1 means no shop track is in BgmPlayer, so there is nothing to fade out.
            if (-1 != (index = BgmPlayer.FindIndex(BGM_SHOP)))
            {
                PrevBgmsFO.AddLast(BgmPlayer.GetAt(index));
                // isAutoClose is true, so the shop track is closed once its volume reaches zero.
                CoroutineTaskManager.AddTask(FadeOutAudio(PrevBgmsFO, 0.0334f, true, Generation));
            }            
            PrevBgmsFI.Clear();
            // PrevBgms is copied into the shared fade-in list because PrevBgms is cleared right
            // after.
            for (int i = 0, isize = PrevBgms.Count; i < isize; ++i)
            {
                PrevBgmsFI.AddLast(this.PrevBgms[i]);
            }
            if (0 < PrevBgmsFI.Count)
            {
                CoroutineTaskManager.AddTask(FadeInAudio(PrevBgmsFI, 0.0334f, Generation));
            }
            this.PrevBgms.Clear();
        }

	    /// <summary>
	    /// Re-enables vertical scrolling and the scroll area, then passes false to
	    /// cashInfoCallback, unlike the true passed on build and on headphone broadcasts.
	    /// </summary>
	    public override  void Show()
	    {
		    this.scroller.enabled = true;
		    this.scrollArea.transform.ShowTransform();
            SetCashInfo(false);
	    }

        /// <summary>
        /// Handler for the headphone broadcast added in OnBuild. The args are ignored, and balances
        /// are refreshed with true only while a store is open.
        /// </summary>
        public void RefreshHeadphone(object[] args)
        {
            if (StorePopup.isOpenStore)
            {
                SetCashInfo(true);
            }
        }

        /// <summary>
        /// Forwards isInfoRefresh to cashInfoCallback when one is set.
        /// </summary>
        public void SetCashInfo(bool isInfoRefresh)
        {
            if (null != this.param.cashInfoCallback)
            {
                this.param.cashInfoCallback(this, isInfoRefresh);
            }
        }
	    
	    public override void Hide()
	    {
		    this.scroller.enabled = false;
		    this.scrollArea.transform.HideTransform();
	    }

	    void Update()
	    {
	    }

        public void SetProfile(WWWFile.DownloadPath path)
        {
            profile.UpdateFace(path);
        }

        public void SetNickname(string nick)
        {
            this.nickName.text = nick;
        }

        /// <summary>
        /// Clamps from above only before formatting: a value of 1200 with maxValue 999 shows 999,
        /// while negative values pass through unchanged. The three methods below apply the same
        /// rule.
        /// </summary>
        public void RefreshHeadPhone(int value, int maxValue)
        {
            if (value > maxValue)
                value = maxValue;
            this.headphone.text = value.ToCommaSeparatedStringI(3);
        }
	    
	    public void RefreshDiamond(int value, int maxValue)
        {
            if (value > maxValue)
                value = maxValue;
	        this.diamond.text = value.ToCommaSeparatedStringI(3);
	    }
	    
	    public void RefreshRhythmPoint(int value, int maxValue)
        {
            if (value > maxValue)
                value = maxValue;
	        this.rhythmPoint.text = value.ToCommaSeparatedStringI(3);
	    }

        public void RefreshFenmevanCoin(int value, int maxValue)
        {
            if (value > maxValue)
                value = maxValue;
            this.fenmevanCoin.text = value.ToCommaSeparatedStringI(3);
        }

	    /// <summary>
	    /// Redraws the selected tab's items without changing the selection or the menu colours.
	    /// </summary>
	    public void SetCurrentItems(bool isAlign = false)
	    {
		    this.SetItems(this.Type, this.SelectedMenu.Items, isAlign);
	    }

	    /// <summary>
	    /// Stores type in Type, then compares each menu with SelectedMenu, which now resolves to
	    /// menus[(int)type]. The matching menu is activated, highlighted white with a black icon
	    /// and text, and its items are redrawn. Every other menu is hidden and tinted with the
	    /// translucent baseColor.
	    /// </summary>
	    public void SetState(TYPE type)
	    {
		    this.Type = type;
		    foreach(StorePopup.Menu menu in menus)
		    {
			    if (this.SelectedMenu == menu)
			    {                    
				    menu.ItemBase.SetActive(true);
				    menu.imageSelect.color = Color.white;
				    menu.imageIcon.color = Color.black;
				    menu.textTitle.color = Color.black;

				    this.SetItems(type, menu.Items, true);
			    }else
			    {
				    menu.ItemBase.SetActive(false);
				    menu.imageSelect.color = Color.clear;	
				    menu.imageIcon.color = this.baseColor;
				    menu.textTitle.color = this.baseColor;
			    }
            }		    

            SetTapEffect(type);
	    }

        /// <summary>
        /// Toggles the FenmevanCoin front effect by scale rather than by active state.
        /// </summary>
        private void SetTapEffect(TYPE type)
        {
            switch (type)
            {                   
                case TYPE.FenmevanCoin:                    
                    fenmevanCoinFrontEffect.localScale = Vector3.one;                   
                    break;
                default:
                    fenmevanCoinFrontEffect.localScale = Vector3.zero;
                    break;
            }
        }

	    /// <summary>
	    /// Dispatches to the refresher for the tab. Diamond, RhythmPoint, Headphone and CardPack
	    /// reuse the menu's pooled StoreItem views, Recommend and FenmevanCoin go through the
	    /// StoreSlotView on the tab root, and InvenExpand fills a single item. posY and itemHeight
	    /// receive the position and height of the last item drawn.
	    /// </summary>
	    private void SetItems(StorePopup.TYPE type, List<StoreItem> shopItems, bool isAlign)
	    {     
            messageBase.gameObject.SetActive(true);
            messageBase.gameObject.SetActive(false);
            specialMessageBase.gameObject.SetActive(false);            
                        

		    float posY = 0.0f;	
            float itemHeight = 0.0f;

		    switch(type)
		    {
                case TYPE.Recommend:
                case TYPE.FenmevanCoin:                                                         
                    RefreshSlot(type);                    
                    break;
                case TYPE.Diamond:
                    RefreshDiamondItem(shopItems, param.diamondParamsFunc(), ref posY, ref itemHeight);
                    break;
                case TYPE.RhythmPoint:
                    RefreshRhythmPointItem(shopItems, param.rhythmPointParamsFunc(), ref posY, ref itemHeight);
                    break;
                case TYPE.Headphone:
                    RefreshHeadphoneItem(shopItems, param.headphoneParamsFunc(), ref posY, ref itemHeight);
                    break;
                case TYPE.CardPack:
                    RefreshCardPack(shopItems, param.cardPackParamsFunc(), ref posY, ref itemHeight);
                    break;
                case TYPE.InvenExpand:
                    RefreshInvenExpand(shopItems, param.invenExpandParamsFunc(), ref posY, ref itemHeight);
                    break;		    
		    }

        }

        /// <summary>
        /// Fills the StoreSlotView on this tab's ItemBase. It picks the cell type and item data for
        /// the tab, rebinds the cell and button events, then hands SetSlot a count and two
        /// per-index factories before refreshing.
        /// </summary>
        private void RefreshSlot(StorePopup.TYPE type)
        {
            if (TYPE.Recommend == type)
            {
                itemType = StoreCellView.ITEM_TYPE.Recommand;
                itemParams = param.recommendParamsFunc();
            }
            else
            {
                itemType = StoreCellView.ITEM_TYPE.FenmevanCoin;
                itemParams = param.fenmevanCoinParamsFunc();
            }

            GameObject menuBase = menus[(int)type].ItemBase;
            StoreSlotView storeCell = menuBase.GetComponent<StoreSlotView>();
            // Events are removed before they are bound again because this runs on every selection
            // of the tab.
            storeCell.RemoveEvent<StoreCellView.EVENT>(StoreCellView.EVENT.Cell);
            storeCell.BindEvent<StoreCellView.EVENT>(StoreCellView.EVENT.Cell, (evt, go) =>
            {
                OnClickCell((GameObject)go);
            });

            if (TYPE.Recommend == type)
            {
                storeCell.RemoveEvent<RecommendStoreItem.EVENT>(RecommendStoreItem.EVENT.Detail);
                storeCell.BindEvent<RecommendStoreItem.EVENT>(RecommendStoreItem.EVENT.Detail, (evt, go) =>
                {
                    OnClickCellButton(evt, (GameObject)go);
                });
            }
            else if (type == TYPE.FenmevanCoin)
            {
                storeCell.RemoveEvent<FenmevanCoinStoreItem.EVENT>(FenmevanCoinStoreItem.EVENT.Detail);
                storeCell.RemoveEvent<FenmevanCoinStoreItem.EVENT>(FenmevanCoinStoreItem.EVENT.Buy);
                storeCell.RemoveEvent<FenmevanCoinStoreItem.EVENT>(FenmevanCoinStoreItem.EVENT.Use);
                storeCell.BindEvent<FenmevanCoinStoreItem.EVENT>(FenmevanCoinStoreItem.EVENT.Detail, (evt, go) =>
                {
                    OnClickCellButton(evt, (GameObject)go);
                });

                storeCell.BindEvent<FenmevanCoinStoreItem.EVENT>(FenmevanCoinStoreItem.EVENT.Buy, (evt, go) =>
                {
                    OnClickCellButton(evt, (GameObject)go);
                });

                storeCell.BindEvent<FenmevanCoinStoreItem.EVENT>(FenmevanCoinStoreItem.EVENT.Use, (evt, go) =>
                {
                    OnClickCellButton(evt, (GameObject)go);
                });
            }

            // A null provider result gives zero slots instead of an exception.
            int slotCount = itemParams != null ? itemParams.Length : 0;
            storeCell.SetSlot(itemType, slotCount, (StoreCellView view, int index) =>
            {
                return new StoreCellView.Param() { itemParams = itemParams[index] };
            }, (StoreCellView view, int index) =>
            {
                // Reads paramBuffer again on each call and returns an empty string when there is
                // no buffer or no updateCallback.
                string result = string.Empty;

                if (null != this.paramBuffer)
                {
                    var param = (StorePopup.Params)this.paramBuffer;
                    if (null != param.updateCallback)
                    {
                        result = param.updateCallback(this, index);
                    }
                }

                return result;
            });
            storeCell.Refresh();
        }

        /// <summary>
        /// Hides every pooled item, then shows and fills the first itemParams.Length of them;
        /// params beyond the pool size are ignored. When there are items, it shifts the scroller
        /// and sizes its container from the count, rewinds the scroll to the left and fixes the
        /// scrollbar size. Up to six items use Clamped movement and more use Elastic. A null array
        /// leaves every item hidden and the scroller untouched.
        /// </summary>
        private void RefreshDiamondItem(List<StoreItem> shopItems, DiamondStoreItem.Param[] itemParams, ref float posY, ref float itemHeight)
        {
            for (int i = 0; i < shopItems.Count; i++)
            {
                var item = shopItems[i];
                item.Inactive();

                if (null != itemParams && i < itemParams.Length)
                {
                    item.Active();
                    item.Refresh(itemParams[i]);

                    // The item's grandparent Y position and its height are kept for the last
                    // active item only.
                    posY = item.transform.parent.parent.localPosition.y;
                    itemHeight = item.RectTransBox.GetHeight();
                }
            }


            if (null != itemParams && 0 < itemParams.Length)
            {
                // With 7 items, GetScrollValue gives ceil((9-7)*0.5)=1, so X is 175, and
                // GetContainerValue gives truncate((7-1)*0.5)=3, so the width is 1050.
                diamondScroll.transform.SetLocalPositionX(scrollSpaceValue * GetScrollValue(itemParams.Length, true));
                DiamondContainer.SetSizeDeltaWidth(itemSpaceValue * GetContainerValue(itemParams.Length, true));

                diamondScroll.horizontalNormalizedPosition = 0.0f;
                diamondScroll.horizontalScrollbar.size = scrollbarSize;
            }

            if (null != itemParams)
            {
                if (itemParams.Length <= 6)
                {
                    SetScrollMovementType(diamondScroll, ScrollRect.MovementType.Clamped);
                }
                else
                {
                    SetScrollMovementType(diamondScroll, ScrollRect.MovementType.Elastic);
                }
            }
        }

        /// <summary>
        /// Same steps as RefreshDiamondItem, applied to the rhythm point scroller and container.
        /// </summary>
        private void RefreshRhythmPointItem(List<StoreItem> shopItems, StoreItem.Param[] itemParams, ref float posY, ref float itemHeight)
        {
            for (int i = 0; i < shopItems.Count; i++)
            {
                var item = shopItems[i];
                item.Inactive();

                if (null != itemParams && i < itemParams.Length)
                {
                    item.Active();
                    item.Refresh(itemParams[i]);

                    posY = item.transform.parent.parent.localPosition.y;
                    itemHeight = item.RectTransBox.GetHeight();
                }
            }

            if (null != itemParams && 0 < itemParams.Length)
            {
                rhythmPointScroll.transform.SetLocalPositionX(scrollSpaceValue * GetScrollValue(itemParams.Length, true));
                RhythmPointContainer.SetSizeDeltaWidth(itemSpaceValue * GetContainerValue(itemParams.Length, true));

                rhythmPointScroll.horizontalNormalizedPosition = 0.0f;
                rhythmPointScroll.horizontalScrollbar.size = scrollbarSize;
            }

            if (null != itemParams)
            {
                if (itemParams.Length <= 6)
                {
                    SetScrollMovementType(rhythmPointScroll, ScrollRect.MovementType.Clamped);
                }
                else
                {
                    SetScrollMovementType(rhythmPointScroll, ScrollRect.MovementType.Elastic);
                }
            }
        }

        /// <summary>
        /// Same steps as RefreshDiamondItem, applied to the headphone scroller and container.
        /// </summary>
        private void RefreshHeadphoneItem(List<StoreItem> shopItems, StoreItem.Param[] itemParams, ref float posY, ref float itemHeight)
        {
            for (int i = 0; i < shopItems.Count; i++)
            {
                var item = shopItems[i];
                item.Inactive();

                if (null != itemParams && i < itemParams.Length)
                {
                    item.Active();
                    item.Refresh(itemParams[i]);

                    posY = item.transform.parent.parent.localPosition.y;
                    itemHeight = item.RectTransBox.GetHeight();
                }
            }

            if (null != itemParams && 0 < itemParams.Length)
            {
                headphoneScroll.transform.SetLocalPositionX(scrollSpaceValue * GetScrollValue(itemParams.Length, true));
                HeadphoneContainer.SetSizeDeltaWidth(itemSpaceValue * GetContainerValue(itemParams.Length, true));

                headphoneScroll.horizontalNormalizedPosition = 0.0f;
                headphoneScroll.horizontalScrollbar.size = scrollbarSize;
            }

            if (null != itemParams)
            {
                if (itemParams.Length <= 6)
                {
                    SetScrollMovementType(headphoneScroll, ScrollRect.MovementType.Clamped);
                }
                else
                {
                    SetScrollMovementType(headphoneScroll, ScrollRect.MovementType.Elastic);
                }
            }
        }

        /// <summary>
        /// Same steps as RefreshDiamondItem, applied to the card pack scroller and container.
        /// </summary>
        private void RefreshCardPack(List<StoreItem> shopItems, CardPackStoreItem.Param[] itemParams, ref float posY, ref float itemHeight)
        {
            for (int i = 0; i < shopItems.Count; i++)
            {
                var item = shopItems[i];
                item.Inactive();

                if (null != itemParams && i < itemParams.Length)
                {
                    item.Active();
                    item.Refresh(itemParams[i]);

                    posY = item.transform.parent.parent.localPosition.y;
                    itemHeight = item.RectTransBox.GetHeight();
                }
            }

            if (null != itemParams && 0 < itemParams.Length)
            {
                cardpackScroll.transform.SetLocalPositionX(scrollSpaceValue * GetScrollValue(itemParams.Length, true));
                CardpackContainer.SetSizeDeltaWidth(itemSpaceValue * GetContainerValue(itemParams.Length, true));

                cardpackScroll.horizontalNormalizedPosition = 0.0f;
                cardpackScroll.horizontalScrollbar.size = scrollbarSize;
            }

            if (null != itemParams)
            {
                if (itemParams.Length <= 6)
                {
                    SetScrollMovementType(cardpackScroll, ScrollRect.MovementType.Clamped);
                }
                else
                {
                    SetScrollMovementType(cardpackScroll, ScrollRect.MovementType.Elastic);
                }
            }
        }

        /// <summary>
        /// Writes the single Param into the first pooled item without changing its active state, so
        /// this menu needs at least one item.
        /// </summary>
        private void RefreshInvenExpand(List<StoreItem> shopItems, InvenExpandStoreItem.Param itemParam, ref float posY, ref float itemHeight)
        {
            var item = shopItems[0];
            item.Refresh(itemParam);
            posY = item.transform.parent.parent.localPosition.y;
            itemHeight = item.RectTransBox.GetHeight();
        }

        private void SetScrollMovementType(ScrollRect scroll, ScrollRect.MovementType type)
        {
            scroll.movementType = type;
        }

        /// <summary>
        /// Returns the number of scrollSpaceValue steps to offset the scroller. In double-row mode,
        /// counts from 6 up give ceil((9-n)/2): 6 gives 2, 7 and 8 give 1, 9 gives 0, and 10 gives
        /// 0 because ceil(-0.5) is -0. Counts below 6 give 2. Single-row mode returns 9-n, which
        /// goes negative past nine.
        /// </summary>
        private float GetScrollValue(int itemCount, bool doubleRow)
        {
            float result = 0.0f;
            if( true == doubleRow)
            {
                if( itemCount >= 6)
                {
                    result = (float)System.Math.Ceiling((double)((maxItemCount - itemCount) * 0.5f));
                }
                else
                {
                    result = 2f;
                }
            }
            else
            {
                result = (float)(maxItemCount - itemCount);
            }

            return result;
        }
        
        /// <summary>
        /// Number of itemSpaceValue steps of container width. In double-row mode it is half of n-1
        /// rounded toward zero (1 gives 0, 2 gives 0, 3 gives 1, 7 gives 3); in single-row mode it
        /// is n-1. Callers use it only when n is at least one.
        /// </summary>
        private float GetContainerValue(int itemCount, bool doubleRow)
        {
            float result = 0.0f;
            if (true == doubleRow)
            {                
                result = (float)System.Math.Truncate((double)((itemCount - 1) * 0.5f));                
            }
            else
            {
                result = (float)(itemCount - 1);
            }

            return result;
        }
        

        /// <summary>
        /// Sets the scroll content height to cover the lowest item. posY is made positive and y =
        /// 209 + posY + itemHeight + 17 + 50, so posY -400 with itemHeight 200 gives 876. Content
        /// never shrinks below ContentsDefaultHeight, vertical scrolling is on only when y exceeds
        /// it, and the content is moved back to the top.
        /// </summary>
        private void ResetScaleBg(float posY, float itemHeight)
        {            
            if (posY < 0)
                posY *= -1;
            
            float y = bgStartY + posY + itemHeight + bgEndHeidht + 50.0f;
            this.ContentsHeight = y < ContentsDefaultHeight ? ContentsDefaultHeight : y;
            this.scroller.vertical = y > ContentsDefaultHeight;
            RectTransform rt = (RectTransform)scroller.content;            
            rt.SetAnchoredPositionY(0.0f);            
        }
                
	    /// <summary>
	    /// Tab button handler. The button's GameObject name must be the TYPE number written as
	    /// digits, because int.Parse throws on anything else.
	    /// </summary>
	    public void OnMenu(GameObject go)
	    {
		    SoundFx.Play(Popup.SelectSound);
		    
		    int index = int.Parse(go.name);
		    this.SetState((StorePopup.TYPE)index);
	    }


        /// <summary>
        /// Reports a slot cell tap. The index comes from the cell's name and the tab from its
        /// ItemType converted to TYPE by numeric value, so the ITEM_TYPE values must line up with
        /// TYPE.
        /// </summary>
        public void OnClickCell(GameObject go)
        {            
            int index = int.Parse(go.name);
            var itemView = go.GetComponent<StoreCellView>();

            if (null != this.param.itemClickedCallback)
            {
                this.param.itemClickedCallback(this, index, (TYPE)itemView.ItemType);
            }
        }

        /// <summary>
        /// evt arrives as an int and is compared in turn against the Recommend and FenmevanCoin
        /// event values, and the first matching branch wins. Detail goes to
        /// itemDetailClickedCallback, Buy goes to itemClickedCallback, and Use goes to
        /// itemUseClickedCallback along with the whole Params.
        /// </summary>
        public void OnClickCellButton(int evt, GameObject go)
        {
            int index = int.Parse(go.name);
            
            if(RecommendStoreItem.EVENT.Detail == (RecommendStoreItem.EVENT)evt)            
            {
                if (null != this.param.itemDetailClickedCallback)
                {
                    this.param.itemDetailClickedCallback(this, index, TYPE.Recommend);
                }
            }
            else if (FenmevanCoinStoreItem.EVENT.Detail == (FenmevanCoinStoreItem.EVENT)evt)
            {
                if (null != this.param.itemDetailClickedCallback)
                {
                    this.param.itemDetailClickedCallback(this, index, TYPE.FenmevanCoin);
                }
            }
            else if (FenmevanCoinStoreItem.EVENT.Buy == (FenmevanCoinStoreItem.EVENT)evt)
            {
                if (null != this.param.itemClickedCallback)
                {
                    this.param.itemClickedCallback(this, index, TYPE.FenmevanCoin);
                }
            }
            else if(FenmevanCoinStoreItem.EVENT.Use == (FenmevanCoinStoreItem.EVENT)evt)
            {
                if(null != this.param.itemUseClickedCallback)
                {
                    this.param.itemUseClickedCallback(this, index, this.param);                    
                }
            }            
        }

        /// <summary>
        /// Item handlers for the pooled tabs: each one parses the index from the clicked object's
        /// name and reports it with a fixed TYPE.
        /// </summary>
        public void OnClickDiamond(GameObject go)
        {            
            int index = int.Parse(go.name);
            if (null != this.param.itemClickedCallback)
            {
                this.param.itemClickedCallback(this, index, TYPE.Diamond);
            }
        }

        public void OnClickRhythmPoint(GameObject go)
        {            
            int index = int.Parse(go.name);
            if (null != this.param.itemClickedCallback)
            {
                this.param.itemClickedCallback(this, index, TYPE.RhythmPoint);
            }
        }

        public void OnClickHeadphone(GameObject go)
        {            
            int index = int.Parse(go.name);
            if (null != this.param.itemClickedCallback)
            {
                this.param.itemClickedCallback(this, index, TYPE.Headphone);
            }
        }

        public void OnClickCardPack(GameObject go)
        {            
            int index = int.Parse(go.name);
            if (null != this.param.itemClickedCallback)
            {
                this.param.itemClickedCallback(this, index, TYPE.CardPack);
            }
        }

        public void OnClickInvenExpand(GameObject go)
        {
            int index = int.Parse(go.name);
            if (null != this.param.itemClickedCallback)
            {
                this.param.itemClickedCallback(this, index, TYPE.InvenExpand);
            }
        }

        /// <summary>
        /// Lowers each listed track by speed per frame until the list is empty or Generation
        /// changes. A track stays in the list while its volume is above zero; at zero it is closed
        /// if isAutoClose is set, then removed. Tracks that are null, or for which mina_is_valid
        /// returns nonzero, are removed unchanged. At 0.0334 per frame, a track at full volume
        /// reaches zero after 30 frames.
        /// </summary>
        private static System.Collections.IEnumerator FadeOutAudio(LinkedList<MiniAudioCS> audioList, float speed, bool isAutoClose, int gen)
        {
            if (Generation != gen)
            {
                yield break;
            }

            // One WaitForEndOfFrame instance is reused for every yield.
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            while (0 < audioList.Count)
            {
                var node = audioList.First;
                while (null != node)
                {
                    MiniAudioCS audio = node.Value;
                    if (null != audio && 0 == MiniAudioCS.mina_is_valid(audio.Handle, audio.UniqueKey))
                    {
                        float vol = MiniAudioCS.GetVolume(audio.Handle);
                        vol = Mathf.Clamp01(vol - speed);
                        MiniAudioCS.SetVolume(audio.Handle, vol);
                        if (0 < vol)
                        {
                            node = node.Next;
                            continue;
                        }
                        else if (isAutoClose)
                        {
                            audio.Close();
                        }
                    }
                    // The next node is read before Remove, because Remove detaches nodeTemp from
                    // the list.
                    var nodeTemp = node;
                    node = node.Next;
                    audioList.Remove(nodeTemp);
                }

                yield return wfef;
                // Checked after each frame, so a newer build or close stops this fade before it
                // reads a static list that has since been refilled.
                if (Generation != gen)
                {
                    yield break;
                }
            }            
        }

        /// <summary>
        /// Raises each listed track by speed per frame and drops it once the computed volume
        /// reaches 1, stopping when the list is empty or Generation changes. Null tracks, and
        /// tracks for which mina_is_valid returns nonzero, are removed at once.
        /// </summary>
        private static System.Collections.IEnumerator FadeInAudio(LinkedList<MiniAudioCS> audioList, float speed, int gen)
        {
            if (Generation != gen)
            {
                yield break;
            }

            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            while (0 < audioList.Count)
            {
                var node = audioList.First;
                while (null != node)
                {
                    MiniAudioCS audio = node.Value;
                    if (null != audio && 0 == MiniAudioCS.mina_is_valid(audio.Handle, audio.UniqueKey))
                    {
                        float vol = MiniAudioCS.GetVolume(audio.Handle);
                        vol = Mathf.Clamp01(vol + speed);

                        // While BGM is muted, the new volume is written only to tracks whose Uri
                        // contains "preview". Other tracks keep their volume and leave the list
                        // only when their current volume plus speed reaches 1.
                        if (true != BgmPlayer.IsBgmSound)
                        {
                            if(true == audio.Uri.Contains("preview"))
                            {
                                MiniAudioCS.SetVolume(audio.Handle, vol);
                            }
                        }
                        else
                        {
                            MiniAudioCS.SetVolume(audio.Handle, vol);
                        }

                        if (1.0f > vol)
                        {
                            node = node.Next;
                            continue;
                        }
                    }
                    var nodeTemp = node;
                    node = node.Next;
                    audioList.Remove(nodeTemp);
                }

                yield return wfef;
                if (Generation != gen)
                {
                    yield break;
                }
            }            
        }
    }
}
