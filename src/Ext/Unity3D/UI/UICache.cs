using UnityEngine;
using UnityEngine.UI;

namespace Ext.Unity3D.UI
{
	/////////////////////////////////////////////////////////////////////////////
	// UICache: a UI object with its components looked up once
	/////////////////////////////////////////////////////////////////////////////
	public class UICache : MonoBehaviour
	{
		GameObject target;
		RectTransform cachedRectTransform;
		Graphic cachedGraphic;
		Image cachedSprite;
		Animation cachedAnimation;

		public new GameObject gameObject
		{
			get { return target ? target : base.gameObject; }
		}

		public new Transform transform
		{
			get { return gameObject.transform; }
		}

		// looked up on first use when Rebuild has not run
		public RectTransform rectTransform
		{
			get { return cachedRectTransform ? cachedRectTransform : (cachedRectTransform = gameObject.GetComponent<RectTransform>()); }
		}

		public Graphic graphic
		{
			get { return cachedGraphic ? cachedGraphic : (cachedGraphic = gameObject.GetComponent<Graphic>()); }
		}

		public Image sprite
		{
			get { return cachedSprite ? cachedSprite : (cachedSprite = gameObject.GetComponent<Image>()); }
		}

		// an object without clips gets an empty Animation, so isPlaying can always be asked
		public Animation animation
		{
			get
			{
				if (!cachedAnimation)
				{
					cachedAnimation = gameObject.GetComponent<Animation>();
					if (!cachedAnimation)
						cachedAnimation = gameObject.AddComponent<Animation>();
				}
				return cachedAnimation;
			}
		}

		public void Rebuild(GameObject go, bool visible)
		{
			target = go;
			cachedAnimation = null;
			Rebuild(visible);
		}

		public void Rebuild(bool visible)
		{
			GameObject go = gameObject;
			cachedRectTransform = go.GetComponent<RectTransform>();
			cachedGraphic = go.GetComponent<Graphic>();
			cachedSprite = go.GetComponent<Image>();
			go.SetActive(visible);
		}

		// show and play from the start, or stop and hide
		public void AnimationPlayAndShow(bool show, bool rewind = true)
		{
			if (show)
			{
				gameObject.SetActive(true);
				if (rewind)
					animation.ForcePlay();
				else
					animation.Play();
			}
			else
			{
				animation.ForceStop(rewind);
				gameObject.SetActive(false);
			}
		}

		public void ChangeAnimByClip(AnimationClip clip)
		{
			animation.clip = clip;
		}
	}
}
