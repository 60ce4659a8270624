/*
 * Base entry for a ranking list: wraps a Person for display values, holds a rank, a score, an
 * optional record of per-music scores and an update time, and supplies the ordering used to sort
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;
using com.quaretra.project.client.model.account.based;
using com.quaretra.project.app.control.contents.itf;
using Ext.Unity3D.Cdn;
using System;
using Ext;

namespace com.quaretra.project.app.control.contents.model {
	public class Ranking {
		public Ranking() {

		}

		public Ranking(IUser user) {
			UpdateUser(user);
		}

		public Person User {get; set;}

		/// <summary>
		/// True only when logged in and when both ObjectID and name match the current user.
		/// </summary>
		public bool IsMe {
			get {
				if(!LoginControl.IsLogined || User == null) {
					return false;
				}
				return User.ObjectID == UserControl.ObjectID && Name == UserControl.Nickname;
			}
		}


		public string Name {
			get {
				return User != null ? User.Name : string.Empty;
			}


		}


		public int ProfileCode {
			get {
				return User != null ? User.ProfileCode : -1;
			}
		}

		public InventoryControl.CardItem CardItem {
			get {
				return User != null ? User.CardItem : null;
			}
		}

		public short EmblemGroupCode {
			get {
				return User != null ? User.EmblemGroupCode : (short)-1;
			}
		}



		public int Rank {get; set;}
		public int Score {get; set;}

		public IRankingRecord Record {get; set;}
		public RecordInfo TopRecord {
			get {
				return Record != null ? Record.TopRecord : null;
			}
		}
		public List<RecordInfo> RecordList {
			get {
				return Record != null ? Record.List : null;
			}
		}

		/// <summary>
		/// Reuses the existing Person, so the same object is kept across updates.
		/// </summary>
		public void UpdateUser(IUser user) {
			if(User == null) {
				User = new Person();
			}
			User.SetData(user);
		}

		public void ExtractPath(List<WWWFile.DownloadPath> paths) {
			User.ExtractPath(paths);
		}

		/// <summary>
		/// Both record getters return -1 for a missing record list or an index out of range.
		/// </summary>
		public int GetRecordScore(int index) {
			if(RecordList == null || index < 0 || RecordList.Count <= index) {
				return -1;
			}
			return RecordList[index].Score;
		}
		public short GetRecordMusic(int index) {
			if(RecordList == null || index < 0 || RecordList.Count <= index) {
				return -1;
			}
			return RecordList[index].MusicID;
		}

		public IRankingTime UpdatedAt {get; set;}

		public long UpdatedTimeMs {
			get {
				return UpdatedAt != null ? UpdatedAt.UpdatedTimeMs : -1;
			}
		}

		public DateTime UpdatedTime {
			get {
				return UpdatedAt != null ? UpdatedAt.UpdatedTime : SystemExtension.DateNone;
			}
		}



		/// <summary>
		/// Sorts highest score first, then larger UpdatedTimeMs, then larger ObjectID; -1 means l
		/// comes first, so scores of 500 and 300 return -1. A tie on score and time reads User on
		/// both sides, which must then be non-null.
		/// </summary>
		public static int Compare(Ranking l, Ranking r) {
			if(l.Score < r.Score) return 1;
			if(l.Score > r.Score) return -1;
			
			if(l.UpdatedTimeMs < r.UpdatedTimeMs) return 1;
			if(l.UpdatedTimeMs > r.UpdatedTimeMs) return -1;
			
			if(l.User.ObjectID < r.User.ObjectID) return 1;
			if(l.User.ObjectID > r.User.ObjectID) return -1;
			return 0;
		}

	}


}
