using UnityEngine;

namespace Ext.Unity3D.UI
{
	/////////////////////////////////////////////////////////////////////////////
	// AnimationClips: an Animation and the clips it can switch between
	/////////////////////////////////////////////////////////////////////////////
	public class AnimationClips : MonoBehaviour
	{
		[SerializeField] Animation ani;
		[SerializeField] AnimationClip[] aniClips;

		public Animation Ani
		{
			get { return ani; }
		}

		public AnimationClip[] AniClips
		{
			get { return aniClips; }
		}

		// selects the clip the Animation plays next
		public int SelectedIndex
		{
			set
			{
				// A null clip array or an index outside it is ignored, so the Animation keeps the
				// clip it already had.
				if (null != aniClips && 0 <= value && value < aniClips.Length)
					ani.clip = aniClips[value];
			}
		}
	}
}
