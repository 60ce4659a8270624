/*
 * Loads news entries from storage into a map keyed by code, then builds a display list for the
 * current language, sorted by Index. The list keeps only entries whose display term contains the
 * current time. Entries whose Uri has the "ss" scheme and host "leaguetip" or "extranews" get
 * their image path replaced with the league tip image or the extra news image. Open always calls
 * Close first, so state is rebuilt from scratch. While closed, Find returns null and
 * UpdateDisplayList does nothing.
 */
using System;
using System.Collections.Generic;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;
using com.quaretra.project.app.util;

namespace com.quaretra.project.app.control.contents {
    public static class NewsControl {
        private const string CLASSNAME = "NewsControl";
		private static System.Comparison<Data> indexComparison;
		public static int RefreshTime = 300;

        #region state
		public static Boolean IsOpened { get; private set; }
		public static Dictionary<Int16, Data> Map { get; private set; }
		public static Ext.Collection.AntiGC.FastArray<Data> DisplayList { get; private set; }
		#endregion

		public static void Open() {
			// Calling Close first drops any earlier Map and DisplayList, so calling Open again
			// reloads cleanly.
			Close();
			IsOpened = true;
			Map = new Dictionary<Int16, Data>(Storage<Int16, NewsData>.Count);
			var node = Storage<Int16, NewsData>.First;
			while (node != null) {
				var item = node.Value;
				node = node.Next;
				// Each Data constructor registers its default image path with AssetControl, so
				// building the map also queues every news image. Map.Add throws if a storage key
				// repeats.
				var data = new Data(item.Value);
				Map.Add(item.Key, data);
			}
			// Update display list
			UpdateDisplayList();				
		}

		public static void Close() {
			if (IsOpened) {
				IsOpened = false;
				Map = null;
				DisplayList = null;
			}
		}

		public static Data Find(Int16 code) {
			Data data;
			// Gives null both when the control is closed and when the code is absent.
			return IsOpened && Map.TryGetValue(code, out data) ? data : null;
		}

		public static void UpdateDisplayList() {
			if (IsOpened) {
				var collection = new List<Data>();
				var enumerator = Map.GetEnumerator();
				while (enumerator.MoveNext()) {
					// Each entry is wrapped in its own try, so one failing entry is logged and
					// skipped instead of ending the whole rebuild.
					try {
						var item = enumerator.Current;
						var data = item.Value;
						if (data.TargetLanguage == LocaleControl.LanguageBuiltInType) {							
							collection.Add(data);
						}
					} catch (Exception ex) {
						UnityEngine.Debug.LogWarning(ex);
					}
				}
				// Sorts ascending by Index. List.Sort is not stable, so entries with equal Index
				// have no fixed order between them.
				collection.Sort((Data l, Data r) => {
					return (l.Index < r.Index) ? -1
					     : (l.Index > r.Index) ? 1 : 0;
				});
				// The time is read once, so every entry is tested against the same instant.
				var now = TimeControl.CurrentTime;
				// The capacity is the language-filtered count. Entries outside their display term
				// are never added, so the list can end up shorter.
				DisplayList = new Ext.Collection.AntiGC.FastArray<Data>(collection.Count);
				for (Int32 i = 0, imax = collection.Count; i < imax; ++i) {
					try {
						var data = collection[i];
						if (data.IsDisplayed(now)) {
							// 화면표시
							var scheme = data.Uri.Scheme.ToLower();
							if (scheme == "ss") {
								var host = data.Uri.Host.ToLower();
								if (host == "leaguetip") {
									// 리그 팁
									var imageUrl = LeagueControl.TipImageUrl;
									var folder = AssetPathControl.PATH_FOLDER_IMAGE_LEAGUE_TIP;
									// The league class becomes a suffix; for example, class 2
									// gives "_2".
									var extra = string.Format("_{0}", (Int32)LeagueControl.LeagueClass);
									// With an empty tip URL, the entry keeps its default news
									// image path.
									if (!string.IsNullOrEmpty(imageUrl)) {
										data.ImagePath = AssetPathControl.ToImagePath(imageUrl, folder, data.Code.ToString(), extra);
									}
								} else if (host == "extranews") {
									// 경품
									var extraNews = ExtraNewsControl.GetExtraNews();
									if (extraNews == null) {										
										// Skips the Add, so an extranews entry is left off the
										// display list while no extra news exists.
										continue;
									}
									var imageUrl = extraNews.ImageUrl;
									var folder = AssetPathControl.PATH_FOLDER_IMAGE_EXTRA_NEWS;
									var extra = string.Format("_{0}", extraNews.Code);
									if (!String.IsNullOrEmpty(imageUrl)) {
										data.ImagePath = AssetPathControl.ToImagePath(imageUrl, folder, data.Code.ToString(), extra);
									}
									data.ExtraUri = extraNews.Uri;
								}
							}
							DisplayList.Add(data);
						}
					} catch (Exception ex) {
						// The logged index is the position in the sorted, filtered collection, not
						// a storage key.
						UnityEngine.Debug.LogWarning(ex);
						UnityEngine.Debug.LogWarning("IDX:" + i);
					}
				}
			}
		}

		/// <summary>
		/// Wraps one NewsData record. ImagePath and Uri are computed on first use and cached, and
		/// either one can be overwritten by UpdateDisplayList.
		/// </summary>
		public class Data {
			// @SERIALIZE
			private NewsData model;

			// @NON-SERIALIZE
			private Ext.Unity3D.Cdn.WWWFile.DownloadPath imagePath;
			private Uri uri;

			public Data(NewsData model) {
				this.model = model;
				AssetControl.AddDownloadPath(ImagePath);
			}

			public Int16 Code {
				get { return this.model.code; }
			}
			public Int16 Index {
				get { return this.model.index; }
			}
			public Language TargetLanguage {
				get { return this.model.targetLanguage; }
			}
			public Term DisplayTerm {
				// Built from the model again on every access; IsDisplayed relies on it.
				get { return TypeUtility.ToTerm(this.model, 5, -5); }
			}
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath ImagePath {
				get {
					if (imagePath == null) {
						imagePath = AssetPathControl.ToImagePath(
							this.model.image,
							AssetPathControl.PATH_FOLDER_IMAGE_NEWS,
							Code.ToString(),
							null
						);
					}
					return imagePath;
				}
				set { imagePath = value; }
			}
			public Uri Uri {
				get {
					if (uri == null) {
						// Parsed on first access. A malformed or null string makes the Uri
						// constructor throw, which UpdateDisplayList catches and logs.
						uri = new Uri(this.model.uri);
					}
					return uri;
				}
				set { uri = value; }
			}
			public Uri ExtraUri { get; set; }

			public Boolean IsDisplayed(DateTime now) {
				return DisplayTerm.Contains(now);
			}
		}
    }
}
