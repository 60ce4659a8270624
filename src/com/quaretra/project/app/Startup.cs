using UnityEngine;
using UnityEngine.EventSystems;
using com.quaretra.project.app.control;

namespace com.quaretra.project.app
{
	/// <summary>
	/// Boot component on the root "Game" of the first scene: opens the system, starts the Entry scene,
	/// runs the system every frame and hands on pause / resume.
	/// </summary>
	public class Startup : MonoBehaviour
	{
		#region Drag threshold
		/// <summary> Drag threshold in pixels: default, and wide for the music lists that scroll sideways. </summary>
		public const int DragThresholdDefault = 5;
		public const int DragThresholdWide = 20;
		#endregion

		[SerializeField] private UICamera mainUICamera;
		[SerializeField] private EventSystem eventSystem;

		public static Startup Instance { get; private set; }

		public UICamera MainUICamera { get { return mainUICamera; } }

		public void SetDragThreshold(bool wide)
		{
			eventSystem.pixelDragThreshold = wide ? DragThresholdWide : DragThresholdDefault;
		}

		#region MonoBehaviour
		private void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			EventSystem.current = eventSystem;
			SystemControl.Open();
		}

		private void Start()
		{
			SystemControl.Start(SceneControl.SCENE_TYPE.Entry);
		}

		private void Update()
		{
			SystemControl.Update();
		}

		private void OnApplicationPause(bool paused)
		{
			if (paused)
				SystemControl.AppSuspend();
			else
				SystemControl.AppResume();
		}

		private void OnDestroy()
		{
			SystemControl.Close();
			Instance = null;
		}
		#endregion
	}
}
