/*
 * Runs a timing-calibration routine as a state machine. The player first plays a short chart with
 * calibration zero. Each judged note's signed offset from its calibrated tick is shown on a marker
 * that slides toward a center line, and after the play the markers gather at that line.
 * CalculateTotalSyncSec then reduces the clustered offsets to TotalSyncSec, and the player can
 * replay with that value written to Setting.Calibration, reset it, or move on. Update polls
 * IngameView.Instance each frame to advance State, SetState does the entry work of each state, and
 * SetStep picks the visible panel and whether touches are processed.
 */
using com.quaretra.project.ngui;
using com.quaretra.project.app.view.scene;
using Ext.Collection.AntiGC;
using Ext.Unity3D;
using UnityEngine;
using UnityMath = UnityEngine.Mathf;
using UnityTime = UnityEngine.Time;

namespace com.quaretra.project.app.view.ingame
{
    public class IngameAutoSync : NView
    {
        public UIPanel          Panel;
        
        /// <summary>
        /// Static copies of SyncStart_ and SyncCenter_, made in Start. SyncNote holds no reference
        /// to this view, so SetPos reads the track ends from here; with more than one instance, the
        /// last one to start sets them.
        /// </summary>
        public static float     SyncStart;
        public static float     SyncCenter;
        /// <summary>
        /// Serialized local y positions of the marker track: where a marker starts (SyncStart_) and
        /// the center line it moves to (SyncCenter_).
        /// </summary>
        public float            SyncStart_;
        public float            SyncCenter_;
        
        public UICache          Step1;
        public UICache          Step1Touch;
        public UICache          Step1TouchText;
        public UICache          Step1TouchSync;
        
        /// <summary>
        /// Each text panel has a plain and a _Kr variant; Awake hides both and SetLanguage
        /// activates one set.
        /// </summary>
        public UICache          Step1TouchSync_Kr;
        
        public UICache          Step3;
        public UICache          Step4_1;
        public UICache          Step4_1Text;
        public UICache          Step4_1Text_Kr;
        
        public UICache          Step4_2;
        public UICache          Step4_2Text;
        public UICache          Step4_2Text_Kr;
        /// <summary>
        /// OnNext disables these colliders when leaving Step4_2_Bad or Step8_Great, so the panel
        /// stops taking taps during the fade.
        /// </summary>
        public BoxCollider      Step4_2SkipBoxCollider;
        
        public UICache          Step8;
        public UICache          Step8Text;
        public UICache          Step8Text_Kr;
        public BoxCollider      Step8BoxCollider;
        
        
        /// <summary>
        /// One marker per playable note of the calibration chart, in chart order. Update indexes
        /// this array by a running count of play notes, so the chart must not hold more such notes
        /// than there are entries.
        /// </summary>
        public SyncNote[]       SyncNotes;
        
        
        
        public UICache          TotalSync;
        public UINumber         TotalSyncPos;
        public UINumber         TotalSyncNeg;
        /// <summary>
        /// Calibration result in seconds, kept within ±0.2. It is zero after a failed calculation
        /// or after OnReset, and OnReplayAndSyncApply copies it into Setting.Calibration.
        /// </summary>
        [HideInInspector]
        public float            TotalSyncSec;
        
        /// <summary>
        /// Time.time when Step3_WaitFinally began, and the sub-step (0, 1 or 2) it has reached; see
        /// Update.
        /// </summary>
        private float           AutoSyncWaitingStartSec;
        private int             AutoSyncWaitingStep;
        /// <summary>
        /// Reusable buffers for CalculateTotalSyncSec, allocated once in Awake with room for every
        /// marker and every gap between neighbours.
        /// </summary>
        private FastArray<SyncNote>             SortedSyncNotes;
        private FastValueArray<DistanceInfo>    Distances;
        /// <summary>
        /// Set by CalculateTotalSyncSec and read one sub-step later to choose between the Nice and
        /// Bad panels.
        /// </summary>
        private bool IsAutoSyncSucceed;
        /// <summary>
        /// Keeps the tutorial event in SetState from firing more than once per instance.
        /// </summary>
        private bool IsTutorialNotRequestLeague = true;
        
        /// <summary>
        /// SetStep uses its own codes (1, 2, 3, 41, 42, 6, 7, 8) to pick panels; two states may
        /// share a code's panel.
        /// </summary>
        public enum STATE 
        {
            Step0_Initial,
            Step1_CheckYourRhythm,
            Step1_CheckYourRhythmReady,
            Step2_DefaultPlay,
            Step3_Wait,
            Step3_WaitFinally,
            Step4_1_Nice,
            Step4_2_Bad,
            Step6_SyncPlay,
            Step7_SyncWait,
            Step8_Great
        }
        public STATE    State;
        
        /// <summary>
        /// One on-screen marker. Base moves along the track, and at most one of Note, Stop and
        /// Check is visible at a time. Update treats an active Stop or Check as a per-marker
        /// progress flag, so the Show methods also carry state.
        /// </summary>
        [System.Serializable]
        public class SyncNote
        {
            public UICache          Base;
            public UICache          Note;
            public UICache          Stop;
            public UICache          Check;
            
            //====================================================
            //  Sync 판정
            //====================================================
            public AnimationClip    TimingAppear;
            public AnimationClip    TimingDisappear;
            /// <summary>
            /// Cached by Open from Base.animation; Open must run before either Play method.
            /// </summary>
            private AnimationState  TimingAppearState;
            private AnimationState  TimingDisappearState;
            
            public UINumber         TimingPos;
            public UINumber         TimingNeg;
            /// <summary>
            /// True while the offset popup is shown. Update uses it to close every other marker's
            /// popup when a new one appears.
            /// </summary>
            [HideInInspector]
            public bool             IsTimingAppear;
            /// <summary>
            /// Signed judgement offset in seconds, positive when the note was hit after its
            /// calibrated tick. It is the sort key in CalculateTotalSyncSec.
            /// </summary>
            [HideInInspector]
            public float            DeltaSec;
            /// <summary>
            /// Only markers with IsValid set are counted and averaged by CalculateTotalSyncSec.
            /// PlayTimingAppear sets it and Invalid clears it.
            /// </summary>
            [HideInInspector]
            public bool             IsValid;
            
            public void Open()
            {
                TimingAppearState = Base.animation[TimingAppear.name];
                TimingDisappearState = Base.animation[TimingDisappear.name];
            }
            
            public void Hide()
            {
                Note.gameObject.SetActive(false);
                Stop.gameObject.SetActive(false);
                Check.gameObject.SetActive(false);
            }
            
            public void ShowNote()
            {
                Note.gameObject.SetActive(true);
                Stop.gameObject.SetActive(false);
                Check.gameObject.SetActive(false);
            }
            
            public void ShowStop()
            {
                Note.gameObject.SetActive(false);
                Stop.gameObject.SetActive(true);
                Check.gameObject.SetActive(false);
            }
            
            public void ShowCheck()
            {
                Note.gameObject.SetActive(false);
                Stop.gameObject.SetActive(false);
                Check.gameObject.SetActive(true);
            }
            
            /// <summary>
            /// Places the marker by linear interpolation between the static ends: t01 0 gives
            /// SyncStart, 1 gives SyncCenter, 0.5 the midpoint, and values over 1 go past the
            /// center. Only y changes.
            /// </summary>
            public void SetPos(float t01)
            {
                Vector3 pos = Base.transform.localPosition;
                pos.y = IngameAutoSync.SyncStart + (IngameAutoSync.SyncCenter-IngameAutoSync.SyncStart)*t01;
                Base.transform.localPosition = pos;
            }
            
            public void Invalid()
            {
                IsValid = false;
            }
            
            /// <summary>
            /// Shows the offset with the sign on TimingPos, whole seconds on TimingPos and
            /// truncated hundredths on TimingNeg, so -0.137 gives sign 1, 0 and 13. It also marks
            /// the marker valid for the average and switches Base to the appear animation.
            /// </summary>
            public void PlayTimingAppear(float deltaSec)
            {
                TimingPos.SelectedSign = (uint)((0 <= deltaSec) ? 0 : 1);
                float a = UnityMath.Abs(deltaSec);
                uint uint1 = (uint)a;
                uint uint2 = (uint)((a-uint1)*100);
                
                TimingPos.ForceSetValue(uint1);
                TimingNeg.ForceSetValue(uint2);
                
                Base.ChangeAnimByClipAndState(TimingAppear, TimingAppearState);
                
                Base.animation.ForcePlay(true);
                
                DeltaSec = deltaSec;
                IsValid = true;
                IsTimingAppear = true;
            }
            
            /// <summary>
            /// DisappearSyncNoteTimings calls this on every marker, including markers whose popup
            /// never appeared.
            /// </summary>
            public void PlayTimingDisappear()
            {
                Base.ChangeAnimByClipAndState(TimingDisappear, TimingDisappearState);
                    
                Base.animation.ForcePlay(true);
                
                IsTimingAppear = false;
            }
        }
        
        
        private struct DistanceInfo
        {
            public float    Start;
            public float    End;
            public float    Distance;
        }
        
        
        /// <summary>
        /// Orders markers by ascending DeltaSec, earliest offsets first; equal offsets compare as
        /// 0.
        /// </summary>
        private static int SyncNoteSortComparer(SyncNote l, SyncNote r)
        {
            return (l.DeltaSec > r.DeltaSec) ? 1 : ((l.DeltaSec < r.DeltaSec) ? -1 : 0);
        }
        
        private void CalculateTotalSyncSec()
        {
            // validCount ends as eight minus the number of valid markers, so more than two invalid
            // markers (fewer than six valid out of eight) fail before any sorting.
            int validCount = 8;
            for (int i = 0; i < SyncNotes.Length; ++i)
            {
                if (SyncNotes[i].IsValid)
                {
                    --validCount;
                }
            }
            if (2 < validCount)
            {
                IsAutoSyncSucceed = false;
                TotalSyncSec = 0;
                return;
            }
            
            SortedSyncNotes.Clear();
            for (int i = 0; i < SyncNotes.Length; ++i)
            {
                if (SyncNotes[i].IsValid)
                {
                    SortedSyncNotes.Add(SyncNotes[i]);
                }
            }
            SortedSyncNotes.Sort(IngameAutoSync.SyncNoteSortComparer);
            
            Distances.Clear();
            // Gap i runs from sorted offset i to offset i+1, so no gap is negative; six valid
            // markers give five gaps.
            for (int i = 0; i < SortedSyncNotes.Count-1; ++i)
            {
                DistanceInfo info = new DistanceInfo();
                info.Start = SortedSyncNotes[i].DeltaSec;
                info.End = SortedSyncNotes[i+1].DeltaSec;
                info.Distance = info.End-info.Start;
                Distances.Add(info);
            }
            
            // Each of the two passes removes the larger of the first and last gap; on a tie, or
            // when both are zero, the first one goes. Removing an end gap takes its outermost
            // offset out of the span measured below.
            for (int count = 0; count < 2; ++count)
            {
                float maxDistance = 0;
                int maxIndex = 0;
                for (int i = 0; i < Distances.Count; ++i)
                {
                    DistanceInfo info = Distances[i];
                    if (((0 == i) || (Distances.Count-1 == i)) && (info.Distance > maxDistance))
                    {
                        maxDistance = info.Distance;
                        maxIndex = i;
                    }
                }
                Distances.RemoveAt(maxIndex);
            }
            
            // The span from the first kept gap's start to the last kept gap's end must be under
            // 0.2 s, and its midpoint, clamped to ±0.2, becomes TotalSyncSec. Example: offsets
            // -0.15, -0.02, 0, 0.01, 0.03 and 0.18 give gaps 0.13, 0.02, 0.01, 0.02 and 0.15. The
            // passes drop 0.15, then 0.13, leaving -0.02 to 0.03, a span of 0.05, so TotalSyncSec
            // is -0.02 + 0.025 = 0.005.
            float sumDistance = Distances[Distances.Count-1].End - Distances[0].Start;
            IsAutoSyncSucceed = (0.2f > sumDistance) ? true : false;
            if (IsAutoSyncSucceed)
            {
                float newTotalSyncSec = Distances[0].Start + sumDistance*0.5f;
                TotalSyncSec = UnityMath.Clamp(newTotalSyncSec, -0.2f, 0.2f);
            }
            else
            {
                TotalSyncSec = 0;
            }
        }
        
        /// <summary>
        /// Shows TotalSyncSec the same way PlayTimingAppear shows a marker offset, so -0.05 gives
        /// sign 1, 0 and 5.
        /// </summary>
        private void AppearTotalSync(bool isGood)
        {
            UICache totalSync = TotalSync;
            UINumber syncPos = TotalSyncPos;
            UINumber syncNeg = TotalSyncNeg;
            
            syncPos.SelectedSign = (uint)((0 <= TotalSyncSec) ? 0 : 1);
            float a = UnityMath.Abs(TotalSyncSec);
            uint uint1 = (uint)a;
            uint uint2 = (uint)((a-uint1)*100);
            
            syncPos.ForceSetValue(uint1);
            syncNeg.ForceSetValue(uint2);
            
            totalSync.AnimationPlayAndShow(true, true);
        }
        
        
        
        
        /// <summary>
        /// Clears IngameView.IsTutorialNext, which OnNext waits on, and hides every language
        /// variant until SetLanguage chooses one.
        /// </summary>
        void Awake()
        {
            IngameView.IsTutorialNext = false;
            
            Step1TouchSync.gameObject.SetActive(false);
            Step1TouchSync_Kr.gameObject.SetActive(false);
            
            Step4_1Text.gameObject.SetActive(false);
            Step4_1Text_Kr.gameObject.SetActive(false);
            
            Step4_2Text.gameObject.SetActive(false);
            Step4_2Text_Kr.gameObject.SetActive(false);
            
            Step8Text.gameObject.SetActive(false);
            Step8Text_Kr.gameObject.SetActive(false);
            
            SortedSyncNotes = new FastArray<SyncNote>(SyncNotes.Length);
            Distances = new FastValueArray<DistanceInfo>(SyncNotes.Length-1);
            
            // Caches each marker's animation states so its Play methods can be called later.
            for (int i = 0; i < SyncNotes.Length; ++i)
            {
                var syncNote = SyncNotes[i];
                syncNote.Open();
            }
        }
        
        /// <summary>
        /// The statics are copied before any state can position markers through SetPos.
        /// </summary>
        void Start()
        {
            SyncStart = SyncStart_;
            SyncCenter = SyncCenter_;
            
            SetState(STATE.Step0_Initial);
        }
        
        /// <summary>
        /// Only activates one set; Awake already hid both.
        /// </summary>
        public void SetLanguage(bool isKorean)
        {
            if (isKorean)
            {
                Step1TouchSync_Kr.gameObject.SetActive(true);
                Step4_1Text_Kr.gameObject.SetActive(true);
                Step4_2Text_Kr.gameObject.SetActive(true);
                Step8Text_Kr.gameObject.SetActive(true);
            }
            else
            {
                Step1TouchSync.gameObject.SetActive(true);
                Step4_1Text.gameObject.SetActive(true);
                Step4_2Text.gameObject.SetActive(true);
                Step8Text.gameObject.SetActive(true);
            }
        }
        
        /// <summary>
        /// Returns every marker to SyncStart and hides it, so Update can show it again when its
        /// note enters the window.
        /// </summary>
        private void ClearSyncNotes()
        {
            for (int i = 0; i < SyncNotes.Length; ++i)
            {
                SyncNote syncNote = SyncNotes[i];
                syncNote.SetPos(0);
                syncNote.Hide();
            }
        }
        
        private void DisappearSyncNoteTimings()
        {
            for (int i = 0; i < SyncNotes.Length; ++i)
            {
                SyncNote syncNote = SyncNotes[i];
                syncNote.PlayTimingDisappear();
            }
        }
        
        /// <summary>
        /// Step 3 and step 7 share the Step3 panel; steps 2 and 6 show no panel.
        /// </summary>
        private void SetStep(int step)
        {
            Step1.gameObject.SetActive(1 == step);
            Step3.gameObject.SetActive((3 == step)||(7 == step));
            Step4_1.gameObject.SetActive(41 == step);
            Step4_2.gameObject.SetActive(42 == step);
            Step8.gameObject.SetActive(8 == step);
            
            // Touch handling is on only while a panel waits for a tap (1, 41, 42, 8); during play
            // and while the markers gather, UICamera processes no touches.
            UICamera.EnableProcessTouch = ((step == 1)||(step == 41)||(step == 42)||(8 == step));
        }
        
        /// <summary>
        /// Sets State and runs the entry work for it; Step0_Initial has no entry work. Update then
        /// polls the new state each frame.
        /// </summary>
        private void SetState(STATE state)
        {
            State = state;
            switch (State)
            {
            case STATE.Step1_CheckYourRhythm:
                {
                    SetStep(1);
                    
                    TotalSync.AnimationPlayAndShow(false, true);
                    
                    Step1Touch.gameObject.SetActive(false);
                    Step1TouchText.AnimationPlayAndShow(false, true);
                    
                    ClearSyncNotes();
                    // The first play runs with calibration zero, so the measured offsets are raw;
                    // notes are resynced after the change.
                    Setting.Calibration = 0.0f;
                    
                    IngameView ingame = IngameView.Instance;
                    if (ingame)
                    {
                        ingame.ResyncNotes();
                    }
                }
                break;
            case STATE.Step1_CheckYourRhythmReady:
                Step1Touch.gameObject.SetActive(true);
                Step1TouchText.AnimationPlayAndShow(true, true);
                break;
            case STATE.Step2_DefaultPlay:
            case STATE.Step6_SyncPlay:
                {
                    SetStep((STATE.Step2_DefaultPlay == state) ? 2 : 6);
                    
                    IngameView ingame = IngameView.Instance;
                    if (ingame)
                    {
                        ingame.GameFireRun();
                    }
                }
                break;
            case STATE.Step3_Wait:
            case STATE.Step7_SyncWait:
                SetStep((STATE.Step3_Wait == state) ? 3 : 7);
                DisappearSyncNoteTimings();
                break;
            case STATE.Step3_WaitFinally:
                // Starts the clock for the two timed sub-steps in Update. SetStep is not called
                // here, so the Step3 panel stays shown.
                AutoSyncWaitingStartSec = UnityTime.time;
                AutoSyncWaitingStep = 0;
                break;
            case STATE.Step4_1_Nice:
                SetStep(41);
                
                AppearTotalSync(true);
                break;
            case STATE.Step4_2_Bad:
            case STATE.Step8_Great:
                {
                    SetStep((STATE.Step4_2_Bad == state) ? 42 : 8);
                    // In tutorial play, event 5 is sent once per instance, on whichever of the Bad
                    // or Great panels appears first.
                    if (IngameView.IsTutorialPlay&&IsTutorialNotRequestLeague)
                    {
                        IsTutorialNotRequestLeague = false;
                        
                        IngameView ingame = IngameView.Instance;
                        if (ingame)
                        {
                            ingame.DoEvent(5, null);
                        }
                    }
                }
                break;
            }
        }
        
        void Update()
        {
            switch (State)
            {
            case STATE.Step0_Initial:
                {
                    IngameView ingame = IngameView.Instance;
                    if (ingame)
                    {
                        // Reparents under ingame.Root, keeping the local position and resetting
                        // the scale to one, then lets the panel reset to its new root.
                        Vector3 pos = CachedTransform.localPosition;
                        CachedTransform.parent = ingame.Root.transform;
                        CachedTransform.localScale = Vector3.one;
                        CachedTransform.localPosition = pos;
                        
                        Panel.ResetRoot();
                        
                        SetState(STATE.Step1_CheckYourRhythm);
                    }
                }
                break;
            case STATE.Step1_CheckYourRhythm:
                {
                    IngameView ingame = IngameView.Instance;
                    // Waits for the ingame view to report ReadyToStart before showing the touch
                    // prompt.
                    if (ingame&&(IngameView.STATE.ReadyToStart == ingame.State))
                    {
                        SetState(STATE.Step1_CheckYourRhythmReady);
                    }
                }
                break;
            case STATE.Step1_CheckYourRhythmReady:
                break;
            case STATE.Step2_DefaultPlay:
            case STATE.Step6_SyncPlay:
                {
                    IngameView ingame = IngameView.Instance;
                    if (ingame)
                    {
                        // When the chart stops, the view is reset and the matching wait state
                        // begins: Step2 leads to Step3_Wait and Step6 to Step7_SyncWait.
                        if (IngameView.STATE.Stopped == ingame.State)
                        {
                            ingame.Reset();
                            SetState((STATE.Step2_DefaultPlay == State) ? STATE.Step3_Wait : STATE.Step7_SyncWait);
                        }
                        else if (IngameView.STATE.Running == ingame.State)
                        {
                            FastArray<Note> notes = ingame.Notes;
                            
                            // noteIndex counts only play notes, treating a long note as one at its
                            // start, so marker i follows the i-th such note.
                            int noteIndex = -1;
                            for (int i = 0; i < notes.Count; ++i)
                            {
                                Note note = notes[i];
                                if (!note.IsPlayNote)
                                {
                                    continue;
                                }
                                if (note.IsLongNote && !note.IsLongStart)
                                {
                                    continue;
                                }
                                
                                ++noteIndex;
                                var syncNote = SyncNotes[noteIndex];
                                
                                // A marker showing Stop has already been judged and is left alone
                                // on later frames.
                                if (syncNote.Stop.gameObject.activeSelf)
                                {
                                    continue;
                                }

                                float posCali01 = note.PosCali01;
                                // Markers move only in the last eighth of the note's travel:
                                // PosCali01 0.875 to 1 maps to t01 0 to 1, so 0.9375 gives 0.5.
                                float t01 = (0.875f <= posCali01) ? ((posCali01-0.875f)*8.0f) : 0;
                                if (0 < t01)
                                {
                                    if (!syncNote.Note.gameObject.activeSelf)
                                    {
                                        syncNote.ShowNote();
                                    }
                                    syncNote.SetPos(t01);
                                    
                                    if (Note.JUDGEMENT.None != note.Judge)
                                    {
                                        syncNote.ShowStop();
                                        
                                        // Ticks are converted to seconds from the absolute value
                                        // and the sign is put back afterwards; positive means the
                                        // hit came after TickCali.
                                        int deltaTick = note.JudgeTick - note.TickCali;
                                        float deltaSec = ingame.Context.TickToSec((0 < deltaTick) ? deltaTick : -deltaTick);
                                        
                                        // A Judge of zero, or an offset beyond 0.2 s either way,
                                        // leaves the marker invalid, so it gets no popup and is
                                        // left out of the average.
                                        if ((0 == note.Judge) || (0.2f < deltaSec) || (-0.2f > deltaSec))
                                        {
                                            syncNote.Invalid();
                                        }
                                        else
                                        {
                                            syncNote.PlayTimingAppear((0 < deltaTick) ? deltaSec : -deltaSec);
                                        }
                                        
                                        // Only the newest popup stays; every other shown popup
                                        // plays its disappear animation.
                                        for (int sn = 0; sn < SyncNotes.Length; ++sn)
                                        {
                                            if ((sn != noteIndex)&&SyncNotes[sn].IsTimingAppear)
                                            {
                                                SyncNotes[sn].PlayTimingDisappear();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                break;
            case STATE.Step3_Wait:
            case STATE.Step7_SyncWait:
                {
                    // Moves each unchecked marker 0.5 units per frame toward SyncCenter, snapping
                    // it there and showing Check on arrival. isPerfect stays true only when every
                    // marker is already checked, which ends the state.
                    bool isPerfect = true;
                    for (int i = 0; i < SyncNotes.Length; ++i)
                    {
                        SyncNote syncNote = SyncNotes[i];
                        if (syncNote.Check.gameObject.activeSelf)
                        {
                            continue;
                        }
                        
                        isPerfect = false;
                        
                        Vector3 pos = syncNote.Base.transform.localPosition;
                        if (pos.y < SyncCenter)
                        {
                            pos.y += 0.5f;
                            if (pos.y >= SyncCenter)
                            {
                                pos.y = SyncCenter;
                                syncNote.ShowCheck();
                            }
                        }
                        else
                        {
                            pos.y -= 0.5f;
                            if (pos.y <= SyncCenter)
                            {
                                pos.y = SyncCenter;
                                syncNote.ShowCheck();
                            }
                        }
                        syncNote.Base.transform.localPosition = pos;
                    }
                    
                    if (isPerfect)
                    {
                        // Step3_Wait goes on to the timed calculation; Step7_SyncWait ends
                        // directly in Step8_Great.
                        SetState((STATE.Step3_Wait == State) ? STATE.Step3_WaitFinally : STATE.Step8_Great);
                    }
                }
                break;
            case STATE.Step3_WaitFinally:
                {
                    // Two timed sub-steps, each on its own frame because of the else: at 0.25 s
                    // the result is computed, and at 0.5 s the Nice or Bad panel is chosen. Step 2
                    // does nothing more.
                    float endTime = UnityTime.time-AutoSyncWaitingStartSec;
                    if ((0 == AutoSyncWaitingStep)&&(0.25f <= endTime))
                    {
                        AutoSyncWaitingStep = 1;
                        CalculateTotalSyncSec();
                    }
                    else if ((1 == AutoSyncWaitingStep)&&(0.5f <= endTime))
                    {
                        AutoSyncWaitingStep = 2;
                        if (IsAutoSyncSucceed)
                        {
                            SetState(STATE.Step4_1_Nice);
                        }
                        else
                        {
                            SetState(STATE.Step4_2_Bad);
                        }
                    }
                }
                break;
            case STATE.Step8_Great:
                break;
            }
        }
        
        /// <summary>
        /// Starts the first play; the calibration was zeroed when Step1 was entered.
        /// </summary>
        private void OnTouchToStart(GameObject go)
        {
            IngameView mainView = IngameView.Instance;
            if (mainView)
            {
                mainView.PlaySfx(IngameView.INGAME_SFX.SELECT);
            }
            
            SetState(STATE.Step2_DefaultPlay);
        }
        
        /// <summary>
        /// Applies the measured TotalSyncSec as the calibration, resyncs the notes to it and
        /// replays into Step6_SyncPlay. That play's gathering ends in Step8_Great with no new
        /// calculation.
        /// </summary>
        private void OnReplayAndSyncApply(GameObject go)
        {
            Setting.Calibration = TotalSyncSec;
            
            IngameView mainView = IngameView.Instance;
            if (mainView)
            {
                mainView.ResyncNotes();
                mainView.PlaySfx(IngameView.INGAME_SFX.SELECT);
            }
            ClearSyncNotes();
            
            SetState(STATE.Step6_SyncPlay);
        }
        
        /// <summary>
        /// Zeroes both the calibration and TotalSyncSec, hides the result and replays into
        /// Step2_DefaultPlay, so a fresh measurement follows.
        /// </summary>
        private void OnReset(GameObject go)
        {
            Setting.Calibration = TotalSyncSec = 0;

            IngameView mainView = IngameView.Instance;
            if (mainView)
            {
                mainView.ResyncNotes();
                mainView.PlaySfx(IngameView.INGAME_SFX.CANCEL);
            }
            TotalSync.AnimationPlayAndShow(false, true);
            ClearSyncNotes();
            
            SetState(STATE.Step2_DefaultPlay);
        }
        
        /// <summary>
        /// Leaves the routine after a black fade; it does nothing when IngameView.Instance is
        /// missing.
        /// </summary>
        private void OnNext(GameObject go)
        {
            IngameView mainView = IngameView.Instance;
            if (null == mainView)
            {
                return;
            }
            
            if(State == STATE.Step4_2_Bad)
            {
                Step4_2SkipBoxCollider.enabled = false;
            }
            else if(State == STATE.Step8_Great)
            {
                Step8BoxCollider.enabled = false;
            }
            
            mainView.PlaySfx(IngameView.INGAME_SFX.SELECT);
            Fade.Out(Color.black, 0.6f, delegate() {
                // In tutorial play, event 6 waits until IngameView.IsTutorialNext turns true, with
                // the loading indicator shown meanwhile; otherwise event 6 is sent right after the
                // fade.
                if (IngameView.IsTutorialPlay && !IngameView.IsTutorialNext)
                {
                    Wait.ActiveWithProgress(100000000.0f, true, delegate(Wait.Data e) {
                        if (!LoadingIndicator.IsActive)
                        {
                            LoadingIndicator.Active();
                        }
                        
                        if (IngameView.IsTutorialNext)
                        {
                            LoadingIndicator.Complete();
                            Wait.Complete(e);
                            mainView.DoEvent(6, null);
                        }
                    });
                }
                else
                {
                    mainView.DoEvent(6, null);
                }
            }, -100);
        }
    }
}
