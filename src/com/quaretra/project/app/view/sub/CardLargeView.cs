/*
 * Displays a large card on top of the shared CardView base. OnRefresh loads emblem, theme-name,
 * artist-name and background textures from the CDN, and shows each one only when its load
 * succeeds. It then offsets those images from default positions captured from the layout and sizes
 * the photo for material or basic cards. When the params carry background frames, Update steps
 * through them on unscaled time, so the animation keeps running while Time.timeScale is zero. Hide
 * turns every extra layer off and stops that animation.
 */
namespace com.quaretra.project.app.view.sub
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	using Ext.Unity3D;
	using Ext.Unity3D.Cdn;
	using WWWFile = Ext.Unity3D.Cdn.WWWFile;

	public class CardLargeView : CardView
	{
		/// <summary>
		/// Adds CDN paths and position offsets to the base params; OnRefresh reads them from
		/// paramBuffer, and Dispose resets each to null or zero.
		/// </summary>
		public new class Params : CardView.Params
		{
			public WWWFile.DownloadPath	emblemPath;
			public WWWFile.DownloadPath	themePath;
			public WWWFile.DownloadPath	artistPath;
			public WWWFile.DownloadPath	backgroundPath;
			public List<WWWFile.DownloadPath> backgroundAnimPathList;
			/// <summary>
			/// Length of one full pass through backgroundAnimPathList: Update divides it by the
			/// frame count, so 2.0 with 4 frames shows each frame for 0.5 seconds.
			/// </summary>
			public double backgroundAnimTime;
			public Vector2 emblemPosition;
			public Vector2 namePosition;
			public Vector2 themePosition;

			public override void Dispose() {
				base.Dispose();
				emblemPath = null;
				themePath = null;
				artistPath = null;
				backgroundPath = null;
				backgroundAnimPathList = null;
				backgroundAnimTime = 0.0;
				emblemPosition = Vector2.zero;
				namePosition = Vector2.zero;
				themePosition = Vector2.zero;
			}
		}


		/// <summary>
		/// Photo sizeDelta for basic and material cards; the z component is dropped when assigned
		/// to the 2D size.
		/// </summary>
		private readonly Vector3 BasicSize = new Vector3(226, 318, 0);
		private readonly Vector3 MaterialSize = new Vector3(270, 360, 0);

		[SerializeField]
		protected Animator										selectEffect;
		[SerializeField]
		protected Animator										halo;
		[SerializeField]
		private	RawImage										emblem;
		[SerializeField]
		private	RawImage										themeName;
		[SerializeField]
		private	RawImage										artistName;
		[SerializeField]
		protected RawImage										background;
		[SerializeField]
		private	RawImage										backgroundAnim;
		[SerializeField]
		private bool											isBackgroundAnim;
		/// <summary>
		/// A zero value means "not captured yet": OnRefresh then reads the image's current anchored
		/// position as the default.
		/// </summary>
		[SerializeField]
		private Vector2											defaultEmblemPosition;
		[SerializeField]
		private Vector2											defaultNamePosition;
		[SerializeField]
		private Vector2											defaultThemePosition;
		
		/// <summary>
		/// animCurrentIndex counts steps without bound, animPrevIndex is the last frame index
		/// applied, and animCurrentTime is the time carried toward the next step.
		/// </summary>
		private	int												animPrevIndex;
		private	int												animCurrentIndex;
		private	double											animCurrentTime;


		public void ShowSelectEffect() {

            if (selectEffect && selectEffect.gameObject)
            {
                selectEffect.gameObject.SetActive(true);

                var p = (Params)paramBuffer;

                // Tiers 2, 3 and 4 each play their own animator state, and any other tier hides
                // the effect again; the halo is switched on for every tier.
                switch (paramBuffer.tier)
                {
                    case 2:
                        selectEffect.Play("card_select_effect_A");
                        break;
                    case 3:
                        selectEffect.Play("card_select_effect_S");
                        break;
                    case 4:
                        selectEffect.Play("card_select_effect_R");

                        // Only tier 4 also enables the child named "particle", which
                        // HideSelectEffect switches off.
                        var obj = UnityExtension.FindObject(selectEffect.gameObject, "particle");
                        if (obj != null)
                        {
                            obj.SetActive(true);
                        }

                        break;
                    default:
                        selectEffect.gameObject.SetActive(false);
                        break;
                }

                halo.gameObject.SetActive(true);
            }
		}

		public void HideSelectEffect() {

            if (selectEffect && selectEffect.gameObject) {
                selectEffect.gameObject.SetActive(false);
                var obj = UnityExtension.FindObject (selectEffect.gameObject, "particle");
                if(obj != null)
                    obj.SetActive(false);
            }
        }

		/// <summary>
		/// Each visibility property reads a missing image as hidden and ignores sets when the image
		/// is missing.
		/// </summary>
		public bool EmblemVisible {
			get {
				return emblem && emblem.gameObject ? emblem.gameObject.activeSelf : false;
			}
			set {
				if (emblem && emblem.gameObject) {
					emblem.gameObject.SetActive(value);
				}
			}
		}

		public bool ThemeNameVisible {
			get {
				return themeName && themeName.gameObject ? themeName.gameObject.activeSelf : false;
			}
			set {
				if (themeName && themeName.gameObject) {
					themeName.gameObject.SetActive(value);
				}
			}
		}

		public bool ArtistNameVisible {
			get {
				return artistName && artistName.gameObject ? artistName.gameObject.activeSelf : false;
			}
			set {
				if (artistName && artistName.gameObject) {
					artistName.gameObject.SetActive(value);
				}
			}
		}

		public bool BackgroundVisible {
			get {
				return background && background.gameObject ? background.gameObject.activeSelf : false;
			}
			set {
				if (background && background.gameObject) {
					background.gameObject.SetActive(value);
				}
			}
		}

		public bool BackgroundAnimVisible {
			get {
				return backgroundAnim && backgroundAnim.gameObject ? backgroundAnim.gameObject.activeSelf : false;
			}
			set {
				if (backgroundAnim && backgroundAnim.gameObject) {
					backgroundAnim.gameObject.SetActive(value);
				}
			}
		}


		public void Awake() {
		}

		public override void Hide() {

			base.Hide();

			this.EmblemVisible = false;
			this.ThemeNameVisible = false;
			this.ArtistNameVisible = false;
			this.BackgroundVisible = false;
			this.BackgroundAnimVisible = false;
			// Clearing the flag stops Update from advancing background frames until a refresh with
			// frames sets it again.
			isBackgroundAnim = false;
		}


        protected override void OnRefresh() {

            base.OnRefresh();

			var p = (Params)paramBuffer;

			// Each callback sets visibility from the load result, so a failed or empty path leaves
			// that layer hidden.
			emblem.SetCdnTexture(p.emblemPath, null, (succeed) => { this.EmblemVisible = succeed; }, checkConnect: true);
			themeName.SetCdnTexture(p.themePath, null, (succeed) => { this.ThemeNameVisible = succeed; }, checkConnect: true);
			artistName.SetCdnTexture(p.artistPath, null, (succeed) => { this.ArtistNameVisible = succeed; }, checkConnect: true);
			background.SetCdnTexture(p.backgroundPath, null, (succeed) => { this.BackgroundVisible = succeed; }, checkConnect: true);

			// A null or empty list leaves isBackgroundAnim as it was; only Hide clears it.
			if (p.backgroundAnimPathList != null && 0 < p.backgroundAnimPathList.Count) {

				isBackgroundAnim = true;
				animPrevIndex = 0;
				animCurrentIndex = 0;
				animCurrentTime = 0;
				this.BackgroundAnimVisible = true;
			}

			// Offsets are always added to the stored default, so repeated refreshes don't drift;
			// for example, default (10,-20) plus offset (5,0) places the emblem at (15,-20).
			if (defaultEmblemPosition == Vector2.zero) {
				defaultEmblemPosition = emblem.rectTransform.anchoredPosition;
			}
			var tmpV2 = defaultEmblemPosition + (Vector2)p.emblemPosition;
			emblem.rectTransform.anchoredPosition = tmpV2;

			if (defaultNamePosition == Vector2.zero) {
				defaultNamePosition = artistName.rectTransform.anchoredPosition;
			}
			tmpV2 = defaultNamePosition + (Vector2)p.namePosition;
			artistName.rectTransform.anchoredPosition = tmpV2;

			if (defaultThemePosition == Vector2.zero) {
				defaultThemePosition = themeName.rectTransform.anchoredPosition;
			}
			tmpV2 = defaultThemePosition + (Vector2)p.themePosition;
			themeName.rectTransform.anchoredPosition = tmpV2;

			if (p.isMaterialCard) {

				this.StarLevelVisible = false;
				this.EmblemVisible = false;
				this.ThemeNameVisible = false;
				this.ArtistNameVisible = false;
			}

			if (p.isMaterialCard) {
				photo.rectTransform.sizeDelta = MaterialSize;
			} else {
				photo.rectTransform.sizeDelta = BasicSize;
			}
		}

		private void Update() {

			if (isBackgroundAnim) {

				var p = (Params)paramBuffer;

				animCurrentTime += Time.unscaledDeltaTime;

				var maxCount = p.backgroundAnimPathList.Count;
				var interval = p.backgroundAnimTime / maxCount;
				// At most one step happens per frame, and the leftover time carries over: with a
				// 0.5 interval and 0.7 accumulated, it steps once and keeps 0.2.
				if (interval <= animCurrentTime) {
					animCurrentTime -= interval;
					++animCurrentIndex;

					// The modulo wraps the unbounded counter, so with 4 frames, step 5 shows index
					// 1. The texture is reloaded only when the index changes, so a one-frame list
					// never reloads.
					var nextIndex = animCurrentIndex % maxCount;
					if (nextIndex < 0) {
						nextIndex += animCurrentIndex;
					}
					if (animPrevIndex != nextIndex) {
						backgroundAnim.SetCdnTexture(p.backgroundAnimPathList[nextIndex]);
						animPrevIndex = nextIndex;
					}
				}
			}
		}
	}
}
