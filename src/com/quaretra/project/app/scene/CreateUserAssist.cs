
/*
 * Walks a player through creating an account by chaining popups: a notice, a nickname input with
 * live validation, a confirmation, and then a server request. Open keeps one shared instance and
 * hands the caller's callback to Start, which stores it until Complete reports the outcome once
 * and then clears it. Each step opens the next from inside the previous popup's result callback,
 * so control moves through these callbacks rather than back to the caller. LoginControl.ResetCard
 * decides whether the request signs up a new user or renames an existing one, and every failure
 * popup brings the hidden input popup back with its text cleared.
 */
namespace com.quaretra.project.app.scene
{
    using UnityEngine;
        
    using com.quaretra.project.app.view;
    using com.quaretra.project.app.view.popup;
    using com.quaretra.project.app.control;
    using com.quaretra.project.app.control.contents;
    using com.quaretra.project.app.control.based;
    
    using UnityEngine.UI;

    using System;
    
	public class CreateUserAssist
    {
        /// <summary>
        /// Receives false when the opening notice is closed without OK, and otherwise the OK state
        /// the input popup closes with.
        /// </summary>
        public delegate void CompleteCallback(bool isOk);

        private CompleteCallback completeCallback;

        /// <summary>
        /// Shared across calls to Open: a second Open reuses the same object, and Start replaces
        /// any callback still pending from the first.
        /// </summary>
        static private CreateUserAssist Instance = null;

        static public void Open(CompleteCallback callback = null)
        {
            if (Instance == null)
                Instance = new CreateUserAssist();

            Instance.Start(callback);
        }

        static public void Close()
        {
            // Only drops the shared reference; popups already open keep their closures over the
            // old instance and can still call Complete on it.
            Instance = null;
        }

        public void Start(CompleteCallback callback)
        {
            // Kept until Complete runs, so it must be set before any popup result can arrive.
            completeCallback = callback;

            Popup.Params popupParams = new Popup.Params();

            popupParams.icon = LocaleControl.GetString(GameString.ID.UI_20101001);
            popupParams.title = LocaleControl.GetString(GameString.ID.UI_20102001);
            popupParams.message = LocaleControl.GetString(GameString.ID.UI_20103001);
            popupParams.btnOkText = LocaleControl.GetString(GameString.ID.UI_20104001);

            ViewControl.OpenPopup("System/Popup_Notice_1Btn", popupParams,
            (Popup pop, Popup.Result btn) =>
            {
                // Anything but OK on the first notice ends the flow at once with false, and the
                // nickname step is never shown.
                if (btn.isOk == false)
                {
                    Complete(false);
                    return;
                }

                OpenNicknameInputPopup();
            });
        }

        /// <summary>
        /// Invokes the stored callback at most once per Start, because it is cleared right after; a
        /// later call with no new Start does nothing.
        /// </summary>
        void Complete(bool isOk)
        {
            if (completeCallback != null)
                completeCallback(isOk);

            completeCallback = null;
        }
        

        /// <summary>
        /// oldNickname pre-fills the field; Start calls this with the default empty string.
        /// </summary>
        void OpenNicknameInputPopup(string oldNickname = "")
        {
            int minLength = LoginControl.NicknameMinLength;
            int maxLength = LoginControl.NicknameMaxLength;

            InputPopup.Params popupParams = new InputPopup.Params();

            popupParams.icon = LocaleControl.GetString(GameString.ID.UI_21001001);
            popupParams.title = LocaleControl.GetString(GameString.ID.UI_21002001);
            popupParams.message = LocaleControl.GetString(GameString.ID.UI_21003001);
            popupParams.btnOkText = LocaleControl.GetString(GameString.ID.UI_21004001);

            popupParams.isAutoDisableIfEmpty = true;

            popupParams.defaultInputValues = new InputPopup.DefaultInput[]
            {
                new InputPopup.DefaultInput()
                {
                    // The input field itself stops accepting text past maxLength characters.
                    characterLimit = maxLength,
                    text = oldNickname,
                    placeHolder = LocaleControl.GetString(GameString.ID.CH_18031003)
                }
            };

#region VALIDATE_NICKNAME
            // Captured by both the update callback and tryConfirmCallback, so confirming sees the
            // most recent validation; it starts false, so confirming before any update never opens
            // the confirmation.
            bool isValid = false;

            popupParams.updateCallback = new Action<InputPopup, string>[]
            {
                (InputPopup pop, string str) =>
                {
                    Text verify = pop.Verify;

                    // Without a Verify text element the whole check is skipped, leaving isValid
                    // and the OK button as they were.
                    if (verify == null)
                        return;

                    isValid = false;

                    // Checks run in order and the first match wins: empty input clears the
                    // message, then length, then spaces. For example, text that fails the length
                    // check and also contains a space shows only the length message.
                    if (string.IsNullOrEmpty(str))
                    {
                        pop.VerifyString = string.Empty;
                    }
                    else if (Ext.String.StringExtension.IsValidLength(str, minLength, maxLength) == false)
                    {
                        pop.VerifyString = LocaleControl.GetString(GameString.ID.UI_11330301);
                    }
                    else if (str.Contains(" "))
                    {
                        pop.VerifyString = LocaleControl.GetString(GameString.ID.UI_11330302);
                    }
                    else
                    {
                        pop.VerifyString = string.Empty;
                        isValid = true;
                    }

                    // The OK button mirrors the last result, so it is enabled only when the text
                    // passed every check.
                    pop.BtnOkEnable = isValid;
                }
            };
            popupParams.endEditCallback = new Action<InputPopup, string>[]
            {
                (InputPopup pop, string str) =>
                {
                    // Once editing ends, the field's text is replaced with the filtered version of
                    // what was typed.
                    pop.InputString = com.quaretra.project.app.control.contents.InputControl.Filtering(str);
                }
            };
#endregion    // VALIDATE_NICKNAME
            popupParams.tryConfirmCallback = (InputPopup pop) =>
            {
                // When the last validation failed this returns true without opening the
                // confirmation; otherwise it opens the confirmation and returns false.
                if (isValid == false)
                    return true;

                OpenNicknameConfirmPopup(pop);

                return false;
            };

            ViewControl.OpenPopup("System/Popup_Input_1Btn", popupParams,
            (Popup pop, Popup.Result btn) =>
            {
                // Ends the flow with the result this input popup closes with; on success the
                // confirmation step calls inputPopup.Ok() instead of calling Complete itself.
                Complete(btn.isOk);
            });
        }

        private void OpenNicknameConfirmPopup(InputPopup inputPopup)
        {
            // Read once here, so the confirmation text and the server request both use the text as
            // it was when confirming began.
            string nickname = inputPopup.InputString;

            Popup.Params popupParams = new Popup.Params();

            popupParams.icon = LocaleControl.GetString(GameString.ID.UI_20901001);
            popupParams.title = LocaleControl.GetString(GameString.ID.UI_20902001);

            popupParams.btnOkText = LocaleControl.GetString(GameString.ID.UI_20904001);
            popupParams.btnCancelText = LocaleControl.GetString(GameString.ID.UI_20904002);

            popupParams.messageList = new string[]
            {
                LocaleControl.GetString(GameString.ID.UI_20903001),
                nickname,
                LocaleControl.GetString(GameString.ID.UI_20903002)
            };

            // The input popup is hidden, not closed, so every cancel or failure below can bring it
            // back with Show.
            inputPopup.Hide();

            ViewControl.OpenPopup("System/Popup_Confirm_2Btn", popupParams,
            (Popup pop, Popup.Result btn) =>
            {
                if (btn.isOk == false)
                {
                    inputPopup.Show();
                    return;
                }

                // ResetCard selects a nickname change for an existing account instead of a new
                // sign-up; it is cleared only after the change succeeds.
                if (LoginControl.ResetCard)
                {
                    RequestChangeNickname(nickname, (bool isSucceed) =>
                    {
                        if (isSucceed)
                        {
                            // Both success paths reset PlayCount before closing the input popup
                            // with OK.
                            GameControl.PlayCount = 0;
                            LoginControl.ResetCard = false;
                            inputPopup.Ok();
                        }
                        else
                        {
                            inputPopup.Show();
                            // The player returns to an empty field; isValid keeps its last value
                            // until the next update callback runs.
                            inputPopup.InputString = string.Empty;
                        }
                    });
                }
                else
                {
                    RequestSignUp(nickname, (bool isSucceed) =>
                    {
                        if (isSucceed)
                        {
                            GameControl.PlayCount = 0;
                            inputPopup.Ok();
                        }
                        else
                        {
                            inputPopup.Show();
                            inputPopup.InputString = string.Empty;
                        }
                    });
                }
            });
        }

        /// <summary>
        /// retryStep is passed straight to LoginControl.SignUp; within this class it is only ever
        /// called with the default 0.
        /// </summary>
        private void RequestSignUp(string nickname, Action<bool> callback, int retryStep = 0)
        {
            // Each request pairs LoadingIndicator.Active with Complete as the first step of its
            // result callback, before any popup opens.
            LoadingIndicator.Active();

            LoginControl.SignUp(retryStep, nickname, LocaleControl.LanguageCode, (API_RESULT result) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    // AlreadyCreated counts as success just like Ok.
                    case API_RESULT.Ok:
                    case API_RESULT.AlreadyCreated:
                        if (callback != null) callback(true);
                        break;
                    case API_RESULT.Duplicated:
                        // Each failure popup ends by passing false to callback, which brings the
                        // input popup back with cleared text.
                        OpenDuplicatedPopup(nickname, callback);
                        break;
                    case API_RESULT.BadNickname:
                        OpenBadNicknamePopup(callback);
                        break;
                    // Only sign-up handles CreateFailed separately; in the rename path that result
                    // falls to the generic exception popup.
                    case API_RESULT.CreateFailed:
                        OpenCreateFailedPopup(callback);
                        break;
                    default:
                        OpenExceptionPopup(callback);
                        break;
                }
            });
        }

        private void RequestChangeNickname(string nickname, Action<bool> callback)
        {
            LoadingIndicator.Active();

            UserControl.ChangeNickname(nickname, (API_RESULT ret) =>
            {
                LoadingIndicator.Complete();

                switch (ret)
                {
                    case API_RESULT.Ok:
                        // A rename counts as success only if the follow-up rank request also
                        // returns Ok, so the caller waits through both requests.
                        RequestLeagueGetRank(callback);
                        break;
                    case API_RESULT.Duplicated:
                        OpenDuplicatedPopup(nickname, callback);
                        break;
                    case API_RESULT.BadNickname:
                        OpenBadNicknamePopup(callback);
                        break;
                    default:
                        OpenExceptionPopup(callback);
                        break;
                }
            });
        }

        private void RequestLeagueGetRank(Action<bool> callback)
        {
            LoadingIndicator.Active();

            LeagueControl.GetRank((API_RESULT result) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case API_RESULT.Ok:
                        if (callback != null) callback(true);
                        break;
                    default:
                        OpenExceptionPopup(callback);
                        break;
                }
            });
        }

        /// <summary>
        /// Shown when the server reports the nickname as Duplicated, for both sign-up and rename.
        /// </summary>
        private void OpenDuplicatedPopup(string nickname, Action<bool> callback)
        {
            Popup.Params popupParams = new Popup.Params();

            popupParams.icon = LocaleControl.GetString(GameString.ID.UI_12420101);
            popupParams.title = LocaleControl.GetString(GameString.ID.UI_12420201);
            // The nickname comes first, then a space, then the localized text; for example, the
            // nickname Kai gives "Kai " followed by that text.
            popupParams.message = string.Format("{0} {1}", nickname, LocaleControl.GetString(GameString.ID.UI_12420302));
            popupParams.btnOkText = LocaleControl.GetString(GameString.ID.UI_12420401);

            ViewControl.OpenPopup("System/Popup_Notice_1Btn", popupParams,
            (Popup pop, Popup.Result btn) =>
            {
                if (callback != null) callback(false);
            });
        }

        private void OpenBadNicknamePopup(Action<bool> callback)
        {
            Popup.Params popupParams = new Popup.Params();
            
            popupParams.icon = LocaleControl.GetString(GameString.ID.UI_12420101);
            popupParams.title = LocaleControl.GetString(GameString.ID.UI_12420201);
            popupParams.message = LocaleControl.GetString(GameString.ID.UI_12420301);
            popupParams.btnOkText = LocaleControl.GetString(GameString.ID.UI_12420401);

            ViewControl.OpenPopup("System/Popup_Notice_1Btn", popupParams,
            (Popup pop, Popup.Result btn) =>
            {
                if (callback != null) callback(false);
            });
        }

        private void OpenCreateFailedPopup(Action<bool> callback)
        {
            Popup.Params popupParams = new Popup.Params();

            popupParams.icon = LocaleControl.GetString(GameString.ID.UI_12420101);
            popupParams.title = LocaleControl.GetString(GameString.ID.UI_12420201);
            popupParams.message = LocaleControl.GetString(GameString.ID.UI_11031301);
            popupParams.btnOkText = LocaleControl.GetString(GameString.ID.UI_12420401);

            ViewControl.OpenPopup("System/Popup_Notice_1Btn", popupParams,
            (Popup pop, Popup.Result btn) =>
            {
                if (callback != null) callback(false);
            });
        }

        /// <summary>
        /// Unlike the other failure popups, this passes the button result through, so OK reports
        /// true and the other button false.
        /// </summary>
        private void OpenAuthFailedPopup(string nickname, Action<bool> callback)
        {
            Popup.Params popupParams = new Popup.Params();

            popupParams.icon = LocaleControl.GetString(GameString.ID.UI_12420101);
            popupParams.title = LocaleControl.GetString(GameString.ID.UI_12420201);
            popupParams.message = LocaleControl.GetString(GameString.ID.UI_11080302);
            popupParams.btnOkText = LocaleControl.GetString(GameString.ID.UI_11080403);
            popupParams.btnCancelText = LocaleControl.GetString(GameString.ID.UI_11080402);

            ViewControl.OpenPopup("System/Popup_Notice_2Btn", popupParams,
            (Popup pop, Popup.Result btn) =>
            {
                if (callback != null) callback(btn.isOk);
            });
        }

        /// <summary>
        /// Catch-all for any result that the request methods do not handle by name; it always
        /// reports false.
        /// </summary>
        private void OpenExceptionPopup(Action<bool> callback)
        {
            Popup.Params popupParams = new Popup.Params();

            popupParams.icon = LocaleControl.GetString(GameString.ID.UI_12420101);
            popupParams.title = LocaleControl.GetString(GameString.ID.UI_12420201);
            popupParams.message = LocaleControl.GetString(GameString.ID.UI_11080301);
            popupParams.btnOkText = LocaleControl.GetString(GameString.ID.UI_12420401);

            ViewControl.OpenPopup("System/Popup_Notice_1Btn", popupParams,
            (Popup pop, Popup.Result btn) =>
            {
                if (callback != null) callback(false);
            });
        }
    }
}
