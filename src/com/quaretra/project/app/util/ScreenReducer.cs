using UnityEngine;

namespace com.quaretra.project.app.util
{
	/// <summary> Lowers the screen resolution for play on slow devices (Setting.Quality), and puts it back. </summary>
	public static class ScreenReducer
	{
		/// <summary> Height of the screen at each quality level (0 the lowest). </summary>
		static readonly int[] QUALITY_HEIGHTS = { 540, 720, 1080 };

		static int nativeWidth;
		static int nativeHeight;

		/// <summary> quality -1: the device's own resolution; else the height of that quality level (never above the device's). </summary>
		public static void ResetResolution(int quality)
		{
			if (nativeWidth == 0 || nativeHeight == 0)
			{
				nativeWidth = Screen.width;
				nativeHeight = Screen.height;
			}
			int height = nativeHeight;
			if (0 <= quality && 0 < nativeHeight)
			{
				height = Mathf.Min(nativeHeight, QUALITY_HEIGHTS[Mathf.Min(quality, QUALITY_HEIGHTS.Length - 1)]);
			}
			int width = (0 < nativeHeight) ? nativeWidth * height / nativeHeight : nativeWidth;
			if (Screen.width != width || Screen.height != height)
			{
				Screen.SetResolution(width, height, true);
			}
		}
	}
}
