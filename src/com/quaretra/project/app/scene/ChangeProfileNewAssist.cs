/*
 * Opens a popup for switching the user's profile within one group and applies the choice. Start
 * keeps the group's profiles that the user owns or that are within their period, sorts them, and
 * preselects the current one. It preloads every face texture before the popup opens. The item,
 * artist and click callbacks all index into the shared profileDataList. On close, a selection that
 * differs from the starting profile is sent to the server before the completion callback runs;
 * otherwise the callback gets -1.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Ext.Unity3D;

using com.quaretra.project.client;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;

namespace com.quaretra.project.app.scene
{
	public class ChangeProfileNewAssist
	{
		/// <summary>
		/// exit carries the popup's X-button result (or true from the equip path), and groupCode is
		/// the changed profile's group, or -1 when no change was sent.
		/// </summary>
		public delegate void CompleteCallback(bool exit, short groupCode);

		/// <summary>
		/// Cleared after its first invocation, so each flow reports at most once even if Complete
		/// is reached twice.
		/// </summary>
		CompleteCallback completeCallback;
		/// <summary>
		/// Open reuses this one instance, so calling Open again before a flow ends replaces its
		/// callback and list; Close only drops the reference and closes no popup.
		/// </summary>
		static ChangeProfileNewAssist Instance = null;

		/// <summary>
		/// The close handler compares the final selection against this code to decide whether a
		/// server request is needed.
		/// </summary>
		int prevProfileCode;
		/// <summary>
		/// Every popup index given to the callbacks refers to a position in this filtered, sorted
		/// list.
		/// </summary>
		List<ProfileControl.Data> profileDataList;
		/// <summary>
		/// Holds the artist of the last created item, so CallbackCreateItem can tell when a new
		/// artist header is needed; Start resets it.
		/// </summary>
		string lastArtistName;
		/// <summary>
		/// When false the popup has no X button, back is locked, and locked profiles cannot be
		/// bought from here.
		/// </summary>
		bool isCancelable;
	
		/// <summary>
		/// Passed to UpdateTier as 0 for the normal frame and 1 for the selected frame.
		/// </summary>
		enum tier_sprite { normal, select };

		public static void Open(short groupCode, bool isCancelable, CompleteCallback callback = null)
		{
			if (ChangeProfileNewAssist.Instance == null)
				ChangeProfileNewAssist.Instance = new ChangeProfileNewAssist();

			ChangeProfileNewAssist.Instance.Start(groupCode, isCancelable, callback);
		}

		public static void Close()
		{
			ChangeProfileNewAssist.Instance = null;
		}

		void Complete(bool exit, short groupCode)
		{
			if (completeCallback != null)
				completeCallback(exit, groupCode);
			completeCallback = null;
		}

		void Start(short groupCode, bool isCancelable, CompleteCallback callback)
		{
			prevProfileCode = UserControl.ProfileCode;
			completeCallback = callback;
			this.isCancelable = isCancelable;
			lastArtistName = String.Empty;

			ChangeProfileNewPopup.Params p = new ChangeProfileNewPopup.Params();
			p.title = LocaleControl.GetString(40504004);
			p.useBtnX = isCancelable;
			p.backBtnLock = !isCancelable;
			// Stays -1 when FindIndex below finds no entry with the current profile code, for
			// example when that profile is in another group.
			p.selectedIndex = -1;

			profileDataList = new List<ProfileControl.Data>();
			foreach (ProfileControl.Data data in ProfileControl.Map.Values)
			{
				if (data.GroupCode != groupCode)
					continue;

				// Owned profiles are listed whatever their period; unowned ones only while
				// WithinPeriod is true.
				if (UserControl.IsOwnProfile(data.Code) || data.WithinPeriod)
					profileDataList.Add(data);
			}
			// The sorted order fixes every index and the order in which artist headers appear.
			profileDataList.Sort();
			p.selectedIndex = profileDataList.FindIndex((x) => x.Code == UserControl.ProfileCode);

			p.itemCount = profileDataList.Count;
			p.createItemCallback = CallbackCreateItem;
			p.createArtistCallback = CallbackCreateArtist;
			// Swaps the cell to the selected frame and reapplies the new badge for event-type
			// profiles; null items are ignored.
			p.selectItemCallback = delegate (Popup pop, int index, GameObject item)
			{
				if (item == null)
					return;

				ProfileControl.Data profileData = profileDataList[index];
				bool isNewIcon = profileData.ProfileType == ProfileControl.TYPE.EVENT;

				Profile profile = item.FindComponent<Profile>("Profile/Profile");
				profile.UpdateTier((int)tier_sprite.select);
				profile.UpdateNew(isNewIcon);
			};
			p.deselectItemCallback = delegate (Popup pop, int index, GameObject item)
			{
				if (item == null)
					return;

				ProfileControl.Data profileData = profileDataList[index];
				bool isNewIcon = profileData.ProfileType == ProfileControl.TYPE.EVENT;

				Profile profile = item.FindComponent<Profile>("Profile/Profile");
				profile.UpdateTier((int)tier_sprite.normal);
				profile.UpdateNew(isNewIcon);
			};
			p.profileClickedCallback = CallbackClickedProfile;

			// Paths are gathered in list order so that every face is loaded before any cell is
			// drawn.
			List<Ext.Unity3D.Cdn.WWWFile.DownloadPath> profileImagePathList = new List<Ext.Unity3D.Cdn.WWWFile.DownloadPath>();
			for (int i = 0; i < profileDataList.Count; i++)
				profileImagePathList.Add(profileDataList[i].ProfileImagePath);

			LoadingIndicator.Active();
			AssetControl.PreloadTexture(profileImagePathList, delegate ()
			{
				LoadingIndicator.Complete();
				ViewControl.OpenPopup("Custom/Popup_Info_ChangeProfile", p, delegate (Popup pop, Popup.Result btn)
				{
					ChangeProfileNewPopup subPopup = (ChangeProfileNewPopup)pop;
					// Example: start on code 7 and close with code 9 selected; the change request
					// is sent and Complete waits for the server. Closing on code 7, or with
					// nothing selected, completes at once with -1.
					if (subPopup.selectedIndex != -1)
					{
						ProfileControl.Data data = profileDataList[subPopup.selectedIndex];
						if (data.Code != prevProfileCode)
						{
							RequestChangeProfile(btn.isX, data);
							return;
						}
					}

					profileDataList = null;
					Complete(btn.isX, -1);
				}, null);
			});
		}

		/// <summary>
		/// Returns true to skip the artist header. For artist names A, A, B on items 0 to 2 it
		/// returns false, true, false. This relies on items being created in list order.
		/// </summary>
		bool CallbackCreateItem(Popup pop, int index, GameObject item)
		{
			bool isSkipCreateArtist = true;
			ProfileControl.Data profileData = profileDataList[index];

			Profile profile = item.FindComponent<Profile>("Profile/Profile");
			if(profile != null)
			{
				profile.UpdateFace(profileData.ProfileImagePath);

				bool isLocking = false;
				// Period-event profiles are locked even when owned; sale items are locked only
				// when not owned.
				if (profileData.EventType == ProfileControl.ProfileEVENT_TYPE.TYPE_PERIOD)
					isLocking = true;
				else if (profileData.SaleItem == 1 && !UserControl.IsOwnProfile(profileData.Code))
					isLocking = true;

				profile.UpdateLocking(isLocking);

				bool isNewIcon = profileData.ProfileType == ProfileControl.TYPE.EVENT;
				profile.UpdateNew(isNewIcon);
			}

			if (profileData.artistData.Name != lastArtistName)
			{
				lastArtistName = profileData.artistData.Name;
				isSkipCreateArtist = false;
			}

			return isSkipCreateArtist;
		}

		void CallbackCreateArtist(Popup pop, int index, GameObject artistObject)
		{
			ProfileControl.Data profileData = profileDataList[index];

			EachArtist subPopup = artistObject.GetComponent<EachArtist>();
			if (subPopup != null)
			{
				// Every '-' in the birthday becomes '.' for display.
				string groupDate = profileData.artistData.Birthday.Replace("-", ".");

				subPopup.UpdateArtistName(profileData.artistData.Name);
				subPopup.UpdateGroupDate(groupDate);
			}
		}
		
		void CallbackClickedProfile(Popup pop, int index, GameObject item)
		{
			ProfileControl.Data profileData = profileDataList[index];

			// 소유하지 않은 프로필인지 검사
			Profile profile = item.FindComponent<Profile>("Profile/Profile");

			bool isLocking = false;
			// The lock state is read from the cell, so it reflects any unlock done after a
			// purchase.
			if (profile != null)
				isLocking = profile.IsLocking();

			if (isLocking)
			{
				if (isCancelable == false)     // 이탈이 막혀있으면 교체 불가능.
				{
					// The change popup is hidden while the cannot-buy popup is up, and reshown
					// when that popup closes.
					pop.Hide();
					ViewControl.OpenCannotBuyProfilePopup(() =>
					{
						pop.Show();
					});

					return;
				}
				else
				{
					// Purchase is offered only for normal-event profiles still within their
					// period; clicking any other locked profile does nothing.
					if (profileData.EventType == ProfileControl.ProfileEVENT_TYPE.TYPE_NORMAL && profileData.WithinPeriod)
					{
						pop.Hide();
						ProfilePurchaseAssist.Open(profileData.Code, delegate (bool success, bool exit)
						{
							// After a successful purchase the row is selected and unlocked; exit
							// closes the change popup with IsX set, which routes through the close
							// handler.
							pop.Show();
							if (success)
							{
								ChangeProfileNewPopup subPopup = (ChangeProfileNewPopup)pop;
								subPopup.SetSelectedIndex(index, false);
								profile.UpdateLocking(false);
								profile.UpdateTier( (int) tier_sprite.normal);
							}

							if (exit)
							{
								pop.IsX = exit;
								pop.Close();
							}
						});
					}
				}
			}
			else
			{
				// 구매한 프로필이면 프로필 장착 확인 팝업 띄우기
				ProfileEquipmentPopup.Params p = new ProfileEquipmentPopup.Params();

				p.title = LocaleControl.GetString(40504004);
				p.message = LocaleControl.GetString(40504003);
				p.btnOkText = LocaleControl.GetString(50304001);

				p.artistName = profileData.artistData.Name;
				p.profilePath = profileData.ProfileImagePath;

				pop.Hide();
				ViewControl.OpenPopup("Custom/Popup_Profile_Equipment", p, delegate (Popup subPop, Popup.Result btn)
				{
					pop.Show();
					if (btn.isOk)
					{
						ChangeProfileNewPopup subPopup = (ChangeProfileNewPopup)pop;
						// OK on a different row selects it and closes the popup, so the close
						// handler sends the change. OK on the selected row completes with -1 while
						// the popup stays open.
						if (index != subPopup.selectedIndex)
						{
							
							subPopup.SetSelectedIndex(index, false);
							
							pop.IsX = true;
							pop.Close();
						}
						else
						{
							Complete(true, -1);
						}
					}
					else
					{
						// 아무것도 안하고 교체 팝업 그대로 유지.
					}
				});
			}
		}

		void RequestChangeProfile(bool exit, ProfileControl.Data profileData)
		{
			LoadingIndicator.Active();
			// Ok reports the new profile's group; every other result resets the system through
			// SystemControl.Reset without calling the callback.
			UserControl.ChangeProfileImage(profileData, delegate (API_RESULT result)
			{
				LoadingIndicator.Complete();
				switch (result)
				{
					case API_RESULT.Ok:
						Complete(exit, profileData.GroupCode);
						break;

					case API_RESULT.ResynchronizationException:
					default:
						SystemControl.Reset();
						break;
				}
			});
		}
	}
}
