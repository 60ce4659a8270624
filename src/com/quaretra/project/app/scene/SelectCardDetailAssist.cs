/*
 * Shows a detail popup for one card picked from a select-card set, then claims that card through
 * either a message or a store request and shows a card-get popup. Open reuses one static instance,
 * and Start stores the ids plus the looked-up select-card and card data, which the popup callbacks
 * and both request paths read later. Large-image textures are preloaded behind the loading
 * indicator before the detail popup opens. Pressing OK claims the card, while cancel reports
 * Complete(false, false). After the card-get popup closes it may equip the new card, and it
 * reports Complete(true, true).
 */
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
using com.quaretra.project.app.control.based;
using com.quaretra.project.client.command;

namespace com.quaretra.project.app.scene
{
    public class SelectCardDetailAssist
    {
        //========================================
        // public
        //========================================
        public delegate void CompleteCallback(bool exit, bool success);


        /// <summary>
        /// Cleared by Complete after one call, so any later Complete for the same Start invokes
        /// nothing.
        /// </summary>
        private CompleteCallback completeCallback;

        /// <summary>
        /// Zero or more sends OK to the message request, and it is checked before storeCode; a
        /// negative value leaves the choice to storeCode.
        /// </summary>
        private long messageID;
        private long storeCode;
        private SelectCardControl.Data selectCardData;
        private CardControl.Data cardData;



        //========================================
        // function
        //========================================
        private static SelectCardDetailAssist Instance = null;
        /// <summary>
        /// The shared instance is created on first use; a later Open reuses it and Start overwrites
        /// its callback and fields, so an earlier flow's callback is replaced.
        /// </summary>
        public static void Open(long messageID, long storeCode, int selectCardCode, short cardCode, CompleteCallback callback = null)
        {
            if (Instance == null)
                Instance = new SelectCardDetailAssist();

            Instance.Start(messageID, storeCode, selectCardCode, cardCode, callback);
        }
        /// <summary>
        /// Only drops the static reference; delegates already handed to open popups still capture
        /// the old instance.
        /// </summary>
        public static void Close()
        {
            Instance = null;
        }

        private void Complete(bool exit, bool success)
        {
            if (this.completeCallback != null)
                this.completeCallback(exit, success);

            this.completeCallback = null;
        }

        private void Start(long messageID, long storeCode, int selectCardCode, short cardCode, CompleteCallback callback)
        {
            this.completeCallback = callback;

            SelectCardDetailPopup.Params params_Popup = new SelectCardDetailPopup.Params();
            params_Popup.icon = LocaleControl.GetString(60405001);
            params_Popup.title = LocaleControl.GetString(60405002);
            params_Popup.btnOkText = LocaleControl.GetString(60405003);
            params_Popup.btnCancelText = LocaleControl.GetString(60405004);

            this.messageID = messageID;
            this.storeCode = storeCode;
            // Kept in fields because the item callback and the request callbacks run later and
            // read them from the instance.
            this.selectCardData = SelectCardControl.Find(selectCardCode);
            this.cardData = CardControl.Find(cardCode);

            // Runs when the popup builds its item: the large card view gets the card data with the
            // select-card's grade (cast to CardGrade) and level, and is refreshed only if the
            // child at that path exists.
            params_Popup.createItemCallback = delegate (Popup pop, GameObject item)
            {
                CardLargeView.Params cardParams = ViewControl.SetCardLarge(this.cardData, (CardGrade)this.selectCardData.Grade, this.selectCardData.Level);

                var card = item.FindComponent<CardLargeView>("Card/CardLarge");
                if (card != null)
                {
                    card.Refresh(cardParams);
                }
            };


            // Collects the large-image download path for this card at this grade, so the texture
            // is loaded before the popup shows it.
            List<WWWFile.DownloadPath> resources = new List<WWWFile.DownloadPath>();
            ViewControl.ExtractLargeImagePath(resources, cardData, (CardGrade)selectCardData.Grade);

            // The indicator stays active until the preload callback runs.
            LoadingIndicator.Active();
            AssetControl.PreloadTexture(resources, delegate ()
            {
                LoadingIndicator.Complete();

                ViewControl.OpenPopup("Custom/Popup_SelectCard_Detail", params_Popup, delegate (Popup pop, Popup.Result btn)
                {
                    if (btn.isOk)
                    {
                        // Message takes priority: with messageID 5 and storeCode 3 only the
                        // message request is sent.
                        if (this.messageID >= 0)
                        {
                            RequestSelectedCard_Message(pop);
                        }
                        else if (this.storeCode >= 0)
                        {
                            RequestSelectedCard_Store(pop);
                        }
                    }
                    else
                    {
                        // Any non-OK close reports exit false, success false.
                        Complete(false, false);
                    }
                });
            });
        }

        /// <summary>
        /// Claims the card attached to the message. Only SUCCESS is handled; any other result just
        /// hides the indicator, and Complete is not called.
        /// </summary>
        private void RequestSelectedCard_Message(Popup pop)
        {
            LoadingIndicator.Active();

            MessageControl.TakeAttachedCard(this.messageID, this.cardData.Code, delegate (API_RESULT result, List<ProvideControl.Data> items)
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case API_RESULT.SUCCESS:
                        // The reward list is reset before the returned items are added, so it
                        // holds only this claim.
                        ProvideControl.Clear();
                        ProvideControl.AddRewards(items, string.Empty);
                        CardLargeView.Params cardParams = ViewControl.SetCardLarge(this.cardData, (CardGrade)this.selectCardData.Grade, this.selectCardData.Level);
                        this.OpenCardGetPopup(cardParams, items);
                        break;
                }
            });
        }
        private void RequestSelectedCard_Store(Popup pop)
        {
            LoadingIndicator.Active();

            // The store code and card code are passed after the callback; handling matches the
            // message path.
            StoreControl.getSelectCardItem(delegate (API_RESULT result, int responseCode, List<ProvideControl.Data> provideList)
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case API_RESULT.SUCCESS:
                        ProvideControl.Clear();
                        ProvideControl.AddRewards(provideList, string.Empty);
                        CardLargeView.Params cardParams = ViewControl.SetCardLarge(this.cardData, (CardGrade)this.selectCardData.Grade, this.selectCardData.Level);
                        this.OpenCardGetPopup(cardParams, provideList);
                        break;
                }
            }, this.storeCode, this.cardData.Code);
        }

        /// <summary>
        /// Builds the card-get popup for exactly one card and finishes the whole flow when that
        /// popup closes.
        /// </summary>
        private void OpenCardGetPopup(CardLargeView.Params cardParams, List<ProvideControl.Data> provideList)
        {
            CardGetPopup.Params cardGetParams = new CardGetPopup.Params();
            cardGetParams.icon = LocaleControl.GetString(60405001);
            cardGetParams.title = LocaleControl.GetString(60405002);
            cardGetParams.btnOkText = LocaleControl.GetString(120104001);  // OK
            cardGetParams.btnNextText = LocaleControl.GetString(120104002);
            cardGetParams.btnEquipText = LocaleControl.GetString(120104003);

            cardGetParams.touchText = LocaleControl.GetString(120103001);
            cardGetParams.openNormalSound = AssetControl.SOUND_OPENNORMAL;
            cardGetParams.openPremiumSound = AssetControl.SOUND_OPENPREMIUM;
            cardGetParams.receiveWindSound = AssetControl.SOUND_RECIVEWIND;
            cardGetParams.cardReceiveSound = AssetControl.SOUND_CARDRECIEVE;
            cardGetParams.equipSound = AssetControl.SOUND_EQUIP;

           
            List<CardLargeView.Params> card_params = new List<CardLargeView.Params>();
            card_params.Add(cardParams);
            cardGetParams.itemParams = card_params;
            // Single-card mode in the Select state with auto-equip off; equipping happens only
            // through the equip button below.
            cardGetParams.itemSpriteIndex = -1;
            cardGetParams.itemType = CardGetPopup.TYPE.One;
            cardGetParams.autoEquip = false;
            cardGetParams.state = OpenCardOneView.STATE.Select;

            ViewControl.OpenPopup("Custom/Popup_Card_Get", cardGetParams, delegate (Popup pop, Popup.Result btn)
            {
                CardGetPopup.Result result = (CardGetPopup.Result)btn;

                if (result.isEquip)
                {
                    InventoryControl.CardItem newItem = null;
                    if (provideList != null && provideList.Count > 0)
                    {
                        // The object ID comes from the first card of the first provided item; with
                        // an empty list or no cards, newItem stays null and nothing is equipped.
                        List<com.quaretra.project.client.model.account.Card> cards = provideList[0].ToCard();
                        if (cards.Count > 0)
                        {
                            newItem = InventoryControl.FindToCardItem(cards[0].objectID);
                        }
                    }

                    if (newItem != null)
                    {
                        InventoryControl.CardItem oldItem = InventoryControl.GetEquippedCard(this.cardData.ArtistCode);

                        // Equips only when no card of this artist is equipped or the new
                        // StatSummary is higher: old 120 and new 150 equips, but old 150 and new
                        // 150 does not.
                        if (oldItem == null || (oldItem != null && oldItem.StatSummary < newItem.StatSummary))
                        {
                            // Server equip by object ID; on success the local group item is
                            // updated and the event is tracked.
                            CardInventory.equip(delegate (com.quaretra.project.client.Client.NetworkHandler handle)
                            {
                                if (handle.isSucceed)
                                {
                                    InventoryControl.GroupItem item = InventoryControl.FindToGroupItem(cardData.GroupCode);
                                    if (item != null)
                                    {
                                        item.EquipCard(newItem);

                                        TrackingControl.TrackEvent("04_flow", "cardEquip", "autoEquip", null, "quantity", 1, null, 0, null, 0);
                                    }
                                }
                            }, newItem.ObjectID);
                        }
                    }
                }

                // Called straight away, without waiting for the equip response.
                Complete(true, true);
            });
        }
    }
}
