/*
 * Runs the first-run tutorial as a chain of server-confirmed steps through one static instance.
 * When the tutorial is already complete, Start reports at once. Otherwise Start records
 * AUTOSYNC_PLAY and then opens profile selection. After a profile is picked, PROFILE_SETTING is
 * confirmed, the tutorial card pack rewards are shown, and an account popup chooses between
 * registering an account and resetting the local profile, cards and card book. Complete passes
 * isReset to the caller once, while Close only drops the static instance.
 */
using System.Collections.Generic;
using UnityEngine;


using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.control;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.scene.based;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.view;

using com.quaretra.project.client;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
	public class TutorialAssist
	{
		//-----------------------------------------------------------------------
		// When Closed. This Callback is Called.
		//-----------------------------------------------------------------------
		public delegate void CompleteCallback( bool isReset );

		/// <summary>
		/// Replaced on each Start and nulled by Complete, so each Start reports at most once.
		/// </summary>
		private CompleteCallback		completeCallback;


		//-----------------------------------------------------------------------
		// Public
		//-----------------------------------------------------------------------
		private static TutorialAssist	Instance	= null;
		public static void Open( CompleteCallback callback=null )
		{
			// The instance is reused until Close; a second Open before then replaces the first
			// caller's callback.
			if( Instance == null )
				Instance = new TutorialAssist();

			Instance.Start( callback );
		}

		public static void Close()
		{
			Instance = null;
		}

		private void Start( CompleteCallback callback )
		{
			this.completeCallback	= callback;

			// Each step sends its request first and sets TutorialControl.Step only inside the
			// success callback.
			if( false == TutorialControl.IsCompleted )
			{
				TrackingControl.FirstTimeExperience( "AutoSync" );
				RequestTutorialStepComplete( TutorialStep.AUTOSYNC_PLAY, delegate( List<ProvideControl.Data> list )
				{
					TutorialControl.Step	= TutorialStep.AUTOSYNC_PLAY;
					OpenChangeProfilePopup();
				});
			}
			else
			{
				Complete( false );
			}
		}

		private void Complete( bool isReset )
		{
			if( completeCallback != null )
				completeCallback( isReset );

			this.completeCallback	= null;
		}

		//-----------------------------------------------------------------------
		// Request - API
		//-----------------------------------------------------------------------
		private void RequestTutorialStepComplete( TutorialStep step, System.Action<List<ProvideControl.Data>> callback )
		{
			LoadingIndicator.Active();
			TutorialControl.TutorialStepComplete( step,
				delegate( API_RESULT result, List<ProvideControl.Data> list ) {
					LoadingIndicator.Complete();

					// Duplicated and AlreadyCompleted count as success, so a step the server has
					// already recorded still lets the chain continue. Any other result stops the
					// chain without calling Complete.
					switch( result )
					{
					    case API_RESULT.Ok :
					    case API_RESULT.Duplicated :
					    case API_RESULT.AlreadyCompleted :
							if (null != callback)
								callback( list );
						break;
					    default:
						break;
					}
				});
		}

		//-----------------------------------------------------------------------
		// ChangeProfile Popup
		//-----------------------------------------------------------------------
		private void OpenChangeProfilePopup()
		{
			TrackingControl.FirstTimeExperience( "SelectProfile" );
			// The isOk and code values from profile selection are not used; the chain continues
			// either way.
			ChangeProfileAssist.Open( -1, false, delegate( bool isOk, short code )
			{
				RequestTutorialStepComplete( TutorialStep.PROFILE_SETTING, delegate( List<ProvideControl.Data> list )
				{
					TutorialControl.Step	= TutorialStep.PROFILE_SETTING;

					TrackingControl.FirstTimeExperience( "TutorialReward" );
					// Clearing first means only this step's rewards and parameters are shown; the
					// same key string links AddRewards to Open.
					ProvideControl.Clear();
					ProvideControl.AddRewards( list, "tutorialNormalCardPack30" );
					ProvideControl.AddParams( new ProvideControl.Param( ProvideControl.TYPE.Card, 
                        LocaleControl.GetString (120101001), LocaleControl.GetString (120102001),
                        LocaleControl.GetString (120104001), null, false ) );

					ProvideControl.Open( delegate( bool use )
					{
						OpenAccountConfirmPopup();
					}, "tutorialNormalCardPack30" );
				});
			});
		}

		//-----------------------------------------------------------------------
		// AccountConfirm Popup
		//-----------------------------------------------------------------------
		private void OpenAccountConfirmPopup()
		{
			TrackingControl.FirstTimeExperience( "ResetConfirm" );

			Popup.Params	param = new Popup.Params();

			param.icon			= LocaleControl.GetString( 20801001 );;
			param.title			= LocaleControl.GetString( 20802001 );;
			param.message		= LocaleControl.GetString( 20803001 );;

			param.btnOkText		= LocaleControl.GetString( 20804001 );;
			param.btnCancelText	= LocaleControl.GetString( 20804002 );;


			ViewControl.OpenPopup( "System/Popup_Notice_2Btn", param, delegate( Popup pop, Popup.Result btn )
			{
				if( btn.isOk == true )
				{
					// To Register ( go ACCOUNT )
					TrackingControl.SetCustomCohort( 2, "Member" );
					TrackingControl.TrackEvent( "02_information", "accountInfomation", null, null, "joinMember", 1 );
					// The register branch only sets this login flag and completes with isReset
					// false; the registration itself is not done here.
					LoginControl.CreNow	= true;

					Complete( false );
				}
				else
				{
					// To Reset
					RequestTutorialStepComplete( TutorialStep.PROFILE_SETTING, delegate( List<ProvideControl.Data> list )
					{
						TutorialControl.Step	= TutorialStep.NONE;

						// The reset adds one nickname change, clears the profile code to -1,
						// empties cached card storage, reopens the inventory, clears the card book
						// and sets ResetCard before reporting isReset true.
						UserControl.NicknameChanger++;
						UserControl.ProfileCode				= -1;
						com.quaretra.project.client.storage.Storage<long,com.quaretra.project.client.model.account.Card>.Clear();
						InventoryControl.Open();
						CardBookControl.Clear();

						LoginControl.ResetCard				= true;

						Complete( true );
					});
				}
			});
		}
	}
}
