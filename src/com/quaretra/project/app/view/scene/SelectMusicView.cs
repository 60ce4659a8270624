/*
 * Music-selection scene view that exposes its serialized widgets to the controlling code and
 * forwards UI callbacks as EVENT values through DoEvent. Hide and Show switch the same set of
 * children off and on. Among those children, groupObject, recordBase, toggle and league are
 * null-checked; the rest must be assigned. Difficulty toggles only raise events once
 * RefreshDifficult has run. The touch lock switches a local blocker and TopViewControl's lock
 * together.
 */
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.project.app.view.sub;
using Ext.Unity3D.UI;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.scene {
    public class SelectMusicView : SceneView {
        /// <summary>
        /// Payload values passed to DoEvent by the On* handlers. Listeners bound to this view tell
        /// the actions apart by these members.
        /// </summary>
        public enum EVENT {
            Record,
            Info,
            Start,
            Sort,
            Difficult,
            RewardInfo,
        }

        [SerializeField] Animation anim = null;
        public Animation Anim { get { return anim; } }

        [SerializeField] UICache recordBase = null;
        [SerializeField] SelectMusicRecordView worldRecordView = null;
        public SelectMusicRecordView WorldRecordView { get { return worldRecordView; } }
        [SerializeField] SelectMusicRecordView myRecordView = null;
        public SelectMusicRecordView MyRecordView { get { return myRecordView; } }

        [SerializeField] SelectMusicInfoView infoView = null;
        public SelectMusicInfoView InfoView { get { return infoView; } }
        [SerializeField] ButtonCache btnStart = null;
        public ButtonCache BtnStart { get { return btnStart; } }
        [SerializeField] SelectMusicSlotView slotView = null;
        public SelectMusicSlotView SlotView { get { return slotView; } }
        [SerializeField] SelectMusicLeagueView leagueView = null;
        public SelectMusicLeagueView LeagueView { get { return leagueView; } }
        
        [SerializeField] GameObject league = null;
        
        [Header( "난이도" )]
        [SerializeField] UICache shadow = null;
        [SerializeField] ButtonToggle toggle = null;
        public ButtonToggle Toggle { get { return toggle; } }
        [SerializeField] ButtonCache btnBack = null;
        [SerializeField] List<SelectMusicDifficultView> difficultView = null;
        public List<SelectMusicDifficultView> DifficultView { get { return difficultView; } }

        [SerializeField] UICache touchLock = null;
        /// <summary>
        /// Reports only the local blocker object's activeSelf, not the state held by
        /// TopViewControl.
        /// </summary>
        public bool IsTouchLockActive { get { return touchLock.gameObject.activeSelf; } }

        /// <summary>
        /// Becomes true in RefreshDifficult and is never reset here. Until then OnValueChanged
        /// drops every difficulty change.
        /// </summary>
        bool isInit = false;

        public override void Hide() {
            base.Hide();
            if( groupObject != null ) {
                groupObject.SetActive( false );
            }
            // Checks both the component and its GameObject before toggling; Show mirrors this
            // check.
            if( recordBase != null && recordBase.gameObject != null ) {
                recordBase.gameObject.SetActive( false );
            }
            infoView.gameObject.SetActive( false );
            btnStart.gameObject.SetActive( false );
            slotView.Hide();
            shadow.gameObject.SetActive( false );
            if( toggle != null ) {
                toggle.gameObject.SetActive( false );
            }
            btnBack.gameObject.SetActive( false );
            if( league != null ) {
                league.SetActive( false );
            }
            for( int i = 0; i < difficultView.Count; i++ ) {
                difficultView[i].gameObject.SetActive( false );
            }
        }

        public override void Show() {
            base.Show();
            if( groupObject != null ) {
                groupObject.SetActive( true );
            }
            if( recordBase != null && recordBase.gameObject != null ) {
                recordBase.gameObject.SetActive( true );
            }
            infoView.gameObject.SetActive( true );
            btnStart.gameObject.SetActive( true );
            slotView.Show();
            shadow.gameObject.SetActive( true );
            if( toggle != null ) {
                toggle.gameObject.SetActive( true );
            }
            btnBack.gameObject.SetActive( true );
            if( league != null ) {
                league.SetActive( true );
            }
            for( int i = 0; i < difficultView.Count; i++ ) {
                difficultView[i].gameObject.SetActive( true );
            }
        }

        /// <summary>
        /// Passes true only to the entry at index and false to the others. For example, index 1
        /// with three views gives false, true, false. An index outside the list marks every entry
        /// false. Null entries are skipped.
        /// </summary>
        public void RefreshDifficult( int index ) {
            for( int i = 0; i < difficultView.Count; i++ ) {
                if( difficultView[i] != null ) {
                    difficultView[i].Refresh( i == index );
                }
            }
            // From here on, OnValueChanged starts forwarding difficulty toggles.
            isInit = true;
        }

        /// <summary>
        /// Turns on the local blocker and the top-level touch lock together. Pair each call with
        /// HideTouchLock so both end in the same state.
        /// </summary>
        public void ShowTouchLock() {
            touchLock.gameObject.SetActive( true );
            TopViewControl.Instance.TouchLockEnable( true );
        }

        public void HideTouchLock() {
            touchLock.gameObject.SetActive( false );
            TopViewControl.Instance.TouchLockEnable( false );
        }

        public void OnRecord() {
            DoEvent( EVENT.Record );
        }

        public void OnInfo() {
            DoEvent( EVENT.Info );
        }

        public void OnStart() {
            DoEvent( EVENT.Start );
        }

        public void OnSort( bool isOn ) {
            DoEvent( EVENT.Sort, isOn );
        }

        /// <summary>
        /// Only the toggle that turns on raises an event, so an off transition produces nothing.
        /// The toggle's GameObject is the payload.
        /// </summary>
        public void OnValueChanged( Toggle go ) {
            if( go.isOn && isInit ) {
                DoEvent( EVENT.Difficult, go.gameObject );
            }
        }

        /// <summary>
        /// Public serialized fields for the play-cost display, reachable directly rather than
        /// through properties.
        /// </summary>
        [SerializeField] public Image playCostIcon = null;
        [SerializeField] public SpritesComponent playCostSprites = null;
        [SerializeField] public Text playCostText = null;

        /// <summary>
        /// Also switched by Hide and Show, which null-check it.
        /// </summary>
        [SerializeField] public GameObject groupObject = null;
        [SerializeField] public Emblem emblem = null;
        [SerializeField] public Text groupName = null;

        public void OnOpenRewardInfo() {
            DoEvent( EVENT.RewardInfo );
        }
        

        /// <summary>
        /// Raises SYSTEM_EVENT.Back rather than a member of this view's EVENT, with the clicked
        /// GameObject.
        /// </summary>
        public void OnBack( GameObject go ) {
            DoEvent( SYSTEM_EVENT.Back, go );
        }
    }
}
