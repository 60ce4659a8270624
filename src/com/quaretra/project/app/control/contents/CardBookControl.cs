/*
 * Keeps the viewer's card book in static state and keeps it in step with the server. GetList
 * fetches a user's collected cards and builds an Info tree of groups, themes and card slots; when
 * the book is the viewer's own, it opens that tree as MyInfo. The Regist methods gather inventory
 * cards from provides, maps or single items and keep the highest grade per card code. They then
 * drop any card that would neither fill nor upgrade a slot of MyInfo and send the rest as a JSON
 * list of object IDs. Only after the server accepts the request are the cards written into the
 * local tree, grades and totals recomputed, and a new-card notice broadcast. Group grades and card
 * new marks of the own book persist in user prefs, so Open must set MyInfo before Clear,
 * CheckNewMark or any registration runs.
 */
using System;
using System.Collections.Generic;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;
using Newtonsoft.Json;
using Ext;
using Ext.Unity3D.Cdn;
using Ext.Collection.AntiGC;
using Ext.Event;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents.model;
using NetworkHandler = com.quaretra.project.client.Client.NetworkHandler;

namespace com.quaretra.project.app.control.contents
{
    public class CardBookControl
    {
        private const string CLASSNAME = "CardBookControl";

        /// <summary>
        /// Theme code compared in ThemeItem.IsUpdated; a GroupItem latches IsUpdatedTheme when one
        /// of its themes has this code. It is mutable, so the value at the time a GroupItem is
        /// built is the one that counts.
        /// </summary>
        public static short UpdateNotice = 803;

        //Property

        public static bool IsOpened
        {
            // True between Open and Close; Close uses it to decide whether the three Info
            // references are cleared at all.
            get;
            private set;
        }

        public static Info MyInfo
        {
            // The viewer's own book, normally set through Open. Clear, CheckNewMark, AddCard,
            // ExtractCardItem and Regist read it without a null check, so it must be set before
            // they run.
            get;
            set;
        }

        public static Info OthersInfo
        {
            // Not assigned anywhere in this class; Close is the only place here that resets it, to
            // null.
            get;
            set;
        }

        public static Info SharedInfo
        {
            get;
            set;
        }
        public static bool IsNewMark
        {
            get;
            set;
        }

        //Static Method

        public static void Open( Info info )
        {
            // Close runs first and also nulls OthersInfo and SharedInfo, so opening an own book
            // discards any other or shared book held before.
            CardBookControl.Close();

            CardBookControl.IsOpened = true;

            CardBookControl.MyInfo = info;
            // CheckNewMark reads MyInfo, so it has to follow the assignment above.
            CardBookControl.CheckNewMark();
        }

        public static void Close()
        {
            if( CardBookControl.IsOpened )
            {
                CardBookControl.IsOpened = false;

                CardBookControl.MyInfo = null;
                CardBookControl.OthersInfo = null;
                CardBookControl.SharedInfo = null;
            }
        }

        public static void Clear()
        {
            // Resets every group's grade to EMPTY and removes the persisted new mark of every
            // owned card, with isMe true so prefs are written. GroupItem.IsNew and IsNewMark are
            // left as they were.
            Info info = CardBookControl.MyInfo;
            for( int i = 0; i < info.GroupList.Count; ++i )
            {
                GroupItem groupItem = info.GroupList[i];
                if( groupItem == null ) continue;
                groupItem.SetGrade( CardGrade.EMPTY, true );
                for( int j = 0; j < groupItem.ThemeList.Count; ++j )
                {
                    ThemeItem themeItem = groupItem.ThemeList[j];
                    if( themeItem == null ) continue;
                    for( int k = 0; k < themeItem.CardList.Count; ++k )
                    {
                        CardItem cardItem = themeItem.CardList[k];
                        if( !cardItem.IsVaild ) continue;
                        cardItem.SetNewMark( false, true );
                    }
                }
            }
        }

        public static void CheckNewMark()
        {
            // Stops at the first group flagged IsNew; IsNewMark becomes false only when no group
            // has the flag, including when GroupList is empty.
            Info info = CardBookControl.MyInfo;
            for( int i = 0; i < info.GroupList.Count; ++i )
            {
                GroupItem groupItem = info.GroupList[i];
                if( groupItem == null ) continue;
                if( !groupItem.IsNew ) continue;
                CardBookControl.IsNewMark = true;
                return;
            }
            CardBookControl.IsNewMark = false;
        }

        private static void AddCardList( List<InventoryControl.CardItem> cardItemList, bool ignoreGradeup )
        {
            // Applies server-accepted cards to the local tree one by one, skipping null entries.
            for( int i = 0; i < cardItemList.Count; ++i )
            {
                InventoryControl.CardItem cardItem = cardItemList[i];
                if( cardItem == null ) continue;
                AddCard( cardItem, ignoreGradeup );
            }
        }

        private static void AddCard( InventoryControl.CardItem cardItem, bool ignoreGradeup )
        {
            // The loop does not break, so every group whose code matches receives the card. Each
            // matching group is re-graded as the own book and its count and newest time refreshed.
            // The book-wide best group and totals are then recomputed once per card, so N cards
            // trigger N recomputations.
            Info info = CardBookControl.MyInfo;
            for( int i = 0; i < info.GroupList.Count; ++i )
            {
                GroupItem groupItem = info.GroupList[ i ];
                if( groupItem == null ) continue;
                if( groupItem.Data.Code != cardItem.Card.GroupCode ) continue;
                groupItem.AddCard( cardItem );
                groupItem.RefreshSetup( true, ignoreGradeup );
                groupItem.RefreshCount();
                groupItem.RefreshTime();                   
            }
            info.RefreshBestCard( true );
            info.RefreshMaxCount();
            info.RefreshCount();
        }

        private static List<InventoryControl.CardItem> ExtractCardItemMap( Dictionary<short, InventoryControl.CardItem> cardItemMap )
        {
            // Keeps only the cards that ExtractCardItem reports as filling or upgrading a slot of
            // MyInfo; the map keys are not used.
            List<InventoryControl.CardItem> cardItemList = new List<InventoryControl.CardItem>();
            foreach( KeyValuePair<short, InventoryControl.CardItem> kv in cardItemMap )
            {
                InventoryControl.CardItem cardItem = CardBookControl.ExtractCardItem( kv.Value );
                if( cardItem == null ) continue;
                cardItemList.Add( cardItem );
            }
            return cardItemList;
        }

        private static InventoryControl.CardItem ExtractCardItem( InventoryControl.CardItem invenCardItem )
        {
            // Locates the slot by group code, then theme code, then the card's Artist.Index. It
            // returns the inventory card when that slot is unowned or holds a lower grade, and
            // null when grades are equal or the book's is higher. It also returns null when no
            // group, theme or slot matches. Only the first group with a matching code is examined,
            // because every path after the match breaks or returns.
            Info info = CardBookControl.MyInfo;
            for( int i = 0; i < info.GroupList.Count; ++i )
            {
                GroupItem groupItem = info.GroupList[ i ];
                if( groupItem == null ) continue;
                CardControl.Data cardData = invenCardItem.Card;
                if( groupItem.Data.Code != cardData.GroupCode ) continue;
                ThemeItem themeItem = groupItem.FindTheme( cardData.ThemeCode );
                if( themeItem == null ) break;
                CardItem cardItem = themeItem.CardList[ cardData.Artist.Index ];
                if( cardItem == null ) break;
                if( !cardItem.IsVaild || cardItem.Grade < invenCardItem.Grade ) return invenCardItem;
                break;
            }
            return null;
        }

        //Method

        public static void GetList( bool isMe, Int64 targetUserObjectID, Action<API_RESULT, Info> callback )
        {
            // An ID of -1 means there is no target: the callback gets Empty and null, and no
            // request is sent.
            if(targetUserObjectID == -1)
            {
                if(callback != null) callback (API_RESULT.Empty, null);
                return;
            }

            com.quaretra.project.client.command.CardBook.getList(
                ( NetworkHandler handle, List<CardBookInfo> list ) =>
                {
                    if( handle.isSucceed )
                    {
                        // The book is built for either user, but only the viewer's own is opened
                        // as MyInfo; another user's book reaches the caller only through the
                        // callback.
                        Info info = new Info( isMe, list );
                        if( isMe )
                        {
                            CardBookControl.Open( info );
                        }
                        if( callback != null ) callback( API_RESULT.Ok, info );
                    }
                    else
                    {
                        Int32 code = handle.code;
                        if( callback != null ) callback( API_RESULT.Except, null );
                    }
                }
                , targetUserObjectID
            );
        }

        public static void RegistWithProvideList( List<ProvideControl.Data> provideList, Action<API_RESULT> callback, string tag = "", bool ignoreGradeup = false )
        {
            // A null or empty list is reported as Invalid before any work is done.
            if( provideList == null || provideList.Count <= 0 )
            {
                if( callback != null ) callback( API_RESULT.Invalid );
                return;
            }
            Dictionary<Int16, InventoryControl.CardItem> cardItemMap = new Dictionary<Int16, InventoryControl.CardItem>();
            for( int i = 0; i < provideList.Count; ++i )
            {
                ProvideControl.Data provide = provideList[ i ];
                if( provide == null ) continue;
                // A non-empty tag restricts collection to provides with an equal Tag; an empty tag
                // accepts every provide.
                if( !string.IsNullOrEmpty( tag ) && tag != provide.Tag ) continue;
                InventoryControl.CardItem[] cardItemList = ProvideControl.CollectCards( provide );
                foreach( InventoryControl.CardItem cardItem in cardItemList )
                {
                    if( cardItem == null ) continue;
                    // Merges into the map so each card code is registered once, at its highest
                    // grade.
                    CheckCardItem( cardItemMap, cardItem );
                }
            }
            // isItemMap is false here, so gradeup flags are never cleared on this path when
            // nothing new is found.
            Regist( cardItemMap, callback, ignoreGradeup, false );           
        }

        public static void RegistWithProvide( ProvideControl.Data provide, Action<API_RESULT> callback, string tag = "", bool ignoreGradeup = false )
        {
            // A tag mismatch is reported as Invalid at once, instead of going through an empty
            // registration.
            if( !string.IsNullOrEmpty( tag ) && tag != provide.Tag )
            {
                if( callback != null ) callback( API_RESULT.Invalid );
                return;
            }
            Dictionary<Int16, InventoryControl.CardItem> cardItemMap = new Dictionary<Int16, InventoryControl.CardItem>();
            InventoryControl.CardItem[] cardItemList = ProvideControl.CollectCards( provide );
            foreach( InventoryControl.CardItem cardItem in cardItemList )
            {
                if( cardItem == null ) continue;
                CheckCardItem( cardItemMap, cardItem );
            }
            Regist( cardItemMap, callback, ignoreGradeup, false );
        }

        public static void RegistWithCardItemMap( Dictionary<Int64, InventoryControl.CardItem> cardItemMap, Action<API_RESULT> callback, bool ignoreGradeup = false )
        {
            if( cardItemMap == null || cardItemMap.Count <= 0 )
            {
                if( callback != null ) callback( API_RESULT.Invalid );
                return;
            }
            Dictionary<Int16, InventoryControl.CardItem> collectCardItemMap = new Dictionary<Int16, InventoryControl.CardItem>();
            foreach( KeyValuePair<Int64, InventoryControl.CardItem> kv in cardItemMap )
            {
                InventoryControl.CardItem cardItem = kv.Value;
                if( cardItem == null ) continue;
                // Material cards never go into the book.
                if( cardItem.IsMaterialCard ) continue;
                CardBookControl.CheckCardItem( collectCardItemMap, cardItem );
            }
            // isItemMap is true, so with ignoreGradeup an empty result also clears the gradeup
            // flags of all groups.
            Regist( collectCardItemMap, callback, ignoreGradeup, true );
        }

        public static void RegistWithCardItem( InventoryControl.CardItem cardItem, Action<API_RESULT> callback, bool ignoreGradeup = false )
        {
            if( cardItem == null )
            {
                if( callback != null ) callback( API_RESULT.Invalid );
                return;
            }
            Dictionary<Int16, InventoryControl.CardItem> cardItemMap = new Dictionary<Int16, InventoryControl.CardItem>();
            cardItemMap.Add( cardItem.Card.Code, cardItem );
            // A single-entry map; Regist's default isItemMap of false applies.
            Regist( cardItemMap, callback, ignoreGradeup );
        }

        private static void CheckCardItem( Dictionary<Int16, InventoryControl.CardItem> cardItemMap, InventoryControl.CardItem cardItem )
        {
            // Keeps one inventory card per card code, the highest grade wins and an equal grade
            // keeps the one seen first. For example, code 12 arriving at a lower grade and then at
            // a higher one leaves the higher card in the map.
            Int16 cardCode = cardItem.Card.Code;
            InventoryControl.CardItem tempCardItem = null;
            if( cardItemMap.TryGetValue( cardCode, out tempCardItem ) )
            {
                if( tempCardItem.Grade < cardItem.Grade )
                {
                    cardItemMap[ cardCode ] = cardItem;
                }
            }
            else 
            {
                cardItemMap.Add( cardCode, cardItem );
            }
        }

        private static void Regist( Dictionary<Int16, InventoryControl.CardItem> collectCardItemMap, Action<API_RESULT> callback, bool ignoreGradeup = false, bool isItemMap = false )
        {
            // Filters out cards the book already holds at an equal or higher grade; if none
            // remain, no request is sent.
            List<InventoryControl.CardItem> extractCardItemList = ExtractCardItemMap( collectCardItemMap );
            if( extractCardItemList.Count <= 0 )
            {
                if( callback != null ) callback( API_RESULT.Invalid );
                // The callback has already run with Invalid before this clearing, so it still sees
                // the old IsGradeup flags.
                if( isItemMap && ignoreGradeup )
                {
                    Info info = CardBookControl.MyInfo;
                    List<GroupItem> groupItems = new List<GroupItem>();
                    for( int i = 0; i < info.GroupList.Count; ++i )
                    {
                        GroupItem groupItem = info.GroupList[ i ];
                        if( groupItem == null ) continue;
                        if( !groupItem.IsGradeup ) continue;
                        groupItem.IsGradeup = false;
                    }
                }
                return;
            }

            List<Int64> cardObjectIDList = new List<Int64>();
            for( int i = 0; i < extractCardItemList.Count; ++i )
            {
                InventoryControl.CardItem cardItem = extractCardItemList[ i ];
                if( cardItem == null ) continue;
                cardObjectIDList.Add( cardItem.ObjectID );
            }

            // The server receives the object IDs as a JSON array string, e.g. IDs 5 and 9 become
            // "[5,9]".
            string cardObjectIDs = JsonConvert.SerializeObject( cardObjectIDList.ToArray() );
            com.quaretra.project.client.command.CardBook.regist(
                ( NetworkHandler handle ) =>
                {
                    if( handle.isSucceed )
                    {
                        // The order matters: the tree is updated first, then IsNewMark, then
                        // listeners are notified, and the callback comes last, so both listeners
                        // and callback observe the updated book.
                        AddCardList( extractCardItemList, ignoreGradeup );
                        CheckNewMark();
                        BroadcastTunnel<string, bool>.Notify( "com.quaretra.cardbook.card.new", false );
                        if( callback != null ) callback( API_RESULT.Ok );
                    }
                    else
                    {
                        Int32 code = handle.code;
                        if( callback != null ) callback( API_RESULT.Except );
                    }
                }
                , cardObjectIDs
            );
        }

        //Internal Class

        public class Info
        {
            //Constructor
            public Info( bool isMe, List<CardBookInfo> modelList )
            {
                // Indexes the server entries by cardID. The IDs must be unique, since
                // Dictionary.Add throws on a repeated key.
                Dictionary<Int16, CardBookInfo> modelMap = new Dictionary<Int16, CardBookInfo>();
                for( int i = 0; i < modelList.Count; ++i )
                {
                    CardBookInfo model = modelList[i];
                    if( model == null ) continue;
                    modelMap.Add( model.cardID, model );
                }
        
                // The display list is refreshed before it is read. Null group entries are skipped,
                // so GroupList can end up shorter than groupCount.
                GroupControl.UpdateDisplayList();
                Int32 groupCount = GroupControl.DisplayList.Count;
                this.GroupList = new FastArray<GroupItem>( groupCount );
                for( int i = 0; i < groupCount; ++i )
                {
                    GroupControl.Data groupData = GroupControl.DisplayList[ i ];
                    if( groupData == null ) continue;
                    GroupItem groupItem = new GroupItem( isMe, groupData, modelMap );
                    // ignoreGradeup is false here, so building the own book flags IsGradeup on any
                    // group whose computed grade exceeds the one stored in prefs.
                    groupItem.RefreshSetup( isMe, false );
                    groupItem.RefreshCount();
                    groupItem.RefreshTime();
                    this.GroupList.Add( groupItem );
                }
                // Groups are ordered by ascending Data.Index.
                this.GroupList.Sort( ( GroupItem l, GroupItem r ) => l.Data.Index < r.Data.Index ? -1 : l.Data.Index > r.Data.Index ? 1 : 0 );

                // Book-wide values are computed only after all groups exist, because each one sums
                // or compares over GroupList.
                RefreshBestCard( isMe );
                RefreshMaxCount();
                RefreshCount();
            }
            //Property
            public GroupItem BestCardBook
            {
                // Group chosen by RefreshBestCard; null only when GroupList holds no non-null
                // group.
                get;
                private set;
            }
            public FastArray<GroupItem> GroupList
            {
                get;
                private set;
            }
            public Int32 MaxCount
            {
                // Sum of every group's MaxCount, i.e. the number of card slots in the whole book.
                get;
                private set;
            }
            public Int32 Count
            {
                // Sum of every group's owned-card count.
                get;
                private set;
            }
            public Person Person
            {
                get;
                set;
            }
            //Method
            public void RefreshBestCard( bool isMe )
            {
                // Starts from the current BestCardBook, so the previous winner stays unless a
                // group beats it. With no winner yet, the first non-null group is taken whatever
                // its grade. A group graded NON never replaces the candidate, while a NON
                // candidate is replaced by any graded group. Equal grades are decided by higher
                // Level, then higher Gauge, then later UpdatedTime, and a full tie keeps the
                // earlier group. With isMe, every GetGrade call rereads prefs.
                GroupItem groupItem = this.BestCardBook;
                for( int i = 0; i < this.GroupList.Count; ++i )
                {
                    GroupItem item = this.GroupList[ i ];
                    if( item == null ) continue;
                    if( groupItem == null ) 
                    {
                        groupItem = item;
                        continue;
                    }
                    CardGrade leftGrade = groupItem.GetGrade( isMe );
                    CardGrade rightGrade = item.GetGrade(isMe);
                    if (rightGrade == CardGrade.NON)
                    {
                        continue;
                    }
                    if ( leftGrade == CardGrade.NON || leftGrade < rightGrade)
                    {
                        groupItem = item;
                        continue;
                    }
                    if (leftGrade == rightGrade)
                    {
                        if (groupItem.Level < item.Level)
                        {
                            groupItem = item;
                        }
                        else if (groupItem.Level == item.Level)
                        {
                            if (groupItem.Gauge < item.Gauge)
                            {
                                groupItem = item;
                            }
                            else if (groupItem.Gauge == item.Gauge)
                            {
                                if (groupItem.UpdatedTime < item.UpdatedTime)
                                {
                                    groupItem = item;
                                }
                            }
                        }                 
                    }
                }
                this.BestCardBook = groupItem;
            }

            public void RefreshMaxCount()
            {
                // Recomputed from scratch on each call, so repeated calls do not accumulate.
                this.MaxCount = 0;
                for( int i = 0; i < this.GroupList.Count; ++i )
                {
                    GroupItem item = this.GroupList[ i ];
                    if( item == null ) continue;
                    this.MaxCount += item.MaxCount;
                }
            }

            public void RefreshCount()
            {
                // Recomputed from scratch, like MaxCount.
                this.Count = 0;
                for( int i = 0; i < this.GroupList.Count; ++i )
                {
                    GroupItem item = this.GroupList[ i ];
                    if( item == null ) continue;
                    this.Count += item.Count;
                }
            }
        }

        public class GroupItem
        {
            //Constructor
            public GroupItem( bool isMe, GroupControl.Data data, Dictionary<Int16, CardBookInfo> modelMap )
            {
                this.Data = data;
                // Initial capacity only; themes are appended as they are discovered.
                this.ThemeList = new FastArray<ThemeItem>( 16 );
                // Scans the whole card table once per group and keeps the cards whose GroupCode
                // equals this group's code.
                foreach( KeyValuePair<Int16, CardControl.Data> kv in CardControl.Map )
                {
                    CardControl.Data cardData = kv.Value;
                    if( cardData.GroupCode != this.Data.Code ) continue;
                    ThemeItem themeItem = this.FindTheme( cardData.ThemeCode );
                    if( themeItem == null )
                    {
                        // A theme is created on its group's first card; its slot array is sized by
                        // the group's MemberCount.
                        themeItem = new ThemeItem( cardData.Theme, this.Data.MemberCount );
                        // Latches to true once any theme matches UpdateNotice; later themes cannot
                        // reset it.
                        if( !this.IsUpdatedTheme )
                        {
                            this.IsUpdatedTheme = themeItem.IsUpdated;
                        }
                        this.ThemeList.Add( themeItem );
                    }
                    CardBookInfo modelData = null;
                    if( modelMap.TryGetValue( cardData.Code, out modelData ) )
                    {
                        CardItem cardItem = themeItem.SetCard( cardData, modelData );
                        // IsNew comes only from persisted marks of owned cards in the own book,
                        // and stays true once any card has one.
                        if( !this.IsNew && isMe ) this.IsNew = cardItem.GetNewMark( isMe );
                    }
                    else
                    {
                        // Unowned cards still get a placeholder slot, so the book can show every
                        // card of the theme.
                        themeItem.SetCard( cardData, null );
                    }
                }
                // Themes sort by descending Data.Index, the opposite of the group order in Info.
                this.ThemeList.Sort( ( ThemeItem l, ThemeItem r ) => l.Data.Index < r.Data.Index ? 1 : l.Data.Index > r.Data.Index ? -1 : 0 );
            }

            /// <summary>
            /// In-memory grade, starting at EMPTY; for the own book GetGrade overwrites it from
            /// prefs on each call.
            /// </summary>
            private CardGrade grade = CardGrade.EMPTY;
            //Property
            public GroupControl.Data Data
            {
                get;
                private set;
            }
            public FastArray<ThemeItem> ThemeList
            {
                get;
                private set;
            }
            public CardGrade GetGrade( bool isMe )
            {
                if( isMe )
                {
                    // One prefs key per group code; with no stored key the default -1 is cast
                    // straight to CardGrade.
                    grade = ( CardGrade ) UserControl.Prefs.GetInt( string.Format( "cardbook_new_group_{0}", this.Data.Code ), -1 );
                }
                return grade;
            }
            public void SetGrade( CardGrade value, bool isMe )
            {
                // Writes happen only on a change; the comparison is against the in-memory field,
                // which RefreshSetup syncs from prefs beforehand through GetGrade.
                if( this.grade != value )
                {
                    this.grade = value;
                    if( isMe )
                        UserControl.Prefs.SetInt( string.Format( "cardbook_new_group_{0}", this.Data.Code ), ( Int32 ) this.grade, true );
                }
            }
            public CardGrade GradeNext
            {
                get;
                private set;
            }
            public Int32 Point
            {
                get;
                private set;
            }
            public Int32 NextPoint
            {
                get;
                private set;
            }
            public Single Gauge
            {
                get;
                private set;
            }
            public Int32 Level
            {
                get;
                private set;
            }
            public Boolean IsMaxLevel
            {
                get
                {
                    // True once Level reaches the theme count and Point has caught up with
                    // NextPoint.
                    return this.ThemeList.Count <= this.Level && !( this.NextPoint > this.Point );
                }
            }
            public Int32 MaxCount
            {
                get
                {
                    // Total slots, e.g. 4 themes with 5 members each give 20.
                    return this.ThemeList.Count * this.Data.MemberCount;
                }
            }
            public Int32 Count
            {
                get;
                private set;
            }
            public DateTime UpdatedTime
            {
                get;
                private set;
            }
            public Boolean IsNew
            {
                get;
                private set;
            }
            public Boolean IsGradeup
            {
                get;
                // Set by RefreshSetup when the grade rises. Nothing in this type clears it; only
                // the isItemMap path of Regist resets it here.
                set;
            }
            public bool IsUpdatedTheme
            {
                get;
                private set;
            }
            //Method
            public void AddCard( InventoryControl.CardItem invenCardItem )
            {
                // A card whose theme is not in this group is ignored. createdAt is the current
                // local time, since the server response carries no entry.
                ThemeItem themeItem = this.FindTheme( invenCardItem.Card.ThemeCode );
                if( themeItem != null )
                {
                    
                    CardBookInfo cardBookInfo = new CardBookInfo();
                    cardBookInfo.cardID = invenCardItem.CardID;
                    cardBookInfo.grade = invenCardItem.Grade;
                    cardBookInfo.createdAt = TimeControl.CurrentTimeMs;

                    CardItem cardItem = themeItem.SetCard( invenCardItem.Card, cardBookInfo );
                    // SetCard returns null when the slot already holds an equal or higher grade,
                    // and then no new mark is set.
                    if( cardItem != null )
                    {
                        // The new mark is persisted and the group flagged, so CheckNewMark
                        // afterwards reports new cards.
                        cardItem.SetNewMark( true, true );
                        this.IsNew = true;
                    }
                }
            }
            public void HideNew()
            {
                // Clears the group flag and removes every card's persisted new mark, placeholders
                // included.
                this.IsNew = false;
                for( int i = 0; i < this.ThemeList.Count; ++i )
                {
                    ThemeItem themeItem = this.ThemeList[ i ];
                    if( themeItem == null ) continue;
                    for( int j = 0; j < themeItem.CardList.Count; ++j )
                    {
                        CardItem cardItem = themeItem.CardList[ j ];
                        if( cardItem == null ) continue;
                        cardItem.SetNewMark( false, true );
                    }
                }
            }
            public void ExtractTexturePath( List<WWWFile.DownloadPath> pathList )
            {
                // Paths are appended in order: the group emblem, then per theme its name image,
                // then the card images and grade images.
                pathList.Add( this.Data.EmblemImagePath );
                for( int i = 0; i < this.ThemeList.Count; ++i )
                {
                    ThemeItem themeItem = this.ThemeList[ i ];
                    if( themeItem == null ) continue;
                    themeItem.ExtractTexturePath( pathList );
                }
            }
            public void RefreshSetup( bool isMe, bool ignoreGradeup )
            {
                //R
                bool isR = false;
                // Two scoring modes. R cards are counted into cardCount, and nextRValue becomes
                // the number of MemberCount-sized blocks started, i.e. cardCount divided by
                // MemberCount and rounded up. Other grades add their bonus-table cardBookValue to
                // cardBookValue. Once any R card has been seen, other grades stop adding, and the
                // R branch ignores that sum anyway, so any R card makes the group grade R.
                int cardCount = 0;
                int nextRValue = 0;
                //C to SSR
                int cardBookValue = 0;
                for( int i = 0; i < this.ThemeList.Count; ++i )
                {
                    ThemeItem themeItem = this.ThemeList[ i ];
                    if( themeItem == null ) continue;
                    for( int j = 0; j < themeItem.CardList.Count; ++j )
                    {
                        CardItem cardItem = themeItem.CardList[ j ];
                        if( !cardItem.IsVaild ) continue;
                        if( cardItem.Grade == CardGrade.R )
                        {
                            // With MemberCount 5, the counter rises at cardCount 0 and 5, so 7 R
                            // cards give nextRValue 2.
                            if( cardCount % this.Data.MemberCount == 0 )
                                ++nextRValue;
                            ++cardCount;
                            isR = true;
                            continue;
                        }
                        else if( !isR )
                        {
                            // Grades missing from the bonus table add nothing.
                            CardGradeBonusData cardGradeBonusData = Storage<Int16, CardGradeBonusData>.Find( ( Int16 ) cardItem.Grade );
                            if( cardGradeBonusData == null ) continue;
                            cardBookValue += cardGradeBonusData.cardBookValue;
                        }
                    }
                }
                // The previous grade is captured before SetGrade overwrites it; the gradeup check
                // below compares against it.
                CardGrade gradeLast = this.GetGrade( isMe );
                if( isR )
                {
                    this.SetGrade( CardGrade.R, isMe );
                    this.GradeNext = CardGrade.R;
                    this.Point = cardCount;
                    // With 7 R cards and MemberCount 5: Point 7, NextPoint 10, Gauge 0.7.
                    this.NextPoint = nextRValue * this.Data.MemberCount;
                    this.Gauge = ( Single ) this.Point / ( Single ) this.NextPoint;
                }
                else if( 0 < cardBookValue )
                {
                    // Each full MaxCount of value raises the grade index by one, and the -1 keeps
                    // exact multiples at the lower index. With MaxCount 20: a value of 20 gives 0,
                    // 21 gives 1 and 40 gives 1. The quotient is used directly as the CardGrade
                    // value and as the bonus-table key.
                    Int16 grade = ( Int16 )(( cardBookValue - 1 ) / this.MaxCount);
                    CardGradeBonusData cardGradeBonusData = Storage<Int16, CardGradeBonusData>.Find( grade );
                    this.SetGrade( ( CardGrade ) grade, isMe );
                    this.GradeNext = ( CardGrade ) ( grade + 1 );
                    this.Point = cardBookValue;
                    // The target is MaxCount times the bonus value of the current grade index.
                    this.NextPoint = this.MaxCount * cardGradeBonusData.cardBookValue;
                    this.Gauge = ( Single ) this.Point / ( Single ) this.NextPoint;
                    if(this.Gauge > 0 && this.Gauge < 1)
                    {
                        // With NextPoint at least 60, a gauge between 0.95 and 1 is lowered by
                        // 0.015. For example, 97 of 100 shows as 0.955 instead of 0.97.
                        if(this.NextPoint >= 60 && this.Gauge > 0.95f)
                        {
                            this.Gauge -= 0.015f;
                        }
                    }                  
                }
                else
                {
                    this.SetGrade( CardGrade.NON, isMe );
                    this.GradeNext = CardGrade.C; //C
                    this.Point = 0;
                    // With no scored cards the group is NON, aiming at C, and the target is one
                    // point per slot.
                    this.NextPoint = this.MaxCount;
                    this.Gauge = 0.0F;
                }
                CardGrade grateCurr = this.GetGrade( isMe );
                // Only a rise counts: moving from NON to any grade, or to a higher grade in enum
                // order, sets IsGradeup, and ignoreGradeup suppresses this. The flag is never
                // lowered here.
                if (grateCurr != CardGrade.NON && !ignoreGradeup)
                {
                    if (gradeLast == CardGrade.NON || gradeLast < grateCurr)
                    {
                        this.IsGradeup = true;
                    }
                }
                // Level is the R block count, so it is 0 for every group without R cards.
                this.Level = nextRValue;
            }

            public ThemeItem FindTheme( Int16 code )
            {
                // Linear search returning the first theme with the code, or null.
                for( int i = 0; i < this.ThemeList.Count; ++i )
                {
                    ThemeItem item = this.ThemeList[ i ];
                    if( item == null ) continue;
                    if( item.Data.Code == code ) return item;
                }
                return null;
            }

            public void RefreshCount()
            {
                // Recomputed from each theme's owned-slot count.
                this.Count = 0;
                for( int i = 0; i < this.ThemeList.Count; ++i )
                {
                    ThemeItem item = this.ThemeList[ i ];
                    if( item == null ) continue;
                    this.Count += item.Count;
                }
            }

            public void RefreshTime()
            {
                // DateNone is the baseline, and placeholders carry DateNone, so a group with no
                // owned cards keeps it.
                this.UpdatedTime = SystemExtension.DateNone;
                for( int i = 0; i < this.ThemeList.Count; ++i )
                {
                    ThemeItem themeItem = this.ThemeList[ i ];
                    if( themeItem == null ) continue;
                    for( int j = 0; j < themeItem.CardList.Count; ++j )
                    {
                        CardItem cardItem = themeItem.CardList[ j ];
                        if( cardItem == null ) continue;
                        if( this.UpdatedTime < cardItem.CreatedTime )
                            this.UpdatedTime = cardItem.CreatedTime;
                    }
                }
            }
        }

        public class ThemeItem
        {
            //Constructor
            public ThemeItem( ThemeControl.Data data, Int32 memberCount )
            {
                this.Data = data;
                // Slots are addressed by the card's Artist.Index in SetCard, one slot per member.
                this.CardList = new FastArray<CardItem>( memberCount, memberCount );
                this.Count = 0;
            }
            //Property
            public ThemeControl.Data Data
            {
                get;
                private set;
            }
            public FastArray<CardItem> CardList
            {
                get;
                private set;
            }
            public bool IsReceipt
            {
                get
                {
                    // Constant false.
                    return false;
                }
            }
            public bool IsUpdated
            {
                get
                {
                    // Compared against the static UpdateNotice on every read.
                    return Data.Code == CardBookControl.UpdateNotice;
                }
            }
            public Int32 Count
            {
                // Number of owned slots in this theme; placeholders are not counted.
                get;
                private set;
            }
            //Method
            public CardItem SetCard( CardControl.Data cardData, CardBookInfo model )
            {
                // With a model there are four outcomes. An empty slot gets a new owned item and
                // Count rises. A placeholder is filled and Count rises. An owned item of lower
                // grade is upgraded in place with Count unchanged. An owned item of equal or
                // higher grade gives null, which callers read as no change.
                Int32 index = cardData.Artist.Index;
                CardItem item = null;
                if( null != model )
                {
                    item = this.CardList[ index ];
                    if( null == item )
                    {
                        item = new CardItem( model );
                        this.CardList[ index ] = item;
                        this.Count++;
                    }
                    else
                    {
                        if( item.IsVaild )
                        {
                            if( item.Grade < model.grade )
                            {
                                item.Set( model );
                            }
                            else
                            {
                                item = null;
                            }
                        }
                        else
                        {
                            item.Set( model );
                            this.Count++;
                        }
                    }
                }
                else
                {
                    // Without a model a placeholder is written, replacing whatever was in the
                    // slot.
                    item = new CardItem( cardData );
                    this.CardList[ index ] = item;
                }
                return item;
            }
            public void ExtractTexturePath( List<WWWFile.DownloadPath> pathList )
            {
                pathList.Add( this.Data.LargeNameImagePath );
                for( int i = 0; i < this.CardList.Count; ++i )
                {
                    CardItem item = this.CardList[ i ];
                    if( item == null ) continue;
                    // Placeholders are included, so unowned cards also get their images listed.
                    pathList.Add( item.Data.SmallImagePath );
                    ThemeTypeControl.Data themeTypeData = item.Data.ThemeType;
                    if( themeTypeData != null )
                        pathList.Add( themeTypeData.GetGradeImagePath( item.Grade, ThemeTypeControl.TYPE.Collection ) );
                }
            }
        }

        public class CardItem
        {
            /// <summary>
            /// Null means the slot is a placeholder for an unowned card.
            /// </summary>
            private CardBookInfo model;
            //Constructor
            public CardItem( CardBookInfo model )
            {
                // Owned item: Data and CreatedTime come from the server entry.
                this.Set( model );
            }

            public CardItem( CardControl.Data data )
            {
                this.model = null;
                this.Data = data;
                // Placeholder with no model; its CreatedTime is DateNone so RefreshTime ignores
                // it.
                this.CreatedTime = SystemExtension.DateNone;
            }
            //Property
            public CardControl.Data Data
            {
                get;
                private set;
            }
            public bool IsVaild
            {
                get
                {
                    return null != this.model;
                }
            }
            public CardGrade Grade
            {
                get
                {
                    // Placeholders report NON, which RefreshSetup and RefreshBestCard treat as no
                    // grade.
                    return this.IsVaild ? this.model.grade : CardGrade.NON;
                }
                set
                {
                    this.model.grade = value;
                }
            }
            public bool IsRCard
            {
                get
                {
                    return CardGrade.R == this.Grade;
                }
            }
            public DateTime CreatedTime
            {
                get;
                private set;
            }

            private bool isNewMark;
            //Method
            public bool GetNewMark( bool isMe )
            {
                // For the own book the mark is reread from prefs, where the value 1 means new;
                // otherwise the cached field is returned.
                if( isMe ) this.isNewMark = 1 == UserControl.Prefs.GetInt( string.Format( "card_book_new_{0}", this.Data.Code ), 0 );

                return this.isNewMark;
            }
            public void SetNewMark( bool value, bool isMe )
            {
                // Prefs are touched only on a change. Clearing deletes the key rather than writing
                // 0, and GetNewMark reads a missing key as not new.
                if( this.isNewMark != value )
                {
                    this.isNewMark = value;
                    if( isMe )
                    {
                        if( value ) UserControl.Prefs.SetInt( string.Format( "card_book_new_{0}", this.Data.Code ), 1, false );
                        else UserControl.Prefs.DeleteKey( string.Format( "card_book_new_{0}", this.Data.Code ) );
                    }
                }
            }
            public void Set( CardBookInfo model )
            {
                this.model = model;
                // Data is looked up again by the model's cardID, and createdAt is read as
                // milliseconds.
                this.Data = CardControl.Find( this.model.cardID );
                this.CreatedTime = TimeExtension.MsToDateTime( this.model.createdAt );
            }
        }
    }
}
