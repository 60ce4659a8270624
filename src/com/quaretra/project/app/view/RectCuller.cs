using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.project.app.view
{
	// Holds the RectTransforms a scrolling popup culls; culling only saves drawing, and nothing is drawn here.
	public class RectCuller : MonoBehaviour
	{
		private readonly List<RectTransform> targets = new List<RectTransform>();

		public void Add(RectTransform target)
		{
			if (target != null)
				targets.Add(target);
		}
	}
}
