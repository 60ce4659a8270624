/*
 * Drives the header bar showing profile face, nickname, league class, emblem, currency counts and
 * headphone remaining time. Each Refresh method writes to its widget at once when the view is
 * active; otherwise it parks the value in a pending field, where null or -1 means nothing is
 * pending. Refresh, also run by Show, recolours the boxes through colorCallback, and then
 * OnRefresh applies and clears every parked value. PlayConsumeTicket chains two headphone clips by
 * polling Wait handlers. IsDone tells waiters whether the emblem is still disabled.
 */
using System;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;
using Emblem = com.quaretra.project.app.view.sub.Emblem;
using Object = UnityEngine.Object;
using String = System.String;

namespace com.quaretra.project.app.view.sub {
    public class TopView : View, IWaitable {

        public enum EVENT {
            Info,
            Diamond,
            RhythmPoint,
            Headphone,
            FenmevanCoin,
        }

        /// <summary>
        /// Clip indexes in headphoneAnim: the count clip plays first, then the minus clip.
        /// </summary>
        private const int ANIM_COUNT = 0;
        private const int ANIM_MINUS = 1;

        [SerializeField]
        private Image[] boxes;

        /// <summary>
        /// Parallel to boxes. An entry with alpha 0 is treated as not yet captured and is filled
        /// from the box's current colour.
        /// </summary>
        [SerializeField]
        private Color[] baseColors;


        [SerializeField]
        private Profile profile;

        [SerializeField]
        private Text nickname;
        [SerializeField]
        private LeagueClassView leagueClass;
        [SerializeField]
        private Emblem emblem;
        [SerializeField]
        private Text diamond;

        [SerializeField]
        private Text rhythmPoint;

        [SerializeField]
        private Text fenmevanCoin;
        [SerializeField]
        private AnimationClips headphoneAnim;
        [SerializeField]
        private Text headphone;
        [SerializeField]
        private UICache effectBase;
        [SerializeField]
        private UICache minusBase;
        [SerializeField]
        private UICache remainingTimeBase;
        [SerializeField]
        private Text remainingTime;

        [SerializeField]
        private UICache touchLock;

        public bool TouchLockEnable
        {
            get
            {
                return touchLock.gameObject.activeSelf;
            }
            set
            {
                touchLock.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Pending values for an inactive view, where null or -1 means none. A real -1 parked while
        /// inactive therefore looks empty and is never shown, and a second call while inactive
        /// replaces the first.
        /// </summary>
        private WWWFile.DownloadPath pathProfile;
        private WWWFile.DownloadPath pathEmblem;
        private String strNickname;
        private int indexClass = -1;
        private String strClass;
        private int valueDiamond = -1;
        private int valueRhythm = -1;
        private int valueHeadphone = -1;
        private bool isRemaining;
        private int valueFenmevanCoin = -1;
        private String strRemain;

        #region Unity Message
        /// <summary>
        /// Registers the profile child with the base view under the key Profile.
        /// </summary>
        private void Awake() {
            AddView("Profile",profile);
        }

        /// <summary>
        /// The effect and minus bases start hidden when they are assigned. The touch lock starts
        /// off and must be assigned.
        /// </summary>
        private void Start() {
            if(effectBase != null && effectBase.gameObject != null) {
                effectBase.gameObject.SetActive(false);
            }
            if(minusBase != null && minusBase.gameObject != null) {
                minusBase.gameObject.SetActive(false);
            }

            touchLock.gameObject.SetActive(false);
        }

        private void OnDestroy() {
            
        }

        #endregion



        #region abstract implementation
        /// <summary>
        /// When baseColors is missing or its length differs from boxes, it is replaced with an
        /// all-zero array, so every entry is captured from its box's current colour. The first
        /// refresh thus snapshots the boxes, and later calls keep passing those first colours to
        /// colorCallback even if the boxes changed since. Pending values are flushed afterwards.
        /// </summary>
        public override void Refresh() {

            // background color change
            if(colorCallback != null) {
                if(baseColors == null || boxes.Length != baseColors.Length) {
                    baseColors = new Color[boxes.Length];
                }

                for (int index=0; index<boxes.Length; index++) {
                    if(baseColors[index].a == 0) {
                        baseColors[index] = boxes[index].color;
                    }
                    colorCallback.Invoke(boxes[index], baseColors[index], index);
                }
            }

            OnRefresh();
        }
        #endregion

        #region inherit
        /// <summary>
        /// Activating first lets the following Refresh flush the values parked while inactive.
        /// </summary>
        public void Show() {
            Active();
            Refresh();
        }

        public void Hide() {
            Inactive();
        }

        #endregion



        /// <summary>
        /// Each parked value is applied once and cleared, so a second Refresh with nothing new
        /// leaves the widgets untouched.
        /// </summary>
        private void OnRefresh() {

            if(pathProfile != null) {
                profile.UpdateFace(pathProfile);
                pathProfile = null;
            }
            if(strNickname != null) {
                nickname.text = strNickname;
                strNickname = null;
            }

            if(pathEmblem != null) {
                emblem.UpdateEmblem(pathEmblem, Emblem.DIRECTION.Right);
                pathEmblem = null;
            }

            if(valueDiamond != -1) {
                diamond.text = Ext.String.StringExtension.ToCommaSeparatedStringI(valueDiamond);
                valueDiamond = -1;
            }
            if(valueRhythm != -1) {
                rhythmPoint.text = Ext.String.StringExtension.ToCommaSeparatedStringI(valueRhythm);
                valueRhythm = -1;
            }
            if(valueHeadphone != -1) {
                headphone.text = Ext.String.StringExtension.ToCommaSeparatedStringI(valueHeadphone);
                // isRemaining is applied only when a headphone value was parked with it.
                remainingTimeBase.gameObject.SetActive(isRemaining);
                valueHeadphone = -1;
            }
            if(valueFenmevanCoin != -1) {
                fenmevanCoin.text = Ext.String.StringExtension.ToCommaSeparatedStringI(valueFenmevanCoin);
                valueFenmevanCoin = -1;
            }
            if(strRemain != null) {
                remainingTime.text = strRemain;
                strRemain = null;
            }
            if(indexClass != -1) {
                leagueClass.Index = indexClass;
                leagueClass.UseLight = false;
                leagueClass.ClassName = strClass;
                indexClass = -1;
                strClass = null;
            }
        }

        #region Listener
        #region API

        /// <summary>
        /// Same pattern as the other Refresh methods: write now when active, otherwise park the
        /// path for OnRefresh.
        /// </summary>
        public void RefreshProfile(WWWFile.DownloadPath path) {
            if(!IsActivate) {
                pathProfile = path;
                return;
            }

            profile.UpdateFace(path);
        }

        public void RefreshNickname(String nickname) {
            if(!IsActivate) {
                strNickname = nickname;
                return;
            }

            this.nickname.text = nickname;
        }

        /// <summary>
        /// When active, this also re-runs colorCallback over the boxes. It indexes baseColors
        /// without the size guard in Refresh, so baseColors must be at least as long as boxes.
        /// </summary>
        public void RefreshLeague(int index, String name) {


            if(!IsActivate) {
                indexClass = index;
                strClass = name;

                return;
            }

            leagueClass.Index = index;
            leagueClass.UseLight = false;
            leagueClass.ClassName = name;

            if(colorCallback != null) {
                for(int i=0; i<boxes.Length; i++) {
                    if(baseColors[i].a == 0) {
                        baseColors[i] = boxes[i].color;
                    }
                    colorCallback.Invoke(boxes[i], baseColors[i], i);
                }
            }
        }

        public void RefreshEmblem(WWWFile.DownloadPath path) {
            if(!IsActivate) {
                pathEmblem = path;
                return;
            }

            emblem.UpdateEmblem(path, Emblem.DIRECTION.Right);
        }

        /// <summary>
        /// The clamp is upper only: 120000 with max 99999 is shown as 99999, while values below 0
        /// pass unchanged.
        /// </summary>
        public void RefreshDiamond(int value, int maxValue) {
            if(value > maxValue) {
                value = maxValue;
            }

            if(!IsActivate) {
                valueDiamond = value;
                return;
            }

            diamond.text = Ext.String.StringExtension.ToCommaSeparatedStringI(value);
        }

        public void RefreshRhythmPoint(int value, int maxValue) {
            if(value > maxValue) {
                value = maxValue;
            }

            if(!IsActivate) {
                valueRhythm = value;
                return;
            }

            rhythmPoint.text = Ext.String.StringExtension.ToCommaSeparatedStringI(value);
        }

        /// <summary>
        /// isRemaining toggles the remaining-time panel together with the count.
        /// </summary>
        public void RefreshHeadphone(int value, int maxValue, bool isRemaining) {
            if(value > maxValue) {
                value = maxValue;
            }

            if(!IsActivate) {
                valueHeadphone = value;
                this.isRemaining = isRemaining;
                return;
            }

            headphone.text = Ext.String.StringExtension.ToCommaSeparatedStringI(value);
            remainingTimeBase.gameObject.SetActive(isRemaining);
        }

        public void RefreshFenmevanCoin(int value, int maxValue) {
            if(value > maxValue) {
                value = maxValue;
            }

            if(!IsActivate) {
                valueFenmevanCoin = value;
                return;
            }

            fenmevanCoin.text = Ext.String.StringExtension.ToCommaSeparatedStringI(value);
        }

        /// <summary>
        /// Only minute and second are shown, two digits each: 1:05:09 becomes 05:09 and the hour is
        /// dropped.
        /// </summary>
        public void RefreshRemainingTime(DateTime dateTime) {
            if(!IsActivate) {
                strRemain = "" + string.Format("{0:D2}:{1:D2}", dateTime.Minute, dateTime.Second);
                return;
            }

            remainingTime.text = "" + string.Format("{0:D2}:{1:D2}", dateTime.Minute, dateTime.Second);
        }

        /// <summary>
        /// Clamps the count to 99999, plays the count clip and polls a Wait handler until the clip
        /// stops playing. That handler is then stopped, the new number written and the minus clip
        /// played under a second handler, whose end runs callback if one is given. The text is
        /// written directly, bypassing the pending fields, even when the view is inactive.
        /// </summary>
        public void PlayConsumeTicket(int headphoneCount, Action callback) {
            if(headphoneCount > 99999) {
                headphoneCount = 99999;
            }


            headphoneAnim.SelectedIndex = ANIM_COUNT;
            headphoneAnim.Ani.ForcePlay();
            Wait.ActiveWithProgress(100000000, true, h => {
                if(!headphoneAnim.Ani.isPlaying) {
                    Wait.Stop(h);
                    headphone.text = Ext.String.StringExtension.ToCommaSeparatedStringI(headphoneCount); // 숫자 바뀜
                    headphoneAnim.SelectedIndex = ANIM_MINUS;
                    headphoneAnim.Ani.ForcePlay();
                    Wait.ActiveWithProgress(100000000, true, h2 => {
                        if(!headphoneAnim.Ani.isPlaying) {
                            Wait.Stop(h2);

                            if(callback != null) {
                                callback();
                            }
                        }
                    });
                }
            });

        }
        #endregion

        #region Event
        
        /// <summary>
        /// Each click handler forwards the clicked object to the base DoEvent with its own EVENT
        /// value.
        /// </summary>
        public void OnInfo(GameObject go) {
            DoEvent(EVENT.Info, go);
        }

        public void OnDiamond(GameObject go) {
            DoEvent(EVENT.Diamond, go);
        }

        public void OnRhythmPoint(GameObject go) {
            DoEvent(EVENT.RhythmPoint, go);
        }

        public void OnHeadphone(GameObject go) {
            DoEvent(EVENT.Headphone, go);
        }

        public void OnFenmevanCoin(GameObject go) {
            DoEvent(EVENT.FenmevanCoin, go);
        }
        #endregion
        #endregion

        #region IWait
        /// <summary>
        /// Reports not done only while this object exists, is itself active and its emblem
        /// component is disabled. A destroyed or inactive view always counts as done.
        /// </summary>
        public bool IsDone {
            get {
                if(this && gameObject && gameObject.activeSelf) {

                    if(emblem.enabled == false) {
                        return false;
                    }
                }

                return true;
            }
        }
        #endregion
    }


    
}
