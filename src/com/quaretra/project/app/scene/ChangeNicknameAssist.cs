/*
 * Runs the nickname change flow: an input popup checks the typed name as it changes, a valid
 * confirm asks the server whether the name is acceptable, a confirm popup may require diamonds,
 * and then the change itself is requested. A captured local isValid links the live check to the
 * confirm step. The input popup is hidden while server calls run, and it is either finished with
 * pop.Ok() or shown again empty. The caller gets the outcome through CompleteCallback when the
 * input popup closes.
 */
using UnityEngine;
using Ext.String;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;

namespace com.quaretra.project.app.scene
{
    public class ChangeNicknameAssist
    {
        /// <summary>
        /// Receives whether the change went through and a nickname: the popup's entered text on OK,
        /// or the nickname passed to Open on any other button.
        /// </summary>
        public delegate void CompleteCallback(bool isOk, string nickname);

        /// <summary>
        /// Start sets it and Complete clears it after the call, so one Start reports to its caller
        /// at most once.
        /// </summary>
        private CompleteCallback completeCallback = null;

        private string prevNickname = string.Empty;

        /// <summary>
        /// Single shared instance. Open creates it on first use and reuses it until Close drops it.
        /// Each Open replaces the pending callback through Start.
        /// </summary>
        private static ChangeNicknameAssist Instance = null;

        public static void Open(string nickname, CompleteCallback callback = null)
        {
            if (Instance == null)
            {
                Instance = new ChangeNicknameAssist();
            }

            Instance.Start(nickname, callback);
        }

        public static void Close()
        {
            Instance = null;
        }

        /// <summary>
        /// Invokes the stored callback if there is one, then clears it so later calls do nothing.
        /// </summary>
        private void Complete(bool isOk, string nickname)
        {
            if (completeCallback != null)
            {
                completeCallback(isOk, nickname);
            }

            completeCallback = null;
        }

        private void Start(string nickname, CompleteCallback callback)
        {
            completeCallback = callback;

            this.prevNickname = nickname;


            // Builds the input popup settings. Every visible string comes from LocaleControl by
            // StringTable id.
            var param = new InputPopup.Params();

            param.icon = LocaleControl.GetString(StringTable.ID.Popup_input_title_icon_change_nickname);
            param.title = LocaleControl.GetString(StringTable.ID.Popup_input_title_message_change_nickname);
            param.message = LocaleControl.GetString(StringTable.ID.Popup_input_content_message_change_nickname);
            // The OK label depends on UserControl.NicknameChanger. Above zero picks the plain
            // change label; zero or less picks the with_gem label. The confirm popup repeats the
            // same choice.
            param.btnOkText = LocaleControl.GetString(UserControl.NicknameChanger > 0 ? StringTable.ID.Popup_input_btn_change_nickname : StringTable.ID.Popup_input_btn_change_nickname_with_gem);
            param.btnCancelText = LocaleControl.GetString(StringTable.ID.Popup_input_btn_cancel_change_nickname);
            param.isAutoDisableIfEmpty = true;

            int minLength = LoginControl.NicknameMinLength;
            int maxLength = LoginControl.NicknameMaxLength;

            // One input field. Typing is capped at the maximum nickname length, the field starts
            // empty, and the current nickname shows only as placeholder text.
            param.defaultInputValues = new InputPopup.DefaultInput[]
            {
                new InputPopup.DefaultInput()
                {
                    characterLimit = maxLength,
                    text = string.Empty,
                    placeHolder = nickname
                }
            };


            // Shared between the update callback, which sets it, and tryConfirmCallback, which
            // reads it. It reflects the last text that was checked.
            bool isValid = false;
            param.updateCallback = new System.Action<InputPopup, string>[]
            {
                (pop, str) =>
                {
                    // With no Verify object the check is skipped, and isValid and the OK button
                    // keep their previous state.
                    var verify = pop.Verify;
                    if (verify == null)
                    {
                        return;
                    }

                    // Reset first so that every branch except the last leaves OK disabled. Checks
                    // run in order: empty, then length, then space. For example, 'ab cd' can pass
                    // the length check but still fails on the space and shows the space error.
                    isValid = false;

                    if (string.IsNullOrEmpty(str)) // 아무 입력이 없는 경우
                    {
                        pop.VerifyString = string.Empty;
                    }
                    else if (str.IsValidLength(minLength, maxLength) == false)
                    {
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.InputError_WrongLength);
                    }
                    else if (str.Contains(" "))
                    {
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.InputError_SpaceCharacter);
                    }
                    else
                    {
                        pop.VerifyString = string.Empty;
                        isValid = true;
                    }

                    pop.BtnOkEnable = isValid;
                }
            };

            // When editing ends, the text is run through InputControl.Filtering and written back,
            // so the later server steps read the filtered nickname.
            param.endEditCallback = new System.Action<InputPopup, string>[]
            {  
                (pop, str) =>
                {
                    pop.InputString = InputControl.Filtering(str);
                }
            };

            // Valid text hands control to RequestValidNickname and returns false. That method
            // hides this popup and later either calls pop.Ok() or shows it again. Invalid text
            // returns true.
            param.tryConfirmCallback = (pop) =>
            {
                if (isValid)
                {
                    RequestValidNickname(pop);
                    return false;
                }

                return true;
            };


            // On OK the entered nickname is reported as success. Any other button reports failure
            // with the nickname that was passed to Open.
            ViewControl.OpenPopup
            (
                "System/Popup_Input_2Btn",
                param,
                (pop, btn) =>
                {
                    if (btn.isOk)
                    {
                        InputPopup ipop = (InputPopup)pop;
                        Complete(true, ipop.InputString);
                    }
                    else
                    {
                        Complete(false, nickname);
                    }
                }
            );
        }

        /// <summary>
        /// Hides the input popup and asks the server whether the entered nickname is acceptable
        /// before any change is requested.
        /// </summary>
        void RequestValidNickname(InputPopup pop)
        {
            pop.Hide();
            LoadingIndicator.Active();

            
            UserControl.ValidNickname(pop.InputString, (result) =>
            {
                // The loading indicator is closed before every result branch runs.
                LoadingIndicator.Complete();
                
                switch (result)
                {
                case API_RESULT.Ok:
                    // An accepted name goes on to the confirm popup. If the change then succeeds,
                    // pop.Ok() finishes the input popup; otherwise the popup reappears with empty
                    // input.
                    OpenConfirmPopup(pop.InputString, (isSucceed) =>
                    {
                        if (isSucceed) pop.Ok();
                        else
                        {
                            pop.Show();
                            pop.InputString = string.Empty;
                        }
                    });
                
                    break;
                
                // Duplicated and rejected names show a notice. The popup's result is then cleared,
                // the popup is shown again and its input emptied so a new name can be typed.
                case API_RESULT.Duplicated:
                    OpenDuplicatedPopup(pop.InputString, () =>
                    {
                        pop.GetResult().Clear();
                        pop.Show();

                        pop.InputString = string.Empty;
                    });
                
                    break;
                
                case API_RESULT.BadNickname:
                    OpenBadNicknamePopup(() =>
                    {
                        pop.GetResult().Clear();
                        pop.Show();
                        
                        pop.InputString = string.Empty;
                    });
                
                    break;
                
                // NotLogin and any other result are passed as an int code to ApiExceptControl, and
                // the input popup is not shown again here.
                case API_RESULT.NotLogin:
                default:
                    ApiExceptControl.Except((int)result);
                    break;
                }
            });
        }

        /// <summary>
        /// Asks the user to confirm the name, shown between two localized text parts. The callback
        /// gets true only when the server change succeeds; every other way out gives false.
        /// </summary>
        private void OpenConfirmPopup(string name, System.Action<bool> callback)
        {
            var param = new Popup.Params();

            param.icon = LocaleControl.GetString(StringTable.ID.Popup_confirm_title_icon_change_nickname);
            param.title = LocaleControl.GetString(StringTable.ID.Popup_confirm_title_message_change_nickname);
            param.messageList = new string[]
            {
                LocaleControl.GetString(StringTable.ID.Popup_confirm_content_message_change_nickname_1),
                name,
                LocaleControl.GetString(StringTable.ID.Popup_confirm_content_message_change_nickname_2)
            };
            
            param.btnOkText = LocaleControl.GetString(UserControl.NicknameChanger > 0 ? StringTable.ID.Popup_confirm_btn_change_nickname : StringTable.ID.Popup_confirm_btn_change_nickname_with_gem);
            param.btnCancelText = LocaleControl.GetString(StringTable.ID.Popup_confirm_btn_cancel_change_nickname);
            
            ViewControl.OpenPopup
            (
                "System/Popup_Confirm_2Btn",
                param,
                (popup, btn) =>
                {
                    if (btn.isOk)
                    {
                        // The change proceeds when a free change remains or the diamond cost is
                        // within the diamonds held. For example, NicknameChanger 0, cost 100 and
                        // Diamond 80 fails this check and opens the shortage flow.
                        if (UserControl.NicknameChanger > 0
                        ||  UserControl.NicknameChangeDiamondCost <= UserControl.Diamond)
                        {
                            RequsetChangeNickname(name, callback);
                        }
                        else // 보유 재화 부족
                        {
                            // Shortage path: logs a tracking event, opens the diamond store, and
                            // reports false when the store closes. That false makes the caller
                            // show the input popup again.
                            ViewControl.OpenDiamondShortagePopup(() =>
                            {
                                TrackingControl.TrackEvent("04_flow", "shopDiamond", "lackDiamond");
                                
                                StoreAssist.Open(StorePopup.TYPE.Diamond, ()=>
                                {
                                    if (callback != null) callback(false);
                                });
                            });
                        }
                        
                    }
                    else if (callback != null)
                    {
                        // Cancel also reports false, which brings the input popup back in
                        // RequestValidNickname.
                        callback(false);
                    }
                }
            );
        }


        /// <summary>
        /// Sends the actual change request. Ok reports true. Duplicated or rejected names report
        /// false after their notice. Other results go to ApiExceptControl and the callback is not
        /// called.
        /// </summary>
        private void RequsetChangeNickname(string name, System.Action<bool> callback)
        {
            LoadingIndicator.Active();

            UserControl.ChangeNickname(name, (result) =>
            {
                LoadingIndicator.Complete();
                
                switch(result)
                {
                    case API_RESULT.Ok:
                        if (callback != null) callback(true);
                        break;

                    case API_RESULT.Duplicated:
                        OpenDuplicatedPopup(name, () =>
                        {
                            if (callback != null) callback(false);
                        });
                        break;

                    case API_RESULT.BadNickname:
                        OpenBadNicknamePopup(() =>
                        {
                            if (callback != null) callback(false);
                        });
                        break;

                    case API_RESULT.NotLogin:
                    default:
                        ApiExceptControl.Except((int)result);
                        break;
                }
            });
        }


        /// <summary>
        /// One-button notice with the nickname placed before the localized duplicated text. The
        /// callback runs whichever button closes it.
        /// </summary>
        private Popup OpenDuplicatedPopup(string nickname, System.Action callback)
        {
            var param = new Popup.Params();

            param.icon = LocaleControl.GetString(StringTable.ID.Popup_notice_title_icon_duplicated);
            param.title = LocaleControl.GetString(StringTable.ID.Popup_notice_title_message_duplicated);
            param.message = string.Format("{0} {1}", nickname, LocaleControl.GetString(StringTable.ID.Popup_notice_content_message_duplicated_2));

            param.btnOkText = LocaleControl.GetString(StringTable.ID.Popup_notice_btn_duplicated);

            return ViewControl.OpenPopup
            (
                "System/Popup_Notice_1Btn",
                param,
                (pop, btn) =>
                {
                    if (callback != null) callback();
                }
            );
        }

        /// <summary>
        /// Uses the same icon, title and button strings as the duplicated notice, with a different
        /// message id and no nickname in the text.
        /// </summary>
        private Popup OpenBadNicknamePopup(System.Action callback)
        {
            var param = new Popup.Params();

            param.icon = LocaleControl.GetString(StringTable.ID.Popup_notice_title_icon_duplicated);
            param.title = LocaleControl.GetString(StringTable.ID.Popup_notice_title_message_duplicated);
            param.message = LocaleControl.GetString(StringTable.ID.Popup_notice_content_message_duplicated_1);

            param.btnOkText = LocaleControl.GetString(StringTable.ID.Popup_notice_btn_duplicated);

            return ViewControl.OpenPopup
            (
                "System/Popup_Notice_1Btn",
                param,
                (pop, btn) =>
                {
                    if (callback != null) callback();
                }
            );
        }
    }
}
