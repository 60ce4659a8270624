// Replacement for the NGUI position helper (third-party NGUI add-on): converts screen touch positions to NGUI local positions
// of a virtual screen of the size given to Setup, fitted inside the real screen and centred.
using UnityEngine;

public static class NGUIPosition
{
	static float width = 1136.0f;
	static float height = 640.0f;

	public static void Setup(float w, float h)
	{
		width = w;
		height = h;
	}

	public static Vector2 TouchPosToNGUILocalPos(Vector2 touchPos)
	{
		float scale = Mathf.Max(width / Screen.width, height / Screen.height);
		return new Vector2((touchPos.x - Screen.width * 0.5f) * scale, (touchPos.y - Screen.height * 0.5f) * scale);
	}
}
