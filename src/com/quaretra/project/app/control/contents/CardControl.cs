/*
 * Indexes card records from the CardData store and links each card to its group, artist, theme and
 * theme-type wrappers from the other contents controls. Open rebuilds Map keyed by store key. Each
 * Data looks up GroupControl, ArtistControl, ThemeControl and ThemeTypeControl while it is
 * constructed, so those controls must be open first or the links stay null. Cards whose code is
 * above MaterialCardMinCode count as material cards and skip all of these links. Each card passes
 * its small and large image paths to AssetControl.AddDownloadPath when it is constructed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Ext.Unity3D.Cdn;
using com.quaretra.project.app.util;
using com.quaretra.project.client.storage;
using com.quaretra.project.client.model.asset;

namespace com.quaretra.project.app.control.contents
{
    public static class CardControl
    {
        #region Const
        private const string CLASSNAME = "CardControl";
        public static readonly short MaterialCardMinCode = 20000;
        #endregion

        #region Property
        public static bool IsOpened { get; private set; }
        public static Dictionary<short, Data> Map { get; private set; }
        #endregion

        #region Operation
        public static void Open()
        {
            Close();
            IsOpened = true;

            // Presized to the store count; as in the other controls, Add throws on a duplicate
            // key.
            Map = new Dictionary<short, Data>(Storage<short, CardData>.Count);

            LinkedListNode<KeyValuePair<short, CardData>> node = Storage<short, CardData>.First;
            while (node != null)
            {
                KeyValuePair<short, CardData> pair = node.Value;
                node = node.Next;

                Data element = new Data(pair.Value);
                Map.Add(pair.Key, element);
            }
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
            }
        }

        public static Data Find(short code)
        {
            Data result;
            // Returns null while closed or for an unknown code.
            if (IsOpened && Map.TryGetValue(code, out result)) return result;
            else return null;
        }

        /// <summary>
        /// Linear scan over every card. It returns an empty list when nothing matches and null
        /// while closed. Results come in dictionary enumeration order and are not sorted.
        /// </summary>
        public static List<Data> FindToCardList(short groupCode)
        {
            if (IsOpened)
            {
                List<Data> result = new List<Data>();
                Dictionary<short, Data>.Enumerator en = Map.GetEnumerator();
                while (en.MoveNext())
                {
                    try
                    {
                        Data element = en.Current.Value;
                        if (element.GroupCode == groupCode)
                        {
                            result.Add(element);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e);
                    }
                }

                return result;
            }
            else return null;
        }
        #endregion

        #region Inner Class
        public class Data : IComparable<Data>
        {
            #region Field
            private CardData model;
            private WWWFile.DownloadPath smallImagePath;
            private WWWFile.DownloadPath largeImagePath;
            #endregion

            #region Constract
            public Data(CardData model)
            {
                this.model = model;
                // Material cards skip every lookup, leaving Group, Artist, Theme, ThemeType and
                // GroupName null and GroupIndex 0.
                if (!this.IsMaterialCard)
                {
                    GroupControl.Data group = GroupControl.Find(this.GroupCode);
                    if (group != null)
                    {
                        this.GroupName = group.Name;
                        this.GroupIndex = group.Index;
                    }
                    // Assigned even when the lookup failed, so Group can be null while GroupName
                    // was never set.
                    this.Group = group;
                    this.Artist = ArtistControl.Find(this.ArtistCode);
                    this.Theme = ThemeControl.Find(this.ThemeCode);
                    if (this.Theme != null)
                    {
                        // ThemeType is resolved only when the theme itself was found; otherwise it
                        // stays null.
                        this.ThemeType = ThemeTypeControl.Find(this.Theme.ThemeTypeCode);
                    }
                }

                AssetControl.AddDownloadPath(SmallImagePath);
                AssetControl.AddDownloadPath(LargeImagePath);
            }
            #endregion

            #region Property
            public short Code
            {
                get { return model.code; }
            }
            public short GroupCode
            {
                get { return model.group; }
            }
            public short ArtistCode
            {
                get { return model.artist; }
            }
            public short ThemeCode
            {
                get { return model.theme; }
            }
            public Term DisplayTerm
            {
                get
                {
                    // Delegates to TypeUtility.ToTerm with the model and two fixed arguments,
                    // building a new Term on every read.
                    return TypeUtility.ToTerm(model, 5, -5);
                }
            }

            public string GroupName
            {
                get;
                private set;
            }
            public int GroupIndex
            {
                get;
                private set;
            }
            public GroupControl.Data Group
            {
                get;
                private set;
            }
            public ArtistControl.Data Artist
            {
                get;
                private set;
            }
            public ThemeControl.Data Theme
            {
                get;
                private set;
            }
            public ThemeTypeControl.Data ThemeType
            {
                get;
                private set;
            }

            public bool IsSelectCard
            {
                get { return model.isSelect; }
            }

            public short? IntensifyPercentage
            {
                get { return model.intensifyPercentage; }
            }

            public long StartAt
            {
                // A missing start or end time is reported as 0.
                get { return model.timeStartAt.HasValue ? model.timeStartAt.Value : 0L; }
            }

            public long EndAt
            {
                get { return model.timeEndAt.HasValue ? model.timeEndAt.Value : 0L; }
            }

            public bool WithinPeriod
            {
                get
                {
                    bool result = false;

                    // An EndAt of 0, meaning no stored end, makes the card valid at any time
                    // regardless of its start.
                    if (this.EndAt == 0L)
                    {
                        result = true;
                    }
                    else
                    {
                        DateTime currentTime = TimeControl.CurrentTime;
                        DateTime startAt = this.StartAt.MsToDateTime();
                        TimeSpan subStart = currentTime - startAt;
                        double totalMsStart = subStart.TotalMilliseconds;

                        DateTime endAt = this.EndAt.MsToDateTime();
                        TimeSpan subEnd = endAt - currentTime;
                        double totalMsEnd = subEnd.TotalMilliseconds;

                        // Both differences must be strictly positive. The current time has to fall
                        // strictly after the start and strictly before the end, so a card is
                        // outside its period at the exact start or end instant.
                        if (totalMsStart > 0 && totalMsEnd > 0)
                        {
                            result = true;
                        }
                    }

                    return result;
                }
            }

            public WWWFile.DownloadPath SmallImagePath
            {
                get
                {
                    // Built on first read from the small image field, the card folder, the code
                    // and the "_s" suffix, and then cached; the large path below differs only by
                    // "_l".
                    if (this.smallImagePath == null)
                    {
                        this.smallImagePath = AssetPathControl.ToImagePath(
                            model.cardImageSmall,
                            AssetPathControl.PATH_FOLDER_IMAGE_CARD,
                            this.Code.ToString(),
                            "_s"
                        );
                    }
                    return this.smallImagePath;
                }
            }

            public WWWFile.DownloadPath LargeImagePath
            {
                get
                {
                    if (this.largeImagePath == null)
                    {
                        this.largeImagePath = AssetPathControl.ToImagePath(
                            model.cardImageLarge,
                            AssetPathControl.PATH_FOLDER_IMAGE_CARD,
                            this.Code.ToString(),
                            "_l"
                        );
                    }
                    return this.largeImagePath;
                }
            }

            public bool IsMaterialCard
            {
                get
                {
                    // Strictly greater: code 20000 is a normal card and 20001 is a material card.
                    if (this.model.code > MaterialCardMinCode)
                    {
                        return true;
                    }
                    return false;
                }
            }
            #endregion

            #region Operation
            public int CompareTo(Data other)
            {
                if (other == null) return 1;
                // The sort key is Artist.Index * 10000 + ThemeCode, so artist 2 with theme 15
                // gives 20015 and artist 3 with theme 4 gives 30004. The artist decides the order
                // first as long as theme codes stay below 10000. Artist must be non-null on both
                // cards; material cards and cards with an unknown artist throw here.
                return (this.Artist.Index * 10000 + this.ThemeCode) - (other.Artist.Index * 10000 + other.ThemeCode);
            }
            #endregion
        }
        #endregion
    }
}
