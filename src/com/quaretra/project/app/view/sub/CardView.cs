using System;
using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	/// <summary>
	/// カードビュー.
	/// </summary>
	public class CardView : View
	{
		/// <summary>
		/// カードビューパラメータ.
		/// </summary>
		public class Params : IDisposable
		{
			/// <summary>
			/// 写真URL.
			/// </summary>
			public WWWFile.DownloadPath photoPath;

			/// <summary>
			/// 等級URL.
			/// </summary>
			public WWWFile.DownloadPath tierPath;

			/// <summary>
			/// 等級.
			/// </summary>
			public int tier;

			/// <summary>
			/// RCカードフラグ.
			/// </summary>
			public bool isRCard;

			/// <summary>
			/// 反射有効フラグ.
			/// </summary>
			public bool useReflection;

			/// <summary>
			/// 最大レベル.
			/// </summary>
			public int maxLevel;

			/// <summary>
			/// 段階.
			/// </summary>
			public int level;

			/// <summary>
			/// 素材カードフラグ.
			/// </summary>
			public bool isMaterialCard;

			#region IDisposable implementation

			/// <summary>
			/// 片付け.
			/// </summary>
			public virtual void Dispose()
			{
				photoPath = null;
				tierPath = null;
				tier = 0;
				isRCard = false;
				useReflection = false;
				maxLevel = 0;
				level = 0;
				isMaterialCard = false;
			}

			#endregion
		}

		/// <summary>
		/// パラメータバッファ.
		/// </summary>
		protected Params paramBuffer;

		/// <summary>
		/// 写真テクスチャ.
		/// </summary>
		[SerializeField]
		protected Texture2D photoTexture;

		/// <summary>
		/// 写真.
		/// </summary>
		[SerializeField]
		protected RawImage photo;

		/// <summary>
		/// 等級テクスチャ.
		/// </summary>
		[SerializeField]
		protected Texture2D tierTexture;

		/// <summary>
		/// 等級.
		/// </summary>
		[SerializeField]
		protected RawImage tier;

		/// <summary>
		/// 星スプライト群.
		/// </summary>
		[SerializeField]
		protected SpritesComponent starSprites;

		/// <summary>
		/// レベル表示.
		/// </summary>
		[SerializeField]
		protected Image starLevel;

		/// <summary>
		/// 番号表示.
		/// </summary>
		[SerializeField]
		protected NumberBox numberLevel;

		/// <summary>
		/// エフェクト.
		/// </summary>
		[SerializeField]
		protected AnimationClips effect;

		/// <summary>
		/// 反射
		/// </summary>
		[SerializeField]
		protected AnimationClips reflection;

		/// <summary>
		/// パラメータ取得.
		/// </summary>
		public Params GetParam()
		{
			// The same instance is handed out each time and cleared by Dispose, so an earlier
			// holder sees its values reset. The first call creates a base Params, and subclasses
			// that cast paramBuffer to their own type cannot use it.
			if (paramBuffer == null)
			{
				return paramBuffer = new Params();
			}

			paramBuffer.Dispose();

			return paramBuffer;
		}

		/// <summary>
		/// 写真の表示状態.
		/// </summary>
		/// <value>The photo visible.</value>
		public bool PhotoVisible
		{
			get
			{
				if (photo && photo.gameObject)
				{
					return photo.gameObject.activeSelf;
				}

				return false;
			}
			set
			{
				if (photo && photo.gameObject)
				{
					photo.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// 素材カードフラグ.
		/// </summary>
		public bool IsMaterialCard
		{
			get
			{
				// Throws NullReferenceException before any Refresh or GetParam has set the buffer.
				return paramBuffer.isMaterialCard;
			}
		}

		/// <summary>
		/// 等級の表示状態.
		/// </summary>
		/// <value>The tier visible.</value>
		public bool TierVisible
		{
			get 
			{
				if (tier && tier.gameObject)
				{
					return tier.gameObject.activeSelf;
				}

				return false;
			}
			set 
			{
				if (tier && tier.gameObject)
				{
					tier.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// 星レベルの表示状態.
		/// </summary>
		/// <value>The star level visible.</value>
		public bool StarLevelVisible
		{
			get 
			{
				if (starLevel && starLevel.gameObject)
				{
					return starLevel.gameObject.activeSelf;
				}

				return false;
			}
			set 
			{
				if (starLevel && starLevel.gameObject)
				{
					starLevel.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// 番号レベルの表示状態.
		/// </summary>
		/// <value>The number level visible.</value>
		public bool NumberLevelVisible
		{
			get 
			{
				if (numberLevel && numberLevel.gameObject)
				{
					return numberLevel.gameObject.activeSelf;
				}

				return false;
			}
			set 
			{
				if (numberLevel && numberLevel.gameObject)
				{
					numberLevel.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// エフェクトの表示状態.
		/// </summary>
		/// <value><c>true</c> if effect visible; otherwise, <c>false</c>.</value>
		public bool EffectVisible {
			get {
				if (effect && effect.gameObject)
				{
					return effect.gameObject.activeSelf;
				}

				return false;
			}
			set {
				if (effect && effect.gameObject)
				{
					effect.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// 反射を用いるかどうか.
		/// </summary>
		/// <value><c>true</c> if use reflection; otherwise, <c>false</c>.</value>
		public bool UseReflection {
			get;
			private set;
		}

		/// <summary>
		/// 反射を表示.
		/// </summary>
		public void ShowReflection()
		{
			// Shows only when the last refresh enabled reflection. Hide clears that flag.
			if (reflection && reflection.gameObject && UseReflection) {
				reflection.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// 反射を隠す.
		/// </summary>
		public void HideReflection()
		{
			if (reflection && reflection.gameObject) {
				reflection.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// カードを更新.
		/// </summary>
		public void Refresh(Params p)
		{
			// p is stored, not copied, so changing it later affects every later read.
			paramBuffer = p;
			OnRefresh();
		}

		/// <summary>
		/// カードを更新.
		/// </summary>
		protected virtual void OnRefresh()
		{
			// Everything is hidden first. Visible parts come back below, some only from download
			// callbacks.
			Hide();

			var p = paramBuffer;

			if (p.photoPath != null)
			{
				WWWManaged.SetCdnTexture(photo, p.photoPath, photoTexture, succeed =>
				{
					// The callback ignores succeed and always shows the photo.
					PhotoVisible = true;
				});

				if (p.tierPath != null)
				{
					WWWManaged.SetCdnTexture(tier, p.tierPath, isNativeSize:true, complete:succeed =>
					{
						TierVisible = true;
					});
				}
				else
				{
					// With no tier path, the serialized tier texture is shown at native size.
					tier.texture = tierTexture;
					tier.SetNativeSize();
					TierVisible = true;
				}

				SetLevel(p);
				EffectVisible = p.isRCard;
				UseReflection = p.useReflection;

				// Material card settings are applied after SetLevel and override what it made
				// visible.
				if (p.isMaterialCard)
				{
					StarLevelVisible = false;
					TierVisible = false;
					NumberLevelVisible = false;
					EffectVisible = false;
					UseReflection = false;
				}
			}
			else
			{
				// With no photo path only the placeholder photo shows. Tier, level and effect stay
				// hidden from Hide.
				photo.texture = photoTexture;
				PhotoVisible = true;
			}
		}

		/// <summary>
		/// 隠す.
		/// </summary>
		public override void Hide()
		{
			PhotoVisible = false;
			TierVisible = false;
			StarLevelVisible = false;
			NumberLevelVisible = false;
			EffectVisible = false;
			UseReflection = false;
			HideReflection();
		}

		/// <summary>
		/// 段階を適用.
		/// </summary>
		/// <param name="p">パラメータ.</param>
		void SetLevel(Params p)
		{
			// A level of 0 or less shows neither display. RC cards show the number, other cards
			// show a star sprite. The star index is tier*maxLevel + level-1, so tier 2, maxLevel
			// 5, level 3 gives sprite 12.
			if (0 < p.level)
			{
				if (p.isRCard)
				{
					numberLevel.Value = (uint)p.level;
					NumberLevelVisible = true;
				}
				else
				{
					int start = p.tier * p.maxLevel, index = p.level - 1;
					starLevel.sprite = starSprites.GetSprite(start + index);
					StarLevelVisible = true;
				}
			}
		}
	}
}
