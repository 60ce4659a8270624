/*
 * Scroller cell that hosts a single StoreItem, picked from itemPrefabs by ITEM_TYPE. SetSlot comes
 * first: on its first success it builds and parents the item, stores the param, time and click
 * delegates, and refreshes. RefreshCellView pulls this dataIndex's Param through the delegate and
 * refreshes the item. Update polls the time delegate every frame for remaining-time text. Item
 * events and the cell button reach the one onClickListener as an int event plus this cell's
 * GameObject.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    public class StoreCellView : EnhancedScrollerCellView {
        /// <summary>
        /// Ordinal values index itemPrefabs, so the array order must be Recommand at 0 and
        /// FenmevanCoin at 1.
        /// </summary>
        public enum ITEM_TYPE {
            Recommand,
            FenmevanCoin,
        }

        public class Param : IDisposable {
            public StoreItem.Param itemParams;

            public void Dispose() {
                itemParams = null;
            }
        }

        protected Param paramBuffer;

        [SerializeField] Button button = null;
        [SerializeField] Image light = null;
        [SerializeField] StoreItem[] itemPrefabs = null;

        /// <summary>
        /// The serialized value is overwritten with false in Awake. It becomes true after the first
        /// SetSlot that gets past the prefab check.
        /// </summary>
        [SerializeField] bool isInstantiate;
        public enum EVENT {
            None,
            Cell,
        }    

        ITEM_TYPE itemType;
        StoreItem item;
        OnGetParamDelegate onGetParamDelegate;
        OnGetTimeDelegate onGetTimeDelegate;
        Action<int, object> onClickListener;

        /// <summary>
        /// Returns one reused buffer, cleared on each call, so earlier references see empty fields.
        /// </summary>
        public Param GetParam() {
            if( paramBuffer == null ) {
                return paramBuffer = new Param();
            } else {
                paramBuffer.Dispose();
                return paramBuffer;
            }
        }

        public delegate Param OnGetParamDelegate( StoreCellView view, int dataIndex );
        public delegate string OnGetTimeDelegate( StoreCellView view, int dataIndex );

        public ITEM_TYPE ItemType { get { return itemType; } }

        void Awake() {
            isInstantiate = false;
        }

        /// <summary>
        /// Runs its work only once SetSlot has stored a time delegate. The as casts require the
        /// item to match itemType.
        /// </summary>
        void Update() {
            if( onGetTimeDelegate != null ) {
                string timeStr = onGetTimeDelegate( this, dataIndex );

                if( itemType == ITEM_TYPE.Recommand ) {
                    ( item as RecommendStoreItem ).RefreshRemainingTime( timeStr );
                } else if( itemType == ITEM_TYPE.FenmevanCoin ) {
                    ( item as FenmevanCoinStoreItem ).RefreshRemainingTime( timeStr );
                }
            }
        }

        /// <summary>
        /// Does nothing until SetSlot has stored a param delegate. After that, item must already be
        /// set by SetItem.
        /// </summary>
        public override void RefreshCellView() {
            if( onGetParamDelegate != null ) {
                Param param = onGetParamDelegate( this, dataIndex );

                item.gameObject.SetActive( true );
                item.Refresh( param.itemParams );

                // Falls back to a Button on this GameObject when none is assigned.
                if( button == null ) {
                    button = GetComponent<Button>();
                }

                if( button != null ) {
                    // Only a Recommand entry that is not sold out gets an active button. Every
                    // FenmevanCoin cell, and every sold-out Recommand cell, gets a disabled
                    // button, a hidden light and a disabled click effect.
                    bool isActive = false;
                    if( itemType == ITEM_TYPE.Recommand ) {
                        var p = param.itemParams as RecommendStoreItem.Param;
                        if( !p.isSoldout ) {
                            isActive = true;
                        }
                    }

                    if( isActive ) {
                        button.enabled = true;
                        // Clearing before adding keeps one handler, rather than one per refresh of
                        // a recycled cell.
                        button.onClick.RemoveAllListeners();
                        button.onClick.AddListener( () => {
                            if( onClickListener != null ) {
                                // The cell click is reported as EVENT.Cell, which is 1.
                                onClickListener( ( int )EVENT.Cell, gameObject );
                            }
                        } );
                    } else {
                        button.enabled = false;
                        button.onClick.RemoveAllListeners();

                        light.gameObject.SetActive( false );
                        
                        var effect = GetComponent<ButtonClickEffect>();
                        if( effect != null ) {
                            effect.enabled = false;
                        }
                    }
                }

                // Keeps the last delegate result as this cell's buffer, so GetParam will clear and
                // reuse it.
                paramBuffer = param;
            }
        }

        /// <summary>
        /// itemType is stored even when the method returns early. After the first successful call,
        /// later calls skip setup, keep the first delegates and item, and only refresh.
        /// </summary>
        public void SetSlot( ITEM_TYPE type, OnGetParamDelegate onGetParamDelegate, OnGetTimeDelegate onGetTimeDelegate, Action<int, object> onClickListener = null ) {
            this.itemType = type;

            // itemPrefabs needs an entry for each ITEM_TYPE; a shorter array throws here.
            if( itemPrefabs == null || itemPrefabs[( int )type] == null ) {
                return;
            }

            if( isInstantiate == true ) {
                RefreshCellView();
                return;
            }

            // The item is built before the delegates are stored, and RefreshCellView runs only
            // after both.
            SetItem();

            this.onGetParamDelegate = onGetParamDelegate;
            this.onGetTimeDelegate = onGetTimeDelegate;
            this.onClickListener = onClickListener;

            isInstantiate = true;

            RefreshCellView();
        }

        /// <summary>
        /// Reuses the existing item's GameObject or instantiates the prefab for itemType. It names
        /// the instance after the prefab and parents it under a child named "Item", or under the
        /// cell when no such child exists.
        /// </summary>
        void SetItem() {
            GameObject instance = null;
            if( item != null ) {
                instance = item.gameObject;
            } else {
                instance = UnityEngine.Object.Instantiate( itemPrefabs[( int )itemType].gameObject );
            }

            if( instance == null ) {
                return;
            }

            instance.name = itemPrefabs[( int )itemType].name;

            Transform parent = transform.Find( "Item" );
            if( parent == null ) {
                parent = transform;
            }

            // SetParent keeps world position by default, so scale and position are then reset to
            // local identity.
            instance.transform.SetParent( parent );
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;

            StoreItem storeItem = instance.GetComponent<StoreItem>();

            // If the prefab has no StoreItem, item stays as before and no events are bound.
            if( storeItem == null ) {
                return;
            }

            item = storeItem;

            // Binds the item's events to the cell listener, so their enum values (10, or 20 to 22)
            // arrive as the int.
            if( itemType == ITEM_TYPE.Recommand ) {
                item.BindEvent( RecommendStoreItem.EVENT.Detail, OnClickListener );
            } else if( itemType == ITEM_TYPE.FenmevanCoin ) {
                item.BindEvent( FenmevanCoinStoreItem.EVENT.Detail, OnClickListener );
                item.BindEvent( FenmevanCoinStoreItem.EVENT.Buy, OnClickListener );
                item.BindEvent( FenmevanCoinStoreItem.EVENT.Use, OnClickListener );
            }
        }

        /// <summary>
        /// Drops the item's own payload and passes this cell's GameObject, so the listener can tell
        /// which cell was hit.
        /// </summary>
        void OnClickListener( int evt, object bo ) {
            if( onClickListener != null ) {
                onClickListener( evt, gameObject );
            }
        }
    }
}
