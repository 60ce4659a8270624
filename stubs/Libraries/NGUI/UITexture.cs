// Replacement for NGUI 2.x's UITexture (third-party): a widget showing a texture. No rendering.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
