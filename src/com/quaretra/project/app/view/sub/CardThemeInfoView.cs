using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	/// <summary>
	/// カードテーマ情報ビュー.
	/// </summary>
	public class CardThemeInfoView : View
	{
		/// <summary>
		/// パラメータ.
		/// </summary>
		public class Params
		{
			/// <summary>
			/// 空フラグ.
			/// </summary>
			public bool isEmpty;

			/// <summary>
			/// empty文字テキスト.
			/// </summary>
			public string empty;

			/// <summary>
			/// メンバー数.
			/// </summary>
			public int memberCount;

			/// <summary>
			/// テーマ値リスト.
			/// </summary>
			public List<int> themeValues;

			/// <summary>
			/// テーマ段階.
		    /// 0 ... 無し.
			/// </summary>
			public int themeLevel;

			/// <summary>
			/// RCカードフラグ.
			/// </summary>
			public bool isRCard;
		}

		/// <summary>
		/// スロット.
		/// </summary>
		[Serializable]
		public class Slot
		{
			/// <summary>
			/// 選択されている.
			/// </summary>
			public Image select;

			/// <summary>
			/// カードアイコン.
			/// </summary>
			public Image cardIcon;

			/// <summary>
			/// カードテキスト.
			/// </summary>
			public Text card;

			/// <summary>
			/// レイブアイコン.
			/// </summary>
			public Image raveIcon;

			/// <summary>
			/// レイブテキスト.
			/// </summary>
			public Text rave;
		}

		/// <summary>
		/// empty表示のビューコンポーネント.
		/// </summary>
		[SerializeField]
		Text empty;

		/// <summary>
		/// ライン.
		/// </summary>
		[SerializeField]
		GameObject line;

		/// <summary>
		/// スロットベース.
		/// </summary>
		[SerializeField]
		GameObject slotBase;

		/// <summary>
		/// スロットリスト.
		/// </summary>
		[SerializeField]
		List<Slot> slotList;

		/// <summary>
		/// 有効色.
		/// </summary>
		[SerializeField]
		Color enabledColor;

		/// <summary>
		/// 無効色.
		/// </summary>
		[SerializeField]
		Color32 disabledColor;

		/// <summary>
		/// 選択色.
		/// </summary>
		[SerializeField]
		Color32 selectColorR;

		[SerializeField]
		Color32 selectColor;

		/// <summary>
		/// 更新.
		/// </summary>
		public void Refresh(Params p)
		{
			if( !p.isEmpty )
			{
				empty.gameObject.SetActive(false);
				line.SetActive(true);
				slotBase.SetActive(true);

				// スロット初期化.
				for( int i = 0; i < slotList.Count; i++ )
				{
					var s = slotList[i];

					// Null slots are skipped here, but the selected slot below has no such check.
					if( s != null )
					{
						s.select.enabled = false;
						s.cardIcon.color = disabledColor;
						s.card.color = disabledColor;
						// Threshold for slot i is memberCount split into thirds, rounded up:
						// memberCount 10 gives 4, 7, 10.
						s.card.text = ((int)Mathf.Ceil(p.memberCount / 3f * (i + 1))).ToString();
						s.raveIcon.color = disabledColor;
						s.rave.color = disabledColor;
						// themeValues must hold at least as many entries as slotList, or this
						// index throws.
						s.rave.text = string.Format("lv {0}", p.themeValues[i]);
					}
				}

				// themeLevel is 1-based and must not exceed the slot count; 0 leaves every slot
				// disabled.
				if( 0 < p.themeLevel )
				{
					var s = slotList[p.themeLevel - 1];
					s.select.enabled = true;
					// RC cards take a separate highlight colour.
					s.select.color = p.isRCard ? selectColorR : selectColor;
					s.cardIcon.color = enabledColor;
					s.card.color = enabledColor;
					s.raveIcon.color = enabledColor;
					s.rave.color = enabledColor;
				}
			}
			else
			{
				// In the empty state only the text shows; line and slots are hidden.
				empty.gameObject.SetActive(true);
				empty.text = p.empty;
				line.SetActive(false);
				slotBase.SetActive(false);
			}
		}
	}
}
