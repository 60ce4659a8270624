// Stand-in for the Unity engine: Screen, SystemInfo and Input (touches and keys that the host feeds it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		/// <summary>
		/// The fullscreen argument is ignored in this stub, unlike Unity, which also switches the
		/// fullscreen mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType
		{
			// Always Desktop in this stub, whereas Unity reports the type of the device the game
			// runs on.
			get { return DeviceType.Desktop; }
		}

		public static string deviceModel
		{
			get { return "Headless"; }
		}

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}
	}

	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly Queue<Touch[]> nextFrames = new Queue<Touch[]>();
		static Touch[] touches = new Touch[0];

		/// <summary>
		/// Stored but never read in this stub, so a Tap gives one touch whatever its value.
		/// </summary>
		public static bool multiTouchEnabled { get; set; } = true;

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		// Host feed: the key reads as pressed down during the next frame.
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		// Host feed: a tap at that screen position: Began in the next frame, Ended in the one after, then none.
		public static void Tap(Vector2 position)
		{
			touches = new[] { new Touch { fingerId = 1, position = position, phase = TouchPhase.Began } };
			nextFrames.Clear();
			nextFrames.Enqueue(new[] { new Touch { fingerId = 1, position = position, phase = TouchPhase.Ended } });
			nextFrames.Enqueue(new Touch[0]);
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			if (nextFrames.Count > 0) touches = nextFrames.Dequeue();
		}

		internal static void Clear()
		{
			keysDown.Clear();
			nextFrames.Clear();
			touches = new Touch[0];
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32
	}
}
