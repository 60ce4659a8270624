/*
 * Shows a popup listing groups that contain selectable cards and opens the card selection for the
 * chosen group. Start keeps only groups having at least one card with IsSelectCard, sorts them,
 * and marks as active only groups found in the select-card's own card list. Inactive rows are
 * greyed out and their button is disabled. Emblem textures are preloaded before the popup opens.
 * Clicking a group hides the popup and opens SelectCardAssist for that group with the same message
 * or store source. When that flow exits, this popup closes with its success as the OK state;
 * otherwise this popup is shown again. Closing finally reports Complete with the OK flag.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;
using Ext.Unity3D.Cdn;

using com.quaretra.project.app.control;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
    public class SelectGroupAssist
    {
        //========================================
        // public
        //========================================
        public delegate void CompleteCallback(bool isOk);



        private CompleteCallback completeCallback;

        private SelectCardControl.Data selectCardData;
        private List<GroupControl.Data> groupDataList;
        /// <summary>
        /// Used as a set of group codes; every value is 1.
        /// </summary>
        private Dictionary<short, int> activeGroupList;


        //========================================
        // function
        //========================================
        private static SelectGroupAssist Instance = null;
        /// <summary>
        /// The unused source is passed as -1.
        /// </summary>
        public static void Open_Message(long messageID, int selectCardCode, CompleteCallback callback = null)
        {
            if (Instance == null)
                Instance = new SelectGroupAssist();

            Instance.Start(messageID, -1, selectCardCode, callback);
        }
        public static void Open_Store(long storeCode, int selectCardCode, CompleteCallback callback = null)
        {
            if (Instance == null)
                Instance = new SelectGroupAssist();

            Instance.Start(-1, storeCode, selectCardCode, callback);
        }
        public static void Close()
        {
            Instance = null;
        }

        private void Complete(bool isOk)
        {
            if (this.completeCallback != null)
                this.completeCallback(isOk);

            this.completeCallback = null;
        }

        private void Start(long messageID, long storeCode, int selectCardCode, CompleteCallback callback)
        {
            this.completeCallback = callback;

            ChangeGroupPopup.Params params_Popup = new ChangeGroupPopup.Params();
            params_Popup.icon = LocaleControl.GetString(60405001);
            params_Popup.title = LocaleControl.GetString(60405002);
            params_Popup.selectedIndex = -1;

            this.selectCardData = SelectCardControl.Find(selectCardCode);

            this.groupDataList = new List<GroupControl.Data>();
            // For each group, every card is scanned until one selectable card in that group is
            // found.
            foreach (GroupControl.Data dataItem in GroupControl.Map.Values)
            {
                bool isSelectGroup = false;
                foreach (CardControl.Data cardData in CardControl.Map.Values)
                {
                    if (cardData.GroupCode == dataItem.Code)
                    {
                        if (cardData.IsSelectCard)
                        {
                            isSelectGroup = true;
                            break;
                        }
                    }
                }

                if (isSelectGroup)
                    groupDataList.Add(dataItem);
            }

            this.activeGroupList = new Dictionary<short, int>();
            // A group code seen more than once is added only once.
            foreach (CardControl.Data cardData in this.selectCardData.CardList)
            {
                if (!this.activeGroupList.ContainsKey(cardData.GroupCode))
                    this.activeGroupList.Add(cardData.GroupCode, 1);
            }

            // Sorted with GroupControl.Data's default comparer; itemCount and every index in the
            // callbacks refer to this sorted order.
            groupDataList.Sort();

            params_Popup.itemCount = groupDataList.Count;
            params_Popup.createItemCallback = delegate (Popup pop, int index, GameObject item)
            {
                var label = item.FindComponent<Profile>("Profile/Profile");

                if (label != null)
                {
                    GroupControl.Data groupData = groupDataList[index];

                    bool isActive = this.activeGroupList.ContainsKey(groupData.Code);

                    label.UpdateFace(groupData.EmblemImagePath);
                    label.UpdateProfileName(groupData.ProfileGroupName);
                    label.SetEnalbe(isActive);

                    // The button is disabled along with the greyed label for groups not in
                    // activeGroupList.
                    Button button = item.FindComponent<Button>();
                    button.enabled = isActive;
                }
            };
            params_Popup.groupClickedCallback = delegate (Popup pop, int index)
            {
                pop.Hide();

                // messageID and storeCode are captured from Start's parameters, so one of them is
                // -1, as set by Open_Message or Open_Store.
                SelectCardAssist.Open(messageID, storeCode, groupDataList[index].Code, selectCardCode, delegate (bool exit, bool success)
                {
                    if (exit)
                    {
                        // The card flow's success becomes this popup's OK state, and closing it
                        // runs the close callback below.
                        pop.IsOK = success;
                        pop.Close();
                    }
                    else
                    {
                        pop.Show();
                    }
                });
            };


            List<WWWFile.DownloadPath> resources = new List<WWWFile.DownloadPath>();
            foreach (GroupControl.Data data in groupDataList)
            {
                resources.Add(data.EmblemImagePath);
            }

            LoadingIndicator.Active();
            AssetControl.PreloadTexture(resources, delegate ()
            {
                LoadingIndicator.Complete();

                ViewControl.OpenPopup("Custom/Popup_SelectCard_Group", params_Popup, delegate (Popup pop, Popup.Result btn)
                {
                    // The list is released once the popup has closed, and Complete then reports
                    // whether it closed as OK.
                    groupDataList = null;

                    Complete(btn.isOk);
                });
            });
        }
    }
}
