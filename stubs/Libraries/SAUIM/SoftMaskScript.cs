// Replacement for RandomchaosLtd's SAUIM SoftMaskScript (third-party soft UI mask): holds the mask area and alpha mask. No rendering.
using UnityEngine;

namespace RandomchaosLtd.SAUIM
{
	public class SoftMaskScript : MonoBehaviour
	{
		public RectTransform MaskArea;
		public Texture2D AlphaMask;
	}
}
