/*
 * Loads the game's data: Open starts one coroutine that fetches the asset bundle description from
 * the server or its saved JSON copy, decrypts and parses each recognized table into a typed
 * Storage, runs each content controller's Open step in a fixed order, then downloads queued files
 * in batches of 100. The stages share one Progress value split into fixed ranges and report their
 * stage in State. A failing stage cancels the shared signal and sets State to Except. Storage
 * tasks read their inputs from one static parameter object that is filled before each iterator
 * first runs. Network loads wait until TryDownload clears IsRequireTryDownload.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Ext;
using Ext.Async;
using Ext.String;
using Ext.Unity3D.Cdn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DownloadPath = Ext.Unity3D.Cdn.WWWFile.DownloadPath;
using Result = Ext.Unity3D.Cdn.WWWFile.Result;
using TYPE = Ext.Unity3D.Cdn.WWWFile.TYPE;
using Location = Ext.Unity3D.Cdn.WWWFile.Location;
using com.quaretra.project.client;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view.modal;

/*핫픽스, 스트리밍에셋이나 다운받은 파일에서 최초 데이터를 불러오는 역할*/
namespace com.quaretra.project.app.control {
    /// <summary>
    /// All state is static, so only one open cycle exists at a time. Open always calls Close first,
    /// which removes the running coroutine, closes contents and storages and resets progress before
    /// a new run begins.
    /// </summary>
    public static class AssetControl {
        private const string CLASSNAME = "AssetControl";
        /// <summary>
        /// Tag passed to every Storage&lt;K, V&gt;.Open call in this class, including the empty
        /// opens done after a parse failure. CloseAssetStorages hands the same tag to
        /// DisposeMap.DisposeAllByTag.
        /// </summary>
        public const string DisposeTag = "Asset";

        private static int MusicDownloadCount;

        /// <summary>
        /// Progress of the storage task that is running now, on a 0..1 scale. OnOpenStorage reads
        /// it each frame to place overall progress inside that table's slice. One instance is
        /// reused for every table: OnOpenStorage calls Clear before each one, and each task calls
        /// Complete on every exit that is not a cancellation.
        /// </summary>
        public sealed class OnOpenStorageSubTaskHandle {
            public OnOpenStorageSubTaskHandle () {
                Clear ();
            }

            public bool IsDone { get; private set; }

            public float Progress { get; private set; }

            public void Clear () {
                IsDone = false;
                Progress = 0;
            }

            public void Complete () {
                IsDone = true;
                Progress = 1;
            }

            /// <summary>
            /// Progress only moves forward. After SetProgress(0.9f), a later SetProgress(0.7f)
            /// leaves it at 0.9. Only Clear lowers it again.
            /// </summary>
            public void SetProgress (float p) {
                if (Progress < p) {
                    Progress = p;
                }
            }
        }

        /// <summary>
        /// Inputs for the storage task about to run. OnOpenStorage keeps a single instance in
        /// OnOpenStorage_CurrentParseParam and overwrites its fields before advancing each task;
        /// the task copies them into locals on its first step, so later overwrites do not affect
        /// it.
        /// </summary>
        public sealed class OnOpenStorageParseDataParam {
            public CancellableSignal signal;
            public OnOpenStorageSubTaskHandle taskHandle;
            public string typenameFromServer;
            public string url;
            public string filePath;
            public string version;
            /// <summary>
            /// Holds an OnOpenStorageDefaultTaskParam or OnOpenStorageFromCacheTaskParam with the
            /// same K and V as the task that reads it. The task casts it back to its own generic
            /// type, so a mismatched pairing throws InvalidCastException at that cast.
            /// </summary>
            public object paramEx;
        }

        /// <summary>
        /// Value passed to the OpenStorageAsync callback. It is Except when parsing or converting
        /// the JSON threw, and Ok otherwise, including for null or empty text, which opens an empty
        /// storage.
        /// </summary>
        public enum OPEN_STORAGE_ASYNC_RESULT {
            Ok,
            Except,
        }

        /// <summary>
        /// One step of the contents stage. Returning false makes OnOpenContents call the same step
        /// again on the next frame instead of moving on, which lets a step wait for work that spans
        /// frames.
        /// </summary>
        private delegate bool OnOpenContentsCallback ();

        /// <summary>
        /// Carries one table's key selector into OnOpenStorageDefaultTask through the untyped
        /// paramEx field, since the task iterator itself takes no arguments.
        /// </summary>
        private sealed class OnOpenStorageDefaultTaskParam<K, V> where V : class {
            public Storage<K, V>.GetKeyCallback getKey;

            public OnOpenStorageDefaultTaskParam (Storage<K, V>.GetKeyCallback getKey) {
                this.getKey = getKey;
            }
        }

        /// <summary>
        /// Row filter applied to freshly downloaded rows before they are stored and cached. Rows
        /// for which it returns false are dropped from both.
        /// </summary>
        private delegate bool IsValidDataFunc <V> (V data) where V : class;

        /// <summary>
        /// Carries the key selector and the row filter into OnOpenStorageFromCacheTask, which
        /// passes both on to OnOpenStorageFromCache_Download when the cache cannot be used.
        /// </summary>
        private sealed class OnOpenStorageFromCacheTaskParam<K, V> where V : class {
            public Storage<K, V>.GetKeyCallback getKey;
            public IsValidDataFunc <V> validChecker;

            public OnOpenStorageFromCacheTaskParam (Storage<K, V>.GetKeyCallback getKey, IsValidDataFunc <V> validChecker) {
                this.getKey = getKey;
                this.validChecker = validChecker;
            }
        }

        /// <summary>
        /// Registration of one table: its local file path, the task iterator and the typed extra
        /// parameter. An iterator body does not run until its first MoveNext, so the task reads
        /// OnOpenStorage_CurrentParseParam only when OnOpenStorage starts it, after the fields have
        /// been set for that table. Each iterator can be run once.
        /// </summary>
        public sealed class OnOpenStorageParseData {
            public string filePath;
            public IEnumerator parseFunc;
            public object keepParamEx;

            public OnOpenStorageParseData (string filePath, IEnumerator parseFunc, object keepParamEx) {
                this.filePath = filePath;
                this.parseFunc = parseFunc;
                this.keepParamEx = keepParamEx;
            }
        }
        /// <summary>
        /// Pending download queue. It stays null until the first AddDownloadPath call, and null
        /// makes OnOpen skip the download stage. OnDownload removes nodes from the front as it
        /// handles them.
        /// </summary>
        private static LinkedList<DownloadPath> DownloadPathList = null;
        /// <summary>
        /// Null paths are ignored. Duplicates are appended as they are; OnDownload later passes a
        /// HashSet that is new for each batch to DownloadPath.CheckStatus along with the URL check.
        /// </summary>
        public static void AddDownloadPath(DownloadPath path) {
            if (null == path) {
                return;
            }
            if (null == DownloadPathList) {
                DownloadPathList = new LinkedList<DownloadPath>();
            }
            DownloadPathList.AddLast(path);
        }
        /// <summary>
        /// Sets the list back to null, not just empty, so the next OnOpen skips the download stage
        /// unless paths are added again.
        /// </summary>
        public static void ClearDownloadPaths() {
            if (null != DownloadPathList) {
                DownloadPathList.Clear();
                DownloadPathList = null;
            }
        }

        /// <summary>
        /// Stage reported by OnOpen. When a run stops early, Except or UpdatedClientVersion stays
        /// set. Only Close puts State back to None.
        /// </summary>
        public enum STATE {
            None = 0,
            Network,
            OpenStorage,
            OpenContents,
            Download,
            Done,
            Except,
            UpdatedClientVersion,
        };

        /// <summary>
        /// Handle of the OnOpen coroutine, used by Close to remove it. OnOpen clears it itself when
        /// it reaches Done, so Close then has nothing to remove.
        /// </summary>
        private static UnityEngine.Coroutine Co_ = null;

        /// <summary>
        /// Overall progress in 0..1. ProgressBegin_ and ProgressEnd_ bound the current stage's
        /// range, into which SetSubProgress maps a 0..1 fraction. Progress_ never goes above
        /// ProgressEnd_ because the fraction is clamped.
        /// </summary>
        private static float Progress_ = 0;
        private static float ProgressBegin_ = 0;
        private static float ProgressEnd_ = 0;
        /// <summary>
        /// Set by storage tasks when a table cannot be loaded or decrypted. It is checked only
        /// once, after all tables have run, so one bad table does not stop the remaining tables
        /// from loading before the signal is canceled.
        /// </summary>
        private static bool OpenStorageFailed = false;
        /// <summary>
        /// Cipher transforms created at the start of the storage stage and shared by every table
        /// task, both for reading downloads and for writing and reading the store cache. They are
        /// set back to null once the stage finishes without being canceled.
        /// </summary>
        private static ICryptoTransform OpenStorageEncryptTransform = null;
        private static ICryptoTransform OpenStorageDecryptTransform = null;
        /// <summary>
        /// The single parameter object described above. It is set before any task is started and is
        /// read by each task on its first step.
        /// </summary>
        private static OnOpenStorageParseDataParam OnOpenStorage_CurrentParseParam = null;

        /// <summary>
        /// Root folder for downloaded data under the app's document path, with a matching root
        /// under the temp path below. Uninstall deletes both roots recursively. Every folder
        /// constant ends with '/', so file names can be appended directly.
        /// </summary>
        public static readonly String PATH_FOLDER_DOCUMENT = UnityPath.DocumentPath + "/" + "ss" + "/";
        public static readonly String PATH_FOLDER_TEMP = UnityPath.TempPath + "/" + "ss" + "/";
        /// <summary>
        /// Folder of files shipped with the build. The soundfx and bgm folders below are built from
        /// it.
        /// </summary>
        public static readonly String PATH_FOLDER_BUILTIN = (Application.streamingAssetsPath).ToString () + '/';
        public static readonly String PATH_FOLDER_DATA = PATH_FOLDER_DOCUMENT + "data/";
        public static readonly String PATH_FOLDER_IMAGE = PATH_FOLDER_DOCUMENT + "image/";
        public static readonly String PATH_FOLDER_TEMP_DATA = PATH_FOLDER_TEMP + "data/";
        public static readonly String PATH_FOLDER_TEMP_IMAGE = PATH_FOLDER_TEMP + "image/";
        /// <summary>
        /// Saved JSON copy of the last AssetContext received in OnNetwork. It is read back when the
        /// server reply succeeds but carries no bundle.
        /// </summary>
        public static readonly String PATH_FILE_ASSETCONTEXT = PATH_FOLDER_DATA + "a" + ".json";
        public static readonly String PATH_FOLDER_DATA_STORE = PATH_FOLDER_DATA + "store" + "/";
        public static readonly String PATH_FOLDER_IMAGE_INTENSIFY = PATH_FOLDER_IMAGE + "intensify/";
        public static readonly String PATH_FOLDER_IMAGE_EMBLEM = PATH_FOLDER_IMAGE + "emblem/";
        public static readonly String PATH_FOLDER_IMAGE_STORE = PATH_FOLDER_IMAGE + "store/";
        public static readonly String PATH_FOLDER_IMAGE_LOCALE = PATH_FOLDER_IMAGE + "locale/";
        public static readonly String PATH_FILE_EMBLEM_TITLE = PATH_FOLDER_IMAGE_EMBLEM + "title" + ".i.bytes";
        public static readonly String PATH_FILE_EMBLEM_LOADING = PATH_FOLDER_IMAGE_EMBLEM + "loading" + ".csv";
        public static readonly String PATH_FOLDER_SEQ = PATH_FOLDER_DOCUMENT + "seq/";
        public static readonly String PATH_FOLDER_SOUND = PATH_FOLDER_DOCUMENT + "sound/";
        public static readonly String PATH_FOLDER_SOUND_PREVIEW = PATH_FOLDER_SOUND + "preview/";
        public static readonly String PATH_FOLDER_VIDEO = PATH_FOLDER_DOCUMENT + "video/";
        public static readonly String PATH_BUILTIN_SOUNDFX = PATH_FOLDER_BUILTIN + "soundfx/";
        public static readonly String PATH_BUILTIN_BGM = PATH_FOLDER_BUILTIN + "bgm/";
        /// <summary>
        /// File names without a folder. Several names resolve to the same file; for example
        /// SOUND_SELECT, SOUND_EASY, SOUND_NORMAL, SOUND_HARD and SOUND_POWERUP all resolve to
        /// "easy.a.bytes".
        /// </summary>
        public static readonly String SOUND_SELECT = "easy" + ".a.bytes";//select
        public static readonly String SOUND_CLOSE = "cancel" + ".a.bytes";//cancel
        public static readonly String SOUND_DECIDE = "decide" + ".a.bytes";//strenghen
        public static readonly String SOUND_CANCEL = "cancel" + ".a.bytes";//invalid
        public static readonly String SOUND_PAUSE = "cardselect" + ".a.bytes";//스테이지 시작시 딸깍?
        public static readonly String SOUND_RESUMEBEEP = "resumebeep" + ".a.bytes";
        public static readonly String SOUND_RAVE1 = "rave1" + ".a.bytes";
        public static readonly String SOUND_RAVE2 = "rave1" + ".a.bytes";
        public static readonly String SOUND_RAVE3 = "rave1" + ".a.bytes";
        public static readonly String SOUND_RAVE4 = "rave4" + ".a.bytes";
        public static readonly String SOUND_RAVE5 = "rave4" + ".a.bytes";
        public static readonly String SOUND_RAVEFAIL = "ravefail" + ".a.bytes";
        public static readonly String SOUND_GAMEOVER = "gameover" + ".a.bytes";
        public static readonly String SOUND_START = "start" + ".a.bytes";//현재 미사용
        public static readonly String SOUND_EASY = "easy" + ".a.bytes";
        public static readonly String SOUND_NORMAL = "easy" + ".a.bytes";
        public static readonly String SOUND_HARD = "easy" + ".a.bytes";
        public static readonly String SOUND_MISSION = "cardselect" + ".a.bytes";//스테이지 시작시 딸깍2
        public static readonly String SOUND_LOADINGCHEER = "loadingcheer" + ".a.bytes";
        public static readonly String SOUND_RESULTCHEER = "resultcheer" + ".a.bytes";
        public static readonly String SOUND_RESULTSCORE2S = "resultscore2s" + ".a.bytes";
        public static readonly String SOUND_EXCELLENT = "excellent" + ".a.bytes";//미사용
        public static readonly String SOUND_MISSIONFAILED = "missionfailed" + ".a.bytes";//미사용
        public static readonly String SOUND_NEWRECORD = "bonus" + ".a.bytes";
        public static readonly String SOUND_EQUIP = "equip" + ".a.bytes";//Approve
        public static readonly String SOUND_UNEQUIP = "cancel" + ".a.bytes";//invalid
        public static readonly String SOUND_CARDSELECT = "cardselect" + ".a.bytes";
        public static readonly String SOUND_SLIDEGROUPLIST = "slidegrouplist" + ".a.bytes";
        public static readonly String SOUND_OPENNORMAL = "opennormal" + ".a.bytes";
        public static readonly String SOUND_OPENPREMIUM = "openpremium" + ".a.bytes";
        public static readonly String SOUND_RECIVEWIND = "recivewind" + ".a.bytes";
        public static readonly String SOUND_CARDRECIEVE = "cardreceive" + ".a.bytes";
        public static readonly String SOUND_POWERUP = "easy" + ".a.bytes";
        public static readonly String SOUND_POWERUPSUCCESS = "powerupsuccess" + ".a.bytes";
        public static readonly String SOUND_POWERUPFAIL = "powerupfail" + ".a.bytes";
        public static readonly String SOUND_STAR = "cardreceive" + ".a.bytes";
        public static readonly String SOUND_BOUNS = "bonus" + ".a.bytes";
        
        /// <summary>
        /// Background music file names, also without a folder.
        /// </summary>
        public static readonly String BGM_MAIN = "bgm_main" + ".a.bytes";
        public static readonly String BGM_RESULT = "bgm_result" + ".a.bytes";
        public static readonly String BGM_SHOP = "bgm_shop" + ".a.bytes";
        public static readonly String BGM_INVENTORY = "bgm_cardlist" + ".a.bytes";

        public static readonly String SOUND_CHANGE_THEME = "change_theme" + ".a.bytes";

        private static StringBuilder sbMusicRank = new StringBuilder(PATH_FOLDER_TEMP_DATA, 1024);

        /// <summary>
        /// True from Open until Close. Signals returned by DownloadMusic and DownloadFile are built
        /// with a check that reports true once this turns false.
        /// </summary>
        public static bool IsOpened {
            get;
            private set;
        }

        /// <summary>
        /// Overall 0..1 value for a loading display. SetSubProgress only ever raises it, and each
        /// new range starts where the previous one ended. Close resets it to 0.
        /// </summary>
        public static float Progress {
            get {
                return Progress_;
            }
        }

        public static STATE State {
            get;
            set;
        }

        /// <summary>
        /// While this is true, any step that needs the network sets IsDownloading and waits frame
        /// by frame until TryDownload clears it. Open(false) lets those steps proceed at once.
        /// </summary>
        public static bool IsRequireTryDownload {
            get;
            private set;
        }

        /// <summary>
        /// Turns true the first time a step reaches a network load or a wait for one, and is reset
        /// only by Open. Callers can read it to learn that this cycle needed a download.
        /// </summary>
        public static bool IsDownloading {
            get;
            private set;
        }

        /// <summary>
        /// Read from the bundle's "CdnAddress" entry during the storage stage. That entry is then
        /// removed so it is not counted as a table. A fixed placeholder is used when the entry is
        /// missing.
        /// </summary>
        public static string CdnAddress {
            get;
            private set;
        }

        /// <summary>
        /// Calling Close first makes Open safe to repeat: the previous coroutine is removed and all
        /// contents and storages are closed before the new run starts. Each run gets a fresh
        /// CancellableSignal, so a cancellation from an earlier run does not carry over.
        /// </summary>
        public static void Open (bool requireTryDownload) {
            Close();
            IsOpened = true;
            IsRequireTryDownload = requireTryDownload;
            IsDownloading = false;
            // Installs a checker that accepts every WWW response as the default for network
            // locations.
            Location.NetDefaultValidChecker = WWWValidChecker;
            Co_ = CoroutineTaskManager.AddTask (OnOpen (new CancellableSignal ()));
        }

        /// <summary>
        /// The teardown runs only while open, but State is reset to None on every call, so Close
        /// also clears an Except or UpdatedClientVersion state left by a stopped run. Content
        /// controllers are closed before the storages they read are disposed.
        /// </summary>
        public static void Close () {
            if (IsOpened) {
                IsOpened = false;
                if (null != Co_) {
                    CoroutineTaskManager.RemoveTask (Co_);
                    Co_ = null;
                }
                ClearDownloadPaths();
                CloseAssetContents ();
                CloseAssetStorages ();
                Progress_ = 0;
                ProgressBegin_ = 0;
                ProgressEnd_ = 0;
                Bundle = null;
                OpenStorageFailed = false;
                DownloadPath.ClearShared ();
            }
            State = STATE.None;
        }
        

        /// <summary>
        /// Server description of the data tables. Its context maps a type name to the file URL and
        /// version for that table, plus a "CdnAddress" entry that the storage stage takes out.
        /// </summary>
        public static AssetContext Bundle {
            get;
            set;
        }

        public static bool DownloadUrlChecker(string url) {
            if (string.IsNullOrEmpty(url)) {
                return false;
            }

            int index = url.IndexOf(':');
            if (-1 == index) {
                return false;
            }

            string protocol = url.Substring(0, index).ToLower();
            return (0 == protocol.IndexOf("http") || 0 == protocol.IndexOf("ftp"));
        }

        /// <summary>
        /// Accepts every response. Open installs it as Location.NetDefaultValidChecker.
        /// </summary>
        public static bool WWWValidChecker(WWW www){
            return true;
        }

        /// <summary>
        /// Starts a new stage range at the previous end, and snaps Progress_ up to that point.
        /// Example: with the end at 0.01, SetProgressRange(0.3667f) makes Progress_ and the begin
        /// 0.01 and the end 0.3667, whatever fraction of the last stage had been reported.
        /// </summary>
        private static void SetProgressRange (float end) {
            ProgressBegin_ = Progress_ = ProgressEnd_;
            ProgressEnd_ = end;
        }

        /// <summary>
        /// Maps a fraction t onto the current range and only ever raises Progress_. Example: with
        /// the range 0.3667..0.4, t = 0.5 gives 0.3667 + 0.0333 * 0.5 = 0.38335; a later t = 0.2 is
        /// ignored; t above 1 is clamped to the range end.
        /// </summary>
        private static void SetSubProgress (float t) {
            float sum = ProgressBegin_ + (ProgressEnd_ - ProgressBegin_) * Mathf.Clamp01 (t);
            if (Progress_ < sum) {
                Progress_ = sum;
            }
        }
        
        /// <summary>
        /// Runs the stages in sequence by driving each sub-iterator by hand. It forwards every
        /// yielded value and checks cancellation after each step, so a cancel from any stage ends
        /// the whole run with State left as that stage set it. Ranges: network up to 0.01, storage
        /// up to 0.3667, contents up to 0.4, downloads up to 1.
        /// </summary>
        private static IEnumerator OnOpen(CancellableSignal signal) {
            SetProgressRange(0.01f);
    
            State = STATE.Network;
            IEnumerator it_network = OnNetwork(signal);
            while (true) {
                if (!it_network.MoveNext())
                    break;

                yield return it_network.Current;
                if (CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
            }
            // One extra frame between stages. The cancellation check after it catches a cancel
            // made in a sub-stage's last step, such as OnNetwork failing to read the saved bundle,
            // which cancels without yielding again.
            yield return 0;
            if (CancellableSignal.IsCanceled(signal)) {
                yield break;
            }

            SetProgressRange(0.3667f);

            // The storage stage needs Bundle to be set, which OnNetwork guarantees whenever it did
            // not cancel.
            State = STATE.OpenStorage;
            using (Rijndael rij = Rijndael.Create()) {
                IEnumerator it_openStorage = OnOpenStorage(signal);
                while (true) {
                    if (!it_openStorage.MoveNext())
                        break;

                    yield return it_openStorage.Current;
                    if (CancellableSignal.IsCanceled(signal)) {
                        yield break;
                    }
                }
                yield return 0;
                if (CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
            }

            SetProgressRange(0.4f);

            // The contents stage reads the storages filled above; its first step reads
            // GameConfigData from storage.
            State = STATE.OpenContents;
            IEnumerator it_openContents = OnOpenContents(signal);
            while (true) {
                if (!it_openContents.MoveNext())
                    break;

                yield return it_openContents.Current;
                if (CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
            }
            yield return 0;
            if (CancellableSignal.IsCanceled(signal)) {
                yield break;
            }

            // The downloads are split into batches of 100, and each batch gets an equal share of
            // what remains. Example: 250 paths with Progress at 0.4 give rate 0.4, remain 0.6 and
            // a step of 0.24. The first batch ends at 0.64, the second at 0.88, and the third,
            // with 50 paths left, ends at 1.
            if (null != DownloadPathList) {
                int count = DownloadPathList.Count;
                const int subCount = 100;
                float rate = (float)subCount / (float)count;
                float progress = Progress;
                float remain = 1 - progress;
                float rateByRemain = rate * remain;

                State = STATE.Download;
                // Each OnDownload call removes up to subCount nodes from the front of the list, so
                // the loop ends once the list is empty. An empty, non-null list skips the loop
                // entirely.
                while (0 < DownloadPathList.Count) {
                    // The last batch always ends the range at 1, so rounding in the step cannot
                    // leave the bar short.
                    if (DownloadPathList.Count <= subCount) {
                        progress = 1;
                    }
                    else {
                        progress = Mathf.Clamp01 (progress + rateByRemain);
                    }
                    SetProgressRange (progress);

                    IEnumerator it_download = OnDownload (signal, subCount);
                    while (true) {
                        if (!it_download.MoveNext())
                            break;

                        yield return it_download.Current;
                        if (CancellableSignal.IsCanceled (signal)) {
                            yield break;
                        }
                    }
                }

                // Sets the list back to null so a later run does not see an empty list and go
                // through the download stage for nothing.
                ClearDownloadPaths ();
            }
            else {
                // Without a download list, the final range runs from the contents end of 0.4
                // straight to 1.
                SetProgressRange(1);
            }

            // Smooths the remaining progress over 15 to 30 frames, fewer when more is already
            // done. Example: at Progress 0.6, Lerp(30, 15, 0.6) = 21 frames with dt = 1/21. Since
            // SetSubProgress only raises progress, the early frames may show no change.
            if (ProgressEnd_ > Progress) {
                int lastFrameCount = (int)Mathf.Lerp (30, 15, Progress);
                float dt = 1f / lastFrameCount;
                for (int i = 0; lastFrameCount > i; ++i) {
                    SetSubProgress (dt * i);
                    yield return 0;
                    if (CancellableSignal.IsCanceled (signal)) {
                        yield break;
                    }
                }
            }
            SetSubProgress (1);
            yield return 0;
            if (CancellableSignal.IsCanceled (signal)) {
                yield break;
            }

            // Recorded only after every stage has finished without cancellation, so IsUpdating
            // keeps reporting true after a failed or canceled run.
            InstalledAssetVersion = com.quaretra.project.client.Client.assetVersion;

            State = STATE.Done;
            Co_ = null;
        }
        
        /// <summary>
        /// Asks the server for the bundle and waits for the reply. On success the bundle is stored
        /// and saved as JSON to PATH_FILE_ASSETCONTEXT. When the reply succeeds without a bundle,
        /// the saved copy is loaded instead. A failed reply, a failed save or a failed load cancels
        /// the signal and sets State to Except.
        /// </summary>
        private static IEnumerator OnNetwork (CancellableSignal signal) {
            bool isWait = true;
            com.quaretra.project.client.command.Platform.checkAssetBundle ((com.quaretra.project.client.Client.NetworkHandler handle, com.quaretra.project.client.model.asset.AssetContext bundle) => {
                if (handle.isSucceed) {
                    // isWait is cleared only on success. On failure the signal is canceled
                    // instead, which also ends the wait loop below.
                    isWait = false;
                    Bundle = bundle;
                    if (null != bundle) {
                        string jsonText = null;
                        try {
                            jsonText = JsonConvert.SerializeObject (bundle);
                        }
                        catch (Exception e) {
                            Debug.LogError (e);
                        }
                        // A failed write of the saved copy stops the run, even though Bundle is
                        // already set from the reply.
                        try {
                            FileControl.WriteAllText (PATH_FILE_ASSETCONTEXT, jsonText);
                        }
                        catch (Exception e) {
							Debug.LogWarning(PATH_FILE_ASSETCONTEXT);
							Debug.LogWarning(jsonText);
                            Debug.LogError (e);
                            CancellableSignal.Cancel (signal);
                            State = STATE.Except;
                            return false;
                        }
                    }
                    return true;
                }
                CancellableSignal.Cancel (signal);
                State = STATE.Except;
                return false;
            }, -1);
            while (isWait) {
                yield return 0;
                if (CancellableSignal.IsCanceled (signal)) {
                    yield break;
                }
            }

            // Bundle is still null only when the reply succeeded without a bundle. The saved JSON
            // from an earlier run is then used; if it is missing or unreadable,
            // Client.assetVersion is reset to 0 before canceling.
            if (null == Bundle) {
                try {
                    Bundle = JsonConvert.DeserializeObject<AssetContext> (FileControl.ReadAllText (PATH_FILE_ASSETCONTEXT));
                }
                catch (Exception e) {
                    Debug.LogWarning ("LOAD_ASSET_CONTEXT_FROM_FILECONTROL_FAILED:" + e);
                    com.quaretra.project.client.Client.assetVersion = 0;
                    CancellableSignal.Cancel (signal);
                    State = STATE.Except;
                }
            }
        }

        /// <summary>
        /// Calling OnOpenStorageDefaultTask&lt;K, V&gt;() here only creates the iterator; nothing
        /// in its body runs yet. Dictionary.Add throws ArgumentException if typenameFromServer is
        /// already registered.
        /// </summary>
        private static void PutParseData<K, V> (Dictionary<string, OnOpenStorageParseData> parseMap, string typenameFromServer, string filePath, Storage<K, V>.GetKeyCallback getKey) where V : class {
            parseMap.Add (typenameFromServer, new OnOpenStorageParseData (filePath, OnOpenStorageDefaultTask<K, V>(), new OnOpenStorageDefaultTaskParam<K, V> (getKey)));
        }

        /// <summary>
        /// Same as PutParseData, but the table goes through the store cache, with a row filter
        /// applied to fresh downloads.
        /// </summary>
        private static void PutParseData_Cached<K, V> (Dictionary<string, OnOpenStorageParseData> parseMap, string typenameFromServer, string filePath, Storage<K, V>.GetKeyCallback getKey, IsValidDataFunc <V> validChecker) where V : class {
            parseMap.Add (typenameFromServer, new OnOpenStorageParseData (filePath, OnOpenStorageFromCacheTask<K, V>(), new OnOpenStorageFromCacheTaskParam<K, V> (getKey, validChecker)));
        }

        /// <summary>
        /// Builds the map from server type name to table task, then walks the bundle's context
        /// entries. For each entry with a registered task, it fills the shared parameter object and
        /// runs the task to the end, mapping the task's own progress into that entry's slice.
        /// Entries without a registered task are skipped.
        /// </summary>
        private static IEnumerator OnOpenStorage (CancellableSignal signal) {
            Dictionary<string, OnOpenStorageParseData> parseMap = new Dictionary<string, OnOpenStorageParseData> (64);
            // Map keys must equal the keys of Bundle.context exactly. Most tables use their V type
            // name, and the lambda picks each row's storage key: code for short keys, code32 for
            // int keys.
            PutParseData<short, ComebackAttendanceData> (parseMap, typeof (ComebackAttendanceData).Name, AssetPathControl.PATH_FILE_ASSET_COMEBACK_ATTENDANCE, (v) => v.code);
            PutParseData<short, GameConfigData> (parseMap, typeof (GameConfigData).Name, AssetPathControl.PATH_FILE_ASSET_GAME_CONFIG, (v) => v.code);
            PutParseData<short, LanguageData> (parseMap, typeof (LanguageData).Name, AssetPathControl.PATH_FILE_ASSET_LANGUAGE, (v) => v.code);
            PutParseData<int, LocaleData> (parseMap, typeof (LocaleData).Name, AssetPathControl.PATH_FILE_ASSET_LOCALE, (v) => v.code32);
            PutParseData<int, LocalePopupData> (parseMap, typeof (LocalePopupData).Name, AssetPathControl.PATH_FILE_ASSET_LOCALE_POPUP, (v) => v.code32);
            PutParseData<short, ThemeData> (parseMap, typeof (ThemeData).Name, AssetPathControl.PATH_FILE_ASSET_THEME, (v) => v.code);
            PutParseData<short, ThemeTypeData> (parseMap, typeof (ThemeTypeData).Name, AssetPathControl.PATH_FILE_ASSET_THEME_TYPE, (v) => v.code);
            PutParseData<short, ArtistData> (parseMap, typeof (ArtistData).Name, AssetPathControl.PATH_FILE_ASSET_ARTIST, (v) => v.code);
            PutParseData<short, GroupData> (parseMap, typeof (GroupData).Name, AssetPathControl.PATH_FILE_ASSET_GROUP, (v) => v.code);
            PutParseData<short, MusicData> (parseMap, typeof (MusicData).Name, AssetPathControl.PATH_FILE_ASSET_MUSIC, (v) => v.code);
            PutParseData<short, CardGradeBonusData> (parseMap, typeof (CardGradeBonusData).Name, AssetPathControl.PATH_FILE_ASSET_CARD_GRADE_BONUS, (v) => v.code);
            PutParseData<short, CardBalanceData> (parseMap, typeof (CardBalanceData).Name, AssetPathControl.PATH_FILE_ASSET_CARD_BALANCE, (v) => v.code);
            PutParseData<short, CardData> (parseMap, typeof (CardData).Name, AssetPathControl.PATH_FILE_ASSET_CARD, (v) => v.code);
            PutParseData<short, CardSellData> (parseMap, typeof (CardSellData).Name, AssetPathControl.PATH_FILE_ASSET_CARD_SELL, (v) => v.code);
            PutParseData<short, CardIntensifyData> (parseMap, typeof (CardIntensifyData).Name, AssetPathControl.PATH_FILE_ASSET_CARD_INTENSIFY, (v) => v.code);
            PutParseData<int, SelectCardData> (parseMap, typeof (SelectCardData).Name, AssetPathControl.PATH_FILE_ASSET_SELECT_CARD, (v) => v.code32);
            PutParseData<short, NewsData> (parseMap, typeof (NewsData).Name, AssetPathControl.PATH_FILE_ASSET_NEWS, (v) => v.code);
            PutParseData<short, ExtraResourceData> (parseMap, typeof (ExtraResourceData).Name, AssetPathControl.PATH_FILE_ASSET_EXTRA_RESOURCE, (v) => v.code);
            PutParseData<short, CommonData> (parseMap, typeof (CommonData).Name, AssetPathControl.PATH_FILE_ASSET_COMMON, (v) => v.code);
            PutParseData<short, InputCharRangeData> (parseMap, typeof (InputCharRangeData).Name, AssetPathControl.PATH_FILE_ASSET_INPUT_CHAR_RANGE, (v) => v.code);
            PutParseData<short, HiddenGameData> (parseMap, typeof (HiddenGameData).Name, AssetPathControl.PATH_FILE_ASSET_HIDDEN_GAME, (v) => v.code);
            PutParseData<short, LeagueWeeklyInfoData> (parseMap, typeof (LeagueWeeklyInfoData).Name, AssetPathControl.PATH_FILE_ASSET_LEAGUE_WEEKLY_INFO, (v) => v.code);
            PutParseData<short, LeagueWeeklyRewardData> (parseMap, typeof (LeagueWeeklyRewardData).Name, AssetPathControl.PATH_FILE_ASSET_LEAGUE_WEEKLY_REWARD, (v) => v.code);
            PutParseData<short, FenmevanStageRewardData> (parseMap, typeof (FenmevanStageRewardData).Name, AssetPathControl.PATH_FILE_ASSET_SUPERSTAR_LEAGUE_REWARD, (v) => v.code);
            PutParseData<short, NpcData> (parseMap, typeof (NpcData).Name, AssetPathControl.PATH_FILE_ASSET_NPC, (v) => v.code);
            PutParseData<short, AttendanceData> (parseMap, typeof (AttendanceData).Name, AssetPathControl.PATH_FILE_ASSET_ATTENDANCE, (v) => v.code);
            PutParseData<short, AttendanceConsecutiveData> (parseMap, typeof (AttendanceConsecutiveData).Name, AssetPathControl.PATH_FILE_ASSET_ATTENDANCE_CONSECUTIVE, (v) => v.code);
            PutParseData<short, CardStoreData> (parseMap, typeof (CardStoreData).Name, AssetPathControl.PATH_FILE_ASSET_CARD_STORE, (v) => v.code);
            PutParseData<short, CardInvenExpandStoreData> (parseMap, typeof (CardInvenExpandStoreData).Name, AssetPathControl.PATH_FILE_ASSET_CARD_INVEN_EXPAND_STORE, (v) => v.code);
            PutParseData<short, HeadphoneStoreData> (parseMap, typeof (HeadphoneStoreData).Name, AssetPathControl.PATH_FILE_ASSET_HEADPHONE_STORE, (v) => v.code);
            PutParseData<short, RhythmPointStoreData> (parseMap, typeof (RhythmPointStoreData).Name, AssetPathControl.PATH_FILE_ASSET_RHYTHMPOINT_STORE, (v) => v.code);
            PutParseData<short, RecommendStoreData> (parseMap, typeof (RecommendStoreData).Name, AssetPathControl.PATH_FILE_ASSET_RECOMMEND_STORE, (v) => v.code);
            PutParseData<short, IntensifyEventData> (parseMap, typeof (IntensifyEventData).Name, AssetPathControl.PATH_FILE_ASSET_INTENSIFY_EVENT_DATA, (v) => v.code);
            PutParseData<short, CashPurchaseEventData> (parseMap, typeof (CashPurchaseEventData).Name, AssetPathControl.PATH_FILE_ASSET_CASH_PUREVENT_DATA, (v) => v.code);
            PutParseData<short, UpdateNoticeData> (parseMap, typeof (UpdateNoticeData).Name, AssetPathControl.PATH_FILE_ASSET_UPDATE_NOTICE_DATA, (v) => v.code);
            PutParseData<short, WordFilterData> (parseMap, typeof (WordFilterData).Name, AssetPathControl.PATH_FILE_ASSET_WORD_FILTER_DATA, (v) => v.code);
            //custom protocol
            PutParseData<short, SpecialStoreData> (parseMap, "PopupStoreData", AssetPathControl.PATH_FILE_ASSET_SPECIAL_STORE, (v) => v.code);
            PutParseData<short, ExtraNewsData> (parseMap, typeof (ExtraNewsData).Name, AssetPathControl.PATH_FILE_ASSET_EXTRA_NEWS, (v) => v.code);
            // Two registrations use a server name that differs from their V type: SpecialStoreData
            // rows come from the "PopupStoreData" entry, and FenmevanCoinStoreData rows from the
            // "SpecialStoreData" entry.
            PutParseData<short, FenmevanCoinStoreData> (parseMap, "SpecialStoreData", AssetPathControl.PATH_FILE_ASSET_DALCOMCOIN_STORE, (v) => v.code);
            // Only diamond store rows go through the store cache, and only rows whose targetDevice
            // equals VersionControl.TargetDevice are kept.
            PutParseData_Cached<short, DiamondStoreData> (parseMap, typeof (DiamondStoreData).Name, AssetPathControl.PATH_FILE_ASSET_DIAMOND_STORE, (v) => v.code, 
                (DiamondStoreData v) => {
                    return (v.targetDevice == VersionControl.TargetDevice);
            });

            // One parameter object and one task handle are reused for every table.
            // OpenStorageFailed is reset here so a failure from an earlier run does not count.
            OnOpenStorageParseDataParam param = OnOpenStorage_CurrentParseParam = new OnOpenStorageParseDataParam ();
            param.taskHandle = new OnOpenStorageSubTaskHandle ();
            OpenStorageFailed = false;
            OpenStorageEncryptTransform = CipherSimple.createEncryptor ();
            OpenStorageDecryptTransform = CipherSimple.createDecryptor ();

            {
                // The CDN entry is taken out before Count is read below, so it gets no progress
                // slice.
                AssetContext.Context cdnAddressCtx;
                if (Bundle.context.TryGetValue ("CdnAddress", out cdnAddressCtx)) {
                    CdnAddress = cdnAddressCtx.file;
                    Bundle.context.Remove ("CdnAddress");
                }
                else {
                    Debug.LogWarning ("CDN_ADDRESS_NOT_FOUND!");
                    CdnAddress = "http://www.cdn_address_notfound.com/";
                }
            }

            // Each context entry gets an equal slice of the stage. Example: 40 entries give
            // progressDelta 0.025, so the fourth table with its task at 0.5 reports 3 * 0.025 +
            // 0.0125 = 0.0875 of the stage.
            int count = Bundle.context.Count;
            float progress = 0;
            float progressDelta = 1 / (float)count;
            foreach (KeyValuePair<string, AssetContext.Context> pair in Bundle.context) {
                AssetContext.Context context = pair.Value;
                string typenameFromServer = pair.Key;

                OnOpenStorageParseData parseData;
                // Server entries with no registered task are skipped, and their slices are filled
                // by the SetSubProgress(1) after the loop.
                if (parseMap.TryGetValue (typenameFromServer, out parseData)) {
                    // Removing the registration means each type name can run its task at most once
                    // per run.
                    parseMap.Remove (typenameFromServer);

                    // The fields must be set before the first MoveNext, because that is when the
                    // task copies them out of OnOpenStorage_CurrentParseParam.
                    param.signal = signal;
                    param.taskHandle.Clear ();
                    param.typenameFromServer = typenameFromServer;
                    param.url = context.file;
                    param.filePath = parseData.filePath;
                    param.version = context.version.ToString ();
                    param.paramEx = parseData.keepParamEx;

                    IEnumerator parseIt = parseData.parseFunc;
                    while (true) {
                        if (!parseIt.MoveNext())
                            break;

                        SetSubProgress (progress + progressDelta * param.taskHandle.Progress);//한 프레임 늦은 1타임 출력을 방지하기 위해 위치바꿈
                        yield return parseIt.Current;
                        if (CancellableSignal.IsCanceled (signal)) {
                            yield break;
                        }
                    }

                    // The slice is advanced whether the task loaded its table, opened it empty or
                    // flagged a failure.
                    progress += progressDelta;
                }
            }

            // Fills the slices of skipped entries so the stage ends exactly at its range end.
            SetSubProgress (1);
            yield return 0;
            if (CancellableSignal.IsCanceled (signal)) {
                yield break;
            }

            // Reached only when the stage was not canceled; a canceled run leaves the transforms
            // set until the next storage stage replaces them.
            OpenStorageEncryptTransform = null;
            OpenStorageDecryptTransform = null;

            // A table that failed to load or decrypt stops the run here, after all the other
            // tables have loaded.
            if (OpenStorageFailed) {//OpenStorage가 실패했을때
                CancellableSignal.Cancel (signal);
                State = STATE.Except;
            }
        }

        /// <summary>
        /// Loads one table. It waits for TryDownload if the versioned file is not on disk, loads it
        /// from file or the URL, decrypts it as UTF-8 text, parses a JSON array into V[] and opens
        /// Storage&lt;K, V&gt; with it. Progress goes from 0 to 0.5 during loading, then 0.7, 0.9
        /// and 1.
        /// </summary>
        private static IEnumerator OnOpenStorageDefaultTask<K, V>() where V : class {
            OnOpenStorageParseDataParam param = OnOpenStorage_CurrentParseParam;
            CancellableSignal signal = param.signal;
            OnOpenStorageSubTaskHandle taskHandle = param.taskHandle;
            string typenameFromServer = param.typenameFromServer;
            string url = param.url;
            string filePath = param.filePath;
            string version = param.version;
            OnOpenStorageDefaultTaskParam<K, V> paramEx = (OnOpenStorageDefaultTaskParam<K, V>)param.paramEx;
            Storage<K, V>.GetKeyCallback getKey = paramEx.getKey;

            // A file already on disk at this version loads without waiting for TryDownload.
            if (!WWWFile.FileExists(filePath, version)) {
                IsDownloading = true;
                while (IsRequireTryDownload) {
                    yield return 0;
                    if (CancellableSignal.IsCanceled (signal)) {
                        yield break;
                    }
                }
            }

            Result ret = WWWFile.LoadFrom_File_or_Location(
                TYPE.BYTES,
                filePath,
                version,
                WWWFile.Location.CreateNet(url, (null == version)),
                48, WWWFile.ORDER.MERGE, null);

            // The load reports 0..1, which covers only the first half of this task's progress.
            while (!ret.Value.IsDone) {
                taskHandle.SetProgress (ret.Value.Progress * 0.5f);
                yield return 0;
                if (CancellableSignal.IsCanceled (signal)) {
                    yield break;
                }
            }

            if (ret.Value.IsSucceed) {
                // A successful load with no bytes opens nothing and simply completes.
                if (null != ret.Value.Bytes) {
                    string jsonText = null;
                    try {
                        // A decrypt failure flags OpenStorageFailed, leaves jsonText null and
                        // falls through to Complete, so the storage is not opened at all.
                        jsonText = CipherSimple.decrypt (ret.Value.Utf8, OpenStorageDecryptTransform);
                    }
                    catch (Exception e) {
                        Debug.LogWarning (typenameFromServer + "_DECRIPT_EXCEPT:" + e);
                        OpenStorageFailed = true;
                    }
                    if (null != jsonText) {
                        //JSON && GetData
                        JArray jarr = null;
                        // A JSON or conversion failure does not flag the stage; it opens the
                        // storage empty so lookups find no rows, and ends the task early.
                        try {
                            jarr = JArray.Parse(jsonText);
                        }
                        catch (Exception e) {
                            Debug.LogWarning ("OPEN_ASSET_EXCEPT#A:" + e);
                            Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete ();
                            yield break;
                        }
                        taskHandle.SetProgress (0.7f);
                        yield return 0;
                        if (CancellableSignal.IsCanceled (signal)) {
                            yield break;
                        }
                        V[] array = null;
                        try {
                            array = jarr.ToObject <V[]>();
                        }
                        catch (Exception e) {
                            Debug.LogWarning ("OPEN_ASSET_EXCEPT#B:" + e);
                            Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete ();
                            yield break;
                        }
                        taskHandle.SetProgress (0.9f);
                        yield return 0;
                        if (CancellableSignal.IsCanceled (signal)) {
                            yield break;
                        }
                        try {
                            Storage<K, V>.Open(array, getKey, DisposeTag);
                        }
                        catch (Exception e) {
                            Debug.LogWarning ("OPEN_ASSET_EXCEPT#C:" + e);
                            Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete ();
                            yield break;
                        }
                    }
                }
            }
            else {
                // A failed load flags OpenStorageFailed, which stops the run once all tables have
                // been tried.
                Debug.LogWarning ("LOAD_ASSET_DATA_FAILED:EXCEPT:" + ret.Value.Except + ", ERR:" + ret.Value.Error + ", URL:" + url + ", FILE:" + filePath);
                OpenStorageFailed = true;
            }

            taskHandle.Complete ();
        }

        /// <summary>
        /// Loads one table through the store cache. If the version recorded for filePath equals the
        /// server version and the cache file exists, the cache is decrypted and opened without any
        /// network step, with progress 0.3, 0.4 and 1. Otherwise it falls back to
        /// OnOpenStorageFromCache_Download.
        /// </summary>
        private static IEnumerator OnOpenStorageFromCacheTask<K, V>() where V : class {
            OnOpenStorageParseDataParam param = OnOpenStorage_CurrentParseParam;
            CancellableSignal signal = param.signal;
            OnOpenStorageSubTaskHandle taskHandle = param.taskHandle;
            string typenameFromServer = param.typenameFromServer;
            string url = param.url;
            string filePath = param.filePath;
            string version = param.version;
            OnOpenStorageFromCacheTaskParam<K, V> paramEx = (OnOpenStorageFromCacheTaskParam<K, V>)param.paramEx;
            Storage<K, V>.GetKeyCallback getKey = paramEx.getKey;
            IsValidDataFunc <V> validChecker = paramEx.validChecker;

            // The cache sits in a per-device folder and keeps the data file's name. Example:
            // filePath ".../diamond.json" with TargetDevice "X" gives PATH_FOLDER_DATA_STORE +
            // "X/diamond.json".
            string cachePath = string.Format ("{0}{1}/{2}", PATH_FOLDER_DATA_STORE, VersionControl.TargetDevice, Path.GetFileName (filePath));

            string oldVersion = WWWFile.ReadVersion (WWWFile.MakeVersionPath (filePath));
            // A null stored version, a different version or a missing cache file all go to the
            // download path.
            if (null != oldVersion && oldVersion == version && File.Exists (cachePath)) {
                string bakedValue = null;
                try {
                    bakedValue = File.ReadAllText (cachePath);
                }
                catch (Exception e) {
                    Debug.LogWarning (typenameFromServer + "_LOAD_FROM_CACHE_EXCEPT#1:" + e);
                }
                // A read or decrypt failure of the cache is only logged, and the code falls
                // through to a fresh download. A JSON failure opens an empty storage instead.
                if (null != bakedValue) {
                    string jsonText = null;

                    try {
                        jsonText = CipherSimple.decrypt (bakedValue, OpenStorageDecryptTransform);
                    }
                    catch (Exception e) {
                        Debug.LogWarning (typenameFromServer + "_LOAD_FROM_CACHE_EXCEPT#2:" + e);
                    }
                    if (null != jsonText) {
                        //JSON && GetData
                        JArray jarr = null;
                        try {
                            jarr = JArray.Parse(jsonText);
                        }
                        catch (Exception e) {
                            Debug.LogWarning ("OPEN_ASSET_FROM_CACHE_EXCEPT#A:" + e);
                            Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete ();
                            yield break;
                        }
                        taskHandle.SetProgress (0.3f);
                        yield return 0;
                        if (CancellableSignal.IsCanceled (signal)) {
                            yield break;
                        }
                        V[] array = null;
                        try {
                            array = jarr.ToObject <V[]>();
                        }
                        catch (Exception e) {
                            Debug.LogWarning ("OPEN_ASSET_FROM_CACHE_EXCEPT#B:" + e);
                            Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete ();
                            yield break;
                        }
                        taskHandle.SetProgress (0.4f);
                        yield return 0;
                        if (CancellableSignal.IsCanceled (signal)) {
                            yield break;
                        }
                        try {
                            Storage<K, V>.Open(array, getKey, DisposeTag);
                        }
                        catch (Exception e) {
                            Debug.LogWarning ("OPEN_ASSET_FROM_CACHE_EXCEPT#C:" + e);
                            Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete ();
                            yield break;
                        }
                        taskHandle.Complete ();
                        yield break;
                    }
                }
            }

            IEnumerator it_OnOpenStorageFromCache_Download = OnOpenStorageFromCache_Download<K, V>(signal, taskHandle, cachePath, typenameFromServer, url, filePath, version, getKey, validChecker);
            while (true) {
                if (!it_OnOpenStorageFromCache_Download.MoveNext())
                    break;

                yield return it_OnOpenStorageFromCache_Download.Current;
                if (CancellableSignal.IsCanceled (signal)) {
                    yield break;
                }
            }
            taskHandle.Complete ();
        }

        /// <summary>
        /// Downloads one cached table: it creates the cache folder, always waits for TryDownload,
        /// loads the data, decrypts and parses it, keeps only rows that validChecker accepts, opens
        /// the storage and writes the filtered rows back encrypted to cachePath for the next run.
        /// </summary>
        private static IEnumerator OnOpenStorageFromCache_Download<K, V>(CancellableSignal signal, 
            OnOpenStorageSubTaskHandle taskHandle, string cachePath, string typenameFromServer, string url, string filePath, string version, 
            Storage<K, V>.GetKeyCallback getKey, 
            IsValidDataFunc <V> validChecker) where V : class {
            string dirName = Path.GetDirectoryName (cachePath);
            if (!Directory.Exists (dirName)) {
                Directory.CreateDirectory (dirName);
            }

            // This path waits for TryDownload even when the file is on disk, because the cache
            // check above has already failed.
            IsDownloading = true;
            while (IsRequireTryDownload) {
                yield return 0;
                if (CancellableSignal.IsCanceled (signal)) {
                    yield break;
                }
            }

            Result ret = WWWFile.LoadFrom_File_or_Location(
                TYPE.BYTES,
                filePath,
                version,
                WWWFile.Location.CreateNet(url, (null == version)),
                48, WWWFile.ORDER.MERGE, null);

            while (!ret.Value.IsDone) {
                taskHandle.SetProgress (0.5f * ret.Value.Progress);
                yield return 0;
                if (CancellableSignal.IsCanceled (signal)) {
                    yield break;
                }
            }

            // Load and decrypt failures flag OpenStorageFailed, while JSON and filter failures
            // open an empty storage without flagging.
            if (!ret.Value.IsSucceed) {
                OpenStorageFailed = true;
                taskHandle.Complete ();
                yield break;
            }
            string jsonText = null;
            try {
                jsonText = CipherSimple.decrypt (ret.Value.Utf8, OpenStorageDecryptTransform);
            }
            catch (Exception e) {
                Debug.LogWarning (typenameFromServer + "_LOAD_FROM_WWW_EXCEPT:" + e);
                OpenStorageFailed = true;
                taskHandle.Complete ();
                yield break;
            }
            JArray jarr = null;
            try {
                jarr = JArray.Parse(jsonText);
            }
            catch (Exception e) {
                Debug.LogWarning ("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#A:" + e);
                Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                Storage<K, V>.Open(null, getKey, DisposeTag);
                taskHandle.Complete ();
                yield break;
            }
            taskHandle.SetProgress (0.7f);
            yield return 0;
            if (CancellableSignal.IsCanceled (signal)) {
                yield break;
            }
            V[] array = null;
            try {
                array = jarr.ToObject <V[]>();
            }
            catch (Exception e) {
                Debug.LogWarning ("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#B:" + e);
                Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                Storage<K, V>.Open(null, getKey, DisposeTag);
                taskHandle.Complete ();
                yield break;
            }
            taskHandle.SetProgress (0.75f);
            yield return 0;
            if (CancellableSignal.IsCanceled (signal)) {
                yield break;
            }
            try {
                // Filtering happens before both the storage open and the cache write, so the cache
                // holds only rows for this device and a cache hit needs no filter.
                if (null != validChecker) {
                    List<V> validList = new List<V> (array.Length);
                    foreach (V value in array) {
                        if (validChecker.Invoke (value)) {
                            validList.Add (value);
                        }
                    }
                    array = validList.ToArray ();
                }

            }
            catch (Exception e) {
                Debug.LogWarning ("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#C:" + e);
                Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                Storage<K, V>.Open(null, getKey, DisposeTag);
                taskHandle.Complete ();
                yield break;
            }
            try {
                Storage<K, V>.Open(array, getKey, DisposeTag);
            }
            catch (Exception e) {
                Debug.LogWarning ("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#D:" + e);
                Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                Storage<K, V>.Open(null, getKey, DisposeTag);
                taskHandle.Complete ();
                yield break;
            }
            taskHandle.SetProgress (0.8f);
            yield return 0;
            if (CancellableSignal.IsCanceled (signal)) {
                yield break;
            }

            // The cache stores the filtered rows re-serialized, not the downloaded text, encrypted
            // with the shared transform.
            string bakedValue = CipherSimple.encrypt (JsonConvert.SerializeObject (array), OpenStorageEncryptTransform);
            File.WriteAllText (cachePath, bakedValue);
            taskHandle.Complete ();
        }
        
        /// <summary>
        /// Parses jsonText synchronously into V[] and opens Storage&lt;K, V&gt;. Returns false
        /// after any parse, conversion or open failure, in which case the storage is opened empty;
        /// filePath is only passed on.
        /// </summary>
        public static bool OpenStorage <K, V> (string jsonText, Storage<K, V>.GetKeyCallback getKey, string filePath = null) where V : class {
            try {
                JArray jarr = JArray.Parse(jsonText);
                V[] array = jarr.ToObject <V[]>();
                OpenStorageManually (jsonText, jarr, array, getKey, filePath);
                return true;
            }
            catch (Exception e) {
                Debug.LogWarning (e);
                Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                Storage<K, V>.Open(null, getKey, DisposeTag);
            }
            return false;
        }

        /// <summary>
        /// Opens the storage from the converted array; jsonText, jarr and filePath are not used.
        /// </summary>
        public static void OpenStorageManually<K, V> (string jsonText, JArray jarr, V[] array, Storage<K, V>.GetKeyCallback getKey, string filePath = null) where V : class {
            Storage<K, V>.Open(array, getKey, DisposeTag);
        }

        /// <summary>
        /// Queues OnOpenStorageAsync on the coroutine manager and returns at once. The callback
        /// runs after the storage is open, unless the signal is canceled first.
        /// </summary>
        public static void OpenStorageAsync<K, V> (CancellableSignal signal, string jsonText, Storage<K, V>.GetKeyCallback getKey, Action<OPEN_STORAGE_ASYNC_RESULT> callback, string filePath = null) where V : class {
            CoroutineTaskManager.AddTask (OnOpenStorageAsync (signal, jsonText, getKey, callback, filePath));
        }

        /// <summary>
        /// Spreads the parse, the conversion and the storage open over separate frames, checking
        /// cancellation after each one. A failure is remembered as Except, but the storage is still
        /// opened, empty.
        /// </summary>
        private static IEnumerator OnOpenStorageAsync<K, V> (CancellableSignal signal, string jsonText, Storage<K, V>.GetKeyCallback getKey, Action<OPEN_STORAGE_ASYNC_RESULT> callback, string filePath = null) where V : class {
            if (CancellableSignal.IsCanceled (signal)) {
                yield break;
            }
            OPEN_STORAGE_ASYNC_RESULT ret = OPEN_STORAGE_ASYNC_RESULT.Ok;
            JArray jarr = null;
            V[] array = null;
            // Null or empty text skips parsing, so the storage is opened empty and the callback
            // reports Ok.
            if (!string.IsNullOrEmpty(jsonText)) {
                try {
                    jarr = JArray.Parse(jsonText);
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                    Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                    ret = OPEN_STORAGE_ASYNC_RESULT.Except;
                }
                yield return 0;
                if (CancellableSignal.IsCanceled (signal)) {
                    yield break;
                }
            }
            if (null != jarr) {
                try {
                    array = jarr.ToObject <V[]>();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                    Debug.LogWarning ("TYPE:" + typeof (V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson ());
                    ret = OPEN_STORAGE_ASYNC_RESULT.Except;
                }
                yield return 0;
                if (CancellableSignal.IsCanceled (signal)) {
                    yield break;
                }
            }
            Storage<K, V>.Open(array, getKey, DisposeTag);
            yield return 0;
            if (CancellableSignal.IsCanceled (signal)) {
                yield break;
            }
            // A canceled run returns before this point, so the callback is never called after a
            // cancellation.
            if (null != callback) {
                callback (ret);
            }
        }

        /// <summary>
        /// Disposes every storage opened with DisposeTag, including those opened through the public
        /// OpenStorage methods.
        /// </summary>
        public static void CloseAssetStorages() {
            DisposeMap.DisposeAllByTag (DisposeTag);
        }

        /// <summary>
        /// Builds the ordered list of contents steps run by OnOpenContents. Every step reads
        /// storages filled by the storage stage. Each step catches and logs its own exceptions and
        /// returns true, so one failing controller does not block the others. The group step is the
        /// only one that can return false.
        /// </summary>
        private static List<OnOpenContentsCallback> OpenAssetContents (CancellableSignal signal) {
            List<OnOpenContentsCallback> ret = new List<OnOpenContentsCallback> (32);
    
            // Must run first: it checks the client version before anything else opens, then copies
            // configuration values into many controllers.
            ret.Add (() => {
                // 반드시 맨 먼저 호출 되어야 한다
                try {
                    // Looks up the GameConfigData row with this code. If
                    // VersionControl.IsLessVersion accepts its stringValue, State becomes
                    // UpdatedClientVersion and the signal is canceled, so OnOpenContents stops
                    // after this step and OnOpen stops with that State. A missing row throws and
                    // is only logged.
                    const short CORE_CODE = 25002;
                    string clientCoreVersion = Storage<short, GameConfigData>.Find (CORE_CODE).stringValue;
                    if (VersionControl.IsLessVersion (clientCoreVersion)) {
                        State = STATE.UpdatedClientVersion;
                        CancellableSignal.Cancel (signal);
                    }
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                
                // Each setting is read through ConfigControl.GetSafe with the field's current
                // value as the first argument and the GameConfig key as the second.
                SystemControl.RestartDelay = ConfigControl.GetSafe (SystemControl.RestartDelay, GameConfig.TIMER_RESTART);
                SystemControl.AppSize = ConfigControl.GetSafe (SystemControl.AppSize, GameConfig.APP_SIZE);
                SystemControl.BaseSoundFile = ConfigControl.GetSafe (SystemControl.BaseSoundFile, GameConfig.BASE_SOUND_FILE_COUNT);
                SystemControl.SaveSoundFile = ConfigControl.GetSafe (SystemControl.SaveSoundFile, GameConfig.SAVE_SOUND_FILE_COUNT);
                SystemControl.SaveNewsFile = ConfigControl.GetSafe (SystemControl.SaveNewsFile, GameConfig.SAVE_NEWS_FILE_PERIOD);
                NetworkControl.TimeSyncCheckRange = ConfigControl.GetSafe (NetworkControl.TimeSyncCheckRange, GameConfig.TIMER_TIME_SYNC);
                LoginControl.NicknameMinLength = ConfigControl.GetSafe (LoginControl.NicknameMinLength, GameConfig.NICKNAME_MINIMUM_LENGTH);
                LoginControl.NicknameMaxLength = ConfigControl.GetSafe (LoginControl.NicknameMaxLength, GameConfig.NICKNAME_MAXIMUM_LENGTH);
                LoginControl.PasswordMinLength = ConfigControl.GetSafe (LoginControl.PasswordMinLength, GameConfig.MIN_PASSWORD_COUNT);
                LoginControl.PasswordMaxLength = ConfigControl.GetSafe (LoginControl.PasswordMaxLength, GameConfig.MAX_PASSWORD_COUNT);
                
                UserControl.HeadphoneChargeTermMs = ConfigControl.GetSafe (UserControl.HeadphoneChargeTermMs, GameConfig.HEADPHONE_RECHARGE_PERIOD);
                UserControl.InitMaxCardInvenCount = ConfigControl.GetSafe (UserControl.InitMaxCardInvenCount, GameConfig.INIT_MAX_CARD_INVENTORY);
                UserControl.MaxCardInvenExpandCount = ConfigControl.GetSafe (UserControl.MaxCardInvenExpandCount, GameConfig.MAX_EXPAND_CARD_INVENTORY);
                UserControl.MaxRechagableHeadphone = ConfigControl.GetSafe (UserControl.MaxRechagableHeadphone, GameConfig.MAX_RECHARGABBLE_HEADPHONE);
                UserControl.NicknameChangeDiamondCost = ConfigControl.GetSafe (UserControl.NicknameChangeDiamondCost, GameConfig.NICKNAME_CHANGE_DIAMOND_COST);

                LeagueControl.MaxCount = ConfigControl.GetSafe (LeagueControl.MaxCount, GameConfig.LEAGUE_WEEKLY_MAX_MEMBER_COUNT);
                LeagueControl.ForcedPromote = ConfigControl.GetSafe (LeagueControl.ForcedPromote, GameConfig.LEAGUE_WEEKLY_FORCED_PROMOTE);

                // IsExistCard is reset to false here, before the group and card steps run later in
                // this list.
                try {
                    GroupControl.IsExistCard = false;
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }

                InventoryControl.MaxCardLevel = ConfigControl.GetSafe (InventoryControl.MaxCardLevel, GameConfig.MAX_CARD_LEVEL);
                InventoryControl.MaxRCardLevel = ConfigControl.GetSafe (InventoryControl.MaxRCardLevel, GameConfig.MAX_R_CARD_LEVEL);
                InventoryControl.MaxThemeLevel = ConfigControl.GetSafe (InventoryControl.MaxThemeLevel, GameConfig.MAX_THEME_LEVEL);
                InventoryControl.MaxCardScore = ConfigControl.GetSafe (InventoryControl.MaxCardScore, GameConfig.MAX_CARD_SCORE_VALUE);
                InventoryControl.MaxCardEnergy = ConfigControl.GetSafe (InventoryControl.MaxCardEnergy, GameConfig.MAX_CARD_ENERGY_VALUE);
                InventoryControl.MinRCardScore = ConfigControl.GetSafe (InventoryControl.MinRCardScore, GameConfig.MIN_R_CARD_SCORE_VALUE);
                InventoryControl.MaxRCardScore = ConfigControl.GetSafe (InventoryControl.MaxRCardScore, GameConfig.MAX_R_CARD_SCORE_VALUE);
                InventoryControl.MaxRCardTierRange = ConfigControl.GetSafe (InventoryControl.MaxRCardTierRange, GameConfig.MAX_R_CARD_TIER_RANGE);
                InventoryControl.MaxMaterial = ConfigControl.GetSafe (InventoryControl.MaxMaterial, GameConfig.MAX_MATERIAL_CARD);
                InventoryControl.Intensify_Percent_1 = ConfigControl.GetSafe (InventoryControl.Intensify_Percent_1, GameConfig.INTENSIFY_PERCENT_1);
                InventoryControl.Intensify_Percent_2 = ConfigControl.GetSafe (InventoryControl.Intensify_Percent_2, GameConfig.INTENSIFY_PERCENT_2);
                InventoryControl.Intensify_Percent_3 = ConfigControl.GetSafe (InventoryControl.Intensify_Percent_3, GameConfig.INTENSIFY_PERCENT_3);
                InventoryControl.Intensify_Percent_4 = ConfigControl.GetSafe (InventoryControl.Intensify_Percent_4, GameConfig.INTENSIFY_PERCENT_4);
                // The grade theme bonus table is rebuilt before the loop fills it by index.
                InventoryControl.InitGradeThemeBonusMap ();
                // One bonus for each card grade except one, times each theme level from 0 to
                // MaxThemeLevel, read from consecutive GameConfig keys. Example: with 5 CardGrade
                // names and MaxThemeLevel 3, count is 4 * 4 = 16 and the keys run from
                // GradeThemeBonusFirstIndex to GradeThemeBonusFirstIndex + 15.
                for (int i = 0, count = ((Enum.GetNames (typeof (CardGrade)).Length - 1) * (InventoryControl.MaxThemeLevel + 1)); i < count; ++i) {
                    int value = 0;
                    value = ConfigControl.GetSafe (value, (GameConfig)(InventoryControl.GradeThemeBonusFirstIndex + i));

                    InventoryControl.SetGradeThemeBonus ((short)i, value);
                }
                // The list is created only when null; each of the three values is added in its own
                // try so one failure still lets the others in.
                if (null == InventoryControl.ThemeAbilityValues) {
                    InventoryControl.ThemeAbilityValues = new List<int> ();
                }
                try {
                    InventoryControl.ThemeAbilityValues.Add (ConfigControl.GetSafe (0, GameConfig.THEME_ABILITY_VALUE_FIRST));
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                try {
                    InventoryControl.ThemeAbilityValues.Add (ConfigControl.GetSafe (0, GameConfig.THEME_ABILITY_VALUE_SECOND));
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                try {
                    InventoryControl.ThemeAbilityValues.Add (ConfigControl.GetSafe (0, GameConfig.THEME_ABILITY_VALUE_THIRD));
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
    
                MusicRankingControl.DisplayCount = ConfigControl.GetSafe (MusicRankingControl.DisplayCount, GameConfig.MUSIC_RANKING_DISPLAY);
                MusicRankingControl.RefreshSummarySeconds = ConfigControl.GetSafe (MusicRankingControl.RefreshSummarySeconds, GameConfig.MUSIC_RANKING_REFRESH_SUMMARY_SECONDS);
                MusicRankingControl.RefreshViewSeconds = ConfigControl.GetSafe (MusicRankingControl.RefreshViewSeconds, GameConfig.MUSIC_RANKING_REFRESH_VIEW_SECONDS);
                NewsControl.RefreshTime = ConfigControl.GetSafe (NewsControl.RefreshTime, GameConfig.NEWS_REFRESH_TIME);
                
                IngameView.JudgementScoreMiss = ConfigControl.GetSafe (IngameView.JudgementScoreMiss, GameConfig.JUDGEMENT_SCORE_MISS);
                IngameView.JudgementScoreGood = ConfigControl.GetSafe (IngameView.JudgementScoreGood, GameConfig.JUDGEMENT_SCORE_GOOD);
                IngameView.JudgementScorePerfect = ConfigControl.GetSafe (IngameView.JudgementScorePerfect, GameConfig.JUDGEMENT_SCORE_PERFECT);
                IngameView.JudgementScoreSuperPerfect = ConfigControl.GetSafe (IngameView.JudgementScoreSuperPerfect, GameConfig.JUDGEMENT_SCORE_SPERFECT);
                IngameView.CardBalanceValue = ConfigControl.GetSafe (IngameView.CardBalanceValue, GameConfig.CARD_BALANCE_VALUE);
                IngameView.NoteBalanceValue = ConfigControl.GetSafe (IngameView.NoteBalanceValue, GameConfig.NOTE_BALANCE_VALUE);
                IngameView.DifficultyBonusEasy = ConfigControl.GetSafe (IngameView.DifficultyBonusEasy, GameConfig.DIFFICULT_BONUS_EASY);
                IngameView.DifficultyBonusNormal = ConfigControl.GetSafe (IngameView.DifficultyBonusNormal, GameConfig.DIFFICULT_BONUS_NORMAL);
                IngameView.DifficultyBonusHard = ConfigControl.GetSafe (IngameView.DifficultyBonusHard, GameConfig.DIFFICULT_BONUS_HARD);
                IngameView.FeverLevel_1_Score = ConfigControl.GetSafe (IngameView.FeverLevel_1_Score, GameConfig.FEVER_LEVEL_SCORE_1);
                IngameView.FeverLevel_2_Score = ConfigControl.GetSafe (IngameView.FeverLevel_2_Score, GameConfig.FEVER_LEVEL_SCORE_2);
                IngameView.FeverLevel_3_Score = ConfigControl.GetSafe (IngameView.FeverLevel_3_Score, GameConfig.FEVER_LEVEL_SCORE_3);
                IngameView.FeverLevel_4_Score = ConfigControl.GetSafe (IngameView.FeverLevel_4_Score, GameConfig.FEVER_LEVEL_SCORE_4);
                IngameView.FeverLevelEnterCount = ConfigControl.GetSafe (IngameView.FeverLevelEnterCount, GameConfig.FEVER_LEVEL_ENTER_COUNT);
                IngameView.FeverLevel_1_Enter = ConfigControl.GetSafe (IngameView.FeverLevel_1_Enter, GameConfig.FEVER_LEVEL_ENTER_1);
                IngameView.FeverLevel_2_Enter = ConfigControl.GetSafe (IngameView.FeverLevel_2_Enter, GameConfig.FEVER_LEVEL_ENTER_2);
                IngameView.FeverLevel_3_Enter = ConfigControl.GetSafe (IngameView.FeverLevel_3_Enter, GameConfig.FEVER_LEVEL_ENTER_3);
                IngameView.FeverLevel_4_Enter = ConfigControl.GetSafe (IngameView.FeverLevel_4_Enter, GameConfig.FEVER_LEVEL_ENTER_4);
                IngameView.FeverLevel_5_Enter = ConfigControl.GetSafe (IngameView.FeverLevel_5_Enter, GameConfig.FEVER_LEVEL_ENTER_5);
                IngameView.LifeGaugeMax = ConfigControl.GetSafe (IngameView.LifeGaugeMax, GameConfig.LIFE_GAUGE);
                IngameView.LifeGaugeEasyPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeEasyPenalty, GameConfig.LIFE_EASY_PENALTY);
                IngameView.LifeGaugeEasyRecover = ConfigControl.GetSafe (IngameView.LifeGaugeEasyRecover, GameConfig.LIFE_EASY_RECOVER);
                IngameView.LifeGaugeEasyCardPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeEasyCardPenalty, GameConfig.LIFE_EASY_CARD_PENALTY);
                IngameView.LifeGaugeEasyCardRecover = ConfigControl.GetSafe (IngameView.LifeGaugeEasyCardRecover, GameConfig.LIFE_EASY_CARD_RECOVER);
                IngameView.LifeGaugeNormalPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeNormalPenalty, GameConfig.LIFE_NORMAL_PENALTY);
                IngameView.LifeGaugeNormalRecover = ConfigControl.GetSafe (IngameView.LifeGaugeNormalRecover, GameConfig.LIFE_NORMAL_RECOVER);
                IngameView.LifeGaugeNormalCardPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeNormalCardPenalty, GameConfig.LIFE_NORMAL_CARD_PENALTY);
                IngameView.LifeGaugeNormalCardRecover = ConfigControl.GetSafe (IngameView.LifeGaugeNormalCardRecover, GameConfig.LIFE_NORMAL_CARD_RECOVER);
                IngameView.LifeGaugeHardPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeHardPenalty, GameConfig.LIFE_HARD_PENALTY);
                IngameView.LifeGaugeHardRecover = ConfigControl.GetSafe (IngameView.LifeGaugeHardRecover, GameConfig.LIFE_HARD_RECOVER);
                IngameView.LifeGaugeHardCardPenalty = ConfigControl.GetSafe (IngameView.LifeGaugeHardCardPenalty, GameConfig.LIFE_HARD_CARD_PENALTY);
                IngameView.LifeGaugeHardCardRecover = ConfigControl.GetSafe (IngameView.LifeGaugeHardCardRecover, GameConfig.LIFE_HARD_CARD_RECOVER);
                IngameView.JudgementLifeGood = ConfigControl.GetSafe (IngameView.JudgementLifeGood, GameConfig.LIFE_JUDGEMENT_GOOD);
                IngameView.JudgementLifePerfect = ConfigControl.GetSafe (IngameView.JudgementLifePerfect, GameConfig.LIFE_JUDGEMENT_PERFECT);
                IngameView.JudgementLifeSuperPerfect = ConfigControl.GetSafe (IngameView.JudgementLifeSuperPerfect, GameConfig.LIFE_JUDGEMENT_SPERFECT);
                GameControl.RPBonus = ConfigControl.GetSafe (GameControl.RPBonus, GameConfig.RP_BONUS);
                GameControl.RPBonusRevision = ConfigControl.GetSafe (GameControl.RPBonusRevision, GameConfig.RP_BONUS_REVISION);
                GameControl.RPBonusEasy = ConfigControl.GetSafe (GameControl.RPBonusEasy, GameConfig.RP_BONUS_EASY);
                GameControl.RPBonusNormal = ConfigControl.GetSafe (GameControl.RPBonusNormal, GameConfig.RP_BONUS_NORMAL);
                GameControl.RPBonusHard = ConfigControl.GetSafe (GameControl.RPBonusHard, GameConfig.RP_BONUS_HARD);
    
                MessageControl.RefreshTime = ConfigControl.GetSafe (MessageControl.RefreshTime, GameConfig.MESSAGE_REFRESH_TIME);
                AttendanceControl.GiftBoxCode = ConfigControl.GetSafe (AttendanceControl.GiftBoxCode, GameConfig.ICON_GIFT_BOX_CODE);
    
                ViewControl.LoadingTipCount = ConfigControl.GetSafe (ViewControl.LoadingTipCount, GameConfig.LOADING_TIP_COUNT);
                ViewControl.LoadingTipStarCount = ConfigControl.GetSafe (ViewControl.LoadingTipStarCount, GameConfig.LOADING_TIP_STAR_COUNT);
                ViewControl.LoadingTipTerm = ConfigControl.GetSafe (ViewControl.LoadingTipTerm, GameConfig.LOADING_TIP_TERM);
                
                CardBookControl.UpdateNotice = ConfigControl.GetSafe (CardBookControl.UpdateNotice, GameConfig.CARD_BOOK_UPATE_NOTICE);

                StoreControl.ReadProductTimeout = ConfigControl.GetSafe (StoreControl.ReadProductTimeout, GameConfig.READ_PRODUCT_TIMEOUT);
                UpdateNoticeControl.RefreshTime = ConfigControl.GetSafe (UpdateNoticeControl.RefreshTime, GameConfig.UPDATE_NOTICE_REFRESH_TIME);

                SuperstarLeagueControl.RankingSeparate = ConfigControl.GetSafe (SuperstarLeagueControl.RankingSeparate, GameConfig.SUPERSTAR_LEAGUE_RANKING_SEPARATE);

                return true;
            });

            ret.Add (() => {
                try {
                    LocalePopupControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    ThemeTypeControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    ThemeControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    ArtistControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            // GroupControl.Open is called only once. This step then returns GroupControl.IsDone,
            // so OnOpenContents calls it again every frame until the group work has finished.
            ret.Add (() => {
                if (!GroupControl.IsOpened) {
                    try {
                        GroupControl.Open ();
                    }
                    catch (Exception e) {
                        Debug.LogWarning (e);
                    }
                }
                return GroupControl.IsDone;
            });

            ret.Add (() => {
                try {
                    ComebackAttendanceControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    LeagueWeeklyInfoControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    LeagueWeeklyRewardControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    MusicControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    CardIntensifyControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    CardControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    CardStoreControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    CardInvenExpandStoreControl.Open();
                }
                catch (Exception e) {
                    Debug.LogWarning(e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    SelectCardControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add(() => {
                try {
                    CashPurchaseEventDataControl.Open();
                }
                catch (Exception e) {
                    Debug.LogWarning(e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    DiamondStoreControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    SpecialStoreControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add(() => {
                try {
                    RhythmPointStoreControl.Open();
                }
                catch (Exception e) {
                    Debug.LogWarning(e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    HeadphoneStoreControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    FenmevanCoinStoreControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    ExtraResourceControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    CommonControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    InputControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    ResultControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    HelpControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    HiddenGameControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    NewsControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add(() => {
                try {
                    IntensifyEventControl.Open();
                }
                catch (Exception e) {
                    Debug.LogWarning(e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    SuperstarLeagueRewardControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    NpcControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    GameControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add (() => {
                try {
                    AttendanceControl.Open ();
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });

            ret.Add(() => {
                try {
                    AttendanceConsecutiveControl.Open();
                }
                catch (Exception e) {
                    Debug.LogWarning(e);
                }
                return true;
            });

            ret.Add(() => {
                try {
                    UpdateNoticeControl.Open();
                }
                catch (Exception e) {
                    Debug.LogWarning(e);
                }
                return true;
            });

            ret.Add(() => {
                try {
                    WordFilterControl.Open();
                }
                catch (Exception e) {
                    Debug.LogWarning(e);
                }
                return true;
            });

            ret.Add(() => {//커스텀 프로트콜 데이터
                try {
                    ExtraNewsControl.Open();
                }
                catch (Exception e) {
                    Debug.LogWarning(e);
                }
                return true;
            });

            // Besides opening the store, it copies the version of the RecommendStoreData entry
            // from Bundle into RecommendStoreControl when the bundle has that entry.
            ret.Add(() => {//커스텀 프로트콜 데이터
                try {
                    RecommendStoreControl.Open ();
                    AssetContext.Context context;
                    if (Bundle.context.TryGetValue (typeof (RecommendStoreData).Name, out context)) {
                        RecommendStoreControl.Version = context.version;
                    }
                }
                catch (Exception e) {
                    Debug.LogWarning (e);
                }
                return true;
            });
            return ret;
        }

        /// <summary>
        /// Closes the content controllers. Close calls this during teardown before the storages are
        /// disposed.
        /// </summary>
        private static void CloseAssetContents() {
            LocalePopupControl.Close ();
            ThemeTypeControl.Close ();
            ThemeControl.Close ();
            ArtistControl.Close ();
            GroupControl.Close ();
            ComebackAttendanceControl.Close ();
            MusicControl.Close ();
            SelectMusicControl.Close ();
            CardIntensifyControl.Close ();
            CardControl.Close ();
            CardStoreControl.Close ();
            CardInvenExpandStoreControl.Close();
            SelectCardControl.Close ();
            DiamondStoreControl.Close ();
            SpecialStoreControl.Close ();
            RhythmPointStoreControl.Close ();
            HeadphoneStoreControl.Close ();
            FenmevanCoinStoreControl.Close ();
            ExtraResourceControl.Close ();
            InputControl.Close ();
            ResultControl.Close ();
            HelpControl.Close ();
            HiddenGameControl.Close ();
            NewsControl.Close ();
            NpcControl.Close ();
            LeagueWeeklyInfoControl.Close ();
            LeagueWeeklyRewardControl.Close ();
            GameControl.Close ();
            AttendanceControl.Close ();
            AttendanceConsecutiveControl.Close ();
            RecommendStoreControl.Close ();
            IntensifyEventControl.Close ();
            CashPurchaseEventDataControl.Close();
            UpdateNoticeControl.Close();
            WordFilterControl.Close();
            ExtraNewsControl.Close();
        }
        /// <summary>
        /// Runs the steps in order, one call per frame. i advances only when a step returns true,
        /// so a step that returns false is retried next frame, and progress moves to i / count of
        /// the range. Example: after half the steps, progress is at the midpoint of 0.3667..0.4.
        /// </summary>
        private static IEnumerator OnOpenContents(CancellableSignal signal) {
            List<OnOpenContentsCallback> works = OpenAssetContents (signal);
            for (int i = 0, count = works.Count; count > i;) {
                if (works [i]()) {
                    ++i;
                }
                SetSubProgress ((float)i / count);
                yield return 0;
                if (CancellableSignal.IsCanceled (signal)) {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Handles up to count nodes from the front of DownloadPathList, removing each node as it
        /// goes. Paths that pass CheckStatus are either counted as built in or queued on one
        /// WWWFileWaiting, which then runs them together. Any failed result cancels the waiter,
        /// cancels the signal and sets State to Except.
        /// </summary>
        private static IEnumerator OnDownload(CancellableSignal signal, int count) {
            bool isFailed = false;
            WWWFileWaiting waiter = new WWWFileWaiting();

            WWWFile.OnResultCallback errCheckerCallback = (Result ret) => {
                if (!ret.Value.IsSucceed) {
                    Debug.LogWarning("DOWNLOAD_FAILED:" + ret.Value.Except + ", ERR:" + ret.Value.Error + ", URL:" + ret.Value.Url + ", FILE:" + ret.Value.FilePath);
                    isFailed = true;
                }
            };

            // New for each call, so duplicates are detected only within one batch of 100.
            HashSet<string> duplicationChecker = new HashSet<string>();

            // Progress is measured against count, not the real batch size. Example: count 100
            // gives a step of 0.01 for each built-in or null path and 0.001 for each queued
            // download. With 30 built-in and 70 queued paths, progress reaches 0.37, and the
            // waiter's progress fills the remaining 0.63.
            float progressMomentumRate = 1f / count;
            float progressMomentumRate_01 = progressMomentumRate * 0.1f;
            float progress = 0;
            int cnt = 0;
            DownloadPath path = null;
            var node = DownloadPathList.First;
            for (int i = 0; count > i && node != null; ++i) {
                path = node.Value;
                if (null != path) {
                    string url = path._UnsafeAccess_Url();
                    string filePath = path._UnsafeAccess_FilePath();
                    string version = path._UnsafeAccess_Version();
                    // Paths that do not return STATUS.OK are dropped without any progress step;
                    // the remaining share is filled by the waiter phase.
                    if (DownloadPath.STATUS.OK == path.CheckStatus(new DownloadPath.UrlCheckerCallback(DownloadUrlChecker), duplicationChecker)) {
                        if (path._UnsafeAccess_IsBuiltIn()) {
                            progress += progressMomentumRate;
                        }
                        else {
                            IsDownloading = true;
                            // Waits for TryDownload before queuing the first network file of the
                            // batch. Later paths pass at once because the flag has already been
                            // cleared.
                            while (IsRequireTryDownload) {
                                yield return 0;
                                if (CancellableSignal.IsCanceled(signal)) {
                                    yield break;
                                }
                            }
                            progress += progressMomentumRate_01;

                            waiter.Add(WWWFile.LoadFrom_File_or_Location(
                                TYPE.BYTES,
                                filePath,
                                version,
                                WWWFile.Location.CreateNet(url, (null == version)),
                                50, WWWFile.ORDER.MERGE, errCheckerCallback));
                        }
                    }

                    // Yields one frame after every 20 non-null paths, so a long batch does not
                    // block a frame. Queued loads are canceled if the signal was canceled during
                    // that frame.
                    if (20 == ++cnt) {
                        cnt = 0;
                        SetSubProgress (progress);
                        yield return 0;
                        if (CancellableSignal.IsCanceled (signal)) {
                            waiter.Cancel ();
                            yield break;
                        }
                    }
                }
                else {
                    progress += progressMomentumRate;
                }

                // The next node is taken before removal, because LinkedList.Remove detaches the
                // node and clears its Next.
                var nodeTemp = node;
                node = node.Next;
                DownloadPathList.Remove(nodeTemp);
            }

            SetSubProgress (progress);

            float progressRemain = 1f - progress;
            float progressRemainStart = progress;
            // The queued loads start only after the whole batch has been collected. With nothing
            // queued, the loop below depends on WWWFileWaiting's own IsDone.
            waiter.Start();
            while (!waiter.IsDone) {
                progress = progressRemainStart + waiter.Progress * progressRemain;
                SetSubProgress (progress);
                yield return 0;
                if (CancellableSignal.IsCanceled (signal)) {
                    waiter.Cancel();
                    yield break;
                }

                // The first failed result stops the other loads in this batch.
                if (isFailed) {
                    waiter.Cancel();
                    break;
                }
            }

            if (isFailed) {
                CancellableSignal.Cancel (signal);
                State = STATE.Except;
            }
        }

        /// <summary>
        /// Asset version recorded by the last complete OnOpen, stored in PlayerPrefs and 0 when
        /// never set. Uninstall clears it along with all other PlayerPrefs.
        /// </summary>
        public static int InstalledAssetVersion {
            get {
                return PlayerPrefs.GetInt ("ver_asset_i", 0);
            }
            set {
                PlayerPrefs.SetInt ("ver_asset_i", value);
            }
        }

        /// <summary>
        /// True while the server's asset version differs from the one recorded by the last complete
        /// run, including before any run has completed.
        /// </summary>
        public static bool IsUpdating {
            get {
                return com.quaretra.project.client.Client.assetVersion != InstalledAssetVersion;
            }
        }

        /// <summary>
        /// Releases every step that is waiting on IsRequireTryDownload, from the next frame on. The
        /// flag stays cleared until the next Open.
        /// </summary>
        public static void TryDownload() {
            IsRequireTryDownload = false;
        }

        /// <summary>
        /// Starts downloading one music entry's files and returns the signal for that download. The
        /// signal also reports cancellation once AssetControl is closed. The callback receives
        /// progress, whether the work has finished and whether it failed.
        /// </summary>
        public static CancellableSignal DownloadMusic(MusicControl.Data data, Action<float, bool, bool> callback) {
            CancellableSignal signal = new CancellableSignal (() => {
                return !IsOpened;
            });
            CoroutineTaskManager.AddTask (OnDownloadMusic (signal, data, callback));
            return signal;
        }


        private static IEnumerator OnDownloadMusic(CancellableSignal signal, MusicControl.Data data, Action<float, bool, bool> callback) {
            bool isFailed = false;
            WWWFileWaiting waiter = new WWWFileWaiting();

            WWWFile.OnResultCallback errCheckerCallback = (Result ret) => {
                if (!ret.Value.IsSucceed) {
                    Debug.LogWarning("DOWNLOAD_FAILED:" + ret.Value.Except + ", ERR:" + ret.Value.Error + ", URL:" + ret.Value.Url + ", FILE:" + ret.Value.FilePath);
                    isFailed = true;
                }
            };

            // Up to five files: the image, the sound and one sequence file for each difficulty.
            // Null paths are skipped, and each path's own locations are used.
            DownloadPath[] paths =
                new DownloadPath[] { data.ImagePath, data.SoundDownloadPath, data.SeqDownloadPathEasy, data.SeqDownloadPathNormal, data.SeqDownloadPathHard };

            for (int i = 0, count = paths.Length; count > i; ++i) {
                DownloadPath path = paths[i];
                if (null != path) {
                    waiter.Add(WWWFile.LoadFrom_File_or_Location(
                        TYPE.BYTES,
                        path._UnsafeAccess_FilePath(),
                        path._UnsafeAccess_Version(),
                        path._UnsafeAccess_Locations(),
                        50, WWWFile.ORDER.MERGE, errCheckerCallback));
                }
            }

            waiter.Start();
            while (!waiter.IsDone) {
                yield return 0;
                if (CancellableSignal.IsCanceled (signal)) {
                    waiter.Cancel();
                    yield break;
                }

                if (isFailed) {
                    waiter.Cancel();
                    break;
                }

                // Called every frame with finished false; a failure breaks out first, so the last
                // report comes from the final call below.
                if (null != callback) {
                    callback(waiter.Progress, false, false);
                }
            }

            // Final report with finished true and the failure flag. After a cancellation it is
            // never sent.
            if (null != callback) {
                callback(waiter.Progress, true, isFailed);
            }
        }

        /// <summary>
        /// Same flow as DownloadMusic for a single path. A null path queues nothing, and the
        /// callback then depends on how an empty WWWFileWaiting completes.
        /// </summary>
        public static CancellableSignal DownloadFile(DownloadPath downloadPath, Action<float, bool, bool> callback) {
            CancellableSignal signal = new CancellableSignal (() => {
                return !IsOpened;
            });
            CoroutineTaskManager.AddTask (OnDownloadFile (signal, downloadPath, callback));
            return signal;
        }

        private static IEnumerator OnDownloadFile(CancellableSignal signal, DownloadPath downloadPath, Action<float, bool, bool> callback) {
            bool isFailed = false;
            WWWFileWaiting waiter = new WWWFileWaiting();

            WWWFile.OnResultCallback errCheckerCallback = (Result ret) => {
                if (!ret.Value.IsSucceed) {
                    Debug.LogWarning("DOWNLOAD_FAILED:" + ret.Value.Except + ", ERR:" + ret.Value.Error + ", URL:" + ret.Value.Url + ", FILE:" + ret.Value.FilePath);
                    isFailed = true;
                }
            };

            if (null != downloadPath) {
                    waiter.Add(WWWFile.LoadFrom_File_or_Location(
                        TYPE.BYTES,
                        downloadPath._UnsafeAccess_FilePath(),
                        downloadPath._UnsafeAccess_Version(),
                        downloadPath._UnsafeAccess_Locations(),
                        50, WWWFile.ORDER.MERGE, errCheckerCallback));
            }

            waiter.Start();
            while (!waiter.IsDone) {
                yield return 0;
                if (CancellableSignal.IsCanceled (signal)) {
                    waiter.Cancel();
                    yield break;
                }

                if (isFailed) {
                    waiter.Cancel();
                    break;
                }

                if (null != callback) {
                    callback(waiter.Progress, false, false);
                }
            }

            if (null != callback) {
                callback(waiter.Progress, true, isFailed);
            }
        }

        /// <summary>
        /// Queues a texture load for every non-null path, through memory first and then file or
        /// location, and runs them together. The callback runs once the waiter reports completion,
        /// with no success check.
        /// </summary>
        public static void PreloadTexture (IEnumerable<DownloadPath> enumerator, Action callback) {
            WWWFileWaiting waiter = new WWWFileWaiting();

            foreach (DownloadPath downloadPath in enumerator) {
                if (null != downloadPath) {
                    waiter.Add(WWWFile.LoadFrom_Ram_or_File_or_Location(TYPE.TEXTURE, downloadPath.Url(), downloadPath.FilePath(), downloadPath.Version(), downloadPath.Locations()));
                }
            }

            waiter.Callback = (wait) => {
                callback ();
            };
            waiter.Start ();
        }

        /// <summary>
        /// Extension that ignores a null list or a null path, so callers can add optional paths
        /// without checks.
        /// </summary>
        public static void AddPathSafe (this List<DownloadPath> list, DownloadPath path) {
            if (null != list && null != path) {
                list.Add (path);
            }
        }

        /// <summary>
        /// Prunes the sound folder and the music image folder, keeping SaveSoundFile * 2 files in
        /// each, with startPos 4. Yields once before doing the work synchronously, then reports
        /// true.
        /// </summary>
        public static IEnumerator DeleteMusicOld(Action<bool> callback) {
            yield return null;
            int save_file = SystemControl.SaveSoundFile * 2;

            DeleteFileOld(AssetControl.PATH_FOLDER_SOUND, 4, save_file);
            DeleteFileOld(AssetPathControl.PATH_FOLDER_IMAGE_MUSIC.ToString(), 4, save_file);

            if (null != callback) {
                callback(true);
            }

        }

        /// <summary>
        /// Removes news, update notice, cash purchase event and recommend store images that have
        /// not been accessed for more than SaveNewsFile days. Does nothing when that value is 0 or
        /// less.
        /// </summary>
        public static IEnumerator DeleteNewsOld(Action<bool> callback) {
            yield return null;

            DeleteFilePeriod(AssetPathControl.PATH_FOLDER_IMAGE_NEWS.ToString(), SystemControl.SaveNewsFile);
            DeleteFilePeriod(AssetPathControl.PATH_FOLDER_IMAGE_UPDATE_NOTICE.ToString(), SystemControl.SaveNewsFile);
            DeleteFilePeriod(AssetPathControl.PATH_FOLDER_IMAGE_CASH_PURCHASE_EVENT.ToString(), SystemControl.SaveNewsFile);
            DeleteFilePeriod(AssetPathControl.PATH_FOLDER_IMAGE_STORE_RECOMMNEND.ToString(), SystemControl.SaveNewsFile);

            if (null != callback) {
                callback(true);
            }
        }

        /// <summary>
        /// Returns the files that DeleteFileOld would remove, except that the count also subtracts
        /// startPos. Example with the defaults: 35 files give 35 - 29 = 6, which is already even,
        /// so the files at sorted positions 4 to 9 are returned. Returns null when nothing
        /// qualifies or the folder cannot be read.
        /// </summary>
        public static FileInfo[] GetFileInfoOld(string path, int startPos = 4, int saveFile = 25) {
            FileInfo[] f = null;
            try {
                DirectoryInfo directory = new DirectoryInfo(path);
                FileInfo[] files = directory.GetFiles("*.*");
                int count = 0;
                if (null == files) {
                    return null;
                }
                count = files.Length - (startPos + saveFile);
                // An odd positive count is rounded up to an even one: 5 becomes 6. A negative odd
                // count moves away from zero, -3 becoming -4, so it still returns null.
                count += count % 2;
                if (count <= 0) {
                    return null;
                }
                if (files.Length >= startPos+count) {
                    // Sorted by last access time, oldest first. GetRange then skips the first
                    // startPos files, the oldest ones.
                    Array.Sort(files, delegate(FileInfo x, FileInfo y) { return x.LastAccessTime.CompareTo(y.LastAccessTime); });
                    f = new List<FileInfo>(files).GetRange(startPos, count).ToArray();	//0~4를 제외한 오래된순 뽑음
                }
            }
            catch (IOException e) {
                Debug.LogWarning(e);
            }
            return f;
        }

        /// <summary>
        /// Deletes files.Length - saveFile files, rounded up to even, taken from the sorted list
        /// after skipping the startPos oldest. Example: 27 files with saveFile 20 give 7, rounded
        /// to 8; 27 &gt;= 12, so sorted positions 4 to 11 are deleted and 19 files remain. A
        /// missing folder throws DirectoryNotFoundException, which is an IOException and is only
        /// logged.
        /// </summary>
        public static void DeleteFileOld(string path, int startPos=4, int saveFile = 25) {
            try {
                DirectoryInfo directory = new DirectoryInfo(path);
                FileInfo[] files = directory.GetFiles("*.*");
                int count = 0;
                if (null == files) {
                    return;
                }
                count = files.Length - saveFile;
                count += count % 2;
                if (count <= 0) {
                    return;
                }
                // When the folder holds fewer than startPos + count files, nothing is deleted.
                if (files.Length >= startPos+count) {
                    Array.Sort(files, delegate(FileInfo x, FileInfo y) { return x.LastAccessTime.CompareTo(y.LastAccessTime); });
                    files = new List<FileInfo>(files).GetRange(startPos, count).ToArray();	//0~4를 제외한 오래된순 뽑음
                    DeleteFile(files);
                }
            }
            catch (IOException e) {
                Debug.LogWarning(e);
            }
        }

        /// <summary>
        /// Deletes files whose last access is more than period whole days ago. Example with period
        /// 7: a file accessed 8 days and 2 hours ago has Days 8 and is deleted; one accessed 7 days
        /// and 23 hours ago has Days 7 and is kept.
        /// </summary>
        public static void DeleteFilePeriod(string path, int period = 0) {
            try {
                DirectoryInfo directory = new DirectoryInfo(path);
                FileInfo[] files = directory.GetFiles("*.*");
                if (null == files || period <= 0) {
                    return;
                }
                DateTime now = DateTime.Now;
                files = Array.FindAll(files, delegate(FileInfo x) { return (now - x.LastAccessTime).Days > period; });
                DeleteFile(files);
            }
            catch (IOException e) {
                Debug.LogWarning(e);
            }
        }

        /// <summary>
        /// Yields one frame, then measures synchronously and passes the byte count to the callback.
        /// </summary>
        public static IEnumerator GetDirSize(string dirPath, Action<long> callback) {
            yield return null;

            long size = GetDirSize(dirPath);
            if (null != callback) {
                callback(size);
            }
        }

        /// <summary>
        /// Adds up file sizes recursively over all subfolders. An IOException, such as a missing
        /// folder, is logged and the total gathered so far is returned, 0 for a missing root.
        /// </summary>
        public static long GetDirSize(string dirPath) {
            long len = 0;
            try {
                DirectoryInfo directory = new DirectoryInfo(dirPath);
                DirectoryInfo[] subDirs = directory.GetDirectories();
                foreach (DirectoryInfo subDir in subDirs) {
                    len += GetDirSize(subDir.FullName);
                }

                FileInfo[] leafFiles = directory.GetFiles("*.*");
                len += GetFileSize(leafFiles);
            }
            catch (IOException e) {
                Debug.LogWarning(e);
            }
            return len;
        }

        /// <summary>
        /// A null array gives 0. An IOException while reading a length stops the sum and returns
        /// what was added so far.
        /// </summary>
        public static long GetFileSize(FileInfo[] fileArray) {
            long len = 0;
            if (null == fileArray) {
                return 0;
            }
            try {
                foreach (FileInfo currentFile in fileArray) {
                    len += currentFile.Length;
                }
            }
            catch (IOException e) {
                Debug.LogWarning(e);
            }
            return len;
        }

        /// <summary>
        /// Yields one frame, deletes both arrays, then reports true whatever the outcome of the
        /// deletions.
        /// </summary>
        public static IEnumerator DeleteFile(FileInfo[] fileArray1, FileInfo[] fileArray2, Action<bool> callback) {
            yield return null;
            DeleteFile(fileArray1);
            DeleteFile(fileArray2);

            if (null != callback) {
                callback(true);
            }
        }

        /// <summary>
        /// Deletes in array order. The first IOException stops the loop, so the files after it are
        /// kept.
        /// </summary>
        public static void DeleteFile(FileInfo[] fileArray) {
            if (null == fileArray) {
                return;
            }
            try {
                int cnt = 0;
                foreach (FileInfo currentFile in fileArray) {
                    File.Delete(currentFile.FullName);
                    cnt++;
                }

            }
            catch (IOException e) {
                Debug.LogWarning(e);
            }
        }

        /// <summary>
        /// Clears all PlayerPrefs, including the recorded asset version, then deletes the temp and
        /// document roots recursively. Each folder is handled on its own, so a failure on one does
        /// not skip the other.
        /// </summary>
        public static void Uninstall() {
            PlayerPrefs.DeleteAll();
            if (Directory.Exists(PATH_FOLDER_TEMP)) {
                try {
                    Directory.Delete(PATH_FOLDER_TEMP, true);
                }
                catch (Exception e) {
                    Debug.LogWarning(e);
                }
            }
            if (Directory.Exists(PATH_FOLDER_DOCUMENT)) {
                try {
                    Directory.Delete(PATH_FOLDER_DOCUMENT, true);
                }
                catch (Exception e) {
                    Debug.LogWarning(e);
                }
            }
        }

        /// <summary>
        /// The three sequence paths differ only in their numeric suffix: _4, _7 and _13. Example:
        /// code 120 gives PATH_FOLDER_SEQ + "120_4.seq" for easy.
        /// </summary>
        public static String MakeSeqEasyFilePath(int code) {
            return string.Format("{0}{1}_4.seq", PATH_FOLDER_SEQ, code);
        }

        public static String MakeSeqNormalFilePath(int code) {
            return string.Format("{0}{1}_7.seq", PATH_FOLDER_SEQ, code);
        }

        public static String MakeSeqHardFilePath(int code) {
            return string.Format("{0}{1}_13.seq", PATH_FOLDER_SEQ, code);
        }

        /// <summary>
        /// Example: code 120 gives PATH_FOLDER_SOUND + "120.a.bytes"; the preview and video paths
        /// follow the same pattern in their own folders.
        /// </summary>
        public static String MakeSoundFilePath(int code) {
            return string.Format("{0}{1}.a.bytes", PATH_FOLDER_SOUND, code);
        }

        public static String MakeSoundPreviewFilePath(int code) {
            return string.Format("{0}{1}.a.bytes", PATH_FOLDER_SOUND_PREVIEW, code);
        }

        public static String MakeVideoFilePath(int code) {
            return string.Format("{0}{1}.a.bytes", PATH_FOLDER_VIDEO, code);
        }

        /// <summary>
        /// The language picks a sub folder and the id is lower-cased. Example: ("Title", "en")
        /// gives PATH_FOLDER_IMAGE_LOCALE + "en/title.i.bytes".
        /// </summary>
        public static String MakeLocaleImageFilePath(string localeId, string language) {
            return string.Format("{0}{1}/{2}.i.bytes", PATH_FOLDER_IMAGE_LOCALE, language, localeId.ToLower ());
        }

        /// <summary>
        /// sbGem holds the gem folder prefix and is reused by both builders below to avoid building
        /// the prefix each time.
        /// </summary>
        public static readonly String PATH_FOLDER_GEM = PATH_FOLDER_IMAGE + "gem/";
        public static readonly String PATH_FILE_GEM_JSON = PATH_FOLDER_GEM + "gd";
        private static StringBuilder sbGem = new StringBuilder(PATH_FOLDER_GEM, 1024);

        /// <summary>
        /// Truncating to the prefix length drops the previous call's suffix before appending. Both
        /// numbers are shifted from 0-based to 1-based. Example: type 0 and index 2 give
        /// PATH_FOLDER_GEM + "ns13.i.bytes".
        /// </summary>
        public static String MakeGemNotePath(int type, int index) {
            sbGem.Length = PATH_FOLDER_GEM.Length;
            return sbGem.Append("ns").Append(type + 1).Append(index + 1).Append(".i.bytes").ToString();
        }

        /// <summary>
        /// Same reuse of sbGem. Example: type 2 gives PATH_FOLDER_GEM + "nsi3.i.bytes".
        /// </summary>
        public static String MakeGemIconPath(int type) {
            sbGem.Length = PATH_FOLDER_GEM.Length;
            return sbGem.Append("nsi").Append(type + 1).Append(".i.bytes").ToString();
        }
    }
}
