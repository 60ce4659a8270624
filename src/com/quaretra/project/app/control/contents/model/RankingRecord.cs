/*
 * Collects a user's five music scores from an IRecord into a list sorted for display, and exposes
 * the best entry and the sum of the scores.
 */
using UnityEngine;
using System.Collections.Generic;
using com.quaretra.project.client.model.account.based;

namespace com.quaretra.project.app.control.contents.model {
	public class RecordInfo {
		public short MusicID;
		public int Score;

		public RecordInfo(short id, int score) {
			this.MusicID = id;
			this.Score = score;
		}

	}


	public class RankingRecord : itf.IRankingRecord {

		public RankingRecord(IRecord raw) {
			List = new List<RecordInfo>();
			List.Add(new RecordInfo(raw.music1ID, raw.score1));
			List.Add(new RecordInfo(raw.music2ID, raw.score2));
			List.Add(new RecordInfo(raw.music3ID, raw.score3));
			List.Add(new RecordInfo(raw.music4ID, raw.score4));
			List.Add(new RecordInfo(raw.music5ID, raw.score5));
			// Highest score first; on equal scores an entry with MusicID -1 is placed after the
			// other, and the rest follow ascending MusicID.
			List.Sort((RecordInfo l, RecordInfo r) => {
				if(l.Score < r.Score) {
					return 1;
				}
				if(l.Score > r.Score)  {
					return -1;
				}
				if(l.MusicID == -1) {
					return 1;
				}
				if(r.MusicID == -1) {
					return -1;
				}
				return l.MusicID.CompareTo(r.MusicID);
			});
		}

		/// <summary>
		/// Keeps the given list itself, unsorted, so its order is the caller's.
		/// </summary>
		public RankingRecord(List<RecordInfo> list) {
			List = list;
		}

		public IRecord Raw {get; private set;}
		public List<RecordInfo> List {get; private set;}

		public RecordInfo TopRecord {
			get {
				return List != null && 0 < List.Count ? List[0] : null;
			}
		}

		/// <summary>
		/// Sum of every entry's score, or 0 when List is null or empty.
		/// </summary>
		public int TotalScore {
			get {
				if(List == null) return 0;
				int result = 0;
				for(int i = 0; i < List.Count; i++) {
					result += List[i].Score;
				}
				return result;
			}
		}

	}


}
