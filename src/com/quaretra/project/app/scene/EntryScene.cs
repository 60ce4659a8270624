/*
 * Runs the intro: keeps the device awake, turns off the back button, and moves through Ready,
 * Play, Wait and Complete before opening Title. Each state adds a state task that polls its exit
 * condition. Ready waits 0.3 s for video setup, and Play lasts up to 7 s or until the view stops
 * playing. Wait starts the title background video and holds until emblems are loaded and the
 * network is done. Emblem building starts when the logo event fires, and is given a condition that
 * becomes true once the scene is no longer open.
 */
using com.quaretra.project.app.control.based;
using UnityEngine;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.client.model.type;
using com.quaretra.project.app.util;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.main;

namespace com.quaretra.project.app.scene
{
    /// <summary>
    /// 인트로 씬
    /// </summary>
    public class EntryScene : Scene
    {
        public enum STATE
        {
            None = 0,
            Ready,
            Play,
            Wait,
            Complete,
        }

        EntryView sceneView;
        float readyStart = 0;
        float timeOutStart = 0;
        float readyWaitDelay = 0.3f;           // READY (비디오초기화시간)
        float timeOutDelay = 7.0f;             // PLAY (영상시간)

        public EntryScene()
        {
        }

        protected override void OnOpen()
        {
            // 슬립타임 차단
            SleepTimeoutWrapper.SetNeverSleep();

            // 뒤로가기 버튼 비활성화
            SceneControl.IsEnableBackButton = false;

            // 트래킹 인트로 시작
            TrackingControl.FirstTimeExperience("Entry");

            // 비디오 재생
            sceneView = (EntryView)SceneViewComponent;

            // 로고 출력 완료
            sceneView.BindEvent<EntryView.EVENT>(EntryView.EVENT.DoneFenmevan, (int evt, object go) =>
            {
                // Ties emblem building to the scene's lifetime through a condition on IsOpened.
                EmblemInfo.BuildEmblemsRuntime(new Ext.Async.CancellableSignal(() => (!IsOpened), null, 1));
            });

            SetStateReady();
        }

        protected override void OnClose()
        {
            // 뷰컨트롤 null
            sceneView = null;

            SceneControl.IsUpdateGC = true;

        }

        #region State

        private void SetStateReady()
        {
            SetState(STATE.Ready);

            // The delay is reset each time the state is entered.
            readyWaitDelay = 0.3f;
            readyStart = Time.time;

            // Moves on once the elapsed time reaches the delay. For example, with a start at 10.0,
            // the task moves on at 10.3 or later.
            AddStateTask(() =>
            {
                float delta = (Time.time - readyStart);
                if (delta >= readyWaitDelay) SetStatePlay();
            });
        }

        private void SetStatePlay()
        {
            SetState(STATE.Play);

            timeOutDelay = 7.0f;
            timeOutStart = Time.time;

            sceneView.Play = true;

            AddStateTask(() =>
            {
                float delta = (Time.time - timeOutStart);
                // Leaves Play at the timeout, or earlier if the view reports that playback has
                // stopped.
                if (delta >= timeOutDelay || !sceneView.Play) SetStateWait();
            });
        }

        private void SetStateWait()
        {
            SetState(STATE.Wait);

            // 배경동영상
            ViewControl.MOVIE_TYPE movieType = ViewControl.GetMovieType(SceneControl.SCENE_TYPE.Title);
            BackgroundVideo.Open((int)movieType, true);

            // Main Background Hide
            sceneView.Background.enabled = false;

            AddStateTask(() =>
            {
                if (IsAllCompleted) SetStateComplete();
            });
        }

        private void SetStateComplete()
        {
            SetState(STATE.Complete);

            // 다음 씬으로
            SetStateOpenScene(SceneControl.SCENE_TYPE.Title);
        }
        #endregion

        // 인트로가 끝났는지 체크
        private bool IsAllCompleted
        {
            get {
                    // Both the emblems and the network must be finished before Title opens.
                    return (EmblemInfo.IsLoaded && NetworkControl.IsDone);
            }
        }

    }
}
