/*
 * Runs one play session of a touch rhythm game as a Unity component: it loads chart, music, card
 * and sound data from IngameLoadingDatas or from test fallbacks, then on each frame advances a
 * sequencer, turns touches into per-lane track states, judges notes against calibrated timing
 * windows, and updates score, combo, life gauge and fever state before drawing through
 * IngameRenderer. Awake allocates the judgement and track arrays, Start creates the TrackInfo
 * objects and sets Instance, and Load must finish (it sets IsLoaded) before Update can leave the
 * Waiting state. Fever, life and card-point values are static, so ScoreData and every instance
 * read and write the same values. A session moves from Waiting through Idle and ReadyToStart,
 * optionally through Intro, into Running, and ends in Ending or EndingRaveFinal.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using Ext.Collection.AntiGC;
using com.quaretra.project.ngui;
using com.quaretra.project.app.control;
using com.quaretra.project.app.view.ingame;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.view.scene
{
	public partial class IngameView : MainView, NoteDelegate
	{
		#region enum
		/// <summary>
		/// The integer value indexes ScoreData.DifficultyBonus; the value also selects the
		/// life-gauge constants and the view-duration rate in LoadLastSetup.
		/// </summary>
		public enum DIFFICULT_MODE
		{
			Easy = 0,
			Normal,
			Hard
		}

		public enum MODE
		{
			Unknown = -1,
			_4K = 104,
			_7K = 107,
			_13K = 113
		}

		/// <summary>
		/// Update acts only in Waiting, Intro, Running and EndingRaveFinal; in any other state a
		/// frame does nothing.
		/// </summary>
		public enum STATE
		{
			Waiting = 0,
			Idle,
			ReadyToStart,
			Intro,
			Running,
			Stopped,
			EndingRaveFinal,
			Ending
		}

		/// <summary>
		/// Values are passed to DoEvent as int, and each alias has the same number as its target,
		/// so USER_WIN and Clear are the same event.
		/// </summary>
		public enum EVENT
		{
			Clear = 0,
			Leave,
			Gameover,
			Lobby,
			Retry,
			DeprecatedInterface_SendLeague,
			DeprecatedInterface_ClearTutorial,
			DEPRECATED_INTERFACE_TUTORIAL_NEXT = DeprecatedInterface_SendLeague,
			DEPRECATED_INTERFACE_TUTORIAL_NEXT2 = DeprecatedInterface_ClearTutorial,
			USER_WIN = Clear,
			USER_LOSE1 = Leave,
			USER_LOSE2 = Gameover,
			USER_LOSE3 = Lobby,
			USER_LOSE4 = Retry
		}

		/// <summary>
		/// The order matters: the code compares states with &lt; and steps them by +1 and -1, and
		/// CurrentFeverIndex indexes six-entry FeverTableData arrays, so a level-up is clamped to
		/// FeverFinal and FeverMaxNum is never stored.
		/// </summary>
		public enum FEVER
		{
			LifeGauge = 0,
			Begin,
			Fever,
			FeverEx,
			FeverEx2,
			FeverFinal,
			FeverMaxNum
		}

		/// <summary>
		/// Each value indexes PreloadedIngameSfxs, so LoadSfxs has to add the clips in this same
		/// order.
		/// </summary>
		public enum INGAME_SFX
		{
			RAVE1 = 0,
			RAVE2,
			RAVE3,
			RAVE4,
			RAVEFAIL,
			PAUSE,
			RESUMEBEEP,
			SELECT,
			CANCEL,
			GAMEOVER,
			GEMOBTAIN,
			MaxNum
		}
		#endregion enum

		#region Features
		/// <summary>
		/// Static switches shared by every instance; the per-frame code checks them each time, so
		/// changing one affects the next frame.
		/// </summary>
		public static bool EnableHud = true;
		public static bool EnableMiss = true;
		public static bool EnableJudgement = true;
		public static bool EnableCoolbomb = true;
		public static bool EnableCoolbombLong = true;
		public static bool EnableNoteGuide = true;
		public static bool EnableCardData = true;
		public static bool EnableCardBonus = true;
		public static bool EnableCardAction = true;
		public static bool EnableCardChange = true;
		public static bool EnableTopScore = true;
		public static bool EnableMission = true;
		public static bool EnableRaveAndGauge = true;
		public static bool EnableRaveFx = true;
		public static bool EnableRaveParticle = true;
		public static bool EnableThemeBonus = true;
		public static bool EnableAnalytics = true;
		public static bool EnableNetwork = true;

		/// <summary>
		/// Static mode flags set from outside this class; several of them combine in
		/// IsGameOverReachability and in the pause and suspend handling.
		/// </summary>
		public static bool IsCustomMode = false;
		public static bool IsTutorialPlay = false;
		public static bool IsSyncMode = false;
		public static bool IsFenmevanMode = false;
		public static bool IsLogin = false;
		public static bool IsInvincible = false;
		public static int CurrentCardTier = 0;
		public static bool IsTutorialNext = false;
		#endregion Features

		#region Singleton

		/// <summary>
		/// Set in Start and cleared in Unload; Unload returns early once this is null, so a second
		/// Unload call does nothing.
		/// </summary>
		public static IngameView Instance = null;

		#endregion

		#region Const

		public const int TRACK_MAX_NUM = 13;

		/// <summary>
		/// Returns -1 without playing when effect sounds are off, otherwise the handle from Play;
		/// OnClickContinue keeps that handle so it can stop the beep later.
		/// </summary>
		public int PlaySfx(INGAME_SFX sfx)
		{
			if(!BgmPlayer.IsEffectSound)
			{
				return -1;
			}

			return PreloadedIngameSfxs[(int)sfx].Play(0.7f, 0.5f, 0.0f, false);
		}
		#endregion

		/// <summary>
		/// Ascending thresholds for the timing rate; CheckJudgementByTiming maps entry i to
		/// judgement value i + 1, and the entries equal the two RATE_JUDGEMENT constants below.
		/// </summary>
		public readonly static float[] RATE_JUDGEMENTS = new float[]{0.00001f, 0.5f};
		public const float RATE_JUDGEMENT_GOOD = 0.00001f;
		public const float RATE_JUDGEMENT_PERFECT = 0.5f;
		/// <summary>
		/// Maximum horizontal distance, in NGUI local units, between a touch and the lane centre
		/// for CheckJudgementByPosition to turn a Perfect into a SuperPerfect.
		/// </summary>
		public const float RATE_JUDGEMENT_SPERFECT_X_POS_DISTANCE = 31.8f;

		/// <summary>
		/// Timing windows in seconds before (front) and after (rear) a note's calibrated time;
		/// GetRate falls to 0 at the edge of the window, and UpdateViewNotes uses the rear value as
		/// the miss deadline.
		/// </summary>
		public const float SEC_JUDGEMENT_FRONT_DEFAULT = 0.3f;
		public const float SEC_JUDGEMENT_REAR_DEFAULT = 0.3f;

		public const float SEC_JUDGEMENT_FRONT_LONG_DEFAULT = 0.2f;
		public const float SEC_JUDGEMENT_REAR_LONG_DEFAULT = 0.2f;

		public const float SEC_JUDGEMENT_FRONT_LONGEND_DEFAULT = 0.3f;
		public const float SEC_JUDGEMENT_REAR_LONGEND_DEFAULT = 0.3f;

		/// <summary>
		/// Mutable copies of the defaults; these statics, not the constants, are what judgement and
		/// miss detection read.
		/// </summary>
		public static float SEC_JUDGEMENT_FRONT = SEC_JUDGEMENT_FRONT_DEFAULT;
		public static float SEC_JUDGEMENT_REAR = SEC_JUDGEMENT_REAR_DEFAULT;

		public static float SEC_JUDGEMENT_FRONT_LONG = SEC_JUDGEMENT_FRONT_LONG_DEFAULT;
		public static float SEC_JUDGEMENT_REAR_LONG = SEC_JUDGEMENT_REAR_LONG_DEFAULT;

		public static float SEC_JUDGEMENT_FRONT_LONGEND = SEC_JUDGEMENT_FRONT_LONGEND_DEFAULT;
		public static float SEC_JUDGEMENT_REAR_LONGEND = SEC_JUDGEMENT_REAR_LONGEND_DEFAULT;

		/// <summary>
		/// Per-judgement score multipliers that Awake copies into JudgementScoreRate, indexed by
		/// judgement value.
		/// </summary>
		public static float JudgementScoreMiss = 0.0f;
		public static float JudgementScoreGood = 0.5f;

		public static float JudgementScorePerfect = 1.0f;
		public static float JudgementScoreSuperPerfect = 2.0f;
		/// <summary>
		/// Four entries filled in Awake (Miss, Good, Perfect, SuperPerfect); ScoreData and the
		/// fever gauge index it directly by judgement value.
		/// </summary>
		public static float[] JudgementScoreRate = new float[4];

		/// <summary>
		/// CalcNoteScore spreads NoteBalanceValue over all notes and scales it by the card point
		/// value plus CardBalanceValue.
		/// </summary>
		public static int CardBalanceValue = 3;
		public static int NoteBalanceValue = 10000;

		/// <summary>
		/// Read once by the static initializer of ScoreData.DifficultyBonus, so a change made after
		/// that type has initialized does not reach scoring.
		/// </summary>
		public static double DifficultyBonusEasy = 0.8f;
		public static double DifficultyBonusNormal = 0.9f;
		public static double DifficultyBonusHard = 1.0f;

		/// <summary>
		/// FeverTableData scales the fever count and thresholds by noteCount / BaseFeverNoteCount.
		/// </summary>
		public static int BaseFeverNoteCount = 100;
		public static double FeverLevel_1_Score = 0.1f;
		public static double FeverLevel_2_Score = 0.2f;
		public static double FeverLevel_3_Score = 0.3f;
		public static double FeverLevel_4_Score = 0.4f;
		public static int FeverLevelEnterCount = 10;
		/// <summary>
		/// Gauge needed to leave fever states 1 to 5 before scaling; FeverTableData puts them at
		/// indices 1 to 5 of FeverLevelPoint.
		/// </summary>
		public static float FeverLevel_1_Enter = 10;
		public static float FeverLevel_2_Enter = 12;
		public static float FeverLevel_3_Enter = 14;
		public static float FeverLevel_4_Enter = 16;
		public static float FeverLevel_5_Enter = 16;

		/// <summary>
		/// Divisor for CurrentLifeGaugeNormalized and the value Reset restores.
		/// </summary>
		public static float LifeGaugeMax = 100.0f;

		/// <summary>
		/// Per-difficulty life tuning; LoadLastSetup copies one set into the instance fields
		/// LifeGaugeMissPenalty and so on.
		/// </summary>
		public static float LifeGaugeEasyPenalty = 10.0f;
		public static float LifeGaugeEasyRecover = 1.0f;
		public static float LifeGaugeEasyCardPenalty = 0.05f;
		public static float LifeGaugeEasyCardRecover = 0.05f;

		public static float LifeGaugeNormalPenalty = 20.0f;
		public static float LifeGaugeNormalRecover = 0.5f;
		public static float LifeGaugeNormalCardPenalty = 0.05f;
		public static float LifeGaugeNormalCardRecover = 0.05f;

		public static float LifeGaugeHardPenalty = 30.0f;
		public static float LifeGaugeHardRecover = 0.3334f;
		public static float LifeGaugeHardCardPenalty = 0.05f;
		public static float LifeGaugeHardCardRecover = 0.05f;

		/// <summary>
		/// Recovery multiplier per judgement, copied into JudgementLifeRate in Awake; with Good at
		/// 0, a Good hit recovers no life.
		/// </summary>
		public static float JudgementLifeGood = 0.0f;
		public static float JudgementLifePerfect = 1.0f;
		public static float JudgementLifeSuperPerfect = 1.0f;
		public static float[] JudgementLifeRate = new float[4];

		public static int GemNormalCount = 0;
		public static int GemSpecialCount = 0;
		public static int GemEvent1Count = 0;
		public static int GemEvent2Count = 0;
		#region UI

		public UIRoot Root;
		public UIButton BtnPause;
		public UIButtonCode BtnPauseCode;
		public UIButtonCode BtnAutoCode;
		public UIButtonCode BtnResetCode;
		public UIButtonCode BtnClearCode;
		public UIPanel PopupPanel;
		public UICache PopupPanelObj;
		public UICache PopupPause;
		public UICache PopupPauseContinue;
		public UICache PopupGameOver;
		public IngameThemeBonus PopupThemeBonus;

		public BoxCollider BtnPauseLeaveBox;
		public UICache BtnPauseLeaveDisabled;

		public BoxCollider WaitCollider;

		public UIWidget GameOverNextButtonBox;

		[HideInInspector]
		public bool IsUsingThemeBonus = false;
		#endregion UI

		#region data
		public float Speed = 1.0f;

		#region Bonus
		public int TestCardPoint = 50;

		/// <summary>
		/// Upper clamp for life recovery in CalcLifeAndFeverState, while normalisation divides by
		/// the static LifeGaugeMax, so the two must match for IsLifeMax to become true.
		/// </summary>
		public float LifeGauge = LifeGaugeMax;
		public float LifeGaugeMissPenalty = LifeGaugeEasyPenalty;
		public float LifeGaugeRecover = LifeGaugeEasyRecover;
		public float LifeGaugeCardPenalty = LifeGaugeEasyCardPenalty;
		public float LifeGaugeCardRecover = LifeGaugeEasyCardRecover;

		[HideInInspector]
		public FastValueArray<int> SpecialTouchList = new FastValueArray<int>(32);

		public int TestLifeGaugePoint = 100;
		#endregion Bonus

		#endregion data

		public FastArray<MiniAudioCS> PreloadedIngameSfxs = null;

		[HideInInspector]
		public FastArray<Note> Notes = null;
		[HideInInspector]
		public CachedList<Note> BottomNotes = null;
		[HideInInspector]
		public CachedList<LongNoteInfo> LongNotes = null;
		[HideInInspector]
		public int PlayNoteCount = 0;
		[HideInInspector]
		public int BeforePlayStartEventId = 0; // 플레이 시작 전, 첫번째 event.id
		[HideInInspector]
		public SEQ.SeqContext Context = null;
		[HideInInspector]
		public SEQ.SeqSequencer Sequencer = null;
		[HideInInspector]
		public MiniAudioCS Audio = null;
		[HideInInspector]
		public string AudioUri = null;
		[HideInInspector]
		public int AudioHandle;
		[HideInInspector]
		public bool IsAudioPlayStart = false;
		[HideInInspector]
		public float AudioStartSec = 0;
		[HideInInspector]
		public SEQ.SEQInfo SequenceInfo;
		[HideInInspector]
		public SEQ.SEQTempo Tempo;
		[HideInInspector]
		public int ViewDuration = 0;
		[HideInInspector]
		public float ComboDivision = 0.0f;
		/// <summary>
		/// Example: Sequencer.Sec 12.0 with AudioStartSec 2.0 means the music should be at 10.0
		/// seconds.
		/// </summary>
		public float AudioSyncSec => Sequencer.Sec - AudioStartSec;

		public IngameRenderer Renderer;

		public Rect TouchTrackArea;
		public BoxCollider2D[] TouchTrackRects4Key;
		public BoxCollider2D[] TouchTrackRects4KeySide;
		public BoxCollider2D[] TouchTrackRects7Key;
		public BoxCollider2D[] TouchTrackRects7KeySide;
		public BoxCollider2D[] TouchTrackRects13Key;
		public BoxCollider2D[] TouchTrackRects13KeySide;
		public float[] TouchTrackCenter13Positions;
		[HideInInspector]
		public BoxCollider2D[] TouchTrackRectsSelected;
		[HideInInspector]
		public BoxCollider2D[] TouchTrackRectsSideSelected;
		/// <summary>
		/// Lane rectangles in the selected key layout; ContainsTrack multiplies the rectangle index
		/// by TouchTrackStride to get the channel id.
		/// </summary>
		[HideInInspector]
		public Rect[] TouchTrackRects;
		[HideInInspector]
		public Rect[] TouchTrackSideRects;
		/// <summary>
		/// One entry per channel id (13 in all); lane state is what note judgement reads, not the
		/// raw touches.
		/// </summary>
		[HideInInspector]
		public TrackInfo[] TouchTrackInfo;
		/// <summary>
		/// Per-channel flag set to 1 when a note on that channel is judged, and cleared at the
		/// start of each input update, so one lane judges at most one note per frame.
		/// </summary>
		[HideInInspector]
		public int[] TouchTrackJudgement;
		[HideInInspector]
		public int TouchTrackStride;
		[HideInInspector]
		public MODE Mode;
		public Transform TrackTransform;

		public static float DefaultNoteSyncSec => 0.08f;

		/// <summary>
		/// Example: Setting.NoteSync 2 gives 0.08 + 2 * 0.04 = 0.16 seconds.
		/// </summary>
		public static float NoteSyncSec => DefaultNoteSyncSec + Setting.NoteSync * 0.04f;

		public static float DefaultCalibrationSec => 0.1f;

		public static float CalibrationSec => DefaultCalibrationSec + Setting.Calibration;

		/// <summary>
		/// Example: CardRandomList [2, 0, 1] with CardIndexer 4 gives entry 4 % 3 = 1, card 0; the
		/// rear and temp cards then come from entries 2 and 0 (cards 1 and 2), wrapping around the
		/// list.
		/// </summary>
		public int CardFrontIndex => CardRandomList[CardIndexer % CardRandomList.Count];

		public int CardRearIndex => CardRandomList[(CardIndexer + 1) % CardRandomList.Count];

		public int CardTempIndex => CardRandomList[(CardIndexer + 2) % CardRandomList.Count];

		/// <summary>
		/// Linear rate, 1 at the note time, 0 at the window edge and negative outside it. Example:
		/// note at 10.0, touch at 9.85, front window 0.3 gives 1 - 0.15 / 0.3 = 0.5.
		/// </summary>
		public float GetRate(float sec, float noteSec, float frontSec, float rearSec)
		{
			if(sec < noteSec)
			{
				return 1.0f - ((noteSec - sec) / frontSec);
			}
			else
			{
				return 1.0f - ((sec - noteSec) / rearSec);
			}
		}

		public float GetRate(float sec, float noteSec)
		{
			return GetRate(sec, noteSec, IngameView.SEC_JUDGEMENT_FRONT, IngameView.SEC_JUDGEMENT_REAR);
		}

		public float GetRateLong(float sec, float noteSec)
		{
			return GetRate(sec, noteSec, IngameView.SEC_JUDGEMENT_FRONT_LONG, IngameView.SEC_JUDGEMENT_REAR_LONG);
		}

		public float GetRateLongEnd(float sec, float noteSec)
		{
			return GetRate(sec, noteSec, IngameView.SEC_JUDGEMENT_FRONT_LONGEND, IngameView.SEC_JUDGEMENT_REAR_LONGEND);
		}

		/// <summary>
		/// Scans the thresholds from highest to lowest and returns the first one reached; a rate
		/// below 0.00001 stays None. Example: rate 0.5 gives value 2 and rate 0.3 gives value 1.
		/// </summary>
		public Note.JUDGEMENT CheckJudgementByTiming(float rate)
		{
			Note.JUDGEMENT judge = Note.JUDGEMENT.None;
			for(int i = IngameView.RATE_JUDGEMENTS.Length - 1; 0 <= i; --i)
			{
				if(IngameView.RATE_JUDGEMENTS[i] <= rate)
				{
					judge = (Note.JUDGEMENT)(i + 1);
					break;
				}
			}
			return judge;
		}

		/// <summary>
		/// Measures the horizontal distance from the lane's touch to the 13-lane centre table at
		/// channelId, whatever the current key mode; a lane with no touch returns false.
		/// </summary>
		public bool CheckJudgementByPosition(int channelId, TrackInfo trackInfo)
		{
			if(trackInfo.Touch != null)
			{
				float posx = trackInfo.Touch.Pos.x;
				float defaultPos = TouchTrackCenter13Positions[channelId];
				float distance = Mathf.Abs(defaultPos - posx);

				return IngameView.RATE_JUDGEMENT_SPERFECT_X_POS_DISTANCE > distance;
			}

			return false;
		}

		public ScoreData Score { get; private set; }
		public uint ComboCount { get; private set; }
		public uint ComboCountMax { get; private set; }

		/// <summary>
		/// Static, so fever state survives across instances; SetFeverState and SetLifeGaugeState
		/// always set the state, gauge, count and bonus rate together.
		/// </summary>
		public static FEVER CurrentFeverState { get; private set; } = FEVER.LifeGauge;
		public static int CurrentFeverIndex => (int)CurrentFeverState;
		public static float CurrentFeverGauge { get; private set; }
		public static float CurrentFeverGaugeNormalized { get; private set; }
		public static int CurrentFeverCount { get; private set; }
		public static double CurrentRaveBonusRate { get; private set; }
		public FeverTableData FeverTable { get; private set; }

		public static float CurrentLifeGauge = 0.0f;
		public static float CurrentLifeGaugeNormalized = 0.0f;
		public static int CurrentLifeGaugeCardPoint = 0;

		public static int CurrentCardPointValue;

		/// <summary>
		/// With the network disabled, game over is always reachable; otherwise tutorial, sync and
		/// invincible play each rule it out.
		/// </summary>
		public static bool IsGameOverReachability =>
			EnableNetwork
			? !IsTutorialPlay && !IsSyncMode && !IsInvincible
			: true
			;

		/// <summary>
		/// Exact float comparison; it holds because recovery clamps life to LifeGauge, which by
		/// default equals LifeGaugeMax, giving exactly 1.0.
		/// </summary>
		public static bool IsLifeMax => 1.0f == CurrentLifeGaugeNormalized;

		public static float CurrentGaugeNormalized => IsLifeMax ? CurrentFeverGaugeNormalized : CurrentLifeGaugeNormalized;

		/// <summary>
		/// Applies one judgement to the gauges: a Miss lowers life and drops any fever state, and
		/// any other judgement either advances the fever gauge while in fever or recovers life
		/// while in life mode. None changes nothing.
		/// </summary>
		private void CalcLifeAndFeverState(Note.JUDGEMENT judge)
		{
			if(Note.JUDGEMENT.Miss == judge)
			{
				// The card point lowers the penalty. Example on Normal: 20 * (10 * 0.05) * 0.1 =
				// 1, so a Miss costs 19; Max(1, ...) keeps every Miss costing at least one point.
				float lifeGaugePenaltyCardBonus = LifeGaugeMissPenalty * (CurrentLifeGaugeCardPoint * LifeGaugeCardPenalty) * 0.1f;
				float lifeGaugePenalty = Mathf.Max(1, LifeGaugeMissPenalty - lifeGaugePenaltyCardBonus);

				CurrentLifeGauge -= lifeGaugePenalty;
				CurrentLifeGauge = Mathf.Max(0.0f, CurrentLifeGauge);
				CurrentLifeGaugeNormalized = CurrentLifeGauge / LifeGaugeMax;

				// A miss during fever first banks the pending rave bonus if the state was above
				// Begin, then returns to life mode; life is now below max, so SetLifeGaugeState
				// chooses LifeGauge.
				if(FEVER.LifeGauge != CurrentFeverState)
				{
					if(FEVER.Begin < CurrentFeverState)
					{
						PlaySfx(INGAME_SFX.RAVEFAIL);
						int score = Score.ApplyRaveBonus();
						Renderer.RenderTopView((int)Score.CurrentScore);
						Renderer.PlayRaveComplete(score);

					}
					SetLifeGaugeState();
				}

				// Game over needs a logged-in player and life at exactly 0, which the clamp above
				// makes possible.
				if(IsGameOverReachability)
				{
					if(IsLogin && 0.0f == CurrentLifeGauge)
					{
						OnGameOver();
					}
				}
			}
			else if(Note.JUDGEMENT.None != judge)
			{
				// In fever, only Perfect and SuperPerfect add gauge (1 and 2 by default), but
				// every judged hit uses up one count. Reaching the current threshold moves up a
				// level, using up the count first moves down a level (never below Begin), and
				// otherwise only the display value changes.
				if(FEVER.LifeGauge != CurrentFeverState)
				{
					if(Note.JUDGEMENT.Perfect == judge || Note.JUDGEMENT.SuperPerfect == judge)
					{
						CurrentFeverGauge += IngameView.JudgementScoreRate[(int)judge];
					}
					--CurrentFeverCount;

					if(FeverTable.FeverLevelPoint[CurrentFeverIndex] <= CurrentFeverGauge)
					{
						FEVER nextFever = CurrentFeverState + 1;
						if(FEVER.FeverMaxNum <= nextFever)
						{
							nextFever = FEVER.FeverFinal;
						}
						SetFeverState(nextFever, true);
					}
					else if(0 >= CurrentFeverCount)
					{
						FEVER nextFever = CurrentFeverState - 1;
						if(FEVER.Begin > nextFever)
						{
							nextFever = FEVER.Begin;
						}
						SetFeverState(nextFever, true);
					}
					else
					{
						UpdateFeverGaugeNormalized();
					}
				}
				else
				{
					// Example on Normal with card point 10: bonus 0.5 * (10 * 0.05) * 0.5 = 0.125,
					// so a Perfect recovers 0.625; a Good has rate 0 and skips recovery.
					float lifeGaugeApplyRate = JudgementLifeRate[(int)judge];
					if(0.0f != lifeGaugeApplyRate)
					{
						float lifeGaugeBonusCardBonus = (LifeGaugeRecover * (CurrentLifeGaugeCardPoint * LifeGaugeCardRecover)) * 0.5f;
						float lifeGaugeRecover = LifeGaugeRecover + lifeGaugeBonusCardBonus;
						CurrentLifeGauge += lifeGaugeApplyRate * lifeGaugeRecover;
						CurrentLifeGauge = Mathf.Min(LifeGauge, CurrentLifeGauge);
						CurrentLifeGaugeNormalized = CurrentLifeGauge / LifeGaugeMax;
					}

					// Reaching exactly full life switches to Begin; while still below full in a
					// non-life state, the state is reset to life mode.
					if(IsLifeMax)
					{
						SetFeverState(FEVER.Begin, true);
					}
					else if(FEVER.LifeGauge != CurrentFeverState)
					{
						SetLifeGaugeState();
					}
				}
			}
		}

		/// <summary>
		/// The sound plays only on upward moves past Begin: RAVE1 to RAVE3 for the first three
		/// fever levels and RAVE4 for anything higher. Any target other than LifeGauge restarts the
		/// gauge and count and takes the bonus rate for the new index.
		/// </summary>
		public void SetFeverState(FEVER fever, bool usingSfx)
		{
			if(usingSfx)
			{
				if(FEVER.Begin < fever && CurrentFeverState < fever)
				{
					if(FEVER.Fever == fever)
					{
						PlaySfx(INGAME_SFX.RAVE1);
					}
					else if(FEVER.FeverEx == fever)
					{
						PlaySfx(INGAME_SFX.RAVE2);
					}
					else if(FEVER.FeverEx2 == fever)
					{
						PlaySfx(INGAME_SFX.RAVE3);
					}
					else
					{
						PlaySfx(INGAME_SFX.RAVE4);
					}
				}
			}

			if(FEVER.LifeGauge == fever)
			{
				SetLifeGaugeState();
			}
			else
			{
				CurrentFeverState = fever;
				CurrentFeverGauge = 0.0f;
				CurrentFeverCount = FeverTable.FeverCount;
				CurrentRaveBonusRate = FeverTable.FeverLevelBonus[CurrentFeverIndex];
				CurrentFeverGaugeNormalized = 0.0f;
			}
		}

		/// <summary>
		/// Example: gauge 5 against a current threshold of 10 gives 0.5; in LifeGauge state the
		/// value is left as is.
		/// </summary>
		private void UpdateFeverGaugeNormalized()
		{
			if(FEVER.LifeGauge == CurrentFeverState)
			{
				return;
			}
			CurrentFeverGaugeNormalized = CurrentFeverGauge / FeverTable.FeverLevelPoint[CurrentFeverIndex];
		}

		/// <summary>
		/// Returns to Begin rather than LifeGauge when life is still full, and uses bonus index 0
		/// either way.
		/// </summary>
		private void SetLifeGaugeState()
		{
			CurrentFeverState = IsLifeMax ? FEVER.Begin : FEVER.LifeGauge;
			CurrentFeverGauge = 0.0f;
			CurrentFeverCount = FeverTable.FeverCount;
			CurrentRaveBonusRate = FeverTable.FeverLevelBonus[0];
			CurrentFeverGaugeNormalized = 0.0f;
		}
		#region Load
		public IngameLoadingDatas LoadingDatas;

		public DIFFICULT_MODE Difficult;

		public void SetLoadingDatas(IngameLoadingDatas datas) {
			LoadingDatas = datas;
		}

		public void SetDifficult(DIFFICULT_MODE difficult) {
			Difficult = difficult;
		}
		/// <summary>
		/// The order matters: LoadSequencer provides Tempo, Score and FeverTable, which
		/// LoadLastSetup needs, and LoadLastSetup's Reset reads Cards from LoadCard.
		/// </summary>
		public void Load() {
			if(IsToolVer)
			{
				IsAutoPlay = true;

				if(!IsLogin)
				{
					Renderer.BG.gameObject.SetActive(false);
				}
			}

			LoadCard();
			LoadSfxs(false);
			LoadSequencer();
			if(!IsSyncMode)
			{
				LoadSpecialNoteAnim();
			}

			LoadLastSetup();
		}

		/// <summary>
		/// Without successful loading data, builds 3 to 6 card indices (the int Random.Range
		/// excludes its upper bound) and orders them with a comparer that returns a random -1, 0 or
		/// 1.
		/// </summary>
		private void LoadCard()
		{
			if(IngameLoadingDatas.IsSucceed(LoadingDatas))
			{
				CardRandomList = LoadingDatas.LoadedCardRandomList;

				Renderer.LoadCardSprites_FromLoadedData(LoadingDatas.LoadedCardAtlasSprites);
				Renderer.LoadTierSprites_FromLoadedData(LoadingDatas.LoadedTierAtlasSprites);
			}
			else
			{
				CardRandomList = new FastValueArray<int>(64);
				int len = UnityEngine.Random.Range(3, 7);
				for(int i = 0; i < len; ++i)
				{
					CardRandomList.Add(i);
				}
				CardRandomList.Sort((int l, int r) => { return UnityEngine.Random.Range(-1, 2); });

				Renderer.LoadCardSprites(CardRandomList.Count);
				Renderer.LoadTierSprites(CardRandomList.Count);
			}

			// Real card data only when logged in with card data enabled; otherwise a list of null
			// cards of the same length, which later code treats as grade and level -1.
			if(IsLogin && EnableCardData)
			{
				Cards = LoadingDatas.LoadedCardList;
			}
			else
			{
				Cards = new FastArray<IngameCard>(CardRandomList.Count);
				Cards.Resize(CardRandomList.Count);
			}
		}

		/// <summary>
		/// Rebuilds the one-shot clips from built-in sound files in INGAME_SFX order when asked to
		/// reload or when loading failed; otherwise reuses the preloaded clips.
		/// </summary>
		private void LoadSfxs(bool isReload)
		{
			if(isReload || !IngameLoadingDatas.IsSucceed(LoadingDatas))
			{
				PreloadedIngameSfxs = new FastArray<MiniAudioCS>((int)INGAME_SFX.MaxNum);
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RAVE1), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RAVE2), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RAVE3), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RAVE4), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RAVEFAIL), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_PAUSE), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RESUMEBEEP), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_SELECT), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_CANCEL), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_GAMEOVER), false));
			}
			else
			{
				PreloadedIngameSfxs = LoadingDatas.LoadedIngameSfxs;
			}
		}

		/// <summary>
		/// Takes all chart, audio, note, tempo, score and fever data from the loading data;
		/// LoadSequencer_Test supplies them when loading failed.
		/// </summary>
		private void LoadSequencer()
		{
			if(IngameLoadingDatas.IsSucceed(LoadingDatas))
			{
				Renderer.BG.mainTexture = LoadingDatas.LoadedBG;
				Renderer.BG.isChanged = true;
				Audio = LoadingDatas.LoadedAudio;
				Context = LoadingDatas.LoadedContext;
				Sequencer = LoadingDatas.LoadedSequencer;
				LoadTrackInfo(0);

				Notes = LoadingDatas.LoadedNotes;
				BottomNotes = LoadingDatas.LoadedBottomNotes;
				LongNotes = LoadingDatas.LoadedLongNotes;

				PlayNoteCount = LoadingDatas.LoadedPlayNoteCount;

				SequenceInfo = LoadingDatas.LoadedSequenceInfo;
				Tempo = LoadingDatas.LoadedTempo;

				Speed = LoadingDatas.LoadedSpeed;

				Score = LoadingDatas.LoadedScore;
				FeverTable = LoadingDatas.LoadedFeverTable;
			}
			else
			{
				LoadSequencer_Test();
			}
		}

		/// <summary>
		/// Builds twelve animation names per active gem item as "s" + (slot + 1) + (frame + 1).
		/// Example: slot 0 with first frame 4 gives "s15". With fewer than 12 frames, all twelve
		/// names use frame suffix 1, as in "s11".
		/// </summary>
		private void LoadSpecialNoteAnim()
		{
			if(LoadingDatas.LoadedGemData != null)
			{
				StringBuilder filename = null;
				for(int i = 0; i < LoadingDatas.LoadedGemData.Items.Length; i++)
				{
					IngameLoadingGemData.Item item = LoadingDatas.LoadedGemData.Items[i];
					if(item.isActive)
					{
						if(filename == null)
						{
							filename = new StringBuilder("s", 16);
						}
						// Cuts the shared builder back to "s" for each item; len then marks the
						// end of the slot part so each frame suffix is appended to the same
						// prefix.
						filename.Length = "s".Length;
						filename.Append(item.slot + 1);
						int len = filename.Length;

						int[] animation = item.animation;
						if(animation != null && 12 <= animation.Length)
						{
							int animIndex = 0;
							string file1 = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							string file2 = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							string file3 = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							string file4 = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							string file5 = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							string file6 = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							string file7 = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							string file8 = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							string file9 = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							string fileA = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							string fileB = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							string fileC = filename.Append(animation[animIndex++] + 1).ToString();
							filename.Length = len;

							Renderer.SetupSpecialNoteAnimations(item.slot,
								file1, file2, file3, file4, file5, file6, file7, file8, file9, fileA, fileB, fileC);
						}
						else
						{
							string file000 = filename.Append(1).ToString();
							filename.Length = len;
							Renderer.SetupSpecialNoteAnimations(item.slot,
								file000, file000, file000, file000, file000, file000, file000, file000, file000, file000, file000, file000);
						}
					}
				}
				Renderer.ApplySpecialNoteAnimations();
			}
		}

		/// <summary>
		/// Picks the test chart from TestKey: Easy, Normal and Hard choose the _4, _7 and _13
		/// pattern files, and any other value uses _4.
		/// </summary>
		private void LoadTestUnity(out string patternUri, out string audioUri)
		{
			SetDifficult(TestKey);
			audioUri = (Application.streamingAssetsPath + "/test/" + "music_ek_ove" + ".a.bytes");
			string baseName = "music_ek_ove";

			switch(Difficult)
			{
				case DIFFICULT_MODE.Easy:
					patternUri = Application.streamingAssetsPath + "/test/" + baseName + "_4.seq";
					break;
				case DIFFICULT_MODE.Normal:
					patternUri = Application.streamingAssetsPath + "/test/" + baseName + "_7.seq";
					break;
				case DIFFICULT_MODE.Hard:
					patternUri = Application.streamingAssetsPath + "/test/" + baseName + "_13.seq";
					break;
				default:
					patternUri = Application.streamingAssetsPath + "/test/" + baseName + "_4.seq";
					break;
			}
		}

		/// <summary>
		/// Expects exactly the executable plus two arguments, a pattern path and a start tick;
		/// int.Parse throws if the tick is not a number. On success it also switches to a 1136x640
		/// window.
		/// </summary>
		private bool LoadFromTool(out string patternUri, out int startTick)
		{
			string[] args = System.Environment.GetCommandLineArgs();
			var flag = 3 == args.Length;
			if(flag)
			{
				patternUri = args[1];
				startTick = int.Parse(args[2]);
				Screen.SetResolution(1136, 640, false);
				return true;
			}
			else
			{
				patternUri = null;
				startTick = 0;
				return false;
			}
		}

		public bool IsLoadFromTool { get; private set; } = false;

		private void LoadLastSetup()
		{
			// Example: tickPerSec 960 on Normal (4.25) at Speed 2 gives 960 * 4.25 / 2 = 2040
			// ticks of look-ahead; a beat of 0.5 seconds gives a ComboDivision of about 0.083
			// seconds.
			float divisionRate = DIFFICULT_MODE.Hard == Difficult ? 3.5f : DIFFICULT_MODE.Normal == Difficult ? 4.25f : 5.0f;
			ViewDuration = (int)(Tempo.tickPerSec * divisionRate / Speed);
			ComboDivision = (float)(Tempo.secPerBeat / 6);

			IsLoaded = true;

			switch(Difficult)
			{
				case DIFFICULT_MODE.Easy:
					LifeGaugeMissPenalty = LifeGaugeEasyPenalty;
					LifeGaugeRecover = LifeGaugeEasyRecover;
					LifeGaugeCardPenalty = LifeGaugeEasyCardPenalty;
					LifeGaugeCardRecover = LifeGaugeEasyCardRecover;
					break;
				case DIFFICULT_MODE.Normal:
					LifeGaugeMissPenalty = LifeGaugeNormalPenalty;
					LifeGaugeRecover = LifeGaugeNormalRecover;
					LifeGaugeCardPenalty = LifeGaugeNormalCardPenalty;
					LifeGaugeCardRecover = LifeGaugeNormalCardRecover;
					break;
				case DIFFICULT_MODE.Hard:
					LifeGaugeMissPenalty = LifeGaugeHardPenalty;
					LifeGaugeRecover = LifeGaugeHardRecover;
					LifeGaugeCardPenalty = LifeGaugeHardCardPenalty;
					LifeGaugeCardRecover = LifeGaugeHardCardRecover;
					break;
			}

			// Needs FeverTable, so it has to come after LoadSequencer.
			SetLifeGaugeState();

			// Shows the loaded mission score only when it is positive, the player is logged in and
			// both top score and mission are enabled; in every other case it shows 0.
			if(EnableTopScore && EnableMission)
			{
				if(IsLogin)
				{
					int score = LoadingDatas.LoadedMissionValue;
					if(0 < score)
					{
						Renderer.SetTopMission((uint)score);
					}
					else
					{
						Renderer.SetTopMission(0);
					}
				}
				else
				{
					Renderer.SetTopMission(0);
				}
			}
			else
			{
				Renderer.SetTopMission(0);
			}

			Reset();
		}

		/// <summary>
		/// Recomputes each note's calibrated timing from the current NoteSyncSec and
		/// CalibrationSec, so it has to run after those settings change.
		/// </summary>
		public void ResyncNotes()
		{
			float noteSyncSec = NoteSyncSec;
			float calibrationSec = CalibrationSec;
			for(int i = 0, e = Notes.Count; i < e; ++i)
			{
				Notes[i].Resync(Context, noteSyncSec, calibrationSec);
			}
		}

		/// <summary>
		/// A positive sec seeks: it stores that position as the previous frame and runs
		/// UpdateViewNotes with isSeek set, which marks notes already past their deadline as Miss
		/// and ends them without effects or rendering.
		/// </summary>
		private void Play(float sec)
		{
			if(null == Sequencer)
			{
				return;
			}

			if(0.0f < sec)
			{
				Sequencer.Sec = sec;
				secPrev = sec;
				Sequencer.Update();
				tickPrev = Sequencer.Tick;
				tickRealPrev = (float)Sequencer.TickReal;
				tickRoundPrev = (int)(tickRealPrev + 0.5);
				beat01Prev = Sequencer.Beat01;
				measure01Prev = Sequencer.Measure01;
				measurePrev = Sequencer.Measure;

				UpdateViewNotes(tickPrev, tickRealPrev, tickRoundPrev, sec, 0.0f, beat01Prev, true);
			}
			else
			{
				tickPrev = 0;
				tickRealPrev = 0.0f;
				tickRoundPrev = 0;
				secPrev = 0.0f;
				beat01Prev = 0.0f;
				measure01Prev = 0.0f;
				measurePrev = 0.0f;
			}

			Sequencer.Play();
		}

		public bool IsPaused { get; private set; }

		/// <summary>
		/// The music is paused and its position reset to AudioSyncSec only when its state is code
		/// 101, 104 or 105, so Resume can restart it in step with the sequencer.
		/// </summary>
		private void Pause()
		{
			if(null == Sequencer)
			{
				return;
			}

			Sequencer.Pause();

			if(AudioHandle != -1)
			{
				int state = MiniAudioCS.GetState(AudioHandle);
				if(101 == state || 104 == state || 105 == state)
				{
					MiniAudioCS.Pause(AudioHandle);
					float sec = AudioSyncSec;
					MiniAudioCS.SetSecTime(AudioHandle, sec);
				}
			}

			IsPaused = true;
		}

		/// <summary>
		/// Restarts the music only while AudioSyncSec is before its end and its state is code 102,
		/// seeking to AudioSyncSec first.
		/// </summary>
		public void Resume()
		{
			if(null == Sequencer)
			{
				return;
			}

			Sequencer.Play();

			if(AudioHandle != -1)
			{
				float sec = AudioSyncSec;
				if(sec < Audio.Info.secTimeLength)
				{
					int state = MiniAudioCS.GetState(AudioHandle);
					if(102 == state)
					{
						MiniAudioCS.SetSecTime(AudioHandle, sec);
						MiniAudioCS.Resume(AudioHandle);
					}
				}
			}

			IsPaused = false;

			GC.Collect();
		}

		/// <summary>
		/// Sets State to Stopped before anything else; UpdateGame relies on that change so the game
		/// ends only once.
		/// </summary>
		public void Stop()
		{
			if(null == Sequencer)
			{
				return;
			}

			State = STATE.Stopped;

			if(AudioHandle != -1)
			{
				MiniAudioCS.Stop(AudioHandle);
				AudioHandle = -1;
			}
			IsAudioPlayStart = false;
			Sequencer.Stop();
		}

		/// <summary>
		/// Needs a loaded Sequencer; it returns the notes, judgement counts, gems, gauges, score,
		/// combo and cards to their start values, then decides whether the theme-bonus popup opens.
		/// </summary>
		public void Reset()
		{
			if(null == Sequencer)
			{
				return;
			}

			for(int i = 0, e = SequenceInfo.eventCount; i < e; ++i)
			{
				Notes[i].Clear();
			}

			for(int i = 0, e = JudgementCount.Length; i < e; ++i)
			{
				JudgementCount[i] = 0;
			}
			LongExceptCount = 0;

			GemEve2Touch = GemEve1Touch = GemSpecialTouch = GemNormalTouch = 0;
			SpecialTouchList.Clear();

			BottomNotes.Clear();
			LongNotes.Clear();

			Sequencer.Tick = 0;
			BeforePlayStartEventId = 0;

			CurrentLifeGauge = LifeGaugeMax;
			CurrentLifeGaugeNormalized = 1.0f;

			// With TestCardSytemValue set, the test values stand in for card points until
			// SetCardInfo replaces them with real card values.
			if(TestCardSytemValue)
			{
				CurrentLifeGaugeCardPoint = TestLifeGaugePoint;
				CurrentCardPointValue = TestCardPoint;
			}
			else
			{
				CurrentLifeGaugeCardPoint = 0;
				CurrentCardPointValue = 0;
			}

			SetLifeGaugeState();

			Score.Reset();
			ComboCountMax = ComboCount = 0;
			LongL = LongR = null;

			Renderer.Clear();
			Renderer.RenderTopView((int)Score.CurrentScore);
			CardAnimation = false;
			CardIndexerPrev = CardIndexer = 0;
			if(null != Cards)
			{
				ResetCardImage();
				SetCardInfo();
			}

			// The theme bonus popup opens only when the feature is enabled, the mode is not custom
			// and the popup reports IsFirst; every other case closes it.
			if(EnableThemeBonus)
			{
				if(!IsCustomMode)
				{
					if(PopupThemeBonus.IsFirst)
					{
						IsUsingThemeBonus = true;
						if(IsUsingThemeBonus)
						{
							PopupThemeBonus.Open(LoadingDatas.LoadedRaveBonus);
						}
					}
					else
					{
						IsUsingThemeBonus = false;
						PopupThemeBonus.Close();
					}
				}
				else
				{
					IsUsingThemeBonus = false;
					PopupThemeBonus.Close();
				}
			}
			else
			{
				IsUsingThemeBonus = false;
				PopupThemeBonus.Close();
			}
		}
		#endregion Load

		#region regularupdate
		public FixedPool<IngameTouch> Touches { get; private set; }
		/// <summary>
		/// A getter with side effects, so read it only once per frame. It marks every pooled touch
		/// for erasing, updates or allocates one per Unity touch by fingerId (up to the pool's 16),
		/// and a touch not seen before is treated as Began so it can still hit notes.
		/// </summary>
		public FixedPool<IngameTouch> MakeIngameTouches
		{
			get
			{
				int validTouchCount = Input.touchCount;
				int activeTouches = Touches.Count;

				for(int i = 0; i < activeTouches; ++i)
				{
					Touches[i].EraseMask = true;
				}

				for(int i = 0; i < validTouchCount; ++i)
				{
					Touch touch = Input.GetTouch(i);
					TouchPhase phase = touch.phase;
					IngameTouch converted = null;

					if(TouchPhase.Began == phase)
					{
						if(0 < Touches.FreeCount)
						{
							converted = Touches.Alloc();
							converted.Reset();
							converted.Id = touch.fingerId;
							converted.Pos = NGUIPosition.TouchPosToNGUILocalPos(touch.position);
							converted.Phase = phase;
							converted.EraseMask = false;
						}
					}
					else
					{
						int fingerId = touch.fingerId;
						for(int k = 0; k < activeTouches; ++k)
						{
							if(fingerId == Touches[k].Id)
							{
								converted = Touches[k];
								break;
							}
						}

						if(null != converted)
						{
							converted.Pos = NGUIPosition.TouchPosToNGUILocalPos(touch.position);
							converted.Phase = phase;
							converted.EraseMask = false;
						}
						else if(0 < Touches.FreeCount)
						{
							converted = Touches.Alloc();
							converted.Reset();
							converted.Id = touch.fingerId;
							converted.Pos = NGUIPosition.TouchPosToNGUILocalPos(touch.position);
							converted.Phase = TouchPhase.Began; // force check
							converted.EraseMask = false;
						}
					}
				}

				// Walks backwards because RemoveAt shifts later entries. A touch missing from the
				// frame is set to Canceled once and removed on the next frame, so input parsing
				// always sees its end phase.
				for(int i = activeTouches - 1; 0 <= i; --i)
				{
					if(Touches[i].EraseMask)
					{
						var it = Touches[i];
						if(TouchPhase.Ended != it.Phase && TouchPhase.Canceled != it.Phase)
						{
							it.Phase = TouchPhase.Canceled;
						}
						else
						{
							Touches.RemoveAt(i);
						}
					}
				}
				return Touches;
			}
		}

		/// <summary>
		/// Decides the touch's lane (OriginChannelId) and auto-aim target; returns true when the
		/// touch is over a lane or side rectangle or holds an auto-aim, and false outside
		/// TouchTrackArea after clearing its aim.
		/// </summary>
		private bool ContainsTrack(IngameTouch it, float sec)
		{
			it.OldChannelId = it.ChannelId;
			if(TouchTrackArea.Contains(it.Pos))
			{
				bool isAutoAimed = false;
				if(TouchPhase.Began == it.Phase || TouchPhase.Moved == it.Phase || TouchPhase.Stationary == it.Phase)
				{
					if(0 < BottomNotes.Count)
					{
						// On Began, only unjudged tap or long-start notes whose touch rectangle
						// holds the point are candidates. The aim switches when there is none yet
						// or the current target has ended or been judged, when the candidate's
						// Pos01 is larger, or when the candidate is closer.
						if(TouchPhase.Began == it.Phase)
						{
							for(LinkedListNode<Note> node = BottomNotes.First; null != node; node = node.Next)
							{
								var note = node.Value;
								if(Note.JUDGEMENT.None == note.Judge)
								{
									if(note.IsLongStart || !note.IsLongNote)
									{
										if(note.TouchRect2d.Contains(it.Pos))
										{
											if(note == it.AutoAimNote)
											{
												isAutoAimed = true;
											}
											else
											{
												float distance = (note.Pos2d - it.Pos).magnitude;
												if(-1 == it.AutoAimChannelId || (null != it.AutoAimNote && (it.AutoAimNote.IsEnd || Note.JUDGEMENT.None != it.AutoAimNote.Judge)))
												{
													it.SetAutoAim(note.ChannelId, distance, note);
													isAutoAimed = true;
												}
												else if(null != it.AutoAimNote && it.AutoAimNote.Pos01 < note.Pos01)
												{
													it.SetAutoAim(note.ChannelId, distance, note);
													isAutoAimed = true;
												}
												else if(it.AutoAimDistance > distance)
												{
													it.SetAutoAim(note.ChannelId, distance, note);
													isAutoAimed = true;
												}
											}
										}
									}
								}
							}
						}
						else
						{
							// On Moved or Stationary, only middle or end parts of an active long
							// note owned by this touch qualify: the current part, or the next part
							// once its long timing rate is positive.
							for(LinkedListNode<Note> node = BottomNotes.First; null != node; node = node.Next)
							{
								var note = node.Value;
								if(Note.JUDGEMENT.None == note.Judge && !note.IsLongStart && note.IsLongNote
									&& !note.LongInfo.IsMiss && null != note.LongInfo.Current)
								{
									if(note.LongInfo.Current == note || (note.LongInfo.Current == note
										|| note.LongInfo.Current.LongNext == note))
									{
										if(note.LongInfo.Current == note
											|| 0.0f < GetRateLong(sec, note.LongInfo.Current.LongNext.SecCali))
										{
											if(note.LongInfo.Touch == it && note.TouchRect2d.Contains(it.Pos))
											{
												if(note == it.AutoAimNote)
												{
													isAutoAimed = true;
												}
												else
												{
													float distance = (note.Pos2d - it.Pos).magnitude;
													if(-1 == it.AutoAimChannelId || (null != it.AutoAimNote && (it.AutoAimNote.IsEnd || Note.JUDGEMENT.None != it.AutoAimNote.Judge)))
													{
														it.SetAutoAim(note.ChannelId, distance, note);
														isAutoAimed = true;
													}
													else if(it.AutoAimDistance > distance)
													{
														it.SetAutoAim(note.ChannelId, distance, note);
														isAutoAimed = true;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				else if(it.IsAlreadyAutoAim)
				{
					if(TouchPhase.Moved == it.Phase || TouchPhase.Stationary == it.Phase)
					{
						if(-1 != it.OriginChannelId && TouchTrackRects[it.OriginChannelId].Contains(it.Pos))
						{
							isAutoAimed = true;
						}
					}
				}

				// The first lane rectangle hit wins. Example: index 3 with stride 2 gives channel
				// 6. The side rectangles map to channels 0 and 12, the ends of the 13-channel
				// range.
				int newInputChannel = -1;
				for(int i = 0; i < TouchTrackRects.Length; ++i)
				{
					if(TouchTrackRects[i].Contains(it.Pos))
					{
						newInputChannel = i * TouchTrackStride;
						break;
					}
				}

				if(-1 == newInputChannel)
				{
					if(TouchTrackSideRects[0].Contains(it.Pos))
					{
						newInputChannel = 0;
					}
					else if(TouchTrackSideRects[1].Contains(it.Pos))
					{
						newInputChannel = 12;
					}
				}

				// Leaving the original lane keeps an auto-aim only if the touch was aimed again
				// this frame.
				if(it.IsAlreadyAutoAim)
				{
					if(it.OriginChannelId != newInputChannel)
					{
						if(!isAutoAimed)
						{
							it.ClearAutoAim();
						}
						it.OriginChannelId = newInputChannel;
					}
				}
				else
				{
					it.OriginChannelId = newInputChannel;
				}

				return -1 != newInputChannel || isAutoAimed;
			}
			else
			{
				it.ClearAutoAim();
				it.OriginChannelId = -1;
				return false;
			}
		}

		/// <summary>
		/// At the start of each frame, End and Lost lanes fall back to Idle, so those states last
		/// exactly one frame. When tracks are disabled, lanes still in use become Lost.
		/// </summary>
		private void UpdateInput(bool trackEnabled, float sec)
		{
			if(trackEnabled)
			{
				for(int i = 0, e = TouchTrackInfo.Length; i < e; ++i)
				{
					if(TrackInfo.TRACK_STATE.End == TouchTrackInfo[i].State || TrackInfo.TRACK_STATE.Lost == TouchTrackInfo[i].State)
					{
						TouchTrackInfo[i].State = TrackInfo.TRACK_STATE.Idle;
					}
					TouchTrackJudgement[i] = 0;
				}

				var touches = MakeIngameTouches;
				for(int i = 0, e = touches.Count; i < e; ++i)
				{
					var it = touches[i];
					if(null != it.AutoAimNote)
					{
						it.AutoAimDistance = (it.AutoAimNote.Pos2d - it.Pos).magnitude;
					}
					if(ContainsTrack(it, sec))
					{
						UpdateInputParse(it);
					}
					else
					{
						ContainsGUI(it);
					}
					it.IsNew = false;
				}

				// The virtual auto-play touches are ended and parsed every frame to release their
				// lanes, and freed (OriginChannelId -1) so UpdateAutoPlay can reuse them for the
				// next notes.
				if(IsAutoPlay)
				{
					AutoL.Phase = TouchPhase.Ended;
					AutoR.Phase = TouchPhase.Ended;
					UpdateInputParse(AutoL);
					UpdateInputParse(AutoR);
					AutoL.OriginChannelId = -1;
					AutoR.OriginChannelId = -1;
					AutoL.IsNew = AutoR.IsNew = false;
				}
			}
			else
			{
				for(int i = 0, e = TouchTrackInfo.Length; i < e; ++i)
				{
					if(TrackInfo.TRACK_STATE.None != TouchTrackInfo[i].State)
					{
						if(TrackInfo.TRACK_STATE.End == TouchTrackInfo[i].State || TrackInfo.TRACK_STATE.Lost == TouchTrackInfo[i].State)
						{
							TouchTrackInfo[i].State = TrackInfo.TRACK_STATE.Idle;
						}
						else
						{
							TouchTrackInfo[i].State = TrackInfo.TRACK_STATE.Lost;
						}
					}
					TouchTrackJudgement[i] = 0;
				}
			}
		}

		/// <summary>
		/// Changes lane state from the touch phase. Only Began creates UseBegan, the state a tap
		/// note needs; a touch sliding onto a lane enters Use or UseMoved only if it already held a
		/// lane; a lane the touch leaves becomes Lost unless it already ended.
		/// </summary>
		private void UpdateInputParse(IngameTouch it)
		{
			int chId = it.ChannelId;
			int chOldId = it.OldChannelId;

			var trackInfo = -1 != chId ? TouchTrackInfo[chId] : null;
			var oldTrackInfo = -1 != chOldId ? TouchTrackInfo[chOldId] : null;
			UnityEngine.TouchPhase phase = it.Phase;
			switch(phase)
			{
				case TouchPhase.Began:
					if(-1 != chId)
					{
						trackInfo.State = TrackInfo.TRACK_STATE.UseBegan;
						trackInfo.Touch = it;
					}
					if(-1 != chOldId && chOldId != chId)
					{
						if(TrackInfo.TRACK_STATE.End != oldTrackInfo.State)
						{
							oldTrackInfo.State = TrackInfo.TRACK_STATE.Lost;
						}
						oldTrackInfo.Touch = null;
					}
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					if(-1 != chId)
					{
						if(  TrackInfo.TRACK_STATE.Use == trackInfo.State
							|| ( (-1 != chOldId) && (  TrackInfo.TRACK_STATE.Use == oldTrackInfo.State
							|| TrackInfo.TRACK_STATE.UseBegan == oldTrackInfo.State
							|| TrackInfo.TRACK_STATE.UseMoved == oldTrackInfo.State
							) )
							)
						{
							if(chOldId != chId)
							{
								trackInfo.State = TrackInfo.TRACK_STATE.UseMoved;
							}
							else
							{
								trackInfo.State = TrackInfo.TRACK_STATE.Use;
							}
							trackInfo.Touch = it;
						}
					}
					if(-1 != chOldId && chOldId != chId)
					{
						if(TrackInfo.TRACK_STATE.End != oldTrackInfo.State)
						{
							oldTrackInfo.State = TrackInfo.TRACK_STATE.Lost;
						}
						oldTrackInfo.Touch = null;
					}
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					if(-1 != chId)
					{
						trackInfo.State = TrackInfo.TRACK_STATE.End;
						trackInfo.Touch = null;
					}
					if(-1 != chOldId && chOldId != chId)
					{
						oldTrackInfo.State = TrackInfo.TRACK_STATE.End;
						oldTrackInfo.Touch = null;
					}
					break;
			}
		}

		private void PreUpdateAutoAim(int tick, float tickReal, int tickRound)
		{
			if(null == Sequencer)
			{
				return;
			}
		}

		/// <summary>
		/// SetJudgement always records the Miss and the combo always resets, but for a long note
		/// already in its miss state the life penalty, judgement text and shake are skipped, so a
		/// missed long note is punished once.
		/// </summary>
		private void OnMiss(Note note, int tick, bool isEffect)
		{
			bool accumulatedMiss = !note.IsLongNote || !note.LongInfo.IsMiss;
			note.SetJudgement(JudgementCount, 0.0f, Note.JUDGEMENT.Miss, tick);
			ComboCount = 0;

			if(isEffect)
			{
				Renderer.HideNoteGuide(note);

				if(accumulatedMiss)
				{
					if(EnableRaveAndGauge)
					{
						CalcLifeAndFeverState(note.Judge);
					}

					if(EnableMiss && EnableJudgement)
					{
						Renderer.RenderJudgement(note, ComboCount, true);
					}

					if(EnableMiss)
					{
						Renderer.PlayMissShake();
					}

					if(EnableRaveAndGauge)
					{
						Renderer.RenderFeverAndLifeGauge(IngameView.CurrentFeverIndex, CurrentGaugeNormalized, false);
					}
				}
			}
		}

		/// <summary>
		/// Runs once per frame over events from BeforePlayStartEventId up to tick + ViewDuration.
		/// For each note it registers long-note infos, runs auto play, detects misses, updates
		/// position, judges input, adds score and combo, starts the music and ends notes.
		/// Afterwards it settles and draws long notes and renders the visible notes. With isSeek
		/// set, nothing is drawn and misses make no effects.
		/// </summary>
		private void UpdateViewNotes(int tick, float tickReal, int tickRound, float sec, float deltaSec, float beat01, bool isSeek)
		{
			if(null == Sequencer)
			{
				return;
			}

			float realNext = (tickReal - tick);

			int tickNext = ViewDuration + tick;
			float tickRealNext = ViewDuration + tickReal;
			BottomNotes.Clear();
			bool longInfoOccured = false;
			bool scoreOccured = false;
			LongL = LongR = null;

			int lastEventId = 0;
			bool isEventViewing = Sequencer.ViewEvent(0, tickNext, false, BeforePlayStartEventId);
			if(isEventViewing)
			{
				RenderNoteBuffer.Clear();

				for(int i = 0, e = Sequencer.ViewEventList.Count; i < e; ++i)
				{
					int viewingEvent = Sequencer.ViewEventList[i];
					if(viewingEvent > lastEventId)
					{
						lastEventId = viewingEvent;
					}
					Note note = Notes[viewingEvent];
					if(note.IsEnd)
					{
						if(BeforePlayStartEventId == note.Id)
						{
							++BeforePlayStartEventId;
						}
						continue;
					}

					bool noteEnd = false;
					if(note.IsPlayNote)
					{
						if(!note.IsView)
						{
							note.IsView = true;
							if(note.IsLongStart)
							{
								LongNotes.AddLast(note.LongInfo);
							}
							else if(note.IsLongNote && !note.LongInfo.Start.IsView)
							{
								note.LongInfo.Start.IsView = true;
								LongNotes.AddLast(note.LongInfo);
							}
						}

						if(!IsPaused && IsAutoPlay)
						{
							UpdateAutoPlay(note, tick);
						}

						if(Note.JUDGEMENT.None == note.Judge)
						{
							if(note.IsLongEnd)
							{
								// Example: a note at SecCali 20.0 with the default rear window 0.3
								// is missed once sec passes 20.3.
								noteEnd = sec > note.SecCali + SEC_JUDGEMENT_REAR_LONGEND;
							}
							else if(note.IsLongMiddle)
							{
								noteEnd = sec > note.SecCali + SEC_JUDGEMENT_REAR_LONG;
							}
							else
							{
								noteEnd = sec > note.SecCali + SEC_JUDGEMENT_REAR;
							}
						}

						if(noteEnd)
						{
							OnMiss(note, tick, !isSeek);
						}

						bool updatePos = false;
						bool viewingFirst = false;
						if(!noteEnd && !isSeek)
						{
							Renderer.UpdateNotePosition(note, tickRealNext, ViewDuration);
							RenderNoteBuffer.Add(note);
							viewingFirst = note.IsFirst;
							updatePos = Note.JUDGEMENT.Miss != note.Judge;
							if(note.IsLongNote)
							{
								// Within a long note, only its start, its current part, or the
								// part right after the current one can be judged.
								updatePos &= note.IsLongStart || note.IsLongCurrent || (null != note.LongInfo.Current && note.LongInfo.Current.LongNext == note);
							}
							// Only notes whose PosCali01 is above 0.7 are judged.
							updatePos &= 0.7f < note.PosCali01;
						}

						if(updatePos)
						{
							int comboScore = 0;
							Note.JUDGEMENT judgeData = note.Judge;
							if(Note.JUDGEMENT.None == note.Judge)
							{
								// UpdateNoteJudgement returns true when it judged the note; that
								// judgement counts as one combo.
								noteEnd = UpdateNoteJudgement(tick, sec, note);
								if(noteEnd)
								{
									comboScore = 1;
									if(Note.JUDGEMENT.Miss < note.Judge)
									{
										if(note.IsLongNote)
										{
											longInfoOccured = true;
										}
										else if(note.IsSpecial)
										{
											// Special type values 0 to 4 each feed their own
											// counter; other values are still added to
											// SpecialTouchList.
											switch(note.SpecialType)
											{
												case 0:
													++GemNormalTouch;
													break;
												case 1:
													++GemSpecialTouch;
													break;
												case 2:
													++GemEve1Touch;
													break;
												case 3:
													++GemEve2Touch;
													break;
												case 4:
													++FenmevanTouch;
													break;
												default:
													break;
											}
											SpecialTouchList.Add(note.SpecialType);
										}
									}
								}
							}
							else if(note.IsLongCurrent && Note.JUDGEMENT.Miss != note.Judge)
							{
								// UpdateLongTouch returns -1 when no lane is held; once any long
								// note is held this frame, up to two infos are kept as LongL and
								// LongR so the next frame can detect their release.
								comboScore = UpdateLongTouch(tick, sec, deltaSec, note.LongInfo);
								longInfoOccured |= -1 < comboScore;
								if(longInfoOccured)
								{
									if(null == LongL)
									{
										LongL = note.LongInfo;
									}
									else if(null == LongR)
									{
										LongR = note.LongInfo;
									}
								}
							}

							bool judged = judgeData != note.Judge;
							// Combo and judgement text count only on the first view, on a new
							// judgement, for non-long notes, or for long notes never released or
							// missed.
							bool judgeOnce = viewingFirst || judged || !note.IsLongNote || (!note.LongInfo.IsReleasedEvenOnce && !note.LongInfo.IsMissEvenOnce);

							if(noteEnd || judged || (0 < comboScore && note.IsLongCurrent))
							{
								if(Note.NOTE_TYPE.Long != note.NoteType)
								{
									Renderer.HideNoteGuide(note);
								}

								if(0 < comboScore)
								{
									if(judgeOnce)
									{
										ComboCount += (uint)((0 < comboScore) ? comboScore : 0);
										if(ComboCountMax < ComboCount)
										{
											ComboCountMax = ComboCount;
										}
									}

									if(viewingFirst)
									{
										// Score is added only on the note's first judged view
										// (IsFirst), so long-note holding adds combo but not
										// score.
										Score.AddScore(note.Judge);
									}

									if(IngameView.EnableRaveFx && FEVER.Fever <= CurrentFeverState)
									{
										// The displayed rave bonus is at least 1.
										uint rave = (uint)Mathf.Max((int)Score.CurrentRaveBonus, 1);
										Renderer.SetTopRaveBonus(rave);
									}

									if(viewingFirst || judged || Note.JUDGEMENT.Miss != note.Judge)
									{
										if(judgeOnce && EnableJudgement)
										{
											Renderer.RenderJudgement(note, ComboCount, viewingFirst);
										}

										if(viewingFirst)
										{
											if(EnableCardBonus)
											{
												Renderer.RenderCardBonus(note, (uint)Score.CurrentCardBonus);
											}

											if(EnableRaveAndGauge)
											{
												CalcLifeAndFeverState(note.Judge);
												Renderer.RenderFeverAndLifeGauge(IngameView.CurrentFeverIndex, CurrentGaugeNormalized, false);
											}
										}

										if(Note.JUDGEMENT.Miss != note.Judge)
										{
											if(EnableCoolbomb)
											{
												Renderer.RenderCoolbomb(note, viewingFirst);
											}

											if(note.IsLongNote && note.LongInfo.IsMiss)
											{
												note.LongInfo.IsMiss = false;
											}
										}
									}
									scoreOccured = true;
								}
							}
							else if(Note.JUDGEMENT.None == note.Judge)
							{
								if(Note.NOTE_TYPE.Long != note.NoteType && IngameView.EnableNoteGuide)
								{
									Renderer.RenderNoteGuide(note);
								}

								// Unjudged notes inside the touch area become auto-aim candidates
								// for the next frame's ContainsTrack.
								if(TouchTrackArea.Contains(note.Pos2d))
								{
									BottomNotes.AddLast(note);
								}
							}
						}
					}
					else
					{
						// Notes that are not played end once their end tick has passed.
						noteEnd = note.TickEnd < tick;
					}

					// The note with ObjectId 1 starts the music. Example: SecOrigin 1.50 reached
					// at sec 1.52 starts playback 0.02 seconds in, so a seek also lands mid-song.
					// The music is paused at once if the app is suspended or a popup is showing.
					if(1 == note.ObjectId && !IsAudioPlayStart)
					{
						if(note.SecOrigin <= sec)
						{
							AudioStartSec = note.SecOrigin;
							IsAudioPlayStart = true;
							if(null != Audio)
							{
								float audioTime = sec - AudioStartSec;
								var info = Audio.Info;
								if(audioTime < info.secTimeLength)
								{
									AudioHandle = Audio.Play(1.0f, 0.5f, audioTime, false);
									if(IsSuspended || PopupPanelObj.gameObject.activeSelf)
									{
										MiniAudioCS.Pause(AudioHandle);
									}
								}
							}
						}
					}

					if(!note.IsLongNote)
					{
						if(noteEnd)
						{
							note.End();
							if(BeforePlayStartEventId == note.Id)
							{
								++BeforePlayStartEventId;
							}
						}
					}
					else if(note.IsLongEnd)
					{
						// A judged long end ends once Pos01 passes 1.025; an unjudged one is
						// missed and ended at 1.5.
						if(Note.JUDGEMENT.None != note.Judge)
						{
							if(1.025f < note.Pos01)
							{
								note.End();
							}
						}
						else
						{
							if(1.5f < note.Pos01)
							{
								OnMiss(note, tick, !isSeek);
								note.End();
							}
						}
					}
				}
			}

			// For each long note: once its last part has ended, unjudged parts are judged Miss if
			// the long is in a miss state, or Good with rate 0.1 counted in LongExceptCount.
			// Otherwise line segments are drawn from each viewed start until a part without a
			// line. Null and finished infos are removed while walking the list.
			LinkedListNode<LongNoteInfo> prevNoteInfoNode = null;
			for(LinkedListNode<LongNoteInfo> noteInfoNode = LongNotes.First; null != noteInfoNode; )
			{
				var info = noteInfoNode.Value;
				if(null == info)
				{
					prevNoteInfoNode = noteInfoNode;
					noteInfoNode = noteInfoNode.Next;
					LongNotes.Remove(prevNoteInfoNode);
				}
				else
				{
					Note start = info.Start;
					Note last = info.Last;

					while(null != start)
					{
						if(last.IsEnd)
						{
							if(Note.JUDGEMENT.None == start.Judge)
							{
								if(info.IsMiss)
								{
									start.SetJudgement(JudgementCount, 0.0f, Note.JUDGEMENT.Miss, tick);
								}
								else
								{
									start.SetJudgement(JudgementCount, 0.1f, Note.JUDGEMENT.Good, tick);
									++LongExceptCount;
								}
							}
							start.End();

							if(BeforePlayStartEventId == start.Id)
							{
								++BeforePlayStartEventId;
							}
						}
						else if(start.IsView && start.HasLongLine)
						{
							if(!isSeek)
							{
								Renderer.RenderLongLine(start, start.LongNext, beat01, info.IsMiss);
							}
						}
						else
						{
							break;
						}
						start = start.LongNext;
					}

					if(last.IsEnd)
					{
						prevNoteInfoNode = noteInfoNode;
						noteInfoNode = noteInfoNode.Next;
						LongNotes.Remove(prevNoteInfoNode);
					}
					else
					{
						noteInfoNode = noteInfoNode.Next;
					}
				}
			}

			// Drawn in reverse of the order the notes were gathered.
			for(int i = this.RenderNoteBuffer.Count - 1; 0 <= i; --i)
			{
				var note = this.RenderNoteBuffer[i];
				Renderer.RenderNote(note, beat01);
			}

			if(!isSeek)
			{
				if(EnableCoolbombLong)
				{
					int lchannelId = (null != LongL && null != LongL.Touch) ? LongL.Touch.ChannelId : -1;
					int rchannelId = (null != LongR && null != LongR.Touch) ? LongR.Touch.ChannelId : -1;
					Renderer.RenderLongCoolbomb(longInfoOccured, lchannelId, rchannelId);
				}

				if(scoreOccured)
				{
					if(IngameView.EnableTopScore)
					{
						Renderer.RenderTopView((int)Score.CurrentScore);
					}
				}
			}
		}

		/// <summary>
		/// Checks whether the lane's state counts as input for this note type, then rates the
		/// timing and records a judgement. A tap needs a fresh UseBegan; a long start also accepts
		/// UseMoved; long middles and ends depend on whether the long was missed or released.
		/// Returns true only when a judgement was set.
		/// </summary>
		private bool UpdateNoteJudgement(int tick, float sec, Note note)
		{
			bool isInputNote = false;
			IngameTouch touch = null;
			TrackInfo track = TouchTrackInfo[note.ChannelId];

			switch(note.NoteType)
			{
				default:
				case Note.NOTE_TYPE.Default:
					isInputNote = TrackInfo.TRACK_STATE.UseBegan == track.State;
					touch = track.Touch;
					break;
				case Note.NOTE_TYPE.LongStart:
					isInputNote = track.State == TrackInfo.TRACK_STATE.UseBegan || TrackInfo.TRACK_STATE.UseMoved == track.State;
					touch = track.Touch;
					break;
				case Note.NOTE_TYPE.Long:
					{
						if(note.LongInfo.IsMiss)
						{
							isInputNote = false;
							touch = track.Touch;
						}
						else if(note.LongInfo.IsReleased)
						{
							if(Note.JUDGEMENT.None == note.Judge)
							{
								if(TrackInfo.TRACK_STATE.End == track.State)
								{
									if(note.IsLongEnd)
									{
										// After a release, a long end still counts if it is at
										// most 0.75 of the front window early. Example: front 0.3
										// allows up to 0.225 seconds before the note time, or any
										// time after.
										isInputNote = IngameView.SEC_JUDGEMENT_FRONT_LONGEND * 0.75f >= (note.SecCali - sec);
									}
								}
								else
								{
									isInputNote = TrackInfo.TRACK_STATE.UseBegan == track.State || TrackInfo.TRACK_STATE.UseMoved == track.State || TrackInfo.TRACK_STATE.Use == track.State;
								}
							}
							touch = track.Touch;
						}
						else if(TrackInfo.TRACK_STATE.UseBegan == track.State || TrackInfo.TRACK_STATE.UseMoved == track.State || TrackInfo.TRACK_STATE.Use == track.State || TrackInfo.TRACK_STATE.Lost == track.State)
						{
							if(note.IsLongSlide)
							{
								isInputNote = true;
							}
							else
							{
								if(Note.JUDGEMENT.None == note.Judge)
								{
									isInputNote = note.SecCali - IngameView.SEC_JUDGEMENT_FRONT_LONG <= sec || note.SecCali + IngameView.SEC_JUDGEMENT_REAR_LONG >= note.SecCali;
								}
								else
								{
									isInputNote = note.SecCali >= sec;
								}
							}
							touch = track.Touch;
						}
						break;
					}
			}

			if(isInputNote && 0 == TouchTrackJudgement[note.ChannelId])
			{
				bool forceMissFlag = false;
				float judgeRate = note.IsLongEnd ? GetRateLongEnd(sec, note.SecCali) : note.IsLongMiddle ? GetRateLong(sec, note.SecCali) : GetRate(sec, note.SecCali);
				if(0.0f < judgeRate)
				{
					// While held, a long part takes its previous part's rate. Re-grabbing after a
					// miss or release forces rate 0.1 with a Good, and letting go (lane End) marks
					// the long released, also at rate 0.1.
					if(Note.NOTE_TYPE.Long == note.NoteType || note.IsLongSlide)
					{
						if(TrackInfo.TRACK_STATE.End != track.State)
						{
							if(note.LongInfo.IsMissEvenOnce || note.LongInfo.IsReleasedEvenOnce)
							{
								judgeRate = 0.1f;
								forceMissFlag = true;
							}
							else if(null != note.LongPrev)
							{
								judgeRate = note.LongPrev.JudgeRate;
							}

							note.LongInfo.IsReleased = false;
						}
						else
						{
							note.LongInfo.IsReleased = note.LongInfo.IsReleasedEvenOnce = true;
							judgeRate = 0.1f;
						}
					}
				}

				if(0.0f < judgeRate)
				{
					Note.JUDGEMENT judge = forceMissFlag ? Note.JUDGEMENT.Good : CheckJudgementByTiming(judgeRate);
					if(Note.JUDGEMENT.None != judge)
					{
						if(note.IsLongNote)
						{
							note.LongInfo.Touch = touch;
						}

						TouchTrackJudgement[note.ChannelId] = 1;
						// forced judgement
						if(note.IsLongMiddle && null != note.LongPrev)
						{
							if(forceMissFlag || Note.JUDGEMENT.None == note.LongPrev.Judge)
							{
								if(Note.JUDGEMENT.Good != judge)
								{
									judge = Note.JUDGEMENT.Good;
									judgeRate = 0.1f;
									forceMissFlag = true;
								}
							}
							else
							{
								judge = note.LongPrev.Judge;
							}
						}
						else if(Note.JUDGEMENT.Perfect == judge)
						{
							// A Perfect becomes SuperPerfect with rate 1.0 when the touch is close
							// enough to the lane centre.
							if(CheckJudgementByPosition(note.ChannelId, track))
							{
								judge = Note.JUDGEMENT.SuperPerfect;
								judgeRate = 1.0f;
							}
						}

						note.SetJudgement(JudgementCount, judgeRate, judge, tick);

						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Holding any lane in use earns combo in whole units of ComboDivision. Example:
		/// ComboDivision 0.0833 and deltaSec 0.1 add 1.2, giving combo 1 and carrying 0.2. Returns
		/// -1 when no lane is held.
		/// </summary>
		private int UpdateLongTouch(int tick, float sec, float deltaSec, LongNoteInfo longInfo)
		{
			int comboScore = 0;
			bool isInput = false;
			for(int i = 0, e = Touches.Count; i < e; ++i)
			{
				int chId = Touches[i].ChannelId;
				if(0 <= chId && chId < TouchTrackInfo.Length)
				{
					TrackInfo.TRACK_STATE trackState = TouchTrackInfo[chId].State;
					if(trackState == TrackInfo.TRACK_STATE.Use || trackState == TrackInfo.TRACK_STATE.UseBegan || trackState == TrackInfo.TRACK_STATE.UseMoved)
					{
						isInput = true;
						break;
					}
				}
			}

			if(isInput)
			{
				longInfo.ComboDuration += deltaSec / ComboDivision;
				if(1.0f < longInfo.ComboDuration)
				{
					comboScore = (int)longInfo.ComboDuration;
					longInfo.ComboDuration -= comboScore;
				}
			}

			return isInput ? comboScore : -1;
		}

		/// <summary>
		/// When an unjudged note's tick is reached, the first free virtual touch (AutoL, then
		/// AutoR) is placed on the note's 13-key lane with UseBegan; if both are busy, the note is
		/// not pressed this frame.
		/// </summary>
		private void UpdateAutoPlay(Note note, int tick)
		{
			bool isInput = false;
			TrackInfo.TRACK_STATE state = TrackInfo.TRACK_STATE.UseBegan;
			switch(note.NoteType)
			{
				case Note.NOTE_TYPE.Default:
					if(Note.JUDGEMENT.None == note.Judge && note.Tick <= tick)
					{
						isInput = true;
						state = TrackInfo.TRACK_STATE.UseBegan;
					}
					break;
				case Note.NOTE_TYPE.LongStart:
				case Note.NOTE_TYPE.Long:
					if(Note.JUDGEMENT.None == note.Judge && note.Tick <= tick)
					{
						isInput = true;
						state = TrackInfo.TRACK_STATE.UseBegan;
					}
					break;
			}

			if(isInput)
			{
				IngameTouch autoTouch = -1 == AutoL.OriginChannelId ? AutoL : -1 == AutoR.OriginChannelId ? AutoR : null;
				if(null != autoTouch)
				{
					int channelId = note.ChannelId;
					autoTouch.OriginChannelId = channelId;
					autoTouch.Phase = TrackInfo.TRACK_STATE.UseBegan == state ? TouchPhase.Began : TouchPhase.Moved;
					autoTouch.Pos = TouchTrackRects13Key[channelId].transform.localPosition;
					TouchTrackInfo[channelId].State = state;
					TouchTrackInfo[channelId].Touch = autoTouch;
				}
			}
		}

		/// <summary>
		/// The card changes every 4 measures (example: measure 9.5 gives indexer 2); the animation
		/// flag clears, and images refresh, once the renderer reports the change animation
		/// finished.
		/// </summary>
		private void UpdateCard(bool isPlaying, float measure, float sec)
		{
			if(!IngameView.EnableCardAction || !IngameView.EnableCardChange)
			{
				return;
			}

			if(null != Cards)
			{
				if(CardAnimation)
				{
					if(Renderer.IsPlayCardChangeEnd())
					{
						CardAnimation = false;
						ResetCardImage();
					}
				}

				if(isPlaying)
				{
					CardIndexer = (int)(measure / 4);
					if(CardIndexerPrev != CardIndexer)
					{
						CardIndexerPrev = CardIndexer;
						CardAnimation = true;
						SetCardInfo();
						Renderer.PlayCardChange();
					}
				}
			}
		}

		/// <summary>
		/// Missing cards pass grade and level -1 to the renderer.
		/// </summary>
		private void ResetCardImage()
		{
			int idxFront = CardFrontIndex;
			int idxRear = CardRearIndex;
			int idxTemp = CardTempIndex;
			var cardFront = Cards[idxFront];
			var cardRear = Cards[idxRear];
			var cardTemp = Cards[idxTemp];

			int gradeF = (null != cardFront) ? cardFront.Grade : -1;
			int gradeT = (null != cardRear) ? cardRear.Grade : -1;
			int gradeO = (null != cardTemp) ? cardTemp.Grade : -1;

			int levelF = (null != cardFront) ? cardFront.Level : -1;
			int levelT = (null != cardRear) ? cardRear.Level : -1;
			int levelO = (null != cardTemp) ? cardTemp.Level : -1;
			Renderer.ResetCardImage(idxFront, gradeF, levelF, idxRear, gradeT, levelT, idxTemp, gradeO, levelO);
		}

		/// <summary>
		/// The front card's Score and Energy become the static point values used by CalcNoteScore
		/// and by life penalty and recovery; a missing card resets both to 0.
		/// </summary>
		private void SetCardInfo()
		{
			int  idxFront = CardFrontIndex;
			var cardFront = Cards[idxFront];
			int  gradeF   = null != cardFront ? cardFront.Grade : -1;
			CurrentCardTier = gradeF;
			int tier = gradeF;

			Score.NextCard(CardFrontIndex);

			if(null != cardFront)
			{
				CurrentCardPointValue = cardFront.Score;
				CurrentLifeGaugeCardPoint = cardFront.Energy;
			}
			else
			{
				IngameView.CurrentCardPointValue = 0;
				CurrentLifeGaugeCardPoint = 0;
			}

			if(IngameView.EnableCardAction)
			{
				Renderer.SetCardTierColor(tier);
			}

			if(IngameView.EnableTopScore)
			{
				Renderer.RenderTopView((int)Score.CurrentScore);
			}
		}

		/// <summary>
		/// Keeps plain score (judgement only), CurrentScore (judgement plus banked rave bonus),
		/// real score (with rave) and the pending rave bonus; score and rave bonus go through
		/// SecureValue wrappers.
		/// </summary>
		public class ScoreData
		{
			public enum Operator
			{
				Add = 0,
				Minus,
				Multiply
			}

			public static double[] DifficultyBonus = { IngameView.DifficultyBonusEasy, IngameView.DifficultyBonusNormal, IngameView.DifficultyBonusHard };

			public double CurrentPlainScore = 0.0f;
			public double CurrentRealScore = 0.0f;
			SvWrap.SecureValue<double> mCurrentScore = new SvWrap.SecureValue<double>(typeof(double));
			public double CurrentScore { get { return mCurrentScore.get(); } set { mCurrentScore.set(value); } }
			SvWrap.SecureValue<double> mCurrentRaveBonus = new SvWrap.SecureValue<double>(typeof(double));
			public double CurrentRaveBonus { get { return mCurrentRaveBonus.get(); } set { mCurrentRaveBonus.set(value); } }
			public double CurrentCardBonus = 0.0f;
			public double addScoreRate = 1.0f;

			public int NoteCount = 0;
			public double NoteCountInv = 0.0f;
			public FastValueArray<double> MemberScores = new FastValueArray<double>(15);
			public int SelectedMember = 0;
			public double SelectedDifficultyBonus = 1.0f;
			public int StartGradeBonus = 0;

			public ScoreData(int noteCount, int memberCount, IngameView.DIFFICULT_MODE difficulty, int startGradeBonus) {
				NoteCount = noteCount;
				NoteCountInv = 1.0f / noteCount;
				MemberScores.Resize(memberCount);
				this.addScoreRate = 1.0f;
				if(GameControl.IsSuperstarLeague)
				{
					// In superstar league play the score rate grows by a common value percent.
					// Example: Today 1 reads code 8, and a value of 10 gives addScoreRate 1.1.
					int commonCode = 8 + ((int)SuperstarLeagueControl.Music.Today - 1);
					this.addScoreRate = 1 + (CommonControl.GetValue((CommonCodes)(commonCode)) / 100.0f);
				}

				SelectedDifficultyBonus = DifficultyBonus[(int)difficulty];
				this.StartGradeBonus = (int)(startGradeBonus * this.addScoreRate);
				Reset();
			}

			/// <summary>
			/// Example: 500 notes, card point 7 and balance 3 give 1 / 500 * 10000 * 10 = 200 per
			/// note.
			/// </summary>
			private double CalcNoteScore()
			{
				return NoteCountInv * NoteBalanceValue * (CurrentCardPointValue + CardBalanceValue);
			}

			/// <summary>
			/// Example: base 200, Perfect rate 1, rave rate 0.2, Normal 0.9 gives rave score 216
			/// and judge score 180, so the pending rave bonus grows by 36.
			/// </summary>
			private double CalcRaveScore(double noteScore, Note.JUDGEMENT judge)
			{
				return noteScore * (IngameView.JudgementScoreRate[(int)judge] + CurrentRaveBonusRate) * SelectedDifficultyBonus * addScoreRate;
			}

			private double CalcJudgeScore(double noteScore, Note.JUDGEMENT judge)
			{
				return noteScore * IngameView.JudgementScoreRate[(int)judge] * SelectedDifficultyBonus * addScoreRate;
			}

			/// <summary>
			/// Positive judgement values add score; value 0 only clears the card bonus display
			/// value.
			/// </summary>
			public void AddScore(Note.JUDGEMENT judge)
			{
				if(0 < judge)
				{
					double noteScore = CalcNoteScore();

					double raveScore = CalcRaveScore(noteScore, judge);
					double judgeScore = CalcJudgeScore(noteScore, judge);

					CurrentPlainScore += judgeScore;
					CurrentScore += judgeScore;
					CurrentRealScore += raveScore;
					CurrentRaveBonus += raveScore - judgeScore;
					CurrentCardBonus = judgeScore;
					MemberScores[SelectedMember] += raveScore;
				}
				else if(0 == judge)
				{
					CurrentCardBonus = 0.0f;
				}
			}

			/// <summary>
			/// The rave bonus reported is total minus plain score, so it includes both banked and
			/// pending bonus.
			/// </summary>
			public void CalcIngameScore(out int ingameCardScore, out int ingameScore, out int ingameRaveBonus)
			{
				int _SDCardScore = (int)CurrentPlainScore;
				int _IngameScore = (int)(CurrentScore + CurrentRaveBonus);
				ingameCardScore = _SDCardScore;
				ingameScore = _IngameScore;
				ingameRaveBonus = (int)(ingameScore - ingameCardScore);
			}

			public void Reset()
			{
				CurrentPlainScore = StartGradeBonus;
				CurrentScore = StartGradeBonus;
				CurrentRealScore = StartGradeBonus;
				CurrentRaveBonus = 0.0f;
				CurrentCardBonus = 0.0f;

				for(int i = 0; i < MemberScores.Count; ++i)
				{
					MemberScores[i] = 0f;
				}
			}

			public void NextCard(int selectedMember)
			{
				SelectedMember = selectedMember;
			}

			/// <summary>
			/// Moves the pending bonus into CurrentScore and the real score, clears it, and returns
			/// the truncated amount for display.
			/// </summary>
			public int ApplyRaveBonus()
			{
				CurrentScore = CurrentRealScore = (CurrentScore + CurrentRaveBonus);
				int raveBonus = (int)CurrentRaveBonus;
				CurrentRaveBonus = 0.0f;
				return raveBonus;
			}
		}

		public class FeverTableData
		{
			public int FeverCount = IngameView.FeverLevelEnterCount;
			public float[] FeverLevelPoint = { 0.0f, IngameView.FeverLevel_1_Enter, IngameView.FeverLevel_2_Enter, IngameView.FeverLevel_3_Enter, IngameView.FeverLevel_4_Enter, IngameView.FeverLevel_5_Enter };
			public double[] FeverLevelBonus = { 0.0f, 0.0f, IngameView.FeverLevel_1_Score, IngameView.FeverLevel_2_Score, IngameView.FeverLevel_3_Score, IngameView.FeverLevel_4_Score };

			/// <summary>
			/// Example: 250 notes give rate 2.5, FeverCount ceil(25) = 25 and thresholds 25, 30,
			/// 35, 40, 40; entry 0 stays 0.
			/// </summary>
			public FeverTableData(int noteCount)
			{
				float rate = (float)noteCount / (float)IngameView.BaseFeverNoteCount;
				FeverCount = (int)Mathf.Ceil((float)FeverCount * rate);
				for(int i = 0; i < FeverLevelPoint.Length; ++i)
				{
					FeverLevelPoint[i] = (float)FeverLevelPoint[i] * rate;
				}
			}
		}

		public class IngameCard
		{
			public int Grade;
			public int Level;
			public int Score;
			public int Energy;
			public bool IsRaveBonusEffect;

			public IngameCard()
			{
			}
		}

		public class TrackInfo
		{
			public enum TRACK_STATE
			{
				None = -1,
				Idle = 0,
				UseBegan,
				UseMoved,
				Use,
				Lost,
				End,
				UseOnetime,
				Pressing = Idle	// IngameRenderer fades out the lanes in Pressing/End/Lost: the lanes not pressed
			}

			public TRACK_STATE State;
			public IngameTouch Touch;

			public TrackInfo()
			{
				State = TRACK_STATE.None;
				Touch = null;
			}

			/// <summary>
			/// A lane that was never set up (None) stays None.
			/// </summary>
			public void Clear()
			{
				if(TRACK_STATE.None != State)
				{
					State = TRACK_STATE.Idle;
				}
				Touch = null;
			}
		}
		#endregion regularupdate

		#region gamefire_update
		private void Update()
		{
			switch(State)
			{
				case STATE.Waiting:
					{
						if(IsLoaded)
						{
							GameReady();
						}
						break;
					}
				case STATE.Intro:
					{
						if(!PopupThemeBonus.IsOpened)
						{
							GameFireRun();
						}
						UpdateEmpty();
						break;
					}
				case STATE.Running:
					{
						// During the first frames of a run, CheckFrame2 forces a garbage
						// collection each frame until it counts down from 10.
						if(0 < CheckFrame2)
						{
							--CheckFrame2;

							GC.Collect();
						}

						UpdateGame();
						break;
					}
				case STATE.EndingRaveFinal:
					{
						UpdateEmpty();
						break;
					}
			}
		}

		/// <summary>
		/// Advances the sequencer and, when it reports the end (0 or less), stops and ends the game
		/// once. If the state is already Ending, the frame returns without drawing. Without a
		/// sequencer, the previous frame's values are reused.
		/// </summary>
		private void UpdateGame()
		{
			int tick = tickPrev;
			float tickreal = tickRealPrev;
			int tickround = tickRoundPrev;
			float sec = secPrev;
			float beat01 = beat01Prev;
			float measure01 = measure01Prev;
			float measure = measurePrev;

			bool isplaying = false;

			if(null != Sequencer)
			{
				isplaying = Sequencer.IsPlaying();
				if(isplaying)
				{
					int playret = 1;
					playret = Sequencer.Update();
					if(0 == playret || 0 > playret)
					{
						if(STATE.Ending != State && STATE.EndingRaveFinal != State)
						{
							Stop();

							if(Sequencer.IsEnd() && !IsCustomMode)
							{
								OnEnd();
							}
						}

						if(STATE.Ending == State)
						{
							return;
						}
					}
				}

				tick = Sequencer.Tick;
				tickreal = (float)Sequencer.TickReal;
				tickround = (int)(tickreal + 0.5);
				sec = Sequencer.Sec;
				beat01 = Sequencer.Beat01;
				measure01 = Sequencer.Measure01;
				measure = Sequencer.Measure;
			}
			else
			{
				float floatTime = Time.time;
				// Example: Time.time 3.3 gives beat01 0.6 and measure01 0.65.
				beat01 = (floatTime % 0.5f) / 0.5f;
				measure01 = (floatTime % 2.0f) / 2.0f;
			}

			UpdateGame(tick, tickreal, tickround, sec, beat01, measure01, measure, isplaying);
		}

		private void UpdateGame(int tick, float tickReal, int tickRound, float sec, float beat01, float measure01, float measure, bool isPlaying)
		{
			Renderer.BeginRender();
			{
				PreUpdateAutoAim(tick, tickReal, tickRound);

				UpdateInput(isPlaying, sec);

				// LongL and LongR come from the previous frame's UpdateViewNotes; a release seen
				// by this frame's input marks the long released and moves Current to the next part
				// before notes are judged.
				if(null != LongL && null != LongL.Touch)
				{
					if(TouchPhase.Ended == LongL.Touch.Phase || TouchPhase.Canceled == LongL.Touch.Phase)
					{
						LongL.IsReleased = LongL.IsReleasedEvenOnce = true;
						if(null != LongL.Current)
						{
							LongL.Current = LongL.Current.LongNext;
						}
					}
				}
				if(null != LongR && null != LongR.Touch)
				{
					if(TouchPhase.Ended == LongR.Touch.Phase || TouchPhase.Canceled == LongR.Touch.Phase)
					{
						LongR.IsReleased = LongR.IsReleasedEvenOnce = true;
						if(null != LongR.Current)
						{
							LongR.Current = LongR.Current.LongNext;
						}
					}
				}
				LongL = LongR = null;

				// deltaSec is 0 when time did not move forward, so a pause adds no long-note
				// combo.
				float deltaSec = sec > secPrev ? (sec - secPrev) : 0.0f;

				UpdateViewNotes(tick, tickReal, tickRound, sec, deltaSec, beat01, false);

				Renderer.RenderSide(beat01);
				UpdateCard(isPlaying, measure, sec);
			}
			Renderer.EndRender(TouchTrackInfo);

			UpdateAudioSync();

			tickPrev = tick;
			tickRealPrev = tickReal;
			tickRoundPrev = tickRound;
			secPrev = sec;
			beat01Prev = beat01;
			measure01Prev = measure01;
			measurePrev = measure;
		}

		private void UpdateEmpty()
		{
			Renderer.BeginRender();
			Renderer.EndRender(TouchTrackInfo);
		}

		private int AudioSyncCheckFrame = 0;
		/// <summary>
		/// Re-seeks the music only after its drift from AudioSyncSec has stayed at 0.05 seconds or
		/// more for more than 20 frames in a row; any frame within tolerance resets the count.
		/// Example: game 10.0, music 9.9 seeks to 10.05, while music ahead is set back to the game
		/// time.
		/// </summary>
		private void UpdateAudioSync()
		{
			if(AudioHandle != -1)
			{
				int state = MiniAudioCS.GetState(AudioHandle);
				if(101 == state || 104 == state || 105 == state)
				{
					float unitySec = MiniAudioCS.GetSecTime(AudioHandle);
					float ingameSec = AudioSyncSec;

					if(unitySec != ingameSec)
					{
						float diff = (ingameSec > unitySec) ? (ingameSec - unitySec) : (unitySec - ingameSec);
						if(0.05f <= diff)
						{
							++AudioSyncCheckFrame;
							if(20 < AudioSyncCheckFrame)
							{
								AudioSyncCheckFrame = 0;
								float adjustment = (ingameSec > unitySec) ? diff * 0.5f : 0.0f;
								float adjustedIngameSec = ingameSec + adjustment;
								MiniAudioCS.SetSecTime(AudioHandle, adjustedIngameSec);
							}
							return;
						}
					}
				}
			}
			AudioSyncCheckFrame = 0;
		}

		public void ForceStageClear()
		{
			// Marks every still-unjudged note as Miss before stopping and ending.
			for(int i = 0; i < Notes.Count; ++i)
			{
				var note = Notes[i];
				if(Note.JUDGEMENT.None != note.Judge)
				{
					continue;
				}

				note.SetJudgement(JudgementCount, 0.0f, Note.JUDGEMENT.Miss, (null != Sequencer) ? Sequencer.Tick : 0);
			}

			Stop();

			OnEnd();
		}

		/// <summary>
		/// Only a Began touch outside the tracks can press pause.
		/// </summary>
		private void ContainsGUI(IngameTouch it)
		{
			if(TouchPhase.Began != it.Phase)
			{
				return;
			}

			if(BtnPauseCode.rect.Contains(it.Pos) && BtnPause.CachedGameObject.activeSelf)
			{
				BtnPause.PressColor(true);
				OnPauseButton();
				return;
			}
		}

		/// <summary>
		/// Ignored while the game-over popup is showing.
		/// </summary>
		public void OnPauseButton()
		{
			if(this.PopupGameOver.gameObject.activeSelf)
			{
				// Gameover
			}
			else
			{
				PlaySfx(INGAME_SFX.PAUSE);
				OpenPausePopup();
			}
		}

		/// <summary>
		/// If the resume countdown is running, its timer and beep are stopped first (the beep only
		/// if its handle still matches the stored unique key), then the pause popup opens.
		/// </summary>
		private void OpenPausePopup()
		{
			UICamera.EnableProcessTouch = true;

			if(PopupPauseContinue.gameObject.activeSelf)
			{
				if(null != PauseContinueHandle)
				{
					Wait.Stop(PauseContinueHandle);
					PauseContinueHandle = null;
				}

				if(-1 != PauseContinueAudioHandle)
				{
					if( 0 <= MiniAudioCS.mina_is_valid(PauseContinueAudioHandle, PauseContinueAudioHandleUniqueKey) )
					{
						MiniAudioCS.Stop(PauseContinueAudioHandle);
					}
					PauseContinueAudioHandle = PauseContinueAudioHandleUniqueKey = -1;
				}

				PopupPauseContinue.AnimationPlayAndShow(false, true);
			}

			PopupPanelObj.gameObject.SetActive(true);
			PopupPause.gameObject.SetActive(true);

			Pause();
		}

		private bool IsGameOver = false;
		public void ShowGameOverPopup()
		{
			PlaySfx(INGAME_SFX.GAMEOVER);

			PopupPanelObj.gameObject.SetActive(true);
			PopupGameOver.AnimationPlayAndShow(true, true);

			PopupPause.gameObject.SetActive(false);
			PopupPauseContinue.gameObject.SetActive(false);
		}

		/// <summary>
		/// IsGameOver ensures the Gameover event is sent only once.
		/// </summary>
		private void OnGameOver()
		{
			// GAMEOVER
			if(!this.PopupGameOver.gameObject.activeInHierarchy && !IsGameOver)
			{
				IsGameOver = true;

				UICamera.EnableProcessTouch = true;
				this.BtnPause.isEnabled = false;
				Pause();
				DoEvent((int)EVENT.Gameover, null);
			}
		}

		/// <summary>
		/// With rave bonus pending during fever, banks it, shows it and waits 3 seconds before
		/// closing; otherwise it closes at once.
		/// </summary>
		private void OnEnd()
		{
			if(0.0 < Score.CurrentRaveBonus && FEVER.Fever <= CurrentFeverState)
			{
				State = STATE.EndingRaveFinal;

				int score = Score.ApplyRaveBonus();
				Renderer.RenderTopView((int)Score.CurrentScore);
				Renderer.PlayRaveComplete(score);
				Renderer.HideTopRaveBonus(false);
				
				Wait.Active(3.0f, true, _ =>
				{
					OnClose();
				});
			}
			else
			{
				OnClose();
			}
		}

		private void OnClose()
		{
			// CLEAR!
			State = STATE.Ending;
			Fade.Out(Color.black, 0.5f, () =>
			{
				DoEvent((int)EVENT.Clear, null);
			});
		}

		private void OnDestroy()
		{
			Unload();
		}

		/// <summary>
		/// Instance goes through Unity's object bool check; native sequencer, context, effect and
		/// music resources are closed and released here.
		/// </summary>
		public void Unload()
		{
			if(!Instance)
			{
				return;
			}

			Instance = null;

			Stop();

			if(null != Sequencer)
			{
				Sequencer.Close();
				Sequencer = null;
			}

			if(null != Context)
			{
				Context.Close();
				Context = null;
			}

			if(null != PreloadedIngameSfxs)
			{
				for(int i = 0; i < PreloadedIngameSfxs.Count; ++i)
				{
					MiniAudioCS sfx = PreloadedIngameSfxs[i];
					if(null != sfx)
					{
						sfx.Close();
					}
				}
				PreloadedIngameSfxs.Clear();
				PreloadedIngameSfxs = null;
			}

			if(null != Audio)
			{
				Audio.Close();
				Audio = null;
				AudioHandle = -1;
			}

			Notes = null;
			PlayNoteCount = 0;

			if(null != LoadingDatas)
			{
				LoadingDatas.Clear();
			}
		}

		protected void Awake()
		{
			this.BtnPause.CachedGameObject.SetActive(!IsSyncMode);

			SetupFatalLog();

			// Allocated before the enabled check, so a disabled view still has the array.
			JudgementCount = new int[(int)Note.JUDGEMENT.MaxNum];

			if(!this.enabled)
			{
				return;
			}

			// - input by touch
			Touches = new FixedPool<IngameTouch>(16, 16, _ => { return new IngameTouch(); });

			TouchTrackInfo = new IngameView.TrackInfo[IngameView.TRACK_MAX_NUM];
			TouchTrackJudgement = new int[IngameView.TRACK_MAX_NUM];

			JudgementScoreRate[0] = JudgementScoreMiss;
			JudgementScoreRate[1] = JudgementScoreGood;
			JudgementScoreRate[2] = JudgementScorePerfect;
			JudgementScoreRate[3] = JudgementScoreSuperPerfect;

			JudgementLifeRate[0] = 0.0f;
			JudgementLifeRate[1] = JudgementLifeGood;
			JudgementLifeRate[2] = JudgementLifePerfect;
			JudgementLifeRate[3] = JudgementLifeSuperPerfect;
		}

		/// <summary>
		/// TrackInfo objects are created here, so input code and any Load that uses lanes must come
		/// after Start.
		/// </summary>
		private void Start()
		{
			Instance = this;

			GameInit();

			for(int i = 0, e = TRACK_MAX_NUM; i < e; ++i)
			{
				TouchTrackInfo[i] = new TrackInfo();
				TouchTrackJudgement[i] = 0;
			}
			
			PopupPanelObj.Rebuild(this.PopupPanelObj.gameObject, false); 
			PopupPause.Rebuild(this.PopupPause.gameObject, false);
			PopupPauseContinue.Rebuild(this.PopupPauseContinue.gameObject, false);
			PopupGameOver.Rebuild(this.PopupGameOver.gameObject, false);

			WaitCollider.gameObject.SetActive(false);

			if(IsTestMode)
			{
				Load();
			}
		}

		public void GameInit()
		{
			State = STATE.Waiting;
			CheckFrame1 = CheckFrame1_Initial;
		}

		#region state

		public STATE State;

		/// <summary>
		/// In custom mode the game waits in ReadyToStart for an outside call to GameStart.
		/// </summary>
		public void GameReady()
		{
			State = STATE.Idle;

			Ext.Unity3D.UnityExtension.UnloadUnusedAndGC();
			if(Fade.IsActive)
			{
				Fade.In(Color.black, 1.0f, () =>
				{
					State = STATE.ReadyToStart;
					if(!IsCustomMode)
					{
						GameStart();
					}
				});
			}
			else
			{
				State = STATE.ReadyToStart;
				if(!IsCustomMode)
				{
					GameStart();
				}
			}
		}

		/// <summary>
		/// With a theme bonus, the state becomes Intro, and Update calls GameFireRun once the popup
		/// has closed.
		/// </summary>
		public void GameStart()
		{
			if(IsUsingThemeBonus)
			{
				State = STATE.Intro;
				this.PopupThemeBonus.Play();
			}
			else
			{
				GameFireRun();
			}
		}

		/// <summary>
		/// Test mode starts at TestPlayTime. An open pause popup, or a suspended app, pauses the
		/// game at once; then Update runs in the same frame.
		/// </summary>
		public void GameFireRun()
		{
			Play(IsTestMode ? TestPlayTime : 0.0f);
			State = STATE.Running;
			CheckFrame2 = CheckFrame2_Initial;

			if(this.PopupPause.gameObject.activeSelf)
			{
				Pause();
			}
			else if(IsSuspended)
			{
				if(IsCustomMode)
				{
					Pause();
				}
				else
				{
					OpenPausePopup();
				}
			}

			Ext.Unity3D.UnityExtension.UnloadUnusedAndGC();
			Update();
		}
		#endregion state

		#region success_datas

		private Wait.Data PauseContinueHandle = null;
		private int PauseContinueAudioHandle = -1;
		private int PauseContinueAudioHandleUniqueKey = -1;

		/// <summary>
		/// Blocks UI touches, plays the beep and keeps its unique key so OpenPausePopup can later
		/// stop that same sound, then resumes after a 3-second countdown.
		/// </summary>
		public void OnClickContinue()
		{
			this.BtnPause.PressColor(false);
			UICamera.EnableProcessTouch = false;
            PauseContinueAudioHandle = PlaySfx(INGAME_SFX.RESUMEBEEP);
            if( -1 != PauseContinueAudioHandle )
            {
                PauseContinueAudioHandleUniqueKey = MiniAudioCS.GetUniqueKey(PauseContinueAudioHandle);
            }
			PopupPause.gameObject.SetActive(false);
			PopupPauseContinue.AnimationPlayAndShow(true, true);

			PauseContinueHandle = Wait.Active(3.0f, true, _ =>
			{
				PauseContinueAudioHandle = PauseContinueAudioHandleUniqueKey = -1;
				PauseContinueHandle = null;
				PopupPauseContinue.AnimationPlayAndShow(false, true);
				PopupPanel.gameObject.SetActive(false);
				Resume();
			});
		}

		private void OnClickLeave()
		{
			PlaySfx(INGAME_SFX.SELECT);
			DoEvent((int)EVENT.Leave, null);
		}

		private void OnClickLobby()
		{
			PlaySfx(INGAME_SFX.CANCEL);
			DoEvent((int)EVENT.Lobby, null);
		}

		private void OnClickRetry()
		{
			PlaySfx(INGAME_SFX.CANCEL);
			DoEvent((int)EVENT.Retry, null);
		}

		public void AppSuspend()
		{
			IsSuspended = true;

			if(IsCustomMode)
			{
				if(STATE.Running == State)
				{
					Pause();
				}
			}
			else
			{
				if(STATE.Running == State && !PopupGameOver.gameObject.activeSelf)
				{
					OpenPausePopup();
				}
			}
		}

		/// <summary>
		/// Custom mode resumes directly; otherwise the game stays paused behind the pause popup
		/// until the player continues.
		/// </summary>
		public void AppResume()
		{
			IsSuspended = false;

			if(IsCustomMode)
			{
				if(STATE.Running == State)
				{
					Resume();
				}
			}
			else
			{
				if(STATE.Running == State)
				{
					Pause();
				}
			}
		}
		#endregion success_datas
		#endregion gamefire_update

		public void HideNoteGuide(Note note)
		{
			Renderer.HideNoteGuide(note);
		}

		#region fatal_log
		public static void WriteFatalLog(string log)
		{
			Debug.LogWarning(log);
		}

		private static void SetupFatalLog()
		{
		}
		#endregion fatal_log

		#region regular_test_and_validation

		private int CheckFrame1 = CheckFrame1_Initial;
		private int CheckFrame2 = CheckFrame2_Initial;

		private const int CheckFrame1_Initial = 3;
		private const int CheckFrame2_Initial = 10;
		#endregion regular_test_and_validation

		#region test_datas

		public bool IsToolVer;
		public bool IsAutoPlay;
		[HideInInspector]
		public bool IsTestMode;

		public bool TestCardSytemValue = false;

		private LongNoteInfo LongL = null;
		private LongNoteInfo LongR = null;

		public float TestPlayTime = 0.0f;

		private IngameTouch AutoL = new IngameTouch(10001);
		private IngameTouch AutoR = new IngameTouch(10002);

		private FastArray<Note> RenderNoteBuffer = new FastArray<Note>(1024);

		private bool IsLoaded = false;
		private bool IsPlayStart = false;
		/// <summary>
		/// Last frame's timing values; UpdateGame reuses them without a sequencer and compares
		/// secPrev to get deltaSec.
		/// </summary>
		private int tickPrev = 0;
		private float tickRealPrev = 0.0f;
		private int tickRoundPrev = 0;
		private float secPrev = 0.0f;
		private bool IsSuspended = false;
		private float beat01Prev = 0.0f;
		private float measure01Prev = 0.0f;
		private float measurePrev = 0.0f;

		[HideInInspector]
		public FastArray<IngameCard> Cards = null;
		[HideInInspector]
		public FastValueArray<int> CardRandomList = null;
		[HideInInspector]
		public bool CardAnimation = false;
		[HideInInspector]
		public int CardIndexer = 0;
		[HideInInspector]
		public int CardIndexerPrev = 0;

		/// <summary>
		/// Indexed by judgement value and filled through Note.SetJudgement; Reset zeroes it.
		/// </summary>
		public int[] JudgementCount;
		/// <summary>
		/// Counts long-note parts judged Good automatically when their long ended without a miss.
		/// </summary>
		public int LongExceptCount = 0;

		[HideInInspector]
		public int GemNormalTouch = 0;
		[HideInInspector]
		public int GemSpecialTouch = 0;
		[HideInInspector]
		public int GemEve1Touch = 0;
		[HideInInspector]
		public int GemEve2Touch = 0;
		[HideInInspector]
		public int FenmevanTouch = 0;

		public DIFFICULT_MODE TestKey;
		#endregion test_datas
	}
}
