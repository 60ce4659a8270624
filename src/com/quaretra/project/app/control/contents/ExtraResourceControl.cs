/*
 * Wraps extra-resource rows from Storage, keyed by Storage key, and sorts each row by its code
 * into a video, an auto-sync folder entry, an icon, or an unsupported code. Building each Data has
 * side effects. Video codes replace a background video URI and register a download. Icon codes
 * register an image download. Open therefore triggers these registrations for every row. Find
 * returns null when the map is closed or the code is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;

using com.quaretra.project.client.model.type;
using static Ext.Unity3D.Cdn.WWWFile;
using com.quaretra.project.app.view;

namespace com.quaretra.project.app.control.contents
{
    public static class ExtraResourceControl
    {
        #region FIELD

        private const string CLASSNAME = "ExtraResourceControl";

        #endregion

        #region PROPERTY

        public static bool IsOpened { get; private set; }

        public static Dictionary<short, Data> Map { get; private set; }

        #endregion

        #region METHOD

        public static void Open()
        {
            Close();

            IsOpened = true;
            Map = new Dictionary<short, Data>(Storage<short, ExtraResourceData>.Count);
            Storage<short, ExtraResourceData>.LinkedListNode node;
            for (node = Storage<short, ExtraResourceData>.First; node != null; node = node.Next)
            {
                KeyValuePair<short, ExtraResourceData> pair = node.Value;
                Data data = new Data(pair.Value);
                Map.Add(pair.Key, data);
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
            Data data;
            if (IsOpened && Map.TryGetValue(code, out data))
            {
                return data;
            }
            return null;
        }

        // Data.
        public class Data
        {
            private ExtraResourceData model;

            public Data(ExtraResourceData model)
            {
                this.model = model;

                // Codes 1-6 index VIDEO_PATHS directly, so that array must have at least seven
                // entries. The installed-file URI is handed to BackgroundVideo before the download
                // is registered.
                if (1 <= Code && Code <= 6)
                {
                    filePath = AssetPathControl.VIDEO_PATHS[Code];
                    BackgroundVideo.ReplaceUri(Code, DownloadPath.GetFileInstalledUri(VideoDownloadPath));
                    AssetControl.AddDownloadPath(VideoDownloadPath);
                }
                else if (Code == 1004)
                {
                    // Code 1004 gets a file path, so IsValid is true, but nothing is registered
                    // for download in the constructor.
                    filePath = AssetPathControl.PATH_FOLDER_AUTO_SYNC;
                }
                else if (IsIcon)
                {
                    // Icon codes run 201-999. Their DownloadPath is set explicitly here, so the
                    // lazy getter below never builds one for them.
                    filePath = AssetPathControl.PATH_FOLDER_IMAGE_ICON.ToString();
                    DownloadPath = AssetPathControl.ToImagePath(this.model.url, AssetPathControl.PATH_FOLDER_IMAGE_ICON, Code.ToString());
                    AssetControl.AddDownloadPath(DownloadPath);
                }
            }

            public short Code
            {
                get { return this.model.code; }
            }

            public string Url
            {
                get { return this.model.url; }
            }

            public bool IsValid
            {
                // Codes outside 1-6, 1004 and 201-999 never get a filePath, so they are invalid
                // and DownloadPath returns null for them.
                get { return filePath != null; }
            }

            public bool IsIcon
            {
                get { return 201 <= Code && Code < 1000; }
            }

            public DownloadPath DownloadPath
            {
                set
                {
                    this.downloadPath = value;
                }
                // For valid rows without an explicit path, such as videos and 1004, the getter
                // builds one lazily from Url, filePath and the query text of Url. Later reads
                // return that cached object.
                get
                {
                    if (IsValid)
                    {
                        if (downloadPath == null)
                        {
                            downloadPath = new DownloadPath(Url, filePath, Ext.String.UriQuery.ExtractQueryText(Url), true);
                        }
                        return downloadPath;
                    }
                    return null;
                }
            }

            private string VideoUrl
            {
                get { return Url; }
            }
            private string VideoVer
            {
                get
                {
                    // Extracted once from VideoUrl and cached in VideoVer_.
                    if (VideoVer_ == null)
                    {
                        VideoVer_ = Ext.String.UriQuery.ExtractQueryText(VideoUrl);
                    }
                    return VideoVer_;
                }
            }
            private string VideoFile
            {
                get
                {
                    if (VideoFile_ == null)
                    {
                        // Built once by AssetControl.MakeVideoFilePath for this code and then
                        // cached.
                        VideoFile_ = AssetControl.MakeVideoFilePath(Code);
                    }
                    return VideoFile_;
                }
            }
            public DownloadPath VideoDownloadPath
            {
                get
                {
                    // Kept separate from DownloadPath: it uses the per-code video file path
                    // instead of the VIDEO_PATHS folder. It is created on first read, which for
                    // video codes happens in the constructor.
                    if (VideoDownloadPath_ == null)
                    {
                        VideoDownloadPath_ = new DownloadPath(VideoUrl, VideoFile, VideoVer, true);
                    }
                    return VideoDownloadPath_;
                }
            }

            private string filePath;
            private DownloadPath downloadPath;

            private string VideoVer_;
            private string VideoFile_;
            private DownloadPath VideoDownloadPath_;
        }
        #endregion
    }
}
