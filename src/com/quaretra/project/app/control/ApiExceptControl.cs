/*
 * Turns failed API responses from the network client into popups and recovery steps. Open
 * registers Except as the client's exception handler, and Close removes it. Except passes
 * successful or flagged responses back to the request's callback. Otherwise it maps the error code
 * to a retry popup, a token refresh followed by a retry, an app reset, or the request's own
 * callback. Popup callbacks go through WrappedCallback, which pauses the client until a button is
 * handled, and unknown codes end in the generic failure popup of the int overload of Except.
 */
namespace com.quaretra.project.app.control
{
    using Ext.Collection.AntiGC;
    using com.quaretra.project.app.view;
    using com.quaretra.project.app.view.popup;
    using com.quaretra.project.client;
    using com.quaretra.project.client.api;

    public static class ApiExceptControl
    {
        /// <summary>
        /// When this bit is set in a handler's externalOptionFlag, Except sends even a failed
        /// response straight to the request's callback with no popup.
        /// </summary>
        public const int FLAG_IGNORE = 0x00000001;

        const string CLASSNAME = "ApiExceptControl";

        /// <summary>
        /// Collects each distinct negative code Except receives, adding it once; nothing in this
        /// class reads it back.
        /// </summary>
        public static FastValueArray<int> SendErrorDuplicated = new FastValueArray<int>(32);

        public static bool IsOpened { get; private set; }

        /// <summary>
        /// Close runs first so Except is never registered twice with Client when Open is called
        /// again.
        /// </summary>
        public static void Open()
        {
            Close();

            IsOpened = true;

            Client.registExceptionHandler(Except);
        }

        public static void Close()
        {
            // Unregistering only while open lets Close be called repeatedly.
            if (IsOpened)
            {
                IsOpened = false;

                Client.unregistExceptionHandler(Except);
            }
        }

        public static void Except(Client.NetworkHandler handle)
        {
            // A code of zero or more counts as success and goes to the request's own callback, as
            // does any code when FLAG_IGNORE is set.
            if (0 <= handle.code || (FLAG_IGNORE & handle.externalOptionFlag) != 0)
            {
                if (handle.request.callback != null)
                {
                    handle.request.callback(handle);
                }

                return;
            }

            if (!SendErrorDuplicated.Contains(handle.code))
            {
                SendErrorDuplicated.Add(handle.code);
            }

            switch (handle.code)
            {
                #region Http Error
                case Client.NetworkHandler.ERROR_HTTP:
                {
                    // OK shows the loading indicator and retries the same request, and any other
                    // button resets the app; the network failure cases below make the same choice.
                    ViewControl.OpenHttpErrorPopup(handle.httpErrorStatus, WrappedCallback((pop, btn) =>
                    {
                        if (btn.isOk)
                        {
                            LoadingIndicator.Active();

                            Client.instance.requestRetry(handle);
                        }
                        else
                        {
                            SystemControl.Reset();
                        }
                    }));
                    break;
                }
                #endregion
                #region Excute Failed
                case Client.NetworkHandler.ERROR_WWW_REQUEST_FAIL:
                case Client.NetworkHandler.ERROR_WWW_TIMEOUT:
                case Client.NetworkHandler.ERROR_NETWORK_NOTAVAILABLE:
                {
                    ViewControl.OpenNetworkFailedPopup(handle.code, WrappedCallback((pop, btn) =>
                    {
                        if (btn.isOk)
                        {
                            LoadingIndicator.Active();

                            Client.instance.requestRetry(handle);
                        }
                        else
                        {
                            SystemControl.Reset();
                        }
                    }), null);
                    break;
                }
                #endregion
                #region Update Asset
                case ApiCore.ERROR_MASTERDATA_VERSION:
                {
                    ViewControl.OpenAssetDataUpdatedPopup(WrappedCallback((pop, btn) =>
                    {
                        SystemControl.Reset();
                    }));
                    break;
                }
                #endregion
                #region Update Client
                case ApiCore.ERROR_APP_VERSION:
                {
                    // No callback is passed, so unlike the other popups this one does not pause
                    // the client.
                    ViewControl.OpenClientUpdatedPopup();
                    break;
                }
                #endregion
                #region Update Token
                case ApiCore.ERROR_ACCESS_TOKEN:
                {
                    // The old token is captured before the refresh so the retry can find it among
                    // the request's parameters after Client.accessToken changes.
                    var oldAccessToken = Client.accessToken;

                    LoginControl.UpdateAccessToken((result) =>
                    {
                        if (oldAccessToken != null && handle.request != null && handle.request.paramz != null)
                        {
                            var paramz = handle.request.paramz;

                            // Only the first string parameter equal to the old token is swapped,
                            // e.g. paramz {"abc", 5} with old token "abc" becomes {new token, 5};
                            // the request is retried whether or not a match was found.
                            for (int discover = 0; discover < paramz.Length; ++discover)
                            {
                                var paramData = paramz[discover];

                                if (paramData != null && paramData is string)
                                {
                                    var str = (string)paramData;

                                    if (str == oldAccessToken)
                                    {
                                        paramz[discover] = Client.accessToken;

                                        break;
                                    }
                                }
                            }
                        }

                        Client.instance.requestRetry(handle);
                    });
                    break;
                }
                #endregion
                #region Duplicated  Login Error
                case ApiCore.ERROR_LOGIN_OVERLAP:
                {
                    // Any button clears the stored account and then resets the app.
                    ViewControl.OpenDuplicateLoginPopup(WrappedCallback((pop, btn) =>
                    {
                        LoginControl.ClearAccount();
                        SystemControl.Reset();
                    }));
                    break;
                }
                #endregion
                #region etc
                // Errors in this list are left for the request's own callback to handle, with no
                // popup from this class.
                case ApiCore.ERROR_LOGIN_DATA:
                case ApiCore.ERROR_LOGIN_ADUID_AData:
                case ApiCore.ERROR_LOGIN_ADUID:
                case ApiCore.ERROR_LOGIN_AType:
                case ApiCore.ERROR_LOGIN_LuId:
                case ApiCore.ERROR_LOGIN_LData:
                case ApiCore.ERROR_LOGIN_LData2:
                case ApiCore.ERROR_LOGIN_LData3:
                case ApiCore.ERROR_LOGIN_DUPLICATE:
                case ApiCore.ERROR_USER_GNAME_GUID:
                case ApiCore.ERROR_SEND_USER_GNAME_MIN:
                case ApiCore.ERROR_SEND_USER_GNAME_FILTERED:
                case ApiCore.ERROR_SEND_USER_GNAME_MAX:
                case ApiCore.ERROR_SEND_USER_GNAME_ERROR:
                case ApiCore.ERROR_SEND_USER_GNAME_USED:
                case ApiCore.ERROR_TOBE_ADMINISTRATOR:
                case ApiCore.ERROR_STAGE_NEXT:
                case ApiCore.ERROR_FRIEND_LIMITED:
                case ApiCore.ERROR_FRIEND_EXIST_SEND_T:
                case ApiCore.ERROR_LEGION_NAME_MIN:
                case ApiCore.ERROR_LEGION_NAME_FILTERED:
                case ApiCore.ERROR_LEGION_NAME_MAX:
                case ApiCore.ERROR_LEGION_NAME_ERROR:
                case ApiCore.ERROR_LEGION_NAME_USED:
                case ApiCore.ERROR_LEGION_JOIN_ALREADY:
                case ApiCore.ERROR_LEGION_RANK_HUMAN_FEW:
                case ApiCore.ERROR_LEGION_GUID:
                case ApiCore.ERROR_CARD_MARKET_PRICE_MIN:
                case ApiCore.ERROR_CARD_MARKET_PRICE_MAX:
                case ApiCore.ERROR_MAIL_CONTENT_MIN:
                case ApiCore.ERROR_MAIL_CONTENT_MAX:
                case ApiCore.ERROR_REFRESHED_SERVER:
                case ApiCore.ERROR_BUY_VIP:
                case ApiCore.ERROR_BUY_VIP_EXPIRE:
                case ApiCore.ERROR_LOGIN_ADUID_AData_CODE:
                {
                    if (handle.request.callback != null)
                    {
                        handle.request.callback(handle);
                    }
                    break;
                }
                #endregion
                default:
                {
                    // Unlisted codes show the generic failure popup of the int overload.
                    Except(handle.code);
                    break;
                }
            }
        }

        private static Popup.OnResultCallback WrappedCallback(Popup.OnResultCallback callback)
        {
            // The client is paused when the wrapper is built, which is when the popup call's
            // arguments are evaluated, and resumed only after the inner callback returns; a null
            // callback still resumes it.
            Client.instance.pause(true);

            return (pop, btn) =>
            {
                if (callback != null)
                {
                    callback(pop, btn);
                }

                Client.instance.pause(false);
            };
        }

        public static void Except(int code = 0, System.Action customCallback = null)
        {
            // Zero means no code was given, so the client's last recorded error code is shown
            // instead.
            if (code == 0)
            {
                code = Client.NetworkHandler.lastErrorCode;
            }

            ViewControl.OpenNetworkIrreducibleFailedPopup(code, WrappedCallback((pop, btn) =>
            {
                // A custom callback replaces the default reset rather than running before it.
                if (customCallback != null)
                {
                    customCallback();
                }
                else
                {
                    SystemControl.Reset();
                }
            }), null);
        }
    }
}
