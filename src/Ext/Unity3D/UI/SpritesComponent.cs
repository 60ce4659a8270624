/*
 * Picks sprites from a serialized array by index or by name, returning null when none matches, and
 * hands out one SpriteCache per index, built on first request.
 */
using UnityEngine;

namespace Ext.Unity3D.UI
{
	/////////////////////////////////////////////////////////////////////////////
	// SpritesComponent: a list of sprites picked by index or name
	/////////////////////////////////////////////////////////////////////////////
	public class SpritesComponent : MonoBehaviour
	{
		[SerializeField] Sprite[] sprites;

		SpriteCache[] caches;

		// a missing sprite is blank (null)
		public Sprite GetSprite(int index)
		{
			return null != sprites && 0 <= index && index < sprites.Length ? sprites[index] : null;
		}

		public Sprite GetSprite(string name)
		{
			if (null != sprites)
			{
				foreach (var sprite in sprites)
				{
					if (sprite && sprite.name == name)
						return sprite;
				}
			}
			return null;
		}

		public SpriteCache GetSpriteCache(int index)
		{
			if (null == caches)
				caches = new SpriteCache[null != sprites ? sprites.Length : 0];

			if (index < 0 || caches.Length <= index)
				return new SpriteCache(null);

			if (null == caches[index])
				caches[index] = new SpriteCache(sprites[index]);
			return caches[index];
		}
	}
}
