/*
 * Tracks what the player has selected for the next song and drives a play from start to result:
 * the selected song and difficulty, local best records and star totals, the unlock and challenge
 * missions, and the server calls for starting and completing a stage. Selection state lives in
 * Unity PlayerPrefs or UserControl.Prefs, while records are read from and written to the shared
 * Storage<short, Record>. A normal play runs StageStart, then ResultGameStart, which charges the
 * play cost. Then the Results object is filled and StageComplete or SuperstarLeagueComplete
 * reports it. Last, ResultGameComplete and StageComplete_Step2 register the cards that were
 * provided. A hidden-game selection takes precedence over the stored song code and difficulty
 * while it is set. Superstar league mode swaps in the day's song and the league's own start and
 * complete calls.
 */
using System;
using System.Collections.Generic;
using Ext.Collection.AntiGC;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.control.contents.model;
using static com.quaretra.project.client.Client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;
using Newtonsoft.Json;
using UnityEngine;

namespace com.quaretra.project.app.control.contents {

	public static class GameControl {
		
		////////////////////////////////////////////////////////////////////////////////////////////////
		// Defines
		//
		public const short MUSIC_AUTOSYNC = 52;
		
		//
		// internal
		private const string CLASSNAME = "GameControl";

		public static bool bDuplLogin = false;

		////////////////////////////////////////////////////////////////////////////////////////////////
		// State
		//
		#region open

		/// <summary>
		/// ゲームコントロールが開かれているかどうか
		/// </summary>
		public static bool IsOpened { get; private set; }

		/// <summary>
		/// ゲームコントロールを開く
		/// </summary>
		public static void Open() {
			// Close runs first so that opening again clears the hidden-game selection and the
			// chapter reward set before IsOpened is set.
			Close();
			IsOpened = true;
		}

		/// <summary>
		/// ゲームコントロールを閉じる
		/// </summary>
		public static void Close() {
			// The guard makes Close a no-op while closed, so calling it twice, or before any Open,
			// leaves SelectedHiddenGame and OwnChapterRewards untouched.
			if (IsOpened) {
				IsOpened = false;
				OwnChapterRewards = null;

				SelectedHiddenGame = null;
			}
		}
		#endregion
		////////////////////////////////////////////////////////////////////////////////////////////////

		#region PlayCount

		/// <summary>
		/// ゲーム実行回数
		/// </summary>
		public static int PlayCount { 
			get {
				// The play count and play time are kept in Unity PlayerPrefs directly, not in
				// UserControl.Prefs, so they are stored apart from the values kept through
				// UserControl.
				return PlayerPrefs.GetInt("Once_PlayCount", 0);
			}
			set {
				PlayerPrefs.SetInt("Once_PlayCount", value);
			}
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////////////////////
		#region PlayTime

		/// <summary>
		/// ゲーム実行日時
		/// </summary>
		public static long PlayTime { 
			get {
				// A missing or empty entry reads as 0; otherwise the stored text must parse as a
				// long, which holds for anything written through the setter's ToString.
				string str = PlayerPrefs.GetString("Once_PlayTime", null);
				return string.IsNullOrEmpty(str) ? 0 : long.Parse(str);
			}
			set {
				PlayerPrefs.SetString("Once_PlayTime", value.ToString());
			}
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////////////////////
		// Difficults

		#region Difficults

		/// <summary>
		/// 選択中の楽曲難易度
		/// </summary>
		public static Difficult SelectedDifficult { 
			get {
				// A selected hidden game with a ForceDifficult overrides the stored difficulty;
				// the setter still writes the stored value, so the choice returns once the hidden
				// game is cleared.
				var hidden = SelectedHiddenGame;
				if (hidden != null) {
					if (hidden.ForceDifficult != null) {
						return hidden.ForceDifficult.Value;
					}
				}
				return (Difficult)UserControl.Prefs.GetInt("cfg_dif", 0);
			}
			set { 
				UserControl.Prefs.SetInt("cfg_dif", (int)value, false);
			}
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////////////////////
		// Game Selection filter

		#region selection filter

		/// <summary>
		/// 選択中の隠し曲情報またはnull
		/// </summary>
		public static HiddenGameControl.Data SelectedHiddenGame { get; set; }

		/// <summary>
		/// Plays of hidden songs are reported under a separate analytics category; with no song
		/// selected this returns "Play".
		/// </summary>
		public static string IngameAnalyticsCategory {
			get {
				var data = SelectedMusic;
				return (data != null && data.IsHidden) ? "HiddenPlay" : "Play";
			}
		}


		/// <summary>
		/// 選択中の楽曲コード
		/// </summary>
		public static short SelectedMusicCode {

			get {
				// While a hidden game is selected its music code wins over the stored one; with
				// neither, the result is -1.
				var hidden = SelectedHiddenGame;
				if (hidden != null) {
					return hidden.MusicCode;
				}
				return (short)PlayerPrefs.GetInt("fdgsnjrgsergvern", -1);
			}
			// Writing here does not change what the getter returns while SelectedHiddenGame is
			// non-null.
			set {
				PlayerPrefs.SetInt("fdgsnjrgsergvern", value);
			}
		}
		
		/// <summary>
		/// 選択中の楽曲情報
		/// </summary>
		public static MusicControl.Data SelectedMusic {
			get {
				// In superstar league mode the day's song is returned no matter what
				// SelectedMusicCode holds, so anything that reads SelectedMusic follows the league
				// song.
				if (IsSuperstarLeague) {
					return SuperstarLeagueControl.Music.TodayMusicData;
				} else {
					return MusicControl.GetData(SelectedMusicCode);
				}
			}
		}

		private static short forceSelectMusicCode_ = -1;
		public static short ForceSelectedMusicCode
		{
			get { return forceSelectMusicCode_; }
			set { forceSelectMusicCode_ = value; }
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////////////////////
		// Total star count.

		#region StarCount
		private static int StarCountAll_;
		public static int RPBonusRevision = 9000;
		public static int RPBonus = 275;

		public static int RPBonusEasy = 30;
		public static int RPBonusNormal = 75;
		public static int RPBonusHard = 150;

		/// <summary>
		/// 計算する
		/// </summary>
		private static void CalcStarCountAll() {
			// The total is reset before summing, so when the record storage is not open the total
			// becomes 0 instead of keeping a stale value.
			StarCountAll_ = 0;
			if (Storage<short, Record>.IsOpened) {
				foreach (Record r in Storage<short, Record>.Values) {
					StarCountAll_ += GetRecordStarCount(r);
				}
			}
		}
		#endregion
		////////////////////////////////////////////////////////////////////////////////////////////////

		#region OwnChapterRewards

		private static HashSet<short> OwnChapterRewards;
		
		/// <summary>
		/// These are miss-percentage ceilings used by CalcMusicStarCountByMissRate. They are
		/// expected to rise from three stars to one, and they stay 0 until something assigns them.
		/// </summary>
		public static float StarRateOne;
		public static float StarRateTwo;
		public static float StarRateThree;

		/// <summary>
		/// チャプター報酬受け取り済みかどうか
		/// </summary>
		/// <returns>
		///		【 TRUE 】既に受け取り済み
		///		【FALSE】受取していない
		/// </returns>
		public static bool IsAlreadyOwnChapterReward(short chapterCode) {
			// Before any reward set has been loaded, every chapter reads as not yet claimed.
			if (OwnChapterRewards == null) {
				return false;
			}
			return OwnChapterRewards.Contains(chapterCode);
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////////////////////
		// Stage data.

		#region StageData

		/// <summary>
		/// 楽曲に対するユーザの記録を取得する
		/// </summary>
		public static Record GetRecord(short musicCode) {
			return Storage<short, Record>.Find(musicCode);
		}
		
		/// <summary>
		/// 【クライアント側用】
		/// ハイスコアおよびランク情報を記録に追加する
		/// </summary>
		public static bool SetRecord_ForClient(short musicCode, int score, long timeMs, ScoreGrade? easyGrade, ScoreGrade? normalGrade, ScoreGrade? hardGrade) {
			// A song with no record gets a new record holding every argument as given, and the
			// call counts as a new score. For an existing record, the high score and grades only
			// ever improve. The result is true only for a new record or a strictly higher score; a
			// grade upgrade alone returns false.
			Record record = GetRecord(musicCode);
			bool isNewScore = false;
			if (record == null) {
				record = new Record();
				record.highscore = score;
				record.updatedAt = timeMs;
				record.easyScoreGrade = easyGrade;
				record.normalScoreGrade = normalGrade;
				record.hardScoreGrade = hardGrade;
				Storage<short, Record>.Add(musicCode, record);
				isNewScore = true;
			} else {

				// ハイスコア更新
				if (record.highscore < score) {
					record.highscore = score;

					// This keeps updatedAt strictly increasing on each new high score even when
					// the supplied time is not later. For example, a stored 1000 with a timeMs of
					// 900 becomes 1001.
					if (record.updatedAt < timeMs) {
						record.updatedAt = timeMs;
					} else {
						record.updatedAt += 1;
					}
					
					isNewScore = true;
				}

				// ランクの更新チェック
				if (easyGrade != null) {
					// A grade is replaced only when none is stored or the new one compares greater
					// by enum order. A null argument leaves that difficulty's stored grade as it
					// is.
					if (record.easyScoreGrade == null || record.easyScoreGrade < easyGrade) {
						// ランクアップした
						int origin = (record.easyScoreGrade != null) ? ParseStar(record.easyScoreGrade.Value) : 0;
						int current = ParseStar(easyGrade.Value);
						// 差分
						int diff = current - origin;
						record.easyScoreGrade = easyGrade;
					}
				}
				if (normalGrade != null) {
					if (record.normalScoreGrade == null || record.normalScoreGrade < normalGrade) {
						// ランクアップした
						int origin = (record.normalScoreGrade != null) ? ParseStar(record.normalScoreGrade.Value) : 0;
						int current = ParseStar(normalGrade.Value);
						// 差分
						int diff = current - origin;
						record.normalScoreGrade = normalGrade;
					}
				}
				if (hardGrade != null) {
					if (record.hardScoreGrade == null || record.hardScoreGrade < hardGrade) {
						// ランクアップした
						int origin = (record.hardScoreGrade != null) ? ParseStar(record.hardScoreGrade.Value) : 0;
						int current = ParseStar(hardGrade.Value);
						// 差分
						int diff = current - origin;
						record.hardScoreGrade = hardGrade;
					}
				}
			}
			// Changes go straight into the record held by Storage; this method saves nothing
			// elsewhere.
			return isNewScore;
		}

		public static void SetForceUnlock_Client(short musicCode) {
			// If the song has no record, an empty one is created just to hold the flag, so
			// GetRecord returns non-null for it afterwards while its high score and grades stay at
			// their defaults.
			Record record = GetRecord(musicCode);
			if (record == null) {
				record = new Record();
				Storage<short, Record>.Add(musicCode, record);
			}
			record.isForceUnlock = true;
		}

		public static int ParseStar(ScoreGrade grade) {
			// This maps a grade to its star count whatever the difficulty, so EASY_TWO_STAR and
			// HARD_TWO_STAR both give 2; any other value gives 0.
			switch (grade) {
			case ScoreGrade.EASY_ONE_STAR:
			case ScoreGrade.NORMAL_ONE_STAR:
			case ScoreGrade.HARD_ONE_STAR:
				return 1;
			case ScoreGrade.EASY_TWO_STAR:
			case ScoreGrade.NORMAL_TWO_STAR:
			case ScoreGrade.HARD_TWO_STAR:
				return 2;
			case ScoreGrade.EASY_THREE_STAR:
			case ScoreGrade.NORMAL_THREE_STAR:
			case ScoreGrade.HARD_THREE_STAR:
				return 3;
			default:
				return 0;
			}
		}

		/// <summary>
		/// 指定の楽曲のEASY難易度のスター獲得数を調べる
		/// </summary>
		/// <returns>存在しない場合は0</returns>
		public static int GetMusicStarCount_Easy(short musicCode) {
			Record data = GetRecord(musicCode);
			if (data != null) {
				if (data.easyScoreGrade != null) {
					return ParseStar(data.easyScoreGrade.Value);
				}
			}
			return 0;
		}

		/// <summary>
		/// 指定の楽曲のNORMAL難易度のスター獲得数を調べる
		/// </summary>
		/// <returns>存在しない場合は0</returns>
		public static int GetMusicStarCount_Normal(short musicCode) {
			Record data = GetRecord(musicCode);
			if (data != null) {
				if (data.normalScoreGrade != null) {
					return ParseStar(data.normalScoreGrade.Value);
				}
			}
			return 0;
		}

		/// <summary>
		/// 指定の楽曲のHARD難易度のスター獲得数を調べる
		/// </summary>
		/// <returns>存在しない場合は0</returns>
		public static int GetMusicStarCount_Hard(short musicCode) {
			Record data = GetRecord(musicCode);
			if (data != null) {
				if (data.hardScoreGrade != null) {
					return ParseStar(data.hardScoreGrade.Value);
				}
			}
			return 0;
		}

		/// <summary>
		/// 指定の楽曲のスター獲得数を調べる
		/// </summary>
		/// <returns>存在しない場合は0</returns>
		public static int GetMusicStarCount(short musicCode, Difficult difficult) {
			// Only the three listed difficulties are looked up; any other value gives 0 without
			// reading a record.
			switch (difficult) {
			case Difficult.EASY:
				return GetMusicStarCount_Easy(musicCode);
			case Difficult.NORMAL:
				return GetMusicStarCount_Normal(musicCode);
			case Difficult.HARD:
				return GetMusicStarCount_Hard(musicCode);
			default:
				return 0;
			}
		}

		public static ScoreGrade? ToScoreGrade(int starCount, Difficult difficult) {
			// This is the inverse of ParseStar for one difficulty: (2, NORMAL) gives
			// NORMAL_TWO_STAR. A star count outside 1 to 3, or any other difficulty, gives null.
			switch (difficult) {
			case Difficult.EASY:
				switch (starCount) {
				case 1: 
					return ScoreGrade.EASY_ONE_STAR;
				case 2: 
					return ScoreGrade.EASY_TWO_STAR;
				case 3: 
					return ScoreGrade.EASY_THREE_STAR;
				}
				break;
			case Difficult.NORMAL:
				switch (starCount) {
				case 1: 
					return ScoreGrade.NORMAL_ONE_STAR;
				case 2: 
					return ScoreGrade.NORMAL_TWO_STAR;
				case 3: 
					return ScoreGrade.NORMAL_THREE_STAR;
				}
				break;
			case Difficult.HARD:
				switch (starCount) {
				case 1: 
					return ScoreGrade.HARD_ONE_STAR;
				case 2: 
					return ScoreGrade.HARD_TWO_STAR;
				case 3: 
					return ScoreGrade.HARD_THREE_STAR;
				}
				break;
			}
			return null;
		}

		/// <summary>
		/// リストが表す楽曲コードから、指定の星メソッドを呼び出して星を集計する
		/// </summary>
		public static short ExtractStarCount(List<short> musicCodes, GetStarCallback callback) {
			// Codes without a record are skipped, and each found record adds what the callback
			// returns. An empty list gives 0, and the sum is held in a short.
			short result = 0;
			
			// MusicCodes
			for (int i = 0; i < musicCodes.Count; i++) {
				short code = musicCodes[i];
				Record record = GetRecord(code);
				if (record != null) {
					result += callback.Invoke(record);
				}
			}
			return result;
		}
		
		/// <summary>
		/// リストが表す楽曲データから、指定の星メソッドを呼び出して星を集計する
		/// </summary>
		public static short ExtractStarCount(FastArray<MusicControl.Data> musics, GetStarCallback callback) {
			// This works like the list overload but takes each song's Code from the music data
			// first.
			short result = 0;
			// Musics
			for (int i = 0; i < musics.Count; i++) {
				short code = musics[i].Code;
				Record record = GetRecord(code);
				if (record != null) {
					result += callback.Invoke(record);
				}
			}
			return result;
		}
		#endregion

		#region Data

		/// <summary>
		/// 有効なランクを全て足して返す
		/// </summary>
		public static short GetRecordStarCount(Record record) {
			// Easy grades count as their enum value plus one. Normal and hard grades count as
			// their offset from that difficulty's one-star member plus one. So a NORMAL grade two
			// members past NORMAL_ONE_STAR adds 3, and a record with all three grades adds the
			// three counts together.
			short result = 0;
			if (record != null) {
				if (record.easyScoreGrade != null) {
					result += (short)((int)record.easyScoreGrade + 1);
				}
				if (record.normalScoreGrade != null) {
					result += (short)((int)record.normalScoreGrade - (int)ScoreGrade.NORMAL_ONE_STAR + 1);
				}
				if (record.hardScoreGrade != null) {
					result += (short)((int)record.hardScoreGrade - (int)ScoreGrade.HARD_ONE_STAR + 1);
				}
			}
			return result;
		}

		/// <summary>
		/// 指定の難易度の星の数のみ取得する
		/// </summary>
		public static short GetRecordStarCountByDifficult(Record record, Difficult difficult) {
			// A null record counts as zero stars for any difficulty.
			if (record == null) {
				return 0;
			}
			switch (difficult) {
			case Difficult.EASY:
				if (record.easyScoreGrade != null) {
					return (short)((int)record.easyScoreGrade + 1);
				}
				break;
			case Difficult.NORMAL:
				if (record.normalScoreGrade != null) {
					return (short)((int)record.normalScoreGrade - (int)ScoreGrade.NORMAL_ONE_STAR + 1);
				}
				break;
			// Unlike GetMusicStarCount, every difficulty other than EASY and NORMAL falls through
			// to the hard grade here.
			default:
				if (record.hardScoreGrade != null) {
					return (short)((int)record.hardScoreGrade - (int)ScoreGrade.HARD_ONE_STAR + 1);
				}
				break;
			}
			return 0;
		}

		#endregion

		#region Stage play logic.

		/// <summary>
		/// リーダーカードを決める前に、順位内容を解決してから行なう
		/// </summary>
		public static InventoryControl.CardItem CalcLeaderCard(int totalScore, InventoryControl.CardItem leaderCardNew) {

			// The ranking comes from the superstar league or the weekly league, matching the
			// current mode. With no ranking, or no card stored on it, the new card is kept as is,
			// even when that card is null.
			Ranking ranking;
			if (IsSuperstarLeague) {
				ranking = SuperstarLeagueControl.Rank.GetMyRanking();
			} else {
				ranking = LeagueControl.MyRanking;
			}
			if (ranking == null) {
				return leaderCardNew;
			}
			if (ranking.CardItem == null) {
				return leaderCardNew;
			}

			InventoryControl.CardItem leaderCardOrigin = ranking.CardItem;
			// With both cards present, a tie goes to the new card. For a top record of 5000, a
			// total of 5000 keeps the new card and 4999 keeps the ranking's card. With no top
			// record the bar is -1, so any non-negative total keeps the new card.
			if (leaderCardNew == null) {
				return leaderCardOrigin;
			}

			// 以下カードあり

			// ハイスコア情報
			int score = (ranking.TopRecord != null) ? ranking.TopRecord.Score : -1;

			// 獲得スコアが、自分のハイスコアと同じか大きいか
			return (score <= totalScore) ? leaderCardNew : leaderCardOrigin;
		}
		
		/// <summary>
		/// カードデータからリーダーカード情報を作る
		/// </summary>
		public static LeaderCard ToLeaderCard(this Card card) {
			// An extension method that copies only grade, cardID and level into a new LeaderCard.
			return new LeaderCard() {
				grade = card.grade,
				cardID = card.cardID,
				level = card.level,
			};
		}

		public static Results ResultsInstance { get; private set; }

		/// <summary>
		/// Each play gets a fresh Results object that replaces any previous one, and callers fill
		/// it through the returned reference.
		/// </summary>
		public static Results OpenResults() {
			CloseResults();
			return ResultsInstance = new Results();
		}

		public static void CloseResults() {
			if (ResultsInstance != null) {
				ResultsInstance = null;
			}
		}
		
		public static void SaveResults() {
			if (ResultsInstance != null) {
				// The whole Results object is stored as one Json.NET string, keyed by public
				// member names. Renaming or removing a public field in Results therefore changes
				// what older saved data restores into.
				string json = JsonConvert.SerializeObject(ResultsInstance, Formatting.None);
				UserControl.Prefs.SetString("cvddsgdf", json, false);
			}
		}

		public static void LoadResults() {
			CloseResults();
			// The current results are dropped first, so when nothing is stored ResultsInstance
			// ends up null instead of keeping the old object.
			string json = UserControl.Prefs.GetString("cvddsgdf", null);
			if (!string.IsNullOrEmpty(json)) {
				Results results = JsonConvert.DeserializeObject<Results>(json);
				if (results != null) {
					ResultsInstance = results;
				}
			}
		}

		#endregion

		////////////////////////////////////////////////////////////////////////////////////////////////
		// Game Mode

		public enum PLAYMODE_TYPE
		{ 
			Game = 0,	// ゲーム
			AutoSync,	// オートシンク開発のみ
			HiddenGame,	// 隠し譜面
		}
		public static GameControl.PLAYMODE_TYPE PlayMode { get; set; }

		public enum LEAGUE_TYPE
		{
			Weekly = 0,	// 週間
			Superstar,	// スーパースターリーグ
		}
		public static LEAGUE_TYPE LeagueMode { get; set; }
		public enum LEAGUE_CLASS_TYPE { SuperMaster = 1 }	// LeagueWeeklyClass: 0 is the top class; 1 picked for SuperMaster

		public static bool IsSuperstarLeague {
			// AutoSync play always counts as non-superstar, even when LeagueMode is Superstar, so
			// it uses the normal song selection and the normal start call.
			get {
				return LeagueMode == LEAGUE_TYPE.Superstar
					&& (PlayMode != PLAYMODE_TYPE.AutoSync);
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////
		#region music unlock

		// 解禁したい楽曲
		public static class UnlockMission
		{
			/// <summary>
			/// Each difficulty maps to the code of the song that is the current unlock target for
			/// it, or to -1 when there is none. The map stays empty until Update runs.
			/// </summary>
			static Dictionary<Difficult, short> MusicCode = new Dictionary<Difficult, short>();
			
			public static void Update() {
				// Clearing first lets Add run once per difficulty without throwing on a duplicate
				// key.
				MusicCode.Clear();

				for (Difficult diff = Difficult.EASY; diff <= Difficult.HARD; ++diff) {

					// Each difficulty takes the first song in DisplayList order that is locked and
					// not yet cleared; if the whole list is cleared or unlocked, that difficulty
					// stores -1.
					short code = -1;
					for (int i = 0; i < MusicControl.DisplayList.Count; i++) {
						var md = MusicControl.DisplayList[i];
						if (md.IsLocked == false) {
							continue; // 解禁されている楽曲はスルー
						}

						// ミッション済は除外
						if (GameControl.IsCleared(md, diff)) {
							continue;
						}

						// クリアしてない楽曲見つけた
						code = md.Code;
						break;
					}

					// 見つけた
					MusicCode.Add(diff, code);
				}
			}

			#region Is Method

			/// <summary>
			/// 解禁楽曲か？
			/// </summary>
			public static bool IsMision(MusicControl.Data musicData, Difficult difficult) {
				// A song counts as the target when its own code matches, or when the song linked
				// to it carries the target code.
				if (MusicCode != null) {
					short code = GetMusicCode(difficult);
					if (-1 < code) {
						if (musicData.Code == code) {
							return true;
						}
						var linkMusic = musicData.Link;
						if (linkMusic != null && linkMusic.Code == code) {
							return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// This returns -1 before Update has run or for a difficulty missing from the map, and
			/// callers read -1 as no unlock target.
			/// </summary>
			public static short GetMusicCode(Difficult difficult) {
				short code;
				if (MusicCode != null) {
					if (MusicCode.TryGetValue(difficult, out code)) {
						return code;
					}
				}
				return -1;
			}

			#endregion
		}

		#endregion

		////////////////////////////////////////////////////////////////////////////////////////////////
		#region Challenge song logic

		/// <summary>
		/// チャレンジミッション関連
		/// </summary>
		public static class ChallengeMission
		{
			public static int BeforeCount;
			public static int MaxCount = 3;

			#region Is Method
			public static bool IsMision(MusicControl.Data md, Difficult difficult) {
				// A pending unlock target for this difficulty takes precedence, so no song counts
				// as a challenge until the unlock mission is done.
				if (-1 < GameControl.UnlockMission.GetMusicCode(difficult)) {
					return false;
				}
				// After Clear the try count is -1, which disables the challenge. A count of
				// exactly 0 still passes this check.
				if (TryCount < 0) {
					return false;
				}
				return md.Code == MusicCode;
			}

			#endregion

			/// <summary>
			/// 選択中のチャレンジ楽曲コードの取得/設定
			/// </summary>
			public static short MusicCode { 
				// The challenge song code, target score and try count all persist in
				// UserControl.Prefs, and each reads -1 when unset.
				get {
					return (short)UserControl.Prefs.GetInt("erqbhsfkjwf", -1);
				}
				set {
					UserControl.Prefs.SetInt("erqbhsfkjwf", value, false);
				}
			}
			
			/// <summary>
			/// 選択中のチャレンジの達成基準ハイスコアの取得/設定
			/// </summary>
			public static int TargetScore { 
				get {
					return UserControl.Prefs.GetInt("vzjhsdfahrgr", -1);
				}
				set {
					UserControl.Prefs.SetInt("vzjhsdfahrgr", value, false);
				}
			}

			/// <summary>
			/// 選択中のチャレンジに残っている挑戦回数の取得/設定
			/// </summary>
			public static int TryCount{ 
				get {
					return UserControl.Prefs.GetInt("dfgfdgdffdgfdg", -1);
				}
				set {
					UserControl.Prefs.SetInt("dfgfdgdffdgfdg", value, false);
				}
			}

			public static void Set(Challenge challenge) {
				if (challenge != null) {
					// Progress is reset only when the challenge switches to another song. Getting
					// the same song again keeps the remaining tries, and a null challenge clears
					// all three stored values.
					if (MusicCode != challenge.musicID) {
						MusicCode = challenge.musicID;
						TargetScore = challenge.achieveReference;
						TryCount = 3;
						BeforeCount = 3;
						MaxCount = 3;
					}
				} else {
					Clear();
				}
			}

			public static void Clear() {
				// BeforeCount and MaxCount are plain statics and are left as they are here, so
				// they keep their last values until the next Set.
				MusicCode = -1;
				TargetScore = -1;
				TryCount = -1;
			}

			public static void GiveUp(System.Action callback = null) {
				// Each give-up uses up one try and records the previous count in BeforeCount. With
				// 3 tries the count drops to 2 and the callback runs at once.
				if (0 < TryCount) {
					BeforeCount = TryCount;
					TryCount--;
				}
				// Once no tries remain, the server is told about the give-up. Only on success are
				// the stored values cleared and the callback run, so on a failed call the callback
				// never fires.
				if (TryCount < 1) {
					Game.giveUpChallenge((handle) => {
						if (handle.isSucceed) {
							Clear();
							if (callback != null) {
								callback.Invoke();
							}
						}
					});
				} else {
					if (callback != null) {
						callback.Invoke();
					}
				}
			}
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////////////////////

		#region 失敗回数関連

		#region List Difficult methods

		/// <summary>
		/// 強制解禁されている楽曲か
		/// </summary>
		public static bool IsUnlock(MusicControl.Data musicData) {
			// This is true only for a song whose stored record has the force-unlock flag set, as
			// SetForceUnlock_Client does; null music data or a missing record gives false.
			if (musicData != null) {
				Record record = GetRecord(musicData.Code);
				if (record != null) {
					return record.isForceUnlock;
				}
			}
			return false;
		}

		/// <summary>
		/// 楽曲が一度でもクリアしているか
		/// </summary>
		/// <param name="clearLowDiffcult">難易度が低い時でも、難易度が高いデータでクリアしていたらtrueを返すか</param>
		public static bool ContainsGradeByDifficult(short musicCode, Difficult difficult, bool clearLowDiffcult) {
			// With clearLowDiffcult, a grade on a harder difficulty also counts. EASY accepts any
			// of the three grades, NORMAL accepts normal or hard, and HARD accepts hard only. Any
			// other difficulty, or no record, gives false.
			Record record = GetRecord(musicCode);
			if (record != null) {
				if (clearLowDiffcult) {
					switch (difficult) {
					case Difficult.EASY:
						return record.easyScoreGrade != null || record.normalScoreGrade != null || record.hardScoreGrade != null;
					case Difficult.NORMAL:
						return record.normalScoreGrade != null || record.hardScoreGrade != null;
					case Difficult.HARD:
						return record.hardScoreGrade != null;
					}
				} else {
					switch (difficult) {
					case Difficult.EASY:
						return record.easyScoreGrade != null;
					case Difficult.NORMAL:
						return record.normalScoreGrade != null;
					case Difficult.HARD:
						return record.hardScoreGrade != null;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// 楽曲のランクランク状態を持っている難易度
		/// </summary>
		public static bool ContainsGrade(short musicCode, Difficult difficult) {
			// This matches ContainsGradeByDifficult in its lenient mode.
			Record record = GetRecord(musicCode);
			if (record != null) {
				switch (difficult) {
				case Difficult.EASY:
					return record.easyScoreGrade != null || record.normalScoreGrade != null || record.hardScoreGrade != null;
				case Difficult.NORMAL:
					return record.normalScoreGrade != null || record.hardScoreGrade != null;
				case Difficult.HARD:
					return record.hardScoreGrade != null;
				}
			}
			return false;
		}

		/// <summary>
		/// 楽曲がクリア済か
		/// </summary>
		public static bool IsCleared(MusicControl.Data md, Difficult difficult) {
			// Unlocked songs count as cleared without any record. A locked song also counts as
			// cleared when it, or the song linked to it, is unlocked or holds a qualifying grade.
			if (!md.IsLocked) {
				return true;
			}
			if (ContainsGrade(md.Code, difficult)) {
				return true;
			}
			MusicControl.Data link = md.Link;
			if (link != null) {
				if (!link.IsLocked) {
					return true;
				}
				if (ContainsGrade(link.Code, difficult)) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// 選択可能か
		/// </summary>
		public static bool IsLocked(MusicControl.Data md, Difficult difficult) {
			return !IsCleared(md, difficult);
		}

		/// <summary>
		/// 選択可能か
		/// </summary>
		public static bool IsCanPlay(MusicControl.Data md, Difficult difficult) {

			//　ミッションクリア済ならプレイできちゃう
			if (IsCleared(md, difficult)) {
				// A locked song can still be played when it is the current unlock target for that
				// difficulty, which UnlockMission.Update must already have chosen.
				return true;
			}

			// アンロック楽曲ならOK
			if (UnlockMission.IsMision(md, difficult)) {
				return true;
			}

			return false;
		}
		#endregion

		/// <summary>
		/// ミスの割合から星の評価を算出する
		/// </summary>
		public static int CalcMusicStarCountByMissRate(float missPercent) {
			// The bounds are inclusive and are checked from three stars down. With thresholds of
			// 5, 10 and 20, a miss rate of 7 gives 2 stars and 25 gives 0.
			if (StarRateThree >= missPercent) {
				return 3;
			} else if (StarRateTwo >= missPercent) {
				return 2;
			} else if (StarRateOne >= missPercent) {

				return 1;
			} else {
				return 0;
			}
		}

		/// <returns>
		///		-2   : 解禁特典が適用される
		///		-1   : 実行されない
		///		0以上: その値が破壊スコアとして適用される
		/// </returns>
		public static int GetGoalsValue(MusicControl.Data md, Difficult difficult) {
			// An unlock target returns -2 before the challenge is checked, so one song never
			// reports both.
			if (UnlockMission.IsMision(md, difficult)) {
				return -2;
			}
			if (ChallengeMission.IsMision(md, difficult)) {
				return ChallengeMission.TargetScore;
			}
			return -1;
		}
		
		/// <summary>
		/// プレイの失敗回数を加算する
		/// クリアしている場合はゼロに戻す
		/// </summary>
		public static void StageFailed(short musicCode, Difficult difficult) {
			int failedCount;
			// A run on a difficulty that already has a grade resets the count to 0, and counts
			// only the exact difficulty. Otherwise the stored count goes up by one.
			if (ContainsGradeByDifficult(musicCode, difficult, false)) {
				failedCount = 0;
			} else {
				// 必ず一度はプレイしているためもちろん+1
				failedCount = GetStageFailedCount(musicCode, difficult) + 1;
			}
			// The key is made of a fixed prefix, the music code, a dot and the difficulty's enum
			// name, so code 12 on NORMAL ends in "12.NORMAL".
			UserControl.Prefs.SetInt(string.Format("fij4tu8grej{0}.{1}", musicCode, difficult), failedCount, false);
		}

		/// <summary>
		/// 失敗回数を取得する
		/// </summary>
		/// <returns>存在しなければゼロ</returns>
		public static int GetStageFailedCount(short musicCode, Difficult difficult) {
			return UserControl.Prefs.GetInt(string.Format("fij4tu8grej{0}.{1}", musicCode, difficult), 0);
		}
		#endregion


		#region API


		public static void StageStart(System.Action<API_RESULT> callback) {

			// The superstar call sends the day's song, and the normal call sends
			// SelectedMusicCode. Both send the selected difficulty as a short, and both finish in
			// ResultGameStart.
			if (IsSuperstarLeague)
			{
				// スーパースターリーグのゲームスタート
				Game.superstarLeagueStart((handle) => {
					ResultGameStart(handle, null, callback);
				},
				SuperstarLeagueControl.Music.Today,
				(short)GameControl.SelectedDifficult);
			}
			else
			{
				// 通常のゲームスタート
				Game.stageStart((handle, challenge) => {
					ResultGameStart(handle, challenge, callback);
				},
				SelectedMusicCode,
				(short)GameControl.SelectedDifficult);
			}
		}

		public static void ResultGameStart(NetworkHandler handle, Challenge challenge, System.Action<API_RESULT> callback)
		{
			// The play cost is charged locally only after the server accepts the start, and a
			// failed start charges nothing.
			if (handle.isSucceed)
			{
				if (challenge != null) {
					ChallengeMission.Set(challenge);
				}
				
				//　プレイ回数をコントロール
				int usedHeadphone = 0;
				if (IsSuperstarLeague) {
						
					// While the day's play count is below the configured free count, the play
					// costs the configured number of headphones. Every later play is charged in
					// rhythm points or diamonds.
					int freePlayNum = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FREE_COUNT, 0);
					if (SuperstarLeagueControl.Music.PlayCount < freePlayNum) {
						//　無料分があるなら、そおら端末使った！
						usedHeadphone = CommonControl.GetValue(CommonCodes.STARLEAGUE_HEADPHONE_USE, 0);

					} else {

						// 必要情報を取得する
						int playFeeMusicCount = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_COST_NUMBER, 0);
						int playCount;
						// The value passed to the fee-cost lookup is clamped to the last fee tier.
						// With 2 free plays and 3 fee tiers, play count 3 passes 1 and play count
						// 7 passes 2.
						if (SuperstarLeagueControl.Music.PlayCount < freePlayNum + playFeeMusicCount) {
							playCount = SuperstarLeagueControl.Music.PlayCount - freePlayNum;
						} else {
							playCount = playFeeMusicCount - 1;
						}
						int feeType = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_TYPE, 0);
						int feeCost = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_COST, playCount);

						// コスト計算
						if (feeType == 3)
						{
							// Fee type 3 charges rhythm points, and every other fee type charges
							// diamonds, each with its own tracking event.
							TrackingControl.TrackEvent("01_economy", "02_useRhythmPoint", "normal", null, "quantity", feeCost,  "ssl_play_rhythmpoint", feeCost, null, 0);
							UserControl.DecreaseRhythmPoint(feeCost);
						}
						else
						{
							TrackingControl.TrackEvent("01_economy", "05_useDiamond", "normal", null, "quantity", feeCost,  "ssl_play_diamond", feeCost, null, 0);
							UserControl.DecreaseDiamond(feeCost);
						}
					}
				} else {
					// Outside the league, only the plain Game mode costs a headphone, and only
					// after the tutorial is done; AutoSync and HiddenGame plays cost none.
					if (PlayMode == PLAYMODE_TYPE.Game) {
						usedHeadphone = TutorialControl.IsCompleted ? 1 : 0;
					}
				}

				// Tracking marks the play as a challenge when the selected song is the current
				// challenge. This check runs after any challenge from the start response has been
				// stored.
				if (usedHeadphone > 0) {
					// ヘッドフォンを消費する
					UserControl.UseHeadphone(usedHeadphone);

					// 消費トラッキング
					MusicControl.Data md = GameControl.SelectedMusic;
					if (md != null) {
						bool isChallenge = ChallengeMission.IsMision(md, GameControl.SelectedDifficult);
						string mapKey = isChallenge ? "playChallenge" : "playNormal";
						TrackingControl.TrackEvent("01_economy", "08_useHeadphone", md.AnalyticsData, md.Group.AnalyticsData, "quantity", 1, mapKey, 1, null, 0);
					}
				}
				// Every successful start counts toward the session's play count, whatever the
				// cost.
				LoginControl.GamePlayCount++;

				if (callback != null)
				{
					callback(API_RESULT.Ok);
				}
			}
			else
			{
				var mid = handle.code;

				switch (mid)
				{
				case -6002: // リーグ未参加
					if (callback != null) {
						callback(API_RESULT.Leave);
					}
					break;
				case -8026: // 日付ズレ
					if (callback != null) {
						callback(API_RESULT.NotEqualStarLeagueDay);
					}
					break;
				default:
					if (callback != null)
					{
						callback(API_RESULT.Except);
					}
					break;
				}
			}
		}


		/// <summary>
		/// ゲーム完了時処理callback
		/// </summary>
		public delegate void StageCompleteCallback(API_RESULT result, List<ProvideControl.Data> list, int count);

		/// <summary>
		/// ステージの完了報告API
		/// </summary>
		public static void StageComplete(StageCompleteCallback callback) {
			// ResultsInstance must have been opened or loaded first, since its fields are read
			// without a null check. Counts are narrowed to short for the call, and a missing
			// leader card is sent as 0.
			Results results = GameControl.ResultsInstance;
			Game.stageComplete((handle, list, count) => {
				ResultGameComplete(handle, list, count, callback);
			},
			results.TotalScore,
			(short)results.MissCount,
			(short)results.GoodCount,
			(short)results.PerfectCount,
			(short)results.SPerfectCount,
			(short)results.MaxCombo,
			(results.LeaderCard != null) ? results.LeaderCard.ObjectID : 0,
			results.IsChallengeMode);	// チャレンジ楽曲に挑戦したか
		}

		/// <summary>
		/// スーパースターリーグのゲーム完了サーバに設定
		/// </summary>
		/// <param name="callback"></param>
		public static void SuperstarLeagueComplete(StageCompleteCallback callback)
		{
			Results results = GameControl.ResultsInstance;
			// This differs from StageComplete by also sending the four star judgement counts,
			// while sending no challenge flag.
			Game.superstarLeagueComplete((handle, list, count) => {
				ResultGameComplete(handle, list, count, callback);
			},
			results.TotalScore,
			(short)results.MissCount,
			(short)results.GoodCount,
			(short)results.PerfectCount,
			(short)results.SPerfectCount,
			(short)results.MaxCombo,
			(results.LeaderCard != null) ? results.LeaderCard.ObjectID : 0,
			(short)results.StarMissCount,
			(short)results.StarGoodCount,
			(short)results.StarPerfectCount,
			(short)results.StarSPerfectCount);
		}

		public static void ResultGameComplete(NetworkHandler handle, List<RecentProvide> list, int count, StageCompleteCallback callback)
		{
			// On success the provided items are converted and handed on to card registration. Any
			// failure code goes straight to Except with a null list and a count of 0.
			if (handle.isSucceed)
			{
				// 取得したのでProvideControlのデータ形式に変換する
				List<ProvideControl.Data> provideList = ProvideControl.CreateList(list);
				StageComplete_Step2(provideList, count, callback);
			}
			else
			{
				int mid = handle.code;
				switch (mid)
				{
					default:
					{
						if (callback != null) {
							callback(API_RESULT.Except, null, 0);
						}
					}
					break;
				}
			}
		}

		private static void StageComplete_Step2(List<ProvideControl.Data> provideList, int count, StageCompleteCallback callback)
		{
			// カードブックで登録
			CardBookControl.RegistWithProvideList(provideList, (result) => {

				// The caller's callback runs only after card registration finishes, so it receives
				// the list and count only once registration is done.
				switch (result) {
				case API_RESULT.Ok:
				case API_RESULT.Invalid: // CardBookControl.RegistWithProvideList だけは有効カードを登録していなくても成功扱いにしてここに来る
					if (callback != null) {
						callback(API_RESULT.Ok, provideList, count);
					}
					break;
				default:
					if (callback != null) {
						callback(API_RESULT.Except, null, 0);
					}
					break;
				}
			}, string.Empty, false);
		}

		/// <summary>
		/// ステージの状態を取得するAPI
		/// </summary>
		public static void GetStageStatus(System.Action<API_RESULT> callback) {
			Game.getStageStatus((handle, challenge) => {
				if (handle.isSucceed) {

					// The total star count is recomputed on every successful status call. The
					// challenge is set without a null check, so an empty challenge in the response
					// clears the stored one, unlike ResultGameStart.
					CalcStarCountAll();
					ChallengeMission.Set(challenge);

					if (callback != null) {
						callback(API_RESULT.Ok);
					}
				} else {
					int mid = handle.code;
					switch (mid) {
						default: {
							if (callback != null) {
								callback(API_RESULT.Except);
							}
						}
						break;
					}
				}
			});
		}
		#endregion


		/// <summary>
		/// This matches GetRecordStarCount's signature, so that method can be passed straight to
		/// ExtractStarCount.
		/// </summary>
		public delegate short GetStarCallback(Record record);
		
		////////////////////////////////////////////////////////////////////////////////////////////////

		#region 結果データ

		public class Results
		{
			// ゲームをクリアしたか
			public bool IsStageClear = false;
			// ゲームの失敗を強制的にクリア扱いにしていないか
			public bool IsForceClear = false;
			// ゲーム完了で、新規ハイスコアダンスを出すか
			public bool IsNewRecord = false;

			// ミッション楽曲を完了したか
			public bool IsMissionCompleted = false;

			// 今選択中の楽曲がチャレンジ扱いかどうか
			public bool IsChallengeMode = false;

			// 楽曲結果

			public int MissCount = 0;

			/// <summary>
			/// The judgement counts below are narrowed to short when they are reported on
			/// completion.
			/// </summary>
			public int GoodCount = 0;

			public int PerfectCount = 0;

			public int SPerfectCount = 0;

			public int NoneCount = 0;

			public int LongExceptCount = 0;

			public int MaxCombo = 0;

			public int NoteCount = 0;
			
			// ゲーム内楽曲終了時のスコア
			public int IngameScore = 0;

			// 楽曲統計画面でのスコア
			public int MusicStatScore = 0;
			
			// 最終スコア
			public int TotalScore = 0;

			// 楽曲カード結果

			public int StarMissCount = 0;
			public int StarGoodCount = 0;
			public int StarPerfectCount = 0;
			public int StarSPerfectCount = 0;


			// 宝石獲得数
			public int GemNormal = 0;
			public int GemSpecial = 0;
			/// <summary>
			/// The two event gem codes default to -1, while every count field defaults to 0.
			/// </summary>
			public short GemEvent1Code = -1;
			public short GemEvent2Code = -1;
			public int GemEvent1 = 0;
			public int GemEvent2 = 0;

			// リーダーカード
			public InventoryControl.CardItem LeaderCard;

			// カード獲得スコア：手札の順番順
			public List<CardScore> CardScoresWithOrderIndex = new List<CardScore>(32);

			// カード獲得スコア：カード獲得スコア順
			public List<CardScore> CardScoresWithScore = new List<CardScore>(32);
			/// <summary>
			/// All three card-score lists start empty with room for 32 entries; how they are filled
			/// and ordered is up to the callers that fill the results.
			/// </summary>
			public List<CardScore> CardScoresWithExistsCard = new List<CardScore>(32);

			/// <summary>
			/// This star count belongs to a single result, apart from the total that
			/// CalcStarCountAll keeps.
			/// </summary>
			public int StarCount = 0;

			/// <summary>
			/// 入手ゲームマネー
			/// </summary>
			public int GameMoney = 0;

			/// <summary>
			/// 入手ゲームマネー レベルBonusによる増加分
			/// </summary>
			public int GameMoneyLevelBonus = 0;
		}

		#endregion

	}
}
