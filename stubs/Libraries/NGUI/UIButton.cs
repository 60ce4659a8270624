// Replacement for NGUI 2.x's UIButton (third-party, with this project's CachedGameObject and PressColor): a button holding its
// enabled state and tinting its widget with the pressed colour. No input handling here.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public Color defaultColor = Color.white;
	public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1.0f);
	public bool isEnabled = true;

	public GameObject CachedGameObject
	{
		get { return gameObject; }
	}

	public void PressColor(bool isPressed)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (null != widget)
		{
			widget.color = isPressed ? pressed : defaultColor;
		}
	}
}
