/*
 * Tracks whether the tutorial is opened, exposes the user's tutorial step, starts the tutorial
 * play and reports a finished step to the server. Completion runs in two stages: the server
 * request maps its failure codes to results, and on success the granted items are registered in
 * the card book before the caller's callback receives them.
 */
using system = global::System;
using collection = global::System.Collections.Generic;
using UnityEngine;
using network = global::com.quaretra.project.client.Client;
using client = global::com.quaretra.project.client;
using model = global::com.quaretra.project.client.model;
using account = global::com.quaretra.project.client.model.account;
using Game = global::com.quaretra.project.client.command.Game;
using type = global::com.quaretra.project.client.model.type;
using command = global::com.quaretra.project.client.command;
using app = global::com.quaretra.project.app;
using view = global::com.quaretra.project.app.view;
using based = global::com.quaretra.project.app.control.based;
using control = global::com.quaretra.project.app.control;
using contents = global::com.quaretra.project.app.control.contents;

namespace com.quaretra.project.app.control.contents
{
	public class TutorialControl
	{
		#region > DEFINE

		private const string CLASSNAME  = "TutorialControl" ;

		#endregion

		#region > DELEGATE

		public delegate void TntorialStepCompleteCallback( based.API_RESULT result, collection.List<ProvideControl.Data> list ) ;

		#endregion

		#region > Property

		public static bool IsOpened { get; private set; }

		#endregion

		#region > PUBLIC : API

		public static void Open()
		{
			Close() ;

			IsOpened = true ;
		}

		public static void Close()
		{
			if( IsOpened == false )
				return ;

			IsOpened = false ;
		}

		/// <summary>
		/// Reads and writes UserControl.TutorialStepValue, so no copy of the step is kept here.
		/// </summary>
		public static type.TutorialStep Step {
			get { return UserControl.TutorialStepValue ; }
			set { UserControl.TutorialStepValue = value ; }
		}

		public static bool IsCompleted
		{
			get {
				// Steps are compared by their short values, so any step numbered at or above
				// TutorialStep2 counts as completed.
				return ((short)type.TutorialStep.TutorialStep2 <= (short)Step) ;
			}
		}

		#endregion

		#region > PUBLIC

		/// <summary>
		/// Throws without an active scene. Returns true as soon as the fade starts; the tutorial
		/// flags and the scene load happen only after the one-second fade to black. Returns false
		/// from TutorialStepEnd onward.
		/// </summary>
		public static bool PlayTutorialAutoSync()
		{
			if( SceneControl.SceneInstance == null )
				throw new system.Exception( "PlayTutorialAutoSync:BAD_LOGIC" ) ;

			if( TutorialControl.Step < type.TutorialStep.TutorialStepEnd )
			{
				view.Fade.Out( UnityEngine.Color.black, 1f, () =>
				{
					// 전투씬 부르기 전 튜토리얼용 설정 처리 하는 부분,,
					view.scene.IngameView.IsTutorialPlay = true ;
					GameControl.PlayMode = GameControl.PLAYMODE_TYPE.AutoSync;

					SceneControl.OpenScene( SceneControl.SCENE_TYPE.IngameLoading ) ;
				}) ;

				return true ;
			}

			return false ;
		}

		public static void TutorialStepComplete( type.TutorialStep step, TntorialStepCompleteCallback callback )
		{
			// The step is sent as a short; every failure path below hands the callback a null
			// list.
			command.Game.tutorialStepComplete( (handle, list) => {

				if( handle.isSucceed == false )
				{
					switch( handle.code )
					{
					case -8008 :
						// 현재단계 완료 중복
						if( callback != null )
							callback( based.API_RESULT.Duplicated, null ) ;
						break ;
					case -8010 :
						// 이미 완료한 단계
						if( callback != null )
							callback( based.API_RESULT.AlreadyCompleted, null ) ;
						break ;
					default :
						if( callback != null )
							callback( based.API_RESULT.Except, null ) ;
						break ;
					}

					return ;
				}

				// The server's list is converted before it is registered.
				var provideDataList = ProvideControl.CreateList( list ) ;

				// 지급 처리
				TutorialStepComplete_Step2( provideDataList, callback ) ;

			}, (short)step ) ;
		}

		private static void TutorialStepComplete_Step2( collection.List<ProvideControl.Data> provideList, TntorialStepCompleteCallback callback )
		{
			// The caller hears nothing until card book registration ends; any result other than Ok
			// or Invalid turns a successful server step into Except with no list.
			CardBookControl.RegistWithProvideList( provideList, (result) => {

				switch( result )
				{
				case based.API_RESULT.Ok           :
				case based.API_RESULT.Invalid      :
						// 중복일 수도 있지만 OK와 똑같이 처리한다.
						if( callback != null )
							callback( based.API_RESULT.Ok, provideList ) ;
					break ;
				default :
						// 카드마스터 정보 갱신 처리 실패
						if( callback != null )
							callback( based.API_RESULT.Except, null ) ;
					break ;
				}

			}, string.Empty, false ) ;
		}

		#endregion
	}
}
