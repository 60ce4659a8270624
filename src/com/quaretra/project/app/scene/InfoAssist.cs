/*
 * Runs the player and ranking info popup through a single lazily created instance. Open stores the
 * ranking and completion callback. For another user's ranking, it first fetches that user's card
 * book, then opens the popup with a params object whose callbacks all point back into this
 * instance. The content callbacks build each tab's view params from the stored ranking and from
 * global settings and account state. The event callbacks usually hide the info popup, run a
 * sub-popup or assist, and show the info popup again when that finishes. The completion callback
 * fires at most once through Complete, with true when touch sync or a language change reloads a
 * scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
	public class InfoAssist
	{
		/// <summary>
		/// The flag is the popup result's isOk, or true when a handler has already started a scene
		/// load.
		/// </summary>
		public delegate void CompleteCallback( bool isChangeScene );
		
		/// <summary>
		/// Created on the first Open and reused by later ones, so a second Open overwrites the
		/// stored ranking and callback. Close only drops the reference, and the next Open builds a
		/// fresh instance.
		/// </summary>
		private static InfoAssist Instance = null;
		
		/// <summary>
		/// Set on each Open and cleared by Complete, so later Complete calls for the same Open find
		/// null and do nothing.
		/// </summary>
		private InfoAssist.CompleteCallback completeCallback   = null;
		/// <summary>
		/// May be null. The content callbacks then keep the view's defaults for name, profile,
		/// records and official card data.
		/// </summary>
		private Ranking                     ranking            = null;
		private List<CardBookInfo>          cardBookList       = null;
		
		//================================================================================
		// 시작
		//================================================================================
		public static void Open( Ranking ranking = null, InfoPopup.TYPE type = InfoPopup.TYPE.Player, InfoAssist.CompleteCallback callback = null )
		{
			// Lazy creation, so Open works without any prior setup call.
			if( InfoAssist.Instance == null )
				InfoAssist.Instance = new InfoAssist();
			
			// League and music rankings share the title string 40102002. Player and any other type
			// fall to the default title 40102001.
			switch( type )
			{
				case InfoPopup.TYPE.LeagueRanking : { InfoAssist.Instance.OpenInfoPopup( ranking, type, LocaleControl.GetString( 40102002 ), callback ); } break;
				case InfoPopup.TYPE.MusicRanking  : { InfoAssist.Instance.OpenInfoPopup( ranking, type, LocaleControl.GetString( 40102002 ), callback ); } break;
				default                           : { InfoAssist.Instance.OpenInfoPopup( ranking, type, LocaleControl.GetString( 40102001 ), callback ); } break;
			}
		}
		
		public static void Close( )
		{
			InfoAssist.Instance = null;
		}
		
		/*
		 * 카드북 정보 요청 ( 타인 정보의 경우 )
		 */
		void RequestCardBookInfo( Ranking ranking, System.Action callback )
		{
			// No request is made for a missing or own ranking, and the popup opens at once.
			// CardBookControl.OthersInfo keeps whatever an earlier request stored, and
			// OnInfoCardBook reads that value.
			if( ranking == null || ranking.IsMe == true )
			{
				if( callback != null ) callback();
			}
			else
			{
				// The indicator stays active until the server reply arrives and is completed first
				// in the reply handler, whatever the result.
				LoadingIndicator.Active();
				CardBookControl.GetList( false, ranking.User.ObjectID, delegate( API_RESULT result, CardBookControl.Info info )
				{
					LoadingIndicator.Complete();

					// Ok and Empty both count as success. The returned info is tagged with the
					// ranked user and also exposed as SharedInfo, presumably for the card book
					// scene that OnEventCardBook can open.
					switch( result )
					{
						case API_RESULT.Ok   :
						case API_RESULT.Empty:

							CardBookControl.OthersInfo       = info;
							CardBookControl.OthersInfo.Person = ranking.User;
							CardBookControl.SharedInfo       = CardBookControl.OthersInfo;
							if( callback != null ) callback();
							break;

						// On failure the popup still opens, and OthersInfo keeps its previous
						// value.
						default:

							if( callback != null ) callback();
							break;
					}
					
				});
			}
		}
		
		/*
		 * InfoPopup
		 */
		void OpenInfoPopup( Ranking ranking, InfoPopup.TYPE type, string titleText, InfoAssist.CompleteCallback callback )
		{
			// Stored before the card book request so the content callbacks, which run once the
			// popup builds its tabs, read this ranking.
			this.ranking      = ranking;
			this.completeCallback = callback;
			
			this.RequestCardBookInfo( ranking, delegate()
			                         {
				InfoPopup.Params viewParams             = new InfoPopup.Params();
				viewParams.icon                         = LocaleControl.GetString( 40101001 );
				viewParams.title                        = titleText;
				viewParams.type                         = type;
			                         	
				// Button handlers, bound as method groups to this instance so they can reach the
				// stored state and Complete.
				viewParams.onEventEdit                  = OnEventEdit;
				viewParams.onEventCardBook              = OnEventCardBook;
				viewParams.onEventBgmSync               = OnEventBgmSync;
				viewParams.onEventTouchSync             = OnEventTouchSync;
				viewParams.onEventGraphic               = OnEventGraphic;
				viewParams.onEventLanguage              = OnEventLanguage;
				viewParams.onEventBgm                   = OnEventBgm;
				viewParams.onEventEffect                = OnEventEffect;
				viewParams.onEventSupport               = OnEventSupport;
				viewParams.onEventLogin                 = OnEventLogin;
				viewParams.onEventSignup                = OnEventSignup;
				viewParams.onEventChangeEmail           = OnEventChangeEmail;
				viewParams.onEventChangePassword        = OnEventChangePassword;
				viewParams.onEventAnotherLogin          = OnEventAnotherLogin;
				viewParams.onEventLeave                 = OnEventLeave;
				viewParams.onEventClearData             = OnEventClearData;
				
				// Content builders. The popup calls each one to get the params for one tab.
				viewParams.infoBasicFunc                = OnInfoBasic;
				viewParams.infoOfficialFunc             = OnInfoOfficial;
				viewParams.infoCardBookFunc             = OnInfoCardBook;
				viewParams.infoRecordFunc               = OnInfoRecord;
				viewParams.infoSyncFunc                 = OnInfoSync;
				viewParams.infoOptionFunc               = OnInfoOption;
				viewParams.infoSoundFunc                = OnInfoSound;
				viewParams.infoAccountFunc              = OnInfoAccount;

				// Closing the info popup reports its OK flag as the scene-change flag to the
				// caller.
				ViewControl.OpenPopup( "Custom/Popup_Info", viewParams, delegate( Popup pop, Popup.Result btn )
                {
	                this.Complete( btn.isOk );
                });
			});
		}
		
		/// <summary>
		/// Clearing after the call makes completion one-shot per Open.
		/// </summary>
		void Complete( bool isChangeScene )
		{
			if( this.completeCallback != null )
				this.completeCallback( isChangeScene );
			
			this.completeCallback = null;
		}
		
		#region event
		
		/// <summary>
		/// The edit popup replaces the info popup while open. Closing it always reshows the info
		/// popup and refreshes its edit data, whatever button closed it.
		/// </summary>
		void OnEventEdit( InfoPopup infoPopup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );
			TrackingControl.Retention( "Info_Edit" );
			
			EditPopup.Params viewParams     = new EditPopup.Params();
			viewParams.icon                 = LocaleControl.GetString( 40201001 );
			viewParams.title                = LocaleControl.GetString( 40202001 );
			viewParams.message              = LocaleControl.GetString( 40203001 );
			viewParams.nicknameTitle        = LocaleControl.GetString( 40204001 );
			viewParams.profileTitle         = LocaleControl.GetString( 40204002 );

			viewParams.nickname             = UserControl.Nickname;
			viewParams.profilePath          = ViewControl.ToProfilePath( UserControl.ProfileCode );

			// Nickname change hides the edit popup during the assist and reshows it afterwards,
			// updating the shown name only on success.
			viewParams.nicknameClickedCallback = delegate( EditPopup pop )
			{
				SoundFx.Play( AssetControl.SOUND_SELECT );
				TrackingControl.Retention( "Info_ChangeNickname" );
				
				pop.Hide();
				ChangeNicknameAssist.Open( UserControl.Nickname, delegate( bool isOk, string nickname )
				{
					pop.Show();
					
				    if( isOk == true )
					    pop.RefreshNickname( nickname );
				});
			};
			
			viewParams.profileClickedCallback = delegate( EditPopup pop )
			{
				SoundFx.Play( AssetControl.SOUND_SELECT );
				TrackingControl.Retention( "Info_ChangeProfile" );

				pop.Hide();
				// The profile code is narrowed to short for the assist. A successful pick only
				// refreshes the edit popup's image path here.
				ChangeProfileAssist.Open( (short)UserControl.ProfileCode , true, delegate( bool isOk, short code )
				{
					pop.Show();
				    if( isOk == true )
					    pop.RefreshProfile( ViewControl.ToProfilePath( code ) );
				});
			};
			
			infoPopup.Hide();
			ViewControl.OpenPopup( "Custom/Popup_Info_Edit", viewParams, delegate( Popup pop, Popup.Result btn )
			{
				infoPopup.Show();
				infoPopup.RefreshEdit();
			});
		}
		
		void OnEventCardBook( InfoPopup infoPopup, InfoPopup.TYPE type )
		{
			// Only works when the popup shows another player's data. In Player mode the button
			// does nothing.
			if( infoPopup.Type != InfoPopup.TYPE.Player )
			{
				SoundFx.Play( AssetControl.SOUND_SELECT );
				
				string menu = string.Empty;
				// The tracking label follows the type argument, not infoPopup.Type. A type outside
				// these three leaves menu empty, and the event is not tracked.
				switch( type )
				{
					case InfoPopup.TYPE.Player       : { menu = "player"; } break;
					case InfoPopup.TYPE.LeagueRanking: { menu = "leagueRanking"; } break;
					case InfoPopup.TYPE.MusicRanking : { menu = "musicRanking"; } break;
				}
				
				if( string.IsNullOrEmpty( menu ) == false )
					TrackingControl.TrackEvent( "04_flow", "cardBook", menu, null, "quantity", 1 );
				
				TrackingControl.Retention( "Info_CardBook" );
				// The popup is confirmed before the card book scene loads, so its close handler
				// sees an OK result.
				infoPopup.Ok();
				LoadingIndicator.Active();
				SceneControl.OpenScene( SceneControl.SCENE_TYPE.CardBook );
			}
		}

		void OnEventBgmSync( InfoPopup infoPopup, int index )
		{
			// Writes the sync index and plays the select sound only on a real change, so
			// reselecting the current option is silent.
			if( Setting.NoteSync != index )
			{
				SoundFx.Play( AssetControl.SOUND_SELECT );
				Setting.NoteSync = index;
			}
		}
		
		void OnEventTouchSync( InfoPopup infoPopup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );

			// Everything waits for the half-second black fade. Play mode is switched to AutoSync
			// before the ingame loading scene opens, and Complete(true) runs before the popup
			// closes.
			Fade.Out( Color.black, 0.5f, delegate() {
				IngameView.IsTutorialPlay = false;
				GameControl.PlayMode = GameControl.PLAYMODE_TYPE.AutoSync;
				TrackingControl.Retention( "Info_TouchSync" );
				
				this.Complete( true );
				infoPopup.Close();
				SceneControl.OpenScene( SceneControl.SCENE_TYPE.IngameLoading );
			});
		}

		void OnEventGraphic( InfoPopup infoPopup, int index )
		{
			// Maps the option index to a quality value: index 0 stores -1, and any other index
			// stores 0. For example, index 1 becomes 0.
			index = ( index == 0 ) ? -1 : 0;
			
			if( Setting.Quality != index )
			{
				SoundFx.Play( AssetControl.SOUND_SELECT );
				Setting.Quality = index;
			}
		}

		void OnEventBgm( InfoPopup infoPopup, int index )
		{
			// Index 0 means off and any other index means on, the inverse of Convert.ToInt32 in
			// OnInfoSound.
			bool isOn = ( index == 0 ) ? false : true;
			
			if( LoginControl.IsPlayBgmSound != isOn )
			{
				LoginControl.IsPlayBgmSound = isOn;
				LoginControl.SetBgmSound();
				// The select sound plays after the new BGM setting is applied.
				SoundFx.Play( AssetControl.SOUND_SELECT );
				
				if( isOn == true )
				{
					// Turning BGM on resumes the saved track except on the two music-selection
					// scenes. Turning it off stops every BGM.
					if( SceneControl.SceneId != SceneControl.SCENE_TYPE.SelectMusic && SceneControl.SceneId != SceneControl.SCENE_TYPE.SelectMusicStar )
						BgmPlayer.PlaySaveBgm();
				}
				else
				{
					BgmPlayer.StopAllBgm();
				}
			}
		}
		
		void OnEventEffect( InfoPopup infoPopup, int index )
		{
			bool isOn = ( index == 0 ) ? false : true;
			
			if( LoginControl.IsPlayEffectSound != isOn )
			{
				LoginControl.IsPlayEffectSound = isOn;
				LoginControl.SetEffectSound();
				
				// The select sound plays only when effects are switched on, so switching them off
				// gives no feedback sound.
				if( isOn == true )
					SoundFx.Play( AssetControl.SOUND_SELECT );
			}
		}
		
		void OnEventLanguage( InfoPopup infoPopup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );
			TrackingControl.Retention( "Info_Language" );

			LanguagePopup.Params viewParams  = new LanguagePopup.Params();
			viewParams.icon                  = LocaleControl.GetString( 40801001 );
			viewParams.title                 = LocaleControl.GetString( 40802001 );
			viewParams.message               = LocaleControl.GetString( 40803001 );
			viewParams.btnOkText             = LocaleControl.GetString( 40804001 );
			viewParams.language              = LocaleControl.LanguageCode;
			
			// Preview only: refreshes the popup's message in the picked language without changing
			// LocaleControl.LanguageCode.
			viewParams.updateCallback        = delegate( LanguagePopup popup, short language )
			{
				SoundFx.Play( AssetControl.SOUND_SELECT );
				string message = LocaleControl.GetStringWantlang( 40803001, language );
				popup.Refresh( language, message );
			};
			
			infoPopup.Hide();
			ViewControl.OpenPopup( "Custom/Popup_Language", viewParams, delegate( Popup pop, Popup.Result btn )
			{
				if( btn.isOk == true )
				{
					// The OK result is cast to LanguagePopup.Result to read the picked language
					// and whether it differs.
					LanguagePopup.Result result = (LanguagePopup.Result)btn;
					if( result.isChanged == true )
					{
						// The info popup stays hidden here, since RequestChangeLanguage either
						// closes it after a reload or shows it on failure.
						this.RequestChangeLanguage( infoPopup, result.language );
						return;
					}
				}
				
				// Cancel, or OK with no change, just brings the info popup back.
				infoPopup.Show();
			});
		}
		
		void RequestChangeLanguage( InfoPopup infoPopup, short language )
		{
			LoadingIndicator.Active();
			// The server must accept the change before the local language code is set.
			UserControl.ChangeLanguage( language, delegate( API_RESULT result )
			{
				switch( result )
				{
					case API_RESULT.Ok:
					{
						LocaleControl.LanguageCode = language;
						// Reloads the current scene so it rebuilds in the new language. Only after
						// the reload does it broadcast the news update, complete with true and
						// close the popup.
						SceneControl.OpenScene( SceneControl.SceneId, delegate()
						{
							Ext.Event.BroadcastTunnel<string, object[]>.Notify( "com.quaretra.news.update", null );
							
							this.Complete( true );
							infoPopup.Close();
						});
					}
					break;

					default:
					{
						// On any failure the local language is untouched and the popup returns.
						LoadingIndicator.Complete();
						infoPopup.Show();
					}
					break;
				}
			});
		}
		
		void OnEventSupport( InfoPopup infoPopup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );
			TrackingControl.Retention( "Info_Support" );
			
			// Looks up extra resource entry 1101. Without that entry the button only plays a sound
			// and logs tracking.
			ExtraResourceControl.Data data = ExtraResourceControl.Find( 1101 );
			if( data != null )
				UriExecuteControl.OpenUrlSafe( data.Url, 0.5f );
		}
		
		void OnEventLogin( InfoPopup infoPopup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );
			TrackingControl.Retention( "Info_Login" );
			infoPopup.Hide();
			
			// The popup is shown again after login whatever the outcome, without a refresh.
			LoginAssist.OpenLogin( true, delegate( bool isOk )
			{
				infoPopup.Show();
			});
		}
		
		void OnEventSignup( InfoPopup infoPopup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );
			TrackingControl.Retention( "Info_Signup" );
			infoPopup.Hide();
			
			// Signup, email change and password change refresh the popup only on success, so
			// account data shown there updates.
			SignUpAssist.Open( delegate( bool isOk )
			{
				infoPopup.Show();
				if( isOk == true ) infoPopup.Refresh();
			});
		}
		
		void OnEventChangeEmail( InfoPopup infoPopup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );
			TrackingControl.Retention( "Info_ChangeEmail" );
			infoPopup.Hide();
			
			ChangeEmailAssist.Open( delegate( bool isOk )
			{
				infoPopup.Show();
				if( isOk == true ) infoPopup.Refresh();
			});
			
		}
		
		void OnEventChangePassword( InfoPopup infoPopup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );
			TrackingControl.Retention( "Info_ChangePassword" );
			infoPopup.Hide();
			
			ChangePasswordAssist.Open( delegate( bool isOk )
			{
				infoPopup.Show();
				if( isOk == true ) infoPopup.Refresh();
			});
		}
		
		void OnEventAnotherLogin( InfoPopup infoPopup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );
			TrackingControl.Retention( "Info_SwitchAccount" );
			infoPopup.Hide();
			
			// Switching accounts reshows the popup in every case, like OnEventLogin.
			LoginAssist.OpenAnotherLogin( true, delegate( bool isOk )
			{
				infoPopup.Show();
			});
		}
		
		void OnEventLeave( InfoPopup infoPopup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );
			TrackingControl.Retention( "Info_Leave" );
			infoPopup.Hide();

			// A successful leave closes the popup and resets the system. The popup is shown first,
			// then closed in the same callback.
			LeaveAssist.Open( LoginControl.IsRegularMember, delegate( bool isOk )
		    {
			    infoPopup.Show();
				if( isOk == true )
				{
					infoPopup.Close();
					SystemControl.Reset();
				}
			});
		}
		
		void OnEventClearData( InfoPopup infoPopup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );
			TrackingControl.Retention( "Info_ClearData" );
			infoPopup.Hide();
			
			// After a confirmed clear, a notice popup takes the info popup's place, and the info
			// popup returns when the notice closes.
			ClearDataAssist.Open( delegate( bool clear )
			{
				infoPopup.Show();

				if( clear == true )
				{
					Popup.Params viewParams = new Popup.Params();
					viewParams.icon         = LocaleControl.GetString( 21700024 );
					viewParams.title        = LocaleControl.GetString( 21700025 );
					viewParams.message      = LocaleControl.GetString( 21700028 );
					viewParams.btnOkText    = LocaleControl.GetString( 21700029 );
					infoPopup.Hide();
					ViewControl.OpenNoticePopup( viewParams, delegate( bool isOk ) { infoPopup.Show(); } );
				}
			});
		}
		
		#endregion
		
		#region contents list
		
		/// <summary>
		/// Starts from the view's current params. The ranking overrides profile and nickname, and
		/// the type decides whether the edit and league parts show.
		/// </summary>
		InfoBasicView.Params OnInfoBasic( InfoBasicView view, InfoPopup.TYPE type )
		{
			InfoBasicView.Params viewParams = view.GetParam();
			if( this.ranking != null )
			{
				viewParams.profilePath      = ViewControl.ToProfilePath( this.ranking.ProfileCode );
				viewParams.nickname         = this.ranking.Name;
			}
			
			if( type == InfoPopup.TYPE.Player )
			{
				viewParams.isEditVisible    = true;
				viewParams.isLeagueVisible  = true;
				// League data comes from LeagueControl for both Player and LeagueRanking, not from
				// the stored ranking.
				viewParams.trophyIndex      = (int)LeagueControl.LeagueClass;
				// The trophy light turns on from league class 12 up. Class 12 gives true, and
				// class 11 gives false.
				viewParams.useTrophyLight   = ( (int)LeagueControl.LeagueClass >= 12 ) ? true : false;
				viewParams.className        = LeagueControl.ClassName;
			}
			else if( type == InfoPopup.TYPE.LeagueRanking )
			{
				viewParams.isEditVisible    = false;
				viewParams.isLeagueVisible  = true;
				viewParams.trophyIndex      = (int)LeagueControl.LeagueClass;
				viewParams.useTrophyLight   = ( (int)LeagueControl.LeagueClass >= 12 ) ? true : false;
				viewParams.className        = LeagueControl.ClassName;
			}
			else if( type == InfoPopup.TYPE.MusicRanking )
			{
				// Music rankings hide the league block. Types other than these three keep the
				// view's own visibility flags.
				viewParams.isEditVisible    = false;
				viewParams.isLeagueVisible  = false;
			}
			
			return viewParams;
		}
		
		InfoOfficialView.Params OnInfoOfficial( InfoOfficialView view, InfoPopup.TYPE type )
		{
			InfoOfficialView.Params viewParams = view.GetParam();
			viewParams.groupHeader             = LocaleControl.GetString( 40103002 );
			viewParams.leaderCardHeader        = LocaleControl.GetString( 40103001 );

			if( this.ranking != null )
			{
				// Group, emblem, artist and theme are filled only when both the card item and its
				// card exist.
				if( this.ranking.CardItem != null && this.ranking.CardItem.Card != null )
				{
					CardControl.Data cardData     = this.ranking.CardItem.Card;
					viewParams.groupName          = cardData.GroupName;
					viewParams.emblemPath         = ViewControl.ToEmblemPath( cardData.GroupCode );
					viewParams.artistName         = cardData.Artist.Name;
					viewParams.themeName          = cardData.Theme.Name;
				}
				
				// Card view data is requested whenever a ranking exists, even if its CardItem is
				// null.
				viewParams.cardParams             = ViewControl.GetSmallCardViewData( this.ranking.CardItem );
			}
			
			return viewParams;
		}
		
		InfoCardBookView.Params OnInfoCardBook( InfoCardBookView view )
		{
			InfoCardBookView.Params viewParams = view.GetParam();
			viewParams.header                  = LocaleControl.GetString( 181101002 );
			viewParams.btnText                 = LocaleControl.GetString( 181101003 );
			
			// Reads the info stored by RequestCardBookInfo. With none, the status params stay as
			// the view returned them.
			CardBookControl.Info info = CardBookControl.OthersInfo;
			if( info != null )
			{
				viewParams.statusParams = new CardBookStatusView.Param();

				CardBookControl.GroupItem group = info.BestCardBook;
				if( group != null )
				{
					viewParams.groupName = group.Data.Name;
					
					CardGrade grade                  = group.GetGrade( false );
					viewParams.statusParams.grade    = (int)grade;
					viewParams.statusParams.gauge    = group.Gauge;
					viewParams.statusParams.isRGrade = ( grade == CardGrade.R );
					viewParams.statusParams.level    = group.Level;
					viewParams.statusParams.isMaxLevel = group.IsMaxLevel;
				}
				else
				{
					// With no best card book, the localized placeholder name shows with fixed
					// status values: grade 5, empty gauge, level 0, not max.
					viewParams.groupName = LocaleControl.GetString( 180701001 );
					
					viewParams.statusParams.grade    = 5;
					viewParams.statusParams.gauge    = 0f;
					viewParams.statusParams.isRGrade = false;
					viewParams.statusParams.level    = 0;
					viewParams.statusParams.isMaxLevel = false;
				}
			}
			
			return viewParams;
		}
		
		InfoRecordView.Params OnInfoRecord( InfoRecordView view )
		{
			InfoRecordView.Params viewParams = view.GetParam();
			viewParams.header                = LocaleControl.GetString( 40103003 );
			viewParams.totalScoreHeader      = LocaleControl.GetString( 40103004 );
			// No ranking means a total score of 0.
			viewParams.totalScore            = ( ranking != null ) ? ranking.Score : 0;
			
			// Every slot first gets the localized placeholder name and score 0, so unplayed slots
			// still render.
			for( int index = 0; index < view.SlotCount; ++index )
			{
				viewParams.slotParams.Add( new InfoRecordView.Record() { albumPath = null, name = LocaleControl.GetString( 40103026 ), score = 0 } );
			}

			if( this.ranking != null )
			{
				for( int index = 0; index < view.SlotCount; ++index )
				{
					short          musicCode = this.ranking.GetRecordMusic( index );
					MusicControl.Data music  = MusicControl.GetData( musicCode );
					if( music != null )
					{
						int score = this.ranking.GetRecordScore( index );
						// A slot is overwritten only if its music exists, has a name and its score
						// is not -1. For example, a slot whose score is -1 keeps the placeholder
						// and 0.
						if( score != -1 && string.IsNullOrEmpty( music.MusicName ) == false )
						{
							InfoRecordView.Record record = viewParams.slotParams[index];
							if( record != null )
							{
								record.albumPath = music.AlbumImagePath;
								record.name      = music.MusicName;
								record.score     = score;
							}
						}
					}
				}
			}
			
			return viewParams;
		}

		InfoSyncView.Params OnInfoSync( InfoSyncView view )
		{
			InfoSyncView.Params viewParams = view.GetParam();
			viewParams.bgmHeader           = LocaleControl.GetString( 40103005 );
			viewParams.bgmDefault          = LocaleControl.GetString( 40103006 );
			viewParams.bgmSlower           = LocaleControl.GetString( 40103007 );
			viewParams.touchHeader         = LocaleControl.GetString( 40103008 );
			viewParams.btnTouchSyncText    = LocaleControl.GetString( 40104007 );
			// Shows the same NoteSync index that OnEventBgmSync writes.
			viewParams.syncIndex           = Setting.NoteSync;
			
			return viewParams;
		}
		
		InfoOptionView.Params OnInfoOption( InfoOptionView view )
		{
			InfoOptionView.Params viewParams = view.GetParam();
			viewParams.graphicHeader         = LocaleControl.GetString( 40103014 );
			viewParams.graphicHigh           = LocaleControl.GetString( 40103015 );
			viewParams.graphicLow            = LocaleControl.GetString( 40103016 );
			viewParams.languageHeader        = LocaleControl.GetString( 40103028 );
			viewParams.btnLanguageText       = LocaleControl.GetString( 40104013 );
			viewParams.graphicIndex          = Setting.Quality;
			
			return viewParams;
		}
		
		InfoSoundView.Params OnInfoSound( InfoSoundView view )
		{
			InfoSoundView.Params viewParams = view.GetParam();
			viewParams.bgmHeader        = LocaleControl.GetString( 40104014 );
			viewParams.bgmOn            = LocaleControl.GetString( 40104016 );
			viewParams.bgmOff           = LocaleControl.GetString( 40104017 );
			// A true flag becomes index 1 and a false flag becomes index 0, which matches how
			// OnEventBgm and OnEventEffect read the index back.
			viewParams.bgmIndex         = Convert.ToInt32( LoginControl.IsPlayBgmSound );
			viewParams.effectHeader     = LocaleControl.GetString( 40104015 );
			viewParams.effectOn         = LocaleControl.GetString( 40104016 );
			viewParams.effectOff        = LocaleControl.GetString( 40104017 );
			viewParams.effectIndex      = Convert.ToInt32( LoginControl.IsPlayEffectSound );
			
			return viewParams;
		}
		
		InfoAccountView.Params OnInfoAccount( InfoAccountView view )
		{
			InfoAccountView.Params viewParams = view.GetParam();
			
			// Guests get two headers and three buttons. Regular members get their account code as
			// the first header and four buttons.
			if( LoginControl.IsRegularMember == false )
			{
				viewParams.type       = InfoAccountView.TYPE.Guest;
				viewParams.headers    = new List<string>()
				{
					LocaleControl.GetString( 40103011 ),
					LocaleControl.GetString( 40103012 )
				};
				viewParams.btnText    = new List<string>()
				{
					LocaleControl.GetString( 40104001 ),
					LocaleControl.GetString( 40104002 ),
					LocaleControl.GetString( 40104003 )
				};
			}
			else
			{
				viewParams.type       = InfoAccountView.TYPE.Regular;
				viewParams.headers    = new List<string>()
				{
					LoginControl.AccountCode,
					LocaleControl.GetString( 40103013 )
				};
				viewParams.btnText    = new List<string>()
				{
					LocaleControl.GetString( 40104001 ),
					LocaleControl.GetString( 40104004 ),
					LocaleControl.GetString( 40104005 ),
					LocaleControl.GetString( 40104006 )
				};
			}
			
			return viewParams;
		}
		#endregion
	}
}
