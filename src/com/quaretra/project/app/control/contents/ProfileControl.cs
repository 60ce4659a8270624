/*
 * Loads profile definitions into Map, keyed by code. It also fills groupMap, which maps each group
 * code to the first profile code seen for it in storage order. Each Data computes a sort Index
 * from its artist, registers its image for download, and reports whether the current time lies
 * within its sale period. Close resets Map but leaves groupMap in place until the next Open
 * replaces it.
 */
using System;
using System.Collections.Generic;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents {
    public class ProfileControl {
        private const string CLASSNAME = "ProfileControl";
		public static class TYPE { public const short NORMAL = 0, EVENT = 1; }
		public static class ProfileEVENT_TYPE { public const short TYPE_NORMAL = 0, TYPE_PERIOD = 1; }
		
        #region state
		public static Boolean IsOpened { get; private set; }
		public static Dictionary<Int32, Data> Map { get; private set; }
		
		public static Dictionary<Int16, Int32> groupMap { get; private set; } 
		#endregion

		public static void Open() {
			Close();
			IsOpened = true;
			Map = new Dictionary<Int32, Data>(Storage<Int32, ProfileData>.Count);
			groupMap = new Dictionary<Int16, Int32>();
			var node = Storage<Int32, ProfileData>.First;
			while (node != null) {
				var item = node.Value;
				node = node.Next;
				var data = new Data(item.Value);
				Map.Add(item.Key, data);
                // The first profile in storage order wins; later profiles of the same group are
                // not recorded.
                if(!groupMap.ContainsKey(data.GroupCode)) {
					groupMap.Add(data.GroupCode, data.Code);
				}
			}
		}

		public static void Close() {
			if (IsOpened) {
				IsOpened = false;
				Map = null;
			}
		}
		
		public static Data Find(Int32 code) {
			Data data;
			return IsOpened && Map.TryGetValue(code, out data) ? data : null;
		}

		public class Data : IComparable<Data> {
			// @SERIALIZE
			private ProfileData model;

			// @NON-SERIALIZE
			private Ext.Unity3D.Cdn.WWWFile.DownloadPath profileImagePath;

			public Data(ProfileData model) {
				this.model = model;
                // ArtistControl has to be loaded before Open. With an artist whose LocalNameCode
                // is 3 and a model index of 7, Index is 307. If the lookup returns null, Index is
                // just the model index.
                artistData = ArtistControl.Find(ArtistCode);
				if(artistData != null){
					Index = (artistData.LocalNameCode * 100) + this.model.index;
				} else {
					Index = this.model.index;
				}
				// Reading the property builds and caches the path before it is registered.
				AssetControl.AddDownloadPath(ProfileImagePath);
			}

			public Int32 Code {
				get { return this.model.code32; }
			}
			public Int16 GroupCode {
				get { return this.model.groupCode; }
			}
			public Int16 ArtistCode {
				get { return this.model.artistCode; }
			}
			public Int16 EventType {
				get { return this.model.eventType; }
			}
			public Int16 ProfileType {
				get { return this.model.profileType; }
			}
			public Int16 SaleItem {
				get { return this.model.saleItem; }
			}
			public Int16 PaymentType {
				// A missing payment type reads as 0.
				get { return this.model.paymentType ?? 0; }
			}
			public int Price {
				get { return this.model.price; }
			}
			public String EventCode {
				get { return this.model.eventCode; }
			}
			public String AnalyticsData {
				get { return this.model.analyticsData; }
			}
			public Int64 StartAt {
				// A missing time reads as 0; WithinPeriod treats an EndAt of 0 as "no end".
				get { return this.model.timeStartAt.HasValue ? this.model.timeStartAt.Value : 0/*INVALID*/; }
			}
			public Int64 EndAt {
				get { return this.model.timeEndAt.HasValue ? this.model.timeEndAt.Value : 0/*INVALID*/; }
			}
			public Int32 Index { get; private set; }
			public ArtistControl.Data artistData { get; private set; }

			public Boolean WithinPeriod {
				get {
					Boolean isPeriod = false;

					// With no end time, the profile counts as within period whatever its start.
					// Otherwise now must be strictly after the start and strictly before the end.
					if(EndAt == 0) {
						isPeriod = true;
					}else {
						var now = TimeControl.CurrentTime;
						var startAt = TimeExtension.MsToDateTime(StartAt);
						TimeSpan resultTimeSpan = now - startAt;
						double resultStartAt = resultTimeSpan.TotalMilliseconds;

						var endAt = TimeExtension.MsToDateTime(EndAt);
						resultTimeSpan = endAt - now;
						double resultEndAdd = resultTimeSpan.TotalMilliseconds;

						if (resultStartAt > 0 && resultEndAdd > 0) {
							isPeriod = true;
						}
					}

					return isPeriod;
				}
			}

			public Ext.Unity3D.Cdn.WWWFile.DownloadPath ProfileImagePath {
				get {
					if (profileImagePath == null) {
						profileImagePath = AssetPathControl.ToImagePath(
							this.model.profileImage,
							AssetPathControl.PATH_FOLDER_IMAGE_PROFILE,
							Code.ToString(),
							null
						);
					}
					return profileImagePath;
				}
			}

			public Int32 CompareTo(Data other) {
				if(other == null){
					return 1;
				}
				// Orders by Index ascending. A null other compares as smaller, so it sorts first.
				return this.Index - other.Index;
			}
		}
    }
}
