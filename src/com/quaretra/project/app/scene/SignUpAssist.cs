/*
 * Runs the account sign-up flow as a single reusable instance: Open creates or reuses it and calls
 * Start with the caller's completion callback. A regular member only sees a one-button notice.
 * Anyone else gets a sign-up popup whose three input fields are checked on every change, and whose
 * confirm action sends the email and password as a local-auth change request. After a successful
 * request, the returned rewards are registered with the card book, and success and reward popups
 * are shown before the popup's Ok is called. Error results show a notice, then reshow the popup
 * and call OnNo. Complete hands the button result to the callback exactly once.
 */
using System.Collections.Generic;
using Ext.String;
using UnityEngine;
using UnityEngine.UI;
using com.quaretra.project.app;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
    public class SignUpAssist
    {
        public delegate void CompleteCallback(bool isOk);
        /// <summary>
        /// One-shot completion callback set by Start. Complete clears it after use, so a second
        /// Complete call reaches no one.
        /// </summary>
        private CompleteCallback _completeCallback = null;

        public SignUpAssist() { }

        #region Instance

        /// <summary>
        /// Shared by Open and Close. Calling Open while a flow is still running reuses this object
        /// and replaces its stored callback.
        /// </summary>
        private static SignUpAssist Instance = null;

        public static void Open(CompleteCallback callback = null)
        {
            if (Instance == null)
            {
                Instance = new SignUpAssist();
            }
            Instance.Start(callback);
        }

        /// <summary>
        /// Only drops the static reference. Popups and server requests already started keep running
        /// and still call back into the old object.
        /// </summary>
        public static void Close() { Instance = null; }

        #endregion

        #region [ Local Implement ]

        private void Complete(bool isOk)
        {
            // Copies the callback to a local, calls it, then clears the field. Any later Complete
            // call, for example from another popup closing, does nothing.
            CompleteCallback callback = _completeCallback;
            if (callback != null)
            {
                callback(isOk);
            }
            _completeCallback = null; 
        }

        private void Start(CompleteCallback callback)
        {
            _completeCallback = callback;

            // Members already registered are not offered sign-up. Their notice's button result is
            // passed straight to Complete.
            if(LoginControl.IsRegularMember == true)
            {
                Popup.Params popParam = new Popup.Params();
                popParam.icon = LocaleControl.GetString(112401001);
                popParam.title = LocaleControl.GetString(112402001);
                popParam.message = LocaleControl.GetString(112403001);
                popParam.btnOkText = LocaleControl.GetString(112404001);

                ViewControl.OpenPopup("System/Popup_Notice_1Btn", popParam, (pop, btn) => { 
                    Complete(btn.isOk);
                });
            }
            else
            {
                OpenSignupPopup();
            }
        }

        private void OpenSignupPopup()
        {
            SignUpPopup.Params popParam = new SignUpPopup.Params();
            popParam.icon = LocaleControl.GetString(110401001);
            popParam.title = LocaleControl.GetString(110402001);
            popParam.giftTitle = LocaleControl.GetString(110403001);
            popParam.saveData = LocaleControl.GetString(110403002);
            popParam.cardPack = LocaleControl.GetString(40105001);
            popParam.description = LocaleControl.GetString(110403004);
            popParam.okText = LocaleControl.GetString(110404001);
            popParam.skipText = LocaleControl.GetString(110404002);

            popParam.inputTitle = LocaleControl.GetString(110503001);
            popParam.headerEmail = LocaleControl.GetString(110503002);
            popParam.headerPassword = LocaleControl.GetString(110503003);
            popParam.headerRetypePassword = LocaleControl.GetString(110503004);
            popParam.nextText = LocaleControl.GetString(110504001);
            popParam.confirmTitle = LocaleControl.GetString(110603001);
            popParam.confirmMessage0 = LocaleControl.GetString(110603002);
            popParam.confirmMessage1 = LocaleControl.GetString(110603003);
            popParam.yesText = LocaleControl.GetString(110604001);
            popParam.noText = LocaleControl.GetString(110604002);
            
            // Set together with the per-field update callbacks below, which decide when the next
            // button becomes interactable.
            popParam.isAutoDisableIfEmpty = true;

            int pwMin = LoginControl.PasswordMinLength;
            int pwMax = LoginControl.PasswordMaxLength;

            // Entries are indexed as the popup's input fields: 0 email, 1 password, 2 retype. The
            // email entry gets a characterLimit of 0, and both password entries are capped at
            // pwMax.
            popParam.defaultInputValues = new InputPopup.DefaultInput[] {
                new InputPopup.DefaultInput
                {
                    characterLimit = 0, text = string.Empty, placeHolder = LocaleControl.GetString(111803001)
                }
                ,
                new InputPopup.DefaultInput
                {
                    characterLimit = pwMax, text = string.Empty, placeHolder = LocaleControl.GetString(111803002)
                }
                ,
                new InputPopup.DefaultInput
                {
                    characterLimit = pwMax, text = string.Empty, placeHolder = LocaleControl.GetString(111803002)
                }
            };

            // Captured by both the update callback and the confirm callback, so the confirm step
            // sees the result of the most recent validation run.
            bool isValid = false;

            System.Action<InputPopup, string> updCallback = (inputPopup, str) => {

                SignUpPopup signupPopup = (SignUpPopup)inputPopup;
                Text uiVerify = signupPopup.Verify;
                // Without a verify label the method returns before touching headers, isValid or
                // the next button, so all three keep their previous state.
                if (uiVerify == null) return;

                InputField email = signupPopup.GetInputField(0);
                InputField password = signupPopup.GetInputField(1);
                InputField reType = signupPopup.GetInputField(2);

                // Headers are reset to grey before each run, so a red mark from an earlier error
                // disappears once that error is fixed.
                signupPopup.HeaderEmail.color = new Color32(180, 180, 180, 255);
                signupPopup.HeaderPassword.color = new Color32(180, 180, 180, 255);
                signupPopup.HeaderRetypePassword.color = new Color32(180, 180, 180, 255);

                isValid = false;
                if(string.IsNullOrEmpty(email.text) == true)
                {
                    // 대기
                    signupPopup.VerifyString = string.Empty;
                }
                else if(email.text.IsValidEmail() == false)
                {
                    signupPopup.VerifyString = LocaleControl.GetString(111703002);
                    signupPopup.HeaderEmail.color = Color.red;
                }
                else if(string.IsNullOrEmpty(password.text) == true || 
                        string.IsNullOrEmpty(reType.text) == true)
                {
                    // 대기
                    signupPopup.VerifyString = string.Empty;
                }
                else if(password.text != reType.text)
                {
                    signupPopup.VerifyString = LocaleControl.GetString(111703003);
                    signupPopup.HeaderPassword.color = Color.red;
                    signupPopup.HeaderRetypePassword.color = Color.red;
                }
                else if(password.text.IsValidLength(pwMin, pwMax) == false ||
                        reType.text.IsValidLength(pwMin, pwMax) == false)
                {
                    signupPopup.VerifyString = LocaleControl.GetString(111703004);
                    signupPopup.HeaderPassword.color = Color.red;
                    signupPopup.HeaderRetypePassword.color = Color.red;
                }
                else
                {
                    signupPopup.VerifyString = string.Empty;
                    isValid = true;
                }

                // The next button follows isValid on every keystroke in any field.
                signupPopup.BtnNext.Interactable = isValid;
            };

            popParam.updateCallback = new System.Action<InputPopup, string>[] { updCallback, updCallback, updCallback };

            // When editing ends, each field's text is replaced by InputControl.Filtering of what
            // was typed. The array position matches the field index.
            popParam.endEditCallback = new System.Action<InputPopup, string>[] { 
                (pop, str) => { pop.SetInputString(0, InputControl.Filtering(str)); } ,
                (pop, str) => { pop.SetInputString(1, InputControl.Filtering(str)); } ,
                (pop, str) => { pop.SetInputString(2, InputControl.Filtering(str)); }
            };

            // When the latest validation passed, starts the server request and returns false.
            // Otherwise returns true. The popup decides what each return value means.
            popParam.tryConfirmCallback = (pop) => {
                if(isValid == true)
                {
                    // 서버랑 갈무리.
                    RequestChangeAuth(pop);
                    return false;
                }

                return true;
            };

            // Fires when the sign-up popup closes, passing its button result to Complete.
            ViewControl.OpenPopup("Custom/Popup_Sign_Up", popParam, (pop, btn) => {
                Complete(btn.isOk);
            });
        }

        /// <summary>
        /// Hides the sign-up popup and sends only the email and password fields, since the retype
        /// field has already been checked equal. Ok moves on to card registration and closes the
        /// popup with Ok on success. Duplicated, Invalid and Failed each show their own notice,
        /// then reshow the popup and call OnNo.
        /// </summary>
        private void RequestChangeAuth(InputPopup inputPopup)
        {
            SignUpPopup pop = (SignUpPopup)inputPopup;

            InputField inputEmail = pop.GetInputField(0);
            InputField inputPassword = pop.GetInputField(1);

            pop.Hide();
            LoadingIndicator.Active();
            // The loading indicator is cleared first in the response handler, so it is gone before
            // any follow-up popup opens.
            LoginControl.ChangeAuth(AuthProvider.LOCAL, inputEmail.text, inputPassword.text, (result, list) => {
                LoadingIndicator.Complete();

                switch(result)
                {
                    case API_RESULT.Ok:
                        List<ProvideControl.Data> provideList = ProvideControl.CreateList(list);
                        RequestChangeAuth_Step2(provideList, (isSucceed) => {
                            if(isSucceed == true)
                            {
                                pop.Ok();
                            }
                            else
                            {
                                pop.Show();
                                pop.OnNo();
                            }
                        });
                        break;

                    case API_RESULT.Duplicated:
                        OpenEmailDuplicatedPopup(inputEmail.text, () => {
                            pop.Show();
                            pop.OnNo();
                        });
                        break;

                    case API_RESULT.Invalid:
                        OpenServerErrorPopup(() => {
                            pop.Show();
                            pop.OnNo();
                        });
                        break;

                    case API_RESULT.Failed:
                        // The Failed result reuses the same message key that the update callback
                        // shows for a malformed email.
                        OpenEmailInvalidPopup(() => {
                            pop.Show();
                            pop.OnNo();
                        });
                        break;
                }
            });
        }

        /// <summary>
        /// Registers the provide list with the card book. Both Ok and Invalid are treated as
        /// success: a success notice is shown, then ProvideControl is reset to exactly this list
        /// plus one All-type param, and callback(true) runs only after its reward popup closes. Any
        /// other result calls callback(false) right away.
        /// </summary>
        private void RequestChangeAuth_Step2(List<ProvideControl.Data> provideList, System.Action<bool> callback)
        {
            LoadingIndicator.Active();
            CardBookControl.RegistWithProvideList(provideList, (result) => {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case API_RESULT.Ok:
                    case API_RESULT.Invalid:
                        OpenSignupSuccessPopup(() => {
                            
                            // Clearing first means the reward popup shows only this sign-up's
                            // rewards, not anything queued earlier.
                            ProvideControl.Clear();
                            ProvideControl.AddRewards(provideList);

                            {
                                string title = LocaleControl.GetString(120101001);
                                string message = LocaleControl.GetString(120102001);
                                string btn = LocaleControl.GetString(120104001);
                                ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.All, title, message, btn));
                            }

                            ProvideControl.Open(use => { 
                                if(callback != null) callback(true);
                            });
                        });
                        break;

                    default:
                        if(callback != null) callback(false);
                        break;
                }
            });
        }

        /// <summary>
        /// Each notice helper below opens a one-button notice and runs its callback when that
        /// notice closes. Callers ignore the returned Popup.
        /// </summary>
        private Popup OpenSignupSuccessPopup(System.Action callback)
        {
            Popup.Params popParam = new Popup.Params();
            popParam.icon = LocaleControl.GetString(110401001);
            popParam.title = LocaleControl.GetString(110402001);
            popParam.message = LocaleControl.GetString(110703001);
            popParam.btnOkText = LocaleControl.GetString(110704001);

            return ViewControl.OpenPopup("System/Popup_Notice_1Btn", popParam, (pop, btn) => {
                if(callback != null) callback();
            });
        }

        private Popup OpenEmailDuplicatedPopup(string email, System.Action callback)
        {
            Popup.Params popParam = new Popup.Params();
            popParam.icon = LocaleControl.GetString(111201001);
            popParam.title = LocaleControl.GetString(110402001);
            popParam.message = string.Format("{0} {1}", email, LocaleControl.GetString(111203002));
            popParam.btnOkText = LocaleControl.GetString(111204001);

            return ViewControl.OpenPopup("System/Popup_Notice_1Btn", popParam, (pop, btn) => {
                if (callback != null) callback();
            });
        }

        private Popup OpenServerErrorPopup(System.Action callback)
        {
            Popup.Params popParam = new Popup.Params();
            popParam.icon = LocaleControl.GetString(111201001);
            popParam.title = LocaleControl.GetString(110402001);
            popParam.message = LocaleControl.GetString(110803001);
            popParam.btnOkText = LocaleControl.GetString(111204001);

            return ViewControl.OpenPopup("System/Popup_Notice_1Btn", popParam, (pop, btn) => {
                if (callback != null) callback();
            });
        }

        private Popup OpenEmailInvalidPopup(System.Action callback)
        {
            Popup.Params popParam = new Popup.Params();
            popParam.icon = LocaleControl.GetString(111201001);
            popParam.title = LocaleControl.GetString(110402001);
            popParam.message = LocaleControl.GetString(111703002);
            popParam.btnOkText = LocaleControl.GetString(111204001);

            return ViewControl.OpenPopup("System/Popup_Notice_1Btn", popParam, (pop, btn) => {
                if (callback != null) callback();
            });
        }

        #endregion
    }
}
