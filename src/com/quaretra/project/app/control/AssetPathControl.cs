/*
 * Builds local cache paths and download descriptors for remote assets, and holds the fixed folder
 * and file paths they are cached under. The folder paths are static StringBuilders. ToPath and its
 * typed wrappers add a file name, suffix and extension to one, read the result, then cut it back
 * to its original length, so each shared builder keeps its folder text between calls. Data-file
 * and video paths are plain strings built once from those folders during static initialization.
 * ConvertImageURL rewrites a remote image URL with a suffix before its extension, and Open and
 * Close only toggle the IsOpened flag.
 */
using System;
using System.Text;
using com.quaretra.project.app.control;

using UnityEngine;
using Ext.Unity3D.Cdn;


namespace com.quaretra.project.app.control
{

    //============================================================
    //
    // 에셋 경로 관리 시스템 컨트롤러입니다.
    //
    //============================================================

    public class AssetPathControl
    {
        #region PROPERTY, INDEXER

        //============================================================

        static public bool IsOpened
        {
            // Set only by Open and Close, and no other member of this class reads it.
            get;
            private set;
        }

        #endregion


        #region CONSTRUCTOR, DESTRUCTOR

        //============================================================

        public AssetPathControl()
        {
        }

        #endregion


        #region PUBLIC METHOD

        //============================================================

        static public void Open()
        {
            // Calling Close first lets Open be called repeatedly, and the flag ends up true either
            // way.
            Close();

            IsOpened = true;
        }

        static public void Close()
        {
            if (true == IsOpened)
            {
                IsOpened = false;
            }
        }

        /// <summary>
        /// URL경로를 DownloadPath 구조체 값으로 변경합니다.
        /// </summary>
        /// <param name="url">웹 다운로드 URL 경로</param>
        /// <param name="folder">캐시경로에 판독하려는 폴더 경로</param>
        /// <param name="filename">캐시경로에 판독하려는 이름</param>
        /// <param name="suffix">캐시경로에 판독하려는 이름에 들어가는 접미사</param>
        /// <param name="ext">캐시경로에 판독하려는 이름에 들어가는 확장명</param>
        /// <returns></returns>
        static public WWWFile.DownloadPath ToPath(string url, StringBuilder folder, string filename, string suffix, string ext)
        {
            // A null or empty url is replaced with a fixed URL that ends in ext, so the descriptor
            // never receives an empty url.
            if (true == string.IsNullOrEmpty(url))
            {
                url = string.Format("http://unknown-service-provider.empty-url-exception.com/unknwon/data{0}", ext);
            }

            // Only a non-empty filename produces a cache path. Otherwise the url-only descriptor
            // is returned, folder and suffix are not touched, and folder may even be null.
            if (false == string.IsNullOrEmpty(filename))
            {
                // Saves the folder length so the appended name can be cut off again. Folder must
                // be non-null on this branch.
                var index = folder.Length;

                folder.Append(filename);

                if (false == string.IsNullOrEmpty(suffix))
                {
                    folder.Append(suffix);
                }

                // Example: folder ".../ss/image/card/", filename "c7", suffix "_s" and ext
                // ".i.bytes" give ".../ss/image/card/c7_s.i.bytes". A null or empty suffix gives
                // ".../ss/image/card/c7.i.bytes". No separator is added between name and suffix.
                folder.Append(ext);

                var path = folder.ToString();

                // Truncating to the saved length returns the builder to its folder text. The
                // folder builders below are shared static fields, so without this every later path
                // from the same folder would keep this file name.
                folder.Length = index;

                // Query text taken from the url goes into the descriptor together with the cache
                // path.
                var query = Ext.String.UriQuery.ExtractQueryText(url);

                return new WWWFile.DownloadPath(url, path, query, true);
            }
            else
            {
                // No cache path is built in this case, and folder, suffix and ext are not used
                // beyond the fallback url.
                return new WWWFile.DownloadPath(url);
            }
        }

        /// <summary>
        /// 이미지 URL경로를 DownloadPath 구조체 값으로 변경합니다.
        /// </summary>
        /// <param name="url">웹 이미지 다운로드 URL 경로</param>
        /// <param name="folder">캐시경로에 판독하려는 폴더 경로</param>
        /// <param name="filename">캐시경로에 판독하려는 이름</param>
        /// <param name="suffix">캐시경로에 판독하려는 이름에 들어가는 접미사</param>
        /// <returns></returns>
        static public WWWFile.DownloadPath ToImagePath(string url, StringBuilder folder, string filename, string suffix = null)
        {
            // Images are cached with ".i.bytes", the same extension PATH_FOLDER_AUTO_SYNC ends
            // with. Suffix defaults to null, which ToPath skips.
            return ToPath(url, folder, filename, suffix, ".i.bytes");
        }

        /// <summary>
        /// 비디오 URL경로를 DownloadPath 구조체 값으로 변경합니다.
        /// </summary>
        /// <param name="url">웹 비디오 다운로드 URL 경로</param>
        /// <param name="folder">캐시경로에 판독하려는 폴더 경로</param>
        /// <param name="filename">캐시경로에 판독하려는 이름</param>
        /// <param name="suffix">캐시경로에 판독하려는 이름에 들어가는 접미사</param>
        /// <returns></returns>
        static public WWWFile.DownloadPath ToVideoPath(string url, StringBuilder folder, string filename, string suffix = null)
        {
            // Videos use ".w.bytes". The extension is part of the cache file name, so changing it
            // moves where these files are looked up.
            return ToPath(url, folder, filename, suffix, ".w.bytes");
        }

        /// <summary>
        /// 사운드 URL경로를 DownloadPath 구조체 값으로 변경합니다.
        /// </summary>
        /// <param name="url">웹 사운드 다운로드 URL 경로</param>
        /// <param name="folder">캐시경로에 판독하려는 폴더 경로</param>
        /// <param name="filename">캐시경로에 판독하려는 이름</param>
        /// <param name="suffix">캐시경로에 판독하려는 이름에 들어가는 접미사</param>
        /// <returns></returns>
        static public WWWFile.DownloadPath ToSoundPath(string url, StringBuilder folder, string filename, string suffix = null)
        {
            // Sounds use ".a.bytes".
            return ToPath(url, folder, filename, suffix, ".a.bytes");
        }

        /// <summary>
        /// 바이너리 URL경로를 DownloadPath 구조체 값으로 변경합니다.
        /// </summary>
        /// <param name="url">바이너리 다운로드 URL 경로</param>
        /// <param name="folder">캐시경로에 판독하려는 폴더 경로</param>
        /// <param name="filename">캐시경로에 판독하려는 이름</param>
        /// <param name="suffix">캐시경로에 판독하려는 이름에 들어가는 접미사</param>
        /// <returns></returns>
        static public WWWFile.DownloadPath ToBinaryPath(string url, StringBuilder folder, string filename, string suffix = null)
        {
            // Binary assets use ".b.bytes".
            return ToPath(url, folder, filename, suffix, ".b.bytes");
        }

        /// <summary>
        /// 시퀀스 URL경로를 DownloadPath 구조체 값으로 변경합니다.
        /// </summary>
        /// <param name="url">시퀀스 다운로드 URL 경로</param>
        /// <param name="folder">캐시경로에 판독하려는 폴더 경로</param>
        /// <param name="filename">캐시경로에 판독하려는 이름</param>
        /// <param name="suffix">캐시경로에 판독하려는 이름에 들어가는 접미사</param>
        /// <returns></returns>
        static public WWWFile.DownloadPath ToSeqPath(string url, StringBuilder folder, string filename, string suffix = null)
        {
            // Sequences use ".seq", the only extension among these wrappers that does not end in
            // ".bytes".
            return ToPath(url, folder, filename, suffix, ".seq");
        }

        /// <summary>
        /// 브릿지 S3 문자열 Converter 함수 입니다.
        /// </summary>
        /// <param name="imageURL">이미지URL</param>
        /// <param name="suffix">접미사</param>
        static public string ConvertImageURL(string imageURL, string suffix)
        {
            // Path.GetExtension returns the extension with its leading dot, such as ".png", and
            // returns an empty string when the URL has none.
            string ext = System.IO.Path.GetExtension(imageURL);

            // A non-png extension is only logged, and the URL is still converted.
            if (false == ext.Contains("png"))
            {
                Debug.LogError(string.Format("ImgaeURL extension is not contain png ( {0} )", imageURL));
            }

            StringBuilder builder = new StringBuilder();
            builder.Append(System.IO.Path.GetDirectoryName(imageURL)).Append("/");
            builder.Append(System.IO.Path.GetFileNameWithoutExtension(imageURL));
            builder.Append("_").Append(suffix);
            builder.Append(ext);

            builder.Replace(@"\", "/");

            if (false == builder.ToString().Contains("http://"))
            {
                builder.Replace("http:/", "http://");
            }

            // "https:/" does not contain "http:/", so an https URL is left alone by the previous
            // step and repaired only here.
            if (false == builder.ToString().Contains("https://"))
            {
                builder.Replace("https:/", "https://");
            }

            return builder.ToString();
        }

        #endregion


        #region MEMBER VARIABLE

        //============================================================

        private const string CLASSNAME = "AssetPathControl";
        /// <summary>
        /// Initial capacity for every folder builder. StringBuilder grows past it if a path gets
        /// longer.
        /// </summary>
        private const int STRING_BUILDER_CAPACITY = 512;

        /// <summary>
        /// Root of the writable cache tree under UnityPath.DocumentPath. Every other document
        /// folder below is built from its text.
        /// </summary>
        static readonly public StringBuilder PATH_FOLDER_DOCUMENT        = new StringBuilder(UnityPath.DocumentPath+ @"/ss/", STRING_BUILDER_CAPACITY );
        /// <summary>
        /// Same "/ss/" layout under UnityPath.TempPath, and no path below is built from it.
        /// </summary>
        static readonly public StringBuilder PATH_FOLDER_TEMP            = new StringBuilder(UnityPath.TempPath    + @"/ss/", STRING_BUILDER_CAPACITY );
        /// <summary>
        /// Unity's streaming assets folder. VIDEO_BUILTIN is the only path below built from it.
        /// </summary>
        static readonly public StringBuilder PATH_FOLDER_BUILTIN         = new StringBuilder(UnityEngine.Application.streamingAssetsPath + '/', STRING_BUILDER_CAPACITY );

        /// <summary>
        /// Adding a string to a StringBuilder calls its ToString, so each derived folder copies its
        /// parent's text once at type initialization. Static initializers run in declaration order,
        /// so a parent must be declared above any folder built from it. Otherwise the null parent
        /// concatenates as empty and only the child's relative name remains.
        /// </summary>
        static readonly public StringBuilder PATH_FOLDER_DATA            = new StringBuilder(PATH_FOLDER_DOCUMENT + "data/"              , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE           = new StringBuilder(PATH_FOLDER_DOCUMENT + "image/"             , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_VIDEO           = new StringBuilder(PATH_FOLDER_DOCUMENT + "video/"             , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_ARTIST_NAME       = new StringBuilder(PATH_FOLDER_IMAGE    + "artistName/"        , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_ARTIST_PROFILE    = new StringBuilder(PATH_FOLDER_IMAGE    + "artistProfile/"     , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_ARTIST_EMPTY      = new StringBuilder(PATH_FOLDER_IMAGE    + "artistEmpty/"       , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_PROFILE           = new StringBuilder(PATH_FOLDER_IMAGE    + "profile/"           , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_CARD              = new StringBuilder(PATH_FOLDER_IMAGE    + "card/"              , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_ICON              = new StringBuilder(PATH_FOLDER_IMAGE    + "icon/"              , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_EMBLEM            = new StringBuilder(PATH_FOLDER_IMAGE    + "emblem/"            , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_HIDDEN            = new StringBuilder(PATH_FOLDER_IMAGE    + "hidden/"            , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_EXTRA_NEWS        = new StringBuilder(PATH_FOLDER_IMAGE    + "extraNews/"         , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_NEWS              = new StringBuilder(PATH_FOLDER_IMAGE    + "news/"              , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_LEAGUE_TIP        = new StringBuilder(PATH_FOLDER_IMAGE    + "leagueTip/"         , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_HELP              = new StringBuilder(PATH_FOLDER_IMAGE    + "help/"              , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_HELP_FULL         = new StringBuilder(PATH_FOLDER_IMAGE    + "helpFull/"          , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_UPDATE_NOTICE     = new StringBuilder(PATH_FOLDER_IMAGE    + "updateNotice/"      , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_SELECT_CARD       = new StringBuilder(PATH_FOLDER_IMAGE    + "selectcard/"        , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_STORE             = new StringBuilder(PATH_FOLDER_IMAGE    + "store/"             , STRING_BUILDER_CAPACITY );
        /// <summary>
        /// Store subfolders sit one level deeper, under the image store folder.
        /// </summary>
        static readonly public StringBuilder PATH_FOLDER_IMAGE_STORE_SPECIAL     = new StringBuilder(PATH_FOLDER_IMAGE_STORE + "special/"        , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_STORE_RECOMMNEND  = new StringBuilder(PATH_FOLDER_IMAGE_STORE + "recommend/"      , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_STORE_DIAMOND     = new StringBuilder(PATH_FOLDER_IMAGE_STORE + "diamond/"        , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_STORE_RHYTHM_POINT= new StringBuilder(PATH_FOLDER_IMAGE_STORE + "rhythmPoint/"    , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_STORE_HEADPHONE   = new StringBuilder(PATH_FOLDER_IMAGE_STORE + "heaphone/"       , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_STORE_CARD        = new StringBuilder(PATH_FOLDER_IMAGE_STORE + "card/"           , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_STORE_CARD_INVEN_EXPAND = new StringBuilder(PATH_FOLDER_IMAGE_STORE + "cardInvenExpand/", STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_STORE_FENMEVAN_COIN = new StringBuilder(PATH_FOLDER_IMAGE_STORE + "fenmevanCoin/"     , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_THEME_NAME        = new StringBuilder(PATH_FOLDER_IMAGE    + "themeName/"         , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_MESSAGE			 = new StringBuilder (PATH_FOLDER_IMAGE	  + "message/"           , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_ALBUM             = new StringBuilder(PATH_FOLDER_IMAGE    + "album/"             , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_MUSIC             = new StringBuilder(PATH_FOLDER_IMAGE    + "music/"             , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_CASH_PURCHASE_EVENT = new StringBuilder(PATH_FOLDER_IMAGE    + "cashPurchaseEvent/" , STRING_BUILDER_CAPACITY );
        /// <summary>
        /// The themeType folders add a two-level relative path to the image folder.
        /// </summary>
        static readonly public StringBuilder PATH_FOLDER_IMAGE_THEME_TYPE_GRADE  = new StringBuilder(PATH_FOLDER_IMAGE    + "themeType/grade/"   , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_THEME_TYPE_BG     = new StringBuilder(PATH_FOLDER_IMAGE    + "themeType/bg/"      , STRING_BUILDER_CAPACITY );
        static readonly public StringBuilder PATH_FOLDER_IMAGE_THEME_TYPE_BG_ANIM= new StringBuilder(PATH_FOLDER_IMAGE    + "themeType/bgAnim/"  , STRING_BUILDER_CAPACITY );

        /// <summary>
        /// Data-file paths are immutable strings fixed from PATH_FOLDER_DATA's text at
        /// initialization, so later edits to that builder do not change them.
        /// </summary>
        static readonly public string PATH_FILE_ASSET_MUSIC                      = PATH_FOLDER_DATA + "msd.bin";
        static readonly public string PATH_FILE_ASSET_CARD                       = PATH_FOLDER_DATA + "cdd.bin";
        static readonly public string PATH_FILE_ASSET_ARTIST                     = PATH_FOLDER_DATA + "atd.bin";
        static readonly public string PATH_FILE_ASSET_CARD_GRADE_BONUS           = PATH_FOLDER_DATA + "cgd.bin";
        static readonly public string PATH_FILE_ASSET_GAME_CONFIG                = PATH_FOLDER_DATA + "gcd.bin";
        static readonly public string PATH_FILE_ASSET_GROUP                      = PATH_FOLDER_DATA + "grd.bin";
        static readonly public string PATH_FILE_ASSET_PROFILE                    = PATH_FOLDER_DATA + "prd.bin";
        static readonly public string PATH_FILE_ASSET_COMEBACK_ATTENDANCE        = PATH_FOLDER_DATA + "cad.bin";
        static readonly public string PATH_FILE_ASSET_LANGUAGE                   = PATH_FOLDER_DATA + "lgd.bin";
        static readonly public string PATH_FILE_ASSET_LOCALE                     = PATH_FOLDER_DATA + "lcd.bin";
        static readonly public string PATH_FILE_ASSET_LOCALE_POPUP               = PATH_FOLDER_DATA + "lpd.bin";
        static readonly public string PATH_FILE_ASSET_THEME                      = PATH_FOLDER_DATA + "tmd.bin";
        static readonly public string PATH_FILE_ASSET_THEME_TYPE                 = PATH_FOLDER_DATA + "ttd.bin";
        static readonly public string PATH_FILE_ASSET_CARD_SELL                  = PATH_FOLDER_DATA + "csd.bin";
        static readonly public string PATH_FILE_ASSET_CARD_INTENSIFY             = PATH_FOLDER_DATA + "cid.bin";
        static readonly public string PATH_FILE_ASSET_CARD_BALANCE               = PATH_FOLDER_DATA + "cbd.bin";
        static readonly public string PATH_FILE_ASSET_SELECT_CARD                = PATH_FOLDER_DATA + "scd.bin";
        static readonly public string PATH_FILE_ASSET_NEWS                       = PATH_FOLDER_DATA + "nsd.bin";
        static readonly public string PATH_FILE_ASSET_EXTRA_RESOURCE             = PATH_FOLDER_DATA + "erd.bin";
        static readonly public string PATH_FILE_ASSET_COMMON                     = PATH_FOLDER_DATA + "cmm.bin";
        static readonly public string PATH_FILE_ASSET_INPUT_CHAR_RANGE           = PATH_FOLDER_DATA + "icd.bin";
        static readonly public string PATH_FILE_ASSET_HIDDEN_GAME                = PATH_FOLDER_DATA + "hgd.bin";
        static readonly public string PATH_FILE_ASSET_LEAGUE_WEEKLY_INFO         = PATH_FOLDER_DATA + "lwi.bin";
        static readonly public string PATH_FILE_ASSET_LEAGUE_WEEKLY_REWARD       = PATH_FOLDER_DATA + "lwr.bin";
        static readonly public string PATH_FILE_ASSET_SUPERSTAR_LEAGUE_REWARD    = PATH_FOLDER_DATA + "slr.bin";
        static readonly public string PATH_FILE_ASSET_NPC                        = PATH_FOLDER_DATA + "npd.bin";
        static readonly public string PATH_FILE_ASSET_ATTENDANCE                 = PATH_FOLDER_DATA + "add.bin";
        static readonly public string PATH_FILE_ASSET_ATTENDANCE_CONSECUTIVE     = PATH_FOLDER_DATA + "acd.bin";
        static readonly public string PATH_FILE_ASSET_RECOMMEND_STORE            = PATH_FOLDER_DATA + "rcs.bin";
        static readonly public string PATH_FILE_ASSET_CARD_STORE                 = PATH_FOLDER_DATA + "cds.bin";
        static readonly public string PATH_FILE_ASSET_CARD_INVEN_EXPAND_STORE    = PATH_FOLDER_DATA + "ces.bin";
        static readonly public string PATH_FILE_ASSET_DIAMOND_STORE              = PATH_FOLDER_DATA + "dis.bin";
        static readonly public string PATH_FILE_ASSET_SPECIAL_STORE              = PATH_FOLDER_DATA + "sts.bin";
        static readonly public string PATH_FILE_ASSET_HEADPHONE_STORE            = PATH_FOLDER_DATA + "hps.bin";
        static readonly public string PATH_FILE_ASSET_RHYTHMPOINT_STORE          = PATH_FOLDER_DATA + "rps.bin";
        static readonly public string PATH_FILE_ASSET_INTENSIFY_EVENT_DATA       = PATH_FOLDER_DATA + "itd.bin";
        static readonly public string PATH_FILE_ASSET_CASH_PUREVENT_DATA         = PATH_FOLDER_DATA + "ced.bin";
        static readonly public string PATH_FILE_ASSET_UPDATE_NOTICE_DATA         = PATH_FOLDER_DATA + "und.bin";
        static readonly public string PATH_FILE_ASSET_WORD_FILTER_DATA           = PATH_FOLDER_DATA + "wfd.bin";
        static readonly public string PATH_FILE_ASSET_EXTRA_NEWS = PATH_FOLDER_DATA + "end.bin";
        static readonly public string PATH_FILE_ASSET_DALCOMCOIN_STORE           = PATH_FOLDER_DATA + "dcs.bin";



        /// <summary>
        /// Private video files that the rest of the program can reach only through VIDEO_PATHS.
        /// </summary>
        static readonly private string VIDEO_MAIN                       = PATH_FOLDER_VIDEO + "main.webm";
        static readonly private string VIDEO_EASY                       = PATH_FOLDER_VIDEO + "easy.webm";
        static readonly private string VIDEO_NORMAL                     = PATH_FOLDER_VIDEO + "normal.webm";
        static readonly private string VIDEO_HARD                       = PATH_FOLDER_VIDEO + "hard.webm";
        static readonly private string VIDEO_STAR_LOBBY                 = PATH_FOLDER_VIDEO + "star_league_lobby.webm";
        static readonly private string VIDEO_STAR_MUSIC                 = PATH_FOLDER_VIDEO + "star_league_music.webm";

        /// <summary>
        /// Built from the streaming assets folder rather than the document cache.
        /// </summary>
        static readonly public string VIDEO_BUILTIN                     = PATH_FOLDER_BUILTIN + "video/main_24.webm";

        /// <summary>
        /// Index 0 holds string.Empty, and indices 1 to 6 hold, in order, the main, easy, normal,
        /// hard, star lobby and star music videos. Inserting or reordering entries shifts the index
        /// of every later entry.
        /// </summary>
        static readonly public string[] VIDEO_PATHS =
        {
            string.Empty
        ,   VIDEO_MAIN
        ,   VIDEO_EASY
        ,   VIDEO_NORMAL
        ,   VIDEO_HARD
        ,   VIDEO_STAR_LOBBY
        ,   VIDEO_STAR_MUSIC
        };


        /// <summary>
        /// Unlike the folders above this is a plain string, so it cannot be passed as the folder
        /// argument of ToPath.
        /// </summary>
        static readonly public string PATH_FOLDER_IMAGE_SYNC                    = PATH_FOLDER_IMAGE + "sync/";
        /// <summary>
        /// Despite its folder-style name, this is a full file path ending in the image extension
        /// ".i.bytes".
        /// </summary>
        static readonly public string PATH_FOLDER_AUTO_SYNC                     = PATH_FOLDER_IMAGE_SYNC + "auto_sync.i.bytes";
        #endregion

    } // AssetPathControl

} // namespace com.quaretra.project.app.control
