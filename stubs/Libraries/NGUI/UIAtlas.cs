// Replacement for NGUI 2.x's UIAtlas (third-party): an atlas texture with its named sprite rects. No rendering.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer;
	}

	public Texture texture;
	public List<Sprite> spriteList = new List<Sprite>();

	// The sprite of that name, or null (with a warning, as NGUI does) when the atlas has none.
	// A blank atlas (its art missing: no sprites listed) holds every sprite asked for, with an empty rect.
	public Sprite GetSprite(string name)
	{
		if (0 == spriteList.Count)
		{
			return new Sprite { name = name };
		}
		foreach (Sprite s in spriteList)
		{
			if (s.name == name)
			{
				return s;
			}
		}
		Debug.LogWarning("UIAtlas " + this.name + ": no sprite named " + name);
		return null;
	}
}
