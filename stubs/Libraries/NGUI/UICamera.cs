// Replacement for NGUI 2.x's UICamera (third-party, with this project's EnableProcessTouch/EnableProcessOthers): the UI event
// camera, holding its settings. No raycasts or input processing here.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static bool EnableProcessTouch = true;
	public static bool EnableProcessOthers = true;

	public bool allowMultiTouch = true;

	// The Camera next to it (NGUI requires one; added when the object has none).
	public Camera cachedCamera
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			return (null != cam) ? cam : gameObject.AddComponent<Camera>();
		}
	}
}
