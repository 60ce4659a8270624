/*
 * Wraps one sprite in a reference object; the sprite is fixed at construction and may be null.
 */
using UnityEngine;

namespace Ext.Unity3D.UI
{
	/////////////////////////////////////////////////////////////////////////////
	// SpriteCache: one sprite of a SpritesComponent
	/////////////////////////////////////////////////////////////////////////////
	public class SpriteCache
	{
		public readonly Sprite sprite;

		public SpriteCache(Sprite sprite)
		{
			this.sprite = sprite;
		}
	}
}
