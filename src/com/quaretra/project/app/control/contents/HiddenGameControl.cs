/*
 * Loads hidden-game records from storage and picks one to offer after a play. Open wraps each
 * record in a Data and queues downloads for the music it uses. Each Data parses its condition
 * script into Condition objects through the ConditionFactory keyword table and queues its loading
 * image. GetHiddenGame walks Map and returns the first qualifying entry in enumeration order, or
 * null. The conditions read the selected music and the latest results from GameControl when they
 * are tested, not when they are built. Find and GetHiddenGame read Map directly, so they need Open
 * to have run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Ext.Collection.AntiGC;
using Ext.Unity3D.Cdn;
using com.quaretra.project.app.control.option;
using com.quaretra.project.app.util;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents
{
	public static class HiddenGameControl
	{
		const string CLASSNAME = "HiddenGameControl";

		public static bool IsOpened { get; private set; }

		public static Dictionary<short, Data> Map{ get; private set; }

		/// <summary>
		/// When false, GetHiddenGame always returns null.
		/// </summary>
		public static bool IsEnabled = true;

		public static void Open ()
		{
			Close ();
			IsOpened = true;
			Map = new Dictionary<short, Data> (Storage<short, HiddenGameData>.Count);
			// Tracks the music codes already handled, so hidden games that share a music queue its
			// downloads only once.
			HashSet<short> musicSet = new HashSet<short> ();
			var lln = Storage<short, HiddenGameData>.First;
			while (lln != null) {
				var pair = lln.Value;
				lln = lln.Next;
				var data = new Data (pair.Value);
				Map.Add (pair.Key, data);
				// Only the first hidden game for a music decides which sequence files are queued.
				// Later entries with the same music code add nothing, even if they force a
				// different difficulty.
				if (musicSet.Contains (data.MusicCode)) {
				} else {
					musicSet.Add (data.MusicCode);
					MusicControl.Data music = MusicControl.GetData (data.MusicCode);
					if (music != null) {
						AssetControl.AddDownloadPath (music.ImagePath);
						AssetControl.AddDownloadPath (music.SoundDownloadPath);
						// With no forced difficulty, the sequences for all three difficulties are
						// queued.
						if (data.ForceDifficult.HasValue == false) {
							AssetControl.AddDownloadPath (music.SeqDownloadPathEasy);
							AssetControl.AddDownloadPath (music.SeqDownloadPathNormal);
							AssetControl.AddDownloadPath (music.SeqDownloadPathHard);
						} else {
							// This switch has no default, so any other difficulty value queues no
							// sequence file.
							switch (data.ForceDifficult.Value) {
							case Difficult.EASY:
								{
									AssetControl.AddDownloadPath (music.SeqDownloadPathEasy);
								}
								break;
							case Difficult.NORMAL:
								{
									AssetControl.AddDownloadPath (music.SeqDownloadPathNormal);
								}
								break;
							case Difficult.HARD:
								{
									AssetControl.AddDownloadPath (music.SeqDownloadPathHard);
								}
								break;
							}
						}
					}
				}
			}
		}
		public static void Close ()
		{
			if (IsOpened) {
				IsOpened = false;
				Map = null;
			}
		}

		public static Data Find (short code)
		{
			Data result;
			if (Map.TryGetValue (code, out result)) {
				return result;
			}
			return null;
		}

		public static Data GetHiddenGame ()
		{
			if (IsEnabled) {
				var sceneId = SceneControl.SceneId;
				// Hidden games are offered only while the Result scene is active.
				if (sceneId == SceneControl.SCENE_TYPE.Result) {
					var enumerator = Map.GetEnumerator ();
					while (enumerator.MoveNext ()) {
						bool isValid = true;
						var data = enumerator.Current.Value;
						// Skips the hidden game that GameControl already holds as selected.
						if (data == GameControl.SelectedHiddenGame) {
							continue;
						}
						var music = MusicControl.GetData (data.MusicCode);
						if (music == null) {
							continue;
						}
						var rate = data.Rate;
						// A zero rate is excluded explicitly because the roll below can be exactly
						// 0, and 0 < 0 is false, so the roll alone would let it through.
						if (rate == 0f) {
							continue;
						}
						// Random.value lies in [0, 1]. With a rate of 0.3, a roll of 0.5 skips the
						// entry and a roll of 0.2 keeps it. A rate of 1 or more always passes.
						var r = UnityEngine.Random.value;
						if (rate < r) {
							continue;
						}
						var validDate = data.ValidDate;
						// The valid term is checked against TimeControl.RealTime, whereas
						// GroupControl filters by TimeControl.CurrentTime.
						var now = TimeControl.RealTime;
						if (!validDate.Contains (now)) {
							continue;
						}
						var conditions = data.Conditions;
						// Every condition must pass, so an entry with no conditions passes this
						// step.
						for (int i = 0; i < conditions.Count; i++) {
							var condition = conditions [i];
							if (!condition.Test (data)) {
								isValid = false;
								break;
							}
						}
						if (isValid) {
							return data;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Maps each script keyword to a constructor for its condition. A keyword not listed here
		/// makes the Data constructor drop that condition.
		/// </summary>
		private static Dictionary<string, ConditionMaker> ConditionFactory = new Dictionary<string, ConditionMaker> () {
			{
				"ComposerContains",
               	(string value) => {
					return new Condition_ComposerContains (value);
				}
			},{
				"ComposerEqual",
               	(string value) => {
					return new Condition_ComposerEqual (value);
				}
			},{
				"ChallengeMission",
               	(string value) => {
					return new Condition_ChallengeMission (value);
				}
			},{
				"ChallengeCountMinMax",
               	(string value) => {
					return new Condition_ChallengeCountMinMax (value);
				}
			},{
				"CardGradeMinMax",
               	(string value) => {
					return new Condition_CardGradeMinMax (value);
				}
			},{
				"JudgementMissMinMax",
               	(string value) => {
					return new Condition_JudgementMissMinMax (value);
				}
			},{
				"JudgementGoodMinMax",
               	(string value) => {
					return new Condition_JudgementGoodMinMax (value);
				}
			},{
				"JudgementPerfectMinMax",
               	(string value) => {
					return new Condition_JudgementPerfectMinMax (value);
				}
			},{
				"JudgementSPerfectMinMax",
               	(string value) => {
					return new Condition_JudgementSPerfectMinMax (value);
				}
			},{
				"ScoreMinMax",
               	(string value) => {
					return new Condition_ScoreMinMax (value);
				}
			},{
				"MaxComboMinMax",
               	(string value) => {
					return new Condition_MaxComboMinMax (value);
				}
			},{
				"Groups",
               	(string value) => {
					return new Condition_Groups (value);
				}
			},{
				"Musics",
               	(string value) => {
					return new Condition_Musics (value);
				}
			},
		};


		public class Data
		{
			HiddenGameData model;

			public Data (HiddenGameData model)
			{
				this.model = model;
				// Each parsed item supplies a keyword and a value. The value format depends on the
				// condition type.
				var s = SimpleScriptParser.Parse (this.model.conditionScript);
				Conditions = new FastArray<Condition> (s.Count);
				for (int i = 0; i < s.Count; i++) {
					var item = s [i];
					// An unknown keyword, or a value that fails to parse, is swallowed here and
					// that condition is simply left out. This leaves the entry with fewer
					// requirements.
					try {
						ConditionMaker cm;
						if (ConditionFactory.TryGetValue (item.keyword, out cm)) {
							Condition condition = cm (item.value);
							Conditions.Add (condition);
						} else {
							throw new System.Exception ("HIDDENGAME_NOT_FOUND_CONDITION:" + item.keyword);
						}
					} catch (System.Exception) {
					}
				}

				// The loading image path is built once and registered for download right away.
				LoadingImagePath = AssetPathControl.ToImagePath (this.model.loadingImage, 
				                                                 AssetPathControl.PATH_FOLDER_IMAGE_HIDDEN, 
				                                                 this.Code.ToString ());
				AssetControl.AddDownloadPath (LoadingImagePath);
			}

			public short Code {
				get {
					return model.code;
				}
			}
			public short MusicCode {
				get {
					return model.musicCode;
				}
			}
			public WWWFile.DownloadPath LoadingImagePath { get; private set; }
			public Difficult? ForceDifficult {
				get {
					return model.forceDifficult;
				}
			}
			public float Rate {
				get {
					return model.rate;
				}
			}
			public Term ValidDate {
				get {
					// Uses the same TypeUtility.ToTerm call and arguments as
					// GroupControl.Data.DisplayTerm.
					return TypeUtility.ToTerm (model, 5, -5);
				}
			}
			public FastArray<Condition> Conditions { get; private set; }

			public override string ToString ()
			{
				return model.ToString ();
			}
		}

		/// <summary>
		/// The names match the ConditionFactory keys. Each concrete condition sets its own Type in
		/// its constructor.
		/// </summary>
		public enum CONDITION_TYPE
		{
			ComposerContains,
			ComposerEqual,
			ChallengeMission,
			ChallengeCountMinMax,
			CardGradeMinMax,
			JudgementMissMinMax,
			JudgementGoodMinMax,
			JudgementPerfectMinMax,
			JudgementSPerfectMinMax,
			ScoreMinMax,
			MaxComboMinMax,
			Groups,
			Musics,
		}

		private delegate Condition ConditionMaker (string value);

		public abstract class Condition
		{
			/// <summary>
			/// Set by each subclass constructor. It is used only for identification and by
			/// ToString.
			/// </summary>
			public CONDITION_TYPE Type{ get; set; }

			public abstract bool Test (Data data);
		}

		private abstract class ConditionBoolValue : Condition
		{
			public bool Value{ get; private set; }

			public ConditionBoolValue (string value)
			{
				// bool.Parse accepts "true" or "false" in any letter case and throws otherwise,
				// and the Data constructor catches that throw.
				Value = bool.Parse (value);
			}

			public override string ToString ()
			{
				return string.Format ("{{Type:{0}, Value:{1}}}", Type, Value);
			}
		}

		private abstract class ConditionStringValue : Condition
		{
			public string Value{ get; private set; }

			public ConditionStringValue (string value)
			{
				Value = value;
			}

			public override string ToString ()
			{
				return string.Format ("{{Type:{0}, Value:{1}}}", Type, Value);
			}
		}

		private abstract class ConditionMinMax : Condition
		{
			public int Min { get; private set; }

			public int Max { get; private set; }

			public ConditionMinMax (string value)
			{
				// Expects "min,max", for example "10,50" gives Min 10 and Max 50. A missing second
				// piece makes the index throw.
				var pieceArray = value.Split (',');
				Min = int.Parse (pieceArray [0]);
				Max = int.Parse (pieceArray [1]);
			}

			public bool Contains (float value)
			{
				// Both bounds are inclusive, so with "10,50" the values 10 and 50 both pass.
				return (Min <= value && value <= Max);
			}

			public override string ToString ()
			{
				return string.Format ("{{Type:{0}, Min:{1}, Max:{2}}}", Type, Min, Max);
			}
		}

		private abstract class ConditionMinMaxF : Condition
		{
			public float Min { get; private set; }

			public float Max { get; private set; }

			public ConditionMinMaxF (string value)
			{
				var pieceArray = value.Split (',');
				// The bounds are floats, for example "1.5,3" gives Min 1.5 and Max 3, so
				// Contains(2) is true.
				Min = float.Parse (pieceArray [0]);
				Max = float.Parse (pieceArray [1]);
			}

			public bool Contains (int value)
			{
				return (Min <= value && value <= Max);
			}

			public override string ToString ()
			{
				return string.Format ("{{Type:{0}, Min:{1}, Max:{2}}}", Type, Min, Max);
			}
		}

		private abstract class ConditionShorts : Condition
		{
			public short[] Values { get; private set; }

			public ConditionShorts (string value)
			{
				// A list such as "3,7,12" becomes {3, 7, 12}. Any piece that is not a short
				// throws.
				var pieceArray = value.Split (',');
				Values = new short[pieceArray.Length];
				for (int i = 0; i < Values.Length; i++) {
					Values [i] = short.Parse (pieceArray [i]);
				}
			}

			public bool Contains (short value)
			{
				// A linear scan that returns true on the first equal code.
				for (int i = 0; i < Values.Length; i++) {
					if (Values [i].Equals (value)) {
						return true;
					}
				}
				return false;
			}

			public override string ToString ()
			{
				StringBuilder values = new StringBuilder (Values.Length * 4);
				for (int i = 0; i < Values.Length; i++) {
					// Each value is followed by a comma, including the last one.
					values.Append (Values [i]).Append (',');
				}
				return string.Format ("{{Type:{0}, Values:{1}}}", Type, values.ToString ());
			}
		}

		class Condition_ComposerContains : ConditionStringValue
		{
			public Condition_ComposerContains (string value) : base (value)
			{
				Type = CONDITION_TYPE.ComposerContains;
			}

			public override bool Test (Data data)
			{
				var music = GameControl.SelectedMusic;
				// The matching is left to the selected music's IsContainsComposer.
				return music.IsContainsComposer (Value);
			}
		}

		class Condition_ComposerEqual : ConditionStringValue
		{
			public Condition_ComposerEqual (string value) : base (value)
			{
				Type = CONDITION_TYPE.ComposerEqual;
			}

			public override bool Test (Data data)
			{
				var music = GameControl.SelectedMusic;
				// Uses string ==, which compares exactly and is case-sensitive.
				return (music.Composer == this.Value);
			}
		}

		class Condition_ChallengeMission : ConditionBoolValue
		{
			public Condition_ChallengeMission (string value) : base (value)
			{
				Type = CONDITION_TYPE.ChallengeMission;
			}

			public override bool Test (Data data)
			{
				var results = GameControl.ResultsInstance;
				// Passes when the challenge-mode flag equals Value, so "false" requires a play
				// that is not in challenge mode.
				return (results.IsChallengeMode == this.Value);
			}
		}

		class Condition_ChallengeCountMinMax : ConditionMinMax
		{
			public Condition_ChallengeCountMinMax (string value) : base (value)
			{
				Type = CONDITION_TYPE.ChallengeCountMinMax;
			}

			public override bool Test (Data data)
			{
				// Tests the mission's BeforeCount against the inclusive range.
				return Contains (GameControl.ChallengeMission.BeforeCount);
			}
		}

		class Condition_CardGradeMinMax : ConditionMinMax
		{
			public Condition_CardGradeMinMax (string value) : base (value)
			{
				Type = CONDITION_TYPE.CardGradeMinMax;
			}

			public override bool Test (Data data)
			{
				var results = GameControl.ResultsInstance;
				var scoreList = results.CardScoresWithExistsCard;
				// Passes if any card in the results has a grade in range. Null scores and scores
				// without a card are skipped, and an empty list fails.
				for (int i = 0; i < scoreList.Count; i++) {
					var score = scoreList [i];
					if (score == null) {
						continue;
					}
					var cardItem = score.CardItem;
					if (cardItem == null) {
						continue;
					}
					if (this.Contains ((int)cardItem.Grade)) {
						return true;
					}
				}
				return false;
			}
		}

		class Condition_JudgementMissMinMax : ConditionMinMax
		{
			public Condition_JudgementMissMinMax (string value) : base (value)
			{
				Type = CONDITION_TYPE.JudgementMissMinMax;
			}

			public override bool Test (Data data)
			{
				var results = GameControl.ResultsInstance;
				// The remaining MinMax conditions each test one result value against the same
				// inclusive range.
				return Contains (results.MissCount);
			}
		}

		class Condition_JudgementGoodMinMax : ConditionMinMax
		{
			public Condition_JudgementGoodMinMax (string value) : base (value)
			{
				Type = CONDITION_TYPE.JudgementGoodMinMax;
			}

			public override bool Test (Data data)
			{
				var results = GameControl.ResultsInstance;
				return Contains (results.GoodCount);
			}
		}

		class Condition_JudgementPerfectMinMax : ConditionMinMax
		{
			public Condition_JudgementPerfectMinMax (string value) : base (value)
			{
				Type = CONDITION_TYPE.JudgementPerfectMinMax;
			}

			public override bool Test (Data data)
			{
				var results = GameControl.ResultsInstance;
				return Contains (results.PerfectCount);
			}
		}

		class Condition_JudgementSPerfectMinMax : ConditionMinMax
		{
			public Condition_JudgementSPerfectMinMax (string value) : base (value)
			{
				Type = CONDITION_TYPE.JudgementSPerfectMinMax;
			}

			public override bool Test (Data data)
			{
				var results = GameControl.ResultsInstance;
				return Contains (results.SPerfectCount);
			}
		}

		class Condition_ScoreMinMax : ConditionMinMax
		{
			public Condition_ScoreMinMax (string value) : base (value)
			{
				Type = CONDITION_TYPE.ScoreMinMax;
			}

			public override bool Test (Data data)
			{
				var results = GameControl.ResultsInstance;
				return Contains (results.TotalScore);
			}
		}

		class Condition_MaxComboMinMax : ConditionMinMax
		{
			public Condition_MaxComboMinMax (string value) : base (value)
			{
				Type = CONDITION_TYPE.MaxComboMinMax;
			}

			public override bool Test (Data data)
			{
				var results = GameControl.ResultsInstance;
				return Contains (results.MaxCombo);
			}
		}

		class Condition_Groups : ConditionShorts
		{
			public Condition_Groups (string value) : base (value)
			{
				Type = CONDITION_TYPE.Groups;
			}

			public override bool Test (Data data)
			{
				var music = GameControl.SelectedMusic;
				// Passes when the selected music's group code is one of the listed codes.
				return Contains (music.GroupCode);
			}
		}

		class Condition_Musics : ConditionShorts
		{
			public Condition_Musics (string value) : base (value)
			{
				Type = CONDITION_TYPE.Musics;
			}

			public override bool Test (Data data)
			{
				var musicCode = GameControl.SelectedMusicCode;
				// Passes when the selected music code is one of the listed codes.
				return Contains (musicCode);
			}
		}
	}
}
