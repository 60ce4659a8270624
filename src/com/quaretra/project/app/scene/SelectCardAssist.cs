/*
 * Lets the user pick one card from a select-card offer, limited to one group. Start keeps the
 * offer's cards from that group that are selectable and within their period, sorts them, and
 * preloads their small images and artist name images. It then opens a popup whose row,
 * artist-header and click callbacks all read the filtered list by index. Clicking a card opens a
 * detail flow for it; that flow's success result is stored and passed on when the popup closes.
 */
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model.type;


namespace com.quaretra.project.app.scene
{
	public class SelectCardAssist
	{
		/// <summary>
		/// exit reports whether the popup was closed with its X button.
		/// </summary>
		public delegate void CompleteCallback(bool exit, bool success);
		CompleteCallback completeCallback;

		long messageID;
		long storeCode;
		SelectCardControl.Data selectCardData;
		List<CardControl.Data> cardDataList;
		short lastArtistCode; // 마지막으로 디스플레이한 아티스트코드(바뀔때마다 아티스트(연도)이름을 디스플레이하기 위함)
		
		static SelectCardAssist Instance = null;
		public static void Open(long messageID, long storeCode, short groupCode, int selectCardCode, CompleteCallback callback=null)
		{
			if (Instance==null) Instance = new SelectCardAssist();
			Instance.Start(messageID, storeCode, groupCode, selectCardCode, callback);
		}

		public static void Close()
		{
			Instance = null;
		}
		
		/// <summary>
		/// Reset to false at each Start, updated from the detail flow, and passed to the callback
		/// when the popup closes.
		/// </summary>
		public bool success { get; private set; }
		
		void Complete(bool exit, bool success)
		{
			if (completeCallback!=null) completeCallback(exit, success);
			completeCallback = null;		
		}

		enum tier_sprite
		{
			normal = 0, // 일반 카드
			newitem,    // NEW 일러스트 카드	
		}

		void Start(long messageID, long storeCode, short groupCode, int selectCardCode, CompleteCallback callback)
		{
			// 선택 중.
			completeCallback = callback;
			SelectCardPopup.Params p = new SelectCardPopup.Params();
			p.icon = LocaleControl.GetString(60405001); // 커버 선택
			p.title = LocaleControl.GetString(60405002); // 커버 선택
			
			success = false;
			
			this.messageID = messageID;
			this.storeCode = storeCode;
			selectCardData = SelectCardControl.Find(selectCardCode);
			lastArtistCode = -1;
			
			// 목록을 unityType의 그룹명과 일치하는 목록만 수집한다.
			cardDataList = new List<CardControl.Data>();
			// selectCardData is used without a null check, so selectCardCode must match a known
			// offer.
			foreach (CardControl.Data data in selectCardData.CardList)
			{
				if (data.GroupCode==groupCode && data.IsSelectCard && data.WithinPeriod)
				{
					cardDataList.Add(data);
				}
			}
			// Artist headers come from artist changes between consecutive rows, so this order
			// decides where headers appear.
			cardDataList.Sort();
			
			p.itemCount = cardDataList.Count;
			p.createItemCallback = CallbackCreateItem;
			p.createArtistCallback = CallbackCreateArtist;
			
			// <change:clicked:card:profile:popup>
			p.profileClickedCallback = CallbackClickedProfile;

			
			List<WWWFile.DownloadPath> preloadPathArray = new List<WWWFile.DownloadPath>();
			
			foreach (CardControl.Data data in cardDataList)
			{
				ViewControl.ExtractSmallImagePath(preloadPathArray, data, (CardGrade)selectCardData.Grade);
				preloadPathArray.Add(data.Artist.ArtistNameImagePath);
			}
			
			
			{ // 숨기는 동안 카드 에셋을 Preload 하기			
				LoadingIndicator.Active();	
				AssetControl.PreloadTexture(preloadPathArray, ()=>
				{
					LoadingIndicator.Complete();	
				    
			
					ViewControl.OpenPopup("Custom/Popup_SelectCard_Artist", p, delegate(Popup pop, Popup.Result btn) 
					{
						// The lists are cleared when the popup closes, so the row callbacks must
						// not run after this point.
						selectCardData = null;
						cardDataList = null;
						Complete(btn.isX, success);
					});
				});
			}
		}
		
		// 각 팝업에서 각각의 생성을 담당
		bool CallbackCreateItem(Popup pop, int index, GameObject item)
		{
			bool dontCreateArtist = true;
			
			CardControl.Data data = cardDataList[index];
			CardSmallView.Params cardData = ViewControl.SetCardSmall(data, (CardGrade)selectCardData.Grade, selectCardData.Level, true);

			CardSmallView card = item.FindComponent<CardSmallView>("Card/CardSmall");
			if (card!=null) card.Refresh(cardData);
			
			if (data.ArtistCode!=lastArtistCode)
			{
				lastArtistCode = data.ArtistCode;
				dontCreateArtist = false;
			}
			
			return dontCreateArtist;
		}
		
		/// <summary>
		/// Fills the header with the name and position of the artist of the card at the same index.
		/// </summary>
		void CallbackCreateArtist(Popup pop, int index, GameObject artistObject)
		{
			CardControl.Data data = cardDataList[index];
			
			EachArtist artist = artistObject.GetComponent<EachArtist>();
			if (artist!=null)
			{
				artist.UpdateArtistName(data.Artist.Name, data.Artist.Position);
			}
		}

		
		
		// <change:clicked:card:profile:popup>
		void CallbackClickedProfile(Popup pop, int index, GameObject item)
		{
			CardControl.Data data = cardDataList[index];
			

			// Only cards still within their period open details. The selection popup is hidden
			// meanwhile and shown again when the detail flow returns.
			if (data.WithinPeriod)
			{


				pop.Hide();
				
				SelectCardDetailAssist.Open(messageID, storeCode, selectCardData.Code, data.Code, (bool exit,bool success)=>
				{		
					pop.Show();
					this.success = success;
					// When the detail flow reports exit, the popup is marked as closed by X and
					// closed. Start's close handler then reports exit true together with the
					// stored success.
					if( exit ) {
						pop.IsX = exit;
						pop.Close();
					}
				});
			}
		}
	}
}
