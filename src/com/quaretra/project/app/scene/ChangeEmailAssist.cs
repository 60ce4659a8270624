/*
 * Runs the change-email dialog through one shared instance: Start fills a ChangeEmailPopup with
 * the current account and two inputs, new email and password, and rechecks them on every edit.
 * Confirming with a passing check sends both values to LoginControl.ChangeEmail while the popup is
 * hidden behind a loading indicator. Success shows a notice whose button calls Ok on the email
 * popup. An invalid-email, invalid-password or duplicate result shows a notice and then brings the
 * popup back with the password cleared. When the popup closes, the callback given to Open receives
 * the result's isOk.
 */
using System;
using System.Text;
using Ext.String;
using UnityEngine;
using UnityEngine.UI;

using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;

using StringBuffer = System.Text.StringBuilder;


namespace com.quaretra.project.app.scene
{
	public class ChangeEmailAssist
	{
		public delegate void CompleteCallback( bool isOk );
		CompleteCallback completeCallback = null;

		/// <summary>
		/// Calls the stored callback and then drops it, so a later Complete does not call a
		/// callback from an earlier Open.
		/// </summary>
		void Complete( bool isOk )
		{
			var callback = completeCallback;
			callback?.Invoke( isOk );
			completeCallback = null;
		}

		/// <summary>
		/// Open reuses this instance. Close only drops the reference, so the next Open builds a new
		/// one.
		/// </summary>
		static ChangeEmailAssist	Instance	= null;


		public static void Open( CompleteCallback callback = null )
		{
			if ( Instance == null )
			{
				Instance	= new ChangeEmailAssist();
			}

			Instance.Start( callback );
		}

		public static void Close()
		{
			Instance = null;
		}

		void Start( CompleteCallback callback )
		{
			completeCallback = callback;
			
			var p = new ChangeEmailPopup.Params();
			p.icon						= LocaleControl.GetString( 111001001 );
			p.title						= LocaleControl.GetString( 111002001 );
			p.btnOkText					= LocaleControl.GetString( 111004001 );
			p.email						= LoginControl.AccountCode;
			p.headerEmail				= LocaleControl.GetString( 111003001 );
			p.headerNewEmail			= LocaleControl.GetString( 111003002 );
			p.headerPassword			= LocaleControl.GetString( 111003003 );
			p.isAutoDisableIfEmpty		= true;
			
			// These bounds cap the password field and also drive the length check in updateInput.
			int minLength				= LoginControl.PasswordMinLength;
			int maxLength				= LoginControl.PasswordMaxLength;

			// Index 0 is the new email and index 1 the password. Every callback below reads and
			// writes fields by these indexes.
			p.defaultInputValues		= new InputPopup.DefaultInput[]
			{
				new InputPopup.DefaultInput()
				{
					characterLimit		= 0,
					text				= String.Empty,
					placeHolder			= LocaleControl.GetString( 111803001 ),
				},
				new InputPopup.DefaultInput()
				{
					characterLimit		= maxLength,
					text				= String.Empty,
					placeHolder			= LocaleControl.GetString( 111803002 ),
				},
			};

			// Shared by the update and confirm lambdas: the latest check decides whether
			// confirming sends the request.
			bool isValid				= false;

			// Checks run in order and stop at the first match. An empty email or password gives no
			// message. A malformed email or out-of-range password shows a message and turns its
			// header red. Only when both pass is isValid set, and OK is enabled to match. Example:
			// a valid email with a password shorter than minLength stops at the fourth branch.
			Action<InputPopup, string> updateInput	= ( InputPopup inputPopup, string str ) =>
			{
				var popup				= (ChangeEmailPopup) inputPopup;
				var verify				= popup.Verify;
				if ( verify == null )
				{
					return;
				}

				var inputEmail			= popup.GetInputField( 0 );
				var inputPassword		= popup.GetInputField( 1 );

				// Headers go back to grey first so an earlier red mark is gone once the input is
				// corrected.
				popup.HeaderNewEmail.color	= new Color32( 180, 180, 180, 255 );
				popup.HeaderPassword.color	= new Color32( 180, 180, 180, 255 );

				isValid					= false;

				if ( string.IsNullOrEmpty( inputEmail.text ) == true )
				{
					popup.VerifyString = String.Empty;
				}
				else if ( Ext.String.StringExtension.IsValidEmail( inputEmail.text ) == false )
				{
					popup.VerifyString = LocaleControl.GetString( 111703002 );
					popup.HeaderNewEmail.color = Color.red;
				}
				else if ( string.IsNullOrEmpty( inputPassword.text ) == true )
				{
					popup.VerifyString = String.Empty;
				}
				else if ( Ext.String.StringExtension.IsValidLength( inputPassword.text, minLength, maxLength ) == false )
				{
					popup.VerifyString	= LocaleControl.GetString( 111703004 );
					popup.HeaderPassword.color = Color.red;
				}
				else
				{
					popup.VerifyString = String.Empty;
					isValid = true;
				}

				popup.BtnOkEnable			= isValid;
			};

			// The same check runs for edits in either field, since its result depends on both.
			p.updateCallback			= new Action<InputPopup, string>[]
			{
				updateInput,
				updateInput,
			};

			// When editing ends, the text is passed through InputControl.Filtering and written
			// back to the same field index.
			p.endEditCallback			= new Action<InputPopup, string>[] 
			{
				( InputPopup pop, string str ) => pop.SetInputString( 0, InputControl.Filtering( str ) ),
				( InputPopup pop, string str ) => pop.SetInputString( 1, InputControl.Filtering( str ) ),
			};
			
			// Starts the request and returns false only when the latest check passed. Otherwise it
			// returns true.
			p.tryConfirmCallback		= ( InputPopup pop ) => 
			{
                if (isValid == true)
				{
					RequestChangeEmail(pop);
					return false;
				}
				
				return true;
			};

			ViewControl.OpenPopup( "Custom/Popup_Info_ChangeEmail", p,
				( Popup pop, Popup.Result btn ) =>
				{
					Complete( btn.isOk );
				} );
		}

		void RequestChangeEmail( InputPopup inputPopup )
		{
			var pop						= (ChangeEmailPopup) inputPopup;
			var inputEmail				= pop.GetInputField( 0 );
			var inputPassword			= pop.GetInputField( 1 );

			// The popup is hidden, not closed, so an error result can show it again with the typed
			// email kept.
			pop.Hide();

			LoadingIndicator.Active();

			LoginControl.ChangeEmail( inputEmail.text, inputPassword.text,
				( API_RESULT result ) =>
				{
					// The loading indicator is completed before the switch, whatever the result.
					LoadingIndicator.Complete();

					switch ( result )
					{
					case API_RESULT.Ok :
						OpenSucceedPopup(
							() =>
							{
								// 팝업 닫기 트리거.
								pop.Ok();
							} );
						break;

					case API_RESULT.InvalidEmail :
						// After an error notice is dismissed, the popup comes back and only the
						// password is cleared for another attempt.
						OpenInvalidEmailPopup(
							() =>
							{
								pop.Show();
								inputPassword.text = String.Empty;
							} );
						break;

					case API_RESULT.InvalidPassword :
						OpenInvalidPasswordPopup(
							() =>
							{
								pop.Show();
								inputPassword.text = String.Empty;
							} );
						break;

					case API_RESULT.Duplicated :
						OpenDuplicatedPopup( inputEmail.text,
							() =>
							{
								pop.Show();
								inputPassword.text = String.Empty;
							} );
						break;

					}
				} );
		}

		Popup OpenSucceedPopup( Action callback )
		{
			var p							= new Popup.Params();
			p.icon							= LocaleControl.GetString( 111101001 );
			p.title							= LocaleControl.GetString( 111002001 );
			p.message						= LocaleControl.GetString( 111103001 );
			p.btnOkText						= LocaleControl.GetString( 111104001 );
			
			return	ViewControl.OpenPopup( "System/Popup_Notice_1Btn", p,
				( Popup pop, Popup.Result btn ) =>
				{
					callback?.Invoke();
				} );
		}

		Popup OpenInvalidEmailPopup( Action callback )
		{
			var p							= new Popup.Params();
			p.icon							= LocaleControl.GetString( 111201001 );
			p.title							= LocaleControl.GetString( 111002001 );
			p.message						= LocaleControl.GetString( 111703002 );
			p.btnOkText						= LocaleControl.GetString( 111204001 );
			
			return	ViewControl.OpenPopup( "System/Popup_Notice_1Btn", p,
				( Popup pop, Popup.Result btn ) =>
				{
					callback?.Invoke();
				} );
		}

		Popup OpenInvalidPasswordPopup( Action callback )
		{
			var p							= new Popup.Params();
			p.icon							= LocaleControl.GetString( 111201001 );
			p.title							= LocaleControl.GetString( 111002001 );
			p.message						= LocaleControl.GetString( 111203001 );
			p.btnOkText						= LocaleControl.GetString( 111204001 );
			
			return	ViewControl.OpenPopup( "System/Popup_Notice_1Btn", p,
				( Popup pop, Popup.Result btn ) =>
				{
					callback?.Invoke();
				} );
		}

		Popup OpenDuplicatedPopup( string email, Action callback )
		{
			var p							= new Popup.Params();
			p.icon							= LocaleControl.GetString( 111201001 );
			p.title							= LocaleControl.GetString( 111002001 );
			p.btnOkText						= LocaleControl.GetString( 111204001 );
			p.message						= string.Format( "{0} {1}", email, LocaleControl.GetString( 111203002 ) );
			
			return	ViewControl.OpenPopup( "System/Popup_Notice_1Btn", p,
				( Popup pop, Popup.Result btn ) =>
				{
					callback?.Invoke();
				} );
		}


	}
}
