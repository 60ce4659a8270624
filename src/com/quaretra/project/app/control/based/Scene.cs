/*
 * Base class for a scene that binds to a main view and a scene view, routes their back, suspend,
 * resume and layout events to overridable hooks, and runs per-frame state work. Open binds the
 * view events and then calls OnOpen and OnLayout. Update calls OnUpdate, then the current state
 * tasks, then the multiple tasks. Close runs the pending state-close handlers, then OnClose, then
 * drops the views. Derived classes change state with SetState or SetStateOpenScene, and each
 * clears the state tasks and fires the detached close handlers once before moving on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using com.quaretra.project.app.scene;
using com.quaretra.project.app.view;


namespace com.quaretra.project.app.control.based
{
    //============================================================
    //
    // 씬의 구성을 갖춘 기본 템플릿입니다.
    //
    //============================================================

    public abstract class Scene
    {
        #region PROPERTY, INDEXER

        //============================================================

        public MainView MainViewComponent
        {
            get;
            private set;
        }


        public SceneView SceneViewComponent
        {
            get;
            private set;
        }


        /// <summary>
        /// 현재 씬 열림 상태 입니다.
        /// </summary>
        public bool IsOpened
        {
            get
            {
                // True while either view is held. Open with two null views leaves it false, and it
                // turns false after Close clears both.
                return null != SceneViewComponent || null != MainViewComponent;
            }
        }


        private bool isLocked;

        // 씬 이벤트 루틴에서 외부 상태 전이가 일어나지 않도록 씬 변환을 잠급니다.
        protected virtual bool IsLocked
        {
            get
            {
                // No code in this class sets isLocked. Derived classes can override this property
                // to make SetStateOpenScene ignore scene changes.
                return isLocked;
            }
        }


        private int state;
        /// <summary>
        /// 씬의 상태입니다.
        /// </summary>
        public int State
        {
            get
            {
                return state;
            }
        }


        /// <summary>
        /// One dictionary per instance, and the getter always returns this same object, so callers
        /// edit it in place.
        /// </summary>
        private Dictionary<string, string> Capabilities_ = new Dictionary<string, string>();

        public Dictionary<string, string> Capabilities
        {
            get
            {
                return Capabilities_;
            }
        }

        #endregion


        #region PUBLIC METHOD

        //============================================================

        public void Open(MainView mainView, SceneView sceneView)
        {
            // Main view events are registered by integer id and scene view events by SYSTEM_EVENT.
            // Both send back, suspend and resume to the same public methods, and only the scene
            // view supplies layout.
            MainViewComponent = mainView;
            if (null != MainViewComponent)
            {
                MainViewComponent.AddEvent((int)MAIN_VIEW_EVENT.Back, (evt, go) =>
                {
                    Back();
                });
                MainViewComponent.AddEvent((int)MAIN_VIEW_EVENT.AppSuspend, (evt, go) =>
                {
                    AppSuspend();
                });
                MainViewComponent.AddEvent((int)MAIN_VIEW_EVENT.AppResume, (evt, go) =>
                {
                    AppResume();
                });
            }

            SceneViewComponent = sceneView;
            if (null != SceneViewComponent)
            {
                SceneViewComponent.BindEvent(SYSTEM_EVENT.Layout, (evt, go) =>
                {
                    Layout();
                });
                SceneViewComponent.BindEvent(SYSTEM_EVENT.Back, (evt, go) =>
                {
                    Back();
                });
                SceneViewComponent.BindEvent(SYSTEM_EVENT.AppSuspend, (evt, go) =>
                {
                    AppSuspend();
                });
                SceneViewComponent.BindEvent(SYSTEM_EVENT.AppResume, (evt, go) =>
                {
                    AppResume();
                });
            }

            // OnOpen runs after both views are assigned and their events bound, and OnLayout
            // follows it immediately.
            OnOpen();
            OnLayout();
        }


        public void Close()
        {
            // Close handlers are detached before they run, so a handler that calls SetState or
            // Close again does not run them twice. Multiple tasks are cleared here and in no other
            // method.
            var closeFunctor = stateCloseFunctor;
            stateCloseFunctor = null;
            stateFunctor = null;
            multipleTasks = null;

            if (null != closeFunctor)
            {
                closeFunctor();
            }

            // OnClose still sees both views, which are cleared only after it returns.
            OnClose();

            MainViewComponent = null;
            SceneViewComponent = null;
        }


        public void Update()
        {
            // Each frame runs OnUpdate, then the state tasks, then the multiple tasks. A state
            // task that calls SetState clears the field, but the invocation list already started
            // still runs to its end.
            OnUpdate();

            if (null != stateFunctor)
            {
                stateFunctor();
            }
            if( null != multipleTasks)
            {
                multipleTasks();
            }
        }


        #region STATE METHOD

        //============================================================

        // 씬이 상태 변환을 할때
        private event Action stateFunctor;
        private event Action stateCloseFunctor;

        private event Action multipleTasks;


        /// <summary>
        /// 현재 씬의 상태를 변경하고 상태 종료 이벤트를 발생 시킵니다.
        /// 상태가 변경되면 내부 상태 이벤트는 리셋됩니다.
        /// </summary>
        /// <typeparam name="T">상태 타입</typeparam>
        /// <param name="state">상태 값</param>
        protected void SetState<T>(T state)
        {
            // GetHashCode turns the state into an int. For an int-based enum this is the member's
            // numeric value, so a member equal to 2 stores 2.
            this.state = state.GetHashCode();

            // The old state's tasks and close handlers are dropped before the close handlers run,
            // so tasks for the new state must be added after this call.
            var closeFunctor = stateCloseFunctor;
            stateCloseFunctor = null;
            stateFunctor = null;

            if (null != closeFunctor)
            {
                closeFunctor();
            }
        }


        protected void AddStateTask(Action task)
        {
            // Adding the same action twice makes it run twice per Update.
            stateFunctor += task;
        }

        protected void RemoveStateTask(Action task)
        {
            // Removes the last matching registration, and removing an action that is not
            // registered does nothing.
            stateFunctor -= task;
        }

        protected void ResetStateTask(Action task)
        {
            // Replaces every registered state task with this one, and passing null clears them.
            stateFunctor = task;
        }

        protected void ClearStateTask()
        {
            stateFunctor = null;
        }



        protected void AddStateCloseEvent(Action task)
        {
            // Handlers added here run once, on the next SetState, SetStateOpenScene or Close, and
            // are then dropped.
            stateCloseFunctor += task;
        }

        protected void RemoveStateCloseEvent(Action task)
        {
            stateCloseFunctor -= task;
        }

        protected void ResetStateCloseEvent(Action task)
        {
            stateCloseFunctor = task;
        }

        protected void ClearStateCloseEvent()
        {
            stateCloseFunctor = null;
        }


        public void SetStateOpenScene(SceneControl.SCENE_TYPE sceneType, SceneControl.OnOpenComplete callback = null, SceneControl.OnOpenChanging changing = null)
        {
            // While locked the scene change is ignored. LoadingIndicator.Complete is called when
            // LoadingIndicator.IsOne is true.
            if (true == IsLocked)
            {
                if (true == LoadingIndicator.IsOne)
                {
                    LoadingIndicator.Complete();
                }
                return;
            }

            // State is set to -1 before the close handlers run, so any handler reading State sees
            // -1.
            state = -1;

            var closeFunctor = stateCloseFunctor;
            stateCloseFunctor = null;
            stateFunctor = null;

            if (null != closeFunctor)
            {
                closeFunctor();
            }

            // Multiple tasks are not cleared on this path and keep running in Update until Close.
            SceneControl.OpenScene(sceneType, callback, changing);
        }

        #endregion

        protected void AddMultipleTask( Action task)
        {
            // Multiple tasks run after the state tasks in every Update and survive state changes.
            multipleTasks += task;
        }

        protected void RemoveMultipleTask( Action task)
        {
            multipleTasks -= task;
        }
        public void Layout()
        {
            // Reached from the scene view's layout event. Open also calls OnLayout once directly.
            OnLayout();
        }

        public void Back()
        {
            OnBack();
        }

        public void AppSuspend()
        {
            OnAppSuspend();
        }

        public void AppResume()
        {
            OnAppResume();
        }
        #endregion


        #region VIRTUAL METHOD

        //============================================================

        /// <summary>
        /// 씬이 열릴때 결과 함수입니다.
        /// </summary>
        protected virtual void OnOpen()
        {

        }


        /// <summary>
        /// 씬이 닫힐 때 호출됩니다.
        /// </summary>
        protected virtual void OnClose()
        {
        }


        /// <summary>
        /// 씬이 열리거나 레이아웃 이벤트가 발생하면 호출됩니다.
        /// </summary>
        protected virtual void OnLayout()
        {

        }


        /// <summary>
        /// 씬이 갱신될 때마다 상태 작업보다 먼저 호출됩니다.
        /// </summary>
        protected virtual void OnUpdate()
        {
        }


        protected virtual void OnBack()
        {
        }


        protected virtual void OnAppSuspend()
        {

        }


        protected virtual void OnAppResume()
        {

        }

        #endregion

    } // Scene

} // namespace com.quaretra.project.app.control.based
