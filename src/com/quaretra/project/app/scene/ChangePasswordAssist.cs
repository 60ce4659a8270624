/*
 * Runs the password change flow through a three-field popup: current password, new password, and
 * the new password typed again. Each field's update callback re-checks all three fields, colors
 * the failing headers red, and enables OK only when every check passes. The result is stored in a
 * captured isValid flag that tryConfirmCallback reads. A valid confirm hides the popup, sends the
 * current and new passwords to LoginControl, and then shows a success or failure notice. The
 * caller learns the outcome through CompleteCallback when the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.String;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;

namespace com.quaretra.project.app.scene
{
    public class ChangePasswordAssist
    {
        /// <summary>
        /// Receives btn.isOk from the popup's close callback.
        /// </summary>
        public delegate void CompleteCallback(bool isOk);

        /// <summary>
        /// Start sets it and Complete clears it after the call, so each Start reports at most once.
        /// </summary>
        private CompleteCallback completeCallback = null;

        /// <summary>
        /// Single shared instance, created on the first Open and kept until Close. A repeated Open
        /// reuses it and replaces the callback.
        /// </summary>
        private static ChangePasswordAssist Instance = null;

        public static void Open(CompleteCallback callback = null)
        {
            if (Instance == null)
            {
                Instance = new ChangePasswordAssist();
            }

            Instance.Start(callback);
        }

        public static void Close()
        {
            Instance = null;
        }

        /// <summary>
        /// Invokes the stored callback if there is one, then clears it.
        /// </summary>
        private void Complete(bool isOk)
        {
            if (completeCallback != null)
            {
                completeCallback(isOk);
            }

            completeCallback = null;
        }

        void Start(CompleteCallback callback)
        {
            completeCallback = callback;


            // Three headers label the fields. The validation callbacks later switch their colors
            // between gray and red.
            var param = new ChangePasswordPopup.Params();

            param.icon = LocaleControl.GetString(StringTable.ID.Popup_input_title_icon_change_password);
            param.title = LocaleControl.GetString(StringTable.ID.Popup_input_title_message_change_password);
            param.btnOkText = LocaleControl.GetString(StringTable.ID.Popup_input_btn_change_password);

            param.headerPassword = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_1);
            param.headerNewPassword = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_2);
            param.headerRetypePassword = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_3);

            param.isAutoDisableIfEmpty = true;

            int minLength = LoginControl.PasswordMinLength;
            int maxLength = LoginControl.PasswordMaxLength;

            // Three inputs in order: current password (index 0), new password (1) and retype (2).
            // Each is capped at the maximum password length and uses the same placeholder.
            param.defaultInputValues = new InputPopup.DefaultInput[]
            {
                new InputPopup.DefaultInput()
                {
                    characterLimit = maxLength,
                    text = string.Empty,
                    placeHolder = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_4)
                },
                new InputPopup.DefaultInput()
                {
                    characterLimit = maxLength,
                    text = string.Empty,
                    placeHolder = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_4)
                },
                new InputPopup.DefaultInput()
                {
                    characterLimit = maxLength,
                    text = string.Empty,
                    placeHolder = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_4)
                }
            };

            // Written by whichever update callback ran last and read by tryConfirmCallback.
            // Because all three callbacks test all three fields, it reflects the whole form.
            bool isValid = false;
            // One callback per array entry. The three bodies are identical. They ignore their str
            // argument and read every field from the popup instead.
            param.updateCallback = new System.Action<InputPopup, string>[]
            {
                (inputPopup, str) =>
                {
                    // Casts to ChangePasswordPopup to reach the header labels and the fields.
                    // Without a Verify object nothing is checked, and isValid keeps its old value.
                    var pop = (ChangePasswordPopup)inputPopup;
                    var verify = pop.Verify;
                    if (verify == null)
                    {
                        return;
                    }
                    

                    var input1 = pop.GetInputField(0);
                    var input2 = pop.GetInputField(1);
                    var input3 = pop.GetInputField(2);

                    // All headers go back to gray first, so only the field that fails this pass
                    // ends up red.
                    pop.HeaderPassword.color = (Color)new Color32(180, 180, 180, 255);
                    pop.HeaderNewPassword.color = (Color)new Color32(180, 180, 180, 255);
                    pop.HeaderRetypePassword.color = (Color)new Color32(180, 180, 180, 255);

                    // Checks run top to bottom and stop at the first match. An empty field clears
                    // the message without showing an error, so a form that is still being filled
                    // just keeps OK disabled.
                    isValid = false;
                    if (string.IsNullOrEmpty(input1.text)) // 아무 입력이 없는 경우
                    {
                        pop.VerifyString = string.Empty;
                    }
                    else if (input1.text.IsValidLength(minLength, maxLength) == false)
                    {
                        // The current password is outside the length range, so only its header
                        // turns red.
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_8);
                        pop.HeaderPassword.color = Color.red;
                    }
                    
                    else if (string.IsNullOrEmpty(input2.text))
                    {
                        pop.VerifyString = string.Empty;
                    }
                    else if (input2.text.IsValidLength(minLength, maxLength) == false)
                    {
                        // The new password has a bad length. The retype field is not checked until
                        // this passes.
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_10);
                        pop.HeaderNewPassword.color = Color.red;
                    }
                    else if (string.IsNullOrEmpty(input3.text))
                    {
                        pop.VerifyString = string.Empty;
                    }
                    else if (input2.text != input3.text)
                    {
                        // Both new fields are filled but differ, for example 'abcdef' and
                        // 'abcdeg'. The new and retype headers both turn red, with the mismatch
                        // message.
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_9);
                        pop.HeaderNewPassword.color = Color.red;
                        pop.HeaderRetypePassword.color = Color.red;
                    }
                    else if (!input3.text.IsValidLength(minLength, maxLength))
                    {
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_10);
                        pop.HeaderNewPassword.color = Color.red;
                        pop.HeaderRetypePassword.color = Color.red;
                    }
                    else
                    {
                        // Every check passed: no message is shown, and the flag read by
                        // tryConfirmCallback becomes true.
                        pop.VerifyString = string.Empty;
                        isValid = true;
                    }

                    pop.BtnOkEnable = isValid;
                },
                
                (inputPopup, str) =>
                {
                    // Second entry of the array, with the same checks as the first, so editing
                    // this field also re-checks the whole form.
                    var pop = (ChangePasswordPopup)inputPopup;
                    var verify = pop.Verify;
                    if (verify == null)
                    {
                        return;
                    }
                    

                    var input1 = pop.GetInputField(0);
                    var input2 = pop.GetInputField(1);
                    var input3 = pop.GetInputField(2);

                    pop.HeaderPassword.color = (Color)new Color32(180, 180, 180, 255);
                    pop.HeaderNewPassword.color = (Color)new Color32(180, 180, 180, 255);
                    pop.HeaderRetypePassword.color = (Color)new Color32(180, 180, 180, 255);

                    isValid = false;
                    if (string.IsNullOrEmpty(input1.text)) // 아무 입력이 없는 경우
                    {
                        pop.VerifyString = string.Empty;
                    }
                    else if (input1.text.IsValidLength(minLength, maxLength) == false)
                    {
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_8);
                        pop.HeaderPassword.color = Color.red;
                    }
                    
                    else if (string.IsNullOrEmpty(input2.text))
                    {
                        pop.VerifyString = string.Empty;
                    }
                    else if (input2.text.IsValidLength(minLength, maxLength) == false)
                    {
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_10);
                        pop.HeaderNewPassword.color = Color.red;
                    }
                    else if (string.IsNullOrEmpty(input3.text))
                    {
                        pop.VerifyString = string.Empty;
                    }
                    else if (input2.text != input3.text)
                    {
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_9);
                        pop.HeaderNewPassword.color = Color.red;
                        pop.HeaderRetypePassword.color = Color.red;
                    }
                    else if (!input3.text.IsValidLength(minLength, maxLength))
                    {
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_10);
                        pop.HeaderNewPassword.color = Color.red;
                        pop.HeaderRetypePassword.color = Color.red;
                    }
                    else
                    {
                        pop.VerifyString = string.Empty;
                        isValid = true;
                    }

                    pop.BtnOkEnable = isValid;
                },
                
                (inputPopup, str) =>
                {
                    // Third entry, again with the same checks over all three fields.
                    var pop = (ChangePasswordPopup)inputPopup;
                    var verify = pop.Verify;
                    if (verify == null)
                    {
                        return;
                    }
                    

                    var input1 = pop.GetInputField(0);
                    var input2 = pop.GetInputField(1);
                    var input3 = pop.GetInputField(2);

                    pop.HeaderPassword.color = (Color)new Color32(180, 180, 180, 255);
                    pop.HeaderNewPassword.color = (Color)new Color32(180, 180, 180, 255);
                    pop.HeaderRetypePassword.color = (Color)new Color32(180, 180, 180, 255);

                    isValid = false;
                    if (string.IsNullOrEmpty(input1.text)) // 아무 입력이 없는 경우
                    {
                        pop.VerifyString = string.Empty;
                    }
                    else if (input1.text.IsValidLength(minLength, maxLength) == false)
                    {
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_8);
                        pop.HeaderPassword.color = Color.red;
                    }
                    
                    else if (string.IsNullOrEmpty(input2.text))
                    {
                        pop.VerifyString = string.Empty;
                    }
                    else if (input2.text.IsValidLength(minLength, maxLength) == false)
                    {
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_10);
                        pop.HeaderNewPassword.color = Color.red;
                    }
                    else if (string.IsNullOrEmpty(input3.text))
                    {
                        pop.VerifyString = string.Empty;
                    }
                    else if (input2.text != input3.text)
                    {
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_9);
                        pop.HeaderNewPassword.color = Color.red;
                        pop.HeaderRetypePassword.color = Color.red;
                    }
                    else if (!input3.text.IsValidLength(minLength, maxLength))
                    {
                        pop.VerifyString = LocaleControl.GetString(StringTable.ID.PopupPrompt_Password_10);
                        pop.HeaderNewPassword.color = Color.red;
                        pop.HeaderRetypePassword.color = Color.red;
                    }
                    else
                    {
                        pop.VerifyString = string.Empty;
                        isValid = true;
                    }

                    pop.BtnOkEnable = isValid;
                }
            };

            // When editing ends, each field's text is filtered by InputControl.Filtering and
            // written back to its own index, so the server request reads the filtered values.
            param.endEditCallback = new System.Action<InputPopup, string>[]
            {  
                (pop, str) =>
                {
                    pop.SetInputString(0, InputControl.Filtering(str));
                },

                (pop, str) =>
                {
                    pop.SetInputString(1, InputControl.Filtering(str));
                },

                (pop, str) =>
                {
                    pop.SetInputString(2, InputControl.Filtering(str));
                }
            };

            // A valid form hands control to RequestChangePassword and returns false. That method
            // hides the popup and later calls pop.Ok() or shows it again. Otherwise true is
            // returned.
            param.tryConfirmCallback = (pop) =>
            {
                if (isValid)
                {
                    RequestChangePassword(pop);
                    return false;
                }

                return true;
            };


            // Whatever button finally closes the popup decides the reported result.
            ViewControl.OpenPopup
            (
                "Custom/Popup_Info_ChangePassword",
                param,
                (pop, btn) =>
                {
                    Complete(btn.isOk);
                }
            );
        }

        /// <summary>
        /// Only fields 0 and 1 are sent. The retype field is used only for the match check.
        /// </summary>
        private void RequestChangePassword(InputPopup inputPopup)
        {
            var pop = (ChangePasswordPopup)inputPopup;
            var inputPassword = pop.GetInputField(0);
            var inputNewPassword = pop.GetInputField(1);
            
            // The form is hidden while the request runs and brought back on failure.
            pop.Hide();
            LoadingIndicator.Active();
            
            
            LoginControl.ChangePassword(inputPassword.text, inputNewPassword.text, (result) =>
            {
                LoadingIndicator.Complete();
                switch(result)
                {
                // On success a notice is shown, and then pop.Ok() finishes the form.
                case API_RESULT.Ok:
                    OpenSucceedPopup(() =>
                    {
                        pop.Ok();
                    });
                    break;

                // Wrong current password: after the notice the form returns with only the current
                // password field emptied. Both new-password fields keep their text.
                case API_RESULT.InvalidPassword:
                    OpenFailedPopup(() =>
                    {
                        pop.Show();

                        inputPassword.text = string.Empty;
                    });
                    break;

                // Any other result shows the form again with no notice and no change to its
                // fields.
                default:
                    pop.Show();
                    break;
                }
            });
        }


        /// <summary>
        /// One-button notice for a successful change. The callback runs whichever button closes it.
        /// </summary>
        private Popup OpenSucceedPopup(System.Action callback)
        {
            var param = new Popup.Params();

            param.icon = LocaleControl.GetString(StringTable.ID.Popup_notice_title_icon_change_password_success);
            param.title = LocaleControl.GetString(StringTable.ID.Popup_input_title_message_change_password);
            param.message = LocaleControl.GetString(StringTable.ID.PopupPrompt_Complete_1);

            param.btnOkText = LocaleControl.GetString(StringTable.ID.Popup_notice_btn_change_password_success);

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
        /// Same layout for a wrong current password, using the fail icon, message and button text.
        /// </summary>
        private Popup OpenFailedPopup(System.Action callback)
        {
            var param = new Popup.Params();

            param.icon = LocaleControl.GetString(StringTable.ID.Popup_notice_title_icon_change_password_fail);
            param.title = LocaleControl.GetString(StringTable.ID.Popup_input_title_message_change_password);
            param.message = LocaleControl.GetString(StringTable.ID.PopupPrompt_IncorrectPassword_1);

            param.btnOkText = LocaleControl.GetString(StringTable.ID.Popup_notice_btn_change_password_fail);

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
