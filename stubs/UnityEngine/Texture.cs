// Stand-in for the Unity engine: Texture, Texture2D (a plain pixel buffer), Sprite and Material; nothing is rendered.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;
		int w, h;

		internal Texture2D() : this(2, 2)
		{
		}

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		public override int width
		{
			get { return w; }
			set { }
		}

		public override int height
		{
			get { return h; }
			set { }
		}

		void Resize(int width, int height)
		{
			w = width;
			h = height;
			pixels = new Color32[width * height];
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])pixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, w - 1);
			y = Mathf.Clamp(y, 0, h - 1);
			return pixels[y * w + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
		}

		/// <summary>
		/// Does nothing in this stub, where Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply()
		{
		}

		// Takes the size from a PNG or JPEG header (8x8 for other bytes) and leaves the pixels white; the image is not decoded.
		public bool LoadImage(byte[] data)
		{
			int width = 8, height = 8;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 8 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					int marker = data[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = (data[i + 5] << 8) | data[i + 6];
						width = (data[i + 7] << 8) | data[i + 8];
						break;
					}
					i += 2 + ((data[i + 2] << 8) | data[i + 3]);
				}
			}
			if (width <= 0 || height <= 0 || (long)width * height > 16 * 1024 * 1024) { width = 8; height = 8; }
			Resize(width, height);
			for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(255, 255, 255, 255);
			// Returns true even for bytes that are no image, where Unity returns false for data it
			// cannot load.
			return true;
		}
	}

	public sealed class Sprite : Object
	{
		// A blank sprite (a placeholder's) shows a blank 2x2 texture.
		internal Sprite()
		{
			texture = new Texture2D(2, 2);
			rect = new Rect(0f, 0f, 2f, 2f);
		}

		public Texture2D texture { get; private set; }

		public Rect rect { get; private set; }

		/// <summary>
		/// The pivot is ignored in this stub, unlike Unity, which keeps it on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			return sprite;
		}
	}

	public class Material : Object
	{
		internal Material()
		{
		}

		/// <summary>
		/// Only the color is copied in this stub, while Unity's copy constructor also takes the
		/// shader and the other properties.
		/// </summary>
		public Material(Material source)
		{
			color = source.color;
		}

		public Color color { get; set; } = Color.white;
	}
}
