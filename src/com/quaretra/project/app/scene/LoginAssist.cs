/*
 * Runs an email and password login through a chain of popups. The static entry points lazily
 * create one shared instance, which stores the caller's callback, fills the login popup's texts
 * and hands them to Login. Login wires live validation, input filtering and a confirm hook. A
 * confirm with valid input hides the popup and sends the request, and the result picks a follow-up
 * popup. Success confirms the login popup, a rejected login shows it again with the password
 * cleared, and a purchase problem or a restart ends in SystemControl.Reset. The stored callback
 * fires when the login popup closes and is then cleared.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.client.model.type;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using Ext.String;

namespace com.quaretra.project.app.scene {

	public class LoginAssist {
		public delegate void CompleteCallback (bool isOk);

		/// <summary>
		/// Holds the callback from the latest Open call. A second call before the popup closes
		/// overwrites it, so only the later caller is notified.
		/// </summary>
		private CompleteCallback completeCallback = null;

		//------------------------------------------------------------
		// interface

		static LoginAssist Instance = null;

		/// <summary>
		/// Reuses the shared instance if one exists. Close only drops the reference, and an already
		/// open popup's lambdas still capture the old instance, so its callback still fires.
		/// </summary>
		public static void OpenLogin (bool isRestart, CompleteCallback callback = null) {
			if (LoginAssist.Instance == null) {
				LoginAssist.Instance = new LoginAssist ();
			}

			LoginAssist.Instance.StartLogin (isRestart, callback);
		}

		public static void OpenAnotherLogin (bool isRestart, CompleteCallback callback = null) {
			if (LoginAssist.Instance == null) {
				LoginAssist.Instance = new LoginAssist ();
			}

			LoginAssist.Instance.StartAnotherLogin (isRestart, callback);
		}

		public static void Close () {
			LoginAssist.Instance = null;
		}

		/// <summary>
		/// With showCancelButton, the two-button prefab and cancel text are used. The callback gets
		/// btn.isOk, so a cancel reports false.
		/// </summary>
		public static Popup OpenIapRecoveryFaieldPopup (System.Action<bool> callback, bool showCancelButton) {
			Popup.Params p = new Popup.Params ();
			p.icon = LocaleControl.GetString (123501001);
			p.title = LocaleControl.GetString (123502001);
			p.message = LocaleControl.GetString (123503001);
			p.btnOkText = LocaleControl.GetString (123504001);
			
			string path = string.Empty;
			if (showCancelButton) {
				path = "System/Popup_Notice_2Btn";
				p.btnCancelText = LocaleControl.GetString (123504002);
			} else {
				path = "System/Popup_Notice_1Btn";
			}
			
			return ViewControl.OpenPopup (path, p, (Popup pop, Popup.Result btn) => {
				if (callback != null) {
					callback (btn.isOk);
				}
			});
		}

		//------------------------------------------------------------

		private void StartLogin (bool isRestart, CompleteCallback callback) {
			// The callback is stored before the popup opens so that Complete, which runs on close,
			// can find it.
			this.completeCallback = callback;
			
			// 팝업 open.
			LoginPopup.Params p = new LoginPopup.Params ();
			p.icon = LocaleControl.GetString (110101001);
			p.title = LocaleControl.GetString (110102001);
			p.btnOkText = LocaleControl.GetString (110104001);
			p.headerEmail = LocaleControl.GetString (110103001); // 이메일 주소
			p.headerPassword = LocaleControl.GetString (110103002); // 비밀번호
			p.isAutoDisableIfEmpty = true; // 입력에 따른 OK 버튼 Enable/Disable 기능 on

			Login (p, isRestart);
		}

		/// <summary>
		/// Shares the field headers with StartLogin but has its own icon, title and OK text.
		/// Passing isAnother only changes the titles of the failure popups.
		/// </summary>
		private void StartAnotherLogin (bool isRestart, CompleteCallback callback) {
			this.completeCallback = callback;
			
			// 팝업 open.
			LoginPopup.Params p = new LoginPopup.Params ();
			p.icon = LocaleControl.GetString (111601001);
			p.title = LocaleControl.GetString (111602001);
			p.btnOkText = LocaleControl.GetString (111604001);
			p.headerEmail = LocaleControl.GetString (110103001); // 이메일 주소
			p.headerPassword = LocaleControl.GetString (110103002); // 비밀번호
			p.isAutoDisableIfEmpty = true; // 입력에 따른 OK 버튼 Enable/Disable 기능 on

			Login (p, isRestart, true);
		}

		/// <summary>
		/// Clears the callback after invoking it so a stale callback can't fire again for a later
		/// login.
		/// </summary>
		private void Complete (bool isOk) {
			if (this.completeCallback != null) {
				this.completeCallback (isOk);
			}
			
			this.completeCallback = null;
		}

		//------------------------------------------------------------

		private void Login (LoginPopup.Params p, bool isRestart, bool isAnother = false) {
			// Only maxLength limits typing, on the password field. The email field's limit of 0
			// means no limit for a Unity InputField, and minLength is enforced only by validation.
			int minLength = LoginControl.PasswordMinLength;
			int maxLength = LoginControl.PasswordMaxLength;
			
			p.defaultInputValues = new InputPopup.DefaultInput[] {
				new InputPopup.DefaultInput () {characterLimit=0, text=string.Empty, placeHolder=LocaleControl.GetString (111803001)},
				new InputPopup.DefaultInput () {characterLimit=maxLength, text=string.Empty, placeHolder=LocaleControl.GetString (111803002)},
			};
			
			// Captured by both updateCallback and tryConfirmCallback, so confirming depends on the
			// result of the last edit check.
			bool isValid = false;
			// Runs on every edit of either field and checks email before password, showing at most
			// one message. For example, a valid email with a password shorter than minLength shows
			// 111703004, turns the password header red and keeps OK disabled.
			System.Action<InputPopup, string> updateCallback = (InputPopup inputPopup, string str) => {
				LoginPopup pop = (LoginPopup)inputPopup;
				Text verifyText = pop.Verify;
				// Returns without touching isValid or the OK button when the popup has no verify
				// text.
				if (verifyText == null) {
					return;
				}
				
				InputField inputEmail = pop.GetInputField (0);
				InputField inputPassword = pop.GetInputField (1);
				
				// Both headers go back to grey on every run so that a red mark from an earlier
				// check disappears once fixed.
				pop.HeaderEmail.color = new Color32 (180, 180, 180, 255);
				pop.HeaderPassword.color = new Color32 (180, 180, 180, 255);
				isValid = false;
				
				// email.
				if (string.IsNullOrEmpty (inputEmail.text)) {
					// 입력 안됨.
					pop.VerifyString = string.Empty;
				} else if (false == inputEmail.text.IsValidEmail ()) {
					// 이메일 형식 아님.
					pop.VerifyString = LocaleControl.GetString (111703002);
					pop.HeaderEmail.color = Color.red;
				} else if (string.IsNullOrEmpty (inputPassword.text)) {
					// password 입력 안됨.
					pop.VerifyString = string.Empty;
				} else if (false == inputPassword.text.IsValidLength (minLength, maxLength)) {
					// password 글자수 문제.
					pop.VerifyString = LocaleControl.GetString (111703004);
					pop.HeaderPassword.color = Color.red;
				} else {
					// 정상.
					pop.VerifyString = string.Empty;
					isValid = true;
				}
				
				pop.BtnOkEnable = isValid;
			};
			
			// The same callback serves both fields because it always reads both inputs.
			p.updateCallback = new System.Action<InputPopup, string>[] {
				updateCallback,
				updateCallback,
			};
			// When editing ends, the text is filtered and written back into the same field index.
			p.endEditCallback = new System.Action<InputPopup, string>[] {
				(InputPopup pop, string str) => {
					pop.SetInputString (0, InputControl.Filtering (str));
				},
				(InputPopup pop, string str) => {
					pop.SetInputString (1, InputControl.Filtering (str));
				},
			};
			// Returning false keeps the popup alive so RequestLogin can hide it and later show it
			// again or confirm it with Ok.
			p.tryConfirmCallback = (InputPopup pop) => {
				if (isValid) {
					// 로그인 시도!!
					RequestLogin (pop, isRestart, isAnother);
					// 팝업 닫기 취소.
					return false;
				}

				return true;
			};
			p.isKorean = (LocaleControl.LanguageBuiltInType == Language.koKR);
			p.onClickedForgotPwHandler = OnClickedForgotPassword;

			// The login popup's close result reaches the caller through Complete. In the success
			// path this comes from pop.Ok.
			ViewControl.OpenPopup ("Custom/Popup_Login", p, (Popup pop, Popup.Result btn) => {
				Complete (btn.isOk);
			});
		}


		/// <summary>
		/// Plays the select sound and opens the URL of extra resource 1102 when that entry exists.
		/// Otherwise only the sound plays.
		/// </summary>
		void OnClickedForgotPassword(LoginPopup loginPopup){
			SoundFx.Play(AssetControl.SOUND_SELECT);
			var body = ExtraResourceControl.Find(1102);
			if(body != null){
				UriExecuteControl.OpenUrlSafe(body.Url, 0.5f);
			}
		}

		//------------------------------------------------------------

		private void RequestLogin (InputPopup inputPopup, bool isRestart, bool isAnother = false) {
			LoginPopup pop = (LoginPopup)inputPopup;
			InputField inputEmail = pop.GetInputField (0);
			InputField inputPassword = pop.GetInputField (1);
			// Hiding instead of closing keeps the same popup and its field values for a retry.
			pop.Hide ();

			LoadingIndicator.Active ();
			LoginControl.Login (AuthProvider.LOCAL, inputEmail.text, inputPassword.text, false, (API_RESULT result, List<ProvideControl.Data> list) => {
				LoadingIndicator.Complete ();

				switch (result) {
					case API_RESULT.Ok:
						// In a restart, the login popup is never confirmed. The restart popup's
						// close resets the system instead.
						if(isRestart) {
							OpenRestartWithSyncPopup ();
						}
						else 
						{
							OpenLoginSuccessPopup (() => {
								pop.Ok ();
							});
						}
						break;

					case API_RESULT.UserNotFound:
						// Shows the hidden popup again with the email kept and only the password
						// cleared.
						OpenLoginUserNotFoundPopup (isAnother, () => {
							pop.Show ();
							inputPassword.text = string.Empty;
						});
						break;

					case API_RESULT.AuthFailed:
						OpenLoginAuthFailedPopup (isAnother, () => {
							pop.Show ();
							inputPassword.text = string.Empty;
						});
						break;

					// Declining sets ForceFinishIncompletePurchase, and the system resets either
					// way. A cancel button appears only after 3 or more failures, so at a count of
					// 2 only acceptance is possible.
					case API_RESULT.IapExcept:
						OpenIapRecoveryFaieldPopup ((bool isOk) => {
							if (false == isOk) {
								LoginControl.ForceFinishIncompletePurchase = true;
							}
							
							SystemControl.Reset ();
						}, (3 <= LoginControl.IncompletePurchaseFailedCount));
						break;
					
					default:
						// Any other result goes to ApiExceptControl, and the login popup stays
						// hidden.
						ApiExceptControl.Except (0, null);
						break;
				}
			});
		}

		private Popup OpenLoginSuccessPopup (System.Action callback) {
			Popup.Params p = new Popup.Params ();
			p.icon = LocaleControl.GetString (110201001);
			p.title = LocaleControl.GetString (110202001);
			p.message = LocaleControl.GetString (110203001);
			p.btnOkText = LocaleControl.GetString (110204001);

			return ViewControl.OpenPopup ("System/Popup_Notice_1Btn", p, (Popup pop, Popup.Result btn) => {
				if (callback != null) {
					callback ();
				}
			});
		}

		private Popup OpenLoginUserNotFoundPopup (bool isAnother, System.Action callback) {
			Popup.Params p = new Popup.Params ();
			p.icon = LocaleControl.GetString (110301001);
			p.title = LocaleControl.GetString (isAnother ? 111602001 : 110302001);
			p.message = LocaleControl.GetString (110303001);
			p.btnOkText = LocaleControl.GetString (110304001);

			return ViewControl.OpenPopup ("System/Popup_Notice_1Btn", p, (Popup pop, Popup.Result btn) => {
				if (callback != null) {
					callback ();
				}
			});
		}

		/// <summary>
		/// Uses the same texts as the user-not-found popup, so both failures look the same to the
		/// user.
		/// </summary>
		private Popup OpenLoginAuthFailedPopup (bool isAnother, System.Action callback) {
			Popup.Params p = new Popup.Params ();
			p.icon = LocaleControl.GetString (110301001);
			p.title = LocaleControl.GetString (isAnother ? 111602001 : 110302001);
			p.message = LocaleControl.GetString (110303001);
			p.btnOkText = LocaleControl.GetString (110304001);

			return ViewControl.OpenPopup ("System/Popup_Notice_1Btn", p, (Popup pop, Popup.Result btn) => {
				if (callback != null) {
					callback ();
				}
			});
		}

		/// <summary>
		/// Any way of closing this popup resets the system.
		/// </summary>
		private Popup OpenRestartWithSyncPopup()
		{
			Popup.Params p = new Popup.Params ();
			p.icon = LocaleControl.GetString (124301001);
			p.title = LocaleControl.GetString (124302001);
			p.message = LocaleControl.GetString (124303001);
			p.btnOkText = LocaleControl.GetString (124304001);

			return ViewControl.OpenPopup ("System/Popup_Notice_1Btn", p, (Popup pop, Popup.Result btn) => {
				SystemControl.Reset ();
			});
		}
	}

}
