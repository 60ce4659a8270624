/*
 * Builds an in-memory index of artist records from the ArtistData store and wraps each record in a
 * Data view that resolves localized text, the group name and image download paths. Open must run
 * before Find. Open discards any previous index, walks the store's linked list from First, and
 * keys each wrapper by its store key. Find returns null while closed or when the code is unknown.
 * Constructing each Data passes its four image paths to AssetControl.AddDownloadPath, so a single
 * Open registers paths for every artist. Close drops the map so the wrappers can be collected.
 */
using UnityEngine;
using System.Collections.Generic;

using Ext.Unity3D.Cdn;
using com.quaretra.project.client.storage;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.control.contents
{
    public class ArtistControl
    {
        #region Const
        private const string CLASSNAME = "ArtistControl";
        #endregion

        #region Property
        /// <summary>
        /// True only between Open and Close; Find checks it before touching Map, which is null
        /// while closed.
        /// </summary>
        public static bool IsOpened { get; private set; }
        public static Dictionary<short, Data> Map { get; private set; }
        #endregion

        #region Operation
        public static void Open()
        {
            // Resets the state before rebuilding. The new dictionary is presized to the store
            // count so filling it does not rehash.
            Close();
            IsOpened = true;

            Map = new Dictionary<short, Data>(Storage<short, ArtistData>.Count);

            LinkedListNode<KeyValuePair<short, ArtistData>> node = Storage<short, ArtistData>.First;
            while (node != null)
            {
                KeyValuePair<short, ArtistData> pair = node.Value;
                node = node.Next;

                Data element = new Data(pair.Value);
                // Dictionary.Add throws ArgumentException if the same key appears twice while
                // walking the store's list.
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
            // IsOpened is tested first, so the short-circuit never dereferences a null Map.
            if (IsOpened && Map.TryGetValue(code, out result)) return result;
            else return null;
        }
        #endregion

        #region Inner Class
        /// <summary>
        /// Wraps one ArtistData record. Most properties read through to the model, and the four
        /// image paths are built lazily and cached. Instances sort by Index.
        /// </summary>
        public class Data : System.IComparable<Data>
        {
            #region Field
            private ArtistData model;
            private WWWFile.DownloadPath artistNameImagePath;
            private WWWFile.DownloadPath profileImagePath;
            private WWWFile.DownloadPath smallEmptyImagePath;
            private WWWFile.DownloadPath largeEmptyImagePath;
            #endregion

            #region Constract
            public Data(ArtistData model)
            {
                this.model = model;

                // The group name is resolved once, directly from the GroupData store. If the group
                // code has no record, GroupName stays null, and later locale changes are not
                // reflected, unlike Name.
                GroupData group = Storage<short, GroupData>.Find(this.GroupCode);
                if (group != null)
                {
                    this.GroupName = LocaleControl.GetString(group.localeName);
                }

                // Reading the properties here runs each lazy getter, so all four paths are built
                // and cached during construction.
                AssetControl.AddDownloadPath(this.ArtistNameImagePath);
                AssetControl.AddDownloadPath(this.ProfileImagePath);
                AssetControl.AddDownloadPath(this.SmallEmptyImagePath);
                AssetControl.AddDownloadPath(this.LargeEmptyImagePath);
            }
            #endregion

            #region Property
            public short Code
            {
                get { return model.code; }
            }
            public int Index
            {
                get { return model.index; }
            }
            public int LocalNameCode
            {
                get { return model.localeName; }
            }
            public string Name
            {
                // Resolved on every read, so the value follows the locale that is current at the
                // time of the call.
                get { return LocaleControl.GetString(model.localeName); }
            }

            public short GroupCode
            {
                get { return model.group; }
            }
            public PositionType? Position
            {
                get { return model.position; }
            }
            public string Birthday
            {
                get { return LocaleControl.GetString(model.birthday); }
            }
            public string Debut
            {
                get { return LocaleControl.GetString(model.debut); }
            }
            public string DebutAlbum
            {
                get { return LocaleControl.GetString(model.debutAlbum); }
            }

            public bool IsProfileImage
            {
                get { return model.isProfileImage; }
            }

            public string AnalyticsData
            {
                get { return model.analyticsData; }
            }

            public string GroupName
            {
                get; private set;
            }

            public WWWFile.DownloadPath ArtistNameImagePath
            {
                get
                {
                    // Built on first read from the model's image field, the artist-name folder and
                    // the artist code, and then cached.
                    if (this.artistNameImagePath == null)
                    {
                        this.artistNameImagePath = AssetPathControl.ToImagePath(
                            model.nameImage,
                            AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_NAME,
                            this.Code.ToString()
                        );
                    }
                    return this.artistNameImagePath;
                }
            }

            public WWWFile.DownloadPath ProfileImagePath
            {
                get
                {
                    if (this.profileImagePath == null)
                    {
                        this.profileImagePath = AssetPathControl.ToImagePath(
                            model.profileImage,
                            AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_PROFILE,
                            this.Code.ToString()
                        );
                    }
                    return this.profileImagePath;
                }
            }

            public WWWFile.DownloadPath SmallEmptyImagePath
            {
                get
                {
                    // The small and large empty images share a folder and the artist code and
                    // differ only by the "_s" or "_l" suffix.
                    if (this.smallEmptyImagePath == null)
                    {
                        this.smallEmptyImagePath = AssetPathControl.ToImagePath(
                            model.emptyImageSmall,
                            AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_EMPTY,
                            this.Code.ToString(),
                            "_s"
                        );
                    }
                    return this.smallEmptyImagePath;
                }
            }

            public WWWFile.DownloadPath LargeEmptyImagePath
            {
                get
                {
                    if (this.largeEmptyImagePath == null)
                    {
                        this.largeEmptyImagePath = AssetPathControl.ToImagePath(
                            model.emptyImageLarge,
                            AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_EMPTY,
                            this.Code.ToString(),
                            "_l"
                        );
                    }
                    return this.largeEmptyImagePath;
                }
            }
            #endregion

            #region Operation
            /// <summary>
            /// Orders ascending by Index, and a null other sorts before this. For example, Index 3
            /// compared with 7 gives -4, so the first artist sorts earlier.
            /// </summary>
            public int CompareTo(Data other)
            {
                if (other == null) return 1;
                return this.Index - other.Index;
            }
            #endregion
        }
        #endregion
    }
}
