/*
 * Describes emblems listed in a CSV and keeps a sorted list of them in static state shared by two
 * coroutines queued on CoroutineTaskManager. BuildEmblemsRuntime reads the installed CSV, or the
 * built-in copy when none is installed. It keeps the rows that pass isValid, sorts them by index
 * into OrderList, runs LoadingIndicator.OnLoadEmblems over them and then sets IsLoaded.
 * UpdateNewEmblems writes a given list as the installed CSV plus a version file when that version
 * is not on disk, then replaces OrderList and runs the same loader. The writer reuses the three
 * header lines the build step read, so a build must have parsed a file before an update writes
 * one.
 */
using System.Collections;
using System.Collections.Generic;
using Ext.Async;
using Ext.String;
using UnityEngine;

namespace com.quaretra.project.app.view
{
    using Ext.Unity3D;
    using Ext.Unity3D.Cdn;
    using System.Text;
    using System;
    using System.IO;
    using ReadWriteCsv;

    public class EmblemInfo
    {
        /// <summary>
        /// Both paths must be set before any instance is built or a coroutine runs;
        /// PATH_INSTALL_FOLDER is joined directly to the code, so it needs its own trailing
        /// separator.
        /// </summary>
        public static string PATH_INSTALL_FOLDER { get; set; }
        public static string PATH_INSTALL_CSV { get; set; }

        private string id { get; set; }
        public short code { get; set; }
        public int index { get; set; }
        public string emblemImageUrl { get; set; }
        public string imagePath { get; private set; }
        public string imageVersionPath { get; private set; }

        private WWWFile.DownloadPath DownloadPath_;
        /// <summary>
        /// Built on first access from emblemImageUrl, imagePath and the URL's query text, then
        /// reused; for an invalid instance imagePath is null.
        /// </summary>
        public WWWFile.DownloadPath DownloadPath
        {
            get
            {
                if (DownloadPath_ == null)
                {
                    DownloadPath_ = new WWWFile.DownloadPath
                        (emblemImageUrl, imagePath, UriQuery.ExtractQueryText(emblemImageUrl), true);
                }

                return DownloadPath_;
            }
        }

        public bool isValid
        {
            get
            {
                // An emblem counts only with a non-empty id and URL and with both code and index
                // different from -1.
                return !(string.IsNullOrEmpty(id) ||
                         code == -1 ||
                         index == -1 ||
                         string.IsNullOrEmpty(emblemImageUrl));
            }
        }

        // ############################## build emblems ##############################
        private static string[] CsvHeader = new string[3];
        public static List<EmblemInfo> OrderList;
        public static bool IsLoaded { get; set; }

        /// <summary>
        /// index arrives as a short but is stored in an int property.
        /// </summary>
        public EmblemInfo(string id, short code, short index, string emblemImageUrl)
        {
            this.id = id;
            this.code = code;
            this.index = index;
            this.emblemImageUrl = emblemImageUrl;

            if (isValid)
            {
                // Example: code 12 gives PATH_INSTALL_FOLDER followed by "12.i.bytes", and the
                // version path is derived from that. Invalid instances keep both paths null.
                imagePath = new StringBuilder()
                    .Append(PATH_INSTALL_FOLDER)
                    .Append(this.code)
                    .Append(".i.bytes")
                    .ToString();
                imageVersionPath = WWWFile.MakeVersionPath(imagePath);
            }
        }

        public static void BuildEmblemsRuntime(CancellableSignal signal)
        {
            // IsLoaded stays false until the coroutine finishes every step; a cancel at any yield
            // leaves it false.
            IsLoaded = false;

            CoroutineTaskManager.AddTask(OnBuildEmblemsRuntime(signal));
        }

        private static IEnumerator OnBuildEmblemsRuntime(CancellableSignal signal)
        {
            string csvPath = PATH_INSTALL_CSV;

            // A failure to create the folder is only logged, and loading still goes on.
            try
            {
                string dirName = Path.GetDirectoryName(csvPath);
                if (!Directory.Exists(dirName))
                    Directory.CreateDirectory(dirName);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }

            byte[] csvBytes = null;
            // Only a successful load fills csvBytes; on failure it stays null, which leads to an
            // empty OrderList below.
            WWWFile.OnResultCallback callback = (WWWFile.Result ret) =>
            {
                if (ret.Value.IsSucceed)
                {
                    csvBytes = ret.Value.Bytes;
                }
                else
                {
                    Debug.LogWarning("BUILTIN_EMBLEM_LOAD_FAILED:" + ret.Value.Error + ", EXCEPT:" + ret.Value.Except);
                }
            };

            WWWFile.Result wait = null;
            // The installed file takes priority, and the built-in copy at the same path is used
            // only when no file exists there.
            if (File.Exists(csvPath))
            {
                wait = WWWFile.LoadFrom_File(WWWFile.TYPE.BURST, csvPath, null, 0, WWWFile.ORDER.CHAINED, callback);
            }
            else
            {
                wait = WWWFile.LoadFrom_Location(WWWFile.TYPE.BURST,
                    WWWFile.Location.CreateBuiltIn(csvPath.ToBuiltInUrl()), 0, WWWFile.ORDER.CHAINED, callback);
            }

            // Polls once per frame until the load is done, checking for cancellation after each
            // frame.
            while(!wait.Value.IsDone)
            {
                yield return 0;
                if (CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            yield return 0;
            if (CancellableSignal.IsCanceled(signal))
                yield break;

            LinkedList<EmblemInfo> emblemInfos = new LinkedList<EmblemInfo>();

            if (csvBytes != null)
            using (CsvFileReader reader = new CsvFileReader(csvBytes.ToStream()))
            {
                // The first three lines are kept as raw strings rather than parsed as rows, so
                // UpdateNewEmblems can write the same header back.
                CsvHeader[0] = reader.ReadLine();
                CsvHeader[1] = reader.ReadLine();
                CsvHeader[2] = reader.ReadLine();

                CsvRow row = new CsvRow();
                while (reader.ReadRow(row))
                {
                    int i = 0;
                    string id = row[i++];
                    // Each row needs at least four cells: id, code, index and URL. short.Parse
                    // throws on a non-numeric cell or one outside -32768..32767, which ends the
                    // coroutine before OrderList changes.
                    short code = short.Parse(row[i++]);
                    short index = short.Parse(row[i++]);
                    string emblemImageUrl = row[i++];

                    EmblemInfo ei = new EmblemInfo(id, code, index, emblemImageUrl);
                    if (ei.isValid)
                        emblemInfos.AddLast(ei);
                }
            }

            yield return 0;
            if (CancellableSignal.IsCanceled(signal))
                yield break;

            // The existing list object is cleared and refilled rather than replaced, so holders of
            // the old reference see the new contents.
            if (OrderList == null)
                OrderList = new List<EmblemInfo>(emblemInfos.Count);

            OrderList.Clear();
            foreach (EmblemInfo ei in emblemInfos)
            {
                OrderList.Add(ei);
            }

            // Ascending by index; List.Sort is not stable, so emblems that share an index have no
            // fixed order.
            OrderList.Sort((l, r) => l.index < r.index ? -1 : l.index > r.index ? 1 : 0);

            yield return 0;
            if (CancellableSignal.IsCanceled(signal))
                yield break;

            // The loader is stepped by hand so cancellation can be checked after each value it
            // yields.
            IEnumerator loader = LoadingIndicator.OnLoadEmblems(signal, OrderList);
            
            while (loader.MoveNext())
            {
                yield return loader.Current;
                if (CancellableSignal.IsCanceled(signal))
                    yield break;
            }
            
            if (CancellableSignal.IsCanceled(signal))
                yield break;

            IsLoaded = true;
        }

        public static void UpdateNewEmblems(CancellableSignal signal, string csvVer, List<EmblemInfo> newEmblems, Action callback)
        {
            CoroutineTaskManager.AddTask(OnUpdateNewEmblems(signal, csvVer, newEmblems, callback));
        }

        private static IEnumerator OnUpdateNewEmblems(CancellableSignal signal, string csvVer, List<EmblemInfo> newEmblems, Action callback)
        {
            string csvPath = PATH_INSTALL_CSV;

            // Writing is skipped when the CSV for csvVer is already on disk; OrderList is replaced
            // and loaded in either case.
            if (!WWWFile.FileExists(csvPath, csvVer))
            {
                try
                {
                    string dirName = Path.GetDirectoryName(csvPath);
                    if (!Directory.Exists(dirName))
                        Directory.CreateDirectory(dirName);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e);
                    // A failed folder creation or CSV write stops the coroutine without calling
                    // callback.
                    yield break;
                }

                // write emblems csv file
                try
                {
                    if (File.Exists(csvPath))
                        File.Delete(csvPath);

                    using (CsvFileWriter writer = new CsvFileWriter(csvPath))
                    {
                        // These are the header lines captured by the last build; UpdateNewEmblems
                        // never reads them itself.
                        writer.WriteLine(CsvHeader[0]);
                        writer.WriteLine(CsvHeader[1]);
                        writer.WriteLine(CsvHeader[2]);

                        for (int i = 0; i < newEmblems.Count; i++)
                        {
                            EmblemInfo ei = newEmblems[i];
                            CsvRow row = new CsvRow();
                            row.Add(ei.id);
                            row.Add(ei.code.ToString());
                            row.Add(ei.index.ToString());
                            row.Add(ei.emblemImageUrl);
                            writer.WriteRow(row);
                        }

                        writer.Flush();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e);
                    yield break;
                }

                yield return 0;
                if (CancellableSignal.IsCanceled(signal))
                    yield break;

                // write .ver file
                try
                {
                    // Written only after the CSV is flushed and closed; a failure here is logged
                    // but does not stop the update.
                    File.WriteAllText(WWWFile.MakeVersionPath(csvPath), csvVer);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e);
                }
            }

            yield return 0;
            if (CancellableSignal.IsCanceled(signal))
                yield break;

            // since this point, emblems csv file must be exist.
            OrderList = new List<EmblemInfo>(newEmblems);
            // OrderList is a new copy of newEmblems, so sorting leaves the caller's list in its
            // order; unlike the build path, entries are not filtered by isValid.
            OrderList.Sort((l, r) => l.index < r.index ? -1 : l.index > r.index ? 1 : 0);

            yield return 0;
            if (CancellableSignal.IsCanceled(signal))
                yield break;

            IEnumerator loader = LoadingIndicator.OnLoadEmblems(signal, OrderList);

            while (loader.MoveNext())
            {
                yield return loader.Current;
                if (CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            if (CancellableSignal.IsCanceled(signal))
                yield break;

            // Runs only when every step completes without a cancel or a write failure.
            if (callback != null)
                callback();
        }
    }
}
