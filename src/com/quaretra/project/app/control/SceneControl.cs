using System;
using System.Collections.Generic;

using UnityEngine;

using Ext.Event;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;

using com.quaretra.project.app.control.based;
using com.quaretra.project.app.scene;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.client;

using Webview;

namespace com.quaretra.project.app.control
{
	/// <summary>
	/// 씬 제어.
	/// </summary>
	public static class SceneControl
	{

		#region Enum
		/// <summary> 씬 타입 </summary>
		public enum SCENE_TYPE
		{
			/// <summary> 없음 </summary>
			None,
			/// <summary> 앱 초기화 </summary>
			Entry,
			/// <summary> 타이틀 </summary>
			Title,
			/// <summary> 로비 </summary>
			Lobby,
			/// <summary> 인벤토리 </summary>
			Inventory,
			/// <summary> 카드북 </summary>
			CardBook,
			/// <summary> 도움말 </summary>
			Help,
			/// <summary> 곡 선택 </summary>
			SelectMusic,
			/// <summary> 별 선택 </summary>
			SelectMusicStar,
			/// <summary> 인게임 로딩 </summary>
			IngameLoading,
			/// <summary> 인게임 </summary>
			Ingame,
			/// <summary> 게임 결과 </summary>
			Result,
		}
		#endregion

		#region Delegate
		/// <summary>씬 변경 콜백 델리게이트 </summary>
		public delegate void OnOpenComplete();
		/// <summary>씬 변경 중 콜백 델리게이트 </summary>
		public delegate void OnOpenChanging();
		#endregion

		#region Callback
		/// <summary>비/동기 오픈 완료 콜백 </summary>
		public static OnOpenCompleteListener CompleteListener = null;
		/// <summary>비/동기 오픈 완료 콜백 델리게이트 </summary>
		public delegate void OnOpenCompleteListener();
		/// <summary>비/동기 오픈 스타트 콜백 </summary>
		public static OnOpenChangingListener ChangingListener = null;
		/// <summary>비/동기 오픈 스타트 콜백 델리게이트 </summary>
		public delegate void OnOpenChangingListener();
		#endregion

		#region Script
		private const string CLASSNAME = "SceneControl";
		/// <summary>Action lock</summary>
		public const int SCREEN_LOCK = 7775;

		/// <see cref="SceneName"/>
		public static readonly string[] SceneName = 
		{
			"Game",
			"EntryScene",
			"TitleScene",
			"LobbyScene",
			"InventoryScene",
			"CardBookScene",
			"HelpScene",
			"SelectMusicScene",
			"SelectMusicStarScene",
			"IngameLoadingScene",
			"IngameScene",
			"ResultScene",
		};

		//씬에 대한 팩토리 함수
		private delegate Scene FactoryFunc();
		/// <summary>
		/// Every SCENE_TYPE that can be opened needs an entry here because Update indexes this map
		/// directly. None has no entry.
		/// </summary>
		private static Dictionary<SCENE_TYPE, FactoryFunc> SingleFactory = new Dictionary<SCENE_TYPE, FactoryFunc>()
		{
			{ SCENE_TYPE.Entry, () => { return new EntryScene(); } },
			{ SCENE_TYPE.Title, () => { return new TitleScene(); } },
			{ SCENE_TYPE.Lobby, () => { return new LobbyScene(); } },
			{ SCENE_TYPE.Inventory, () => { return new InventoryScene(); } },
			{ SCENE_TYPE.CardBook, () => { return new CardBookScene(); } },
			{ SCENE_TYPE.Help, () => { return new HelpScene(); } },
			{ SCENE_TYPE.SelectMusic, () => { return new SelectMusicScene(); } },
			{ SCENE_TYPE.SelectMusicStar, () => { return new SelectMusicStarScene(); } },
			{ SCENE_TYPE.IngameLoading, () => { return new IngameLoadingScene(); } },
			{ SCENE_TYPE.Ingame, () => { return new IngameScene(); } },
			{ SCENE_TYPE.Result, () => { return new ResultScene(); } },
		};

		/// <summary> 여부 </summary>
		public static bool IsOpened
		{ 
			get; private set;
		}

		//%FUNC: Open
		/// <summary> 오픈 </summary>
		public static void Open()
		{
			// Close runs first so reopening starts from a reset state. Back is enabled after
			// ClearValues, which does not touch it.
			Close();
			IsOpened = true;

			ClearValues();
			IsEnableBackButton = true;
		}

		//%FUNC: Close
		/// <summary> 클로즈 </summary>
		public static void Close()
		{
			// 예약된 씬 로드(#15128)에 대한 처리. OpenScene 호출 시마다 세대(Generation)을 증가시킨다.
			Generation++;

			if (IsOpened)
			{
				IsOpened = false;

				// The cast uses Unity's object truth test, so an already destroyed object is not
				// destroyed again.
				if((bool)SceneObject) { UnityEngine.Object.Destroy(SceneObject); }
				PrevSceneId = SceneId = SCENE_TYPE.None;
				SceneObject = null;
				if(SceneInstance != null) { SceneInstance.Close(); SceneInstance = null; }

				ClearValues();
			}
		}

		private static void ClearValues()
		{
			IsUpdateGC = true;
			IsSceneChanging = false;
			HideCount = 0;
			Callback = null;
			ChangingCallback = null;
			AsyncManager = null;
			AsyncManagerNext = null;
			ChangingListener = null;
			CompleteListener = null;
			IsUpdateGC_ = false;

			IsSuspended = false;
			IsResumeStart = false;
		}

		/// <summary> 세대(Generation) </summary>
		public static int Generation
		{
			get;
			private set;
		}
		#endregion

		#region Scene
		/// <summary> 이전 씬 아이디 </summary>
		public static SCENE_TYPE PrevSceneId
		{
			get; private set;
		}
		/// <summary> 현재 씬 아이디 </summary>
		public static SCENE_TYPE SceneId
		{
			get; private set;
		}
		/// <summary> 씬 오브젝트 </summary>
		public static GameObject SceneObject
		{
			get; private set;
		}
		/// <summary> 씬 컨트롤 인스턴스 </summary>
		public static Scene SceneInstance
		{
			get; private set;
		}
		/// <summary> 씬 변경 완료 콜백 </summary>
		public static OnOpenComplete Callback
		{
			get; private set;
		}
		/// <summary> 씬 변경 중 콜백 </summary>
		public static OnOpenChanging ChangingCallback
		{
			get; private set;
		}
		/// <summary> 씬 변경 처리 </summary>
		public static AsyncOperation AsyncManager
		{
			get; private set;
		}
		/// <summary> 다음 씬 처리 </summary>
		public static AsyncOperation AsyncManagerNext
		{
			get; private set;
		}
		/// <summary> 씬 변경 중 여부 </summary>
		public static bool IsSceneChanging
		{
			get; private set;
		}
		public static bool IsUpdateGC
		{
			get { return IsUpdateGC_; }
			set { IsUpdateGC_ = value; }
		}
		private static bool IsUpdateGC_ = false;
		
		public class WaitData
		{
			public SCENE_TYPE SceneId;
			public OnOpenComplete Callback;
			public OnOpenChanging Changing;

			public WaitData(SCENE_TYPE sceneId, OnOpenComplete callback, OnOpenChanging changing)
			{
				SceneId = sceneId; Callback = callback; Changing = changing;
			}
		}
		private static WaitData WaitScene = null;
		/// <summary>
		/// Only one request can wait. A further request while WaitScene is set is logged and
		/// dropped, so the first queued scene wins.
		/// </summary>
		private static void OpenSceneWait(SCENE_TYPE sceneId, OnOpenComplete callback = null, OnOpenChanging changing = null)
		{
			if(WaitScene != null)
			{
				UnityEngine.Debug.LogError(@"OPEN_SCENE_DUPLICATED_EXCEPTION#1:" + sceneId + @", WAIT:" + WaitScene.SceneId + @", CURRENT:" + SceneId);
			}
			else { WaitScene = new WaitData(sceneId, callback, changing); }

		}




		//%FUNC: OpenScene
		/// <summary> 씬 오픈 </summary>
		/// <param name = "sceneId">씬 아이디</param>
		/// <param name = "callback">씬 변경 완료 콜백</param>
		/// <param name = "changing">씬 변경 중 콜백</param>
		public static void OpenScene(SCENE_TYPE sceneId, OnOpenComplete callback = null, OnOpenChanging changing = null)
		{
			// 씬이 로딩을 시작할 때마다 세대를 갱신. (#15128)
			Generation++;

			// While either stage of a load is still running, the request is parked in WaitScene
			// and replayed by Update after the current load completes. Generation has already been
			// bumped for it.
			if (AsyncManagerNext != null)
			{
				OpenSceneWait(sceneId, callback, changing);
				return;
			}

			if (AsyncManager != null)
			{
				OpenSceneWait(sceneId, callback, changing);
				return;
			}

			// With no load running, a WaitScene that is still pending makes this request drop
			// instead of replacing it.
			if (WaitScene != null)
			{
				UnityEngine.Debug.LogError(@"OPEN_SCENE_DUPLICATED_EXCEPTION#2:" + sceneId + @", WAIT:" + WaitScene.SceneId + @", CURRENT:" + SceneId);
				return;
			}

			// PrevSceneId only moves on a real change, so reopening the same scene keeps the
			// earlier previous id.
			if (sceneId != SceneId) { PrevSceneId = SceneId; }
			SceneId = sceneId;

			// A null SceneObject is what makes Update poll the loads.
			SceneObject = null;
			if(SceneInstance != null) { SceneInstance.Close(); SceneInstance = null; }

			Callback = callback;
			ChangingCallback = changing;
			IsSceneChanging = true;
			// Loading happens in two stages. The intermediate "NextScene" loads first, then
			// OnNextScene starts the target scene from Update.
			AsyncManagerNext = UnityExtension.LoadSceneAsync("NextScene", false);
		}

		private static void OnNextScene()
		{
			if(ChangingCallback != null) { ChangingCallback(); }
			ChangingCallback = null;
			if(ChangingListener != null) { ChangingListener(); }

			PlayerPrefs.Save();

			WWWFile.RemoveUnusedRamCacheAll();

			CheckDragThreshold();

			// SceneName is indexed by the SCENE_TYPE value, so its order must match the enum. For
			// example, Lobby is 3 and maps to "LobbyScene".
			AsyncManager = UnityExtension.LoadSceneAsync(SceneName[(int)SceneId], false);
		}

		/// <summary>
		/// Entering either select scene turns the drag threshold on, and leaving one turns it off.
		/// Other moves leave it unchanged.
		/// </summary>
		static void CheckDragThreshold()
		{
			// 곡 선택 혹은 별 선택으로 이동하는 경우 threshold 를 조정한다.
			if(SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusic || SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusicStar)
			{
				Startup.Instance.SetDragThreshold(true);
			}
			else if(SceneControl.PrevSceneId == SceneControl.SCENE_TYPE.SelectMusic || SceneControl.PrevSceneId == SceneControl.SCENE_TYPE.SelectMusicStar)
			{
				Startup.Instance.SetDragThreshold(false);
			}
		}

		// %FUNC: Update
		/// <summary> 업데이트 </summary>
		public static void Update()
		{
			if (SceneObject == null)
			{
				if(AsyncManagerNext != null)
				{
					if (AsyncManagerNext.isDone)
					{
						AsyncManagerNext = null;
						OnNextScene();
						UnityExtension.UnloadUnusedAndGC();
					}
					// While the intermediate scene loads, the rest of Update is skipped: resume,
					// callbacks and the scene update.
					return;
				}
				else if (AsyncManager != null && AsyncManager.isDone)
				{
					// The loaded scene's root object must have the scene's name. Until it is
					// found, SceneObject stays null and the lookup repeats next frame.
					SceneObject = GameObject.Find(SceneName[(int)SceneId]);
					if (SceneObject != null)
					{
						//카메라를 모두 제거하고. - 출력 영역을 2개를 가지지 않는다. 미리 제거 하는게 건강.
						var camera = SceneObject.GetComponentsInChildren<Camera>();
						// Cameras in the loaded scene are destroyed so only the shared cameras
						// render it.
						foreach (var cam in camera)
						{
							if (cam != null && cam.gameObject != null)
							{
								UnityEngine.Object.Destroy(cam.gameObject);
							}
						}

						//Hide 일 경우
						if(0 < HideCount)
						{
							// A scene that arrives while HideCount is positive starts hidden, like
							// the one it replaced.
							SceneObject.transform.HideTransform();
						}

						var mono = SceneObject.GetComponent<MainView>();
						var view = SceneObject.GetComponent<SceneView>();
						//메인 뷰
						if (mono != null)
						{
							// Scenes with a MainView render through the main UI camera. All others
							// render through the 2D system camera, and their canvases are
							// retargeted to it.
							Ext.Unity3D._2DSystem.Camera.enabled = false;
							Startup.Instance.MainUICamera.cachedCamera.enabled = true;
						}
						//2D 시스템 OpenGL UGUI 등
						else
						{
							Ext.Unity3D._2DSystem.Camera.enabled = true;

							Startup.Instance.MainUICamera.cachedCamera.enabled = false;
							if (view != null && view.Canvases != null)
							{
								foreach (var canvas in view.Canvases)
								{
									canvas.renderMode = RenderMode.ScreenSpaceCamera;
									canvas.worldCamera = Ext.Unity3D._2DSystem.Camera;

									var scaler = canvas.GetComponent<UnityEngine.UI.CanvasScaler>();
									if (scaler)
									{
										scaler.screenMatchMode = UnityEngine.UI.CanvasScaler.ScreenMatchMode.Expand;
									}
								}
							}
						}

						SceneInstance = SingleFactory[SceneId].Invoke();
						SceneInstance.Open(mono, view);

						TopViewControl.Instance.UpdateScene(SceneId);
					}
				}
			}

			// AppResume only sets a flag, and the scene resumes here on the next Update. While
			// suspended, loading still advances, but completion callbacks and scene updates wait.
			if(IsResumeStart)
			{
				IsSuspended = false;
				IsResumeStart = false;
				if(SceneInstance != null)
				{
					SceneInstance.AppResume();
				}
			}
			else if(IsSuspended) { return; }
			bool waitSceneCheck = false;
			if (AsyncManager != null && AsyncManager.isDone)
			{
				waitSceneCheck = true;
				// Callback fires once and is cleared. CompleteListener stays registered until
				// ClearValues.
				if (Callback != null) { Callback(); }
				Callback = null;
				if (CompleteListener != null) { CompleteListener(); }
				AsyncManager = null;
				
				IsSceneChanging = false;
			}

			if (SceneInstance != null)
			{
				SceneInstance.Update();
			}
			
			//대기 처리
			if(waitSceneCheck && WaitScene != null)
			{
				// WaitScene is cleared before the call because OpenScene refuses to start while it
				// is set.
				var NEXT = WaitScene; WaitScene = null;
				OpenScene(NEXT.SceneId, NEXT.Callback, NEXT.Changing);
			}
		}
		#endregion

		#region Scene게임 오브젝트 Hide Show
		/// <summary> 숨김 여부 </summary>
		public static bool IsHideScene
		{ 
			get { return (0 < HideCount); }
		}

		/// <summary> 숨김 카운트 </summary>
		public static int HideCount
		{ 
			get; private set;
		}

		//%FUNC: HideScene
		/// <summary> 씬 숨김 처리 </summary>
		/// <remarks> 씬 숨김을 사용하면 씬 변경 시에 꼭 ShowScene을 호출해 줘야 한다. </remarks>
		public static void HideScene()
		{
			// Hides nest. Only the first call hides, and the scene reappears only after as many
			// ShowScene calls, e.g. two HideScene need two ShowScene.
			HideCount++;
			if(HideCount == 1)
			{
				if(SceneObject) { SceneObject.transform.HideTransform(); }
				TopViewControl.Instance.HideSceneLayout();
			}
		}

		//%FUNC: ShowScene
		/// <summary> 씬 숨기기 풀기 </summary>
		public static void ShowScene()
		{
			if(0 < HideCount) { HideCount--; }
			// Keeps extra ShowScene calls from driving the count below zero.
			if(0 > HideCount) { HideCount = 0; }
			if (HideCount == 0)
			{
				if (SceneObject && SceneObject.transform)
				{
					SceneObject.transform.ShowTransform();
					BroadcastTunnel<int, bool>.Notify(SCREEN_LOCK, false); //#49314
				}

				TopViewControl.Instance.ShowSceneLayout();
			}
		}
		#endregion

		#region Input
		/// <summary> 중지 여부 </summary>
		public static bool IsSuspended { get; private set; }

		public static bool IsResumeStart { get; private set; }
		/// <summary> 뒤로가기 버튼 허가 </summary>
		public static bool IsEnableBackButton { get; set; }
		/// <summary> 뒤로가기 처리 </summary>
		public static void Back()
		{
			Webview.WebviewRoot wRoot = WebviewManager.GetRoot();
			// An open web view consumes the back press even when IsEnableBackButton is false.
			if (wRoot != null && wRoot.IsShow)
			{
				if (wRoot.CanGoBack)
				{
					wRoot.Back();
				}
				else
				{
					wRoot.Hide();
				}
				return;
			}

			if (IsEnableBackButton == false)
				return;

			// Back is ignored while a wait, fade or loading indicator is active. A focused popup
			// takes it before the scene does.
			if (Wait.IsActive || Fade.IsActive || LoadingIndicator.IsActive) { return; }
			//팝업
			if(Popup.Focused) { Popup.Focused.OnBack(); }
			//씬
			else if(SceneInstance != null) { SceneInstance.Back(); }
		}
		//%FUNC: AppSuspend
		/// <summary> 앱 중지 </summary>
		public static void AppSuspend()
		{
			// Repeated suspends are ignored, so the scene gets AppSuspend once per suspension.
			if(IsSuspended) { return; }
			IsSuspended = true;
			if(SceneInstance != null) { SceneInstance.AppSuspend(); }
		}
		//%FUNC: AppResume
		/// <summary> 앱 재시작 </summary>
		public static void AppResume()
		{
			if(!IsSuspended) { return; }
			IsResumeStart = true;
		}
		#endregion


	}
}
