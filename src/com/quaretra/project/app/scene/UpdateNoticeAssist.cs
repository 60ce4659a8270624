/*
 * Shows the update notice popup through a static instance. Start refreshes UpdateNoticeControl's
 * display list and reports false without showing anything when the call is not forced or the
 * control is not valid. Otherwise it builds one cell per displayed notice, preloads all their
 * images behind a loading indicator, and then opens the popup. Closing the popup reports true,
 * while Close only drops the static instance.
 */
using System.Collections.Generic;
using UnityEngine;

using Ext.Unity3D.Cdn;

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
	public class UpdateNoticeAssist
	{
		//-----------------------------------------------------------------------
		// When Closed. This Callback is Called.
		//-----------------------------------------------------------------------
		public delegate void CompleteCallback( bool isOk );

		private CompleteCallback	completeCallback;


		//-----------------------------------------------------------------------
		// Public
		//-----------------------------------------------------------------------
		private static UpdateNoticeAssist		Instance	= null;
		public static void Open( bool isForce, CompleteCallback callback=null )
		{
			// The instance is reused until Close, and a new Open replaces any pending callback.
			if( Instance == null )
				Instance = new UpdateNoticeAssist();

			Instance.Start( isForce, callback );
		}

		public static void Close()
		{
			Instance = null;
		}

		private void Complete( bool isOk )
		{
			if( completeCallback != null )
				completeCallback( isOk );

			completeCallback	= null;
		}

		private void Start( bool isForce, CompleteCallback callback )
		{
			this.completeCallback		= callback;

			// The list is refreshed before the IsValid check and before OpenUpdateNoticePopup
			// reads DisplayList.
			UpdateNoticeControl.UpdateDisplayList();
			// A call with isForce false always completes with false, even when valid notices
			// exist.
			if( false == isForce || false == UpdateNoticeControl.IsValid )
			{
				Complete( false );
				return;
			}

			TrackingControl.FirstTimeExperience( "PopupNotice" );
			OpenUpdateNoticePopup();
		}

		//-----------------------------------------------------------------------
		// UpdateNotice Popup
		//-----------------------------------------------------------------------
		private void OpenUpdateNoticePopup()
		{
			UpdateNoticePopup.Params	p	= new UpdateNoticePopup.Params();

			p.icon				= LocaleControl.GetString( 127101001 );
			p.title				= LocaleControl.GetString( 127102001 );
			p.refreshTime		= UpdateNoticeControl.RefreshTime;
			p.pageJumpComplete	= delegate( int pageIndex )
			{
				SoundFx.Play( AssetControl.SOUND_SLIDEGROUPLIST );
			};
			p.cellParams		= new List<UpdateNoticeCellView.Params>();

			List<WWWFile.DownloadPath> imagePathList	= new List<WWWFile.DownloadPath>();
			// Cells and preload paths follow DisplayList order, one each per entry; an empty list
			// gives zero cells and an empty preload list.
			for( int i = 0; i < UpdateNoticeControl.DisplayList.Count; i++ )
			{
				UpdateNoticeControl.Data data	= UpdateNoticeControl.DisplayList[i];

				UpdateNoticeCellView.Params	param	= new UpdateNoticeCellView.Params();
				param.imagePath		= data.ImagePath;
				param.header		= data.Subject;
				param.description	= data.Description;

				p.cellParams.Add( param );

				imagePathList.Add( data.ImagePath );
			}

			// Preload
			LoadingIndicator.Active();
			// The popup opens only after the preload callback runs, so the loading indicator
			// covers the image download.
			AssetControl.PreloadTexture( imagePathList, delegate()
			{
				LoadingIndicator.Complete();

				ViewControl.OpenPopup( "Custom/Popup_Update_Notice", p, delegate( Popup pop, Popup.Result btn )
				{
					// Any button result completes with true.
					Complete( true );
				});
			});
		}
	}
}
