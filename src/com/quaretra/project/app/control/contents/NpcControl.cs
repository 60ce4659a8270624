/*
 * Fills empty slots of a ranking array with generated NPC entries. Open loads NPC definitions into
 * Map, and Find depends on it. SetupNpc first picks a per-TYPE set of distinct NPC codes and
 * stores them in user prefs. It then picks a reference rank among the real users and passes it to
 * SettingNpc. SettingNpc gives each empty slot an NPC's nickname and profile, plus a score, a
 * record list and a leader card derived from the reference. Each filled slot becomes the reference
 * for the next one. MusicControl and CardControl data must be loaded, because record and card
 * generation loop over and index into them.
 */
using System;
using System.Collections.Generic;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;
using UnityEngine;

using Random = UnityEngine.Random;

namespace com.quaretra.project.app.control.contents {
    public class NpcControl {
        private const string CLASSNAME = "NpcControl";

        /// <summary>
        /// Weights for record slots, in order from first to fifth. AllocateRatio indexes this table
        /// by slot, so a record count above five is outside its range.
        /// </summary>
        private static float[] RatioList = new float[] {
            1.2f,
            1.1f,
            1.0f,
            0.9f,
            0.8f,
        };

        #region state
		public static Boolean IsOpened { get; private set; }
		public static Dictionary<Int16, Data> Map { get; private set; }
		#endregion

		public static void Open() {
			Close();
			IsOpened = true;
			Map = new Dictionary<Int16, Data>(Storage<Int16, NpcData>.Count);
			var node = Storage<Int16, NpcData>.First;
			while (node != null) {
				var item = node.Value;
				node = node.Next;
				var data = new Data(item.Value);
				Map.Add(item.Key, data);
			}
		}

		public static void Close() {
			if (IsOpened) {
				IsOpened = false;
				Map = null;
			}
		}
		
		public static Data Find(Int16 code) {
			Data data;
			return IsOpened && Map.TryGetValue(code, out data) ? data : null;
		}

		/// <summary>
		/// The key looks like "npc_create_weekly". Storing true makes the next InitNpc redraw the
		/// NPC picks.
		/// </summary>
		public static void SetBuilding(TYPE type, bool isBuilding) {
			UserControl.Prefs.SetInt(
				string.Format("npc_create_{0}", type.ToString().ToLower()),
	            isBuilding ? 1 : 0,
				false
			);
		}

		private static bool GetBuilding(TYPE type) {
			// Defaults to 1, so the first call for a type always draws NPCs.
			return UserControl.Prefs.GetInt(string.Format("npc_create_{0}", type.ToString().ToLower()), 1) == 1;
		}

		private static void SetNpc(TYPE type, Int32 index, Int16 value) {
			UserControl.Prefs.SetInt(
				string.Format("npc_code_{0}_{1}", type.ToString().ToLower(), index),
	            value,
				false
			);
		}

		private static Int16 GetNpc(TYPE type, Int32 index) {
			// Reads 0 for a slot that was never stored.
			return (Int16) UserControl.Prefs.GetInt(string.Format("npc_code_{0}_{1}", type.ToString().ToLower(), index), 0);
		}

		public static void SetupNpc(Ranking[] ranking, Int32 maxCount, TYPE type, Int16 promote = 5) {
			InitNpc(maxCount, type);

			Ranking lastRank = null;
			InventoryControl.CardItem tempCard = null;

            // Scanning forward leaves lastRank at the real user with the highest array index; the
            // backward scan leaves it at the lowest. tempCard is the card of the last user met
            // that has one, which can belong to a different rank than lastRank.
            if(0 < promote) {
				for (var i = 0; i < ranking.Length; ++i) {
					var rank = ranking[i];
					if (rank != null && rank.User != null) {
						lastRank = rank;
						if(rank.CardItem != null)
						tempCard = rank.CardItem;
					}
				}
			}
            else {
				for (var i = ranking.Length - 1; 0 <= i; --i) {
					var rank = ranking[i];
					if (rank != null && rank.User != null) {
						lastRank = rank;
						if(rank.CardItem != null)
						tempCard = rank.CardItem;
					}
				}
			}

			SettingNpc(ranking, lastRank, tempCard, type, promote);
		}

		private static void InitNpc(Int32 maxCount, TYPE type){
			var building = GetBuilding(type);
			// Returns without drawing once the picks are built, or when there are no NPCs.
			if(!building || Storage<Int16, NpcData>.Count <= 0){
                return;
			}

			var index = 0;

			var cacheList = new List<int>();
			// Rejection sampling: a value in [0, Count) is accepted only if it is a stored key and
			// not already taken. The loop only ends if at least maxCount stored keys lie in that
			// range.
			while(index < maxCount) {
				var rand = (Int16)UnityEngine.Random.Range(0, Storage<Int16, NpcData>.Count);
				if(Storage<Int16, NpcData>.Contains(rand) && !cacheList.Contains(rand)){
					SetNpc(type, index, rand);
					cacheList.Add(rand);
					++index;
				}
			}

			// Clearing the flag keeps the same NPC picks across later calls until
			// SetBuilding(type, true).
			SetBuilding(type, false);
		}

		private static void SettingNpc(Ranking[] ranking, Ranking lastRank, InventoryControl.CardItem tempCard, TYPE type, Int16 promote = 5) {
            var level = 1;
			var npcIndex = 0;
			var musicCount = 0;
            var maxCount = 0;
			// maxCount is the reference rank's number of record slots; musicCount counts the slots
			// that hold a song.
			if (lastRank != null && lastRank.RecordList != null) {
				maxCount = lastRank.RecordList.Count;
				foreach (var record in lastRank.RecordList) {
					if(record.MusicID != -1) {
						musicCount++;
					}
				}
			}

			// 상위권
			if(0 < promote) {
				// Empty slots take NPC indexes 0, 1, 2… in walk order. Setting lastRank to the
				// slot just filled chains the scores: a reference of 1000 gives a first NPC in
				// 950..999, and the next NPC is drawn below that.
				for (var i = 0; i < ranking.Length; ++i) {
					var rank = ranking[i];
					if (rank != null && rank.User == null) {

						// 레벨 계산
						level = CalcLevel(level, type, npcIndex, promote);
						var score = CalcScore(lastRank, type, npcIndex, promote);

						var record = GetRecord(musicCount, maxCount, score);
						var card = GetCard(tempCard, record);

						var npcCode = GetNpc(type, npcIndex);
						// Needs Open to have run; otherwise Find returns null.
						var npc = Find(npcCode);
						var user = new User();
						user.objectID = -1;
						user.nickname = npc.Nickname;
						user.profileCode = npc.Profile.Code;
						user.leaderCard = card;
						ranking[i].UpdateUser(user);
						ranking[i].Record = new RankingRecord(record);
						ranking[i].Score = score;

						lastRank = rank;
						npcIndex++;
					}
				}
			}
			// 하위권
			else {
				// Same as above, walking from the end. Scores chain upward, each at least one
				// above the previous reference.
				for (var i = ranking.Length - 1; 0 <= i; --i) {
					var rank = ranking[i];
					if (rank != null && rank.User == null) {

						// 레벨 계산
						level = CalcLevel(level, type, npcIndex, promote);
						var score = CalcScore(lastRank, type, npcIndex, promote);

						var record = GetRecord(musicCount, maxCount, score);
						var card = GetCard(tempCard, record);

						var npcCode = GetNpc(type, npcIndex);
						var npc = Find(npcCode);
						var user = new User();
						user.objectID = -1;
						user.nickname = npc.Nickname;
						user.profileCode = npc.Profile.Code;
						user.leaderCard = card;
						ranking[i].UpdateUser(user);
						ranking[i].Record = new RankingRecord(record);
						ranking[i].Score = score;

						lastRank = rank;
						npcIndex++;
					}
				}
			}
		}

		/// <summary>
		/// Splits totalScore across records. It returns null for a non-positive score or a
		/// reference with no songs. The count is randomized to one less, the same, or one more,
		/// then clamped to [1, maxCount]; for example, 3 songs with 5 slots gives 2 to 4.
		/// </summary>
		private static List<RecordInfo> GetRecord(Int32 count, Int32 maxCount, int totalScore) {
			if(totalScore <= 0){
				return null;
			}

			if(count <= 0) {
				return null;
			}

			var rand = Random.Range(count - 1, count + 2);
			count = Mathf.Clamp(rand, 1, maxCount);

			if(0 < count) {
				var percentageList = AllocateRatio(count);
				var recordList = new List<RecordInfo>(maxCount);
				var sum = 0;
				// Always produces maxCount entries. Slots past count are filled with MusicID -1
				// and score 0.
				for(var i = 0; i < maxCount; ++i){
					if(i < count) {
						var musicCode = GetMusicCode(recordList);
						// Truncates each share. For 1000 split three ways, the ratios are 0.36,
						// 0.33 and 0.30, giving 360, 330 and 300, a sum of 990.
						var score = (Int32) (totalScore * percentageList[i]);
						recordList.Add(new RecordInfo(musicCode, score));
						sum += score;
					} else {
						recordList.Add(new RecordInfo(-1, 0));
					}
				}
				// The shortfall goes to the first record; in the example it becomes 370. A sum
				// above totalScore is left as it is.
				if(sum < totalScore) {
					var differ = totalScore - sum;
					recordList[0].Score += differ;
				}
				return recordList;
			}
            else {
				return null;
			}
		}

		private static float[] AllocateRatio(Int32 musicCount) {
			var totalRatio = GetTotalRatio(musicCount);
			var ratioList = new float[musicCount];
			for(var i = 0; i < musicCount; ++i){
				// Each weight is divided by the sum of the first musicCount weights and rounded to
				// two decimals; for example, 1.2 / 3.3 gives 0.36.
				var ratio = (float)Math.Round(RatioList[i] / totalRatio, 2);
				ratioList[i] = ratio;	
			}
			return ratioList;
		}

		private static float GetTotalRatio(Int32 musicCount) {
			var valueSum = 0f;

			for(var i = 0; i < musicCount; ++i){
				valueSum += RatioList[i];
			}

			return valueSum;
		}

		/// <summary>
		/// Draws random codes in [0, Map.Count) until one resolves to a song that clashes with no
		/// listed song by code or group. The loop has no other exit.
		/// </summary>
		private static Int16 GetMusicCode(List<RecordInfo> recordList) {
			while(true) {
				var rand = (Int16)Random.Range(0, MusicControl.Map.Count);
				var musicData = MusicControl.GetData(rand);
				if(musicData != null) {
					var isContain = IsContainsMusic(recordList, musicData);
					if(!isContain){
						return rand;
					}
				}
			}
		}

		/// <summary>
		/// A record counts as a clash if it has the same song code, or a song in the same
		/// GroupCode.
		/// </summary>
		private static bool IsContainsMusic(List<RecordInfo> recordList, MusicControl.Data musicData) {
			foreach(var record in recordList){
				if(record.MusicID == musicData.Code) {
                    return true;
				}
                else {
					var music = MusicControl.GetData(record.MusicID);
					if (music != null) {
						if (music.GroupCode == musicData.GroupCode) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The leader card is a random card from the first record's song group, with the reference
		/// card's grade. The level comes from Random.Range(1, maxLevel), which excludes maxLevel;
		/// for example, an R card at level 4 gives levels 1 to 4. Returns null without records or a
		/// reference card.
		/// </summary>
		private static LeaderCard GetCard(InventoryControl.CardItem cardItem, List<RecordInfo> recordList) {
			if(recordList != null && 0 < recordList.Count) {
				var record = recordList[0];
				if(record != null && record.MusicID != -1 && cardItem != null) {
					var music = MusicControl.GetData(record.MusicID);
					if (music != null) {
						var cardList = CardControl.FindToCardList(music.GroupCode);
						var cardIndex = UnityEngine.Random.Range(0, cardList.Count);
						var data = cardList[cardIndex];
						var maxLevel = cardItem.IsRCard ? (Int32)(cardItem.Level + 1) : InventoryControl.MaxCardLevel;
						var randomLevel = (Int16)UnityEngine.Random.Range(1, maxLevel);
						return new LeaderCard {
							grade = cardItem.Grade,
							cardID = data.Code,
							level = randomLevel
						};
					}
				}
			}
			return null;
		}

		private static Int32 CalcLevel(Int32 level, TYPE type, Int32 npcIndex, Int16 promote = 5) {
			// Changes level only at NPC indexes 0, 5, 10… and only when it is above 3.
			if(npcIndex % 5 == 0 && 3 < level){
                return 0 < promote ? level - 1 : level + 1;
			}
			return level;
		}

		private static Int32 CalcScore(Ranking ranking, TYPE type, Int32 npcIndex, Int16 promote = 5) {
			var trr = 0;
            var maxScore = int.MaxValue;
			if(0 < promote) {
				// For promote, the score is drawn from [95% of the reference, reference), so 1000
				// gives 950 to 999. Otherwise it is drawn from [reference + 1, 105%), so 1000
				// gives 1001 to 1049.
				trr = Mathf.Clamp((Int32)(ranking.Score * 0.95f), 0, int.MaxValue);
				maxScore = ranking.Score;
			}
            else {
				trr = ranking.Score + 1;
				maxScore = Mathf.Clamp((Int32)(ranking.Score * 1.05f), 0, int.MaxValue);
			}

			var score = Random.Range(trr, maxScore);
            return score;
		}

        public enum TYPE {
	        Weekly,
        }

		/// <summary>
		/// Nickname is resolved through LocaleControl on each access. Profile is an ArtistControl
		/// lookup that can return null, and SettingNpc dereferences it.
		/// </summary>
		public class Data {
			// @SERIALIZE
			private NpcData model;

			public Data(NpcData model) {
				this.model = model;
			}

			public String Nickname {
				get { return LocaleControl.GetString(this.model.nickname); }
			}
			public ArtistControl.Data Profile {
				get { return ArtistControl.Find(this.model.profileCode); }
			}
		}
    }
}
