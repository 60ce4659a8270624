/*
 * Fills one album tile from Params: a cover from the CDN, a tinted fill, names in the font color,
 * stars and a clear mark.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	public class AlbumItemView : View
	{
		public class Params
		{
			public WWWFile.DownloadPath albumPath;
			public Color32 bgColor;
			public Color32 fontColor;
			public string musicName;
			public string groupName;
			public int starCount;
			public int difficult;
			public bool isCleared;
		}

		#region SerializeField
		[SerializeField] private RawImage album = null;
		[SerializeField] private UICache fill = null;
		[SerializeField] private Text musicName = null;
		[SerializeField] private Text groupName = null;
		[SerializeField] private UICache starBase = null;
		[SerializeField] private Image[] stars = null;
		[SerializeField] private SpritesComponent starSprites = null;
		[SerializeField] private GameObject clearMark = null;
		#endregion

		public UICache StarBase
		{
			get { return starBase; }
		}

		public void Refresh(Params p, bool isHideStars)
		{
			WWWManaged.SetCdnTexture(album, p.albumPath);

			// Fill is optional: with no UICache or no graphic the tint is skipped.
			if (fill && fill.graphic)
				fill.graphic.color = p.bgColor;

			musicName.text = p.musicName;
			musicName.color = p.fontColor;
			groupName.text = p.groupName;
			groupName.color = p.fontColor;

			// Hiding the base does not stop the star loop below, which runs all the same.
			starBase.gameObject.SetActive(!isHideStars);
			if (stars != null)
			{
				for (int i = 0; i < stars.Length; ++i)
				{
					// The first starCount stars show: with five stars and starCount 3, stars 0 to
					// 2 show and 3 and 4 hide. A count above the length shows all of them.
					stars[i].gameObject.SetActive(i < p.starCount);
					if (starSprites)
						stars[i].sprite = starSprites.GetSprite(p.difficult);
				}
			}

			clearMark.SetActive(p.isCleared);
		}
	}
}
