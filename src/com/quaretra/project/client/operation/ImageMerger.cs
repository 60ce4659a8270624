using UnityEngine;

namespace com.quaretra.project.client.operation
{
	public static class ImageMerger
	{
		/// <summary> Copies a w x h block of src (from srcX, srcY; rows srcWidth long) into dst at x, y (rows dstWidth long). </summary>
		public static void SetPixels32_src32(Color32[] dst, int dstWidth, int x, int y, int w, int h, Color32[] src, int srcX, int srcY, int srcWidth)
		{
			for (int row = 0; row < h; ++row)
			{
				int d = (y + row) * dstWidth + x;
				int s = (srcY + row) * srcWidth + srcX;
				if (d < 0 || s < 0 || dst.Length < d + w || src.Length < s + w)
				{
					continue;
				}
				System.Array.Copy(src, s, dst, d, w);
			}
		}
	}
}
