/*
 * Shows the detail of one card-book group: its emblem, name, current and next grade badges, a
 * progress gauge with a coloured tail, a count label, and a scroller of themes. OnBuild fills all
 * of these from Params once and registers the popup as the scroller's delegate, while OnRefresh
 * redraws only the visible cells. Card clicks and receipt clicks are forwarded to the caller's
 * callbacks with this popup.
 */
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.sub;
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.UI;


namespace com.quaretra.project.app.view.popup
{
	public class CardBookDetailPopup : Popup, IEnhancedScrollerDelegate
	{

		public class Params : Popup.Params
		{
			public WWWFile.DownloadPath		emblemPath;
			public string					groupName;
			public float					gauge;
			public bool						isRGrade;
			public int						grade;
			public int						gradeNext;
			public int						level;
			public bool						isMaxLevel;
			public string					count;
			public int						themeCount;
			public int						memberCount;
			public CardBookDetailCellView.EventCallback eventCallback;
			public Action<CardBookDetailPopup, CardCollectionView> onClickEventHandler;
			public Action<CardBookDetailPopup> onClickReciptCallback;
		}

		[Serializable]
		public class GradeInfo
		{
			public Image		image;
			public Image		maxLevel;
			public NumberBox	level;
		}

		[SerializeField]
		private Emblem				emblem;
		[SerializeField]
		private Text				groupName;
		[SerializeField]
		private SpritesComponent	gaugeSprites;
		[SerializeField]
		private Image				gauge;
		[SerializeField]
		private Image				tail;
		[SerializeField]
		private SpritesComponent	gradeSprites;
		[SerializeField]
		private GradeInfo			grade;
		[SerializeField]
		private GradeInfo			gradeNext;
		[SerializeField]
		private Text				count;
		[SerializeField]
		private EnhancedScroller		enhancedScroller;
		[SerializeField]
		private EnhancedScrollerCellView cellViewPrefab;

		[SerializeField]
		private Vector2		unitsPlacePosition	= new Vector2(45, 26);

		[SerializeField]
		private int defaultSpace	= 174;
		[SerializeField]
		private int cellIntervalY	= 142;
		[SerializeField]
		private int maxColumn		= 6;

		#region implements Popup
		protected override void OnBuild()
		{
			base.OnBuild();

			Params param = (Params)paramBuffer;

			enhancedScroller.Delegate = this;
			enhancedScroller.ReloadData(0);

			emblem.UpdateEmblem(param.emblemPath, Emblem.DIRECTION.Center);
			groupName.text = param.groupName;

			SetGrade(grade, param.isRGrade, param.grade, false, param.level);
			// The next badge shows level + 1, or the max-level mark when isMaxLevel is set. The
			// current badge never shows the max mark.
			SetGrade(gradeNext, param.isRGrade, param.gradeNext, param.isMaxLevel, param.level + 1);

			// The gauge sprite is picked by grade, and SetGauge later samples that sprite's
			// texture for the tail colour.
			gauge.sprite = gaugeSprites.GetSprite(param.grade);
			SetGauge(param.gauge);
			count.text = param.count;
		}

		protected override void OnRefresh()
		{
			base.OnRefresh();

			enhancedScroller.RefreshActiveCellViews();
		}

		private void SetGrade(GradeInfo info, bool isRGrade, int grade, bool isMaxLevel, int level)
		{
			info.image.sprite = gradeSprites.GetSprite(grade);
			info.maxLevel.gameObject.SetActive(false);
			// Both level widgets start hidden, so a non-R grade shows only the grade sprite.
			info.level.gameObject.SetActive(false);

			if(isRGrade)
			{
				if(isMaxLevel)
				{
					info.maxLevel.gameObject.SetActive(true);
				}
				else
				{
					info.level.gameObject.SetActive(true);
					info.level.Value = (uint)level;
					// Levels below 10 are moved to unitsPlacePosition, while two or more digits
					// sit at the origin.
					info.level.transform.localPosition = (level < 10) ? unitsPlacePosition : Vector2.zero;
				}
			}
		}

		private void SetGauge(float gauge)
		{
			// The tail appears only for a partly filled gauge; at exactly 0 or 1, or outside that
			// range, it stays hidden.
			if(gauge > 0 && gauge < 1)
			{
				tail.gameObject.SetActive(true);
			}
			else
			{
				tail.gameObject.SetActive(false);
			}

			this.gauge.fillAmount = gauge;

			if(tail.gameObject.activeSelf)
			{
				var	g = this.gauge.sprite.texture;

				var gv = this.gauge.rectTransform.sizeDelta;
				gv.x *= gauge;
				gv.y *= .5f;

				var tv = this.tail.rectTransform.sizeDelta;
				tv.x *= .5f;
				tv.y *= .5f;

				// Traced with a 400 by 30 gauge, a 20 by 20 tail and a gauge of 0.5: the fill edge
				// is at 200, the half height is 15, and the tail is placed at 200 - 10 = 190. When
				// half the tail is wider than the filled width, x is clamped to 0.
				var x = tv.x <= gv.x ? gv.x - tv.x : 0;

				// The rect sizes serve directly as texel coordinates, and GetPixel needs a
				// readable texture. The sampled colour tints the tail, and its alpha is then
				// forced to 1.
				var c = g.GetPixel((int)gv.x, (int)gv.y);

				this.tail.rectTransform.SetAnchoredPositionX(x);
				this.tail.color = c;
				this.tail.SetAlpha(1);
			}
		}

		#endregion

		#region IEnhancedScrollerDelegate
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			Params param = (Params)paramBuffer;

			return param.themeCount;
		}

		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			Params param = (Params)paramBuffer;

			// Every cell gets the same height, taken from memberCount. With maxColumn 6, 6 members
			// give 174 and 7 members give 174 + 142 = 316.
			return defaultSpace + cellIntervalY * ((param.memberCount - 1) / maxColumn);
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			CardBookDetailCellView elem = enhancedScroller.GetCellView(cellViewPrefab) as CardBookDetailCellView;
			if(elem != null)
			{
				Params param = (Params)paramBuffer;

				elem.name			= dataIndex.ToString();
				elem.dataIndex		= dataIndex;
				elem.cellIndex		= cellIndex;
				elem.SetItem(param.memberCount, param.eventCallback, (CardCollectionView cardView)=>
				{
					if(param.onClickEventHandler != null)
					{
						param.onClickEventHandler(this, cardView);
					}
				}, ()=>
				{
					if(param.onClickReciptCallback != null)
					{
						param.onClickReciptCallback(this);
					}
				});
			}

			return elem;
		}
		#endregion
	}
}
