/*
 * Fills a new-record popup with the player's profile, league class, album art, song name and
 * score, and colors it with one of two ColorRecord sets depending on whether the record is a world
 * record. OnRefresh then queues OnTask, which keeps the OK and back buttons locked while the anim
 * clip plays and unlocks them once it stops. The light icon is only shown for world records.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
    public class NewRecordPopup : Popup
    {
        public new class Params : Popup.Params
        {
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath profilePath;
            public string nickname;
            public int trophyIndex;
            public string className;
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath albumPath;
            public string musicName;
            public string score;
            public bool isWorldRecord;
        }

        /// <summary>
        /// Serializable so that the world-record and own-record color pairs can be set on the
        /// component as serialized fields.
        /// </summary>
        [System.Serializable]
        public class ColorRecord
        {
            public Color32 mainColor;
            public Color32 haloColor;
        }
        
        #region SerializeField
        [SerializeField] private UICache iconLight;
        [SerializeField] private AnimationClips anim;

        [SerializeField] private Profile profile;
        [SerializeField] private Text nickname;
        [SerializeField] private LeagueClassView leagueClass;
        [SerializeField] private Image halo;
        [SerializeField] private RawImage album;
        [SerializeField] private Text musicName;
        [SerializeField] private Text score;

        [SerializeField] private ColorRecord worldRecord;
        [SerializeField] private ColorRecord myRecord;
        #endregion
        
        protected override void OnRefresh()
        {
            base.OnRefresh();
            
            var p = (NewRecordPopup.Params)(paramBuffer);
            // Face comes from profilePath, the league class view is filled from trophyIndex and
            // className, and the album texture is loaded from albumPath.
            profile.UpdateFace(p.profilePath);
            
            // プロフィールアイコン
            nickname.text = p.nickname;

            leagueClass.Index = p.trophyIndex;
            leagueClass.UseLight = false;
            leagueClass.ClassName = p.className;
            leagueClass.ResetLeaguePosition();

            // 楽曲
            Ext.Unity3D.Cdn.WWWManaged.SetCdnTexture(album, p.albumPath, null, null, true, true);
            musicName.text = p.musicName;
            score.text = p.score;

            // Both branches set the same five colors, so switching between record types never
            // leaves a color from the other set.
            if (p.isWorldRecord) {
                iconLight.gameObject.SetActive(true);
                icon.color = worldRecord.mainColor;
                title.color = worldRecord.mainColor;
                score.color = worldRecord.mainColor;
                musicName.color = worldRecord.mainColor;
                halo.color = worldRecord.haloColor;
            }
            else {
                iconLight.gameObject.SetActive(false);
                icon.color = myRecord.mainColor;
                title.color = myRecord.mainColor;
                score.color = myRecord.mainColor;
                musicName.color = myRecord.mainColor;
                halo.color = myRecord.haloColor;
            }
            
            if (colorCallback != null)
            {
                // Passes the OK button box and its current color to colorCallback after the colors
                // above are applied.
                colorCallback(btnOk.Box, btnOk.Box.color, 0);
            }
            
            // 非同期にする場合は、CoroutineTaskManager.AddTask をつかうこと。
            CoroutineTaskManager.AddTask(OnTask(new CancellableSignal(() => this == null) ));
        }

        private IEnumerator OnTask(CancellableSignal signal)
        {
            var wfef = new WaitForEndOfFrame();

            BtnOkEnable = false;
            paramBuffer.backBtnLock = true;
            
            // The do-while waits at least one end of frame, even if the clip is not playing at
            // that point.
            do{
                yield return wfef;
                if (CancellableSignal.IsCanceled(signal))
                {
                    // When cancelled, the coroutine ends here and the unlocking lines after the
                    // loop do not run.
                    yield break;
                }
            }while(anim.Ani.isPlaying);

            BtnOkEnable = true;
            paramBuffer.backBtnLock = false;
        }
    }
}
