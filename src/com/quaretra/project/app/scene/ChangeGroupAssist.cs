/*
 * Runs the group picker: it gathers the distinct groups of all profiles and marks the group of the
 * current profile. It then preloads every group's emblem texture behind a loading indicator and
 * opens a ChangeGroupPopup listing them. Clicking a group hides the list and hands over to
 * ChangeProfileAssist, whose callback moves the selection and then closes or re-shows the list. On
 * close, the caller learns whether UserControl.ProfileCode differs from its value at the start,
 * along with the current code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ext.Unity3D;
using UnityEngine;
using UnityEngine.UI;

using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;

using StringBuffer = System.Text.StringBuilder;


namespace com.quaretra.project.app.scene
{
	public class ChangeGroupAssist
	{
        /// <summary>
        /// isOk is true when the profile code changed while the popup was open. code is the profile
        /// code at close.
        /// </summary>
        public delegate void CompleteCallback( bool isOk, int code );
		CompleteCallback completeCallback = null;

		void Complete( bool isOk, int code )
		{
			var callback = completeCallback;
			callback?.Invoke( isOk, code );
			completeCallback = null;
		}

        /// <summary>
        /// Group code drawn as selected. It is held on the shared instance and set only when a
        /// current profile is found or a profile is chosen.
        /// </summary>
        int selectGroupCode = -1;
        /// <summary>
        /// Taken after the non-cancellable reset and compared with the final code on close.
        /// </summary>
        int prevProfileCode;
        List<GroupControl.Data> groupDataList;
        Dictionary<short,short> profileTypeMap;


		/// <summary>
		/// Cast to int for Profile.UpdateTier: normal is 0 and select is 1.
		/// </summary>
		enum tier_sprite
		{
			normal,
			select,
		}

		static ChangeGroupAssist	Instance	= null;


		public static void Open(bool isCancellable, CompleteCallback callback = null )
		{
			if ( Instance == null )
			{
				Instance	= new ChangeGroupAssist();
			}

			Instance.Start( isCancellable, callback );
		}

		public static void Close()
		{
			Instance = null;
		}

		void Start(bool isCancellable, CompleteCallback callback )
		{
            // Without a cancel option the current profile is cleared to -1, so any chosen profile
            // counts as a change.
            if (isCancellable == false)
            {
                UserControl.ProfileCode = -1;
            }

            prevProfileCode = UserControl.ProfileCode;
            completeCallback = callback;
			

			var p						= new ChangeGroupPopup.Params();
			p.title						= LocaleControl.GetString( 40504004 );
            p.useBtnX                   = isCancellable;
            p.backBtnLock               = !isCancellable;
			p.selectedIndex				= -1;

            groupDataList = new List<GroupControl.Data>();
            profileTypeMap = new Dictionary<short, short>();

            // Each group is listed once. Its type starts as the first profile's type and is
            // replaced by any later positive type. Example: one group's profiles with types 0, 1,
            // 2 leave 2, so that group shows no new badge.
            foreach (var data in ProfileControl.Map.Values)
            {
                var groupData = GroupControl.Map[data.GroupCode];

                if (groupDataList.Contains(groupData) == false)
                {
                    groupDataList.Add(groupData);
                }

                if(profileTypeMap.ContainsKey(data.GroupCode) == true)
                {
                    if (data.ProfileType > 0)
                    {
                        profileTypeMap[data.GroupCode] = data.ProfileType;
                    }
                }
                else
                {
                    profileTypeMap.Add(data.GroupCode, data.ProfileType);
                }
            }

            // From here on, list indexes are the popup's item indexes.
            groupDataList.Sort();

            // A stored profile code missing from ProfileControl.Map is reset to -1, and nothing is
            // preselected.
            if (UserControl.ProfileCode != -1)
            {
                if(ProfileControl.Map.ContainsKey(UserControl.ProfileCode) == true)
                {
                    var profileData = ProfileControl.Map[UserControl.ProfileCode];
                    selectGroupCode = profileData.GroupCode;

                    p.selectedIndex = groupDataList.FindIndex(x => x.Code == selectGroupCode);
                }
                else
                {
                    UserControl.ProfileCode = -1;
                }
            }

            p.itemCount					= groupDataList.Count;
			p.createItemCallback		= ( Popup pop, int index, GameObject item ) =>
			{
				var profileUI	= item.FindComponent<Profile>( "Profile/Profile" );
				if ( profileUI != null )
				{
					var dataEntry	= groupDataList[ index ];
                    profileUI.UpdateFace(dataEntry.EmblemImagePath);
                    profileUI.UpdateProfileName(dataEntry.ProfileGroupName);
                     
                    var type  = profileTypeMap[dataEntry.Code];
                    var isNew = (type == 1);


                    // Only the item of selectGroupCode is built with the select tier.
                    var g = (selectGroupCode == dataEntry.Code)
						? tier_sprite.select
						: tier_sprite.normal;
                    
                    profileUI.UpdateTier( (int)g );
                    profileUI.UpdateNew( isNew );
                }
			};

			// Select and deselect redraw just the tier and the new badge. A null item is skipped.
			p.selectItemCallback		= ( pop, index, item ) =>
			{
				if ( item == null )
				{
					return;
				}

                {
                    var dataEntry = groupDataList[index];
                    var type = profileTypeMap[dataEntry.Code];
                    var isNew = (type == 1);

                    var profileUI = item.FindComponent<Profile>("Profile/Profile");
                    profileUI.UpdateTier((int)tier_sprite.select);
                    profileUI.UpdateNew(isNew);
                }

            };

			p.deselectItemCallback		= ( pop, index, item ) =>
			{
				if ( item == null )
				{
					return;
				}

                {
                    var dataEntry = groupDataList[index];
                    var type = profileTypeMap[dataEntry.Code];
                    var isNew = (type == 1);

                    var profileUI = item.FindComponent<Profile>("Profile/Profile");
                    profileUI.UpdateTier((int)tier_sprite.normal);
                    profileUI.UpdateNew(isNew);
                }
            };

            p.groupClickedCallback      = (pop, index) =>
            {
                pop.Hide();
                // A groupCode of -1 leaves the selection alone. Any other code moves the selection
                // and shows the X button, so a forced choice can be closed once made. exit closes
                // this popup; otherwise it is shown again.
                ChangeProfileAssist.Open(groupDataList[index].Code, isCancellable, new ChangeProfileAssist.CompleteCallback((bool exit, short groupCode) =>
                {
                    if(groupCode != -1)
                    {
                        selectGroupCode = groupCode;

                        var changePop               = (ChangeGroupPopup)pop;
                        changePop.SelectedIndex     = groupDataList.FindIndex(x=>x.Code == selectGroupCode);
                       
                        if(pop.BtnXVisible == false)
                        {
                            pop.BtnXVisible = true;
                        }
                    }

                    if (exit == true)
                    {
                        pop.Close();
                    }
                    else
                    {
                        pop.Show();
                    }
                }));
            };



            var fpList = new List<Ext.Unity3D.Cdn.WWWFile.DownloadPath>();
            foreach (var data in groupDataList)
            {
                fpList.Add(data.EmblemImagePath);
            }

            LoadingIndicator.Active();
            // The popup opens only inside the preload's completion callback, after the loading
            // indicator is completed.
            AssetControl.PreloadTexture(fpList, () =>
            {
                LoadingIndicator.Complete();
                
                ViewControl.OpenPopup("Custom/Popup_Info_ChangeGroup", p,
                    (Popup pop, Popup.Result btn) =>
                    {
                        groupDataList = null;
                        // Compares the code now with prevProfileCode. For example, 5 then 7 gives
                        // (true, 7), and an unchanged 5 gives (false, 5).
                        Complete(prevProfileCode != UserControl.ProfileCode, UserControl.ProfileCode);
                    });
            });

		}
	}
}
