using System;

using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	/// <summary>
	/// ゲージのフレーム.
	/// </summary>
	[AddComponentMenu("UI/Ext/Gauge Frame")]
	public class GaugeFrame : ManagedComponent
	{
		/// <summary>
		/// バック.
		/// </summary>
		public Image Background
		{
			get
			{
				return this.background;
			}
		}

		/// <summary>
		/// バー.
		/// </summary>
		/// <value>バー</value>
		public Image Bar
		{
			get
			{
				return this.bar;
			}
		}

		/// <summary>
		/// Tail
		/// </summary>
		public UICache Tail
		{
			get
			{
				return this.tail;
			}
		}

		/// <summary>
		/// decorationのキャッシュ
		/// </summary>
		public UICache DecorationCache
		{
			get
			{
				return this.decorationCache;
			}
		}

		/// <summary>
		/// 装飾
		/// </summary>
		public Graphic Decoration
		{
			get
			{
				return this.decoration;
			}
		}

		/// <summary>
		/// 装飾
		/// </summary>
		public float DecorationPaddingStart
		{
			get
			{
				return this.decorationPaddingStart;
			}
		}

		/// <summary>
		/// 装飾
		/// </summary>
		public float DecorationPaddingLast
		{
			get
			{
				return this.decorationPaddingLast;
			}
		}

		/// <summary>
		/// 自動的に幅を計算するかどうか.
		/// </summary>
		/// <value><c>true</c> if is auto width; otherwise, <c>false</c>.</value>
		public bool IsAutoWidth {
			get {
				return this.isAutoWidth;
			}
		}

		/// <summary>
		/// 最大幅.
		/// </summary>
		/// <value>The width.</value>
		public float MaxWidth {
			get {
				return this.maxWidth;
			}
		}

		/// <summary>
		/// 幅.
		/// </summary>
		/// <value>The width.</value>
		public float Width {
			get {
				return this.width;
			}
			set {
				if (this.width != value)
				{
					this.width = value;
					// value is neither clamped nor redrawn here; width 50 with maxWidth 200 gives
					// 0.25 until UpdateGauge runs.
					this.value = this.width / this.maxWidth;
				}
			}
		}

		/// <summary>
		/// 値.
		/// </summary>
		/// <value>The value.</value>
		public float Value
		{
			get {
				return this.value;
			}
			set {
				value = Mathf.Clamp01 (value);

				// Mathf.Clamp01 lets NaN through, so it is mapped to 0 afterwards. Without this,
				// NaN never equals itself and every set would redraw.
				if (float.IsNaN (value))
				{
					value = 0f;
				}

				// Setting the current value again does not redraw; call UpdateGauge to force a
				// refresh.
				if (this.value != value)
				{
					this.value = value;
					// Width follows value: maxWidth 100 and value 0.3 give width 30.
					this.width = this.maxWidth * value;
					UpdateGauge ();
				}
			}
		}

		/// <summary>
		/// テールが有効かどうか.
		/// </summary>
		/// <value>テール有効フラグ<c>true</c> 有効; otherwise, <c>false</c> 無効.</value>
		public bool IsActiveTail
		{
			get {
				return this.isActiveTail;
			}
			set {
				if (this.isActiveTail != value)
				{
					this.isActiveTail = value;
					UpdateTail ();
				}
			}
		}

		/// <summary>
		/// デコレーションが有効かどうか.
		/// </summary>
		/// <value><c>true</c> if is active decoration; otherwise, <c>false</c>.</value>
		public bool IsActiveDecoration {
			get {
				return this.isActiveDecoration;
			}
			set {
				if (this.isActiveDecoration != value)
				{
					this.isActiveDecoration = value;
					UpdateDeco ();
				}
			}
		}

		//============================================================//

		/// <summary>
		/// バーの背景.
		/// </summary>
		[SerializeField]
		protected Image background;

		/// <summary>
		/// バー.
		/// </summary>
		[SerializeField]
		protected Image bar;

		/// <summary>
		/// テール.
		/// </summary>
		[SerializeField]
		protected UICache tail;

		/// <summary>
		/// 装飾のキャッシュ.
		/// </summary>
		[SerializeField]
		protected UICache decorationCache;

		/// <summary>
		/// 装飾.
		/// </summary>
		[SerializeField]
		protected Graphic decoration;

		/// <summary>
		/// 装飾開始用のデフォルトパディング.
		/// </summary>
		[SerializeField]
		protected float decorationPaddingStart;

		/// <summary>
		/// 装飾最終用のデフォルトパディング
		/// </summary>
		[SerializeField]
		protected float decorationPaddingLast;

		/// <summary>
		/// テールが有効かどうか
		/// </summary>
		[SerializeField]
		protected bool isActiveTail;

		/// <summary>
		/// 装飾が有効かどうか
		/// </summary>
		[SerializeField]
		protected bool isActiveDecoration;

		/// <summary>
		/// 自動的に幅を計算するかどうか
		/// </summary>
		[SerializeField]
		protected bool isAutoWidth = true;

		/// <summary>
		/// 最大幅.
		/// </summary>
		[SerializeField]
		protected float maxWidth = 100f;

		/// <summary>
		/// 幅これが大きいほどパーセンテージがアップします.
		/// </summary>
		[SerializeField]
		protected float width = 100f;

		/// <summary>
		/// 値
		/// </summary>
		[SerializeField]
		protected float value = 1f;

		/// <summary>
		/// 更新
		/// </summary>
		public void UpdateGauge()
		{
			// The type test also rejects a null bar. A bar that is not Filled is left unchanged,
			// though tail and decoration still update.
			if (this.bar is Image)
			{
				var image = this.bar as Image;

				if (image.type == Image.Type.Filled)
				{
					image.fillAmount = this.value;
				}
			}

			UpdateTail ();
			UpdateDeco ();
		}

		void UpdateTail()
		{
			if (this.tail && this.tail.gameObject)
			{
				// The tail shows only strictly between empty and full, so it is hidden at 0 and at
				// 1.
				if (this.isActiveTail && 0f < value && value < 1f)
				{
					var position = this.tail.transform.localPosition;
					// Width is in the bar's local units: bar x 10 and width 30 put the tail at x
					// 40.
					position.x = this.bar.rectTransform.localPosition.x + width;
					this.tail.transform.localPosition = position;

					if (!this.tail.gameObject.activeSelf)
					{
						this.tail.gameObject.SetActive (true);
					}
				}
				else if (this.tail.gameObject.activeSelf)
				{
					this.tail.gameObject.SetActive (false);
				}
			}
		}

		void UpdateDeco()
		{
			if (this.decoration)
			{
				if (this.isActiveDecoration && 0f < value)
				{
					// The end padding is added only when the gauge is exactly full: start 4, width
					// 100, last 6 give 110, while half full gives 4 + 50 = 54.
					var deco = value == 1f ? this.decorationPaddingLast : 0f;
					var padding = this.decorationPaddingStart + this.width + deco;

					if (this.decoration is Image) {
						var image = this.decoration as Image;

						if (image.type == Image.Type.Filled)
						{
							image.fillAmount = this.value;
						}
					}

					// decorationCache is not null-checked, so it must be assigned whenever
					// decoration is.
					var rect = this.decorationCache.rectTransform;
					rect.SetWidth (padding);

					if (!this.decorationCache.gameObject.activeSelf)
					{
						this.decorationCache.gameObject.SetActive (true);
					}
				}
				else if (this.decorationCache.gameObject.activeSelf)
				{
					this.decorationCache.gameObject.SetActive (false);
				}
			}
		}
	}
}
