/*
 * Shows the played song's album art with the album's own stars hidden, and uses this view's star
 * images and star animation instead. Refresh picks the animation clip for the earned star count (1
 * to 3) but keeps the animation object hidden until StartAnim activates and plays it. Every star
 * image gets the sprite chosen by the difficulty value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ext.Unity3D;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	public class ResultMusicView : View
	{
		public class Params
		{
			public AlbumItemView.Params musicParam = null;
			public int starCount;
			public int difficult;
		}

		#region InspectorVariables

		[SerializeField]
		private AlbumItemView album = null;

		[SerializeField]
		private UICache starAniBase = null;

		[SerializeField]
		private AnimationClips starAniClips = null;

		[SerializeField]
		private Image[] stars = null;

		[SerializeField]
		private SpritesComponent starSprites = null;
		#endregion InspectorVariables

		#region PublishVariables

		public UICache StarAniBase
		{
			get { return starAniBase; }
		}

		public int StarCount
		{
			// Number of star images in the layout, not the stars earned.
			get { return stars != null? stars.Length: 0; }
		}

		#endregion PublishVariables

		#region PublishMethods
		
		public void Refresh(Params p)
		{
			album.Refresh(p.musicParam, false);
			album.StarBase.gameObject.SetActive(false);

			starAniBase.gameObject.SetActive(false);
			// A star count outside 1 to 3 picks no clip, so whatever clip was set before stays in
			// place.
			switch(p.starCount)
			{
				case 1:	starAniBase.ChangeAnimByClip(starAniClips.AniClips[0]); break;
				case 2:	starAniBase.ChangeAnimByClip(starAniClips.AniClips[1]); break;
				case 3: starAniBase.ChangeAnimByClip(starAniClips.AniClips[2]); break;
			}

			for(int i = 0; i < stars.Length; ++i)
			{
				stars[i].sprite = starSprites.GetSprite(p.difficult);
			}
		}

		public void StartAnim(int starCount)
		{
			starAniBase.gameObject.SetActive(true);

			// Sample applies the animation's current pose immediately, so the first frame is
			// correct before the next animation update.
			starAniBase.animation.ForcePlay(true);
			starAniBase.animation.Sample();
		}

		/// <summary>
		/// Returns null for an index outside the stars array.
		/// </summary>
		public Transform GetStarTrans(int index)
		{
			if(index >= 0 && index < stars.Length)
			{
				return stars[index].transform;
			}
			return null;
		}
		#endregion PublishMethods
	}
}
