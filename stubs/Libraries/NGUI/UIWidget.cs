// Replacement for NGUI 2.x's UIWidget (third-party): base of the drawable widgets, holding colour and a changed flag. No rendering.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public bool isChanged;

	public float alpha
	{
		get { return color.a; }
		set
		{
			color.a = value;
			isChanged = true;
		}
	}

	public virtual void MakePixelPerfect()
	{
	}
}
