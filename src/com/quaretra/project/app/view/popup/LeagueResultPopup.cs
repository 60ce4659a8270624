/*
 * Builds the end-of-league result popup: profile face, nickname, ordinal rank text and the current
 * league class. It then plays either the promotion or the demotion animation, chosen by isPromote,
 * and colors the rank text and arrow to match. Only the matching promote or degrade class view
 * receives the new trophy index, light flag and class name. After the clip is started, a coroutine
 * keeps OK disabled and the back button locked until the animation ends, and it stops early if the
 * popup is destroyed.
 */
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using System.Collections;
using com.quaretra.project.app.view.sub;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.popup
{
    public class LeagueResultPopup : Popup
    {
        /// <summary>
        /// Clip indices for AnimationClips.SelectedIndex, one for each direction.
        /// </summary>
        const int ANIM_PROMOTE = 0;
        const int ANIM_DEGRADE = 1;

        [SerializeField] AnimationClips anim = null;      
        [SerializeField] Profile profile = null;
        [SerializeField] Text nickname = null;
        [SerializeField] Text rank = null;
        [SerializeField] LeagueClassView current = null;
        [SerializeField] LeagueClassView promote = null;
        [SerializeField] LeagueClassView degrade = null;
        [SerializeField] Image arrow = null;
        [SerializeField] Color32 promoteColor;
        [SerializeField] Color32 degradeColor;
        public Color32 PromoteColor { get { return this.promoteColor; } set { this.promoteColor = value; } }
        public Color32 DegradeColor { get { return this.degradeColor; } set { this.degradeColor = value; } }

        public class Params : Popup.Params
        {
            public WWWFile.DownloadPath profilePath;
            public string nickname;
            public int rank;
            public bool isPromote;
            public int leagueTrophyIndex;
            public bool useLeagueTrophyLight;
            public string leagueClassName;
            public int updateTrophyIndex;
            public bool useUpdateTrophyLight;
            public string updateClassName;
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            Params args = (Params)paramBuffer;

            // 프로필
            profile.UpdateFace(args.profilePath);

            // 닉네임
            nickname.text = args.nickname;

            // 랭크
            switch (args.rank)
            {
                // Only ranks 1, 2 and 3 get their own suffix; every other value, including 0, uses
                // "th", for example 4 becomes "4th".
                case 1:
                    rank.text = string.Format("{0}st", args.rank);
                    break;
                case 2:
                    rank.text = string.Format("{0}nd", args.rank);
                    break;
                case 3:
                    rank.text = string.Format("{0}rd", args.rank);
                    break;
                default:
                    rank.text = string.Format("{0}th", args.rank);
                    break;
            }

            // 리그(베이지급, 1,2)
            current.Index = args.leagueTrophyIndex;
            // The current class view is always filled, whichever direction is chosen.
            current.UseLight = args.useLeagueTrophyLight;
            current.ClassName = args.leagueClassName;

            // 승급, 강등에 따른 모션이동
            if (args.isPromote)
            {
                // Only one of promote and degrade is filled; the other keeps whatever state it
                // already had.
                promote.Index = args.updateTrophyIndex;
                promote.UseLight = args.useUpdateTrophyLight;
                promote.ClassName = args.updateClassName;

                anim.SelectedIndex = ANIM_PROMOTE;
                // The clip is started here, before OnTask is queued, so OnTask's isPlaying loop
                // waits for this clip.
                anim.Ani.ForcePlay(true);

                // The rank text and arrow share the promotion color; the demotion branch below
                // uses degradeColor in the same way.
                rank.color = promoteColor;
                arrow.color = promoteColor;
            }
            else
            {
                degrade.Index = args.updateTrophyIndex;
                degrade.UseLight = args.useUpdateTrophyLight;
                degrade.ClassName = args.updateClassName;

                anim.SelectedIndex = ANIM_DEGRADE;
                anim.Ani.ForcePlay(true);

                rank.color = degradeColor;
                arrow.color = degradeColor;
            }

            // 애니메이션 기다려야함
            CoroutineTaskManager.AddTask(OnTask(new CancellableSignal(() => this == null, null, 1)));
        }

        /// <summary>
        /// Runs the same wait as the other league popups: it locks OK and back, polls isPlaying at
        /// each frame end, and unlocks when the clip is done.
        /// </summary>
        private IEnumerator  OnTask(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            BtnOkEnable = false;
            paramBuffer.backBtnLock = true;

            do
            {
                yield return wfef;
                if (CancellableSignal.IsCanceled(signal))
                    yield break;
            }
            while (anim.Ani.isPlaying);

            BtnOkEnable = true;    
            paramBuffer.backBtnLock = false;
        }
    }
}
