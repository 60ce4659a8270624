/*
 * Builds a scrolling info panel from a fixed set of sub views, choosing which views to show by
 * TYPE and stacking the shown ones from top to bottom. OnBuild binds each sub view's events to the
 * matching callback in Params. OnRefresh activates the views for the type, fills every view from
 * its Params function, lays out the active views, and sizes the background and contents to fit.
 * RefreshEdit updates only the basic view.
 */
namespace com.quaretra.project.app.view.popup
{
	using System;

	using UnityEngine;
	using UnityEngine.UI;
	
	using Ext.Unity3D;
	using Ext.Unity3D.UI;

	using com.quaretra.project.app.view.sub;

	public class InfoPopup : Popup
	{
		/// <summary>
		/// Player adds the record, sync, option, sound and account views. LeagueRanking adds the
		/// card book and record views plus the bottom line. MusicRanking adds the card book view
		/// and the bottom line.
		/// </summary>
		public enum TYPE
		{
			Player,
			LeagueRanking,
			MusicRanking
		}

		//--------------------------------------------------------------
		//	Popup.Param
		//--------------------------------------------------------------
		public class Params : Popup.Params
		{
			public TYPE		type;

			/// <summary>
			/// Optional callbacks, each invoked with this popup when the matching sub view event
			/// fires. The int variants carry the value parsed from the selected object's name.
			/// </summary>
			public System.Action<InfoPopup>				onEventEdit;
			public System.Action<InfoPopup, TYPE>		onEventCardBook;
			public System.Action<InfoPopup, int>		onEventBgmSync;           
			public System.Action<InfoPopup>				onEventTouchSync;         
			public System.Action<InfoPopup, int>		onEventGraphic;           
			public System.Action<InfoPopup>				onEventLanguage;
			public System.Action<InfoPopup, int>		onEventBgm;               
			public System.Action<InfoPopup, int>		onEventEffect;           
			public System.Action<InfoPopup>				onEventSupport;          
			public System.Action<InfoPopup>				onEventLogin;            
			public System.Action<InfoPopup>				onEventSignup;           
			public System.Action<InfoPopup>				onEventChangeEmail;      
			public System.Action<InfoPopup>				onEventChangePassword;   
			public System.Action<InfoPopup>				onEventAnotherLogin;     
			public System.Action<InfoPopup>				onEventLeave;
			public System.Action<InfoPopup>				onEventClearData;

			/// <summary>
			/// Each function receives the view to fill (the first two also receive the type) and
			/// returns that view's Params. OnRefresh calls all eight on every refresh.
			/// </summary>
			public Func<InfoBasicView, TYPE, InfoBasicView.Params>						infoBasicFunc;
			public Func<InfoOfficialView, TYPE, InfoOfficialView.Params>				infoOfficialFunc;
			public Func<InfoCardBookView, InfoCardBookView.Params>						infoCardBookFunc;
			public Func<InfoRecordView, InfoRecordView.Params>							infoRecordFunc;
			public Func<InfoSyncView, InfoSyncView.Params>								infoSyncFunc;
			public Func<InfoOptionView, InfoOptionView.Params>							infoOptionFunc;
			public Func<InfoAccountView, InfoAccountView.Params>						infoAccountFunc;
			public Func<InfoSoundView, InfoSoundView.Params>							infoSoundFunc;
		}

		//--------------------------------------------------------------
		//	Field
		//--------------------------------------------------------------
		[SerializeField]	private Image			background;
		[SerializeField]	private InfoBasicView	infoBasic;
		[SerializeField]	private InfoOfficialView infoOfficial;
		[SerializeField]	private InfoCardBookView infoCardBook;
		[SerializeField]	private InfoRecordView	infoRecord;
		[SerializeField]	private InfoSyncView		infoSync;
		[SerializeField]	private InfoOptionView	infoOption;
		[SerializeField]	private InfoAccountView	infoAccount;
		[SerializeField]	private InfoSoundView	infoSound;
		[SerializeField]	private UICache			bottomLine;

		/// <summary>
		/// Gaps above and below the background, added into ContentsHeight.
		/// </summary>
		[SerializeField]	private float contentsStartPadding		= 25.0f;
		[SerializeField]	private float contentsEndPadding		= 25.0f;
		/// <summary>
		/// Height reserved at the top, above the first sub view.
		/// </summary>
		[SerializeField]	private float bgHeight					= 116.0f;
		/// <summary>
		/// Height added for the bottom line when it is shown.
		/// </summary>
		[SerializeField]	private float bottomHeight				= 60.0f;

		/// <summary>
		/// Copied from Params in OnBuild; OnRefresh and RefreshEdit read the type from Params
		/// instead.
		/// </summary>
		private TYPE type;

		//--------------------------------------------------------------
		//	Property
		//--------------------------------------------------------------
		public TYPE Type { get { return this.type; } }

		//--------------------------------------------------------------
		//	Function
		//--------------------------------------------------------------

		protected override void OnBuild()
		{
			base.OnBuild();

			Params param = paramBuffer as Params;

			this.type = param.type;

			// Each handler holds the param object of the build that bound it. Every callback is
			// checked for null, so unused callbacks may be left unset.
			this.infoBasic.BindEvent<InfoBasicView.EVENT>(InfoBasicView.EVENT.Edit, (int evt, object arg) => {
				if(param.onEventEdit != null)
				{
					param.onEventEdit(this);
				}
			});

			this.infoCardBook.BindEvent<InfoCardBookView.EVENT>(InfoCardBookView.EVENT.CardBook, (int evt, object arg) => {
				if(param.onEventCardBook != null)
				{
					// Passes the popup's type so the caller knows which kind of info opened the
					// card book.
					param.onEventCardBook(this, param.type);
				}
			});

			this.infoSync.BindEvent<InfoSyncView.EVENT>(InfoSyncView.EVENT.Select, (int evt, object arg) =>	{
				GameObject go	= arg as GameObject;
				// The selected object's name must parse as an integer; the parsed value is passed
				// on as the sync rank.
				int syncRank	= int.Parse(go.name);

				if(param.onEventBgmSync != null)
				{
					param.onEventBgmSync(this, syncRank);
				}
			});

			this.infoSync.BindEvent<InfoSyncView.EVENT>(InfoSyncView.EVENT.TouchSync, (int evt, object arg) =>	{
				if(param.onEventTouchSync != null)
				{
					param.onEventTouchSync(this);
				}
			});

			this.infoOption.BindEvent<InfoOptionView.EVENT>(InfoOptionView.EVENT.Select, (int evt, object arg) =>	{
				GameObject go	= arg as GameObject;
				// Same rule as the sync selection: the selected object's name is parsed as the
				// graphic value.
				int graphic		= int.Parse(go.name);

				if(param.onEventGraphic != null)
				{
					param.onEventGraphic(this, graphic);
				}
			});

			this.infoOption.BindEvent<InfoOptionView.EVENT>(InfoOptionView.EVENT.Language, (int evt, object arg) =>	{
				if(param.onEventLanguage != null)
				{
					param.onEventLanguage(this);
				}
			});

			this.infoSound.BindEvent<InfoSoundView.EVENT>(InfoSoundView.EVENT.Bgm, (int evt, object arg) =>	{
				GameObject go	= arg as GameObject;
				// The bgm and effect handlers parse the selected object's name the same way.
				int bgm			= int.Parse(go.name);

				if(param.onEventBgm != null)
				{
					param.onEventBgm(this, bgm);
				}
			});

			this.infoSound.BindEvent<InfoSoundView.EVENT>(InfoSoundView.EVENT.Effect, (int evt, object arg) =>	{
				GameObject go	= arg as GameObject;
				int effect		= int.Parse(go.name);

				if(param.onEventEffect != null)
				{
					param.onEventEffect(this, effect);
				}
			});

			this.infoAccount.BindEvent<InfoAccountView.EVENT>(InfoAccountView.EVENT.Support, (int evt, object arg) =>	{
				if(param.onEventSupport != null)
				{
					param.onEventSupport(this);
				}
			});

			this.infoAccount.BindEvent<InfoAccountView.EVENT>(InfoAccountView.EVENT.Login, (int evt, object arg) =>	{
				if(param.onEventLogin != null)
				{
					param.onEventLogin(this);
				}
			});

			this.infoAccount.BindEvent<InfoAccountView.EVENT>(InfoAccountView.EVENT.Signup, (int evt, object arg) =>	{
				if(param.onEventSignup != null)
				{
					param.onEventSignup(this);
				}
			});

			this.infoAccount.BindEvent<InfoAccountView.EVENT>(InfoAccountView.EVENT.ChangeEmail, (int evt, object arg) =>	{
				if(param.onEventChangeEmail != null)
				{
					param.onEventChangeEmail(this);
				}
			});

			this.infoAccount.BindEvent<InfoAccountView.EVENT>(InfoAccountView.EVENT.ChangePassword, (int evt, object arg) =>	{
				if(param.onEventChangePassword != null)
				{
					param.onEventChangePassword(this);
				}
			});

			this.infoAccount.BindEvent<InfoAccountView.EVENT>(InfoAccountView.EVENT.AnotherLogin, (int evt, object arg) =>	{
				if(param.onEventAnotherLogin != null)
				{
					param.onEventAnotherLogin(this);
				}
			});

			this.infoAccount.BindEvent<InfoAccountView.EVENT>(InfoAccountView.EVENT.Leave, (int evt, object arg) =>	{
				if(param.onEventLeave != null)
				{
					param.onEventLeave(this);
				}
			});

			this.infoAccount.BindEvent<InfoAccountView.EVENT>(InfoAccountView.EVENT.ClearData, (int evt, object arg) =>	{
				if(param.onEventClearData != null)
				{
					param.onEventClearData(this);
				}
			});
		}

		protected override void OnRefresh()
		{
			base.OnRefresh();

			Params param	= paramBuffer as Params;

			// Every view is reset first so that a view shown for an earlier type does not remain.
			// Basic and official are shown for every type.
			this.infoBasic.Active();
			this.infoOfficial.Active();
			this.infoCardBook.Inactive();
			this.infoRecord.Inactive();
			this.infoSync.Inactive();
			this.infoOption.Inactive();
			this.infoSound.Inactive();
			this.infoAccount.Inactive();
			this.bottomLine.gameObject.SetActive(false);

			// A value outside the three cases leaves only the basic and official views shown.
			switch (param.type)
			{
			case TYPE.Player:
				this.infoRecord.Active();
				this.infoSync.Active();
				this.infoOption.Active();
				this.infoSound.Active();
				this.infoAccount.Active();
				break;
			case TYPE.LeagueRanking:
				this.infoCardBook.Active();
				this.infoRecord.Active();
				this.bottomLine.gameObject.SetActive(true);
				break;
			case TYPE.MusicRanking:
				this.infoCardBook.Active();
				this.bottomLine.gameObject.SetActive(true);
				break;
			}

			// All eight views are refreshed, inactive ones included, so every info function in
			// Params must be set.
			this.infoBasic.Refresh(param.infoBasicFunc(this.infoBasic, param.type));
			this.infoOfficial.Refresh(param.infoOfficialFunc(this.infoOfficial, param.type));
			this.infoCardBook.Refresh(param.infoCardBookFunc(this.infoCardBook));
			this.infoRecord.Refresh(param.infoRecordFunc(this.infoRecord));
			this.infoSync.Refresh(param.infoSyncFunc(this.infoSync));
			this.infoOption.Refresh(param.infoOptionFunc(this.infoOption));
			this.infoSound.Refresh(param.infoSoundFunc(this.infoSound));
			this.infoAccount.Refresh(param.infoAccountFunc(this.infoAccount));

			// Active views are stacked downward from below the top area. Example: with the
			// defaults and a basic view 200 high, basic is placed at -(25 + 116) = -141, the next
			// active view at -341, and height reaches 316.
			float height	= this.bgHeight;
			float posY		= -(this.contentsStartPadding + this.bgHeight);

			// The order of these blocks fixes the vertical order of the views.
			if (this.infoBasic.IsActivate)
			{
				height	+= this.infoBasic.Height;
				this.infoBasic.SetPositionY(posY);
				posY	-= this.infoBasic.Height;
			}

			if (this.infoOfficial.IsActivate)
			{
				height += this.infoOfficial.Height;
				this.infoOfficial.SetPositionY(posY);
				posY	-= this.infoOfficial.Height;
			}

			if (this.infoCardBook.IsActivate)
			{
				height += this.infoCardBook.Height;
				this.infoCardBook.SetPositionY(posY);
				posY	-= this.infoCardBook.Height;
			}

			if (this.infoRecord.IsActivate)
			{
				height += this.infoRecord.Height;
				this.infoRecord.SetPositionY(posY);
				posY	-= this.infoRecord.Height;
			}

			if (this.infoSync.IsActivate)
			{
				height += this.infoSync.Height;
				this.infoSync.SetPositionY(posY);
				posY	-= this.infoSync.Height;
			}
			
			if (this.infoOption.IsActivate)
			{
				height += this.infoOption.Height;
				this.infoOption.SetPositionY(posY);
				posY	-= this.infoOption.Height;
			}

			if (this.infoSound.IsActivate)
			{
				height += this.infoSound.Height;
				this.infoSound.SetPositionY(posY);
				posY	-= this.infoSound.Height;
			}

			if (this.infoAccount.IsActivate)
			{
				height += this.infoAccount.Height;
				this.infoAccount.SetPositionY(posY);
				posY	-= this.infoAccount.Height;
			}

			// The bottom line is placed last, below all sub views.
			if (this.bottomLine.gameObject.activeSelf)
			{
				height	+= this.bottomHeight;
				this.bottomLine.transform.SetLocalPositionY(posY);
				posY	-= this.bottomHeight;
			}

			// Height never drops below 590; at that floor the culler is switched off, and above it
			// the culler is switched on.
			if (height <= 590.0f)
			{
				height					= 590.0f;
				this.culler.enabled		= false;
			}
			else
			{
				this.culler.enabled		= true;
			}

			this.background.rectTransform.SetHeight(height);

			// Example: a height of 800 with the default paddings gives ContentsHeight 25 + 800 +
			// 25 = 850.
			ContentsHeight				= this.contentsStartPadding + height + this.contentsEndPadding;
		}

		/// <summary>
		/// Show and Hide switch the culler together with the transform's visibility.
		/// </summary>
		public override void Show()
		{
			this.culler.enabled = true;
			this.CachedRectTransform.ShowTransform();
		}

		public override void Hide()
		{
			this.culler.enabled = false;
			this.CachedRectTransform.HideTransform();
		}

		/// <summary>
		/// Calls infoBasicFunc again for the basic view only; it does not redo the layout or
		/// refresh the other views.
		/// </summary>
		public void RefreshEdit()
		{
			Params param	= paramBuffer as Params;

			this.infoBasic.Refresh(param.infoBasicFunc(this.infoBasic, param.type));
		}
	}
}
