/*
 * Fills a pair of RankingItem views, the higher entry on the left and the lower on the right, from
 * Params. It then queues a coroutine that keeps OK disabled and the back button locked until the
 * anim clip stops playing. The coroutine stops early, leaving both locks set, if the popup object
 * has been destroyed.
 */
using System.Collections;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.sub;
using UnityEngine;

namespace com.quaretra.project.app.view.popup
{
    public class LeagueRankingReversalPopup : Popup
    {
        [SerializeField] AnimationClips anim = null;
        [SerializeField] RankingItem highItem = null;
        [SerializeField] RankingItem lowItem = null;

        public class Params : Popup.Params
        {
            public RankingItem.Params highItemParams;
            public RankingItem.Params lowItemParams;
        }

        

        protected override void OnBuild()
        {
            base.OnBuild();

            Params args = (Params)paramBuffer;

            // 왼쪽 표기
            highItem.Refresh(args.highItemParams);

            // 오른쪽 표기
            lowItem.Refresh(args.lowItemParams);

            CoroutineTaskManager.AddTask(OnTask(new CancellableSignal(() => this == null, null, 1)));
        }

        private IEnumerator OnTask(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            // ok버튼막기
            BtnOkEnable = false;
            paramBuffer.backBtnLock = true;

            // Checks once per frame at frame end; the first isPlaying check comes after at least
            // one frame.
            do
            {
                yield return wfef;
                if (CancellableSignal.IsCanceled(signal))
                    yield break;
            }
            while (anim.Ani.isPlaying);

            // ok버튼허용
            BtnOkEnable = true;
            paramBuffer.backBtnLock = false;
        }
    }
}
