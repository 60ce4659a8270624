/*
 * Walks the player through deleting their account, with one popup for regular accounts and another
 * for guests. Regular accounts confirm by typing a password twice, and guests confirm by retyping
 * their nickname. Open reuses or creates one static instance, and Start picks the popup from
 * isRegualr. Each popup checks its input on every edit and enables OK only when the input is
 * valid. On confirm it hides itself and calls UserControl.Leave. The result shows a success
 * notice, or an auth-failure notice that reshows the popup with its fields cleared. The caller's
 * callback receives the OK state of the button that finally closes the main popup, through
 * Complete.
 */
using System;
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
	public class LeaveAssist
	{
		public delegate void CompleteCallback(bool isOk);
		
		private CompleteCallback				completeCallback;		
		
		
		/// <summary>
		/// There is one shared instance. A second Open overwrites the stored callback and opens
		/// another popup.
		/// </summary>
		static LeaveAssist Instance = null;
		public static void Open(bool isRegualr, LeaveAssist.CompleteCallback callback=null)
		{
			if(LeaveAssist.Instance == null)
				LeaveAssist.Instance = new LeaveAssist();
			
			LeaveAssist.Instance.Start(isRegualr, callback);
		}
		/// <summary>
		/// This only drops the static reference; lambdas already handed to popups and requests keep
		/// their instance alive.
		/// </summary>
		public static void Close()
		{
			LeaveAssist.Instance = null;
		}
		
		/// <summary>
		/// Reports once per Start and then clears the callback, so later calls are ignored.
		/// </summary>
		void Complete(bool isOk)
		{
			if(completeCallback != null)
				completeCallback(isOk);
			
			completeCallback = null;
		}
		
		void Start(bool isRegualr, CompleteCallback callback)
		{
			completeCallback = callback;
			
			if(isRegualr == true)
				OpenLeaveRegularPopup();
			else
				OpenLeaveGuestPopup();
		}
		
		private void OpenLeaveRegularPopup()
		{
			LeaveRegularPopup.Params popParams = new LeaveRegularPopup.Params();
			popParams.icon			= LocaleControl.GetString(111901001);
			popParams.title			= LocaleControl.GetString(111902001);
			popParams.btnOkText		= LocaleControl.GetString(111904001);
			popParams.btnCancelText	= LocaleControl.GetString(111904002);
			popParams.warringMsg	= LocaleControl.GetString(111903001);
			popParams.inputMsg		= LocaleControl.GetString(111903002);
			popParams.email			= LoginControl.AccountCode;
			
			popParams.headerEmail	= LocaleControl.GetString(111903003);	
			popParams.headerPassword= LocaleControl.GetString(111903004);
			popParams.headerRetypePassword= LocaleControl.GetString(111903005);
			popParams.isAutoDisableIfEmpty = true;
			
			// The password length limits set the character limit of both fields and also bound the
			// validity check below.
			int min	= LoginControl.PasswordMinLength;
			int max	= LoginControl.PasswordMaxLength;
			popParams.defaultInputValues = new InputPopup.DefaultInput[]
			{
				new InputPopup.DefaultInput()
				{
					characterLimit 	= max,
					text 			= string.Empty,
					placeHolder  	= LocaleControl.GetString(111903006),
				},				
				new InputPopup.DefaultInput()
				{
					characterLimit 	= max,
					text 			= string.Empty,
					placeHolder  	= LocaleControl.GetString(111903006),
				},				
			};
			
			// This flag is captured by the lambdas below. The verifier writes it on each update,
			// and the confirm callback reads whatever the latest pass left.
			bool isValid = false;
			// Runs after edits in either field and always rechecks both. Headers are reset to grey
			// first, so a red mark from an earlier error clears once the input is fixed. Checks
			// run in order: if either field is empty, no message is shown. A mismatch takes
			// priority over length, so '12' against '123' reports the mismatch even though both
			// may be too short. Only matching, in-range passwords set isValid and enable OK.
			Action<InputPopup, string> verifyUpdateCallback = (inputPopup, str)=>
			{
				LeaveRegularPopup pop = (LeaveRegularPopup)inputPopup;
				Text verify = pop.Verify;
				if(verify == null)
					return;
				
				InputField inputPassword = pop.GetInputField(0);
				InputField inputRetypePassword = pop.GetInputField(1);
				
				pop.HeaderPassword.color = new Color32(180, 180, 180, 255);
				pop.HeaderRetypePassword.color = new Color32(180, 180, 180, 255);
				
				isValid = false;
				
				if(string.IsNullOrEmpty(inputPassword.text) == true 
				   || string.IsNullOrEmpty(inputRetypePassword.text) == true)
				{			
					pop.VerifyString = string.Empty;
				}
				else if(inputPassword.text != inputRetypePassword.text)
				{
					pop.VerifyString = LocaleControl.GetString(111703003);
					
					pop.HeaderPassword.color = Color.red;
					pop.HeaderRetypePassword.color = Color.red;
				}			
				else if(inputPassword.text.IsValidLength(min, max) == false 
				        || inputRetypePassword.text.IsValidLength(min, max) == false)
				{						
					pop.VerifyString = LocaleControl.GetString(111703004);			
						
					pop.HeaderPassword.color = Color.red;
					pop.HeaderRetypePassword.color = Color.red;
				}	
				else
				{
					pop.VerifyString = string.Empty;
					isValid = true;
				}
				
				pop.BtnOkEnable = isValid;
			};
			
			// The same verifier is used for both fields, in field order 0 then 1.
			popParams.updateCallback = new Action<InputPopup, string>[]
			{
				verifyUpdateCallback,
				verifyUpdateCallback,
			};
			// When editing ends, each field's text is replaced by its filtered version at that
			// field's own index.
			popParams.endEditCallback = new Action<InputPopup, string>[]
			{
				new Action<InputPopup, string>((pop, str)=>
				                               {
					pop.SetInputString(0, InputControl.Filtering(str));
				}),
				new Action<InputPopup, string>((pop, str)=>
				                               {
					pop.SetInputString(1, InputControl.Filtering(str));
				}),				
			};
			
			// Sends the leave request only when the last verify pass succeeded. It returns false
			// in that case and true otherwise.
			popParams.tryConfirmCallback = (pop)=>
			{
				if(isValid == true)
				{
					RequestLeaveRegular(pop);
					return false;
				}
				else
				{
					return true;
				}
			};
			
			// The final answer comes from the button that closes this popup, and its isOk value is
			// passed on through Complete.
			ViewControl.OpenPopup("Custom/Popup_Leave_Regular", 
			                      popParams, 
			                      (pop, btn)=>
			                      {
				Complete((bool)btn.isOk);
			}, null);
		}
		
		/// <summary>
		/// The popup is hidden rather than closed while the request runs, so it can be shown again
		/// after an auth failure. Only the first field's text is sent; the retype field is used
		/// only for validation.
		/// </summary>
		void RequestLeaveRegular(InputPopup inputPopup)
		{
			LeaveRegularPopup pop = (LeaveRegularPopup)inputPopup;
			InputField inputPassword = pop.GetInputField(0);
			InputField inputRetypePassword = pop.GetInputField(1);			
			
			pop.Hide();
			
			LoadingIndicator.Active();
			UserControl.Leave(true, inputPassword.text, (result)=>
			{
				LoadingIndicator.Complete();
				
				// Results other than these two leave the popup hidden, with no further step.
				switch(result)
				{
					case API_RESULT.Ok:
					{			
						// Once the success notice is dismissed, pop.Ok() is called on the hidden
						// leave popup.
						OpenSucceedPopup(()=>
						                 {
							pop.Ok();
						});						
					}
					break;					
					case API_RESULT.AuthFailed:
					{
						// The popup reappears at the UserAuth step with both fields emptied for a
						// new attempt.
						OpenAuthFailedPopup(()=>
						                    {
							pop.Show();
							pop.ShowStep((int)LeaveRegularPopup.Step.UserAuth);
							inputPassword.text = string.Empty;
							inputRetypePassword.text = string.Empty;
						});
					}
					break;	
				}
			});
		}		
		
		void OpenLeaveGuestPopup()
		{
			InputPopup.Params popParams = new InputPopup.Params();
			popParams.icon			= LocaleControl.GetString(112201001);
			popParams.title			= LocaleControl.GetString(112202001);
			popParams.message		= LocaleControl.GetString(112203001);
			popParams.btnOkText		= LocaleControl.GetString(112204001);
			popParams.btnCancelText	= LocaleControl.GetString(112204002);
			popParams.isAutoDisableIfEmpty = true;
			
			// The nickname length limits set the field's character limit and bound the check
			// below.
			int min	= LoginControl.NicknameMinLength;
			int max	= LoginControl.NicknameMaxLength;
			popParams.defaultInputValues = new InputPopup.DefaultInput[]
			{
				new InputPopup.DefaultInput()
				{
					characterLimit 	= max,
					text 			= string.Empty,
					placeHolder  	= LocaleControl.GetString(112203002),
				},				
			};
			
			bool isValid = false;
			// Checks run in order: an empty string clears the message, then a length outside
			// min..max is reported, then any space character. For example, a nickname of valid
			// length that contains a space shows the second message. Only a string that passes
			// every check sets isValid and enables OK.
			popParams.updateCallback = new Action<InputPopup, string>[]
			{
				new Action<InputPopup, string>((pop, str)=>
				                               {					
					Text verify = pop.Verify;
					if(verify == null)
						return;
					
					isValid = false;
					
					if(string.IsNullOrEmpty(str) == true)
					{			
						pop.VerifyString = string.Empty;
					}
					else if(str.IsValidLength(min, max) == false)
					{						
						pop.VerifyString = LocaleControl.GetString(113303001);
					}				
					else if(str.Contains(" "))
					{
						pop.VerifyString = LocaleControl.GetString(113303002);
					}
					else
					{
						pop.VerifyString = string.Empty;
						isValid = true;
					}
					
					pop.BtnOkEnable = isValid;
				}),
			};
			popParams.endEditCallback = new Action<InputPopup, string>[]
			{
				new Action<InputPopup, string>((pop, str)=>
				                               {
					// The filtered text replaces the typed text when editing ends.
					pop.InputString = InputControl.Filtering(str);
				}),	
			};
			
			popParams.tryConfirmCallback = (pop)=>
			{
				if(isValid == true)
				{
					RequestLeaveGuest(pop);
					return false;
				}
				else
				{
					return true;
				}
			};
			
			ViewControl.OpenPopup("Custom/Popup_Leave_Guest", 
			                      popParams, 
			                      (pop, btn)=>
			                      {
				Complete((bool)btn.isOk);
			}, null);
		}
		
		
		/// <summary>
		/// Confirmation works by retyping the nickname. Only an exact, case-sensitive match with
		/// UserControl.Nickname sends the request, which uses the login access token. A mismatch
		/// shows the guest auth-failure notice without contacting the server.
		/// </summary>
		void RequestLeaveGuest(InputPopup pop)
		{
			pop.Hide();
			
			if(pop.InputString.Equals(UserControl.Nickname) == true)
			{
				LoadingIndicator.Active();
				UserControl.Leave(false, LoginControl.LoginAccessToken, (result)=>
				{
					LoadingIndicator.Complete();
					
					switch(result)
					{
						case API_RESULT.Ok:
						{		
							OpenSucceedPopup(()=>
							                 {
								pop.Ok();
							});		
						}
						break;					
						case API_RESULT.AuthFailed:
						{
							// A server refusal is handled the same way as a mismatch: the popup is
							// reshown with an empty input.
							OpenGuestAuthFailedPopup(()=>
							                         {
								pop.Show();
								pop.InputString = string.Empty;
							});
						}
						break;	
					}
				});
			}
			else
			{
				OpenGuestAuthFailedPopup(()=>
				                         {
					pop.Show();
					pop.InputString = string.Empty;
				});
			}
		}
		
		/// <summary>
		/// The notice helpers return the opened popup, but the callers here do not use it. The
		/// continuation runs on any closing button and may be null.
		/// </summary>
		Popup OpenSucceedPopup(System.Action callback)
		{
			Popup.Params popParam = new Popup.Params();
			popParam.icon = LocaleControl.GetString(112001001);
			popParam.title = LocaleControl.GetString(112002001);
			popParam.message = LocaleControl.GetString(112003001);
			popParam.btnOkText = LocaleControl.GetString(112004001);
			
			return ViewControl.OpenPopup("System/Popup_Notice_1Btn", popParam, (pop2, btn2)=>
			                      {
				if(callback != null)
					callback();
			}, null);
		}
		
		Popup OpenAuthFailedPopup(System.Action callback)
		{
			Popup.Params popParam = new Popup.Params();
			popParam.icon = LocaleControl.GetString(112101001);
			popParam.title = LocaleControl.GetString(112102001);
			popParam.message = LocaleControl.GetString(112103001);
			popParam.btnOkText = LocaleControl.GetString(112104001);
			
			return ViewControl.OpenPopup("System/Popup_Notice_1Btn", popParam, (pop, btn)=>
			                      {
				if(callback != null)
					callback();
			}, null);
		}
		
		Popup OpenGuestAuthFailedPopup(System.Action callback)
		{
			Popup.Params popParam = new Popup.Params();
			popParam.icon = LocaleControl.GetString(112301001);
			popParam.title = LocaleControl.GetString(112302001);
			popParam.message = LocaleControl.GetString(112303001);
			popParam.btnOkText = LocaleControl.GetString(112304001);
			
			return ViewControl.OpenPopup("System/Popup_Notice_1Btn", popParam, (pop, btn)=>
			                      {
				if(callback != null)
					callback();
			}, null);
		}
	}	
}
