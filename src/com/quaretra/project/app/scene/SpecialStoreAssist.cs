/*
 * Shows special-store offer popups one after another. Open stores a completion callback and runs
 * either Start or TestStart. Start takes the offer list from SpecialStoreControl, checks with
 * StoreControl that the popup store is available, then runs a coroutine that opens each available
 * offer and waits frame by frame until it closes. TestStart does the same for the single entry
 * found by Find(0). Both coroutines stop without completing once Close clears the static instance.
 * A successful purchase is tracked, marks the offer unavailable and, for non-regular members,
 * opens the sign-up flow before the offer popup closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ext.Async;
using Ext.Unity3D.Cdn;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;

namespace com.quaretra.project.app.scene
{
    public class SpecialStoreAssist
    {
        public delegate void CompleteCallback();
        private CompleteCallback completeCallback = null;

        public SpecialStoreAssist() { }

        #region Instance

        /// <summary>
        /// Both coroutines check this reference through their CancellableSignal, so Close acts as
        /// their cancel switch.
        /// </summary>
        private static SpecialStoreAssist Instance = null;

        public static void Open(CompleteCallback callback = null, bool isTest = false)
        {
            if (Instance == null)
            {
                Instance = new SpecialStoreAssist();
            }

            // Set before choosing a path, so test runs report completion through the same
            // callback.
            Instance.completeCallback = callback;

            if(isTest == true)
            {
                Instance.TestStart();
            }
            else
            {
                Instance.Start();
            }
        }

        public static void Close() { Instance = null; }

        #endregion

        #region [ Local Implement ]

        private void Complete()
        {
            CompleteCallback callback = completeCallback;
            if (callback != null)
            {
                callback();
            }
            completeCallback = null;
        }

        private void Start()
        {
            List<SpecialStoreControl.Data> dataList = SpecialStoreControl.GetDataList();
            // A null or empty list completes at once, with no tracking call and no store check.
            if (dataList == null || dataList.Count <= 0)
            {
                Complete();
                return;
            }

            TrackingControl.FirstTimeExperience("PopupStore");

            StoreControl.IsAvailablePopupStore(dataList, (result) => {
                // For any result other than Ok, it returns without starting the task and without
                // calling Complete.
                if(result != API_RESULT.Ok) return;
                CoroutineTaskManager.AddTask(OnTask(new CancellableSignal(() => { return Instance == null; }), dataList));
            });
        }

        /// <summary>
        /// Handles offers in list order, one at a time. isWait is recreated for each item, and only
        /// the popup's close callback clears it. Unavailable items are skipped without a frame
        /// wait. Example: with three offers where the second is unavailable, popups one and three
        /// are shown in turn, then Complete runs. Closing an offer also adds one to its DayCount
        /// and resets ActionCount to 0.
        /// </summary>
        private IEnumerator OnTask(CancellableSignal signal, List<SpecialStoreControl.Data> dataList)
        {
            // One yield instruction object is reused for every wait.
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            foreach (SpecialStoreControl.Data data in dataList)
            {
                bool isWait = true;
                if (data.IsAvailable == true)
                {
                    OpenSpecialStorePopup(data, () => {
                        isWait = false;
                        data.DayCount += 1;
                        data.ActionCount = 0;
                    });
                }
                else
                {
                    isWait = false;
                }

                while (isWait == true)
                {
                    yield return wfef;
                    // Checked after each frame. Cancelling ends the coroutine before Complete, so
                    // the callback does not run.
                    if (CancellableSignal.IsCanceled(signal)) yield break;
                }
            }

            Complete();
        }

        private void TestStart()
        {
            CoroutineTaskManager.AddTask(OnTestTask(new CancellableSignal(() => { return Instance == null; })));
        }

        private IEnumerator OnTestTask(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            bool isWait = true;

            SpecialStoreControl.Data data = SpecialStoreControl.Find(0);
            OpenSpecialStorePopup(data, () => {
                isWait = false;
                data.DayCount += 1;
                data.ActionCount = 0;
            });

            while (isWait == true)
            {
                yield return wfef;
                if (CancellableSignal.IsCanceled(signal)) yield break;
            }

            Complete();
        }

        /// <summary>
        /// Preloads the product image behind the loading indicator and builds the popup only once
        /// the texture is ready. The callback runs when the offer popup closes, whatever the
        /// button, and this is what releases the coroutine's wait.
        /// </summary>
        private void OpenSpecialStorePopup(SpecialStoreControl.Data data, System.Action callback)
        {
            List<WWWFile.DownloadPath> downloadPathList = new List<WWWFile.DownloadPath>();
            downloadPathList.Add(data.ProductImagePath);

            LoadingIndicator.Active();
            AssetControl.PreloadTexture(downloadPathList, () => {
                LoadingIndicator.Complete();

                SpecialStorePopup.Params popParam = new SpecialStorePopup.Params();
                popParam.icon = LocaleControl.GetString(127211001);
                popParam.title = data.Subject;
                popParam.message = data.Description;
                popParam.btnOkText = LocaleControl.GetString(127214001);
                popParam.itemParam = new SpecialStoreItem.Param();
                popParam.itemParam.imagePath = data.ProductImagePath;
                StoreControl.GetLocalizedPriceString(data.Sku, data.Price, out popParam.itemParam.priceSymbol, out popParam.itemParam.price);

                // The offer popup is hidden while the detail text is open and shown again when
                // that closes.
                popParam.detailClickedCallback = (pop) => {
                    SoundFx.Play(AssetControl.SOUND_SELECT);
                    pop.Hide();
                    ViewControl.OpenStoreDetailPopup(data.DetailDescription, () => {
                        pop.Show();
                    });
                };

                popParam.buyClickedCallback = (storePopup) => {
                    storePopup.Hide();
                    // The third callback fills the buy popup's price and detail action. The last
                    // one handles its button: Ok starts the purchase, any other button reshows the
                    // offer popup.
                    ViewControl.OpenStoreBuyPopup(StoreBuyPopup.TYPE.Special, data.ProductImagePath, false, (extraParam) => {
                        StoreControl.GetLocalizedPriceString(data.Sku, data.Price, out extraParam.priceSymbol, out extraParam.price);
                        extraParam.detailClickedCallback = (pop) => {
                            SoundFx.Play(AssetControl.SOUND_SELECT);
                            pop.Hide();
                            ViewControl.OpenStoreDetailPopup(data.DetailDescription, () => {
                                pop.Show();
                            });
                        };
                    }, (pop, btn) => {
                        if(btn.isOk == true)
                        {
                            LoadingIndicator.Active();
                            StoreControl.BuySpecial(data, (result, responseCode, provideList, events, transactionId, skuDetail, purchaseData, dataSignature) => {
                                LoadingIndicator.Complete();

                                if(result == StoreControl.IAP_RESULT.Ok)
                                {
                                    string analyticsEvent = string.Format("{0}_buy", data.AnalyticsData);
                                    TrackingControl.TrackEvent("01_economy", "10_popupStore", null, null, analyticsEvent, 1);
                                    TrackingControl.TrackPurchase(data.Sku, data.AnalyticsData, data.CurrencyCode, data.Price, data.Quantity, transactionId, skuDetail, purchaseData, dataSignature);
                                    TrackingBusinessControl.SendProvideList(provideList, "event", data.AnalyticsData);
                                    // Only a successful purchase clears IsAvailable, so a later
                                    // run of OnTask skips this offer.
                                    data.IsAvailable = false; // 사든됨.
                                }

                                // Called for every purchase result, so failures also reach the
                                // result popup.
                                DoBuyIAPResult(storePopup, result, responseCode, provideList);
                            });
                        }
                        else
                        {
                            storePopup.Show();
                        }
                    });
                };

                popParam.warningConfirmCallback = (storePopup) => {
                    OpenWarningPopup(storePopup);
                };

                string analyticsEvnet = string.Format("{0}_open", data.AnalyticsData);
                TrackingControl.TrackEvent("01_economy", "10_popupStore", "event", null, analyticsEvnet, 1);
                ViewControl.OpenPopup("Custom/Popup_Store_Special", popParam, (pop, btn) => {
                    if(callback != null) callback();
                });
            });
        }

        /// <summary>
        /// Hides the offer popup under the warning. The offer popup is always shown again; on Ok it
        /// is then closed, which ends the offer.
        /// </summary>
        private void OpenWarningPopup(SpecialStorePopup storePopup)
        {
            Popup.Params popParam = new Popup.Params();
            popParam.icon = LocaleControl.GetString(127221001);
            popParam.title = LocaleControl.GetString(127222001);
            popParam.messageList = new string[] { 
                LocaleControl.GetString(127223001),
                LocaleControl.GetString(127223002)
            };
            popParam.btnOkText = LocaleControl.GetString(127224001);
            popParam.btnCancelText = LocaleControl.GetString(127224002);

            storePopup.Hide();
            ViewControl.OpenPopup("Custom/Popup_Store_Special_Warning", popParam, (pop, btn) => {
                storePopup.Show();
                if(btn.isOk == true)
                {
                    storePopup.Close();
                }
            });
        }

        /// <summary>
        /// Plays the purchase-done popup, then the result popup. On Ok, a non-regular member goes
        /// through SignUpAssist first, and the offer popup closes whether sign-up succeeded or not.
        /// A regular member's offer popup just closes. On failure the offer popup is only reshown,
        /// so another attempt is possible. isCard is passed through to PlayPurchaseDonePopup and
        /// defaults to false.
        /// </summary>
        private void DoBuyIAPResult(Popup popup, StoreControl.IAP_RESULT result, int responseCode, List<ProvideControl.Data> provideList, bool isCard = false)
        {
            ViewControl.PlayPurchaseDonePopup(provideList, (use) =>
            {
                ViewControl.OpenInAppPurchaseResultPopup(result, responseCode, (isOk) =>
                {
                    if (result == StoreControl.IAP_RESULT.Ok)
                    {
                        if (LoginControl.IsRegularMember == false)
                        {
                            popup.Hide();
                            SignUpAssist.Open((isSignUp) => {
                                popup.Show();
                                popup.Close();
                            });
                        }
                        else
                        {
                            popup.Show();
                            popup.Close();
                        }
                    }
                    else
                    {
                        popup.Show();
                    }
                });
            }, isCard);
        }

        #endregion
    }
}
