using UnityEngine;

namespace Ext.Unity3D.UI
{
	/////////////////////////////////////////////////////////////////////////////
	// UIExtension: layout helpers
	/////////////////////////////////////////////////////////////////////////////
	public static class UIExtension
	{
		public struct CenterPositionAB
		{
			public float posA;
			public float posB;
		}

		// centre x positions of a and b side by side with gap between them, the pair centred on 0
		public static CenterPositionAB CalculateCenterLeftRight(this RectTransform a, RectTransform b, float gap)
		{
			float widthA = a.sizeDelta.x;
			float widthB = b.sizeDelta.x;
			float left = -(widthA + gap + widthB) * 0.5f;

			CenterPositionAB ret;
			ret.posA = left + widthA * 0.5f;
			ret.posB = left + widthA + gap + widthB * 0.5f;
			return ret;
		}
	}
}
