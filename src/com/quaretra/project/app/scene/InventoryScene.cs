/*
 * Drives the card inventory screen: it shows card groups and a filtered card list, and lets the
 * player open an artist's card, swap the worn card, choose enhancement materials, sell cards and
 * change sort options. Entering runs a fixed chain of states through callbacks (special store,
 * help, data loading, a texture preload, then Default), and the view stays hidden until that chain
 * reaches WaitDone. After that the interactive states Default, Main, Equip and Intensify each
 * rebuild the screen by calling UpdateDisplayCardList with a filter kind. They share the selected
 * artist, the selected card, the equip candidate and the chosen materials held in fields.
 * Server-side changes arrive through broadcast handlers registered in OnOpen and removed in
 * OnClose, which re-enter the matching state, and sort choices persist in user prefs and are read
 * again on every list rebuild.
 */
namespace com.quaretra.project.app.scene {
	using System;
	using System.Text;
	using System.Collections.Generic;
	using UnityEngine;
	using System.Diagnostics;
	using UnityEngine.UI;
	using Ext.Unity3D.Cdn;
	using client.model;
	using client.model.type;
	using app;
	using control;
	using control.contents;
	using control.based;
	using view;
	using view.popup;
	using view.scene;
	using view.sub;

	/******************************************************
	 *                      인벤토리 
	 ******************************************************/
	public class InventoryScene:com.quaretra.project.app.control.based.Scene {

		/******************************************************
		 *                      변수
		 ******************************************************/
		#region 변수

		public enum SORT_TYPE
		{
			/// <summary>
			/// Persisted as its integer value by sortType, so member order is part of the saved
			/// format; a prefs store with nothing saved reads back 0, which is LowGrade.
			/// </summary>
			LowGrade,
			HighGrade,
			Newest
		}

		public enum STATE
		{
			/// <summary>
			/// SpecialStore through WaitDone are passed once, in this order, by callbacks started
			/// from OnOpen; Default, Main, Equip and Intensify are the interactive states that
			/// OnBack, OnCardItem and the sort handlers switch on.
			/// </summary>
			SpecialStore,
			Help,
			LoadingData,
			Wait,
			WaitDone,
			Default,
			Main,
			Equip,
			Intensify
		}

		public enum EXTRACT_TYPE
		{
			/// <summary>
			/// Filter kind for UpdateDisplayCardList: All keeps every card subject to group
			/// sorting, Artist keeps the selected artist's cards except the selected one, Material
			/// keeps cards that can feed the selected card's enhancement.
			/// </summary>
			All,
			Artist,
			Material
		}

		// 인벤 정렬 타입
		private SORT_TYPE sortType {
			set {
				// Stored as the enum's integer in user prefs, so the choice survives between
				// visits; with no saved value GetInt falls back to 0 and the list sorts as
				// LowGrade.
				com.quaretra.project.app.control.contents.UserControl.Prefs.SetInt("vweivoxchvawewga", (int)value, false);
			}
			get {
				return (SORT_TYPE)com.quaretra.project.app.control.contents.UserControl.Prefs.GetInt("vweivoxchvawewga", 0);
			}
		}

		// 그룹 리스트에서 정렬 여부
		public bool IsSortGroup
		{
			set {
				com.quaretra.project.app.control.contents.UserControl.Prefs.SetInt("asefygacbgfyawef", value ? 1 : 0, false);
			}
			get
			{
				// Saved as 1 or 0, and only exactly 1 reads as true, so a missing key (default 0)
				// means group filtering is off and every card is listed.
				if(com.quaretra.project.app.control.contents.UserControl.Prefs.GetInt("asefygacbgfyawef", 0) == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		// 강화 리스트에서 정렬 여부
		public bool IsSortIntensify
		{
			set {
				com.quaretra.project.app.control.contents.UserControl.Prefs.SetInt("vawevfawyugcfawku", value ? 1 : 0, false);
			}
			get
			{
				// Kept separate from IsSortGroup so the Intensify list has its own group toggle;
				// OnIntensify sets it back to false every time Intensify is entered.
				if(com.quaretra.project.app.control.contents.UserControl.Prefs.GetInt("vawevfawyugcfawku", 0) == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		// 재료 카드 상위 표시 여부
		public bool IsSortMaterial
		{
			set {
				com.quaretra.project.app.control.contents.UserControl.Prefs.SetInt("mjyhgrfeduyhpolx", value ? 1 : 0, false);
			}
			get
			{
				// When true, UpdateDisplayCardList places material cards ahead of normal cards and
				// OnRecommend registers material cards before normal ones.
				if(com.quaretra.project.app.control.contents.UserControl.Prefs.GetInt("mjyhgrfeduyhpolx", 0) == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		// 인벤 씬 뷰
		private InventoryView sceneView;

		// 카드 리스트
		private List<InventoryControl.CardItem> displayCardList;
		
		// 재료 카드 리스트
		private List<InventoryControl.CardItem> materialCardList;

		// 재료 카드 맵
		private Dictionary<long , InventoryControl.CardItem> materialCardMap;

		// 카드 리스트 검색을 위한 타입
		private EXTRACT_TYPE extractType;

		// 현재 선택된 아티스트 데이터
		private ArtistControl.Data selectedArtistData;

		// 현재 선택된 카드 정보
		private InventoryControl.CardItem selectedCardItem;

		// 현재 선택된 장착 카드 정보
		private InventoryControl.CardItem equippedCardItem;

		// 현재 선택된 강화 카드 리스트
		private List<InventoryControl.CardItem> materialCardItemList;

		// 성공 확률 변경률
		private double probabilityRate;

		// 강화금액 변경률
		private double priceRate;

		// 강화금액
		private int intensifyPrice;

		// 바로 장착 하기
		private bool isEnterImmediately;

		/// <summary>
		/// Raised only while OnUpdateGroupCount runs SetStateDefaultMove, so a group page change
		/// can skip the card rebuild when group filtering is off and the list does not depend on
		/// the group.
		/// </summary>
		private bool isGroupMoving;

		/// <summary>
		/// Created on the first theme exchange and reused for later ones.
		/// </summary>
		private ThemeExchangeAssist themeExchange;
		
		#endregion


		/******************************************************
		 *                      구현
		 ******************************************************/
		#region 구현
		
		//------------------------------------------------------
		// 장면이 열릴때
		//------------------------------------------------------
		protected override void OnOpen () {
			// 뒤로가기 가능한 상태 설정
			Capabilities.Add("topView", null);
			
			// BGM 재생
			BgmPlayer.PlaySingle(AssetControl.BGM_INVENTORY , true , 0.7f , true);

			// Event 연결
			Ext.Event.BroadcastTunnel<string , object[]>.Add(
				"com.quaretra.inventory.card.get",
				OnUpdateCardGet
			);
			// Each tunnel registration here has a matching Remove with the same key and handler in
			// OnClose; a new broadcast needs both.
			Ext.Event.BroadcastTunnel<string , object[]>.Add(
				"com.quaretra.inventory.card.sell",
				OnUpdateCardSell
			);
			Ext.Event.BroadcastTunnel<string , object[]>.Add(
				"com.quaretra.inventory.card.count",
				OnUpdateCardCount
			);
			Ext.Event.BroadcastTunnel<string , object[]>.Add(
				"com.quaretra.inventory.card.equip",
				OnUpdateCardEquip
			);
			Ext.Event.BroadcastTunnel<string , object[]>.Add(
				"com.quaretra.inventory.card.unequip",
				OnUpdateCardUnequip
			);
			Ext.Event.BroadcastTunnel<string , object[]>.Add(
				"com.quaretra.inventory.themeexchange.refresh",
				OnUpdateThemeExchange
			);
			
			// 뷰 연결
			this.sceneView = (InventoryView)this.SceneViewComponent;
			// Handlers ignore the event id; only events that report a tapped GameObject use the
			// arg.
			this.sceneView.BindEvent<InventoryView.EVENT>(InventoryView.EVENT.Store , delegate(int evt , object arg){ this.OnStore(); });
			this.sceneView.SelectView.BindEvent<InvenCardSelectView.EVENT>(InvenCardSelectView.EVENT.Sell , delegate(int evt , object arg){ this.OnSell(); });
			this.sceneView.MainView.BindEvent<InvenCardMainView.EVENT>(InvenCardMainView.EVENT.Info , delegate(int evt , object arg){ this.OnInfo(); });
			this.sceneView.MainView.BindEvent<InvenCardMainView.EVENT>(InvenCardMainView.EVENT.Change , delegate(int evt , object arg){ this.OnChange(); });
			this.sceneView.MainView.BindEvent<InvenCardMainView.EVENT>(InvenCardMainView.EVENT.Intensify , delegate(int evt , object arg){ this.OnIntensify(); });
			this.sceneView.MainView.BindEvent<InvenCardMainView.EVENT>(InvenCardMainView.EVENT.ExchangeTheme , delegate(int evt , object arg){ this.OnExchangeTheme(); });
			this.sceneView.EquipView.BindEvent<InvenCardEquipView.EVENT>(InvenCardEquipView.EVENT.Cancel , delegate(int evt , object arg){ this.OnBack(); });
			this.sceneView.EquipView.BindEvent<InvenCardEquipView.EVENT>(InvenCardEquipView.EVENT.Equip , delegate(int evt , object arg){ this.OnEquip(); });
			// The Material, group Item and card Item events pass the tapped GameObject, whose name
			// is parsed as an index by OnMaterial, OnGroupCard and OnCardItem respectively.
			this.sceneView.IntensifyView.BindEvent<InvenCardIntensifyView.EVENT>(InvenCardIntensifyView.EVENT.Material , delegate(int evt , object arg){ this.OnMaterial((GameObject)arg); });
			this.sceneView.IntensifyView.BindEvent<InvenCardIntensifyView.EVENT>(InvenCardIntensifyView.EVENT.Recommend , delegate(int evt , object arg){ this.OnRecommend(); });
			this.sceneView.IntensifyView.BindEvent<InvenCardIntensifyView.EVENT>(InvenCardIntensifyView.EVENT.Try , delegate(int evt , object arg){ this.OnIntensifyTry(); });
			this.sceneView.GroupView.BindEvent<InvenGroupView.EVENT>(InvenGroupView.EVENT.Item , delegate(int evt , object arg){ this.OnGroupCard((GameObject)arg); });
			this.sceneView.GroupView.BindEvent<InvenGroupView.EVENT>(InvenGroupView.EVENT.Left , delegate(int evt , object arg){ this.OnGroupArrow(true); });
			this.sceneView.GroupView.BindEvent<InvenGroupView.EVENT>(InvenGroupView.EVENT.Right , delegate(int evt , object arg){ this.OnGroupArrow(false); });
			this.sceneView.CardView.BindEvent<InvenCardView.EVENT>(InvenCardView.EVENT.Item , delegate(int evt , object arg){ this.OnCardItem((GameObject)arg); });
			this.sceneView.SortView.BindEvent<InvenSortView.EVENT>(InvenSortView.EVENT.Open , delegate(int evt , object arg){ this.OnSortOpen(); });
			this.sceneView.SortView.BindEvent<InvenSortView.EVENT>(InvenSortView.EVENT.Close , delegate(int evt , object arg){ this.OnSortClose(); });
			// The three sort buttons map straight to SORT_TYPE members, whose integer values are
			// what sortType saves.
			this.sceneView.SortView.BindEvent<InvenSortView.EVENT>(InvenSortView.EVENT.LowGrade , delegate(int evt , object arg){ this.OnSortSelect(SORT_TYPE.LowGrade); });
			this.sceneView.SortView.BindEvent<InvenSortView.EVENT>(InvenSortView.EVENT.HighGrade , delegate(int evt , object arg){ this.OnSortSelect(SORT_TYPE.HighGrade); });
			this.sceneView.SortView.BindEvent<InvenSortView.EVENT>(InvenSortView.EVENT.Newest , delegate(int evt , object arg){ this.OnSortSelect(SORT_TYPE.Newest); });
			this.sceneView.SortView.BindEvent<InvenSortView.EVENT>(InvenSortView.EVENT.Switch , delegate(int evt , object arg){ this.OnSortSwitch(); });
			this.sceneView.SortView.BindEvent<InvenSortView.EVENT>(InvenSortView.EVENT.Material , delegate(int evt , object arg){ this.OnSortMaterial(); });
			
			// 정렬 설정 텍스트
			string materialStr = com.quaretra.project.app.control.LocaleControl.GetString(50203004); 
			string newestStr = com.quaretra.project.app.control.LocaleControl.GetString(50203003); 
			string highGradeStr = com.quaretra.project.app.control.LocaleControl.GetString(50203002); 
			string lowGradeStr = com.quaretra.project.app.control.LocaleControl.GetString(50203001); 
			string exchangeThemeStr = com.quaretra.project.app.control.LocaleControl.GetString(21700009);
			// The sort view starts from the saved sort type as an int, so its option order must
			// follow SORT_TYPE.
			this.sceneView.SortView.Init(
				(int)this.sortType ,
				materialStr ,
				newestStr ,
				highGradeStr ,
				lowGradeStr ,
				exchangeThemeStr
			);
			
			// 텍스트
			this.sceneView.NoneView.Refresh(com.quaretra.project.app.control.LocaleControl.GetString(50303004));
			this.sceneView.BtnStore.Text = com.quaretra.project.app.control.LocaleControl.GetString(50104001);

			// 인벤토리 갯수 갱신
			this.sceneView.GroupView.PageJumpComplete = OnUpdateGroupCount;
			// Images the view passes through this callback take the league color while
			// GameControl.IsSuperstarLeague is set, otherwise their own base color.
			this.sceneView.SetColorCallback(delegate (Image image , Color baseColor , int index) {
				if(GameControl.IsSuperstarLeague)
				{
					image.color = ViewControl.SUPERSTAR_LEAGUE_COLOR;
				} 
				else 
				{
					image.color = baseColor;
				}
			});

			// 카드 리스트
			this.displayCardList = new List<InventoryControl.CardItem>();
			// The working lists are created here, before the first UpdateDisplayCardList in
			// SetStateLoadingData, which only clears and refills them.
			this.materialCardList = new List<InventoryControl.CardItem>();
			this.materialCardMap = new Dictionary<long, InventoryControl.CardItem>();
			this.materialCardItemList = new List<InventoryControl.CardItem>();

			// 바로 장착 하기
			this.isEnterImmediately = false;
			
			// 로딩 화면 종료
			LoadingIndicator.Complete();
			Fade.Close();
			// The view stays hidden through all entry states and is first shown in
			// SetStateWaitDone.
			this.sceneView.Hide();

			// 이벤트 팝업 상태 설정
			this.SetStateSpecialStore();
		}

		//------------------------------------------------------
		// 장면이 닫힐때
		//------------------------------------------------------
		protected override void OnClose () {
			SceneControl.IsUpdateGC = true;
			// Help may still be open from the entry chain and IntensifyAssist from OnIntensifyTry;
			// both are closed together with the scene.
			HelpAssist.Close();
			IntensifyAssist.Close();

			// Each unbinding here mirrors a BindEvent call made in OnOpen.
			this.sceneView.RemoveEvent<InventoryView.EVENT>(InventoryView.EVENT.Store);
			this.sceneView.SelectView.RemoveEvent<InvenCardSelectView.EVENT>(InvenCardSelectView.EVENT.Sell);
			this.sceneView.MainView.RemoveEvent<InvenCardMainView.EVENT>(InvenCardMainView.EVENT.Change);
			this.sceneView.MainView.RemoveEvent<InvenCardMainView.EVENT>(InvenCardMainView.EVENT.Intensify);
			this.sceneView.MainView.RemoveEvent<InvenCardMainView.EVENT>(InvenCardMainView.EVENT.ExchangeTheme);
			this.sceneView.EquipView.RemoveEvent<InvenCardEquipView.EVENT>(InvenCardEquipView.EVENT.Cancel);
			this.sceneView.EquipView.RemoveEvent<InvenCardEquipView.EVENT>(InvenCardEquipView.EVENT.Equip);
			this.sceneView.IntensifyView.RemoveEvent<InvenCardIntensifyView.EVENT>(InvenCardIntensifyView.EVENT.Material);
			this.sceneView.IntensifyView.RemoveEvent<InvenCardIntensifyView.EVENT>(InvenCardIntensifyView.EVENT.Recommend);
			this.sceneView.IntensifyView.RemoveEvent<InvenCardIntensifyView.EVENT>(InvenCardIntensifyView.EVENT.Try);
			this.sceneView.GroupView.RemoveEvent<InvenGroupView.EVENT>(InvenGroupView.EVENT.Item);
			this.sceneView.GroupView.RemoveEvent<InvenGroupView.EVENT>(InvenGroupView.EVENT.Left);
			this.sceneView.GroupView.RemoveEvent<InvenGroupView.EVENT>(InvenGroupView.EVENT.Right);
			this.sceneView.CardView.RemoveEvent<InvenCardView.EVENT>(InvenCardView.EVENT.Item);
			this.sceneView.SortView.RemoveEvent<InvenSortView.EVENT>(InvenSortView.EVENT.Open);
			this.sceneView.SortView.RemoveEvent<InvenSortView.EVENT>(InvenSortView.EVENT.Close);
			this.sceneView.SortView.RemoveEvent<InvenSortView.EVENT>(InvenSortView.EVENT.LowGrade);
			this.sceneView.SortView.RemoveEvent<InvenSortView.EVENT>(InvenSortView.EVENT.HighGrade);
			this.sceneView.SortView.RemoveEvent<InvenSortView.EVENT>(InvenSortView.EVENT.Newest);
			this.sceneView.SortView.RemoveEvent<InvenSortView.EVENT>(InvenSortView.EVENT.Material);
			this.sceneView.SortView.RemoveEvent<InvenSortView.EVENT>(InvenSortView.EVENT.Switch);

			// Event 해제
			Ext.Event.BroadcastTunnel<string , object[]>.Remove(
				"com.quaretra.inventory.card.get",
				OnUpdateCardGet
			);
			Ext.Event.BroadcastTunnel<string , object[]>.Remove(
				"com.quaretra.inventory.card.sell",
				OnUpdateCardSell
			);
			Ext.Event.BroadcastTunnel<string , object[]>.Remove(
				"com.quaretra.inventory.card.count",
				OnUpdateCardCount
			);
			Ext.Event.BroadcastTunnel<string , object[]>.Remove(
				"com.quaretra.inventory.card.equip",
				OnUpdateCardEquip
			);
			Ext.Event.BroadcastTunnel<string , object[]>.Remove(
				"com.quaretra.inventory.card.unequip",
				OnUpdateCardUnequip
			);
			Ext.Event.BroadcastTunnel<string , object[]>.Remove(
				"com.quaretra.inventory.themeexchange.refresh",
				OnUpdateThemeExchange
			);
		}

		//------------------------------------------------------
		// 뒤로 가기
		//------------------------------------------------------
		protected override void OnBack(){
			// 효과음 재생
			SoundFx.Play(AssetControl.SOUND_CLOSE);

			// Back depends on the state: Default leaves for the previous scene, Main returns to
			// Default, and Equip and Intensify return to Main.
			switch((STATE)this.State)
			{
				case STATE.Default:
					InventoryControl.HideNewMark();

					// 로딩 화면 표시
					LoadingIndicator.Active();

					// 이전 씬으로 이동
					SceneControl.OpenScene(SceneControl.PrevSceneId , null , null);
					break;
				case STATE.Main:
					this.isEnterImmediately = false;
					this.SetStateDefault(true);
					// SetStateDefault does not rewrite the group counter text, so it is refreshed
					// here from the stored group index.
					this.SetGroupViewCount();
					break;
				case STATE.Equip:
					// In Equip, equippedCardItem holds the tapped candidate and selectedCardItem
					// the card used for comparison; when that comparison card is not worn, the
					// candidate becomes the selection again for Main. When the selection is null
					// it stays null and Main shows the empty view.
					if(this.selectedCardItem != null && this.selectedCardItem.IsEquip == false)
					{
						this.selectedCardItem = this.equippedCardItem;
					}

					this.equippedCardItem = null;
					this.SetStateMain(true);
					break;
				case STATE.Intensify:
					// The sort toggle display goes back to the group setting, since Intensify was
					// showing IsSortIntensify.
					this.sceneView.SortView.Refresh(this.IsSortGroup);
					// Clears the IsMaterial flags and the chosen materials so that Main starts
					// with no card marked as material.
					this.ClearMaterialCardItem();
					this.SetStateMain(true);
					break;
			}
		}


		//------------------------------------------------------
		// 카드 관리 업데이트
		//------------------------------------------------------
		private void OnUpdateCardGet(object[] args) {
			if(this.sceneView != null)
			{
				// Rebuilds with the sort toggle of the current screen, Intensify having its own,
				// and keeps the last filter kind; the default isReload resets the card view's
				// data.
				if(this.State != (int)STATE.Intensify)
				{
					this.UpdateDisplayCardList(this.IsSortGroup, this.extractType);
				}
				else
				{
					this.UpdateDisplayCardList(this.IsSortIntensify, this.extractType);
				}
			}
		}

		//------------------------------------------------------
		// 카드 판매 업데이트
		//------------------------------------------------------
		private void OnUpdateCardSell(object[] args) {
			if(this.sceneView != null)
			{
				// After a sale the scene returns to Default with its selection cleared, and then
				// the full list is rebuilt under the group toggle.
				this.SetStateDefault(true);
				this.SetGroupViewCount();
				this.UpdateDisplayCardList(this.IsSortGroup, EXTRACT_TYPE.All);
			}
		}

		//------------------------------------------------------
		// 카드 카운트 업데이트
		//------------------------------------------------------
		private void OnUpdateCardCount(object[] args) {
			if(sceneView != null)
			{
				// Current count is the number of entries in InventoryControl.CardMap, shown
				// against UserControl.CardInvenMaxCount through a locale format that takes the two
				// values, for example 37 and 100.
				int currCount = InventoryControl.CardMap.Count;
				int maxCount = UserControl.CardInvenMaxCount;
				
				sceneView.CardView.Count = string.Format(LocaleControl.GetString(50801001) , currCount , maxCount);
			}
		}

		//------------------------------------------------------
		// 카드 장착 업데이트
		//------------------------------------------------------
		private void OnUpdateCardEquip(object[] args) {
			if(this.sceneView != null)
			{
				// Default only refreshes cells; Main and Intensify re-read the worn card; Equip
				// turns the candidate into the selection.
				switch((STATE)this.State)
				{
					case STATE.Default:
						SetStateDefault(false);
						break;

					case STATE.Main:
					case STATE.Intensify:
						// The list is rebuilt when nothing was selected or no candidate was
						// pending, otherwise only refreshed. The selection becomes the card
						// InventoryControl now reports as worn by the selected artist, so
						// selectedArtistData must be set here.
						bool isReload = (selectedCardItem == null) ? true : false;
						bool isSelfEquip = (equippedCardItem == null) ? true : false;
						
						// 카드 찾아서 보여주기
						selectedCardItem = InventoryControl.GetEquippedCard(selectedArtistData.Code);
						equippedCardItem = null;
						
						if(isReload == true || isSelfEquip == true)
						{
							SetStateMain(true);
						} else {
							SetStateMain(false);
						}
						break;
						
					case STATE.Equip:
						// The candidate that was just equipped becomes the shown card, and Main is
						// rebuilt with reload.
						selectedCardItem = equippedCardItem;
						equippedCardItem = null;
						
						SetStateMain(true);
						break;
				}
			}
		}

		//------------------------------------------------------
		// 카드 착용 해제 업데이트
		//------------------------------------------------------
		private void OnUpdateCardUnequip(object[] args) {
			if(this.sceneView != null)
			{
				// After unequipping, no card is shown for the artist, so Main displays the empty
				// view while its list stays filtered by selectedArtistData.
				selectedCardItem = null;
				SetStateMain(false);
			}
		}

		//------------------------------------------------------
		// 카드 작사 교체 업데이트
		//------------------------------------------------------	
		private void OnUpdateThemeExchange(object[] args) {
			// Only refreshes while Main is showing; other states pick the change up on their next
			// rebuild.
			if(this.sceneView != null && this.State == (int)STATE.Main)
			{
				SetStateMain(false);
			}
		}

		//------------------------------------------------------
		// 카드셑 리스트 업데이트
		//------------------------------------------------------
		private void OnUpdateGroupCount(int pageIndex) {
			// Runs as the group view's PageJumpComplete callback, so both swipes and OnGroupArrow
			// jumps end here; nothing happens when the page already equals SelectedGroupIndex.
			int currIndex = InventoryControl.SelectedGroupIndex;
			if(currIndex != pageIndex)
			{
				SoundFx.Play(AssetControl.SOUND_SLIDEGROUPLIST);
				
				// The counter shows a 1-based page: page index 0 of 12 groups is shown with the
				// values 1 and 12.
				int displayMaxCount = InventoryControl.DisplayGroupList.Count;
				
				// 카드 갯수 갱신
				sceneView.GroupView.Count = string.Format(LocaleControl.GetString(50802001) , (pageIndex+1) , displayMaxCount);
				
				/// 보여지는 카드셑 인덱스 설정
				InventoryControl.SelectedGroupIndex = pageIndex;
				
				/// 다시 찾기
				isGroupMoving = true;
				// isGroupMoving is raised only around this call, letting SetStateDefaultMove skip
				// the card rebuild when group filtering is off.
				SetStateDefaultMove(IsSortGroup);
				isGroupMoving = false;
			}
		}

		//------------------------------------------------------
		// 상태변경
		//------------------------------------------------------
		// [상태] - 스페셜 스토어
		private void SetStateSpecialStore() {
			// 상태 전환
			SetState(STATE.SpecialStore);
			
			// 이벤트 알리기
			SpecialStoreControl.Increase(PrintSight.INVENTORY , ActionType.ENTRY);
			
			// 스페셜 스토어
			SpecialStoreAssist.Open(
				delegate() {
					// The entry chain continues to help, and then to loading, only from this
					// completion callback.
					this.SetStateHelp();
				},
				false
			);
		}
		
		// [상태] - 헬프
		private void SetStateHelp() {
			// 상태 전환
			SetState(STATE.Help);
			
			// HelpAssist continues the entry chain into SetStateLoadingData through its callback;
			// OnClose also closes it.
			HelpAssist.Open(
				HelpControl.STATE.Card,
				delegate()
				{
					this.SetStateLoadingData();
				}
			);
		}
		
		// [상태] - 데이터 로딩
		private void SetStateLoadingData() {
			// 상태 전환
			SetState(STATE.LoadingData);
			
			// 갯수
			OnUpdateCardCount(null);

			// 그룹 설정
			InventoryControl.UpdateDisplayGroupList();
			
			// Counter captured by the state task at the end of this method and advanced on each of
			// its runs.
			int idleFrame = 0;
			int selectedGroupIndex = InventoryControl.SelectedGroupIndex;
			int displayMaxCount = InventoryControl.DisplayGroupList.Count;

			// 그룹 카드 갯수 설정
			sceneView.GroupView.SetData(
				displayMaxCount,
				delegate(InvenGroupItemView view, int index) {
					// Cells ask for data by index, and the view's own params object is handed back
					// so GetGroupViewData fills it in place.
					return GetGroupViewData(InventoryControl.DisplayGroupList[index] , view.GetParam());
				}
			);
			
			// 그룹 카드 갯수 갱신
			sceneView.GroupView.Count = string.Format(LocaleControl.GetString(50802001) , (selectedGroupIndex+1) , displayMaxCount);
			
			// 그룹 카드 이동
			sceneView.GroupView.JumpToDataIndex(selectedGroupIndex , false);

			// 카드 이동
			UpdateDisplayCardList(this.IsSortGroup , EXTRACT_TYPE.All);
			
			// 마지막 단계
			this.AddStateTask(delegate() {
				// The first run only increments idleFrame; the second run enters SetStateWait, so
				// the texture collection starts from a later task run instead of directly after
				// the scroller setup above.
				if(idleFrame >= 1)
				{
					SetStateWait();
				}
				idleFrame++;
			});
		}

		// 그룹 카드 갯수 갱신
		private void SetGroupViewCount() {
			int selectedGroupIndex = InventoryControl.SelectedGroupIndex;
			int displayMaxCount = InventoryControl.DisplayGroupList.Count;
			// Same 1-based counter as OnUpdateGroupCount, rebuilt from the stored group index.
			sceneView.GroupView.Count = string.Format(LocaleControl.GetString(50802001) , (selectedGroupIndex+1) , displayMaxCount);
		}
			
		// [상태] - 로딩 이미지 캐싱
		private void SetStateWait() {
			// 상태 전환
			SetState(STATE.Wait);
			
			// Collects every texture path the first screen needs and preloads them all before the
			// view is shown.
			List<WWWFile.DownloadPath> path = new List<WWWFile.DownloadPath>();
			
			// 보여지는 그룹 카드 이미지 확장
			if( 0 < InventoryControl.DisplayGroupList.Count )
			{
				// Walks the visible cells from StartDataIndex up to but not including
				// EndDataIndex, wrapping at NumberOfCells: start 8, end 2, 10 cells visits 8, 9, 0
				// and 1. When start equals end the walk goes all the way round once.
				int startIndex = sceneView.GroupView.Scroller.StartDataIndex;
				int endIndex = sceneView.GroupView.Scroller.EndDataIndex;
				int maxCount = sceneView.GroupView.Scroller.NumberOfCells;
				
				int currentIndex = startIndex;
				do
				{
					// 카드셋 데이터
					InventoryControl.GroupItem groupItem = InventoryControl.DisplayGroupList[currentIndex];
					
					// 그룹 카드셋 섬네일 이미지 확장
					if(groupItem != null)
					{
						groupItem.ExtractPath(path);
					}
					
					currentIndex++;
					// A cell count of 0 forces the index to 0 instead of taking a modulo by zero.
					currentIndex = (maxCount != 0) ? (currentIndex%maxCount) : 0;
				}while(currentIndex != endIndex);
			}
			
			// 보여지는 카드 이미지 확장
			if( 0 < this.displayCardList.Count )
			{
				// Same wrap-around walk over the card scroller, reading displayCardList filled by
				// the earlier UpdateDisplayCardList.
				int startIndex = sceneView.CardView.Scroller.StartDataIndex;
				int endIndex = sceneView.CardView.Scroller.EndDataIndex;
				int maxCount = sceneView.CardView.Scroller.NumberOfCells;
				
				int currentIndex = startIndex;
				do
				{
					// 카드 데이터
					InventoryControl.CardItem card = this.displayCardList[currentIndex];
					
					// 카드 섬네일 이미지 확장
					if(card != null)
					{
						card.ExtractSmallImagePath(path);
					}
					
					currentIndex++;
					currentIndex = (maxCount != 0) ? (currentIndex%maxCount) : 0;
				}while(currentIndex != endIndex);
			}
			
			// 테마 이미지 확장
			Dictionary<short , ThemeTypeControl.Data>.Enumerator iterator = ThemeTypeControl.Map.GetEnumerator();
			// Each theme type adds its background image, any animation frames, and large and small
			// grade images for every CardGrade from C through S, a loop that depends on those enum
			// values rising in order.
			while(iterator.MoveNext())
			{
				ThemeTypeControl.Data themeType = (ThemeTypeControl.Data)iterator.Current.Value;

				// 배경 이미지
				WWWFile.DownloadPath bgImagePath = themeType.BackgroundImagePath;
				if(bgImagePath != null)
				{
					path.Add(bgImagePath);
				}

				// 배경 애니 이미지
				List<WWWFile.DownloadPath> bgAnimImagePath = themeType.BackgroundAnimImagePath;
				if(bgAnimImagePath != null)
				{
					for(int i = 0 ; i < bgAnimImagePath.Count ; i++)
					{
						path.Add(bgAnimImagePath[i]);
					}
				}

				// 등급
				for(CardGrade cardGrade = CardGrade.C ; cardGrade <= CardGrade.S ; cardGrade++)
				{
					// Large
					path.Add(themeType.GetGradeImagePath(cardGrade , ThemeTypeControl.TYPE.Large));

					// Small
					path.Add(themeType.GetGradeImagePath(cardGrade , ThemeTypeControl.TYPE.Small));
				}
			}
			
			// 이미지 다운로드
			LoadingIndicator.Active();
			// The indicator stays up until every collected path is preloaded; only then does the
			// callback move to WaitDone and show the view.
			AssetControl.PreloadTexture(
				path,
				delegate()
				{
					LoadingIndicator.Complete();
					SetStateWaitDone();
				}
			);
		}
				
		// [상태] - 로딩 이미지 캐싱 완료
		private void SetStateWaitDone() {
			// 상태 전환
			SetState(STATE.WaitDone);
			
			// 화면 표시
			sceneView.Show();
			
			// 기본 상태
			SetStateDefault(true);
		}

		// [상태] - 기본 상태
		private void SetStateDefault(bool isReload = false) {
			// 상태 전환
			SetState(STATE.Default);

			// 선택 정보 초기화
			this.selectedArtistData = null;
			// Default has no artist, card, candidate or chosen materials, so all four are cleared
			// before the layout is shown.
			this.selectedCardItem = null;
			this.equippedCardItem = null;

			// 강화 리스트
			this.materialCardItemList.Clear();

			// 인벤토리 뷰 갱신
			this.sceneView.ShowDefaultLayout();

			// 보여지는 카드셑 리스트 갱신
			this.sceneView.GroupView.Refresh();
			// Jumps to the stored group index, which OnCardItem may have moved to the tapped
			// card's group.
			this.sceneView.GroupView.JumpToDataIndex(InventoryControl.SelectedGroupIndex , false);
			
			// 컨텐츠 갱신
			this.UpdateDisplayCardList(this.IsSortGroup , EXTRACT_TYPE.All , isReload);
		}
		
		// [상태] - 그룹 카드 이동 상태
		private void SetStateDefaultMove(bool isReload = false) {
			// 상태 전환
			SetState(STATE.Default);

			// 선택 정보 초기화
			this.selectedArtistData = null;
			// Same reset as SetStateDefault except that ShowDefaultLayout is not called, so the
			// layout on screen is left as it is.
			this.selectedCardItem = null;
			this.equippedCardItem = null;

			// 강화 리스트
			this.materialCardItemList.Clear();
			
			// 보여지는 카드셑 리스트 갱신
			this.sceneView.GroupView.Refresh();
			this.sceneView.GroupView.JumpToDataIndex(InventoryControl.SelectedGroupIndex , false);
			
			// 컨텐츠 갱신
			if (isGroupMoving && !IsSortGroup)
				return;

			// Reached when no group move is in progress or group filtering is on, the only cases
			// where the list depends on the selected group.
			this.UpdateDisplayCardList(this.IsSortGroup , EXTRACT_TYPE.All , isReload);
		}
		
		// [상태] - 메인 상태
		private void SetStateMain(bool isReload) {
			// 상태 전환
			SetState(STATE.Main);
			
			// 인벤토리 뷰 갱신
			this.sceneView.ShowMainLayout();
			
			// 캐릭터 카드 개체 갱신
			this.sceneView.SelectView.Refresh(this.GetSelectViewData(this.selectedCardItem , this.selectedArtistData , null , true));
			// With a card, the event multipliers for success rate and price are read for it, and a
			// success multiplier other than 1.0 marks an event. Without one, both reset to 1.0 and
			// the empty view is shown; the list below still filters by selectedArtistData.
			if(this.selectedCardItem != null)
			{
				// 성공 확률 변경
				InventoryControl.CheckIntensifyEvent(this.selectedCardItem.Card , out probabilityRate , out priceRate);

				// 강화 이벤트 중 표시
				bool isEvent = (probabilityRate == 1.0f) ? false : true;

				// 기능 표시
				this.sceneView.MainView.Active();
				this.sceneView.MainView.Refresh(GetMainViewData(this.selectedCardItem , isEvent));
			}
			else
			{
				this.probabilityRate = 1.0f;
				this.priceRate = 1.0f;

				// 캐릭터 카드 없음 표시
				this.sceneView.NoneView.Active();
			}
			
			// 컨텐츠 갱신
			UpdateDisplayCardList(this.IsSortGroup , EXTRACT_TYPE.Artist , isReload);
		}

		// [상태] - 장착 상태
		private void SetStateEquip() {
			// 상태 전환
			SetState(STATE.Equip);
			
			// 인벤토리 뷰 갱신
			this.sceneView.ShowEquipLayout();

			// 캐릭터 카드 개체 갱신
			this.sceneView.SelectView.Refresh(this.GetSelectViewData(this.selectedCardItem , this.selectedArtistData , this.equippedCardItem));
			
			// 기능 버튼 개체 갱신
			this.sceneView.EquipView.Refresh(GetEquipViewData(this.equippedCardItem , this.selectedArtistData , this.selectedCardItem));
		}

		// [상태] - 강화 상태
		private void SetStateIntensify(bool isReload) {
			// 상태 전환
			SetState(STATE.Intensify);
			
			// 인벤토리 뷰 갱신
			List<CardIntensifyControl.Item> contents = new List<CardIntensifyControl.Item>();
			
			// Ends true only when the chosen list is non-empty and holds nothing but material
			// cards; it is passed on as isPerfectPercentage, so the guaranteed-success text can
			// apply only in that case.
			bool isNoMaterial = true;
			// Builds one rate and price entry per chosen item, up to MaxMaterial: a normal card
			// looks up the pairing of the target's and its own IntensifyCode, a material card uses
			// its own IntensifyPercentage (null counts as 0) with price 0.
			for(int i = 0 ; i < InventoryControl.MaxMaterial ; i++)
			{
				if(i < materialCardItemList.Count)
				{
					InventoryControl.CardItem item = materialCardItemList[i];
					if(item.IsMaterialCard == false)
					{
						contents.Add(CardIntensifyControl.Find(this.selectedCardItem.IntensifyCode, item.IntensifyCode));
						if(isNoMaterial == true){ isNoMaterial = false; }
					}
					else
					{
						short? percentage = item.Card.IntensifyPercentage;
						if(percentage.HasValue == false){ percentage = 0; }
						CardIntensifyControl.Item rate = new CardIntensifyControl.Item((short)percentage , 0);
						contents.Add(rate);
					}
				}
			}

			// 재료가 있는가?
			if(materialCardItemList.Count == 0)
			{
				isNoMaterial = false;
			}

			// 확률 갱신
			double per = 0;
			int currPrice = 0;
			// contents follows the order of materialCardItemList, so index j names the same
			// material in both.
			for(int j = 0 ; j < contents.Count ; j++)
			{
				if(materialCardItemList[j] != null)
				{
					// 강화 재료가 아니라 카드면? 행운률 감안해서 계산
					if(materialCardItemList[j].IsMaterialCard == false)
					{
						// A normal card's rate is scaled by the event multiplier as 1-(1-r)^m and
						// cut to two decimals: rate 30 with m 1.5 gives 1-0.7^1.5 = 0.4143, then
						// 4143, and 41.43 is added. With m 1.0 it adds 30.
						per += (int)(((1-Math.Pow((1-(contents[j].Rate/100d)), this.probabilityRate))*10000))/100f;
					}
					else
					{
						// A material card adds its own percentage unchanged by the event
						// multiplier, cut to a whole number.
						per += (int)contents[j].Rate;
					}
				} 

				// Each price is scaled by priceRate and truncated before summing: prices 1000 and
				// 1500 at 0.8 give 800 + 1200 = 2000. Material cards add 0.
				double price = contents[j].Price * priceRate;
				
				currPrice += (int)Math.Truncate(price);
			}
			
			// Kept for OnIntensifyTry, which passes this exact figure to IntensifyAssist.
			intensifyPrice = currPrice;

			bool isEvent12 = (probabilityRate == 1.0f) ? false : true;

			// 인벤토리 뷰 갱신
			sceneView.ShowIntensifyLayout();
			
			// 처리 할 카드 갱신
			sceneView.SelectView.Refresh(this.GetSelectViewData(this.selectedCardItem , this.selectedArtistData));
			
			// 강화 파라미터 갱신
			sceneView.IntensifyView.Refresh(GetIntensifyViewData(
				this.selectedCardItem,
				materialCardItemList,
				per,
				currPrice ,
				isEvent12 ,
				isNoMaterial
			));
			
			// Uses the Intensify list's own toggle and the material filter; callers choose whether
			// the cells are rebuilt.
			UpdateDisplayCardList(this.IsSortIntensify , EXTRACT_TYPE.Material , isReload);
		}

		//------------------------------------------------------
		// 리스트 갱신
		//------------------------------------------------------
		// 카드셑 내용 갱신
		private void UpdateDisplayCardList(bool isSort , EXTRACT_TYPE type , bool isReload = true) {
			// Remembered so that OnUpdateCardGet can rebuild later with the same filter.
			this.extractType = type;

			// Both lists are refilled from InventoryControl.CardMap on every call; material cards
			// are gathered in materialCardList so they can be placed as one block.
			this.displayCardList.Clear();
			this.materialCardList.Clear();

			Dictionary<long , InventoryControl.CardItem>.Enumerator iterator = InventoryControl.CardMap.GetEnumerator();
			while(iterator.MoveNext())
			{
				InventoryControl.CardItem cardItem = iterator.Current.Value;
				bool isMaterial = cardItem.IsMaterialCard;
				
				switch(type)
				{
					case EXTRACT_TYPE.All:
						AddCardItem(isSort , cardItem , isMaterial);
						break;

					case EXTRACT_TYPE.Artist:
						// The Artist filter reads selectedArtistData and the Material filter reads
						// selectedCardItem, so each needs its field set before this runs.
						ExtractWithArtist(isSort , cardItem , this.selectedCardItem , this.selectedArtistData , isMaterial);
						break;
						
					case EXTRACT_TYPE.Material:
						ExtractWithMaterialCard(isSort , cardItem , this.selectedCardItem , isMaterial);
						break;
				}
			}

			// 정렬
			switch(sortType)
			{
				case SORT_TYPE.Newest:
					// Both lists use the same comparer, chosen from the saved sortType.
					displayCardList.Sort(new System.Comparison<InventoryControl.CardItem>(InventoryControl.CompareWithNewest));
					materialCardList.Sort(new System.Comparison<InventoryControl.CardItem>(InventoryControl.CompareWithNewest));
					break;

				case SORT_TYPE.HighGrade:
					displayCardList.Sort(new System.Comparison<InventoryControl.CardItem>(InventoryControl.CompareWithHighGrade));
					materialCardList.Sort(new System.Comparison<InventoryControl.CardItem>(InventoryControl.CompareWithHighGrade));
					break;

				case SORT_TYPE.LowGrade:
					displayCardList.Sort(new System.Comparison<InventoryControl.CardItem>(InventoryControl.CompareWithLowGrade));
					materialCardList.Sort(new System.Comparison<InventoryControl.CardItem>(InventoryControl.CompareWithLowGrade));
					break;
			}

			// 재료 카드 상위 표시 여부
			bool isSortMaterial = IsSortMaterial;

			// 재료 카드 상위 표시
			if(isSortMaterial == true)
			{
				// Inserting from the last material card back to the first at index 0 keeps their
				// sorted order: [m1, m2] before [a, b] gives [m1, m2, a, b].
				for(int i = materialCardList.Count-1 ; i >= 0 ; i--)
				{
					displayCardList.Insert(0, materialCardList[i]);
				}
			}
			// 일반 카드 상위 표시
			else
			{
				// Otherwise the material cards follow the normal cards, still in their sorted
				// order.
				for(int i = 0 ; i < materialCardList.Count ; i++)
				{
					displayCardList.Add(materialCardList[i]);
				}
			}

			// 카드 갱신
			bool isShowCardNew = (State != (int)STATE.Intensify) ? true : false;
			// A reload resets the card view's item count and its index-based data callback;
			// otherwise the current cells are refreshed. New marks show in every state except
			// Intensify.
			if(isReload == true)
			{
				int displayMaxCount = displayCardList.Count;
				sceneView.CardView.SetData(
					displayMaxCount,
					isShowCardNew,
					delegate(CardSmallView view, int index) {
						// Cells read displayCardList by index when asked, so any change to that
						// list's order needs another pass through this method.
						return ViewControl.GetSmallCardViewData(displayCardList[index] , null , true);
					}
				);
			}
			else
			{
				sceneView.CardView.Refresh(isShowCardNew);
			}
		}

		// 카드셑 리스트 삽입
		private void AddCardItem(bool isSort , InventoryControl.CardItem cardItem , bool isMaterial) {
				// 최근 획득
				if (isSort == false

				// 그룹 카드
				|| cardItem.Card.GroupCode == InventoryControl.SelectedGroupCode)
				{
						// 일반
						if(isMaterial == false)
						{
								// A card is kept when group filtering is off or it belongs to
								// InventoryControl.SelectedGroupCode, going to displayCardList if
								// normal and to materialCardList if it is a material card.
								displayCardList.Add(cardItem);
						}
						// 재료만
						else
						{
								materialCardList.Add(cardItem);
						}
				}
				// 재료 카드는 삽입
				else
				{
					// Material cards from other groups are kept as well, so material cards appear
					// whatever group is selected.
					if(cardItem.IsMaterialCard == true)
					{
						materialCardList.Add(cardItem);
					}
				}
		}

		// 카드 판매 목록 추출
		private void ExtractWithSellCard(bool isSort , InventoryControl.CardItem cardItem , bool isMaterial) {
			// 미착용, 재료
			if(cardItem.IsEquip == false && cardItem.IsMaterialCard == false)
			{
				// 목록 삽입
				AddCardItem(isSort , cardItem , isMaterial);
			}
		}
		
		// 카드셋 아티스트 목록 추출
		private void ExtractWithArtist(bool isSort , InventoryControl.CardItem cardItem , InventoryControl.CardItem selectedCardItem , ArtistControl.Data selectedArtistData , bool isMaterial = false) {
			// 선택한 아타스트
			if(cardItem.Card.ArtistCode == selectedArtistData.Code)
			{
				// 자기 카드 제외
				if(selectedCardItem == null || cardItem.ObjectID != selectedCardItem.ObjectID)
				{
					// 목록 삽입
					AddCardItem(isSort , cardItem , isMaterial);
				}
			}
		}

		// 카드 강화 목록 추출
		private void ExtractWithMaterialCard(bool isSort , InventoryControl.CardItem cardItem , InventoryControl.CardItem selectedCardItem , bool isMaterial = false) {
			// 미착용, 자기 카드 제외
			if(cardItem.IsEquip == false && cardItem.ObjectID != selectedCardItem.ObjectID)
			{
				// 보컬R, 댄스R, 랩R
				if( selectedCardItem.IsRCard)
				{
					// 만렙 미만
					if(selectedCardItem.Level < InventoryControl.MaxRCardLevel)
					{
						// 일반
						if(cardItem.IsMaterialCard == false)
						{
							// Unworn cards other than the target pass while an R target is below
							// MaxRCardLevel, normal or material alike; an R target at that level
							// gets none.
							AddCardItem(isSort , cardItem , isMaterial);
						}
						// 재료
						else
						{
							AddCardItem(isSort , cardItem , isMaterial);
						}
					}
				}
				else
				{
					// 만렙 미만
					if(selectedCardItem.Level < InventoryControl.MaxCardLevel)
					{
						// 목록 삽입
						// 일반
						if(cardItem.IsMaterialCard == false)
						{
							// 목록 삽입
							AddCardItem(isSort , cardItem , isMaterial);
						}
						// 재료
						else
						{
							// 목록 삽입
							AddCardItem(isSort , cardItem , isMaterial);
						}
					}
					else
					{
						// 만렙일 경우 아티스트 등급 보너스 수치가 같은 대상만
						if(cardItem.Card.ArtistCode == selectedCardItem.Card.ArtistCode && cardItem.CardGradeBonusValue == selectedCardItem.CardGradeBonusValue && cardItem.Level == selectedCardItem.Level)
						{
							// At MaxCardLevel a non-R target accepts only cards with the same
							// artist, the same CardGradeBonusValue and the same Level.
							AddCardItem(isSort , cardItem , isMaterial);
						}
					}
				}
			}
		}

		//------------------------------------------------------
		// 강화 재료
		//------------------------------------------------------
		// 재료 등록
		private void RegistMaterialCardItem(InventoryControl.CardItem cardItem) {
			// IsMaterial marks the card as chosen for OnCardItem's toggle, and the list order is
			// the slot order shown in the intensify view.
			cardItem.IsMaterial = true;
			this.materialCardItemList.Add(cardItem);
		}

		// 재료 해제
		private void UnregistMaterialCardItem(InventoryControl.CardItem cardItem) {
			// List.Remove drops the first matching entry, and later materials move down one slot.
			cardItem.IsMaterial = false;
			this.materialCardItemList.Remove(cardItem);
		}

		// 재료 갱신
		private void ClearMaterialCardItem() {
			// Resets IsMaterial for every card in displayCardList, then empties the chosen list.
			for(int i = 0 ; i < this.displayCardList.Count ; i++)
			{
				this.displayCardList[i].IsMaterial = false;
			}

			// 강화 리스트
			this.materialCardItemList.Clear();
		}

		//------------------------------------------------------
		// 업데이트
		//------------------------------------------------------
		// 카드 판매 버튼 이벤트
		private void OnSell()
		{
			// 효과음 재생
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// 카드 판매
			if (selectedCardItem != null)
			{
				// 이미지 찾아 미리 캐싱
				List<WWWFile.DownloadPath> path = new List<WWWFile.DownloadPath>();
				// The large card image is preloaded first so the sell popup opens with it ready.
				selectedCardItem.ExtractLargeImagePath(path);

				LoadingIndicator.Active();
				AssetControl.PreloadTexture(
					path,
					delegate ()
					{
						LoadingIndicator.Complete();

						// 판매 설정
						CardSellPopup.Params popData = new CardSellPopup.Params();
						popData.icon = LocaleControl.GetString(50601001);
						popData.title = LocaleControl.GetString(50602001);
						popData.message = LocaleControl.GetString(50603001);
						popData.btnOkText = LocaleControl.GetString(50604001);
						popData.btnCancelText = LocaleControl.GetString(50604002);
						popData.cardParam = ViewControl.GetLargeCardViewData(selectedCardItem, null);
						popData.price = selectedCardItem.SellPrice;

						ViewControl.OpenPopup("Custom/Popup_Card_Sell", popData,

							delegate (Popup pop, Popup.Result btn)
							{
								// Only the OK button sells. This callback only hides the
								// indicator; the screen update is left to OnUpdateCardSell,
								// registered for the sell broadcast.
								if(btn.isOk == true)
								{
									LoadingIndicator.Active();

									// 판매 접근
									InventoryControl.Sell(selectedCardItem , delegate(API_RESULT result){
										LoadingIndicator.Complete();
									});
								}
							}
						);
					}
				);
			}
		}

		// 카드 정보 버튼 이벤트
		private void OnInfo()
		{
			// 효과음 재생
			SoundFx.Play(AssetControl.SOUND_SELECT);

			CardInfoPopup.Params popData = new CardInfoPopup.Params();
			popData.icon = LocaleControl.GetString(50403010 , "icon_information");
			popData.title = LocaleControl.GetString(50403011 , "INFORMATION");
			popData.btnOkText = LocaleControl.GetString(50403012 , "OK");
			popData.artistHeader = LocaleControl.GetString(50403013 , "Artist");
			popData.birthdayHeader =LocaleControl.GetString(50403014 , "Birthday");
			popData.debutDayHeader = LocaleControl.GetString(50403015 , "First Broadcast Day");
			popData.debutWorkHeader = LocaleControl.GetString(50403016 , "Debut Work");

			// Without a selected card the popup opens with its headers and no artist values.
			if (selectedCardItem != null)
			{
				popData.artist = selectedCardItem.Card.Artist.Name;
				popData.birthday = selectedCardItem.Card.Artist.Birthday;
				popData.debutDay = selectedCardItem.Card.Artist.Debut;
				popData.debutWork = selectedCardItem.Card.Artist.DebutAlbum;
			}

			ViewControl.OpenPopup("Custom/Popup_Card_Info", popData,

			delegate (Popup pop, Popup.Result btn)
				{

				}
			);
		}

		// 선택된 카드 착용
		private void OnChange()
		{
			if (selectedCardItem != null)
			{
				// 효과음 재생
				SoundFx.Play(AssetControl.SOUND_SELECT);

				// 착용 상태일때만 해제
				if(selectedCardItem.IsEquip == true)
				{
					// A worn card is taken off, and Main is rebuilt once the server call returns.
					LoadingIndicator.Active();

					InventoryControl.Unequip(selectedCardItem , delegate(API_RESULT result){
						LoadingIndicator.Complete();
						SetStateMain(true);
					});
				}
				else
				{
					// 선택된 카드 장착
					this.equippedCardItem = selectedCardItem;
					
					// 선택 카드 제거
					this.selectedCardItem = null;
					
					// The tapped card becomes the candidate, and the first worn card in the
					// current list (which in Main holds the same artist's other cards) becomes the
					// comparison card, or null when none is worn.
					int displayMaxCounter = displayCardList.Count;
					for(int i = 0 ; i < displayMaxCounter ; i++)
					{
						InventoryControl.CardItem cardItem = displayCardList[i];
						
						if(cardItem.IsEquip == true)
						{
							// 선택 카드 변경
							this.selectedCardItem = cardItem;
							break;
						}
					}
					
					// 착용 상태로 변경
					SetStateEquip();
				}
			}
		}

		// 선택된 카드 강화
		private void OnIntensify()
		{
			// 효과음 재생
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// The Intensify list starts with its group toggle off, and the event multipliers are
			// read again for the chosen card; selectedCardItem must be set here.
			this.IsSortIntensify = false;
			InventoryControl.CheckIntensifyEvent(this.selectedCardItem.Card , out probabilityRate , out priceRate);

			// 재료 갱신
			ClearMaterialCardItem();

			this.SetStateIntensify(true);
		}

		// 작사 교환하기
		private void OnExchangeTheme()
		{
			// 효과음 재생
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// One helper is kept for the scene's lifetime.
			if(this.themeExchange == null)
			{
				this.themeExchange = new ThemeExchangeAssist();
			}
			
			// 작사 교환 창 열기
			this.themeExchange.Open(
				this.selectedCardItem,
				delegate(InventoryControl.CardItem cardItem) {
					// The helper hands back the card to show; Main is refreshed without resetting
					// the list data.
					this.selectedCardItem = cardItem;
					InventoryControl.OpenGroup();
					// 메인 갱신
					this.SetStateMain(false);
				}
			);
		}
		
		// 선택 카드 착용하기
		private void OnEquip()
		{
			if (equippedCardItem != null)
			{
				// 효과음 재생
				SoundFx.Play(AssetControl.SOUND_EQUIP);

				LoadingIndicator.Active();

				// isEnterImmediately is passed through to InventoryControl.Equip. This callback
				// only handles EquipSlotExcess with a notice popup; the return to Main is handled
				// by OnUpdateCardEquip.
				InventoryControl.Equip(isEnterImmediately, equippedCardItem , delegate(API_RESULT result){
					LoadingIndicator.Complete();

					if(result == API_RESULT.EquipSlotExcess)
					{
						Popup.Params popData = new Popup.Params();
						popData.icon = LocaleControl.GetString(50404007);
						popData.title = LocaleControl.GetString(50404008);
						popData.message = LocaleControl.GetString(50404009);
						popData.btnOkText = LocaleControl.GetString(50404010);
						
						ViewControl.OpenPopup(
							"Popup_Notice_1Btn",
							popData, null, null
						);
					}
				});
			}
		}

		// 선택 재료 해제
		private void OnMaterial(GameObject go)
		{
			try
			{
				// The slot GameObject's name is its index; a name that is not a number makes
				// int.Parse throw, which the catch below logs.
				int cardIndex = int.Parse(go.name);
				
				// Taps on empty slots, at or past the chosen count, do nothing.
				if(this.materialCardItemList != null && cardIndex < this.materialCardItemList.Count)
				{
					// 효과음 재생'
					SoundFx.Play(AssetControl.SOUND_UNEQUIP);

					InventoryControl.CardItem cardItem = this.materialCardItemList[cardIndex];
					if(cardItem != null)
					{
						// 선택된 강화 재료 해제
						UnregistMaterialCardItem(cardItem);
						
						// 다시 보기
						SetStateIntensify(false);
					}
				}
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError(e.ToString());
			}
		}

		// 추천 재료 등록하기
		private void OnRecommend()
		{
			// 효과음 재생'
			SoundFx.Play(AssetControl.SOUND_EQUIP);

			// Splits the current Intensify list into normal and material cards, sorting normal
			// cards with the low-grade comparer and material cards with the high-grade comparer.
			if(0 < displayCardList.Count)
			{
				List<InventoryControl.CardItem> material = new List<InventoryControl.CardItem>();
				List<InventoryControl.CardItem> normal = new List<InventoryControl.CardItem>();

				for(int i = 0; i < displayCardList.Count; i++)
				{
					if (displayCardList[i].IsMaterialCard == false)
					{
						normal.Add(displayCardList[i]);
					}
					else
					{
						material.Add(displayCardList[i]);
					}
				}

				// 낮은 등급 순으로 정렬
				normal.Sort(new System.Comparison<InventoryControl.CardItem>(InventoryControl.CompareWithLowGrade));

				// 높은 등급 순으로 정렬
				material.Sort(new System.Comparison<InventoryControl.CardItem>(InventoryControl.CompareWithHighGrade));

				// count is 1 for a max-level target, otherwise the number of candidates capped at
				// MaxMaterial: with MaxMaterial 5, 2 normal and 1 material give 3, while 4 and 4
				// give 5.
				int totalMaxCount = InventoryControl.MaxMaterial;

				//재료 숫자
				int count = (selectedCardItem != null && selectedCardItem.IsMaxLevel) || normal.Count + material.Count < totalMaxCount
					? (selectedCardItem != null && selectedCardItem.IsMaxLevel) ? 1 : normal.Count + material.Count
					: totalMaxCount;

				// 강화 리스트
				ClearMaterialCardItem();
				
				// Material-first mode registers material cards, up to MaxMaterial, before filling
				// any room left below count with normal cards.
				if(this.IsSortMaterial == true)
				{
					int materialCount = 0;
					for(int i = 0; i < material.Count; i++)
					{
						if (materialCount < totalMaxCount)
						{
							RegistMaterialCardItem(material[i]);
							materialCount++;
						}
					}

					// For example, count 5 with 2 material cards registered leaves room for 3
					// normal cards.
					if(materialCount < count)
					{
						for(int i = 0; i < (count - materialCount); i++)
						{
							if(i < normal.Count)
							{
								RegistMaterialCardItem(normal[i]);
							}
							else
							{
								break;
							}
						}
					}
				}
				else
				{
					// Normal-first mode takes normal cards up to count, then fills the rest with
					// material cards.
					int normalCount = 0;
					for (int i = 0; i < count; i++)
					{
						if (normalCount < totalMaxCount)
						{
							if(i < normal.Count)
							{
								RegistMaterialCardItem(normal[i]);
								normalCount++;
							}
							else
							{
								break;
							}
						}
					}

					if(normalCount < count)
					{
						for(int i = 0; i < (count - normalCount); i++)
						{
							if (i < material.Count)
							{ 
								RegistMaterialCardItem(material[i]);
							}
							else
							{
								break; 
							}
						}
					}
				}

				// 다시 보기
				SetStateIntensify(false);
			}
		}

		// 강화 시도
		private void OnIntensifyTry()
		{
			// 효과음 재생
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// 파라미터
			IntensifyAssist.Params initParams = new IntensifyAssist.Params();
			// The chosen list itself is passed to the assist, as List is a reference type.
			initParams.selectedCardItem = this.selectedCardItem;
			initParams.materialCardItemList = this.materialCardItemList;
			// isEvent follows the same 1.0 rule as SetStateMain, and price is the figure computed
			// by the last SetStateIntensify.
			initParams.isEvent = (probabilityRate == 1.0f) ? false : true;
			initParams.price = intensifyPrice;
			initParams.probabilityRate = probabilityRate;
			initParams.priceRate = priceRate;
			initParams.ratingupColor = this.sceneView.RatingupColor;
			initParams.upgradeColor = this.sceneView.UpgradeColor;
			initParams.powerupColor = this.sceneView.PowerupColor;
			initParams.ratingupSprite = this.sceneView.BtnBoxSprites.GetSprite(1);
			initParams.powerupSprite = this.sceneView.BtnBoxSprites.GetSprite(0);

			// Read before the attempt, so the Refresh result is routed by whether the card was at
			// max level when the try began.
			bool switching = this.selectedCardItem.IsMaxLevel;

			IntensifyAssist.Open(
				initParams,
				delegate(IntensifyAssist.RESULT result)
				{
					switch(result)
					{
						// After a refresh, a try on a max-level card returns to Main; otherwise
						// Intensify is rebuilt with no materials chosen.
						case IntensifyAssist.RESULT.Refresh:
							// 재료 갱신
							this.ClearMaterialCardItem();

							// 다시 보기
							if(switching)
							{
								// 다시 보기
								this.SetStateMain(true);
							}
							else
							{
								// 다시 보기
								this.SetStateIntensify(true);
							}
							break;
							
						case IntensifyAssist.RESULT.MaxLevel:
							// 재료 갱신
							this.ClearMaterialCardItem();

							// 다시 보기
							this.SetStateMain(true);
							break;
						
						// A price mismatch reads the event multipliers again and rebuilds
						// Intensify with no materials, so the shown price is computed anew.
						case IntensifyAssist.RESULT.MissMatchPrice:
							// 강화 이벤트 체크
							InventoryControl.CheckIntensifyEvent(selectedCardItem.Card , out probabilityRate , out priceRate);

							// 재료 갱신
							this.ClearMaterialCardItem();

							// 다시 보기
							this.SetStateIntensify(true);
							break;
						
						// When the player lacks the currency, a tracking event is sent and the
						// store opens on its RhythmPoint page.
						case IntensifyAssist.RESULT.NotEnough:
							TrackingControl.TrackEvent("04_flow", "shopRhythmPoint", "lackRhythmPoint", null, "quantity", 1, null, 0, null, 0);

							// 상점 창 열기
							StoreAssist.Open(StorePopup.TYPE.RhythmPoint, null);
							break;
					}
				}
			);
		}
		
		// 그룹 선택
		private void OnGroupCard(GameObject go) {
			// 효과음 재생'
			SoundFx.Play(AssetControl.SOUND_CARDSELECT);

			// The member index from the tapped name selects both the artist and that artist's
			// entry in the current group's ArtistList and CardItemList, which are read in step; a
			// null card entry leads Main to show the empty view.
			int cardIndex = int.Parse(go.name);
			
			selectedArtistData = InventoryControl.DisplayGroupList[InventoryControl.SelectedGroupIndex].Group.ArtistList[cardIndex];
			selectedCardItem = InventoryControl.DisplayGroupList[InventoryControl.SelectedGroupIndex].CardItemList[cardIndex];
			this.isEnterImmediately = false;

			// 상세 정보 표시
			SetStateMain(true);
		}
		
		// 그룹 화살표
		private void OnGroupArrow(bool isLeft) {
			int selectedGroupIndex = InventoryControl.SelectedGroupIndex;
			int direct = isLeft ? -1 : 1;

			// Only asks for the jump; SelectedGroupIndex and the list change follow in
			// OnUpdateGroupCount once the view reports the new page.
			sceneView.GroupView.JumpToDataIndex(selectedGroupIndex+direct , true);
		}
		
		// 선택 윈형 카드
		private void OnCardItem(GameObject go) {
			try {
				// 인식
				if(go != null)
				{
					// Index into displayCardList taken from the cell's name; parse and range
					// errors land in the catch and are logged.
					int cardIndex = int.Parse(go.name);
					InventoryControl.CardItem cardItem = displayCardList[cardIndex];
					
					if(cardItem != null)
					{
						// Default opens the tapped card's details; Main makes it the equip
						// candidate when nothing or a worn card is selected, else switches the
						// selection to it; Intensify toggles it as a material.
						switch((STATE)this.State)
						{
							// 기본 목록에서
							case STATE.Default:
								// 효과음 재생'
								SoundFx.Play(AssetControl.SOUND_CARDSELECT);
								
								// 강화 재료면
								if(cardItem.IsMaterialCard == true)
								{
									break;
								}
								
								// Material cards are ignored in Default. For other cards the group
								// strip follows the card's group when that group is displayed,
								// that is when DisplayIndex is not -1.
								InventoryControl.GroupItem group = InventoryControl.FindToGroupItem(cardItem.Card.GroupCode);
								if(group.DisplayIndex != -1)
								{
									InventoryControl.SelectedGroupIndex = group.DisplayIndex;
								}
								
								selectedArtistData = cardItem.Card.Artist;
								selectedCardItem = cardItem;
								this.isEnterImmediately = false;
								
								// 상세 정보 표시
								SetStateMain(true);
								break;

							// 메인 목록에서
							case STATE.Main:
								// 효과음 재생'
								SoundFx.Play(AssetControl.SOUND_CARDSELECT);
								
								// 선택 카드, 미착용
								if(selectedCardItem == null || (selectedCardItem != null && selectedCardItem.IsEquip == true))
								{
									// 선택된 카드 착용으로 등록
									equippedCardItem = cardItem;
									
									// 착용 상태로 변경
									SetStateEquip();
								}
								else
								{
									// 선택 카드 변경
									selectedCardItem = cardItem;
									
									// 상세 정보 갱신
									SetStateMain(true);
								}
								break;
								
							// 강화 목록에서
							case STATE.Intensify:
								// 재료임
								if(cardItem.IsMaterial == true)
								{
									// 효과음 재생'
									SoundFx.Play(AssetControl.SOUND_UNEQUIP);
									
									// 선택된 강화 재료 해제
									UnregistMaterialCardItem(cardItem);

									// 다시 보기
									SetStateIntensify(false);
								}
								// 착용
								else
								{
									// A new material is accepted only while fewer than MaxMaterial
									// are chosen, and a max-level target accepts just one.
									if(materialCardItemList.Count < InventoryControl.MaxMaterial)
									{
										if(this.selectedCardItem.IsMaxLevel && materialCardItemList.Count > 0)
										{
											break;
										}

										// 효과음 재생'
										SoundFx.Play(AssetControl.SOUND_EQUIP);
										
										// 재료 등록
										RegistMaterialCardItem(cardItem);
										
										// 다시 보기
										SetStateIntensify(false);
									}
								}
								break;
						}
					}
				}
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError(e.ToString());
			}
		}

		// 정렬 팝업 열기
		private void OnSortOpen()
		{
			// The sort view opens with the toggle that belongs to the current screen:
			// IsSortIntensify in Intensify, IsSortGroup elsewhere.
			bool isSort = (State != (int)STATE.Intensify) ? IsSortGroup : IsSortIntensify;
			// 효과음 재생
			SoundFx.Play(AssetControl.SOUND_SELECT);
			sceneView.SortView.Open(isSort , (int)sortType , IsSortMaterial);
		}

		// 정렬 팝업 닫기
		private void OnSortClose()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			sceneView.SortView.Close((int)sortType);
		}

		// 정렬 타입 선택하기
		private void OnSortSelect(SORT_TYPE type)
		{
			// 효과음 재생
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// Assigning the property saves the type to prefs; the current state is then rebuilt so
			// its list is sorted again.
			this.sortType = type;
			sceneView.SortView.Close((int)sortType);

			switch((STATE)this.State)
			{
				case STATE.Default:
					// 컨텐츠 갱신
					this.SetStateDefault(true);
					break;

				case STATE.Main:
					// 정보창 갱신
					this.SetStateMain(true);
					break;
				
				case STATE.Equip:
					// 정보창 갱신
					this.SetStateEquip();
					break;

				case STATE.Intensify:
					// 정보창 갱신
					this.SetStateIntensify(true);
					break;
			}
		}

		// 정렬 타입 스위칭 하기
		private void OnSortSwitch()
		{
			// 효과음 재생
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// Flips and saves the group toggle that belongs to the current screen, then shows its
			// new value.
			if(this.State != (int)STATE.Intensify)
			{
				this.IsSortGroup = !this.IsSortGroup;

				this.sceneView.SortView.Refresh(this.IsSortGroup);
			}
			// 강화 목록에서 
			else
			{
				this.IsSortIntensify = !this.IsSortIntensify;

				this.sceneView.SortView.Refresh(this.IsSortIntensify);
			}

			// Re-entering the current state rebuilds its list under the new setting.
			switch((STATE)this.State)
			{
				case STATE.Default:
					// 컨텐츠 갱신
					this.SetStateDefault(true);
					break;

				case STATE.Main:
					// 정보창 갱신
					this.SetStateMain(true);
					break;
				
				case STATE.Equip:
					// 정보창 갱신
					this.SetStateEquip();
					break;

				case STATE.Intensify:
					// 정보창 갱신
					this.SetStateIntensify(true);
					break;
			}
		}

		//재료카드 상위 표시
		private void OnSortMaterial()
		{
			// 효과음 재생 
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// Flips and saves material-first ordering; the state rebuild below applies it to
			// displayCardList.
			this.IsSortMaterial = !this.IsSortMaterial;
			this.sceneView.SortView.SortMaterial(this.IsSortMaterial);

			switch((STATE)this.State)
			{
				case STATE.Default:
					// 컨텐츠 갱신
					this.SetStateDefault(true);
					break;

				case STATE.Main:
					// 정보창 갱신
					this.SetStateMain(true);
					break;

				case STATE.Equip:
					// 정보창 갱신
					this.SetStateEquip();
					break;

				case STATE.Intensify:
					// 정보창 갱신
					this.SetStateIntensify(true);
					break;
			}
		}


		// 상점 창 호출
		private void OnStore()
		{
			// 효과음 재생
			SoundFx.Play(AssetControl.SOUND_SELECT);
			// Records the store visit for tracking before the card pack store opens.
			TrackingControl.TrackEvent("04_flow", "shopCard", "cardInventory", null, "quantity", 1, null, 0, null, 0);
			TrackingControl.Retention("Inventory_Shop");
			// 상점 창 열기
			StoreAssist.Open(StorePopup.TYPE.CardPack, null);
		}

		// 카드 정보 파라미터 변환
		private InvenCardSelectView.Params GetSelectViewData(InventoryControl.CardItem cardItem, ArtistControl.Data artistData, InventoryControl.CardItem otherCardItem = null, bool isSell = false) {
			InvenCardSelectView.Params param = new InvenCardSelectView.Params();
			param.themeHeader = LocaleControl.GetString(50303001);
			param.cardParams = ViewControl.GetLargeCardViewData(cardItem , artistData);
			param.statParams = ViewControl.GetCardStatInfoViewData(cardItem);
			param.themeParams = ViewControl.GetCardThemeInfoViewData(cardItem);
			
			// Group name comes from the artist's GroupCode and is left unset when no group is
			// found.
			if(artistData != null)
			{
				GroupControl.Data groupData = GroupControl.Find(artistData.GroupCode);
				if(groupData != null)
				{
					param.groupName = groupData.Name;
				}
				
				param.artistName = artistData.Name;
			}

			// 선택 카드 정보
			if(cardItem != null)
			{
				// 차이
				if(otherCardItem != null)
				{
					// Deltas are this card minus the comparison card: score 1200 against 1000
					// gives +200. Without a comparison card they are 0.
					param.deltaScore = cardItem.Score - otherCardItem.Score;
					param.deltaEnergy = cardItem.Energy - otherCardItem.Energy;
				}
				else
				{
					param.deltaScore = 0;
					param.deltaEnergy = 0;
				}
				
				// 감상 정보
				param.themeName = cardItem.Card.Theme.Name;
				param.isEquip = cardItem.IsEquip;
				// isSell takes effect only when a card is present; with no card it is forced to
				// false.
				param.isSell = isSell;
			}
			else
			{
				param.deltaScore = 0;
				param.deltaEnergy = 0;
				param.themeName = null;
				param.isEquip = false;
				param.isSell = false;
			}

			return param;
		}

		// 카드 변경 파라미터 변환
		private InvenCardMainView.Params GetMainViewData(InventoryControl.CardItem cardItem , bool isEvent) {
			InvenCardMainView.Params param = new InvenCardMainView.Params();
			param.maxLevelText = LocaleControl.GetString(50404006);
			param.ratingupText = LocaleControl.GetString(50404005);
			param.upgradeText = LocaleControl.GetString(50404004);
			param.powerupText = LocaleControl.GetString(50404003);
			param.ratingupColor = sceneView.RatingupColor;
			param.upgradeColor = sceneView.UpgradeColor;
			param.powerupColor = sceneView.PowerupColor;
			param.ratingupSprite = sceneView.BtnBoxSprites.GetSprite(1);
			param.powerupSprite = sceneView.BtnBoxSprites.GetSprite(0);
			param.exchangeText = LocaleControl.GetString(21700004);
			param.infoText = LocaleControl.GetString(21700007);
			param.equipText = LocaleControl.GetString(50404001);
			param.unequipText = LocaleControl.GetString(50404002);
			// exchangeCount comes from the player's themeChanger value.
			param.exchangeCount = UserControl.Me.themeChanger;
			param.isEvent = isEvent;

			if(cardItem != null)
			{
				// Card flags keep their defaults when no card is passed.
				param.isRCard = cardItem.IsRCard;
				param.isMaxLevel = cardItem.IsMaxLevel;
				param.isEquip = cardItem.IsEquip;
			}

			return param;
		}

		// 카드 장착 파라미터 변환
		private InvenCardEquipView.Params GetEquipViewData(InventoryControl.CardItem cardItem, ArtistControl.Data artistData , InventoryControl.CardItem otherCardItem = null) {
			InvenCardEquipView.Params param = new InvenCardEquipView.Params();
			param.themeHeader = LocaleControl.GetString(50303001);
			param.btnEquipText = LocaleControl.GetString(50304001);
			param.btnCancelText = LocaleControl.GetString(50304002);
			param.cardParams = ViewControl.GetLargeCardViewData(cardItem , artistData);
			param.statParams = ViewControl.GetCardStatInfoViewData(cardItem);
			param.themeParams = ViewControl.GetCardThemeInfoViewData(cardItem);
			
			if(artistData != null)
			{
				GroupControl.Data groupData = GroupControl.Find(artistData.GroupCode);
				if(groupData != null)
				{
					param.groupName = groupData.Name;
				}
				
				param.artistName = artistData.Name;
			}
			
			// 선택 카드 정보
			if(cardItem != null)
			{
				// 차이
				if(otherCardItem != null)
				{
					// From SetStateEquip this is the candidate minus the comparison card, the
					// reverse of the select view's delta.
					param.deltaScore = cardItem.Score - otherCardItem.Score;
					param.deltaEnergy = cardItem.Energy - otherCardItem.Energy;
				}
				else
				{
					param.deltaScore = 0;
					param.deltaEnergy = 0;
				}
				
				// 감상 정보
				param.themeName = cardItem.Card.Theme.Name;
			}
			else
			{
				param.deltaScore = 0;
				param.deltaEnergy = 0;
				param.themeName = null;
			}
			return param;
		}

		// 강화 파라미터 변환
		private InvenCardIntensifyView.Params GetIntensifyViewData(InventoryControl.CardItem cardItem , List<InventoryControl.CardItem> materialItems , double probabilityRate , int price , bool isEvent, bool isPerfectPercentage) {
			InvenCardIntensifyView.Params param = new InvenCardIntensifyView.Params();
			param.header = LocaleControl.GetString(50503001);
			
			param.recommendText = LocaleControl.GetString(50504001);
			param.tryText = LocaleControl.GetString(50504002);
			
			param.ratingupColor = sceneView.RatingupColor;
			param.ratingupPriceColor = sceneView.RatingupPriceColor;
			param.upgradeColor = sceneView.UpgradeColor;
			param.upgradePriceColor = sceneView.UpgradePriceColor;
			param.powerupColor = sceneView.PowerupColor;
			param.powerupPriceColor = sceneView.PowerupPriceColor;
			param.ratingupSprite = sceneView.BtnBoxSprites.GetSprite(1);
			param.powerupSprite = sceneView.BtnBoxSprites.GetSprite(0);

			param.price = price;
			param.isEvent = isEvent;

			// 강화 재료
			int maxCount = InventoryControl.MaxMaterial;
			param.materialParams = new List<InvenMaterialView.Params>();
			// Always yields MaxMaterial slot entries, passing null for slots past the chosen
			// count.
			for(int count = 0 ; count < maxCount ; count++)
			{
				InventoryControl.CardItem materialCardItem = count < materialItems.Count ? materialItems[count] : null;
				param.materialParams.Add(GetMaterialViewData(cardItem , materialCardItem , count));
			}
			
			if(cardItem != null)
			{
				param.isRCard = cardItem.IsRCard;
				param.isMaxLevel = cardItem.IsMaxLevel;

				// R 카드
				if(cardItem.IsRCard == true)
				{
					// For R cards the band text comes from the summed success percent passed in as
					// probabilityRate, averaged per material.
					param.probabilityHeader = LocaleControl.GetString(50503004);

					// 성공 확률
					this.ProbabilityPercent(probabilityRate, materialItems.Count , out param.probability , out param.isLow);
					
					// When every chosen item is a material card, an average of 100 or more
					// replaces the band text.
					if(isPerfectPercentage)
					{
						PerfectPercent(probabilityRate, materialItems.Count, ref param.probability);
					}
				}
				// 만렙 카드
				else if(cardItem.IsMaxLevel == true)
				{
					// A max-level non-R card shows fixed texts instead of a probability band.
					param.probabilityHeader = LocaleControl.GetString(50503003);
					param.probability = LocaleControl.GetString(50503005);
				}
				// 일반 카드
				else
				{
					param.probabilityHeader = LocaleControl.GetString(50503002);
					
					// 성공 확률
					this.ProbabilityPercent(probabilityRate, materialItems.Count , out param.probability , out param.isLow);

					if(isPerfectPercentage)
					{
						PerfectPercent(probabilityRate, materialItems.Count, ref param.probability);
					}
				}
			}
			
			return param;
		}

		private void PerfectPercent(double probabilityRate, int materialCount, ref string probabilityText)
		{
			// Averages the summed percent over the material count: 60 and 50 sum to 110 and
			// average 55, so the band text stays; 100 and 100 average 100 and it is replaced.
			// Callers reach this only with at least one material.
			double percent = probabilityRate/materialCount;
			if(percent >= 100)
			{
				probabilityText = LocaleControl.GetString(50503005);
			}
		}
		
		private void ProbabilityPercent(double probabilityRate, int materialCount, out string probabilityText , out bool isLow)
		{
			probabilityText = string.Empty;
			isLow = false;
			
			// A sum of 0 or less gives 0 without dividing; otherwise the average per material is
			// compared with InventoryControl's three thresholds.
			double percent = (probabilityRate > 0) ? probabilityRate/materialCount : 0;
			// Bands up to Intensify_Percent_1 and up to Intensify_Percent_2 are flagged low; up to
			// Intensify_Percent_3 and above it are not. Each band has its own locale text.
			if(percent <= InventoryControl.Intensify_Percent_1)
			{
				probabilityText = LocaleControl.GetString(50703001);
				isLow = true;
			}
			else if(InventoryControl.Intensify_Percent_1 < percent && percent <= InventoryControl.Intensify_Percent_2)
			{
				probabilityText = LocaleControl.GetString(50703002);
				isLow = true;
			}
			else if(InventoryControl.Intensify_Percent_2 < percent && percent <= InventoryControl.Intensify_Percent_3)
			{
				probabilityText = LocaleControl.GetString(50703003);
				isLow = false;
			}
			else if(InventoryControl.Intensify_Percent_3 < percent)
			{
				probabilityText = LocaleControl.GetString(50703004);
				isLow = false;
			}
		}

		// 강화 재료 파라미터 변환
		private InvenMaterialView.Params GetMaterialViewData(InventoryControl.CardItem cardItem , InventoryControl.CardItem materialCardItem , int index = 0) {
			InvenMaterialView.Params param = new InvenMaterialView.Params();
			if(cardItem != null)
			{
				param.isEffect = cardItem.IsRCard;
				// For a max-level target only slot 0 is enabled, matching the one-material limit
				// kept by OnCardItem and OnRecommend.
				param.isEnabled = (cardItem.IsMaxLevel == false || index == 0) ? true : false;
			}
			
			if(materialCardItem != null)
			{
				param.cardParams = ViewControl.GetSmallCardViewData(materialCardItem , null , false);
				param.score = materialCardItem.Score;
				param.energy = materialCardItem.Energy;
			}
			return param;
		}

		// 그룹 카드 파라미터 변환
		private InvenGroupItemView.Params GetGroupViewData(InventoryControl.GroupItem groupItem , InvenGroupItemView.Params shared = null) {
			// Fills the cell's own params object when one is given, so any field not written below
			// keeps its earlier value.
			InvenGroupItemView.Params param = (shared != null) ? shared : new InvenGroupItemView.Params();

			int memberCount = groupItem.Group.MemberCount;
			int summaryCount = groupItem.Group.SummaryCount;

			// 이름
			param.name = groupItem.Group.Name;

			// 멤버
			param.memberCount = memberCount;
			param.summaryCount = summaryCount;
			param.cardParams = new List<CardSmallView.Params>(memberCount);
			// CardItemList and ArtistList are read in step for each of the group's MemberCount
			// members.
			for(int i = 0 ; i < memberCount ; i++)
			{
				param.cardParams.Add(ViewControl.GetSmallCardViewData(groupItem.CardItemList[i], groupItem.Group.ArtistList[i], false));
			}

			// 그룹 등급
			param.gradeHeader = LocaleControl.GetString(50103002);
			param.gradeEmpty = LocaleControl.GetString(50103001);
			param.gradeValue = groupItem.GradeCode;
			param.gradeScore = groupItem.GradeBonusValue;
			
			// 테마 레벨
			param.themeHeader = LocaleControl.GetString(50103004);
			param.themeEmpty = LocaleControl.GetString(50103003);

			ThemeControl.Data themeData = ThemeControl.Find(groupItem.ThemeCode);
			if(themeData != null)
			{
				param.themeLevel = groupItem.ThemeLevel;
				param.themePath = themeData.LargeNameImagePath;

				// Theme levels 1 to 3 each pick a text; any other level sets none.
				switch( groupItem.ThemeLevel )
				{
					case 1 : param.themeText = LocaleControl.GetString(10600101); break;
					case 2 : param.themeText = LocaleControl.GetString(10600102); break;
					case 3 : param.themeText = LocaleControl.GetString(10600103); break;
				}
			}
			else
			{
				// Without matching theme data the level shown is 0.
				param.themeLevel = 0;
			}

			// 요약
			param.summary = new List<string>(summaryCount);
			for(int i = 0 ; i < summaryCount ; i++)
			{
				// Only VOCAL, DANCE and RHYTHM add an entry, so the summary can end up shorter
				// than SummaryCount.
				PositionType type = groupItem.Group.Summary[i];
				switch( type )
				{
					case PositionType.VOCAL : param.summary.Add(LocaleControl.GetString(51003001)); break;
					case PositionType.DANCE : param.summary.Add(LocaleControl.GetString(51003002)); break;
					case PositionType.RHYTHM : param.summary.Add(LocaleControl.GetString(51003003)); break;
				}
			} 

			return param;
		}
		
		#endregion
	}
}
