/*
 * Builds an in-memory view of the group records held in Storage<short, GroupData>. Open wraps each
 * record in a Data, which links the group's members from ArtistControl.Map and registers its
 * emblem image with AssetControl. Open also collects emblem download info, builds DisplayList and
 * starts an emblem update whose completion callback sets IsDone. ArtistControl must already be
 * filled before Open, because each Data constructor reads it. After Close, Find returns null and
 * UpdateDisplayList does nothing, since both check IsOpened first.
 */
using UnityEngine;
using System.Collections.Generic;

using Ext.Collection.AntiGC;
using Ext.Unity3D.Cdn;

using com.quaretra.project.app.util;
using com.quaretra.project.app.view;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.control.contents
{
	public static class GroupControl
	{
		const string CLASSNAME = "GroupControl";

		public static bool IsExistCard = false;

		public static bool IsOpened{ get; private set; }
		public static bool IsDone{ get; private set; }

		public static Dictionary<short, Data> Map{ get; private set; }
		public static FastArray<Data> DisplayList{ get; private set; }

		public static void Open ()
		{
			// Close runs first, so reopening discards the previous Map and DisplayList before the
			// flags are reset.
			Close ();
			IsOpened = true;
			IsDone = false;
			Map = new Dictionary<short, Data> (Storage<short, GroupData>.Count);
			List<EmblemInfo> emblemInfoList = new List<EmblemInfo> (Map.Count);
			var lln = Storage<short, GroupData>.First;
			while (lln != null) {
				var pair = lln.Value;
				lln = lln.Next;
				var data = new Data (pair.Value);
				// Dictionary.Add throws on a duplicate key, which would abort Open with IsOpened
				// already set to true.
				Map.Add (pair.Key, data);
				// An emblem is queued for update only when the record has an emblem index and a
				// non-null image path.
				if (data.EmblemIndex.HasValue) {
					var downloadPath = data.EmblemImagePath;
					if (downloadPath != null) {
						emblemInfoList.Add (new EmblemInfo (data.EmblemBuiltInResId, data.Code, data.EmblemIndex.Value, WWWFile_DownloadPathExternalInterface.Url (downloadPath)));
					}
				}
			}
			UpdateDisplayList ();
			IsDone = false;
			// The cancel predicate returns true once IsOpened is false, so a Close, or a later
			// Open that calls Close, stops this update.
			EmblemInfo.UpdateNewEmblems (
				new Ext.Async.CancellableSignal (() => {
					return !IsOpened;
				}, null, 1), 
				WWWFile.ReadVersion (WWWFile.MakeVersionPath (AssetPathControl.PATH_FILE_ASSET_GROUP)), 
				emblemInfoList, 
				() => {
					IsDone = true;
				});
		}
		public static void Close ()
		{
			if (IsOpened) {
				IsOpened = false;
				IsDone = false;
				Map = null;
				DisplayList = null;
			}
		}
		public static Data Find (short code)
		{
			Data result;
			// IsOpened is tested first because Map is null after Close.
			if (IsOpened && Map.TryGetValue (code, out result)) {
				return result;
			}
			return null;
		}
		public static void UpdateDisplayList ()
		{
			if (IsOpened) {
				List<Data> list = new List<Data> ();
           		var enumerator = Map.GetEnumerator ();
				while (enumerator.MoveNext ()) {
					try {
						var data = enumerator.Current.Value;
						list.Add (data);
					} catch (System.Exception e) {
						UnityEngine.Debug.LogWarning (e);
					}
				}
				// Sorts ascending by Index, so Indexes 3, 1, 2 become 1, 2, 3.
				list.Sort ((Data l, Data r) => {
					return (l.Index < r.Index) ? -1 : ((l.Index > r.Index) ? 1 : 0);
				});
				// The time is read once, so every group is tested against the same instant.
				var now = TimeControl.CurrentTime;
				// The capacity covers every group, but only groups whose DisplayTerm contains now
				// are added.
				DisplayList = new FastArray<Data> (list.Count);
				for (int i = 0; i < list.Count; i++) {
					try {
						var data = list [i];
						if (data.IsDisplayed (now)) {
							DisplayList.Add (data);
						}
					} catch (System.Exception e) {
						UnityEngine.Debug.LogWarning (e);
						UnityEngine.Debug.LogWarning ("IDX:" + i);
					}
				}
			}
		}

		/// <summary>
		/// Wraps one GroupData record and exposes its fields, with the group's member list and
		/// distinct member positions built once at construction.
		/// </summary>
		public class Data : System.IComparable<Data>
		{
			GroupData model;
			WWWFile.DownloadPath emblemImagePath;

			public Data (GroupData model)
			{
				this.model = model;
				ArtistList = new FastArray<ArtistControl.Data> (this.MemberCount, this.MemberCount);
				Summary = new FastValueArray<PositionType> (this.MemberCount);
				var v = ArtistControl.Map.Values;
				foreach (var artist in v) {
					if (this.Code == artist.GroupCode) {
						// Each member is stored at its own Index slot, not in the order Map.Values
						// yields them.
						ArtistList [artist.Index] = ArtistControl.Find (artist.Code);
						if (artist.Position.HasValue) {
							// Summary keeps each position only once, in the order positions are
							// first seen.
							if (!Summary.Contains (artist.Position.Value)) {
								Summary.Add (artist.Position.Value);
							}
						}
					}
				}
				// Reading EmblemImagePath here also builds and caches the path.
				AssetControl.AddDownloadPath (this.EmblemImagePath);
			}
			public short Code {
				get {
					return model.code;
				}
			}
			public Term DisplayTerm {
				get {
					return TypeUtility.ToTerm (model, 5, -5);
				}
			}
			public int Index {
				get {
					return model.index;
				}
			}
			public string Name {
				get {
					return LocaleControl.GetString (model.localeName);
				}
			}
			public string CardBookName {
				get {
					return LocaleControl.GetString (model.cardLocaleName);
				}
			}
			public short MemberCount {
				get {
					return model.memberCount;
				}
			}
			public string AnalyticsData {
				get {
					return model.analyticsData;
				}
			}
			public string ProfileGroupName {
				get {
					return LocaleControl.GetString (model.profileGroupName);
				}
			}
			public WWWFile.DownloadPath EmblemImagePath {
				get {
					// The path is built on first access and reused afterwards.
					if (this.emblemImagePath == null) {
						this.emblemImagePath = 
							AssetPathControl.ToImagePath (this.model.emblemImage, 
							                              AssetPathControl.PATH_FOLDER_IMAGE_EMBLEM, 
							                              this.Code.ToString ());
					}
					return this.emblemImagePath;
				}
			}
			public short? EmblemIndex {
				get {
					return model.emblemIndex;
				}
			}
			public string EmblemBuiltInResId {
				get {
					return this.model.emblemBuiltInResId;
				}
			}
			public FastArray<ArtistControl.Data> ArtistList{ get; private set; }
			public FastValueArray<PositionType> Summary{ get; private set; }
			public int SummaryCount{ get { return this.Summary.Count; } }

			public bool IsDisplayed (System.DateTime now)
			{
				return DisplayTerm.Contains (now);
			}
			public int GetArtistIndex (short code)
			{
				// Returns -1 for an unknown artist code. It does not check that the artist belongs
				// to this group.
				var v = ArtistControl.Find (code);
				if (v != null) {
					return v.Index;
				}
				return -1;
			}

			public int CompareTo (Data other)
			{
				// A null other counts as smaller, so null sorts first.
				if (other == null) {
					return 1;
				}
				// Uses the difference of Indexes, for example 7 against 4 gives 3, so this one
				// sorts after.
				return this.Index - other.Index;
			}
		}
	}
}
