using UnityEngine;

namespace Ext.Unity3D
{
	/////////////////////////////////////////////////////////////////////////////
	// _2DSystem: the shared camera of the 2D (UI) layer
	/////////////////////////////////////////////////////////////////////////////
	public static class _2DSystem
	{
		static Camera camera;

		public static Camera Camera
		{
			get
			{
				if (!camera)
				{
					var go = new GameObject("2DSystemCamera");
					Object.DontDestroyOnLoad(go);
					camera = go.AddComponent<Camera>();
					camera.orthographic = true;
				}
				return camera;
			}
		}

		// fits the camera to a screen height in pixels; 0 means the current screen
		public static void Resize(int width, int height)
		{
			if (0 == height)
				height = Screen.height;

			Camera.orthographicSize = height * 0.5f;
		}
	}
}
