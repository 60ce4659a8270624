/*
 * Guides one card through a theme exchange. Open runs three checks in turn: the user's
 * ThemeChanger count, whether the card's artist has another theme, and group membership. The first
 * check that fails shows its own one-button notice. If all pass, Open goes to the exchange popup,
 * asking for confirmation first when the card's theme is not DEFAULT. The exchange popup's
 * Exchange event calls OnExchange, which sends the request through InventoryControl and stores the
 * card the server returns. Close passes the current target card to the completion callback once
 * and then clears the callback.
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
	public class ThemeExchangeAssist
	{
		//-----------------------------------------------------------------------
		// When Closed. This Callback is Called.
		//-----------------------------------------------------------------------
		public delegate void CompleteCallback( InventoryControl.CardItem cardItem );

		/// <summary>
		/// Set by Open and nulled by the first Close, so the caller hears back at most once per
		/// Open.
		/// </summary>
		private CompleteCallback	completeCallback;

		//-----------------------------------------------------------------------
		// Target
		//-----------------------------------------------------------------------
		private InventoryControl.CardItem	targetCardItem;


		//-----------------------------------------------------------------------
		// Public
		//-----------------------------------------------------------------------
		public void Open( InventoryControl.CardItem cardItem, CompleteCallback callback=null )
		{
			// Both are stored before any check because every notice path ends in Close, which
			// reports targetCardItem.
			this.completeCallback	= callback;
			this.targetCardItem		= cardItem;

			// Only the first failing check shows a notice. For example, with zero ThemeChanger the
			// not-enough notice appears even if the card also has no other theme.
			if( UserControl.ThemeChanger <= 0 )
			{
				NotEnoughException();
			}
			else if( false == IsValidTheme( cardItem ) )
			{
				NoMoreThemeException();
			}
			else if( false == IsGroupMember( cardItem ) )
			{
				NoGroupMemberException();
			}
			else if( cardItem.Card.ThemeType.Code != THEME_TYPE.DEFAULT )
			{
				// A card that already wears a non-DEFAULT theme gets a two-button confirm popup
				// first, and only OK goes on to the exchange popup.
				LocalePopupControl.Data	locale	= LocalePopupControl.Find( 4 );

				ThemeExchangePopup.Params	param = new ThemeExchangePopup.Params();

				param.icon				= locale.Icon;
				param.title				= locale.Title;
				param.message			= locale.GetMessage( 0 );

				param.btnCancelText		= locale.GetButton( 0 );
				param.btnOkText			= locale.GetButton( 1 );

				ViewControl.OpenPopup( "System/Popup_Notice_2Btn", param, delegate( Popup pop, Popup.Result btn )
				{
					if( btn.isOk == true )
					{
						OpenThemeExchangePopup( cardItem );
					}
				});
			}
			else
			{
				OpenThemeExchangePopup( cardItem );
			}
		}

		private void OpenThemeExchangePopup( InventoryControl.CardItem cardItem )
		{
			LocalePopupControl.Data	locale	= LocalePopupControl.Find( 0 );

			ThemeExchangePopup.Params	param = new ThemeExchangePopup.Params();

			param.icon				= locale.Icon;
			param.title				= locale.Title;
			param.message			= locale.GetMessage( 0 );

			param.btnCancelText		= locale.GetButton( 0 );
			param.btnOkText			= locale.GetButton( 1 );

			// Built from the card as it is now; after a successful exchange, OnExchange refreshes
			// the popup with the returned card.
			param.cardParam			= ViewControl.GetLargeCardViewData( cardItem );

			param.btnExchangeText	= locale.GetButton( 2 );
			param.totalHeader		= locale.GetMessage( 1 );
			// Reads the count at opening time; OnExchange does not update this total.
			param.total				= UserControl.ThemeChanger;

			// OK opens the card book grade-up popup and calls Close only when that popup finishes;
			// any other result calls Close at once.
			ViewControl.OpenPopup( "Custom/Popup_Theme_Exchange", param, delegate( Popup pop, Popup.Result btn )
			{
				if( btn.isOk == true )
				{
					ViewControl.OpenCardBookGradeupPopup( delegate()
					{
						Close();
					});
				}
				else
				{
					Close();
				}

			}, delegate( Popup pop )
			{
				// The setup delegate binds the popup's Exchange event to OnExchange, so an
				// exchange can be requested while this popup stays open.
				pop.BindEvent<ThemeExchangePopup.EVENT>( ThemeExchangePopup.EVENT.Exchange, delegate( int evt, object arg )
				{
					OnExchange( (ThemeExchangePopup)pop );
				});
			});
		}

		public void Close()
		{
			// The callback is nulled after the call, so a second Close (for example from another
			// notice) does nothing.
			if( completeCallback != null )
			{
				completeCallback( targetCardItem );
				completeCallback	= null;
			}
		}

		//-----------------------------------------------------------------------
		// Exception
		//-----------------------------------------------------------------------
		private bool IsValidTheme( InventoryControl.CardItem cardItem )
		{
			// Collects the theme codes of every card data entry with the same ArtistCode but a
			// different ThemeCode. For example, an artist with themes 1, 2 and 3 and a card on
			// theme 2 gives [1, 3], so the result is true. Only the count is used.
			List<short>	themeCodeList	= new List<short>();

			foreach( CardControl.Data _cardData in CardControl.Map.Values )
			{
				// 소녀만 비교
				if( _cardData.ArtistCode != cardItem.Card.ArtistCode )
					continue;

				// 스킵 : 현재 보유 중인 카드스킨
				if( _cardData.ThemeCode == cardItem.Card.ThemeCode )
					continue;

				themeCodeList.Add( _cardData.ThemeCode );
			}

			return ( themeCodeList.Count > 0 );
		}

		private bool IsGroupMember( InventoryControl.CardItem cardItem )
		{
			bool	b	= true;

			// 9999 is the only GroupCode that fails this check; every other code passes.
			if( cardItem.Card.GroupCode == 9999 )
				b	= false;

			return b;
		}

		//-----------------------------------------------------------------------
		// Callback
		//-----------------------------------------------------------------------
		private void OnExchange( ThemeExchangePopup popup )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );

			// The indicator stays up until the server callback runs, which completes it before
			// handling any result.
			LoadingIndicator.Active();
			InventoryControl.ThemeExchange( targetCardItem, delegate( API_RESULT result, InventoryControl.CardItem cardItem )
			{
				LoadingIndicator.Complete();

				if( result == API_RESULT.Ok )
				{
					// Replaces the target, so a later Close reports the exchanged card rather than
					// the original.
					this.targetCardItem		= cardItem;

					// The 2D camera is perspective while RefreshCard plays, and its completion
					// delegate sets it back to orthographic.
					Ext.Unity3D._2DSystem.Camera.orthographic		= false;
					SoundFx.Play( AssetControl.SOUND_CHANGE_THEME );
					popup.RefreshCard( ViewControl.GetLargeCardViewData( cardItem ), delegate()
					{
						Ext.Unity3D._2DSystem.Camera.orthographic	= true;
					});
				}
				else if( result == API_RESULT.NotEnoughThemeChanger )
				{
					// These two results reuse the notices from Open's checks. Results other than
					// these three show nothing and leave the popup open.
					NotEnoughException();
				}
				else if( result == API_RESULT.NoMoreTheme )
				{
					NoMoreThemeException();
				}
			});
		}

		//-----------------------------------------------------------------------
		// Exception
		//-----------------------------------------------------------------------
		private void NotEnoughException()
		{
			LocalePopupControl.Data	locale	= LocalePopupControl.Find( 2 );

			Popup.Params	param	= new Popup.Params();

			param.icon			= locale.Icon;
			param.title			= locale.Title;
			param.message		= locale.GetMessage( 0 );

			param.btnOkText		= locale.GetButton( 0 );

			ViewControl.OpenPopup( "System/Popup_Notice_1Btn", param, delegate( Popup pop, Popup.Result btn )
			{
				// Any button on this notice opens the store on the FenmevanCoin type, and Close
				// waits until the store finishes.
				StoreAssist.Open( StorePopup.TYPE.FenmevanCoin, delegate()
				{
					Close();
				});
			});
		}

		private void NoMoreThemeException()
		{
			LocalePopupControl.Data	locale	= LocalePopupControl.Find( 1 );

			Popup.Params	param	= new Popup.Params();

			param.icon			= locale.Icon;
			param.title			= locale.Title;
			param.message		= locale.GetMessage( 0 );

			param.btnOkText		= locale.GetButton( 0 );

			// Any button on this notice closes the flow.
			ViewControl.OpenPopup( "System/Popup_Notice_1Btn", param, delegate( Popup pop, Popup.Result btn )
			{
				Close();
			});
		}

		private void NoGroupMemberException()
		{
			LocalePopupControl.Data	locale	= LocalePopupControl.Find( 3 );

			Popup.Params	param	= new Popup.Params();

			param.icon			= locale.Icon;
			param.title			= locale.Title;
			param.message		= locale.GetMessage( 0 );

			param.btnOkText		= locale.GetButton( 0 );

			ViewControl.OpenPopup( "System/Popup_Notice_1Btn", param, delegate( Popup pop, Popup.Result btn )
			{
				Close();
			});
		}
	}
}
