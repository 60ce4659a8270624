namespace com.quaretra.project.app.view.sub
{
	using UnityEngine;
	using UnityEngine.UI;
	using Ext.Unity3D.UI;

	/// <summary> 갤러리 카드 뷰 </summary>
	public class CardCollectionView : CardView
	{
		const int SPRITE_EQUIP = 0;
		const int SPRITE_MATERIAL = 1;
		const int SPRITE_NEW = 2;

		/// <summary> 버튼 </summary>
		[SerializeField] private ButtonCache button;

		/// <summary> 마스크 스프라이트 </summary>
		[SerializeField] private SpritesComponent markSprites;
		
		/// <summary> 마스크 </summary>
		[SerializeField] private Image mark;

		[SerializeField] private Image ImageEfftect;

		[SerializeField] private Material materialAdd;
		[SerializeField] private Material materialAddStencil;

		[SerializeField] private Material materialGray;
		[SerializeField] private Material materialGrayStencil;

		/// <summary> 버튼 </summary>
		public ButtonCache Button { get { return button; } }

		/// <summary> 마스크 </summary>
		public bool MarkVisible { get { return mark && mark.gameObject && mark.gameObject.activeSelf; } set { if (mark && mark.gameObject) mark.gameObject.SetActive(value); } }
		
		/// <summary> 유효 여부 </summary>
		public bool IsValid { get; private set; }

		/// <summary> 갱신 + 마스크 </summary>
		public void RefreshWithMark(Params p)
		{
			Refresh(p);

			/// <summary> 마스크 표시 </summary>
			MarkVisible = false;
			// The mark is hidden first, so a card with none of the flags shows no mark.
			if (mark && mark.gameObject)
			{
				SpriteCache markSrc = null;
				// Only one mark is shown, with priority equip, then material, then new.
				if (p.isEquip)			markSrc = markSprites.GetSpriteCache(SPRITE_EQUIP);
				else if (p.isMaterial)	markSrc = markSprites.GetSpriteCache(SPRITE_MATERIAL);
				else if (p.isNew)		markSrc = markSprites.GetSpriteCache(SPRITE_NEW);
				
				if (markSrc != null)
				{
					mark.sprite = markSrc.sprite;
					MarkVisible = true;
				}
			}
		}
		
		protected override void OnRefresh()
		{
			base.OnRefresh();

			// The cast throws if the buffer holds another Params type.
			var p = (Params)paramBuffer;
			IsValid = p.isValid;
			if (p.isStencil)
			{
				// Invalid cards get the gray material and alpha 0.5. Valid cards get the default
				// material and full white.
				photo.material = !p.isValid ? materialGrayStencil : null;
				photo.color = p.isValid ? Color.white : new Color(1f, 1f, 1f, 0.5f);
				if (ImageEfftect && ImageEfftect.gameObject)
					ImageEfftect.material = materialAddStencil;
			}
			else
			{
				photo.material = !p.isValid ? materialGray : null;
				photo.color = p.isValid ? Color.white : new Color(1f, 1f, 1f, 0.5f);
				if (ImageEfftect && ImageEfftect.gameObject)
					ImageEfftect.material = materialAdd;

			}

			// Only cards that are interactable and invalid can be pressed.
			if (p.interactable && !p.isValid)
			{
				button.Interactable = true;
			}
			else
			{
				button.Interactable = false;
			}
		}

		/// <summary> 매개변수 </summary>
		public class Params : CardView.Params
		{
			/// <summary> 장착 여부 </summary>
			public bool isEquip;
			
			/// <summary> 재료 여부 </summary>
			public bool isMaterial;
			
			/// <summary> New 여부 </summary>
			public bool isNew;
			
			/// <summary> 스텐실 마스크 카드 </summary>
			public bool isStencil;
			
			/// <summary> 유효 여부 </summary>
			public bool isValid;

			public bool interactable;

			public override void Dispose()
			{
				base.Dispose();
				isEquip = false;
				isMaterial = false;
				isNew = false;
				isStencil = false;
				isValid = false;
				// Unlike the other flags, interactable resets to true.
				interactable = true;
			}
		}
	}
}
