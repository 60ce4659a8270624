/*
 * Displays a small card on top of CardView. OnRefresh picks the photo's material and tint from the
 * stencil and gray flags, picks the effect image's additive material, and sizes the photo for
 * material or basic cards. RefreshWithMark runs a normal Refresh, then shows at most one mark
 * sprite chosen from the params flags.
 */
namespace com.quaretra.project.app.view.sub
{
	using UnityEngine;
	using UnityEngine.UI;
    
	using Ext.Unity3D.UI;
	using WWWFile = Ext.Unity3D.Cdn.WWWFile;

	public class CardSmallView : CardView
	{
		public new class Params : CardView.Params
		{
			public bool isEquip;
			public bool isMaterial;
			public bool isNew;
			public bool isStencil;
			public bool isGray;
			/// <summary>
			/// After Dispose, isStencil and isGray are left true, while the other flags are false.
			/// </summary>
			public override void Dispose() {
				base.Dispose();
				isEquip = false;
				isMaterial = false;
				isNew = false;
				isStencil = true;
				isGray = true;
			}
		}

		/// <summary>
		/// Indices into markSprites for the three mark kinds.
		/// </summary>
		private	const int						SPRITE_EQUIP			= (int)0;
		private	const int						SPRITE_MATERIAL			= (int)1;
		private const int						SPRITE_NEW				= (int)2;

        [SerializeField]
		private	SpritesComponent				markSprites;
        [SerializeField]
		private	Image							mark;
        [SerializeField]
        private Image                           ImageEfftect;
        [SerializeField]
        private	Material						materialAdd;
        [SerializeField]
        private Material materialAddStencil;
        [SerializeField]
        private Material						materialGray;
		[SerializeField]
		private	Material						materialGrayStencil;

		
		private readonly Vector3 BasicSize = new Vector3(92, 130, 0);
		private readonly Vector3 MaterialSize = new Vector3(116, 156, 0);


		public bool MarkVisible {
			get {
				return mark && mark.gameObject ? mark.gameObject.activeSelf : false;
			}
			set {
				if (mark && mark.gameObject) {
					mark.gameObject.SetActive(value);
				}
			}
		}


		public void RefreshWithMark(Params p) {

			this.Refresh(p);

			// The mark is hidden first, so it stays hidden when no flag is set or no sprite is
			// found.
			this.MarkVisible = false;


			if (mark && mark.gameObject) {
				SpriteCache sc = null;

				// Only one mark shows, by priority: equip over material over new.
				if (p.isEquip) {
					sc = markSprites.GetSpriteCache(SPRITE_EQUIP);
				} else if (p.isMaterial) {
					sc = markSprites.GetSpriteCache(SPRITE_MATERIAL);
                } else if (p.isNew) {
                    sc = markSprites.GetSpriteCache(SPRITE_NEW);
                }

				if (sc != null) {
					mark.sprite = sc.sprite;
					this.MarkVisible = true;
				}
			}
		}


        protected override void OnRefresh() {

            base.OnRefresh();

			var p = (Params)paramBuffer;

			// Gray cards get a gray material and a half-transparent white tint, while others get
			// the default material and full white. The stencil flag selects the stencil variants
			// of both the gray and the additive materials.
			if (p.isStencil) {
				photo.material = p.isGray ? materialGrayStencil : null;
				photo.color = p.isGray ? new Color(1, 1, 1, 0.5f) : Color.white;
                if(ImageEfftect && ImageEfftect.gameObject)
                    ImageEfftect.material = materialAddStencil;
            } else {
				photo.material = p.isGray ? materialGray : null;
				photo.color = p.isGray ? new Color(1, 1, 1, 0.5f) : Color.white;
                if (ImageEfftect  && ImageEfftect.gameObject)
                    ImageEfftect.material = materialAdd;
            }

			if (p.isMaterialCard) {
				photo.rectTransform.sizeDelta = MaterialSize;
			} else {
				photo.rectTransform.sizeDelta = BasicSize;
			}
		}
	}
}
