/*
 * Fills a league leader card popup from Params: profile face, nickname, either the score or a
 * no-record text, and the previous and next small card views. It then queues a coroutine through
 * CoroutineTaskManager that keeps OK disabled and the back button locked until the anim clip stops
 * playing. The coroutine is cancelled once the popup object is destroyed (the this == null check),
 * and it exits at that point without restoring the locks.
 */
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using System.Collections;
using com.quaretra.project.app.view.sub;
using Ext.String;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.popup
{
    public class LeagueLeaderCardPopup : Popup
    {
        [SerializeField] AnimationClips anim = null;      
        [SerializeField] Profile profile = null;
        [SerializeField] Text nickname = null;
        [SerializeField] Text score = null;
        [SerializeField] Text noRecord = null;
        [SerializeField] CardSmallView prevCard = null;
        [SerializeField] CardSmallView nextCard = null;

        public class Params : Popup.Params
        {
            public global::Ext.Unity3D.Cdn.WWWFile.DownloadPath profilePath;
            public string nickname;
            public int score;
            public string noRecord;
            public CardSmallView.Params prevCardParams;
            public CardSmallView.Params nextCardParams;
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            Params args = (Params)paramBuffer;
            profile.UpdateFace(args.profilePath);

            nickname.text = args.nickname;

            // A zero or negative score counts as no record, so only the noRecord text is shown.
            if (args.score <= 0)
            {
                score.gameObject.SetActive(false);
                noRecord.gameObject.SetActive(true);
                noRecord.text = args.noRecord;
            }
            else
            {
                score.gameObject.SetActive(true);
                noRecord.gameObject.SetActive(false);

                score.text = args.score.ToCommaSeparatedStringI(3);
            }

            prevCard.Refresh(args.prevCardParams);
            nextCard.Refresh(args.nextCardParams);

            // When set, colorCallback receives the OK button's box, its current color and 0.
            if (colorCallback != null)
            {
                colorCallback(btnOk.Box, btnOk.Box.color, 0);
            }

            // 애니메이션 기다려야함
            CoroutineTaskManager.AddTask(OnTask(new CancellableSignal(() => this == null, null, 1)));
        }

        /// <summary>
        /// The loop is do-while, so isPlaying is first read after at least one frame has ended, and
        /// then once per frame until it turns false.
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
