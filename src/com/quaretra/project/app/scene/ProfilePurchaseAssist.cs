/*
 * Runs the purchase flow for one profile image. Open reuses a static instance, and Start looks up
 * the profile with its group and artist and opens a purchase popup. Confirming calls
 * RequestProfilePurchase; cancelling completes with failure. RequestProfilePurchase checks the
 * local diamond or rhythm point balance, sends the buy request, and on success records ownership
 * and deducts the price locally before the completion popups. Failures go through OpenResultPopup,
 * which hides the purchase popup behind an error or shortage popup, may open the store, and shows
 * it again before completing.
 */
using UnityEngine;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.asset.custom;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
	public class ProfilePurchaseAssist
	{
		/// <summary>
		/// success is true only after a completed purchase. exit is true when the completion popup
		/// was closed without pressing OK.
		/// </summary>
		public delegate void CompleteCallback(bool success, bool exit);
		CompleteCallback completeCallback;
		static ProfilePurchaseAssist Instance = null;
		
		public static void Open(int profileCode, CompleteCallback callback=null)
		{
			if (Instance==null) Instance = new ProfilePurchaseAssist();
			Instance.Start(profileCode, callback);
		}

		public static void Close()
		{
			Instance = null;
		}
		
		void Complete(bool success, bool exit)
		{
			if (completeCallback!=null) completeCallback(success, exit);
			completeCallback = null;
		}
		
		enum cash_type
		{
			diamond = 0,
			rhythmpoint,
		}
		
		void Start(int profileCode, CompleteCallback callback)
		{
			completeCallback = callback;
			// The Find results are used without null checks, so profileCode must resolve to a
			// profile whose group and artist also resolve.
			ProfileControl.Data profileData = ProfileControl.Find(profileCode);
			GroupControl.Data groupData = GroupControl.Find(profileData.GroupCode);
			ArtistControl.Data artistData = ArtistControl.Find(profileData.ArtistCode);

			ProfilePurchasePopup.Params p = new ProfilePurchasePopup.Params();
			p.icon = LocaleControl.GetString(60201001);
			p.title = LocaleControl.GetString(60202001); 
			p.message = LocaleControl.GetString(62703001); 
			p.btnOkText = LocaleControl.GetString(61404001);
			p.groupName  = groupData.Name;
			p.artistName = artistData.Name;
			p.PaymentType = profileData.PaymentType;
			p.price		 = profileData.Price;
			p.profilePath  = profileData.ProfileImagePath;
			ViewControl.OpenPopup("Custom/Popup_Profile_Purchase", p, delegate(Popup pop, Popup.Result btn)
			{
				if (btn.isOk)
				{
					RequestProfilePurchase(pop, profileData);
				}
				else
				{
					Complete(false, false);
				}
			});
		}
		
		// [프로필 구매 성공시]
		bool RequestProfilePurchase(Popup pop, ProfileControl.Data data)
		{
			// Cash 현재 다이아로만 결제이므로 만일의 사태를 대비하여 switch 문은 유지 
			cash_type cashType = cash_type.diamond;
			int price = data.Price;
			bool ret = true;
			
			// PaymentType 1 selects diamonds and 3 selects rhythm points; any other value keeps
			// the diamond default.
			if(data.PaymentType == 1) // 다이아몬드 or 조개
			{
				cashType = cash_type.diamond;
			}
			else if (data.PaymentType == 3) // 리듬
			{
				cashType = cash_type.rhythmpoint;
			}
			
			switch (cashType)
			{
			// 다이아몬드			
			case cash_type.diamond :
				// The local balance check avoids a server call. For example, price 500 with 300
				// diamonds opens the diamond shortage popup and returns false without sending a
				// request.
				if (price > UserControl.Diamond)
				{
					OpenResultPopup(pop, API_RESULT.CashShortageExcept);
					return false;
				}
				break;
			// 리듬포인트
			case cash_type.rhythmpoint :
				if (price > UserControl.RhythmPoint)
				{
					OpenResultPopup(pop, API_RESULT.GoldShortageExcept);
					return false;
				}
				break;
			}
			
			LoadingIndicator.Active();	
			Account.buyProfileImage((Client.NetworkHandler handle)=>
						{
							LoadingIndicator.Complete();	

							API_RESULT result = API_RESULT.Except;
			
							// On success the local owned-profile list and balance are updated to
							// match the purchase, using the cash type chosen before the request.
							if (handle.isSucceed)
							{
								result =  API_RESULT.Ok;
								UserControl.AddOwnProfile(data.Code);

								// Save Cash
								switch (cashType)
								{
								case cash_type.diamond :
									UserControl.DecreaseDiamond(price);
									break;								
								case cash_type.rhythmpoint :
									UserControl.DecreaseRhythmPoint(price);
									break;								
								}
								
								OpenCompletePopup(pop, data);							
								ret = true;
							}
							else
							{
								// Known server error codes keep their own result so
								// OpenResultPopup can show the matching popup; any other code
								// falls back to the generic failure popup.
								switch ((API_RESULT)handle.code)
								{
									case API_RESULT.CashShortageExcept:  result = API_RESULT.CashShortageExcept; break;
									case API_RESULT.GoldShortageExcept:  result = API_RESULT.GoldShortageExcept; break;
									case API_RESULT.ItemUpdateExcept: result = API_RESULT.ItemUpdateExcept; break;
									case API_RESULT.NotEnoughBuyCountExcept: result = API_RESULT.NotEnoughBuyCountExcept; break;
									default: result = API_RESULT.Except; break;
								}

								OpenResultPopup(pop, result);
								ret = false;
							}

						}, data.Code);//구매결과 확인	
			return ret;
		}
		
		// [프로필 구매 성공시] 시스템 팝업(구매완료 안내) 
		void OpenCompletePopup(Popup pop, ProfileControl.Data data)
		{
			ProfilePurchaseCompletePopup.Params p = new ProfilePurchaseCompletePopup.Params();
			p.icon = LocaleControl.GetString(60201001);
			p.title = LocaleControl.GetString(60202001);  // 시스템 팝업
			p.btnOkText = LocaleControl.GetString(60304001);  //프로필 변경하기
			p.profilePath = data.ProfileImagePath;
			
			pop.Hide();
			ViewControl.OpenPopup("Custom/Popup_Profile_Purchase_Complete",p, delegate(Popup subPop, Popup.Result btn)
			{
				ViewControl.OpenSucceedBuyProfilePopup(()=>
				{	
					pop.Show();
					Complete(true, !btn.isOk);
				});
			});
		}


		/// <summary>
		/// Ok opens nothing and does not complete the flow. For a shortage, confirming opens the
		/// matching store tab and completion waits until the store closes, while declining
		/// completes at once. Each failure path shows the purchase popup again and then calls
		/// Complete(false, false).
		/// </summary>
		void OpenResultPopup(Popup pop, API_RESULT result)
		{
			switch (result)
			{
				case API_RESULT.Ok:
					break;		
				case API_RESULT.CashShortageExcept:
					pop.Hide();
					ViewControl.OpenDiamondShortagePopup2((Popup.Result btn)=>
					{		
						pop.Show();	

						if (btn.isOk)
						{
							pop.Hide();
							StoreAssist.Open(StorePopup.TYPE.Diamond, delegate()
							{	
								pop.Show();
								Complete(false, false);
							});
						}
						else
						{
							Complete(false, false);
						}
					});
					break;		
				case API_RESULT.GoldShortageExcept:
					pop.Hide();
					ViewControl.OpenRhythmPointShortagePopup2( (Popup.Result btn)=> 
					{		
						pop.Show();	

						if (btn.isOk)
						{
							pop.Hide();
							StoreAssist.Open(StorePopup.TYPE.RhythmPoint, delegate()
							{
								pop.Show();
								Complete(false, false);
							});
						}
						else
						{
							Complete(false, false);
						}
					});
					break;
				case API_RESULT.ItemUpdateExcept:
					pop.Hide();
					ViewControl.OpenItemUpdatePopup(()=>
					{	
						pop.Show();
						Complete(false, false);
					});
					break;		
				default:
					pop.Hide();
					ViewControl.OpenBuyFailedByExceptPopup(()=>
					{		
						pop.Show();	
						Complete(false, false);
					});
					break;
			}
		}
	}
}
