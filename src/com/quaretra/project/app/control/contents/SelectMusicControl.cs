/*
 * Turns MusicControl.DisplayList into a flat static list of Slots: either one Music slot per
 * entry, or, with OPTION.Sort, foldable folders. In sorted mode each team group gets a header,
 * followed, when that folder is open, by its entries cleared at the given difficulty. A final
 * locked header holds the entries not cleared at that difficulty. A folder is identified by an
 * integer tag, and callers pass the open folders' tags into Open. DisplayMusicMap records each
 * listed entry's position, and the search helpers scan DisplayList by slot type and folder state.
 */
namespace com.quaretra.project.app.control.contents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ext.Collection.AntiGC;
    using Ext.Unity3D.Cdn;

    using com.quaretra.project.client.model.account;
    using com.quaretra.project.client.model.type;

    using UnityEngine;

    //--------------------------------------------------
    public class SelectMusicControl
    {
        //--------------------------------------------------
        private const string CLASSNAME = "SelectMusicControl";

        //--------------------------------------------------
        public const int FOLDERTAG_TEAM_BASE = 100000;
        /// <summary>
        /// Team tags span 100000 to 199999, so only group codes 0 to 99999 map into range. For
        /// example, group 42 has tag 100042.
        /// </summary>
        public const int FOLDERTAG_TEAM_END  = 199999;
        public const int FOLDER_TAG_LOCKED   = 200000;

        //--------------------------------------------------

        public const int SEARCH_TYP_HEADER = 1;
        /// <summary>
        /// Bit flags for SearchIndex. HEADER (1) and MUSIC (2) select slot types.
        /// </summary>
        public const int SEARCH_TYP_MUSIC  = 2;
        public const int SEARCH_TYP_TAIL   = 4;
        public const int SEARCH_TYP_REWARD = 8;

        /// <summary>
        /// Equals 1 + 2 + 8 = 11, the same value as SEARCH_TYP_ALL below; TAIL (4) is in neither.
        /// </summary>
        public const int SEARCH_TYP_OBJECT = SEARCH_TYP_HEADER + SEARCH_TYP_MUSIC + SEARCH_TYP_REWARD;

        public const int SEARCH_TYP_ALL = SEARCH_TYP_HEADER + SEARCH_TYP_MUSIC + SEARCH_TYP_REWARD;

        public const int SEARCH_CAT_TEAM    = 16;
        public const int SEARCH_CAT_DAYS    = 32;
        public const int SEARCH_CAT_LOCK    = 64;
        public const int SEARCH_CAT_CHAPTER = 128;

        /// <summary>
        /// Value 128, the chapter bit only.
        /// </summary>
        public const int SEARCH_CAT_ALL = SEARCH_CAT_CHAPTER;

        /// <summary>
        /// Opened (256) and closed (512) select header slots by folder state in SearchIndex.
        /// SEARCH_OPENCLOSE, 768, allows both.
        /// </summary>
        public const int SEARCH_OPENED = 256;
        public const int SEARCH_CLOSED = 512;

        public const int SEARCH_OPENCLOSE = SEARCH_OPENED + SEARCH_CLOSED;

        //--------------------------------------------------

        public enum OPTION
        {
            None,
            Sort,
        }

        //--------------------------------------------------

        public enum TYPE
        {
            Header,
            Music,
            MusicStar,
        }

        //--------------------------------------------------
        public enum CATEGORY
        {
            Default,
            Team,
            Locked,
        }

        //--------------------------------------------------
        public class Slot
        {
            /// <summary>
            /// The Data payload links back to a parent header, which ties an entry slot to its
            /// folder.
            /// </summary>
            public Slot (CATEGORY category, TYPE type, Data data)
            {
                Category = category;
                Type    = type;
                Data    = data;
            }

            public CATEGORY Category { get; set; }

            public TYPE Type { get; set; }

            public Data Data { get; set; }

            /// <summary>
            /// Non-null only for a Team header whose payload is a FoldableGroupData. The locked
            /// header returns null.
            /// </summary>
            public InventoryControl.GroupItem GroupItem
            {
                get
                {
                    if (Category == CATEGORY.Team && Type == TYPE.Header)
                    {
                        var data = Data as FoldableGroupData;

                        if (data != null)
                        {
                            return data.GroupItem;
                        }
                    }

                    return null;
                }
            }

            /// <summary>
            /// Non-null only for Music slots that carry a MusicData payload.
            /// </summary>
            public MusicControl.Data Music
            {
                get
                {
                    if (Type == TYPE.Music)
                    {
                        var data = Data as MusicData;

                        if (data != null)
                        {
                            return data.Music;
                        }
                    }

                    return null;
                }
            }

            public void ExtractPath (List<WWWFile.DownloadPath> pathList)
            {
                if (Type == TYPE.Music)
                {
                    // Music is read without a null check. Every Music slot built in this class
                    // carries a MusicData, so the getter returns a value for them.
                    AssetControl.AddPathSafe (pathList, Music.AlbumImagePath);
                }
            }
        }

        //--------------------------------------------------

        public abstract class Data
        {
            public Data (Slot parent)
            {
                Parent = parent;
            }

            /// <summary>
            /// The folder header slot for entries inside a folder. It is null for headers and for
            /// slots made by CollectDefault.
            /// </summary>
            public Slot Parent { get; private set; }
        }

        //--------------------------------------------------

        public class MusicData : Data
        {
            public MusicData (Slot parent, MusicControl.Data music) : base (parent)
            {
                Music = music;
            }

            public MusicControl.Data Music { get; private set; }
        }

        //--------------------------------------------------

        public class FoldableData : Data
        {
            /// <summary>
            /// Folder state captured at build time. All these properties have private setters, so a
            /// header's open state and counts stay as built until Open runs again.
            /// </summary>
            public FoldableData (Slot parent, int folderTag, bool opened, int subSlotCount, int starCurrent, int starMax) : base (parent)
            {
                FolderTag    = folderTag;
                IsOpened    = opened;
                SubSlotCount = subSlotCount;
                StarCurrent  = starCurrent;
                StarMax      = starMax;
            }

            public int FolderTag { get; private set; }

            public bool IsOpened { get; private set; }

            public int SubSlotCount { get; private set; }

            public int StarCurrent { get; private set; }

            public int StarMax { get; private set; }
        }

        //--------------------------------------------------

        public class FoldableGroupData : FoldableData
        {
            public FoldableGroupData (Slot parent, int folderTag, bool opened, int subSlotCount, int starCurrent, int starMax, InventoryControl.GroupItem groupItem) : base (parent, folderTag, opened, subSlotCount, starCurrent, starMax)
            {
                GroupItem = groupItem;
            }

            public InventoryControl.GroupItem GroupItem { get; set; }
        }

        //--------------------------------------------------

        public static bool IsOpened { get; private set; }

        //--------------------------------------------------

        public static FastArray<Slot> DisplayList { get; private set; }

        /// <summary>
        /// Music code to position in DisplayList, for listed entries only. Entries inside closed
        /// folders are absent.
        /// </summary>
        public static Dictionary<short, int> DisplayMusicMap { get; private set; }

        //--------------------------------------------------

        public static void Open (OPTION option, Difficult difficult, int[] openFolders)
        {
            Close ();

            IsOpened = true;

            // Both collections are sized at twice the MusicControl display count.
            // MusicControl.DisplayList must already be built.
            DisplayList     = new FastArray<Slot> (MusicControl.DisplayList.Count * 2);
            DisplayMusicMap = new Dictionary<short, int> (DisplayList.Capacity);

            // Any other option leaves both collections empty.
            switch (option)
            {
                case OPTION.None:
                {
                    CollectDefault (difficult);
                }

                    break;

                case OPTION.Sort:
                {
                    CollectSorted (difficult, openFolders);
                }

                    break;
            }
        }

        //--------------------------------------------------

        public static void Close ()
        {
            if (IsOpened)
            {
                IsOpened = false;

                DisplayList     = null;
                DisplayMusicMap = null;
            }
        }

        //--------------------------------------------------

        private static void CollectDefault (Difficult difficult)
        {
            // Tracks DisplayList.Count, since the list is empty on entry, so each map value is the
            // slot's index.
            var count = 0;

            for (var i = 0; i < MusicControl.DisplayList.Count; i++)
            {
                var musicData = MusicControl.DisplayList[i];

                var slot = new Slot (CATEGORY.Default, TYPE.Music, new MusicData (null, musicData));

                DisplayList.Add (slot);
                // A music code repeated in MusicControl.DisplayList makes Add throw
                // ArgumentException.
                DisplayMusicMap.Add (musicData.Code, count++);
            }
        }

        //--------------------------------------------------

        private static void CollectSorted (Difficult difficult, int[] openFolders)
        {
            // Order matters. Team folders come first and the locked folder last, and the map
            // stores absolute positions as slots are appended.
            CollectSorted_Team (difficult, openFolders);
            CollectSorted_Locked (difficult, openFolders);
        }

        //--------------------------------------------------

        private static void CollectSorted_Team (Difficult difficult, int[] openFolders)
        {
            // Refreshes the group list before reading it.
            InventoryControl.UpdateDisplayGroupList ();

            for (var i = 0; i < InventoryControl.DisplayGroupList.Count; i++)
            {
                var groupItem = InventoryControl.DisplayGroupList[i];

                var folderTag = GroupCodeToFolderTag (groupItem.Group.Code);

                // Only this group's entries cleared at the difficulty are taken. A group with none
                // gets no header at all.
                var musics = ExtractMusics (CATEGORY.Team, groupItem, difficult);

                if (0 < musics.Count)
                {
                    /////////////////////////////////
                    var starCurrent = GetStarCountByDifficult (musics, difficult);
                    // Three stars per entry, so a folder of 5 entries has StarMax 15.
                    var starMax    = musics.Count * 3;

                    /////////////////////////////////
                    var opened = IsContains (openFolders, folderTag);

                    // The header's parent is null because it has no folder above it.
                    var folderData = new FoldableGroupData (null, folderTag, opened, musics.Count, starCurrent, starMax, groupItem);
                    var folderSlot = new Slot (CATEGORY.Team, TYPE.Header, folderData);

                    DisplayList.Add (folderSlot);

                    /////////////////////////////////
                    if (opened)
                    {
                        // Entries are appended right after their header, so an open header's
                        // children occupy the next SubSlotCount positions.
                        for (var j = 0; j < musics.Count; j++)
                        {
                            var musicData = musics[j];

                            var slot = new Slot (folderSlot.Category, TYPE.Music, new MusicData (folderSlot, musicData));

                            DisplayList.Add (slot);
                            // Count - 1 after Add is the index of the slot just added. An entry in
                            // a closed folder gets no map entry, and MusicCodeToDisplayIndex
                            // returns -1 for it.
                            DisplayMusicMap.Add (musicData.Code, DisplayList.Count - 1);
                        }
                    }
                }
            }
        }

        //--------------------------------------------------

        private static void CollectSorted_Locked (Difficult difficult, int[] openFolders)
        {
            var folderTag = FOLDER_TAG_LOCKED;
            // Entries not cleared at this difficulty. They never appear in a team folder, because
            // team folders require a clear.
            var musics   = ExtractMusics (CATEGORY.Locked, null, difficult);

            if (0 < musics.Count)
            {
                /////////////////////////////////
                var starCurrent     = 0;
                // Star progress is fixed at 0 for uncleared entries, while the maximum still
                // counts 3 per entry.
                var starMax        = musics.Count * 3;

                /////////////////////////////////
                var opened = IsContains (openFolders, folderTag);

                // Plain FoldableData, so Slot.GroupItem is null for this header.
                var folderData = new FoldableData (null, folderTag, opened, musics.Count, starCurrent, starMax);
                var folderSlot = new Slot (CATEGORY.Locked, TYPE.Header, folderData);

                DisplayList.Add (folderSlot);

                /////////////////////////////////
                if (opened)
                {
                    for (var j = 0; j < musics.Count; j++)
                    {
                        var musicData = musics[j];

                        var slot = new Slot (folderSlot.Category, TYPE.Music, new MusicData (folderSlot, musicData));

                        DisplayList.Add (slot);
                        DisplayMusicMap.Add (musicData.Code, DisplayList.Count - 1);
                    }
                }
            }
        }

        //--------------------------------------------------

        private static FastArray<MusicControl.Data> ExtractMusics (CATEGORY category, InventoryControl.GroupItem groupItem, Difficult difficult)
        {
            // SEARCH_CAT_DAYS here only sets an initial capacity of 32.
            var musicList = new FastArray<MusicControl.Data> (SEARCH_CAT_DAYS);

            switch (category)
            {
                case CATEGORY.Team:
                {
                    // A null group item or group leaves the list empty.
                    if (groupItem != null)
                    {
                        var groupData = groupItem.Group;

                        if (groupData != null)
                        {
                            MusicControl.ExtractFromDisplayList
                                            (
                                            musicList,
                                            delegate (MusicControl.Data musicData)
                                                {
                                                    // A team folder needs both the matching group code
                                                    // and a clear at this difficulty.
                                                    return musicData.GroupCode == groupData.Code && GameControl.IsCleared (musicData, difficult);
                                                }
                                            );
                        }
                    }
                }

                    break;

                case CATEGORY.Locked:
                {
                    MusicControl.ExtractFromDisplayList
                                    (
                                    musicList,
                                    delegate (MusicControl.Data musicData)
                                        {
                                            return !GameControl.IsCleared (musicData, difficult);
                                        }
                                    );
                }

                    break;
            }

            // Any category other than Team or Locked returns an empty list.
            return musicList;
        }

        //--------------------------------------------------

        public static FastArray<FastArray<MusicControl.Data>> GetSortedMusicDatas (Difficult difficult)
        {
            // Same grouping as the sorted view, but without slots or folder state. It returns one
            // list per team with cleared entries, then the locked list last if it is non-empty, so
            // list order matches header order in CollectSorted.
            InventoryControl.UpdateDisplayGroupList ();

            var sortedList = new FastArray<FastArray<MusicControl.Data>> (SEARCH_CAT_DAYS);

            for (var i = 0; i < InventoryControl.DisplayGroupList.Count; i++)
            {
                var groupItem = InventoryControl.DisplayGroupList[i];
                var musics   = ExtractMusics (CATEGORY.Team, groupItem, difficult);

                if (musics.Count > 0)
                {
                    sortedList.Add (musics);
                }
            }

            var lockedList = ExtractMusics (CATEGORY.Locked, null, difficult);

            if (lockedList.Count > 0)
            {
                sortedList.Add (lockedList);
            }

            return sortedList;
        }

        //--------------------------------------------------

        public static bool FolderTagIsTeam (int folderTag)
        {
            // Inclusive range 100000 to 199999. 200000, the locked tag, is not a team tag.
            return FOLDERTAG_TEAM_BASE <= folderTag && folderTag <= FOLDERTAG_TEAM_END;
        }

        //--------------------------------------------------

        public static short FolderTagToGroupCode (int folderTag)
        {
            // Inverse of GroupCodeToFolderTag for team tags, so 100042 gives 42. Check
            // FolderTagIsTeam first; for other tags the result is not a group code.
            return (short) (folderTag - FOLDERTAG_TEAM_BASE);
        }

        //--------------------------------------------------

        public static int GroupCodeToFolderTag (short teamCode)
        {
            return teamCode + FOLDERTAG_TEAM_BASE;
        }

        //--------------------------------------------------

        public static bool FolderTagIsLocked (int folderTag)
        {
            return folderTag == FOLDER_TAG_LOCKED;
        }

        //--------------------------------------------------

        private static int GetStarCount (FastArray<MusicControl.Data> musics)
        {
            return GameControl.ExtractStarCount (musics, delegate (Record record) { return GameControl.GetRecordStarCount (record); });
        }

        private static int GetStarCountByDifficult (FastArray<MusicControl.Data> musics, Difficult difficult)
        {
            // Hands GameControl.ExtractStarCount a per-record counter bound to the given
            // difficulty.
            return GameControl.ExtractStarCount (musics, delegate (Record record) { return GameControl.GetRecordStarCountByDifficult (record, difficult); });
        }

        //--------------------------------------------------

        private static bool IsContains (int[] arr, int folderTag)
        {
            // A null array or the tag -1 always counts as not contained.
            if (arr != null && folderTag != -1)
            {
                for (var i = 0; i < arr.Length; i++)
                {
                    if (arr[i] == folderTag)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        //--------------------------------------------------

        public static int MusicCodeToDisplayIndex (short musicCode)
        {
            int index;

            // Requires Open, since DisplayMusicMap is null after Close. Codes not listed,
            // including those in closed folders, return -1.
            if (DisplayMusicMap.TryGetValue (musicCode, out index))
            {
                return index;
            }

            return -1;
        }

        //--------------------------------------------------

        public static int SearchIndex (int start, int count, int searchFlags)
        {
            // Scans the window [start, start + count), clipped to the list end. For example, start
            // 10 and count 5 over 12 slots checks only 10 and 11.
            var last = Mathf.Min (start + count, DisplayList.Count);

            for (var i = start; i < last; i++)
            {
                var slot = DisplayList[i];

                // A slot is skipped when its type's bit is absent. Slot types not named in these
                // two checks pass them.
                if ((searchFlags & SEARCH_TYP_HEADER) == 0 && slot.Type == TYPE.Header)
                {
                    continue;
                }

                if ((searchFlags & SEARCH_TYP_MUSIC) == 0 && slot.Type == TYPE.Music)
                {
                    continue;
                }

                // Only header payloads are FoldableData, so the open and closed bits filter
                // headers and never entry slots.
                var foldableData = slot.Data as FoldableData;

                // Example: flags 1 | 256 = 257 return the first open header in the window and skip
                // closed ones.
                if ((searchFlags & SEARCH_OPENED) == 0 && foldableData != null && foldableData.IsOpened)
                {
                    continue;
                }

                if ((searchFlags & SEARCH_CLOSED) == 0 && foldableData != null && !foldableData.IsOpened)
                {
                    continue;
                }

                return i;
            }

            return -1;
        }

        //--------------------------------------------------

        public static int FindFirstOpenedHeaderIndex (int start, int count)
        {
            // The flags are 1 | 128 | 256 = 385. SearchIndex does not test the 128 bit, so this
            // finds the first open header of either folder kind.
            return SearchIndex (start, count, (SEARCH_TYP_HEADER | SEARCH_CAT_ALL | SEARCH_OPENED));
        }

        //--------------------------------------------------

        public static int FindHeaderIndex (int folderTag)
        {
            for (var i = 0; i < DisplayList.Count; i++)
            {
                var slot = DisplayList[i];

                // The cast holds for headers built here, which all carry FoldableData. A tag with
                // no header, such as a group with no cleared entries, yields -1.
                if (slot.Type == TYPE.Header && ((FoldableData) slot.Data).FolderTag == folderTag)
                {
                    return i;
                }
            }

            return -1;
        }

        //--------------------------------------------------

        public static int FindMusicIndex (short musicCode)
        {
            for (var i = 0; i < DisplayList.Count; i++)
            {
                var slot = DisplayList[i];

                // Linear scan giving the same answer as MusicCodeToDisplayIndex without the map.
                // Entries in closed folders are not in the list and give -1.
                if (slot.Type == TYPE.Music && ((MusicData) slot.Data).Music.Code == musicCode)
                {
                    return i;
                }
            }

            return -1;
        }

        //--------------------------------------------------

        public static int ToFolderTag (MusicControl.Data musicData)
        {
            // The locked tag is chosen when GameControl's selected music is the unlock mission's
            // music for the selected difficulty. Only otherwise is the argument used, for its
            // group code.
            return GameControl.SelectedMusicCode == GameControl.UnlockMission.GetMusicCode (GameControl.SelectedDifficult) ? FOLDER_TAG_LOCKED : GroupCodeToFolderTag (musicData.GroupCode);
        }
    }

    //--------------------------------------------------
}
