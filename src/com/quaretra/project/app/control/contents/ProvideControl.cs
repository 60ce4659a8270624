/*
 * Collects reward records delivered as RecentProvide entries, totals them per tag into Provide
 * buckets, and later shows them as a chain of popups that credit the user as each one closes. The
 * required order is Open() to create fresh state, then AddReward or AddRewards plus AddParams to
 * fill ProvideList and the ViewList queue, then Open(callback, tag) to start showing. Card rewards
 * go into the inventory while they are collected. Currencies and counters reach UserControl only
 * when their popup closes. OpenPopup peeks the head of ViewList, and each handler removes it and
 * calls OpenPopup again. The stored callback receives IsUsing once the queue runs out.
 */
using Ext.Collection.AntiGC;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.client;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.account;
using Ext.Unity3D.Cdn;

namespace com.quaretra.project.app.control.contents
{
    /// <summary>
    /// Every member is static, so only one reward session exists at a time. ProvideList and
    /// ViewList are null until Open() runs and become null again after Close().
    /// </summary>
    public class ProvideControl
    {
        /// <summary>
        /// Kinds of popup queued in ViewList, which OpenPopup switches on. All is never dispatched
        /// itself; AddParams expands it into every value from Card through MaterialCard.
        /// </summary>
        public enum TYPE
        {
            Unlock,
            Card,
            Cash,
            Gold,
            Ticket,
            NicknameChanger,
            CardInventoryExpand,
            FenmevanCoin,
            ThemeChanger,
            SelectCard,
            MaterialCard,
            All,
        }

        /// <summary>
        /// Steps of the card popup chain in OpenCard, which falls from Pack through Event in
        /// declaration order. Material and None have no case of their own and both land in the
        /// final default step.
        /// </summary>
        public enum CARD_TYPE
        {
            Pack,
            Normal,
            Premium,
            Super,
            Special,
            Event,
            Material,
            None,
        }

        /// <summary>
        /// Read-only view over one RecentProvide record. Every property reads the wrapped record on
        /// each call, so later changes to that record show through.
        /// </summary>
        public class Data
        {
            private RecentProvide Account;
            public Data(RecentProvide account)
            {
                Account = account;
            }
            public string Tag
            { get { return Account.tag; } }
            public ItemCategory ItemType
            { get { return Account.item; } }
            public int Quantity
            { get { return Account.quantity; } }
            /// <summary>
            /// Raw JSON array attached to the reward. ToCard and ToSelectCard deserialize it on
            /// every call, so each call builds new lists.
            /// </summary>
            public Newtonsoft.Json.Linq.JArray Context
            { get { return Account.context; } }
            public List<Card> ToCard()
            {
                // A null array and an empty array both give null rather than an empty list, so
                // callers must check for null.
                if (Context == null || Context.Count == 0) return null;
                return Context.ToObject<List<Card>>();
            }
            public List<SelectCardCount> ToSelectCard()
            {
                if (Context == null || Context.Count == 0) return null;
                return Context.ToObject<List<SelectCardCount>>();
            }
            public override string ToString()
            {
                // Json.NET serializes the public properties Tag, ItemType, Quantity and Context of
                // this wrapper, indented, which makes the text readable in logs.
                return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented).ToString();
            }
        }

        /// <summary>
        /// Text and icon for one queued popup. Most handlers copy icon, title and btnOkText into
        /// their own popup parameters. isStore is forwarded only by the theme changer, select card
        /// and material card handlers.
        /// </summary>
        public class Param
        {
            public TYPE type;
            public string icon;
            public string title;
            public string btnOkText;
            public string message;
            public bool isStore;

            public Param(TYPE type, string icon, string title, string btnOkText, string message = null, bool isStore = false)
            {
                this.type = type;
                this.icon = icon;
                this.title = title;
                this.btnOkText = btnOkText;
                this.message = message;
                this.isStore = isStore;
            }
        }

        /// <summary>
        /// True between Open() and Close(). Clear and Close do nothing while it is false.
        /// </summary>
        public static bool IsOpened { get; private set; }
        /// <summary>
        /// Value handed to the callback when the popup chain ends. Open() resets it to false. Each
        /// theme changer, select card or material card popup overwrites it as it closes, so the
        /// last such popup decides the final value.
        /// </summary>
        public static bool IsUsing { get; private set; }
        private const string CLASSNAME = "ProvideControl";

        /// <summary>
        /// Starts a new session. Close() runs first so any earlier collections are dropped; then
        /// the collections and both material counters are recreated, so rewards from a previous
        /// session cannot leak in.
        /// </summary>
        public static void Open()
        {
            Close();
            IsOpened = true;
            IsUsing = false;
            ProvideList = new Dictionary<string, Provide>();
            ViewList = new LinkedList<Param>();
            MaterialOpenCount = 0;
            MaterialTypeCount = 0;
        }

        /// <summary>
        /// Empties both collections but keeps the session open. Unlike Open(), it leaves
        /// MaterialOpenCount and MaterialTypeCount as they are.
        /// </summary>
        public static void Clear()
        {
            if (!IsOpened) return;
            ProvideList.Clear();
            ViewList.Clear();
        }

        /// <summary>
        /// Sets both collections to null. After this, FindProvide, the Add methods and AddParams
        /// need a new Open() before they can run.
        /// </summary>
        public static void Close()
        {
            if (!IsOpened) return;
            IsOpened = false;
            ProvideList = null;
            ViewList = null;
        }

        #region API
        /// <summary>
        /// Wraps each record in a Data, keeping the list order. A null list yields null, while an
        /// empty list yields an empty list.
        /// </summary>
        public static List<Data> CreateList(List<RecentProvide> list)
        {
            if (list != null)
            {
                var retList = new List<Data>();
                foreach (var rawData in list)
                {
                    retList.Add(new Data(rawData));
                }
                return retList;
            }
            return null;
        }
        #endregion

        #region Provide
        /// <summary>
        /// Accumulators keyed by tag. An empty tag is always stored under the key all, so every
        /// reward added without a tag shares one bucket.
        /// </summary>
        public static Dictionary<string, Provide> ProvideList
        { get; private set; }

        /// <summary>
        /// Returns null when no bucket exists for the tag. ProvideList must be non-null, so Open()
        /// must have run first.
        /// </summary>
        public static Provide FindProvide(string tag)
        {
            Provide provide;
            return ProvideList.TryGetValue(tag, out provide) ? provide : null;
        }

        /// <summary>
        /// One group of cards shown in a single card-get popup. PackSpriteIndex is -1 for groups
        /// merged into a sheet and 0 to 6 for groups queued in CardPack.
        /// </summary>
        public class CardRaw
        {
            public InventoryControl.CardItem[] CardItems { get; set; }
            public ItemCategory ItemType { get; set; }
            public int PackSpriteIndex { get; set; }
        }
        
        /// <summary>
        /// One distinct material card type. code holds the first card's CardID, while the info
        /// sheet is keyed by that card's Code.
        /// </summary>
        public class MaterialCardRaw
        {
            public InventoryControl.CardItem[] CardItems { get; set; }
            public int code { get; set; }
        }

        /// <summary>
        /// Totals for one tag. Card groups are kept per category in lists that the popup chain
        /// walks in order. Every counter starts at zero and grows through the Add methods, except
        /// MaterialCard, which AddCardPack_Material overwrites, and SelectCardSheet, which
        /// AddSelectCard replaces.
        /// </summary>
        public class Provide
        {
            public Provide(Data data)
            {
                // Data keeps the record that first created this bucket. Later records with the
                // same tag only change the totals and lists.
                this.Data = data;
                this.CardPack = new LinkedList<CardRaw>();
                this.NormalCardSheet = new LinkedList<CardRaw>();
                this.PremiumCardSheet = new LinkedList<CardRaw>();
                
                this.SuperCardSheet = new LinkedList<CardRaw>();
                this.SpecialCardSheet = new LinkedList<CardRaw>();
                this.EventCardSheet = new LinkedList<CardRaw>();
                this.SelectCardSheet = new List<SelectCardCount>();
                this.MaterialCardSheet = new LinkedList<MaterialCardRaw>();
                this.MaterialCardInfoSheet = new Dictionary<int, MaterialCardInfo>();

                this.CardInventoryExpand = 0;
                this.PaidDiamond = 0;
                this.FreeDiamond = 0;
                this.PaidRhythmPoint = 0;
                this.FreeRhythmPoint = 0;
                this.BurningTimeBonusRhythmPoint = 0;
                this.ComebackBonusRhythmPoint = 0;
                this.PaidHeadphone = 0;
                this.FreeHeadphone = 0;
                this.PaidFenmevanCoin = 0;
                this.FreeFenmevanCoin = 0;
                this.NicknameChanger = 0;
                this.ThemeChanger = 0;
                this.SelectCardNumber = 0;
                this.MaterialCard = 0;
            }
            public Data Data { get; private set; }
            public LinkedList<CardRaw> CardPack { get; set; }
            public LinkedList<CardRaw> NormalCardSheet { get; set; }
            public LinkedList<CardRaw> PremiumCardSheet { get; set; }
            public LinkedList<CardRaw> SuperCardSheet { get; set; }
            public LinkedList<CardRaw> SpecialCardSheet { get; set; }
            public LinkedList<CardRaw> EventCardSheet { get; set; }
            public List<SelectCardCount> SelectCardSheet { get; set; }
            public LinkedList<MaterialCardRaw> MaterialCardSheet { get; set; }
            public Dictionary<int,MaterialCardInfo> MaterialCardInfoSheet { get; set; }
            public int CardInventoryExpand { get; set; }
            public int PaidDiamond { get; set; }
            public int FreeDiamond { get; set; }
            public int PaidRhythmPoint { get; set; }
            public int FreeRhythmPoint { get; set; }
            public int BurningTimeBonusRhythmPoint { get; set; }
            public int ComebackBonusRhythmPoint { get; set; }
            public int PaidHeadphone { get; set; }
            public int FreeHeadphone { get; set; }
            public int NicknameChanger { get; set; }
            public int PaidFenmevanCoin { get; set; }
            public int FreeFenmevanCoin { get; set; }
            public int ThemeChanger { get; set; }
            public int SelectCardNumber { get; set; }
            public int MaterialCard { get; set; }
        }

        /// <summary>
        /// Running quantity and large image path for one material card Code. OpenMaterialCard reads
        /// both to build its popup.
        /// </summary>
        public class MaterialCardInfo
        {
            public MaterialCardInfo()
            { }
            public int count { get; set; }
            public WWWFile.DownloadPath path { get; set; }
        }

        /// <summary>
        /// Merges a card group into a list that holds at most one node. The first call stores raw
        /// itself as that node; later calls append their cards to the node's array and discard raw.
        /// For example, a group of 3 cards followed by one of 2 leaves a single node with 5 cards,
        /// keeping the first group's ItemType and PackSpriteIndex. This is why each sheet category
        /// shows as one popup, however many records fed it.
        /// </summary>
        private static void ExtractCardSheet(LinkedList<CardRaw> list, CardRaw raw)
        {
            var sheet = list.First;
            // Check Sheet Stack //
            //   Exist: link to cardsheet
            //   None : add sheet
            List<InventoryControl.CardItem> Card_List = new List<InventoryControl.CardItem>();
            // Copying the existing items first keeps earlier cards ahead of newer ones in the
            // merged array.
            if (sheet != null)
                Card_List.AddRange(sheet.Value.CardItems);
            else
                list.AddFirst(raw);
            // Extract card items //
            Card_List.AddRange(raw.CardItems);
            // When the list was empty, First is raw itself, so this just replaces raw's array with
            // a copy of the same cards.
            list.First.Value.CardItems = Card_List.ToArray();
        }

        /// <summary>
        /// Every scalar Add method follows this pattern. An empty tag becomes all, the bucket is
        /// created on first use with this record, and the record's Quantity is added to one
        /// counter. For example, two records of 100 and 50 under the same tag give 150. Nothing is
        /// credited to the user until the matching popup closes.
        /// </summary>
        public static void AddCardInventoryExpand(Data data, string tag = "")
        {
            // This mapping must match OpenPopup's lookup, which also turns an empty tag into all.
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.CardInventoryExpand += data.Quantity;
        }

        /// <summary>
        /// Paid and free diamonds are kept apart so OpenDiamond can show their sum but credit each
        /// part to its own UserControl field.
        /// </summary>
        public static void AddPaidDiamond(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.PaidDiamond += data.Quantity;
        }
        public static void AddFreeDiamond(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.FreeDiamond += data.Quantity;
        }

        /// <summary>
        /// Adds to PaidRhythmPoint, which OpenRhythmPoint shows together with FreeRhythmPoint as
        /// one amount.
        /// </summary>
        public static void AddPaidRhythmPoint(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.PaidRhythmPoint += data.Quantity;
        }
        public static void AddFreeRhythmPoint(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.FreeRhythmPoint += data.Quantity;
        }
        /// <summary>
        /// AddReward does not reach the two bonus counters. OpenRhythmPoint shows them as separate
        /// bonus lines, and both end up in the user's free rhythm points.
        /// </summary>
        public static void AddBurningTimeBonusRhythmPoint(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.BurningTimeBonusRhythmPoint += data.Quantity;
        }
        public static void AddComebackBonusRhythmPoint(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.ComebackBonusRhythmPoint += data.Quantity;
        }

        /// <summary>
        /// Adds to PaidHeadphone; OpenHeadphone shows it summed with the free headphones.
        /// </summary>
        public static void AddPaidHeadphone(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.PaidHeadphone += data.Quantity;
        }
        public static void AddFreeHeadphone(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.FreeHeadphone += data.Quantity;
        }

        /// <summary>
        /// Counts nickname changers; OpenNicknameChanger formats the total into its message text.
        /// </summary>
        public static void AddNicknameChanger(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";   
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.NicknameChanger += data.Quantity;
        }

        /// <summary>
        /// AddReward routes DALCOMCOIN records here, and the quantity goes to PaidFenmevanCoin.
        /// </summary>
        public static void AddPaidDalcomcoin(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.PaidFenmevanCoin += data.Quantity;
        }
        /// <summary>
        /// AddReward routes FREE_DALCOMCOIN records here, and the quantity goes to
        /// FreeFenmevanCoin.
        /// </summary>
        public static void AddFreeDalcomcoin(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.FreeFenmevanCoin += data.Quantity;
        }
        /// <summary>
        /// Counts theme changers; OpenThemeChanger shows the total and credits it on close.
        /// </summary>
        public static void AddThemeChanger(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.ThemeChanger += data.Quantity;
        }
        /// <summary>
        /// Unlike the other counters, the select card count is credited at once through
        /// UserControl.AddSelectCardCount, keyed by the code of the first entry in the record's
        /// context. OpenSelectCard later only displays it.
        /// </summary>
        public static void AddSelectCard(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            provide.SelectCardNumber += data.Quantity;
            // The sheet is replaced rather than merged. With several select card records under one
            // tag, only the last record's context is kept, while SelectCardNumber sums every
            // quantity.
            provide.SelectCardSheet = data.ToSelectCard();
            UserControl.AddSelectCardCount(provide.SelectCardSheet[0].code, data.Quantity);
        }

        // Collect Card //
        public static InventoryControl.CardItem[] CollectCards(Data provide)
        {
            // Only the card-bearing categories deserialize their context into new CardItem objects
            // flagged IsNew. Every other category, and a null or empty context, yields an empty
            // array rather than null.
            List<InventoryControl.CardItem> list = new List<InventoryControl.CardItem>();
            switch (provide.ItemType)
            {
                case ItemCategory.CARD_PACK_NORMAL:
                case ItemCategory.CARD_PACK_PREMIUM:
                case ItemCategory.CARD_PACK_SPECIAL:
                case ItemCategory.CARD_PACK_MATERIAL:
                case ItemCategory.SELECT_CARD_SELECTED:
                case ItemCategory.CARD_PACK_EVENT:
                    List<Card> cards = provide.ToCard();
                    if (cards != null)
                    {
                        List <InventoryControl.CardItem> rawList = new List<InventoryControl.CardItem>(cards.Count);
                        foreach (var card in cards)
                        {
                            var item = new InventoryControl.CardItem(card);
                            if (item != null)
                            {
                                // The items are marked new here, before the AddCardPack methods
                                // hand them to the inventory.
                                item.IsNew = true;
                                rawList.Add(item);
                            }
                        }
                        list.AddRange(rawList);
                    }
                    break;
            }
            return list.ToArray();
        }

        // Card Pack //
        private static void AddCardPack_Normal(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            var cards = CollectCards(data);
            // Empty card groups are skipped, so a record with no cards only creates the bucket.
            // Otherwise the cards enter the inventory right here, at collection time, before any
            // popup shows them.
            if (cards != null &&  0 < cards.Length)
            {
                // raw
                InventoryControl.AddCardList(cards);
                var raw = new CardRaw();
                raw.CardItems = cards;
                raw.ItemType = data.ItemType;
                raw.PackSpriteIndex = -1;

                // Only quantities of 5, 10 and 30 pick a pack sprite (0, 1 or 2), and those groups
                // get their own popup in CardPack. Any other quantity, such as 1, leaves -1, and
                // the cards are merged into the single NormalCardSheet group.
                switch (data.Quantity)
                {
                    case 5:
                        raw.PackSpriteIndex = 0;
                        break;
                    case 10:
                        raw.PackSpriteIndex = 1;
                        break;
                    case 30:
                        raw.PackSpriteIndex = 2;
                        break;
                }
                if (raw.PackSpriteIndex != -1)
                {
                    provide.CardPack.AddLast(raw);
                }
                else
                {
                    ExtractCardSheet(provide.NormalCardSheet, raw);
                }
            }
        }
        private static void AddCardPack_Premium(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            var cards = CollectCards(data);
            if (cards != null && 0 < cards.Length)
            {
                InventoryControl.AddCardList(cards);
                var raw = new CardRaw();
                raw.CardItems = cards;
                raw.ItemType = data.ItemType;
                raw.PackSpriteIndex = -1;

                // Premium packs use sprites 3, 4 and 5 for quantities 5, 10 and 30, with the same
                // split between CardPack and the merged sheet as normal packs.
                switch (data.Quantity)
                {
                    case 5:
                        raw.PackSpriteIndex = 3;
                        break;
                    case 10:
                        raw.PackSpriteIndex = 4;
                        break;
                    case 30:
                        raw.PackSpriteIndex = 5;
                        break;
                }
                if (raw.PackSpriteIndex != -1)
                {
                    provide.CardPack.AddLast(raw);
                }
                else
                {
                    ExtractCardSheet(provide.PremiumCardSheet, raw);
                }
            }
        }
        /// <summary>
        /// Groups material cards by the Code of the first card in the record. A new Code creates an
        /// info entry and a MaterialCardRaw node and bumps MaterialTypeCount; a repeated Code only
        /// adds to its count. For example, records for Code 7 with quantity 3, Code 9 with quantity
        /// 1 and Code 7 with quantity 2 give counts 5 and 1, two nodes and a type count of 2.
        /// </summary>
        private static void AddCardPack_Material(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            // MaterialCard is assigned, not added, so it holds only the last record's quantity.
            provide.MaterialCard = data.Quantity;
            var cards = CollectCards(data);
            if (cards != null && 0 < cards.Length)
            {
                InventoryControl.AddCardList(cards);
                // Only the first card's Code decides the group, whatever the other cards in the
                // record are.
                int code = cards[0].Card.Code;
                if (provide.MaterialCardInfoSheet.ContainsKey(code))
                {
                    provide.MaterialCardInfoSheet[code].count += data.Quantity;
                }
                else
                {
                    var info = new MaterialCardInfo();
                    info.count = data.Quantity;
                    info.path = cards[0].Card.LargeImagePath;
                    provide.MaterialCardInfoSheet.Add(code, info);
                    var raw = new MaterialCardRaw();
                    raw.CardItems = cards;
                    raw.code = cards[0].CardID;
                    provide.MaterialCardSheet.AddLast(raw);
                    // MaterialTypeCount is static and spans every bucket. OpenMaterialCard uses it
                    // to know how many distinct types to show before it advances the queue.
                    MaterialTypeCount++;
                }
            }
        }
        /// <summary>
        /// Always uses sprite 6 and its own CardPack entry, whatever the quantity.
        /// </summary>
        private static void AddCardPack_Beginner(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            var cards = CollectCards(data);
            if (cards != null && 0 < cards.Length)
            {
                InventoryControl.AddCardList(cards);
                var raw = new CardRaw();
                raw.CardItems = cards;
                raw.ItemType = data.ItemType;
                raw.PackSpriteIndex = 6;

                provide.CardPack.AddLast(raw);
            }
        }
        /// <summary>
        /// Always merges into SuperCardSheet, because this category has no quantity-based pack
        /// sprite.
        /// </summary>
        private static void AddCardPack_Super(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            var cards = CollectCards(data);
            if (cards != null && 0 < cards.Length)
            {
                InventoryControl.AddCardList(cards);
                var raw = new CardRaw();
                raw.CardItems = cards;
                raw.ItemType = data.ItemType;
                raw.PackSpriteIndex = -1;

                ExtractCardSheet(provide.SuperCardSheet, raw);
            }
        }

        /// <summary>
        /// AddReward sends CARD_PACK_SPECIAL, CARD_PACK_EVENT and SELECT_CARD_SELECTED records
        /// here, so all three end up merged in SpecialCardSheet.
        /// </summary>
        private static void AddCardPack_Special(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            var cards = CollectCards(data);
            if (cards != null && 0 < cards.Length)
            {
                InventoryControl.AddCardList(cards);
                var raw = new CardRaw();
                raw.CardItems = cards;
                raw.ItemType = data.ItemType;
                raw.PackSpriteIndex = -1;

                ExtractCardSheet(provide.SpecialCardSheet, raw);
            }
        }

        /// <summary>
        /// Merges into EventCardSheet, which the popup chain shows after the special sheet.
        /// </summary>
        private static void AddCardPack_Event(Data data, string tag = "")
        {
            tag = !string.IsNullOrEmpty(tag) ? tag : "all";
            var provide = FindProvide(tag);
            if (provide == null)
            {
                provide = new Provide(data);
                ProvideList.Add(tag, provide);
            }
            var cards = CollectCards(data);
            if (cards != null && 0 < cards.Length)
            {
                InventoryControl.AddCardList(cards);
                var raw = new CardRaw();
                raw.CardItems = cards;
                raw.ItemType = data.ItemType;
                raw.PackSpriteIndex = -1;

                ExtractCardSheet(provide.EventCardSheet, raw);
            }
        }

        /// <summary>
        /// Routes one record to the matching accumulator by ItemType and ignores categories without
        /// a case. A non-empty tag acts as a filter: only records whose own Tag equals it are
        /// added, into a bucket under that tag. An empty tag accepts every record into the all
        /// bucket.
        /// </summary>
        public static void AddReward(Data data, string tag = "")
        {
            if (string.IsNullOrEmpty(tag) || data.Tag == tag)
            {
                switch (data.ItemType)
                {
                    case ItemCategory.CARD_PACK_NORMAL:
                        AddCardPack_Normal(data, tag);
                        break;
                    case ItemCategory.CARD_PACK_PREMIUM:
                        AddCardPack_Premium(data, tag);
                        break;
                    case ItemCategory.CARD_PACK_SPECIAL:
                    case ItemCategory.CARD_PACK_EVENT:
                    case ItemCategory.SELECT_CARD_SELECTED:
                        AddCardPack_Special(data, tag);
                        break;
                    case ItemCategory.CARD_INVENTORY_EXPAND:
                        AddCardInventoryExpand(data, tag);
                        break;
                    case ItemCategory.DIAMOND:
                        AddPaidDiamond(data, tag);
                        break;
                    case ItemCategory.RHYTHM_POINT:
                        AddPaidRhythmPoint(data, tag);
                        break;
                    case ItemCategory.HEADPHONE:
                        AddPaidHeadphone(data, tag);
                        break;
                    case ItemCategory.NICKNAME_CHANGER:
                        AddNicknameChanger(data, tag);
                        break;
                    case ItemCategory.FREE_DIAMOND:
                        AddFreeDiamond(data, tag);
                        break;
                    case ItemCategory.FREE_RHYTHM_POINT:
                        AddFreeRhythmPoint(data, tag);
                        break;
                    case ItemCategory.FREE_HEADPHONE:
                        AddFreeHeadphone(data, tag);
                        break;
                    case ItemCategory.DALCOMCOIN:
                        AddPaidDalcomcoin(data, tag);
                        break;
                    case ItemCategory.FREE_DALCOMCOIN:
                        AddFreeDalcomcoin(data, tag);
                        break;
                    case ItemCategory.CARD_PACK_MATERIAL:
                        AddCardPack_Material(data, tag);
                        break;
                    case ItemCategory.THEME_CHANGER:
                        AddThemeChanger(data, tag);
                        break;
                    case ItemCategory.SELECT_CARD:
                        AddSelectCard(data, tag);
                        break;
                }
            }
        }

        /// <summary>
        /// A null list is ignored. The tag filter here repeats the one in AddReward, so records
        /// with another tag are skipped before dispatch.
        /// </summary>
        public static void AddRewards(List<Data> dataList, string tag = "")
        {
            if (dataList != null)
            {
                foreach (Data data in dataList)
                {
                    if (string.IsNullOrEmpty(tag) || data.Tag == tag)
                    {
                        AddReward(data, tag);
                    }
                }
            }
        }
        #endregion

        #region View
        /// <summary>
        /// Queue of popups still to show. OpenPopup always reads the head, and each handler removes
        /// it before moving on.
        /// </summary>
        public static LinkedList<Param> ViewList
        { get; private set; }

        /// <summary>
        /// TYPE.All expands into ten entries, Card through MaterialCard in enum order, each a copy
        /// sharing the given texts; Unlock is not included. Any other type is queued as the same
        /// instance. ViewList must exist, so Open() must have run.
        /// </summary>
        public static void AddParams(Param p)
        {
            if (p.type == TYPE.All)
            {
                // The loop depends on enum order: it generates every value after Card and before
                // All, so a new TYPE placed between them is queued too.
                for (TYPE type = TYPE.Card; type < TYPE.All; type += 1)
                {
                    ViewList.AddLast(new Param(type, p.icon, p.title, p.btnOkText, p.message, p.isStore));
                }
            }
            else
            {
                ViewList.AddLast(p);
            }
        }
        #endregion

        #region Open
        /// <summary>
        /// Only one callback is held. A second Open(callback) before the chain ends replaces the
        /// first one.
        /// </summary>
        private static Action<bool> Callback;
        /// <summary>
        /// Counts how many material types OpenMaterialCard has already moved past. It is reset
        /// together with MaterialTypeCount when the material step finishes.
        /// </summary>
        private static int MaterialOpenCount = 0;
        private static int MaterialTypeCount;

        /// <summary>
        /// When the client has new messages, the message list is fetched first behind a loading
        /// indicator. The popup chain starts only on SUCCESS, so on any other result neither the
        /// popups nor the callback run. Without new messages the chain starts at once.
        /// </summary>
        public static void Open(Action<bool> callback, string tag = "")
        {
            Callback = callback;
            if (Client.isNewMessage)
            {
                LoadingIndicator.Active();
                MessageControl.GetMessageList(true, (result) =>
                {
                    LoadingIndicator.Complete();
                    if (result == API_RESULT.SUCCESS)
                    {
                        OpenPopup(tag);
                    }
                });
            }
            else
            {
                OpenPopup(tag);
            }
        }

        /// <summary>
        /// Drives the queue one step. It peeks the head Param and hands it to a handler, which
        /// later removes it and calls back here, so the chain advances through popup close
        /// callbacks rather than a loop. With an empty queue, or no bucket for the tag, the
        /// callback receives IsUsing and the chain ends.
        /// </summary>
        private static void OpenPopup(string tag = "")
        {            
            if (ViewList != null && 0 < ViewList.Count)
            {
                // An empty tag maps to all, matching the keys the Add methods use.
                Provide provide = FindProvide(!string.IsNullOrEmpty(tag) ? tag : "all");
                if (provide != null)
                {
                    Param info = ViewList.First.Value;

                    // Cash shows diamonds, Gold shows rhythm points and Ticket shows headphones.
                    // Every handler here must remove the head entry itself, or the chain stops.
                    switch (info.type)
                    {
                        case TYPE.Unlock:
                            OpenUnlock(provide, info, tag);
                            break;
                        case TYPE.Card:
                            OpenCard(provide, info, tag);
                            break;
                        case TYPE.Cash:
                            OpenDiamond(provide, info, tag);
                            break;
                        case TYPE.Gold:
                            OpenRhythmPoint(provide, info, tag);
                            break;
                        case TYPE.Ticket:
                            OpenHeadphone(provide, info, tag);
                            break;
                        case TYPE.NicknameChanger:
                            OpenNicknameChanger(provide, info, tag);
                            break;
                        case TYPE.CardInventoryExpand:
                            OpenCardInventoryExpand(provide, info, tag);
                            break;
                        case TYPE.FenmevanCoin:
                            OpenFenmevanCoin(provide, info, tag);
                            break;  
                        case TYPE.ThemeChanger:
                            OpenThemeChanger(provide, info, tag);
                            break;
                        case TYPE.SelectCard:
                            OpenSelectCard(provide, info, tag);
                            break; 
                        case TYPE.MaterialCard:
                            OpenMaterialCard(provide, info, tag);
                            break; 
                    }
                }
                else
                {
                    // Without a bucket nothing can be shown, so the whole queue is dropped at once
                    // and the material type count is reset before IsUsing is reported.
                    ViewList.Clear();
                    MaterialTypeCount = 0;
                    if (Callback != null) Callback(IsUsing);
                }
            }
            else
            {
                if (Callback != null) Callback(IsUsing);
            }
        }

        // Card Pack //
        private static void OpenCard(Provide provide, Param info, string tag = "", CARD_TYPE type = CARD_TYPE.Pack)
        {
            // Walks the card categories in a fixed order: Pack, Normal, Premium, Super, Special,
            // Event. An empty category falls through by calling this method with the next step. A
            // non-empty one hands off to its opener, which returns to the following step when its
            // list is done. Material and None both reach the default step.
            switch(type)
            {
                case CARD_TYPE.Pack:
                    {
                        if (provide.CardPack != null && 0 < provide.CardPack.Count)
                        {
                            OpenCardPack(provide, info, provide.CardPack.First, tag);
                        }
                        else
                        {
                            OpenCard(provide, info, tag, CARD_TYPE.Normal);
                        }
                    }
                    break;
                case CARD_TYPE.Normal:
                    {
                        if (provide.NormalCardSheet != null && 0 < provide.NormalCardSheet.Count)
                        {
                            OpenNormalCardSheet(provide, info, provide.NormalCardSheet.First, tag);
                        }
                        else
                        {
                            OpenCard(provide, info, tag, CARD_TYPE.Premium);
                        }
                    }
                    break;
                case CARD_TYPE.Premium:
                    {
                        if (provide.PremiumCardSheet != null && 0 < provide.PremiumCardSheet.Count)
                        {
                            OpenPremiumCardSheet(provide, info, provide.PremiumCardSheet.First, tag);
                        }
                        else
                        {
                            OpenCard(provide, info, tag, CARD_TYPE.Super);
                        }
                    }
                    break;
                case CARD_TYPE.Super:
                    {
                        if (provide.SuperCardSheet != null && 0 < provide.SuperCardSheet.Count)
                        {
                            OpenSuperCardSheet(provide, info, provide.SuperCardSheet.First, tag);
                        }
                        else
                        {
                            OpenCard(provide, info, tag, CARD_TYPE.Special);
                        }
                    }
                    break;
                case CARD_TYPE.Special:
                    {
                        if(provide.SpecialCardSheet != null && 0 < provide.SpecialCardSheet.Count)
                        {
                            OpenSpecialCardSheet(provide, info, provide.SpecialCardSheet.First, tag);
                        }
                        else
                        {
                            OpenCard(provide, info, tag, CARD_TYPE.Event);
                        }
                    }
                    break;
                case CARD_TYPE.Event:
                    {
                        if(provide.EventCardSheet != null && 0 < provide.EventCardSheet.Count)
                        {
                            OpenEventCardSheet(provide, info, provide.EventCardSheet.First, tag);
                        }
                        else
                        {
                            OpenCard(provide, info, tag, CARD_TYPE.None);
                        }
                    }
                    break;
                // The final step shows the inventory-full popup first when its flag is set,
                // clearing the flag before re-entering here. It then shows the card book grade-up
                // popup, whose close removes the head entry and continues the queue.
                default:
                    {
                        if (MessageControl.IsNewInventoryFullMessage)
                        {
                            ViewControl.OpenInventoryFullPopup(() =>
                            {
                                MessageControl.IsNewInventoryFullMessage = false;
                                // Re-entering with the flag cleared makes the second pass take the
                                // grade-up branch, so the inventory-full popup appears at most
                                // once here.
                                OpenCard(provide, info, tag, CARD_TYPE.None);
                            });
                        }
                        else
                        {
                            ViewControl.OpenCardBookGradeupPopup(()=>
                            {
                                ViewList.RemoveFirst();
                                OpenPopup(tag);
                            });
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows each CardPack group in its own popup, one node per call. The node's large images
        /// are preloaded behind a loading indicator, then the popup opens. Its close moves to
        /// node.Next, after auto-equipping the group's cards if the user chose to. A null node ends
        /// the packs and moves on to the normal sheet.
        /// </summary>
        private static void OpenCardPack(Provide provide, Param info, LinkedListNode<CardRaw> node, string tag = "")
        {
            if(node != null)
            {
                bool tutorialNormalCardPack30 = false;
                // A tag containing this marker passes true as the popup's autoEquip setting; every
                // other tag passes false.
                if (tag.Contains("tutorialNormalCardPack30"))
                {
                    tutorialNormalCardPack30 = true;
                }

                CardRaw raw = node.Value;
                // Preload Raw //
                List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
                List<CardLargeView.Params> cardParams = new List<CardLargeView.Params>();
                // cardParams keeps the order of CardItems, and paths collects whatever image paths
                // each item adds, so the popup's views line up with the cards.
                for (int i = 0; i < raw.CardItems.Length; ++i)
                {
                    InventoryControl.CardItem cardItem = raw.CardItems[i];
                    cardItem.ExtractLargeImagePath(paths);
                    cardParams.Add(ViewControl.GetLargeCardViewData(cardItem, null));
                }
                LoadingIndicator.Active();
                AssetControl.PreloadTexture(paths, () => 
                {
                    LoadingIndicator.Complete();
                    OpenCardGetPopup(info, raw, cardParams, tutorialNormalCardPack30, (bool autoEquip) => 
                    {
                        if (autoEquip)
                        {
                            CardAutoEquip(raw.CardItems, () => 
                            {
                                OpenCardPack(provide, info, node.Next, tag);
                            });
                        }
                        else
                        {
                            OpenCardPack(provide, info, node.Next, tag);
                        }
                    });
                });
            }
            else
            {
                OpenCard(provide, info, tag, CARD_TYPE.Normal);
            }
        }

        /// <summary>
        /// Shared preload-and-show step for the sheet openers. It builds the image list and view
        /// data for one node, preloads them, then opens the card-get popup with autoEquip off and
        /// passes the user's equip choice to callback.
        /// </summary>
        private static void OpenCardSheet(Param info, LinkedListNode<CardRaw> node, Action<bool> callback)
        {
            // preload //
            CardRaw raw = node.Value;
            List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
            List<CardLargeView.Params> cardParams = new List<CardLargeView.Params>();
            foreach (var card in raw.CardItems)
            {
                card.ExtractLargeImagePath(paths);
                cardParams.Add(ViewControl.GetLargeCardViewData(card, null));
            }
            LoadingIndicator.Active();
            AssetControl.PreloadTexture(paths, () =>
            {
                LoadingIndicator.Complete();
                // open card get popup //
                OpenCardGetPopup(info, raw, cardParams, false, callback);
            });
        }

        /// <summary>
        /// Fills the card-get popup with icon and title from the queued Param, while the button
        /// texts and sounds are fixed. It maps the group's category to the popup type: normal and
        /// material packs use Normal, premium uses Premium, and special, selected and event cards
        /// use One. Other categories leave itemType at its default. The callback receives the
        /// result's isEquip.
        /// </summary>
        private static void OpenCardGetPopup(Param info, CardRaw raw, List<CardLargeView.Params> cardParams, bool autoEquip, Action<bool> callback)
        {
            CardGetPopup.Params p = new CardGetPopup.Params();
            p.icon = info.icon;
            p.title = info.title;
            p.btnOkText = LocaleControl.GetString(120104001);
            p.btnNextText = LocaleControl.GetString(120104002);
            p.btnEquipText = LocaleControl.GetString(120104003);
            p.touchText = LocaleControl.GetString(120103001);

            p.openNormalSound = AssetControl.SOUND_OPENNORMAL;
            p.openPremiumSound = AssetControl.SOUND_OPENPREMIUM;
            p.receiveWindSound = AssetControl.SOUND_RECIVEWIND;
            p.cardReceiveSound = AssetControl.SOUND_CARDRECIEVE;
            p.equipSound = AssetControl.SOUND_EQUIP;
            p.isMaterialCard = raw.ItemType.Equals(ItemCategory.CARD_PACK_MATERIAL) ? true : false;


            p.itemParams = cardParams;
            // PackSpriteIndex passes through unchanged, so merged sheets reach the popup with -1.
            p.itemSpriteIndex = raw.PackSpriteIndex;
            switch (raw.ItemType)
            {
                case ItemCategory.CARD_PACK_NORMAL:
                case ItemCategory.CARD_PACK_MATERIAL:
                    p.itemType = CardGetPopup.TYPE.Normal;
                    break;
                case ItemCategory.CARD_PACK_PREMIUM:
                    p.itemType = CardGetPopup.TYPE.Premium;
                    break;
                case ItemCategory.CARD_PACK_SPECIAL:
                case ItemCategory.SELECT_CARD_SELECTED:
                case ItemCategory.CARD_PACK_EVENT:
                    p.itemType = CardGetPopup.TYPE.One;
                    break;
            }
            p.autoEquip = autoEquip;
            ViewControl.OpenPopup("Custom/Popup_Card_Get", p, (pop, btn) =>
            {
                CardGetPopup.Result result = (CardGetPopup.Result)btn;
                if (callback != null)
                {
                    callback(result.isEquip);
                }
            }, null);
        }

        //Card Sheet///////
        private static void OpenNormalCardSheet(Provide provide, Param info, LinkedListNode<CardRaw> node, string tag = "")
        {
            // The sheet openers share one pattern: show the node, optionally auto-equip, recurse
            // on node.Next, and jump to the next CARD_TYPE step when the list ends. Because
            // ExtractCardSheet merges into one node, a sheet filled only through it shows a single
            // popup.
            if (node != null)
            {
                OpenCardSheet(info, node, (bool isEquip) =>
                {
                    if (isEquip)
                    {
                        CardRaw raw = node.Value;
                        CardAutoEquip(raw.CardItems, () =>
                        {
                            OpenNormalCardSheet(provide, info, node.Next, tag);
                        });
                    }
                    else
                    {
                        OpenNormalCardSheet(provide, info, node.Next, tag);
                    }
                });
            }
            else
            {
                // Normal is followed by Premium, keeping the same order as OpenCard.
                OpenCard(provide, info, tag, CARD_TYPE.Premium);
            }
        }

        /// <summary>
        /// Same walk as the normal sheet; when its list ends it continues at the Super step.
        /// </summary>
        private static void OpenPremiumCardSheet(Provide provide, Param info, LinkedListNode<CardRaw> node, string tag = "")
        {
            if (node != null)
            {
                OpenCardSheet(info, node, (bool isEquip) =>
                {
                    if (isEquip)
                    {
                        CardRaw raw = node.Value;
                        CardAutoEquip(raw.CardItems, () =>
                        {
                            OpenPremiumCardSheet(provide, info, node.Next, tag);
                        });
                    }
                    else
                    {
                        OpenPremiumCardSheet(provide, info, node.Next, tag);
                    }
                });
            }
            else
            {
                OpenCard(provide, info, tag, CARD_TYPE.Super);
            }
        }

        /// <summary>
        /// Same walk as the normal sheet; when its list ends it continues at the Special step.
        /// </summary>
        private static void OpenSuperCardSheet(Provide provide, Param info, LinkedListNode<CardRaw> node, string tag = "")
        {
            if (node != null)
            {
                OpenCardSheet(info, node, (bool isEquip) =>
                {
                    if (isEquip)
                    {
                        CardRaw raw = node.Value;
                        CardAutoEquip(raw.CardItems, () =>
                        {
                            OpenSuperCardSheet(provide, info, node.Next, tag);
                        });
                    }
                    else
                    {
                        OpenSuperCardSheet(provide, info, node.Next, tag);
                    }
                });

            }
            else
            {
                OpenCard(provide, info, tag, CARD_TYPE.Special);
            }
        }

        /// <summary>
        /// Same walk as the normal sheet; when its list ends it continues at the Event step.
        /// </summary>
        private static void OpenSpecialCardSheet(Provide provide, Param info, LinkedListNode<CardRaw> node, string tag = "")
        {
            if (node != null)
            {
                OpenCardSheet(info, node, (bool isEquip) =>
                {
                    if (isEquip)
                    {
                        CardRaw raw = node.Value;
                        CardAutoEquip(raw.CardItems, () =>
                        {
                            OpenSpecialCardSheet(provide, info, node.Next, tag);
                        });
                    }
                    else
                    {
                        OpenSpecialCardSheet(provide, info, node.Next, tag);
                    }
                });

            }
            else
            {
                OpenCard(provide, info, tag, CARD_TYPE.Event);
            }
        }

        /// <summary>
        /// When the event sheet ends it asks for the Material step, which OpenCard handles in its
        /// default branch.
        /// </summary>
        private static void OpenEventCardSheet(Provide provide, Param info, LinkedListNode<CardRaw> node, string tag = "")
        {
            if (node != null)
            {
                OpenCardSheet(info, node, (bool isEquip) =>
                {
                    if (isEquip)
                    {
                        CardRaw raw = node.Value;
                        CardAutoEquip(raw.CardItems, () =>
                        {
                            OpenEventCardSheet(provide, info, node.Next, tag);
                        });
                    }
                    else
                    {
                        OpenEventCardSheet(provide, info, node.Next, tag);
                    }
                });

            }
            else
            {
                OpenCard(provide, info, tag, CARD_TYPE.Material);
            }
        }

        /// <summary>
        /// Walks a list of card groups like the other sheet openers, but it moves to node.Next only
        /// when the user did not choose to equip, and it never auto-equips. At the end of the list
        /// it goes to the final step.
        /// </summary>
        private static void OpenMaterialCardSheet(Provide provide, Param info, LinkedListNode<CardRaw> node, string tag = "")
        {
            if (node != null)
            {
                OpenCardSheet(info, node, (bool isEquip) =>
                {
                    if (!isEquip)
                    {
                        OpenMaterialCardSheet(provide, info, node.Next, tag);
                    }
                });
            }
            else
            {
                OpenCard(provide, info, tag, CARD_TYPE.None);
            }
        }

        /// <summary>
        /// Picks at most one card per ArtistCode, keeping the one with the highest StatSummary. It
        /// then equips, in one MulitEquip request, the picks that InventoryControl.IsBetterCard
        /// accepts. For example, cards A (artist 1, 50), B (artist 1, 70) and C (artist 2, 40)
        /// leave B and C as candidates. The callback runs after the request returns, whatever its
        /// result, or right away when no card qualifies.
        /// </summary>
        public static void CardAutoEquip(InventoryControl.CardItem[] cardItems, Action callback)
        {
            FastArray<InventoryControl.CardItem> cards = new FastArray<InventoryControl.CardItem>(cardItems.Length);
            for(int i=0; i<cardItems.Length; i++)
            {
                InventoryControl.CardItem newItem = cardItems[i];
                InventoryControl.CardItem oldItem = null;
                // A linear search over the candidates picked so far finds any earlier card by the
                // same artist.
                for(int j=0; j<cards.Count; j++)
                {
                    if (cards[j].Card.ArtistCode == newItem.Card.ArtistCode)
                    {
                        oldItem = cards[j];
                        break;
                    }
                }
                if (oldItem == null)
                {
                    cards.Add(newItem);
                }
                else if (oldItem.StatSummary < newItem.StatSummary)
                {
                    // Only a strictly higher StatSummary replaces the earlier card, so on a tie
                    // the first card seen stays. The replacement moves to the end of the list.
                    cards.Remove(oldItem);
                    cards.Add(newItem);
                }
            }
            List<InventoryControl.CardItem> equipList = new List<InventoryControl.CardItem>();
            for(int i=0; i<cards.Count; i++)
            {
                InventoryControl.CardItem card = cards[i];
                if (InventoryControl.IsBetterCard(card))
                {
                    equipList.Add(card);
                }
            }
            if (0 < equipList.Count)
            {
                LoadingIndicator.Active();
                InventoryControl.MulitEquip(equipList.ToArray(), (result) =>
                {
                    LoadingIndicator.Complete();
                    if (callback != null) callback();
                });
            }
            else if (callback != null)
            {
                callback();
            }
        }

        //Reward////////////
        private static void OpenUnlock(Provide provide, Param info, string tag = "clearReward")
        {
            // Shows an unlock notice with no amount and nothing to credit; closing it only
            // advances the queue.
            RewardPopup.Params p = new RewardPopup.Params();            
            p.icon = info.icon;
            p.title = info.title;
            p.btnOkText = info.btnOkText;
            p.type = RewardPopup.TYPE.Unlock;

            ViewControl.OpenPopup("Custom/Popup_Reward", p, (pop, btn) =>
            {
                ViewList.RemoveFirst();
                OpenPopup(tag);
            }, null);
        }

      
        /// <summary>
        /// Shows paid plus free diamonds as one amount. When the popup closes, it credits each part
        /// to its own UserControl field, so the user's totals do not change while the popup is
        /// open. A total of zero skips the popup and advances straight away.
        /// </summary>
        private static void OpenDiamond(Provide provide, Param info, string tag = "")
        {
            int diamond = provide.PaidDiamond + provide.FreeDiamond;
            if (diamond > 0)
            {
                RewardPopup.Params p = new RewardPopup.Params();
                p.icon = info.icon;
                p.title = info.title;
                p.btnOkText = info.btnOkText;
                p.type = RewardPopup.TYPE.Diamond;
                p.value = diamond;
                ViewControl.OpenPopup("Custom/Popup_Reward", p, (pop, btn) =>
                {
                    UserControl.PaidDiamond += provide.PaidDiamond;
                    UserControl.FreeDiamond += provide.FreeDiamond;
                    ViewList.RemoveFirst();
                    OpenPopup(tag);
                }, null);
            }
            else
            {
                ViewList.RemoveFirst();
                OpenPopup(tag);
            }
        }

        /// <summary>
        /// The shown value is paid plus free only. The burning time and comeback bonuses get their
        /// own lines, marked valid when positive, and both are credited to free rhythm points on
        /// close. For example, paid 100, free 20 and a burning bonus of 30 show 120 with a 30
        /// bonus, and add 100 paid and 50 free. If paid plus free is zero, the popup is skipped,
        /// bonuses included.
        /// </summary>
        private static void OpenRhythmPoint(Provide provide, Param info, string tag = "")
        {
            int rhythmPoint = provide.PaidRhythmPoint + provide.FreeRhythmPoint;
            if (rhythmPoint > 0)
            {
                RewardPopup.Params p = new RewardPopup.Params();
                p.icon = info.icon;
                p.title = info.title;
                p.btnOkText = info.btnOkText;
                p.type = RewardPopup.TYPE.RhythmPoint;
                p.value = rhythmPoint;
                p.burningTime = new RewardPopup.Bonus()
                {
                    isValid = 0 < provide.BurningTimeBonusRhythmPoint ? true : false,
                    bonus = provide.BurningTimeBonusRhythmPoint,
                    text = LocaleControl.GetString(100703017),
                };
                p.comeback = new RewardPopup.Bonus()
                {
                    isValid = 0 < provide.ComebackBonusRhythmPoint ? true : false,
                    bonus = provide.ComebackBonusRhythmPoint,
                    text = LocaleControl.GetString(100703020),
                };
                ViewControl.OpenPopup("Custom/Popup_Reward", p, (pop, btn) =>
                {
                    UserControl.PaidRhythmPoint += provide.PaidRhythmPoint;
                    UserControl.FreeRhythmPoint += provide.FreeRhythmPoint;                   
                    if (0 < provide.BurningTimeBonusRhythmPoint)
                    {
                        UserControl.FreeRhythmPoint += provide.BurningTimeBonusRhythmPoint;
                    }
                    if (0 < provide.ComebackBonusRhythmPoint)
                    {
                        UserControl.FreeRhythmPoint += provide.ComebackBonusRhythmPoint;
                    }
                    ViewList.RemoveFirst();
                    OpenPopup(tag);
                }, null);
            }
            else
            {
                ViewList.RemoveFirst();
                OpenPopup(tag);
            }
        }

        /// <summary>
        /// Same show-then-credit pattern as diamonds, applied to paid and free headphones.
        /// </summary>
        private static void OpenHeadphone(Provide provide, Param info, string tag = "")
        {
            int headphone = provide.PaidHeadphone + provide.FreeHeadphone;
            if (headphone > 0)
            {
                RewardPopup.Params p = new RewardPopup.Params();
                p.icon = info.icon;
                p.title = info.title;
                p.btnOkText = info.btnOkText;
                p.type = RewardPopup.TYPE.Headphone;
                p.value = headphone;
                ViewControl.OpenPopup("Custom/Popup_Reward", p, (pop, btn) =>
                {
                    UserControl.PaidHeadphone += provide.PaidHeadphone;
                    UserControl.FreeHeadphone += provide.FreeHeadphone;
                    ViewList.RemoveFirst();
                    OpenPopup(tag);
                }, null);
            }
            else
            {
                ViewList.RemoveFirst();
                OpenPopup(tag);
            }
        }

        /// <summary>
        /// Uses the one-button notice popup with a formatted message instead of an amount field.
        /// The count is added to UserControl on close.
        /// </summary>
        private static void OpenNicknameChanger(Provide provide, Param info, string tag = "")
        {
            if (0 < provide.NicknameChanger)
            {
                RewardPopup.Params p = new RewardPopup.Params();
                p.icon = info.icon;
                p.title = info.title;
                p.message = string.Format(LocaleControl.GetString(70603001), provide.NicknameChanger);
                p.btnOkText = info.btnOkText;
                ViewControl.OpenPopup("System/Popup_Notice_1Btn", p, (pop, btn) =>
                {
                    UserControl.NicknameChanger += provide.NicknameChanger;
                    ViewList.RemoveFirst();
                    OpenPopup(tag);
                }, null);
            }
            else
            {
                ViewList.RemoveFirst();
                OpenPopup(tag);
            }
        }

        /// <summary>
        /// Raises the user's card inventory limit by the collected amount once the notice closes.
        /// </summary>
        private static void OpenCardInventoryExpand(Provide provide, Param info, string tag = "")
        {
            if (0 < provide.CardInventoryExpand)
            {
                Popup.Params p = new Popup.Params();
                p.icon = info.icon;
                p.title = info.title;
                p.message = string.Format(LocaleControl.GetString(36013214), provide.CardInventoryExpand);
                p.btnOkText = info.btnOkText;
                ViewControl.OpenPopup("System/Popup_Notice_1Btn", p, (pop, btn) =>
                {
                    UserControl.CardInvenMaxCount += provide.CardInventoryExpand;
                    ViewList.RemoveFirst();
                    OpenPopup(tag);
                }, null);
            }
            else
            {
                ViewList.RemoveFirst();
                OpenPopup(tag);
            }
        }

        /// <summary>
        /// Shows and credits paid and free FenmevanCoin the same way as diamonds.
        /// </summary>
        private static void OpenFenmevanCoin(Provide provide, Param info, string tag = "")
        {
            int dalomCoin = provide.PaidFenmevanCoin + provide.FreeFenmevanCoin;
            if (dalomCoin > 0)
            {
                RewardPopup.Params p = new RewardPopup.Params();
                p.icon = info.icon;
                p.title = info.title;
                p.btnOkText = info.btnOkText;
                p.type = RewardPopup.TYPE.DalomCoin;
                p.value = dalomCoin;
                ViewControl.OpenPopup("Custom/Popup_Reward", p, (pop, btn) =>
                {
                    UserControl.PaidFenmevanCoin += provide.PaidFenmevanCoin;
                    UserControl.FreeFenmevanCoin += provide.FreeFenmevanCoin;
                    ViewList.RemoveFirst();
                    OpenPopup(tag);
                }, null);
            }
            else
            {
                ViewList.RemoveFirst();
                OpenPopup(tag);
            }
        }

        /// <summary>
        /// Offers use and cancel buttons. Closing with OK sets IsUsing true and any other button
        /// sets it false; the changers are credited either way.
        /// </summary>
        private static void OpenThemeChanger(Provide provide, Param info, string tag = "")
        {
            int themeChanger = provide.ThemeChanger;
            if (themeChanger > 0)
            {
                RewardPopup.Params p = new RewardPopup.Params();
                p.icon = info.icon;
                p.title = info.title;
                p.btnOkText = info.btnOkText;
                p.type = RewardPopup.TYPE.ThemeChanger;
                p.value = themeChanger;
                p.btnCancelText = LocaleControl.GetString(21700003);
                p.btnUseText = LocaleControl.GetString(21700013);
                p.isStore = info.isStore;
                ViewControl.OpenPopup("Custom/Popup_Reward", p, (pop, btn) =>
                {
                    bool isUse = true;
                    // isUse is always true, so this copies btn.isOk into IsUsing.
                    IsUsing = btn.isOk == isUse ? true : false;
                    UserControl.ThemeChanger += provide.ThemeChanger;
                    ViewList.RemoveFirst();
                    OpenPopup(tag);
                }, null);
            }
            else
            {
                ViewList.RemoveFirst();
                OpenPopup(tag);
            }
        }

        /// <summary>
        /// Shows the select card count with the product image of the first sheet entry's code.
        /// Nothing is credited here, because AddSelectCard already updated UserControl; the button
        /// only sets IsUsing.
        /// </summary>
        private static void OpenSelectCard(Provide provide, Param info, string tag = "")
        {
            if (provide.SelectCardNumber > 0)
            {
                RewardPopup.Params p = new RewardPopup.Params();
                p.icon = info.icon;
                p.title = info.title;
                p.btnOkText = info.btnOkText;
                p.type = RewardPopup.TYPE.SelectCard;
                p.value = provide.SelectCardNumber;
                p.itemPath = SelectCardControl.Find(provide.SelectCardSheet[0].code).ProductImagePath;
                p.btnCancelText = LocaleControl.GetString(21700003);
                p.btnUseText = LocaleControl.GetString(21700013);
                p.isStore = info.isStore;
                ViewControl.OpenPopup("Custom/Popup_Reward", p, (pop, btn) =>
                {
                    bool isUse = true;
                    IsUsing = btn.isOk == isUse ? true : false;
                    ViewList.RemoveFirst();
                    OpenPopup(tag);
                }, null);
            }
            else
            {
                ViewList.RemoveFirst();
                OpenPopup(tag);
            }
        }

        /// <summary>
        /// Shows one popup per distinct material type, reading the count and image of the type at
        /// the head of MaterialCardSheet through its first card's Code. After each close it
        /// compares MaterialOpenCount with MaterialTypeCount minus one. With two types, the first
        /// close sees 1 &gt; 0, drops the head node and shows the next; the second sees 1 &gt; 1 as
        /// false, resets both counters and advances the queue.
        /// </summary>
        private static void OpenMaterialCard(Provide provide, Param info, string tag = "")
        {
            int number = 0;
            // With no info entries the count stays zero, and the step is skipped without a popup.
            if (provide.MaterialCardInfoSheet != null && provide.MaterialCardInfoSheet.Count > 0)
            {
                number = provide.MaterialCardInfoSheet[(int)provide.MaterialCardSheet.First.Value.CardItems[0].Card.Code].count;
            }
            if (number > 0)
            {
                RewardPopup.Params p = new RewardPopup.Params();
                p.icon = info.icon;
                p.title = info.title;
                p.btnOkText = info.btnOkText;
                p.type = RewardPopup.TYPE.MaterialCard;
                p.value = number;
                p.itemPath = provide.MaterialCardInfoSheet[(int)provide.MaterialCardSheet.First.Value.CardItems[0].Card.Code].path;
                p.btnCancelText = LocaleControl.GetString(21700003);
                p.btnUseText = LocaleControl.GetString(21700013);
                p.isStore = info.isStore;
                ViewControl.OpenPopup("Custom/Popup_Reward", p, (pop, btn) =>
                {
                    bool isUse = true;
                    // Each material popup overwrites IsUsing, so the last one closed decides the
                    // value.
                    IsUsing = btn.isOk == isUse ? true : false;
                    if ((MaterialTypeCount - 1) > MaterialOpenCount)
                    {
                        provide.MaterialCardSheet.RemoveFirst();
                        MaterialOpenCount++;
                        OpenMaterialCard(provide, info, tag);
                    }
                    else
                    {
                        MaterialTypeCount = 0;
                        MaterialOpenCount = 0;
                        ViewList.RemoveFirst();
                        OpenPopup(tag);
                    }
                }, null);
            }
            else
            {
                ViewList.RemoveFirst();
                OpenPopup(tag);
            }
        }
        #endregion
    }
}
