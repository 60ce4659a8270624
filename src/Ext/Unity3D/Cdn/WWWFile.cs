/*
 * Loads a resource as bytes and hands it to callers through Result handles. It tries, in turn, the
 * RAM cache, a local file whose version sits in a ".ver" side file, and a location, which is
 * either a network URL fetched with WWW or a built-in file path. Load builds a Value, answers from
 * the RAM cache or joins a queued load with the same key, or else queues the Value on the least
 * busy Worker by priority or on the solo list. Update must run every frame: it steps each worker's
 * current load and every solo load through the Run coroutine, and Finish fills the Value, feeds
 * the RAM cache and calls the waiting callbacks. Each Result holds one reference on its Value, and
 * only data with no references leaves the RAM cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using com.quaretra.project.app.control;

namespace Ext.Unity3D.Cdn
{
	/////////////////////////////////////////////////////////////////////////////
	// WWWFile: loads a resource from the RAM cache, the local file cache (version
	// kept in a ".ver" side file) or a location (network over WWW, or built-in file)
	/////////////////////////////////////////////////////////////////////////////
	public static class WWWFile
	{
		#region Types
		public enum TYPE
		{
			BYTES,
			BURST,
			Txt,
			WWW,
			TEXTURE,
			texture2d,
		}

		/// <summary>
		/// Load tests only MERGE and CHECK_FIRST_RAM_DATA. With any other order a new Value is
		/// queued, even when the same key is already waiting, unless the RAM cache answers first.
		/// </summary>
		public enum ORDER
		{
			MERGE,					// share a load of the same resource already waiting or running
			CHAINED,
			SEQUENTIAL,
			FILE_AND_LOCATION,
			CHECK_FIRST_RAM_DATA,	// answer from the RAM cache when it holds the resource
		}

		[Flags]
		public enum OPTION : uint
		{
			NONE = 0,
			USE_RAM_CACHE = 1,
		}

		public enum STATE
		{
			Idle,
			Loading,
		}

		public delegate void OnResultCallback(Result ret);

		/////////////////////////////////////////////////////////////////////////
		// Location: where a resource is fetched from
		/////////////////////////////////////////////////////////////////////////
		public class Location
		{
			/// <summary>
			/// Called on a finished download that has no error; false fails the load with "invalid
			/// response".
			/// </summary>
			public delegate bool ValidChecker(UnityEngine.WWW www);

			public static string BuiltInVersion { get; set; }
			public static ValidChecker NetDefaultValidChecker { get; set; }

			public string Url { get; private set; }
			public bool IsBuiltIn { get; private set; }
			public bool NoVersionCheck { get; private set; }

			/// <summary>
			/// With noVersionCheck true, Run never reads the local file first and always fetches
			/// from the location, though the fetched bytes are still saved to the file.
			/// </summary>
			public static Location CreateNet(string url, bool noVersionCheck)
			{
				return new Location { Url = url, NoVersionCheck = noVersionCheck };
			}

			public static Location CreateBuiltIn(string url)
			{
				return new Location { Url = url, IsBuiltIn = true };
			}

			// a built-in location when the url is not on the network
			public static Location CreateAuto(string filePath, string url, string version)
			{
				// A network location skips the version check exactly when no version is given.
				if (IsNetUrl(url))
					return CreateNet(url, null == version);
				return CreateBuiltIn(url);
			}
		}

		/////////////////////////////////////////////////////////////////////////
		// Value: the state and the data of one load
		/////////////////////////////////////////////////////////////////////////
		public class Value
		{
			internal TYPE type;
			internal string version;
			internal Location location;
			/// <summary>
			/// True when FilePath is non-empty; it makes Run try the file and save what it fetches.
			/// </summary>
			internal bool fromFile;
			internal bool useRam;
			/// <summary>
			/// Queues keep lower numbers first, so 0 is the most urgent.
			/// </summary>
			internal uint priority;
			/// <summary>
			/// The number of open Results on this Value; RamCache evicts only entries whose count
			/// is 0 or below.
			/// </summary>
			internal int refCount;
			public int RefCount
			{
				get { return refCount; }
			}
			/// <summary>
			/// Result and callback pairs waiting for Finish, which runs each of them once.
			/// </summary>
			internal List<KeyValuePair<Result, OnResultCallback>> callbacks = new List<KeyValuePair<Result, OnResultCallback>>();
			/// <summary>
			/// The Run coroutine, created by the first Step.
			/// </summary>
			internal IEnumerator task;
			Texture2D texture;

			public bool IsDone { get; internal set; }
			public bool IsSucceed { get; internal set; }
			public float Progress { get; internal set; }
			public byte[] Bytes { get; internal set; }
			public string Error { get; internal set; }
			public Exception Except { get; internal set; }
			public string Url { get; internal set; }
			public string FilePath { get; internal set; }

			public string Utf8
			{
				// Decodes Bytes again on every read; the value is null until a load succeeds.
				get { return null == Bytes ? null : Encoding.UTF8.GetString(Bytes); }
			}

			public string Ascii
			{
				get { return null == Bytes ? null : Encoding.ASCII.GetString(Bytes); }
			}

			public Texture2D Texture
			{
				get
				{
					// The "!texture" test is also true once the Texture2D has been destroyed, so
					// the texture is rebuilt from Bytes.
					if (!texture && null != Bytes)
					{
						texture = new Texture2D(2, 2);
						texture.LoadImage(Bytes);
					}
					return texture;
				}
			}

			internal string Key
			{
				// The file path wins over the URL, so two loads of the same file from different
				// URLs share one key, merge, and share one RAM entry.
				get { return string.IsNullOrEmpty(FilePath) ? Url : FilePath; }
			}
		}

		/////////////////////////////////////////////////////////////////////////
		// Result: a handle on a load; Close releases it
		/////////////////////////////////////////////////////////////////////////
		public class Result
		{
			public string Key { get; internal set; }
			public Value Value { get; internal set; }

			/// <summary>
			/// A second Close does nothing because Value has been cleared. Only the reference count
			/// drops, which lets the RAM cache evict the data.
			/// </summary>
			public void Close()
			{
				if (null == Value)
					return;

				--Value.refCount;
				Value = null;
			}
		}

		/////////////////////////////////////////////////////////////////////////
		// Worker: loads its list one at a time
		/////////////////////////////////////////////////////////////////////////
		public class Worker
		{
			public STATE state;
			public List<Value> list = new List<Value>();
			internal Value current;
		}

		/////////////////////////////////////////////////////////////////////////
		// RamCache: loaded data kept in memory, weighed in bytes
		/////////////////////////////////////////////////////////////////////////
		public class RamCache
		{
			/// <summary>
			/// The key holds a FilePath or a Url (see Value.Key); recent lists the same keys from
			/// oldest to newest use.
			/// </summary>
			internal Dictionary<string, Value> map = new Dictionary<string, Value>();
			internal LinkedList<string> recent = new LinkedList<string>();

			public int Count
			{
				get { return map.Count; }
			}

			public int CommitCount { get; internal set; }
			public long WeightCurrent { get; internal set; }

			public int Capacity
			{
				get { return WWWFile.Capacity; }
			}

			public long WeightCapacity
			{
				get { return MemoryCapacity; }
			}

			// data in use, and data kept only as cache
			public IEnumerable<KeyValuePair<string, Value>> Foreground
			{
				get { return map.Where(pair => 0 < pair.Value.refCount); }
			}

			public IEnumerable<Value> Background
			{
				get { return map.Values.Where(value => 0 >= value.refCount); }
			}

			/// <summary>
			/// A hit moves the key to the end of recent, which marks it as the most recently used;
			/// a null key always misses.
			/// </summary>
			internal Value Find(string key)
			{
				Value value;
				if (null == key || !map.TryGetValue(key, out value))
					return null;

				recent.Remove(key);
				recent.AddLast(key);
				return value;
			}

			internal void Commit(Value value)
			{
				string key = value.Key;
				// Removing the key first stops a recommit of the same key from counting its bytes
				// twice or adding a second entry to recent.
				Remove(key);
				map[key] = value;
				recent.AddLast(key);
				WeightCurrent += value.Bytes.Length;
				++CommitCount;

				// the oldest unused data leaves first when over capacity
				for (var node = recent.First; null != node && MemoryCapacity < WeightCurrent; )
				{
					// The next node is read before Remove, because Remove unlinks the current
					// node.
					var next = node.Next;
					if (0 >= map[node.Value].refCount)
						Remove(node.Value);
					node = next;
				}
			}

			internal void Remove(string key)
			{
				Value value;
				if (!map.TryGetValue(key, out value))
					return;

				map.Remove(key);
				recent.Remove(key);
				WeightCurrent -= value.Bytes.Length;
			}

			internal void RemoveUnused()
			{
				// The keys are copied because Remove changes recent during the loop.
				var keys = new List<string>(recent);
				foreach (var key in keys)
				{
					if (0 >= map[key].refCount)
						Remove(key);
				}
			}

			internal void Clear()
			{
				map.Clear();
				recent.Clear();
				WeightCurrent = 0;
			}
		}
		#endregion

		#region DownloadPath
		/////////////////////////////////////////////////////////////////////////
		// DownloadPath: one downloadable resource = url, local file, version
		/////////////////////////////////////////////////////////////////////////
		public class DownloadPath
		{
			public enum STATUS
			{
				OK,
				INVALID_URL,
				DUPLICATED,
			}

			public delegate bool UrlCheckerCallback(string url);

			/// <summary>
			/// A HashSet of references, since Equals is not overridden, so it holds each shared
			/// path until ClearShared.
			/// </summary>
			static HashSet<DownloadPath> shared = new HashSet<DownloadPath>();

			string url;
			string filePath;
			string version;

			public DownloadPath(string url) : this(url, null, null)
			{
			}

			// a shared path is remembered until ClearShared
			public DownloadPath(string url, string filePath, string version, bool isShared = false)
			{
				this.url = url;
				this.filePath = filePath;
				this.version = version;
				if (isShared)
					shared.Add(this);
			}

			public static void ClearShared()
			{
				shared.Clear();
			}

			public string Url() { return url; }
			public string FilePath() { return filePath; }
			public string Version() { return version; }
			public bool IsBuiltIn() { return !IsNetUrl(url); }

			public Location Locations()
			{
				return IsBuiltIn() ? Location.CreateBuiltIn(url) : Location.CreateNet(url, null == version);
			}

			public string _UnsafeAccess_Url() { return url; }
			public string _UnsafeAccess_FilePath() { return filePath; }
			public string _UnsafeAccess_Version() { return version; }
			public bool _UnsafeAccess_IsBuiltIn() { return IsBuiltIn(); }
			public Location _UnsafeAccess_Locations() { return Locations(); }

			// OK when the url passes the checker and the file was not met before in dup
			public STATUS CheckStatus(UrlCheckerCallback checker, HashSet<string> dup)
			{
				// Built-in URLs skip the checker, and a null checker passes every URL.
				if (!IsBuiltIn() && null != checker && !checker(url))
					return STATUS.INVALID_URL;

				string key = string.IsNullOrEmpty(filePath) ? url : filePath;
				// The dup set carries over between calls. With paths "a", "b", "a", the first two
				// return OK and the third returns DUPLICATED.
				if (null != dup && !dup.Add(key))
					return STATUS.DUPLICATED;

				return STATUS.OK;
			}

			// the URI of the file to open: the installed file, or the built-in url
			public static string GetFileInstalledUri(DownloadPath path)
			{
				if (null == path)
					return null;

				if (path.IsBuiltIn() || string.IsNullOrEmpty(path.filePath))
					return path.url;

				return MakeFileUrl.Rebuild(path.filePath);
			}

			public override string ToString()
			{
				return string.Format("url:{0}, file:{1}, ver:{2}", url, filePath, version);
			}
		}
		#endregion

		#region Settings
		/// <summary>
		/// Four workers by default; the Capacity setter replaces the whole array.
		/// </summary>
		static Worker[] workers = new Worker[] { new Worker(), new Worker(), new Worker(), new Worker() };
		/// <summary>
		/// Solo loads are all stepped together each Update, with no limit from Capacity.
		/// </summary>
		static List<Value> solos = new List<Value>();
		static RamCache ramCache = new RamCache();

		// number of workers loading at the same time
		public static int Capacity
		{
			get { return workers.Length; }
			set
			{
				// Pending loads are stopped first, so they end as "stopped" and their callbacks
				// run before the old workers are dropped.
				StopTasks();
				// At least one worker is kept, because Load reads workers[0].
				workers = new Worker[Math.Max(1, value)];
				for (int i = 0; i < workers.Length; ++i)
					workers[i] = new Worker();
			}
		}

		// bytes the RAM cache may hold
		public static int MemoryCapacity { get; set; } = 64 * 1024 * 1024;

		public static Worker[] LoadList
		{
			get { return workers; }
		}

		public static List<Value> SoloList
		{
			get { return solos; }
		}

		public static RamCache RamCacheMap
		{
			get { return ramCache; }
		}
		#endregion

		#region Files
		public static string MakeVersionPath(string file)
		{
			return file + ".ver";
		}

		public static string ReadVersion(string versionPath)
		{
			// Returns null when there is no side file, so a file saved without a version never
			// matches a non-null version.
			return File.Exists(versionPath) ? File.ReadAllText(versionPath) : null;
		}

		// the file is there, with this version when one is given
		public static bool FileExists(string file, string version)
		{
			if (string.IsNullOrEmpty(file) || !File.Exists(file))
				return false;

			// For example, file "a.bin" with version "3" passes only when "a.bin.ver" holds
			// exactly "3"; a null version accepts any existing file.
			return null == version || version == ReadVersion(MakeVersionPath(file));
		}

		public static bool DownloadPathExists(DownloadPath path)
		{
			return null != path && FileExists(path.FilePath(), path.Version());
		}

		static void SaveFile(string file, byte[] bytes, string version)
		{
			string dir = Path.GetDirectoryName(file);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);

			// The data is written before the version, and a null version deletes an old side file,
			// so a stale version cannot vouch for new bytes.
			File.WriteAllBytes(file, bytes);
			string versionPath = MakeVersionPath(file);
			if (null != version)
				File.WriteAllText(versionPath, version);
			else if (File.Exists(versionPath))
				File.Delete(versionPath);
		}

		static bool IsNetUrl(string url)
		{
			return null != url && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
		}
		#endregion

		#region Load
		/// <summary>
		/// There is no location, so a missing file or a file with a different version fails with
		/// "file not found".
		/// </summary>
		public static Result LoadFrom_File(TYPE type, string filePath, string version, uint priority, ORDER order, OnResultCallback callback)
		{
			return Load(type, null, filePath, version, null, priority, order, false, false, callback);
		}

		public static Result LoadFrom_Location(TYPE type, Location location, uint priority, ORDER order, OnResultCallback callback)
		{
			return Load(type, null == location ? null : location.Url, null, null, location, priority, order, false, false, callback);
		}

		/// <summary>
		/// Options overloads run as solo loads with MERGE order, priority 0 and no callback, so the
		/// caller polls Result.Value.IsDone.
		/// </summary>
		public static Result LoadFrom_Location(TYPE type, Location location, uint options)
		{
			return Load(type, null == location ? null : location.Url, null, null, location, 0, ORDER.MERGE, UseRam(options), true, null);
		}

		public static Result LoadFrom_File_or_Location(TYPE type, string filePath, string version, Location location, uint priority, ORDER order, OnResultCallback callback)
		{
			return Load(type, null == location ? null : location.Url, filePath, version, location, priority, order, false, false, callback);
		}

		public static Result LoadFrom_File_or_Location(TYPE type, string filePath, string version, Location location, uint options)
		{
			return Load(type, null == location ? null : location.Url, filePath, version, location, 0, ORDER.MERGE, UseRam(options), true, null);
		}

		/// <summary>
		/// Queued on the workers with MERGE order and the RAM cache always checked.
		/// </summary>
		public static Result LoadFrom_Ram_or_File_or_Location(TYPE type, string url, string filePath, string version, Location location)
		{
			return Load(type, url, filePath, version, location, 0, ORDER.MERGE, true, false, null);
		}

		static bool UseRam(uint options)
		{
			return 0 != (options & (uint)OPTION.USE_RAM_CACHE);
		}

		/// <summary>
		/// Returns null only when there is nothing to load and no callback. A call with a callback
		/// but no source is queued, and Run then fails it with "file not found".
		/// </summary>
		static Result Load(TYPE type, string url, string filePath, string version, Location location, uint priority, ORDER order, bool useRam, bool solo, OnResultCallback callback)
		{
			// nothing to load and no one waiting: no file and no location
			if (string.IsNullOrEmpty(filePath) && null == location && string.IsNullOrEmpty(url) && null == callback)
				return null;

			// CHECK_FIRST_RAM_DATA turns on the RAM check even when useRam is false.
			var value = new Value { type = type, Url = url, FilePath = filePath, version = version, location = location, priority = priority, fromFile = !string.IsNullOrEmpty(filePath), useRam = useRam || ORDER.CHECK_FIRST_RAM_DATA == order };
			string key = value.Key;

			// from the RAM cache
			if (value.useRam)
			{
				var cached = ramCache.Find(key);
				// A null version accepts whatever version is cached.
				if (null != cached && (null == version || version == cached.version))
					return Attach(cached, callback);
			}

			// joined to the same load already waiting or running
			if (ORDER.MERGE == order)
			{
				var pending = FindPending(key);
				if (null != pending)
					return Attach(pending, callback);
			}

			// Attach runs before queueing, so the new Value starts with one reference.
			var ret = Attach(value, callback);
			if (solo)
			{
				solos.Add(value);
			}
			else
			{
				// Picks the least busy worker, counting its running load. Ties keep the earlier
				// worker: with loads of 2, 1, 1 and 3, worker 1 is chosen.
				Worker worker = workers[0];
				foreach (var w in workers)
				{
					if (w.list.Count + (null == w.current ? 0 : 1) < worker.list.Count + (null == worker.current ? 0 : 1))
						worker = w;
				}

				// The Value is inserted before the first entry with a larger priority. For
				// priorities [0, 2, 5], a new priority 2 lands at index 2, giving [0, 2, 2, 5], so
				// equal priorities keep their arrival order.
				int index = worker.list.FindIndex(v => priority < v.priority);
				worker.list.Insert(index < 0 ? worker.list.Count : index, value);
			}
			return ret;
		}

		static Result Attach(Value value, OnResultCallback callback)
		{
			var ret = new Result { Key = value.Key, Value = value };
			++value.refCount;
			if (null != callback)
			{
				// A finished Value, such as a RAM hit, calls the callback at once, before Load
				// returns.
				if (value.IsDone)
					callback(ret);
				else
					value.callbacks.Add(new KeyValuePair<Result, OnResultCallback>(ret, callback));
			}
			return ret;
		}

		/// <summary>
		/// Searches the solo list first, then each worker's running load and its list, and returns
		/// the first Value with the same key.
		/// </summary>
		static Value FindPending(string key)
		{
			if (null == key)
				return null;

			foreach (var v in solos)
			{
				if (key == v.Key)
					return v;
			}
			foreach (var w in workers)
			{
				if (null != w.current && key == w.current.Key)
					return w.current;
				foreach (var v in w.list)
				{
					if (key == v.Key)
						return v;
				}
			}
			return null;
		}

		// file first (when its version matches), then the location
		static IEnumerator Run(Value value)
		{
			// The file is read first only when there is no location, or when a version is given
			// and the location checks versions. For example, a version of "3" with a net location
			// created with noVersionCheck false reads "x.bin" if "x.bin.ver" holds "3".
			if (value.fromFile && (null == value.location || (null != value.version && !value.location.NoVersionCheck)) && FileExists(value.FilePath, value.version))
			{
				Finish(value, File.ReadAllBytes(value.FilePath), null, null);
				yield break;
			}

			if (null == value.location)
			{
				Finish(value, null, "file not found: " + value.FilePath, null);
				yield break;
			}

			byte[] bytes;
			if (!IsNetUrl(value.location.Url))
			{
				string path = value.location.Url.StartsWith("file://") ? value.location.Url.Substring("file://".Length) : value.location.Url;
				if (!File.Exists(path))
				{
					Finish(value, null, "built-in file not found: " + path, null);
					yield break;
				}
				bytes = File.ReadAllBytes(path);
			}
			else
			{
				var www = new UnityEngine.WWW(value.location.Url);
				while (!www.isDone)
				{
					// Network progress is scaled to at most 0.9; Finish sets it to 1.
					value.Progress = 0.9f * www.progress;
					yield return null;
				}

				if (!string.IsNullOrEmpty(www.error))
				{
					Finish(value, null, www.error, null);
					www.Dispose();
					yield break;
				}

				if (null != Location.NetDefaultValidChecker && !Location.NetDefaultValidChecker(www))
				{
					Finish(value, null, "invalid response: " + value.location.Url, null);
					www.Dispose();
					yield break;
				}

				bytes = www.bytes;
				www.Dispose();
			}

			// Fetched bytes are saved together with the version, so the next load with the same
			// version reads them from the file.
			if (value.fromFile)
				SaveFile(value.FilePath, bytes, value.version);

			Finish(value, bytes, null, null);
		}

		/// <summary>
		/// Success means bytes are present, even an empty array. Progress and IsDone are set before
		/// any callback runs.
		/// </summary>
		static void Finish(Value value, byte[] bytes, string error, Exception except)
		{
			value.Bytes = bytes;
			value.Error = error;
			value.Except = except;
			value.IsSucceed = null != bytes;
			value.Progress = 1f;
			value.IsDone = true;

			if (value.IsSucceed && value.useRam)
				ramCache.Commit(value);

			// The list is swapped out before the calls, so each stored callback runs once. Any
			// Attach made from inside a callback sees IsDone and calls back at once.
			var callbacks = value.callbacks;
			value.callbacks = new List<KeyValuePair<Result, OnResultCallback>>();
			foreach (var c in callbacks)
				c.Value(c.Key);
		}

		// advances a load; false once it is done
		static bool Step(Value value)
		{
			// The coroutine advances once per call. Any exception ends the load with the
			// exception's message.
			if (null == value.task)
				value.task = Run(value);

			try
			{
				if (value.task.MoveNext())
					return true;
			}
			catch (Exception e)
			{
				if (!value.IsDone)
					Finish(value, null, e.Message, e);
			}

			// Ensures that a false return always leaves the Value done.
			if (!value.IsDone)
				Finish(value, null, "stopped", null);
			return false;
		}
		#endregion

		#region Frame
		// called every frame: each worker advances its current load, then takes the next one
		public static void Update()
		{
			foreach (var w in workers)
			{
				// A load taken from the list is stepped in the same frame.
				if (null == w.current && 0 < w.list.Count)
				{
					w.current = w.list[0];
					w.list.RemoveAt(0);
					w.state = STATE.Loading;
				}

				if (null != w.current && !Step(w.current))
				{
					w.current = null;
					w.state = STATE.Idle;
				}
			}

			// Iterates backwards so that RemoveAt does not skip the entry after a removed one.
			for (int i = solos.Count - 1; 0 <= i; --i)
			{
				if (!Step(solos[i]))
					solos.RemoveAt(i);
			}
		}

		public static void RemoveUnusedRamCacheAll()
		{
			ramCache.RemoveUnused();
		}

		// every waiting or running load ends as failed
		public static void StopTasks()
		{
			// The queues are emptied before any Finish, so a callback that calls Load queues a
			// fresh load instead of one that is about to be stopped.
			var values = new List<Value>(solos);
			solos.Clear();
			foreach (var w in workers)
			{
				if (null != w.current)
					values.Add(w.current);
				values.AddRange(w.list);
				w.current = null;
				w.list.Clear();
				w.state = STATE.Idle;
			}

			foreach (var v in values)
			{
				if (!v.IsDone)
					Finish(v, null, "stopped", null);
			}
		}

		/// <summary>
		/// Also empties the RAM cache; CommitCount keeps its value.
		/// </summary>
		public static void Terminate()
		{
			StopTasks();
			ramCache.Clear();
		}
		#endregion
	}
}
