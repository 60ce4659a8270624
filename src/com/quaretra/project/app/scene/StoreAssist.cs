/*
 * Opens the in-game store and runs its purchases. Open goes through a help step first. Start then
 * gathers product images from every store controller's display list, preloads them, and opens a
 * store popup. That popup gets getter functions, a countdown callback, a balance refresher and
 * click handlers, all pointing back into this instance. Each buy handler follows the same order:
 * check the item, preload its image, hide the store, confirm, call a StoreControl buy method,
 * track, and run a result chain that shows the store again.
 */
using System;
using System.Collections.Generic;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using Ext.String;
using com.quaretra.project.app.view;
using Ext.Unity3D.Cdn;

namespace com.quaretra.project.app.scene {
    /// <summary>
    /// Holds almost no state of its own. Every list, count and balance is read from static
    /// controllers at the moment a callback runs. What the popup shows therefore reflects
    /// controller state when the popup asks for it, not when the store was opened.
    /// </summary>
    public class StoreAssist {
        // ====================================================================
        // ## Shared
        // --------------------------------------------------------------------
        // ## Constant
        // --------------------------------------------------------------------
        // ## Field
        private CompleteCallback completeCallback = null;
        /// <summary>
        /// Read only by OnBuyFenmevanCoin. It is set once a coin item passes validation and cleared
        /// when its confirm popup closes. A second coin tap during image loading or confirmation is
        /// therefore ignored. The other buy handlers neither read nor write it.
        /// </summary>
        private bool isBuying = false;
        // --------------------------------------------------------------------
        // ## Constructor
        public StoreAssist() {}
        // --------------------------------------------------------------------
        // ## Delegate
        public delegate void CompleteCallback(bool isOk, string nickname);
        // --------------------------------------------------------------------
        // ## Event
        // --------------------------------------------------------------------
        // ## Property
        // --------------------------------------------------------------------
        // ## Function
        // ====================================================================

        private static StoreAssist Instance = null;


        /// <summary>
        /// Entry point for showing the store. On first use it creates the shared instance, and
        /// later calls reuse it, so isBuying carries over between openings until Close clears the
        /// reference. type selects the tab the popup starts on. callback is forwarded to the store
        /// popup's close handler.
        /// </summary>
        public static void Open(StorePopup.TYPE type, Action callback = null) {
            if(Instance == null) {
                Instance = new StoreAssist();
            }
            // The store is not built here. HelpAssist is opened for the Store state, and Start
            // runs only when that help step calls this delegate back. Nothing store-related is
            // loaded or shown before then.
            HelpAssist.Open(HelpControl.STATE.Store,
                            delegate {
                                Instance.Start(type, callback);
                            });
            return;
        }

        /// <summary>
        /// Only drops the static reference and closes no popup. The next Open builds a fresh
        /// instance whose isBuying starts at false.
        /// </summary>
        public static void Close() {
            Instance = null;
            return;
        }

        /// <summary>
        /// Gathers the product image path of every displayed item in all seven store categories and
        /// passes them to OpenStorePopup. Every tab's images are then loaded before the popup
        /// appears. The current time is read once, so each diamond item's event test uses the same
        /// instant.
        /// </summary>
        private void Start(StorePopup.TYPE type, Action callback) {
            DateTime time = TimeControl.CurrentTime;

            var paths = new List<WWWFile.DownloadPath>();
            // Display lists are read as they stand, without being rebuilt first. A null entry is
            // skipped in this list and in each of the lists below.
            for(int i = 0; i < RecommendStoreControl.DisplayList.Count; i+=1) {
                RecommendStoreControl.Data item = RecommendStoreControl.DisplayList[i];
                if(item == null) {
                    continue;
                }
                paths.AddPathSafe(item.ProductImagePath);
            }
            for(int i = 0; i < DiamondStoreControl.DisplayList.Count; i+=1) {
                DiamondStoreControl.Data item = DiamondStoreControl.DisplayList[i];
                if(item == null) {
                    continue;
                }
                // A diamond item inside an active event contributes the image of its first event
                // entry valid at time, instead of its own image. If that entry's image path is
                // null, the item adds nothing, because the loop stops at the first valid entry
                // either way. Example: events [expired, valid A, valid B] add only A's path. An
                // event item with null Events or no valid entry also adds nothing.
                var isEvent = item.IsEvent(time);
                if(isEvent == true) {
                    var events = item.Events;
                    if(events != null) {
                        for(int j = 0; j < events.Length; j+=1) {
                            var e = events[j];
                            if(e.IsValid(time) == true) {
                                if(e.ProductImagePath != null) {
                                    paths.AddPathSafe(e.ProductImagePath);
                                }
                                break;
                            }
                        }
                    }
                } else {
                    // Items outside an event always use their own product image.
                    paths.AddPathSafe(item.ProductImagePath);
                }
            }
            for(int i = 0; i < RhythmPointStoreControl.DisplayList.Count; i+=1) {
                RhythmPointStoreControl.Data item = RhythmPointStoreControl.DisplayList[i];
                if(item == null) {
                    continue;
                }
                paths.AddPathSafe(item.ProductImagePath);
            }
            for(int i = 0; i < HeadphoneStoreControl.DisplayList.Count; i+=1) {
                HeadphoneStoreControl.Data item = HeadphoneStoreControl.DisplayList[i];
                if(item == null) {
                    continue;
                }
                paths.AddPathSafe(item.ProductImagePath);
            }
            for(int i = 0; i < CardStoreControl.DisplayList.Count; i+=1) {
                CardStoreControl.Data item = CardStoreControl.DisplayList[i];
                if(item == null) {
                    continue;
                }
                paths.AddPathSafe(item.ProductImagePath);
            }
            // 保持クリスタル
            var map = CardInvenExpandStoreControl.Map;
            // Inventory expansion products come from a map rather than a display list. Every
            // non-null value in the map is preloaded, not only the product the user can currently
            // buy.
            foreach(var item in map) {
                var value = item.Value;
                if(value == null) {
                    continue;
                }
                paths.AddPathSafe(value.ProductImagePath);
            }
            for(int i = 0; i < FenmevanCoinStoreControl.DisplayList.Count; i+=1) {
                FenmevanCoinStoreControl.Data item = FenmevanCoinStoreControl.DisplayList[i];
                if(item == null) {
                    continue;
                }
                paths.AddPathSafe(item.ProductImagePath);
            }
            // The combined list is passed on as it is, including any path that appears in more
            // than one category.
            OpenStorePopup(paths, type, callback);
        }

        /// <summary>
        /// Builds the popup only after the images are loaded. It shows the loading indicator,
        /// preloads every path, and in the preload callback fills StorePopup.Params and opens the
        /// popup. Item data is not passed directly; the popup receives one function per tab and
        /// calls it to build rows whenever it reloads, so rows always come from the controllers'
        /// current lists.
        /// </summary>
        private void OpenStorePopup(List<WWWFile.DownloadPath> paths, StorePopup.TYPE type, Action callback) {
            LoadingIndicator.Active();
            AssetControl.PreloadTexture(paths,
                                        delegate {
                                            // Completes the indicator started above before the
                                            // popup opens, so the indicator never stays up behind
                                            // the store.
                                            LoadingIndicator.Complete();
                                            StorePopup.Params param = new StorePopup.Params();
                                            // Icon and title are left as empty strings. All
                                            // visible text comes from LocaleControl lookups.
                                            param.icon = string.Empty;
                                            param.title = string.Empty;
                                            param.message = LocaleControl.GetString(62503014);
                                            param.specialMessage = LocaleControl.GetString(21700011);
                                            param.type = type;
                                            // Seven localized menu titles. The item click switch
                                            // below also handles seven TYPE values.
                                            param.menuTitleArray = new string[] {
                                                LocaleControl.GetString(62503009),
                                                LocaleControl.GetString(21700010),
                                                LocaleControl.GetString(62503001),
                                                LocaleControl.GetString(62503002),
                                                LocaleControl.GetString(62503003),
                                                LocaleControl.GetString(62503004),
                                                LocaleControl.GetString(62503005),
                                            };
                                            param.profileImagePath = ViewControl.ToProfilePath(UserControl.ProfileCode);
                                            // Update is polled by the popup for a countdown string
                                            // and may rebuild the recommend or coin list as a side
                                            // effect.
                                            param.updateCallback = Update;
                                            // The popup calls these getters to build each tab's
                                            // rows. Each returns null when its list is empty.
                                            param.recommendParamsFunc = GetRecommendParams;
                                            param.fenmevanCoinParamsFunc = GetFenmevanCoinParams;
                                            param.diamondParamsFunc = GetDiamondParams;
                                            param.rhythmPointParamsFunc = GetRhythmPointParams;
                                            param.headphoneParamsFunc = GetHeadphoneParams;
                                            param.cardPackParamsFunc = GetCardPackParams;
                                            param.invenExpandParamsFunc = GetInvenExpandParam;
                                            // The popup calls SetCashInfo to refresh the balances
                                            // in its header. Its flag decides whether the nickname
                                            // is set as well.
                                            param.cashInfoCallback = SetCashInfo;
                                            param.itemDetailClickedCallback = OnItemDetail;
                                            param.itemUseClickedCallback = delegate(StorePopup pop, int index, StorePopup.Params p) {
                                                OnUseFenmevanCoin(pop, index, p);
                                            };
                                            // Routes a buy click by the TYPE the popup reports.
                                            // Each handler then re-reads its own controller at
                                            // index rather than trusting the row shown. A TYPE
                                            // outside the seven cases does nothing.
                                            param.itemClickedCallback = delegate(StorePopup pop, int index, StorePopup.TYPE itemType) {
                                                switch(itemType) {
                                                    case StorePopup.TYPE.Recommend : {
                                                        OnBuyRecommend(pop, index);
                                                    } break;
                                                    case StorePopup.TYPE.Diamond : {
                                                        OnBuyDiamond(pop, index);
                                                    } break;
                                                    case StorePopup.TYPE.RhythmPoint : {
                                                        OnBuyRhythmPoint(pop, index);
                                                    } break;
                                                    case StorePopup.TYPE.Headphone : {
                                                        OnBuyHeadphone(pop, index);
                                                    } break;
                                                    case StorePopup.TYPE.CardPack : {
                                                        OnBuyCardPack(pop, index);
                                                    } break;
                                                    case StorePopup.TYPE.InvenExpand : {
                                                        OnBuyInvenExpand(pop, index);
                                                    } break;
                                                    case StorePopup.TYPE.FenmevanCoin : {
                                                        OnBuyFenmevanCoin(pop, index);
                                                    } break;
                                                }
                                            };
                                            // The caller's callback runs whichever button closes
                                            // the store; btn is not examined.
                                            ViewControl.OpenPopup("Custom/Popup_Store", param,
                                                                  delegate(Popup pop, Popup.Result btn) {
                                                                      if(callback != null) {
                                                                          callback();
                                                                      }
                                                                  });
                                        });
        }

        /// <summary>
        /// Pushes the headphone, rhythm point, diamond and coin balances from UserControl into the
        /// popup, each with a fixed second argument passed through unchanged. The nickname is
        /// written only when isInfoRefresh is true, so other refreshes leave the shown nickname
        /// alone.
        /// </summary>
        private void SetCashInfo(StorePopup storePopup, bool isInfoRefresh) {
            if(isInfoRefresh == true) {
                storePopup.SetNickname(UserControl.Nickname);
            }
            storePopup.RefreshHeadPhone(UserControl.Headphone, 99999);
            storePopup.RefreshRhythmPoint(UserControl.RhythmPoint, 9999999);
            storePopup.RefreshDiamond(UserControl.Diamond, 9999999);
            storePopup.RefreshFenmevanCoin(UserControl.FenmevanCoin, 9999999);
            return;
        }

        /// <summary>
        /// Polled by the popup with the index of an item whose time limit it is displaying. Only
        /// the recommend and coin tabs are timed; every other tab gets an empty string. It first
        /// asks the controller whether the display list needs rebuilding. If so, it rebuilds,
        /// reloads the popup items and returns an empty string for this call. Otherwise it computes
        /// the selected item's remaining time.
        /// </summary>
        private string Update(StorePopup storePopup, int index) {
            string updatedTime = string.Empty;
            if(storePopup.Type == StorePopup.TYPE.Recommend) {
                if(RecommendStoreControl.IsUpdateDisplayList() == true) {
                    RecommendStoreControl.UpdateDisplayList();
                    storePopup.SetCurrentItems(true);
                } else {
                    var now = TimeControl.CurrentTime;
                    // An index past the end of the list, or a null entry, returns the empty string
                    // without touching the list.
                    if(index < RecommendStoreControl.DisplayList.Count) {
                        var data = RecommendStoreControl.DisplayList[index];
                        if(data != null) {
                            // Remaining time is the item's display end minus now. The text is
                            // formatted even when that span is zero or negative. Example: EndAt
                            // 12:00:05 with now 12:00:05 gives 0 seconds, so the list is rebuilt
                            // and the popup reloads in this same call.
                            var span = data.DisplayTerm.EndAt - now;
                            updatedTime = GetTimeString(span);
                            if(span.TotalSeconds <= 0) {
                                RecommendStoreControl.UpdateDisplayList();
                                storePopup.SetCurrentItems(true);
                            }
                        }
                    }
                }
            } else if(storePopup.Type == StorePopup.TYPE.FenmevanCoin) {
                // The coin tab follows exactly the recommend tab's rules, using
                // FenmevanCoinStoreControl.
                if(FenmevanCoinStoreControl.IsUpdateDisplayList() == true) {
                    FenmevanCoinStoreControl.UpdateDisplayList();
                    storePopup.SetCurrentItems(true);
                } else {
                    var now = TimeControl.CurrentTime;
                    if(index < FenmevanCoinStoreControl.DisplayList.Count) {
                        var data = FenmevanCoinStoreControl.DisplayList[index];
                        if(data != null) {
                            var span = data.DisplayTerm.EndAt - now;
                            updatedTime = GetTimeString(span);
                            if(span.TotalSeconds <= 0) {
                                FenmevanCoinStoreControl.UpdateDisplayList();
                                storePopup.SetCurrentItems(true);
                            }
                        }
                    }
                }
            }
            return updatedTime;
        }

        /// <summary>
        /// Chooses the pair of units by size. Spans of at least one whole day format Days and
        /// Hours; at least one hour formats Hours and Minutes; anything shorter formats Minutes and
        /// Seconds. Example: 1 d 3 h 20 m gives 1 and 3; 59 m 30 s gives 59 and 30. A negative span
        /// falls into the last branch with negative components.
        /// </summary>
        private string GetTimeString(TimeSpan remainingTime) {
            string text = string.Empty;
            if(1d <= remainingTime.TotalDays) {
                text = string.Format(LocaleControl.GetString(62503015), remainingTime.Days, remainingTime.Hours);
            } else if(1d <= remainingTime.TotalHours) {
                text = string.Format(LocaleControl.GetString(62503016), remainingTime.Hours, remainingTime.Minutes);
            } else {
                text = string.Format(LocaleControl.GetString(62503017), remainingTime.Minutes, remainingTime.Seconds);
            }
            return text;
        }

        /// <summary>
        /// Opens the description view for a row. Only the recommend and coin tabs have one; other
        /// types do nothing. The store is hidden before the detail popup opens and shown again from
        /// its close callback, so the store returns once the detail is dismissed.
        /// </summary>
        private void OnItemDetail(StorePopup storePopup, int index, StorePopup.TYPE selectType) {
            switch(selectType) {
                case StorePopup.TYPE.Recommend : {
                    // An index past the list, a null entry or an empty Description returns
                    // silently, without the select sound.
                    if(RecommendStoreControl.DisplayList.Count <= index) {
                        return;
                    }
                    RecommendStoreControl.Data data = RecommendStoreControl.DisplayList[index];
                    if(data == null || string.IsNullOrEmpty(data.Description) == true) {
                        return;
                    }
                    SoundFx.Play(AssetControl.SOUND_SELECT);
                    storePopup.Hide();
                    ViewControl.OpenStoreDetailPopup(data.Description,
                                                     delegate {
                                                         storePopup.Show();
                                                     });
                } break;
                case StorePopup.TYPE.FenmevanCoin: {
                    if(FenmevanCoinStoreControl.DisplayList.Count <= index) {
                        return;
                    }
                    FenmevanCoinStoreControl.Data data = FenmevanCoinStoreControl.DisplayList[index];
                    if(data == null || string.IsNullOrEmpty(data.Description) == true) {
                        return;
                    }
                    SoundFx.Play(AssetControl.SOUND_SELECT);
                    storePopup.Hide();
                    ViewControl.OpenStoreDetailPopup(data.Description,
                                                     delegate {
                                                         storePopup.Show();
                                                     });
                } break;
            }
        }

        /// <summary>
        /// Buys a recommend item after a confirm popup. Items with a positive BuyCount have a
        /// purchase limit. If the count already bought for data.Code has reached it, the click is
        /// ignored with no sound. Example: BuyCount 3 with FindCount 3 returns, while FindCount 2
        /// proceeds. BuyCount 0 means no limit.
        /// </summary>
        private void OnBuyRecommend(StorePopup storePopup, int index) {
            if(RecommendStoreControl.DisplayList.Count <= index) {
                return;
            }
            RecommendStoreControl.Data data = RecommendStoreControl.DisplayList[index];
            if(data == null) {
                return;
            }

            // Bought counts are kept per product code in StoreControl, so the limit applies to the
            // code, not to the row position.
            var buyCount = StoreControl.FindCount(data.Code);
            if(0 < data.BuyCount && data.BuyCount <= buyCount) {
                // 購入制限数のループ用商品が購入限界に達している
                return;
            }

            SoundFx.Play(AssetControl.SOUND_SELECT);
            var paths = new List<WWWFile.DownloadPath>();
            // The confirm popup uses the small image, so only that image is preloaded here; the
            // large one was loaded by Start.
            paths.AddPathSafe(data.ProductSmallImagePath);
            AssetControl.PreloadTexture(paths,
                                        delegate {
                                            // The store is hidden only after the small image is
                                            // loaded. It stays hidden until cancel or the end of
                                            // the result chain.
                                            storePopup.Hide();
                                            ViewControl.OpenStoreBuyPopup(StoreBuyPopup.TYPE.Recommend,
                                                                          data.ProductSmallImagePath,
                                                                          false,
                                                                          delegate(StoreBuyPopup.Params extraParams) {
                                                                              extraParams.isGift = false;
                                                                              // Uses the same price formatting as
                                                                              // GetRecommendParams, so the confirm popup and the
                                                                              // list row show the same text.
                                                                              extraParams.price = data.Price.ToCommaSeparatedStringI(3);
                                                                              // The detail button on the confirm popup hides and
                                                                              // restores the confirm popup itself, leaving the
                                                                              // hidden store untouched.
                                                                              extraParams.detailClickedCallback = delegate(StoreBuyPopup pop) {
                                                                                  SoundFx.Play(AssetControl.SOUND_SELECT);
                                                                                  pop.Hide();
                                                                                  ViewControl.OpenStoreDetailPopup(data.Description,
                                                                                                                   delegate {
                                                                                                                       pop.Show();
                                                                                                                   });
                                                                              };
                                                                          },
                                                                          delegate(Popup pop, Popup.Result btn) {
                                                                              // Cancel only shows the store again. Confirm raises
                                                                              // the loading indicator and sends the purchase; the
                                                                              // indicator is completed first thing in the
                                                                              // response.
                                                                              if(btn.isOk == true) {
                                                                                  LoadingIndicator.Active();
                                                                                  StoreControl.BuyRecommend(data,
                                                                                                            delegate(API_RESULT result, int responseCode, List<ProvideControl.Data> provideList) {
                                                                                                                LoadingIndicator.Complete();
                                                                                                                if(result == API_RESULT.Ok) {
                                                                                                                    // カウント値の更新
                                                                                                                    if(StoreControl.CountMap.ContainsKey(data.Code) == true) {
                                                                                                                        StoreControl.CountMap[data.Code] +=1;
                                                                                                                    } else {
                                                                                                                        StoreControl.CountMap.Add(data.Code, 0);
                                                                                                                        StoreControl.CountMap[data.Code] +=1;
                                                                                                                    }

                                                                                                                    TrackingBusinessControl.SendProvideList(provideList, "event", data.AnalyticsData);
                                                                                                                    // PaymentType 1 or 2 is tracked as diamond use and
                                                                                                                    // any other value as rhythm point use. In both cases
                                                                                                                    // Price is sent as the quantity and as the final
                                                                                                                    // value.
                                                                                                                    if(data.PaymentType == 1 || data.PaymentType == 2) {
                                                                                                                        TrackingControl.TrackEvent(
                                                                                                                                                   "01_economy",
                                                                                                                                                   "05_useDiamond",
                                                                                                                                                   "event",
                                                                                                                                                   null,
                                                                                                                                                   "quantity",
                                                                                                                                                   data.Price,
                                                                                                                                                   data.AnalyticsData,
                                                                                                                                                   data.Price
                                                                                                                                                   );
                                                                                                                    } else {
                                                                                                                        TrackingControl.TrackEvent(
                                                                                                                                                   "01_economy",
                                                                                                                                                   "02_useRhythmPoint",
                                                                                                                                                   "event",
                                                                                                                                                   null,
                                                                                                                                                   "quantity",
                                                                                                                                                   data.Price,
                                                                                                                                                   data.AnalyticsData,
                                                                                                                                                   data.Price
                                                                                                                                                   );
                                                                                                                    }

                                                                                                                    // The list is rebuilt and the popup reloads before
                                                                                                                    // the result popups start. The store therefore shows
                                                                                                                    // the rebuilt list, for example a sold-out row, when
                                                                                                                    // it reappears.
                                                                                                                    RecommendStoreControl.UpdateDisplayList();
                                                                                                                    storePopup.SetCurrentItems(false);
                                                                                                                    DoBuyResult(storePopup, API_RESULT.Ok, provideList);
                                                                                                                } else {
                                                                                                                    // 失敗時は表示データのみ更新し、カウント値更新はしない
                                                                                                                    RecommendStoreControl.UpdateDisplayList();
                                                                                                                    // On failure the same rebuild happens, but the local
                                                                                                                    // count is left unchanged; DoBuyResult then shows
                                                                                                                    // the failure or shortage popup.
                                                                                                                    storePopup.SetCurrentItems(false);
                                                                                                                    DoBuyResult(storePopup, result, provideList);
                                                                                                                }
                                                                                                            });
                                                                              } else {
                                                                                  storePopup.Show();
                                                                              }
                                                                          });
                                        });
            return;
        }

        /// <summary>
        /// Buys an item priced in the coin currency. It is the only handler guarded by isBuying.
        /// Material-card items also get an inventory space check before the request. Select-card
        /// items finish through DoBuyResult_SelectCard so a card can be chosen right away, and all
        /// other items through DoBuyResult.
        /// </summary>
        private void OnBuyFenmevanCoin(StorePopup storePopup, int index) {
            if(isBuying == true) {
                return;
            }
            if(FenmevanCoinStoreControl.DisplayList.Count <= index) {
                return;
            }
            FenmevanCoinStoreControl.Data data = FenmevanCoinStoreControl.DisplayList[index];
            if(data == null) {
                return;
            }
            SoundFx.Play(AssetControl.SOUND_SELECT);
            var paths = new List<WWWFile.DownloadPath>();
            paths.AddPathSafe(data.ProductSmallImagePath);
            // Set only after every early return above, so an out-of-range index or a null item
            // never leaves the flag on.
            isBuying = true;
            AssetControl.PreloadTexture(paths,
                                        delegate {
                                            storePopup.Hide();
                                            ViewControl.OpenStoreBuyPopup(StoreBuyPopup.TYPE.FenmevanCoin,
                                                                          data.ProductSmallImagePath,
                                                                          false,
                                                                          delegate(StoreBuyPopup.Params extraParams) {
                                                                              extraParams.isGift = false;
                                                                              extraParams.price = data.Price.ToCommaSeparatedStringI(3);
                                                                              extraParams.detailClickedCallback = delegate(StoreBuyPopup pop) {
                                                                                  SoundFx.Play(AssetControl.SOUND_SELECT);
                                                                                  pop.Hide();
                                                                                  ViewControl.OpenStoreDetailPopup(data.Description,
                                                                                                                   delegate {
                                                                                                                       pop.Show();
                                                                                                                   });
                                                                              };
                                                                          },
                                                                          delegate(Popup pop, Popup.Result btn) {
                                                                              // Cleared before either branch, including the
                                                                              // inventory-full return below. The flag covers image
                                                                              // loading and confirmation only, not the server
                                                                              // request.
                                                                              isBuying = false;
                                                                              if(btn.isOk == true) {
                                                                                  if(data.ItemType.Equals(FenmevanCoinStoreControl.SpecialItemType.MATERIAL_CARD)) {
                                                                                      // Cards to be received are Quantity plus
                                                                                      // BonusQuantity. Example: a limit of 100 with 98
                                                                                      // held and 2+1 incoming gives 101 > 100, so the
                                                                                      // purchase is refused; 2+0 gives 100 and is allowed.
                                                                                      int quantity = data.Quantity + data.BonusQuantity;
                                                                                      if(UserControl.CardInvenMaxCount < InventoryControl.CardMap.Count + quantity) {
                                                                                          ViewControl.OpenBuyFailedByInvenFullPopup(
                                                                                                                                    delegate {
                                                                                                                                        // After the inventory-full popup the store reopens
                                                                                                                                        // on the expansion tab, so the user lands where
                                                                                                                                        // space can be bought.
                                                                                                                                        storePopup.Show();
                                                                                                                                        storePopup.SetState(StorePopup.TYPE.InvenExpand);
                                                                                                                                    });
                                                                                          return;
                                                                                      }
                                                                                  }
                                                                                  LoadingIndicator.Active();
                                                                                  StoreControl.BuyFenmevanCoin(data,
                                                                                                             delegate(API_RESULT result, int responseCode, List<ProvideControl.Data> provideList) {
                                                                                                                 TrackingControl.TrackEvent(
                                                                                                                                            "01_economy",
                                                                                                                                            "13_useFenmevanCoin",
                                                                                                                                            "normal",
                                                                                                                                            null,
                                                                                                                                            "quantity",
                                                                                                                                            data.Price,
                                                                                                                                            data.AnalyticsData,
                                                                                                                                            data.Price
                                                                                                                                            );

                                                                                                                 LoadingIndicator.Complete();
                                                                                                                 // Select-card items take a separate result path,
                                                                                                                 // which can open card selection straight after a
                                                                                                                 // successful purchase.
                                                                                                                 if(data.ItemType == FenmevanCoinStoreControl.SpecialItemType.SELECT_CARD) {
                                                                                                                     DoBuyResult_SelectCard(storePopup, result, provideList, index);
                                                                                                                 } else {
                                                                                                                     DoBuyResult(storePopup, result, provideList);
                                                                                                                 }
                                                                                                                 // Runs as soon as the result popups have been
                                                                                                                 // started, not when they close.
                                                                                                                 storePopup.SetCurrentItems(false);
                                                                                                             });
                                                                              } else {
                                                                                  // Cancel reloads the items before showing the store
                                                                                  // again.
                                                                                  storePopup.SetCurrentItems(false);
                                                                                  storePopup.Show();
                                                                              }
                                                                          });
                                        });
            return;
        }

        /// <summary>
        /// Handles the use button on coin rows. Theme changer and material card items lead to the
        /// inventory scene: if it is already the current scene, the store just closes. Otherwise
        /// the loading indicator is shown and the scene opens, and only its completion closes the
        /// store and all popups. Select-card items go to OpenSelectCard. Other item types do
        /// nothing.
        /// </summary>
        private void OnUseFenmevanCoin(StorePopup storePopup, int index, StorePopup.Params p) {
            // The index is re-checked against the current coin list, because the list may have
            // been rebuilt since the row was drawn.
            if(FenmevanCoinStoreControl.DisplayList.Count <= index) {
                return;
            }
            FenmevanCoinStoreControl.Data data = FenmevanCoinStoreControl.DisplayList[index];
            if(data == null) {
                return;
            }
            switch(data.ItemType) {
                case FenmevanCoinStoreControl.SpecialItemType.THEME_CHANGER :
                case FenmevanCoinStoreControl.SpecialItemType.MATERIAL_CARD : {
                    SoundFx.Play(AssetControl.SOUND_SELECT);
                    SceneControl.SCENE_TYPE type = SceneControl.SceneId;
                    if(type == SceneControl.SCENE_TYPE.Inventory) {
                        storePopup.Close();
                    } else {
                        LoadingIndicator.Active();
                        SceneControl.OpenScene(SceneControl.SCENE_TYPE.Inventory,
                                               delegate {
                                                   storePopup.Close();
                                                   Popup.CloseAll(false);
                                               });
                    }
                } break;
                case FenmevanCoinStoreControl.SpecialItemType.SELECT_CARD : {
                    SoundFx.Play(AssetControl.SOUND_SELECT);
                    OpenSelectCard(storePopup, data);
                } break;
            }
            return;
        }

        /// <summary>
        /// Buys diamonds through StoreControl.BuyDiamond, whose callback reports an IAP_RESULT and
        /// store transaction fields instead of an API_RESULT. The time is fixed once at the click.
        /// That instant decides both the event image and, after purchase, the tracking label.
        /// </summary>
        private void OnBuyDiamond(StorePopup storePopup, int index) {
            if(DiamondStoreControl.DisplayList.Count <= index) {
                return;
            }
            DiamondStoreControl.Data data = DiamondStoreControl.DisplayList[index];
            if(data == null) {
                return;
            }
            DateTime now = TimeControl.CurrentTime;

            SoundFx.Play(AssetControl.SOUND_SELECT);
            var paths = new List<WWWFile.DownloadPath>();
            paths.AddPathSafe(data.ProductImagePath);
            AssetControl.PreloadTexture(paths,
                                        delegate {
                                            // If the first event entry valid at now has a
                                            // non-empty image, it replaces the product image;
                                            // otherwise the product image stays. The loop stops at
                                            // the first valid entry either way, matching the rule
                                            // in GetDiamondParams.
                                            WWWFile.DownloadPath productImagePath = data.ProductImagePath;
                                            var isEvent = data.IsEvent(now);
                                            if(isEvent == true && data.Events != null) {
                                                for(int i = 0; i < data.Events.Length; i+=1) {
                                                    var e = data.Events[i];
                                                    if(e.IsValid(now) == true) {
                                                        if(!string.IsNullOrEmpty(e.ProductImagePath.ToString())) {
                                                            productImagePath = e.ProductImagePath;
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                            storePopup.Hide();
                                            ViewControl.OpenStoreBuyPopup(StoreBuyPopup.TYPE.Diamond,
                                                                          productImagePath,
                                                                          true,
                                                                          delegate(StoreBuyPopup.Params extraParams) {
                                                                              extraParams.isGift = false;
                                                                              // Price text and currency symbol come from
                                                                              // StoreControl.GetLocalizedPriceString for the
                                                                              // item's Sku, with data.Price passed as well. The
                                                                              // other tabs use comma formatting instead.
                                                                              StoreControl.GetLocalizedPriceString(data.Sku, data.Price, out extraParams.priceSymbol, out extraParams.price);
                                                                          },
                                                                          delegate(Popup pop, Popup.Result btn) {
                                                                              if(btn.isOk == true) {
                                                                                  LoadingIndicator.Active();
                                                                                  StoreControl.BuyDiamond(
                                                                                                          data,
                                                                                                          delegate (StoreControl.IAP_RESULT result, int responseCode, List<ProvideControl.Data> provideList, short[] events, string transactionId, string skuDetail, string purchaseData, string dataSignature) {
                                                                                                              LoadingIndicator.Complete();
                                                                                                              // Only a successful purchase records itself on the
                                                                                                              // item through OnPurchase with the returned event
                                                                                                              // ids. It also sends provide-list tracking and
                                                                                                              // purchase tracking with the transaction id and the
                                                                                                              // store detail, data and signature strings.
                                                                                                              if(result == StoreControl.IAP_RESULT.Ok) {
                                                                                                                  // 購入カウント値更新
                                                                                                                  data.OnPurchase(events);

                                                                                                                  var eventName = isEvent ? "normal" : "event";
                                                                                                                  var analytics = string.Format("PAID_{0}", data.AnalyticsData);
                                                                                                                  TrackingBusinessControl.SendProvideList(provideList, eventName, data.AnalyticsData);
                                                                                                                  TrackingControl.TrackPurchase(
                                                                                                                                                data.Sku,
                                                                                                                                                data.AnalyticsData,
                                                                                                                                                data.CurrencyCode,
                                                                                                                                                data.Price,
                                                                                                                                                data.Quantity,
                                                                                                                                                transactionId,
                                                                                                                                                skuDetail,
                                                                                                                                                purchaseData,
                                                                                                                                                dataSignature
                                                                                                                                                );
                                                                                                              }
                                                                                                              // Items reload and the IAP result chain runs for
                                                                                                              // every result, successful or not.
                                                                                                              storePopup.SetCurrentItems(false);
                                                                                                              DoBuyIAPResult(storePopup, result, responseCode, provideList);
                                                                                                          });
                                                                              } else {
                                                                                  // Cancel shows the store and then reloads its items.
                                                                                  storePopup.Show();
                                                                                  storePopup.SetCurrentItems(false);
                                                                              }
                                                                          });
                                        });
            return;
        }

        /// <summary>
        /// Buys a rhythm point item; success is tracked as diamond use. The confirm popup also
        /// offers gifting through StoreSendAssist, which receives the item's image, code, price,
        /// index, quantity, event code and analytics data.
        /// </summary>
        private void OnBuyRhythmPoint(StorePopup storePopup, int index) {
            if(RhythmPointStoreControl.DisplayList.Count <= index) {
                return;
            }
            RhythmPointStoreControl.Data data = RhythmPointStoreControl.DisplayList[index];
            if(data == null) {
                return;
            }
            SoundFx.Play(AssetControl.SOUND_SELECT);
            var paths = new List<WWWFile.DownloadPath>();
            paths.AddPathSafe(data.ProductImagePath);
            AssetControl.PreloadTexture(paths,
                                        delegate {
                                            storePopup.Hide();
                                            ViewControl.OpenStoreBuyPopup(StoreBuyPopup.TYPE.RhythmPoint,
                                                                          data.ProductImagePath,
                                                                          true,
                                                                          delegate(StoreBuyPopup.Params extraParams) {
                                                                              extraParams.price = data.Price.ToCommaSeparatedStringI(3);
                                                                              extraParams.isGift = false;
                                                                              // The gift button hides the confirm popup. When the
                                                                              // send flow reports back, it closes StoreSendAssist
                                                                              // and the confirm popup. A shortage result moves the
                                                                              // store to the diamond tab.
                                                                              extraParams.giftClickedCallback = delegate(StoreBuyPopup pop) {
                                                                                  SoundFx.Play(AssetControl.SOUND_SELECT);
                                                                                  pop.Hide();
                                                                                  StoreSendAssist.Open(StoreSendPopup.TYPE.RhythmPoint,
                                                                                                       data.ProductImagePath,
                                                                                                       data.Code,
                                                                                                       data.Price,
                                                                                                       data.Index,
                                                                                                       data.Quantity,
                                                                                                       data.EventCode,
                                                                                                       data.AnalyticsData,
                                                                                                       (bool isShortage) => {
                                                                                                           StoreSendAssist.Close();
                                                                                                           pop.Close();
                                                                                                           if(isShortage == true) {
                                                                                                               storePopup.SetState(StorePopup.TYPE.Diamond);
                                                                                                           }
                                                                                                       }
                                                                                                      );
                                                                              };
                                                                          },
                                                                          delegate(Popup pop, Popup.Result btn) {
                                                                              if(btn.isOk == true) {
                                                                                  LoadingIndicator.Active();
                                                                                  // On Ok the tracking label comes from EventCode: "1"
                                                                                  // gives event, while "0" or any other value gives
                                                                                  // normal.
                                                                                  StoreControl.BuyRhythmPoint(data,
                                                                                                              delegate(API_RESULT result, int responseCode, List<ProvideControl.Data> provideList) {
                                                                                                                  LoadingIndicator.Complete();
                                                                                                                  if(result == API_RESULT.Ok) {
                                                                                                                      var eventName = "normal";
                                                                                                                      switch(data.EventCode) {
                                                                                                                          case "0" : eventName = "normal"; break;
                                                                                                                          case "1" : eventName = "event"; break;
                                                                                                                      }
                                                                                                                      TrackingBusinessControl.SendProvideList(provideList, eventName, data.AnalyticsData);
                                                                                                                      TrackingControl.TrackEvent(
                                                                                                                                                 "01_economy",
                                                                                                                                                 "05_useDiamond",
                                                                                                                                                 eventName,
                                                                                                                                                 null,
                                                                                                                                                 "quantity",
                                                                                                                                                 data.Price,
                                                                                                                                                 data.AnalyticsData,
                                                                                                                                                 data.Price
                                                                                                                                                 );
                                                                                                                  }
                                                                                                                  // DoBuyResult runs for every result. Failures
                                                                                                                  // therefore show their shortage or failure popup and
                                                                                                                  // may switch tabs.
                                                                                                                  DoBuyResult(storePopup, result, provideList);
                                                                                                              });
                                                                              } else {
                                                                                  storePopup.Show();
                                                                              }
                                                                          });
                                        });
            return;
        }

        /// <summary>
        /// Same flow as OnBuyRhythmPoint, but with the headphone list, confirm and send types and
        /// StoreControl.BuyHeadphone. Gifting, tracking labels and result handling match.
        /// </summary>
        private void OnBuyHeadphone(StorePopup storePopup, int index) {
            if(HeadphoneStoreControl.DisplayList.Count <= index) {
                return;
            }
            HeadphoneStoreControl.Data data = HeadphoneStoreControl.DisplayList[index];
            if(data == null) {
                return;
            }
            SoundFx.Play(AssetControl.SOUND_SELECT);
            var paths = new List<WWWFile.DownloadPath>();
            paths.AddPathSafe(data.ProductImagePath);
            AssetControl.PreloadTexture(paths,
                                        delegate {
                                            storePopup.Hide();
                                            ViewControl.OpenStoreBuyPopup(StoreBuyPopup.TYPE.Headphone,
                                                                          data.ProductImagePath,
                                                                          true,
                                                                          delegate(StoreBuyPopup.Params extraParams) {
                                                                              extraParams.price = data.Price.ToCommaSeparatedStringI(3);
                                                                              extraParams.isGift = false;
                                                                              extraParams.giftClickedCallback = delegate(StoreBuyPopup pop) {
                                                                                  SoundFx.Play(AssetControl.SOUND_SELECT);
                                                                                  pop.Hide();
                                                                                  StoreSendAssist.Open(StoreSendPopup.TYPE.Headphone,
                                                                                                       data.ProductImagePath,
                                                                                                       data.Code,
                                                                                                       data.Price,
                                                                                                       data.Index,
                                                                                                       data.Quantity,
                                                                                                       data.EventCode,
                                                                                                       data.AnalyticsData,
                                                                                                       (bool isShortage) => {
                                                                                                           StoreSendAssist.Close();
                                                                                                           pop.Close();
                                                                                                           if(isShortage == true) {
                                                                                                               storePopup.SetState(StorePopup.TYPE.Diamond);
                                                                                                           }
                                                                                                       }
                                                                                                      );
                                                                              };
                                                                          },
                                                                          delegate(Popup pop, Popup.Result btn) {
                                                                              if(btn.isOk == true) {
                                                                                  LoadingIndicator.Active();
                                                                                  // The item captured from the list at click time is
                                                                                  // what gets sent, even if the list changes while the
                                                                                  // confirm popup is open.
                                                                                  StoreControl.BuyHeadphone(
                                                                                                            data,
                                                                                                            delegate(API_RESULT result, int responseCode, List<ProvideControl.Data> provideList) {
                                                                                                                LoadingIndicator.Complete();
                                                                                                                if(result == API_RESULT.Ok) {
                                                                                                                    var eventName = "normal";
                                                                                                                    switch(data.EventCode) {
                                                                                                                        case "0" : eventName = "normal"; break;
                                                                                                                        case "1" : eventName = "event"; break;
                                                                                                                    }
                                                                                                                    TrackingBusinessControl.SendProvideList(provideList, eventName, data.AnalyticsData);
                                                                                                                    TrackingControl.TrackEvent(
                                                                                                                                               "01_economy",
                                                                                                                                               "05_useDiamond",
                                                                                                                                               eventName,
                                                                                                                                               null,
                                                                                                                                               "quantity",
                                                                                                                                               data.Price,
                                                                                                                                               data.AnalyticsData,
                                                                                                                                               data.Price
                                                                                                                                               );
                                                                                                                }
                                                                                                                DoBuyResult(storePopup, result, provideList);
                                                                                                            });
                                                                              } else {
                                                                                  storePopup.Show();
                                                                              }
                                                                          });
                                        });
            return;
        }

        /// <summary>
        /// Buys a card pack. It has the same gift flow as the other diamond-priced items, plus pack
        /// display fields on the confirm popup and an inventory space check before the request. The
        /// result chain is called with isCard true, which is forwarded to PlayPurchaseDonePopup.
        /// </summary>
        private void OnBuyCardPack(StorePopup storePopup, int index) {
            if(CardStoreControl.DisplayList.Count <= index) {
                return;
            }
            CardStoreControl.Data data = CardStoreControl.DisplayList[index];
            if(data == null) {
                return;
            }
            SoundFx.Play(AssetControl.SOUND_SELECT);
            var paths = new List<WWWFile.DownloadPath>();
            paths.AddPathSafe(data.ProductImagePath);
            AssetControl.PreloadTexture(paths,
                                        delegate {
                                            storePopup.Hide();
                                            ViewControl.OpenStoreBuyPopup(StoreBuyPopup.TYPE.CardPack,
                                                                          data.ProductImagePath,
                                                                          true,
                                                                          delegate(StoreBuyPopup.Params extraParams) {
                                                                              extraParams.price = data.Price.ToCommaSeparatedStringI(3);
                                                                              extraParams.isGift = false;
                                                                              extraParams.giftClickedCallback = delegate(StoreBuyPopup pop) {
                                                                                  SoundFx.Play(AssetControl.SOUND_SELECT);
                                                                                  pop.Hide();
                                                                                  StoreSendAssist.Open(StoreSendPopup.TYPE.CardPack,
                                                                                                       data.ProductImagePath,
                                                                                                       data.Code,
                                                                                                       data.Price,
                                                                                                       data.Index,
                                                                                                       data.Quantity,
                                                                                                       data.EventCode,
                                                                                                       data.AnalyticsData,
                                                                                                       (bool isShortage) => {
                                                                                                           StoreSendAssist.Close();
                                                                                                           pop.Close();
                                                                                                           if(isShortage == true) {
                                                                                                               storePopup.SetState(StorePopup.TYPE.Diamond);
                                                                                                           }
                                                                                                       }
                                                                                                      );
                                                                              };
                                                                              // On the confirm popup isNormal is true only for
                                                                              // CARD_PACK_NORMAL, and isReflection is always true.
                                                                              // packIndex passes the item's Index for the pack
                                                                              // display.
                                                                              extraParams.isNormal = data.PaymentType == client.model.type.ItemCategory.CARD_PACK_NORMAL;
                                                                              extraParams.isReflection = true;
                                                                              extraParams.packIndex = data.Index;
                                                                          },
                                                                          delegate(Popup pop, Popup.Result btn) {
                                                                              if(btn.isOk == true) {
                                                                                  // カード購入の場合は枠判定を加える
                                                                                  int quantity = data.Quantity + data.BonusQuantity;
                                                                                  // The same space rule as for coin material cards:
                                                                                  // held cards plus Quantity plus BonusQuantity must
                                                                                  // not exceed CardInvenMaxCount. When they would, the
                                                                                  // store reopens on the expansion tab.
                                                                                  if(UserControl.CardInvenMaxCount < InventoryControl.CardMap.Count + quantity) {
                                                                                      ViewControl.OpenBuyFailedByInvenFullPopup(
                                                                                                                                delegate {
                                                                                                                                    storePopup.Show();
                                                                                                                                    storePopup.SetState(StorePopup.TYPE.InvenExpand);
                                                                                                                                });
                                                                                      return;
                                                                                  }
                                                                                  LoadingIndicator.Active();
                                                                                  StoreControl.BuyCardPack(data,
                                                                                                           delegate(API_RESULT result, int responseCode, List<ProvideControl.Data> provideList) {
                                                                                                               // On Ok, CARD_PACK_PREMIUM packs are tracked as
                                                                                                               // diamond use and every other payment type as rhythm
                                                                                                               // point use. The label follows EventCode as in the
                                                                                                               // other handlers.
                                                                                                               LoadingIndicator.Complete();
                                                                                                               if(result == API_RESULT.Ok) {
                                                                                                                   var eventName = "normal";
                                                                                                                   switch(data.EventCode) {
                                                                                                                       case "0" : eventName = "normal"; break;
                                                                                                                       case "1" : eventName = "event"; break;
                                                                                                                   }
                                                                                                                   // パック購入
                                                                                                                   if(data.PaymentType == client.model.type.ItemCategory.CARD_PACK_PREMIUM) {
                                                                                                                       TrackingControl.TrackEvent(
                                                                                                                                                  "01_economy",
                                                                                                                                                  "05_useDiamond",
                                                                                                                                                  eventName,
                                                                                                                                                  null,
                                                                                                                                                  "quantity",
                                                                                                                                                  data.Price,
                                                                                                                                                  data.AnalyticsData,
                                                                                                                                                  data.Price
                                                                                                                                                  );
                                                                                                                   } else {
                                                                                                                       TrackingControl.TrackEvent(
                                                                                                                                                  "01_economy",
                                                                                                                                                  "02_useRhythmPoint",
                                                                                                                                                  eventName,
                                                                                                                                                  null,
                                                                                                                                                  "quantity",
                                                                                                                                                  data.Price,
                                                                                                                                                  data.AnalyticsData,
                                                                                                                                                  data.Price
                                                                                                                                                  );
                                                                                                                   }
                                                                                                               }
                                                                                                               DoBuyResult(storePopup, result, provideList, isCard: true);
                                                                                                           });
                                                                              } else {
                                                                                  storePopup.Show();
                                                                              }
                                                                          });
                                        });
            return;
        }

        /// <summary>
        /// Buys the next inventory expansion step. The product is found from the user's bought
        /// expansion count rather than from a list position.
        /// </summary>
        private void OnBuyInvenExpand(StorePopup storePopup, int index) {
            CardInvenExpandStoreControl.Data data;
            // 価格最大チェック
            bool isPriceMax = false;
            // The count equal to MaxCardInvenExpandCount minus InitMaxCardInvenCount counts as the
            // price cap. In that case the First product is used and the confirm popup shows a
            // fixed locale text instead of a price. Example: a max of 300 and an initial 100 reach
            // the cap at count 200.
            if(UserControl.CardInvenExpandCount == UserControl.MaxCardInvenExpandCount - UserControl.InitMaxCardInvenCount) {
                isPriceMax = true;
                data = CardInvenExpandStoreControl.First;
            } else {
                data = CardInvenExpandStoreControl.Find(UserControl.CardInvenExpandCount);
            }
            // No product for the current count means the click does nothing.
            if(data == null) {
                return;
            }
            SoundFx.Play(AssetControl.SOUND_SELECT);
            var paths = new List<WWWFile.DownloadPath>();
            paths.AddPathSafe(data.ProductSmallImagePath);
            AssetControl.PreloadTexture(paths,
                                        delegate {
                                            storePopup.Hide();
                                            ViewControl.OpenStoreBuyPopup(StoreBuyPopup.TYPE.InvenExpand,
                                                                          data.ProductSmallImagePath,
                                                                          false,
                                                                          delegate(StoreBuyPopup.Params extraParams) {
                                                                              extraParams.isGift = false;
                                                                              // Below the cap the formatted price is shown; at the
                                                                              // cap isPriceMax is set and the price field carries
                                                                              // the locale text.
                                                                              if(isPriceMax == false) {
                                                                                  extraParams.isPriceMax = false;
                                                                                  extraParams.price = data.Price.ToCommaSeparatedStringI(3);
                                                                              } else {
                                                                                  extraParams.isPriceMax = true;
                                                                                  extraParams.price = LocaleControl.GetString(60103001);
                                                                              }
                                                                          },
                                                                          delegate(Popup pop, Popup.Result btn) {
                                                                              if(btn.isOk == true) {
                                                                                  // 格納数最大チェック
                                                                                  int quantity = data.Quantity + data.BonusQuantity;
                                                                                  // Refuses when the current card limit plus Quantity
                                                                                  // plus BonusQuantity would exceed
                                                                                  // MaxCardInvenExpandCount. Example: a max of 300
                                                                                  // with a current limit of 290 and 10+5 incoming
                                                                                  // gives 305, refused; 10+0 gives 300, allowed.
                                                                                  if(UserControl.MaxCardInvenExpandCount < UserControl.CardInvenMaxCount + quantity) {
                                                                                      ViewControl.OpenBuyFailedByMaxCardInvenExpandPopup(
                                                                                                                                         delegate {
                                                                                                                                             storePopup.Show();
                                                                                                                                         });
                                                                                      return;
                                                                                  }
                                                                                  // ダイヤ支払時のみ判定
                                                                                  if(data.PaymentType == client.model.type.ItemCategory.CARD_INVENTORY_EXPAND
                                                                                     && UserControl.Diamond < data.Price) {
                                                                                      // The diamond balance is checked on the client only
                                                                                      // for CARD_INVENTORY_EXPAND payment. When Diamond is
                                                                                      // below Price, the shortage popup moves the store to
                                                                                      // the diamond tab and no request is sent.
                                                                                      ViewControl.OpenDiamondShortagePopup(
                                                                                                                           delegate {
                                                                                                                               storePopup.Show();
                                                                                                                               storePopup.SetState(StorePopup.TYPE.Diamond);
                                                                                                                           });
                                                                                      return;
                                                                                  }
                                                                                  LoadingIndicator.Active();
                                                                                  StoreControl.BuyCardInvenExpand(data,
                                                                                                                  delegate(API_RESULT result) {
                                                                                                                      LoadingIndicator.Complete();
                                                                                                                      switch(result) {
                                                                                                                          case API_RESULT.Ok : {
                                                                                                                              // ローカル値更新は、宝箱、報酬獲得、ガチャ終了に返却されるステータスで実行される
                                                                                                                              TrackingBusinessControl.SendBuyInvenExpand(data);
                                                                                                                              ViewControl.OpenBuySucceedPopup(
                                                                                                                                                              delegate {
                                                                                                                                                                  storePopup.SetCurrentItems(false);
                                                                                                                                                                  storePopup.Show();
                                                                                                                                                              });
                                                                                          } break;
                                                                                          default : {
                                                                                              // Any non-Ok result shows the generic failure popup
                                                                                              // and restores the store without reloading items.
                                                                                              ViewControl.OpenBuyFailedByExceptPopup(
                                                                                                                                     delegate {
                                                                                                                                         storePopup.Show();
                                                                                                                                     });
                                                                                          } break;
                                                                                      }
                                                                                  });
                                                                              } else {
                                                                                  storePopup.Show();
                                                                              }
                                                                          });
                                        });
            return;
        }

        /// <summary>
        /// Result chain for in-app purchases: first the purchase-done step with the provided items,
        /// then the IAP result popup with the response code. After a successful purchase, a user
        /// who is not a regular member is taken through SignUpAssist, and the store returns whether
        /// or not they sign up. Members and failed purchases just get the store shown. It takes a
        /// plain Popup because it only hides and shows it.
        /// </summary>
        private void DoBuyIAPResult(Popup popup, StoreControl.IAP_RESULT result, int responseCode, List<ProvideControl.Data> provideList, bool isCard = false) {
            // カード追加の場合は成功時にプレイ
            ViewControl.PlayPurchaseDonePopup(provideList,
                                              delegate(bool use) {
                                                  ViewControl.OpenInAppPurchaseResultPopup(result, responseCode,
                                                                                           delegate(bool isOk) {
                                                                                               if(result == StoreControl.IAP_RESULT.Ok) {
                                                                                                   if(LoginControl.IsRegularMember == false) {
                                                                                                       popup.Hide();
                                                                                                       SignUpAssist.Open(
                                                                                                                         delegate(bool isSignUp) {
                                                                                                                             popup.Show();
                                                                                                                         });
                                                                                                   } else {
                                                                                                       popup.Show();
                                                                                                   }
                                                                                               } else {
                                                                                                   popup.Show();
                                                                                               }
                                                                                           });
                                              }, isCard: isCard, isStore: true);
            return;
        }

        /// <summary>
        /// Shared result chain for server purchases: the purchase-done step, then
        /// OpenBuyResultPopup, then tab fixes. The cash shortage result switches to the diamond tab
        /// and the gold shortage result to the rhythm point tab; a coin shortage keeps the current
        /// tab. The store is shown last in every case.
        /// </summary>
        private void DoBuyResult(StorePopup storePopup, API_RESULT result, List<ProvideControl.Data> provideList, bool isCard = false) {
            // カード追加の場合は成功時にプレイ
            ViewControl.PlayPurchaseDonePopup(provideList,
                                              delegate(bool use) {
                                                  OpenBuyResultPopup(result,
                                                                     delegate(bool isOk) {
                                                                         // OpenBuyResultPopup always calls back with true, so
                                                                         // the extra reload depends only on the coin tab
                                                                         // being current, where held counts and use buttons
                                                                         // change after a purchase.
                                                                         if(isOk == true && storePopup.Type == StorePopup.TYPE.FenmevanCoin) {
                                                                             storePopup.SetCurrentItems(false);
                                                                         }
                                                                         switch(result) {
                                                                             case API_RESULT.CashShortageExcept : storePopup.SetState(StorePopup.TYPE.Diamond); break;
                                                                             case API_RESULT.GoldShortageExcept : storePopup.SetState(StorePopup.TYPE.RhythmPoint); break;
                                                                             case API_RESULT.FenmevanCoinShortageExcept : break;
                                                                         }
                                                                         storePopup.Show();
                                                                     });
                                              }, isCard: isCard, isStore: true);
            return;
        }

        /// <summary>
        /// Variant for select-card coin items. The store is shown as soon as the purchase-done step
        /// calls back. If that step reports use and the result is Ok, card selection opens at once
        /// for the item at the same index. Otherwise the store is hidden again and the usual result
        /// popup and tab switch follow. isCard is always false here.
        /// </summary>
        private void DoBuyResult_SelectCard(StorePopup storePopup, API_RESULT result, List<ProvideControl.Data> provideList, int index) {
            // カード追加の場合は成功時にプレイ
            ViewControl.PlayPurchaseDonePopup(provideList,
                                              delegate(bool use) {
                                                  storePopup.Show();
                                                  if(use == true && result == API_RESULT.Ok) {
                                                      // The item is re-read from the coin list at index,
                                                      // so it reflects the list as it stands when the
                                                      // purchase-done step returns.
                                                      FenmevanCoinStoreControl.Data data = FenmevanCoinStoreControl.DisplayList[index];
                                                      OpenSelectCard(storePopup, data);
                                                  } else {
                                                      storePopup.Hide();
                                                      OpenBuyResultPopup(result,
                                                                         delegate(bool isOk) {
                                                                             storePopup.Show();
                                                                             switch(result) {
                                                                                 case API_RESULT.CashShortageExcept : storePopup.SetState(StorePopup.TYPE.Diamond); break;
                                                                                 case API_RESULT.GoldShortageExcept : storePopup.SetState(StorePopup.TYPE.RhythmPoint); break;
                                                                                 case API_RESULT.FenmevanCoinShortageExcept : break;
                                                                             }
                                                                         });
                                                  }
                                              }, isCard: false, isStore: true);
            return;
        }

        /// <summary>
        /// Maps an API result to exactly one popup. Ok opens the success popup; cash, gold and coin
        /// shortages and item update open their own popups; any other value opens the generic
        /// failure popup. Each close calls callback with true, and a null callback is allowed. The
        /// opened popup is returned.
        /// </summary>
        private Popup OpenBuyResultPopup(API_RESULT ret, Action<bool> callback) {
            switch(ret) {
                case API_RESULT.Ok : return ViewControl.OpenBuySucceedPopup(
                    delegate {
                        if(callback != null) {
                            callback(true);
                        }
                    });
                case API_RESULT.CashShortageExcept : return ViewControl.OpenDiamondShortagePopup(
                    delegate {
                        if(callback != null) {
                            callback(true);
                        }
                    });
                case API_RESULT.GoldShortageExcept : return ViewControl.OpenRhythmPointShortagePopup(
                    delegate {
                        if(callback != null) {
                            callback(true);
                        }
                    });
                case API_RESULT.ItemUpdateExcept : return ViewControl.OpenItemUpdatePopup(
                    delegate {
                        if(callback != null) {
                            callback(true);
                        }
                    });
                case API_RESULT.FenmevanCoinShortageExcept : return ViewControl.OpenFenmevanCoinShortagePopup(
                    delegate {
                        if(callback != null) {
                            callback(true);
                        }
                    });
                default : return ViewControl.OpenBuyFailedByExceptPopup(
                    delegate {
                        if(callback != null) {
                            callback(true);
                        }
                    });
            }
        }

        /// <summary>
        /// Starts choosing a card for a select-card item. A null item returns at once. It first
        /// applies the same card space rule as the buy flows, sending the store to the expansion
        /// tab when full. It then looks up the select card by ItemDetailCode and opens the group
        /// selector only while WithinPeriod is true; outside the period nothing happens.
        /// </summary>
        private void OpenSelectCard(StorePopup storePopup, FenmevanCoinStoreControl.Data data) {
            if(data == null) {
                return;
            }
            // カード保持数チェック
            int quantity = data.Quantity + data.BonusQuantity;
            // Unlike the buy handlers, this check hides the store itself, because it is reached
            // from the use button with the store visible.
            if(UserControl.CardInvenMaxCount < InventoryControl.CardMap.Count + quantity) {
                storePopup.Hide();
                ViewControl.OpenBuyFailedByInvenFullPopup(
                                                          delegate {
                                                              storePopup.Show();
                                                              storePopup.SetState(StorePopup.TYPE.InvenExpand);
                                                          });
                return;
            }
            // 選択カードチェック
            SelectCardControl.Data selectCard = SelectCardControl.Find(data.ItemDetailCode);
            if(selectCard.WithinPeriod == true) {
                storePopup.Hide();
                SelectGroupAssist.Open_Store(data.Code, data.ItemDetailCode,
                                             delegate(bool isOk) {
                                                 storePopup.Show();
                                                 if(isOk == true) {
                                                     // On a confirmed choice the local select-card count
                                                     // for this code drops by one before items reload, so
                                                     // GetFenmevanCoinParams shows the new count. The
                                                     // grade-up popup then runs with the store hidden
                                                     // until it closes.
                                                     UserControl.AddSelectCardCount(data.ItemDetailCode, -1);
                                                     storePopup.SetCurrentItems(false);
                                                     storePopup.Hide();
                                                     ViewControl.OpenCardBookGradeupPopup(delegate {
                                                         storePopup.Show();
                                                     });
                                                 }
                                             });
            }
            return;
        }

        /// <summary>
        /// Builds the recommend tab rows, one per display entry. It returns null for an empty list.
        /// A null entry leaves its slot null, so array positions stay aligned with DisplayList,
        /// which the click handlers index directly.
        /// </summary>
        private RecommendStoreItem.Param[] GetRecommendParams() {
            int count = RecommendStoreControl.DisplayList.Count;
            if(count <= 0) {
                return null;
            }
            RecommendStoreItem.Param[] results = new RecommendStoreItem.Param[count];
            for(int i = 0; i < count; i+=1) {
                RecommendStoreControl.Data data = RecommendStoreControl.DisplayList[i];
                if(data != null) {
                    long buyCount = StoreControl.FindCount(data.Code);
                    RecommendStoreItem.Param param = new RecommendStoreItem.Param();
                    param.itemPath = data.ProductImagePath;
                    param.price = data.Price.ToCommaSeparatedStringI(3);
                    // Limited items show remaining and total. Example: BuyCount 5 with 2 bought
                    // passes 3 and 5 to the format. Items with BuyCount 0 never show a count and
                    // are never sold out.
                    if(0 < data.BuyCount) {
                        param.isCount = true;
                        param.count = string.Format(LocaleControl.GetString(60403007),
                                                    (data.BuyCount-buyCount),
                                                    data.BuyCount);
                    }
                    // The time-limit header is set on every row, but only isTimeLimit decides
                    // whether the popup uses it together with the Update countdown.
                    param.isTimeLimit = data.IsTimeLimit;
                    param.timeLimitHeader = LocaleControl.GetString(62503010);
                    // Sold out once the bought count reaches the limit. This is the same test that
                    // makes OnBuyRecommend ignore the click.
                    if(data.BuyCount > 0 && buyCount >= data.BuyCount) {
                        param.isSoldout = true;
                    }
                    results[i] = param;
                }
            }
            return results;
        }

        /// <summary>
        /// Builds the diamond tab rows. Every row is checked against one time, with the same event
        /// image rule as OnBuyDiamond, and gets the localized price and symbol for its Sku.
        /// </summary>
        private DiamondStoreItem.Param[] GetDiamondParams() {
            int count = DiamondStoreControl.DisplayList.Count;
            if(count <= 0) {
                return null;
            }
            var time = TimeControl.CurrentTime;
            DiamondStoreItem.Param[] results = new DiamondStoreItem.Param[count];
            for(int i = 0; i < count; i+=1) {
                DiamondStoreControl.Data data = DiamondStoreControl.DisplayList[i];
                DiamondStoreItem.Param param = new DiamondStoreItem.Param();
                param.itemPath = data.ProductImagePath;
                var isEvent = data.IsEvent(time);
                if(isEvent == true) {
                    var evts = data.Events;
                    if(evts != null) {
                        // Only the first event entry valid at time is considered. An empty image
                        // path there keeps the product image rather than looking at later entries.
                        for(int j = 0, max = evts.Length; j < max; j+=1) {
                            if(evts[j].IsValid(time) == true) {
                                var ePath = evts[j].ProductImagePath;
                                if(!string.IsNullOrEmpty(ePath.ToString())) {
                                    param.itemPath = ePath;
                                }
                                break;
                            }
                        }
                    }
                }
                StoreControl.GetLocalizedPriceString(data.Sku, data.Price, out param.priceSymbol, out param.price);
                results[i] = param;
            }
            return results;
        }



        /// <summary>
        /// Rhythm point rows carry only the image and the comma-formatted price.
        /// </summary>
        private StoreItem.Param[] GetRhythmPointParams() {
            int count = RhythmPointStoreControl.DisplayList.Count;
            if(count <= 0) {
                return null;
            }
            var results = new StoreItem.Param[count];
            for(int i = 0; i < count; i+=1) {
                RhythmPointStoreControl.Data data = RhythmPointStoreControl.DisplayList[i];
                var param = new StoreItem.Param();
                param.itemPath = data.ProductImagePath;
                param.price = data.Price.ToCommaSeparatedStringI(3);
                results[i] = param;
            }
            return results;
        }

        /// <summary>
        /// Headphone rows are built the same way as rhythm point rows, from HeadphoneStoreControl.
        /// </summary>
        private StoreItem.Param[] GetHeadphoneParams() {
            int count = HeadphoneStoreControl.DisplayList.Count;
            if(count <= 0) {
                return null;
            }
            var results = new StoreItem.Param[count];
            for(int i = 0; i < count; i+=1) {
                HeadphoneStoreControl.Data data = HeadphoneStoreControl.DisplayList[i];
                var param = new StoreItem.Param();
                param.itemPath = data.ProductImagePath;
                param.price = data.Price.ToCommaSeparatedStringI(3);
                results[i] = param;
            }
            return results;
        }

        /// <summary>
        /// Builds card pack rows. Normal and material packs show as normal without reflection, and
        /// premium packs as reflection and not normal. Any other PaymentType leaves both flags
        /// unset here. packIndex carries the item's Index, as on the confirm popup.
        /// </summary>
        private CardPackStoreItem.Param[] GetCardPackParams() {
            int count = CardStoreControl.DisplayList.Count;
            if(count <= 0) {
                return null;
            }
            var results = new CardPackStoreItem.Param[count];
            for(int i = 0; i < count; i+=1) {
                CardStoreControl.Data data = CardStoreControl.DisplayList[i];
                var param = new CardPackStoreItem.Param();
                param.itemPath = data.ProductImagePath;
                param.price = data.Price.ToCommaSeparatedStringI(3);
                switch(data.PaymentType) {
                    case client.model.type.ItemCategory.CARD_PACK_NORMAL:
                    case client.model.type.ItemCategory.CARD_PACK_MATERIAL : {
                        param.isNormal = true;
                        param.isReflection = false;
                    } break;
                    case client.model.type.ItemCategory.CARD_PACK_PREMIUM : {
                        param.isNormal = false;
                        param.isReflection = true;
                    } break;
                }
                param.packIndex = data.Index;
                results[i] = param;
            }
            return results;
        }

        // 保持クリスタル
        private InvenExpandStoreItem.Param GetInvenExpandParam() {
            // Returns a single param, since this tab shows one product at a time. DisplayCount of
            // zero or less returns null. The cap is detected by Find returning null for the user's
            // count, whereas OnBuyInvenExpand tests the count arithmetic; both fall back to First.
            int count = CardInvenExpandStoreControl.DisplayCount;
            if(count <= 0) {
                return null;
            }
            InvenExpandStoreItem.Param param = new InvenExpandStoreItem.Param();
            // データ取得(保持クリスタル順に取得し、取得出来なければ最後のデータのみ超過分として返す)
            CardInvenExpandStoreControl.Data data = CardInvenExpandStoreControl.Find(UserControl.CardInvenExpandCount);
            // A found product fills price; the fallback fills priceMax with a fixed locale text
            // and sets isPriceMax, leaving price unset.
            if(data != null) {
                param.itemPath = data.ProductImagePath;
                param.isPriceMax = false;
                param.price = data.Price.ToCommaSeparatedStringI(3);
            } else {
                param.itemPath = CardInvenExpandStoreControl.First.ProductImagePath;
                param.isPriceMax = true;
                param.priceMax = LocaleControl.GetString(60103001); 
            }
            return param;
        }

        // ダルコインショッピングのアイテムパラメータ取得
        private FenmevanCoinStoreItem.Param[] GetFenmevanCoinParams() {
            int count = FenmevanCoinStoreControl.DisplayList.Count;
            if(count <= 0) {
                return null;
            }
            var results = new FenmevanCoinStoreItem.Param[count];
            for(int i = 0; i < count; i+=1) {
                FenmevanCoinStoreControl.Data data = FenmevanCoinStoreControl.DisplayList[i];
                if(data != null) {
                    var param = new FenmevanCoinStoreItem.Param();
                    param.itemPath = data.ProductImagePath;
                    param.price = data.Price.ToCommaSeparatedStringI(3);
                    param.isTimeLimit = data.IsTimeLimit;
                    param.timeLimitHeader = LocaleControl.GetString(62503010);
                    switch(data.ItemType) {
                        case FenmevanCoinStoreControl.SpecialItemType.THEME_CHANGER: {
                            // Theme changer stock comes straight from UserControl; holding one or
                            // more enables use.
                            if(UserControl.ThemeChanger >= 1) {
                                param.isUse = true;
                            } else {
                                param.isUse = false;
                            }
                            param.count = UserControl.ThemeChanger;
                        } break;
                        case FenmevanCoinStoreControl.SpecialItemType.MATERIAL_CARD: {
                            // Material card stock is counted in the inventory by ItemDetailCode
                            // narrowed to short.
                            int count2 = InventoryControl.GetMaterialCardCount((short)data.ItemDetailCode);
                            param.count = count2;
                            if(count2 > 0 ) {
                                param.isUse = true;
                            } else {
                                param.isUse = false;
                            }
                        } break;
                        case FenmevanCoinStoreControl.SpecialItemType.SELECT_CARD: {
                            // Select-card stock is a long from UserControl, narrowed to int for
                            // display, while isUse tests the long value. OpenSelectCard lowers
                            // this count after each confirmed choice.
                            long count2 = UserControl.FindSelectCardCount(data.ItemDetailCode);
                            param.count = (int)count2;
                            if(count2 > 0) {
                                param.isUse = true;
                            } else {
                                param.isUse = false;
                            }
                        } break;
                    }
                    results[i] = param;
                }
            }
            return results;
        }
    }
}
