// Replacement for NGUI 2.x's UISprite (third-party): a widget showing one sprite of an atlas. No rendering.
public class UISprite : UIWidget
{
	public UIAtlas atlas;
	UIAtlas.Sprite mSprite;

	public UIAtlas.Sprite sprite
	{
		get { return mSprite; }
		set
		{
			mSprite = value;
			isChanged = true;
		}
	}
}
