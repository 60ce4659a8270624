/*
 * Shows a card's score and energy as numbers, icon tints and two gauges. Ordinary cards get gauges
 * filled from their maximum values, while RC cards get a score gauge driven by a palette index and
 * an optional timed animation. Refresh sets the texts and colors and then calls UpdateScoreGauge
 * and UpdateEnergyGauge. RefreshAnimGauge handles RC cards itself and hands other cards to
 * Refresh. RefreshRise adds "+n" labels after a refresh. Every gauge color is read from
 * gaugeColorPalette by integer index, so any index a caller supplies must lie inside that list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


namespace com.quaretra.project.app.view.sub
{
	/// <summary>
	/// カードステータス情報ビュー.
	/// </summary>
	public class CardStatInfoView : View
	{
		/// <summary>
		/// パラメータ.
		/// </summary>
		public class Params
		{
			/// <summary>
			/// RCカードフラグ.
			/// </summary>
			public bool isRCard;

			/// <summary>
			/// スコア.
			/// </summary>
			public int score;

			/// <summary>
			/// エナジー.
			/// </summary>
			public int energy;

			/// <summary>
			/// カードの最大スコア.
			/// </summary>
			public int maxCardScore;

			/// <summary>
			/// カードの最大エナジー.
			/// </summary>
			public int maxCardEnergy;

			/// <summary>
			/// スコアゲージアニメーション量.
			/// </summary>
			public float scoreAmount;

			/// <summary>
			/// スコアゲージの色パレットからのインデックス.
			/// </summary>
			public int scoreColor;
		}

		/// <summary>
		/// スコアゲージアニメーション付きパラメータ.
		/// </summary>
		public class ParamsAnimGauge
		{
			/// <summary>
			/// 上がり幅.
			/// </summary>
			public int deltaScore;

			/// <summary>
			/// １つ目のスコアゲージの開始前の量.
			/// </summary>
			public float barValuePrev;
			
			/// <summary>
			/// １つ目のスコアゲージの開始前の色.
			/// </summary>
			public int scoreColorPrev;

			/// <summary>
			/// アニメーション開始前にかかる時間.
			/// </summary>
			public float timeDelay;

			/// <summary>
			/// アニメーションの再生時間.
			/// </summary>
			public float timeLength;

			/// <summary>
			/// アニメーション用スコア関数.
			/// </summary>
			public Func<float, float> ScoreFunc;

			/// <summary>
			/// アニメーション用スコアゲージ量関数.
			/// </summary>
			public Func<float, float> barValueFunc;

			/// <summary>
			/// アニメーション用スコアゲージ色関数.
			/// </summary>
			public Func<float, int>	scoreColorFunc;
		}

		/// <summary>
		/// スコアゲージ色.
		/// </summary>
		[Serializable]
		public class GaugeColor
		{
			/// <summary>
			/// バック色.
			/// </summary>
			public Color backColor;

			/// <summary>
			/// 差分色.
			/// </summary>
			public Color riseColor;

			/// <summary>
			/// バー色.
			/// </summary>
			public Color barColor;

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public GaugeColor()
			{}

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			/// <param name="back">バック色.</param>
			/// <param name="rise">差分色.</param>
			/// <param name="bar">バー色.</param>
			public GaugeColor(Color back, Color rise, Color bar)
			{
				this.backColor = back;
				this.riseColor = rise;
				this.barColor = bar;
			}
		}

		/// <summary>
		/// スコアゲージ色パレット.
		/// </summary>
		[SerializeField]
		List<GaugeColor> gaugeColorPalette;

		/// <summary>
		/// スコアアイコン.
		/// </summary>
		[SerializeField]
		Image scoreIcon;

		/// <summary>
		/// スコアゲージ
		/// </summary>
		[SerializeField]
		CardStatGaugeView scoreGauge;

		/// <summary>
		/// スコアテキスト.
		/// </summary>
		[SerializeField]
		Text score;

		/// <summary>
		/// スコアライズテキスト.
		/// </summary>
		[SerializeField]
		Text scoreRise;

		/// <summary>
		/// エナジーアイコン.
		/// </summary>
		[SerializeField]
		Image energyIcon;

		/// <summary>
		/// エナジーゲージ.
		/// </summary>
		[SerializeField]
		CardStatGaugeView energyGauge;

		/// <summary>
		/// エナジーテキスト.
		/// </summary>
		[SerializeField]
		Text energy;

		/// <summary>
		/// エナジーライズテキスト.
		/// </summary>
		[SerializeField]
		Text energyRise;

		/// <summary>
		/// RCカードの上昇幅の文字色.
		/// </summary>
		[SerializeField]
		Color32 riseColorR;

		/// <summary>
		/// 上昇幅の文字色.
		/// </summary>
		[SerializeField]
		Color32 riseColor;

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
		/// スコアゲージカラー
		/// </summary>
		public Color32 GaugeColorElementBackColor
		{
			get
			{
				// An empty palette is replaced by the built-in one before entry 0 is read, so
				// these accessors always work on that default set; the two other color properties
				// below follow the same rule.
				if( gaugeColorPalette.Count == 0 )
				{
					InitGaugeColorPalette();
					return gaugeColorPalette[0].backColor;
				}

				return gaugeColorPalette[0].backColor;
			}
			set
			{
				if( gaugeColorPalette.Count == 0 )
				{
					InitGaugeColorPalette();
					gaugeColorPalette[0].backColor = value;
				}
				else
				{
					gaugeColorPalette[0].backColor = value;
				}
			}
		}

		/// <summary>
		/// スコアゲージ差分カラー
		/// </summary>
		public Color32 GaugeColorElementRiseColor
		{
			get
			{
				if( gaugeColorPalette.Count == 0 )
				{
					InitGaugeColorPalette();
					return gaugeColorPalette[0].riseColor;
				}
				
				return gaugeColorPalette[0].riseColor;
			}
			set
			{
				if( gaugeColorPalette.Count == 0 )
				{
					InitGaugeColorPalette();
					gaugeColorPalette[0].riseColor = value;
				}
				else
				{
					gaugeColorPalette[0].riseColor = value;
				}
			}
		}

		/// <summary>
		/// スコアゲージバーカラー
		/// </summary>
		public Color32 GaugeColorElementBarColor
		{
			get
			{
				if( gaugeColorPalette.Count == 0 )
				{
					InitGaugeColorPalette();
					return gaugeColorPalette[0].barColor;
				}
				
				return gaugeColorPalette[0].barColor;
			}
			set
			{
				if( gaugeColorPalette.Count == 0 )
				{
					InitGaugeColorPalette();
					gaugeColorPalette[0].barColor = value;
				}
				else
				{
					gaugeColorPalette[0].barColor = value;
				}
			}
		}

		/// <summary>
		/// スコアゲージ色パレット初期化.
		/// </summary>
		public void InitGaugeColorPalette()
		{
			// Assigns a new list instead of clearing the old one, which discards any palette set
			// in the inspector. It has eleven entries, all sharing the same rise color. From entry
			// 1 on, each entry's bar color is the next entry's back color, e.g. entry 1's bar
			// (40,240,0) is entry 2's back.
			gaugeColorPalette = new List<GaugeColor>();
			gaugeColorPalette.Add(new GaugeColor(new Color32(130, 130, 130, 255), new Color32( 0, 216, 255, 255), new Color32(232, 6, 128, 255)));
			gaugeColorPalette.Add(new GaugeColor(new Color32(105,   0, 200, 255), new Color32( 0, 216, 255, 255), new Color32( 40, 240,   0, 255)));
			gaugeColorPalette.Add(new GaugeColor(new Color32( 40, 240,   0, 255), new Color32( 0, 216, 255, 255), new Color32(255, 240,   5, 255)));
			gaugeColorPalette.Add(new GaugeColor(new Color32(255, 240,   5, 255), new Color32( 0, 216, 255, 255), new Color32(  0,  45, 255, 255)));
			gaugeColorPalette.Add(new GaugeColor(new Color32(  0,  45, 255, 255), new Color32( 0, 216, 255, 255), new Color32(255,  65,  35, 255)));
			gaugeColorPalette.Add(new GaugeColor(new Color32(255,  65,  35, 255), new Color32( 0, 216, 255, 255), new Color32(135, 215, 215, 255)));
			gaugeColorPalette.Add(new GaugeColor(new Color32(135, 215, 215, 255), new Color32( 0, 216, 255, 255), new Color32(240, 125, 125, 255)));
			gaugeColorPalette.Add(new GaugeColor(new Color32(240, 125, 125, 255), new Color32( 0, 216, 255, 255), new Color32(200, 240, 190, 255)));
			gaugeColorPalette.Add(new GaugeColor(new Color32(200, 240, 190, 255), new Color32( 0, 216, 255, 255), new Color32(210, 180, 255, 255)));
			gaugeColorPalette.Add(new GaugeColor(new Color32(210, 180, 255, 255), new Color32( 0, 216, 255, 255), new Color32(170, 240, 250, 255)));
			gaugeColorPalette.Add(new GaugeColor(new Color32(170, 240, 250, 255), new Color32( 0, 216, 255, 255), new Color32(255, 250, 205, 255)));
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public void Refresh(Params p, int compareScore = 0, int compareEnergy = 0)
		{
			// Rise labels are cleared on every refresh, so RefreshRise has to be called after
			// Refresh for them to stay visible.
			scoreRise.text = string.Empty;
			energyRise.text = string.Empty;

			if( p != null )
			{
				score.text = p.score.ToString();
				score.color = enabledColor;
				scoreIcon.color = enabledColor;
				energy.text = p.energy.ToString();
				energy.color = enabledColor;
				energyIcon.color = enabledColor;

				// Highlights only when a positive comparison value is strictly below the new
				// value. With compareScore 100 and score 120 the text takes the rise color; the
				// default of 0 never highlights.
				if( 0 < compareScore && compareScore < p.score )
				{
					score.color = p.isRCard ? riseColorR : riseColor;
				}
				
				if( 0 < compareEnergy && compareEnergy < p.energy )
				{
					energy.color = p.isRCard ? riseColorR : riseColor;
				}

				UpdateScoreGauge(p);
				UpdateEnergyGauge(p);
			}
			else
			{
				// With no parameters both stats show "-" in the disabled tint, and both gauges are
				// emptied and painted with palette entry 0.
				score.text = "-";
				score.color = disabledColor;
				scoreIcon.color = disabledColor;
				energy.text = "-";
				energy.color = disabledColor;
				energyIcon.color = disabledColor;
				scoreGauge.Clear();
				energyGauge.Clear();
				ApplyColor(scoreGauge, gaugeColorPalette[0]);
				ApplyColor(energyGauge, gaugeColorPalette[0]);
			}
		}

		/// <summary>
		/// スコアゲージアニメーション付き更新.
		/// </summary>
		/// <param name="p">パラメータ.</param>
		/// <param name="pAnimGauge">スコアゲージアニメーション付きパラメータ.</param>
		public void RefreshAnimGauge(Params p, ParamsAnimGauge pAnimGauge)
		{
			// RC cards use white text rather than enabledColor. A delta of 15 shows "+15" and a
			// delta of -3 shows "-3". Only a nonzero delta starts the animated gauge; other cards
			// go through Refresh with zero comparison values, so nothing is highlighted.
			if( p.isRCard )
			{
				scoreRise.text = string.Empty;
				energyRise.text = string.Empty;
				score.text = p.score.ToString();
				score.color = Color.white;
				energy.text = p.energy.ToString();
				energy.color = Color.white;

				if( pAnimGauge.deltaScore != 0 )
				{
					scoreRise.text = 0 < pAnimGauge.deltaScore ? string.Format("+{0}", pAnimGauge.deltaScore) : pAnimGauge.deltaScore.ToString();
					scoreRise.color = riseColor;

					UpdateScoreGauge(pAnimGauge);
				}
				else
				{
					UpdateScoreGauge(p);
				}

				UpdateEnergyGauge(p);
			}
			else
			{
				Refresh(p);
			}
		}

		/// <summary>
		/// 上がり幅を更新.
		/// </summary>
		/// <param name="p"></param>
		/// <param name="deltaScore">上がり幅.</param>
		/// <param name="deltaEnergy">上がり幅.</param>
		public void RefreshRise(Params p, int deltaScore, int deltaEnergy)
		{
			// Only positive deltas write a label; zero or negative deltas leave the label as the
			// last refresh set it. RC cards keep their current gauges, while other cards redraw
			// theirs with the deltas included.
			if( p != null )
			{
				var color = p.isRCard ? riseColorR : riseColor;

				if( 0 < deltaScore )
				{
					scoreRise.text = string.Format("+{0}", deltaScore);
					scoreRise.color = color;
				}

				if( 0 < deltaEnergy )
				{
					energyRise.text = string.Format("+{0}", deltaEnergy);
					energyRise.color = color;
				}

				if( !p.isRCard )
				{
					UpdateScoreGauge(p, deltaScore);
					UpdateEnergyGauge(p, deltaEnergy);
				}
			}
		}

		/// <summary>
		/// スコアゲージを更新.
		/// </summary>
		/// <param name="p">パラメータ.</param>
		/// <param name="deltaScore">差分スコア.</param>
		void UpdateScoreGauge(Params p, int deltaScore = 0)
		{
			// The rise fill is reset and decoration is stopped first, so nothing left over from an
			// earlier animated update stays on screen.
			scoreGauge.RiseBar.fillAmount = 0;
			scoreGauge.StopDecoration();

			// RC cards use scoreAmount directly as the fill with the tail shown. Other cards let
			// ApplyGauge work out the fill from maxCardScore, score and the delta. In both cases
			// p.scoreColor picks the palette entry.
			if( p.isRCard )
			{
				scoreGauge.ShowTail();
				scoreGauge.Value = p.scoreAmount;
				ApplyColor(scoreGauge, gaugeColorPalette[p.scoreColor]);
			}
			else
			{
				scoreGauge.HideTail();
				scoreGauge.ApplyGauge(p.maxCardScore, p.score, deltaScore);
				ApplyColor(scoreGauge, gaugeColorPalette[p.scoreColor]);
			}
		}

		/// <summary>
		/// スコアゲージを更新.
		/// </summary>
		/// <param name="p">パラメータ.</param>
		void UpdateScoreGauge(ParamsAnimGauge p)
		{
			// The gauge first shows the state before the change, using barValuePrev and the
			// palette entry scoreColorPrev, with tail and decoration on.
			scoreGauge.RiseBar.fillAmount = 0;

			scoreGauge.ShowTail();
			scoreGauge.PlayDecoration(true);
			scoreGauge.Value = p.barValuePrev;
			ApplyColor(scoreGauge, gaugeColorPalette[p.scoreColorPrev]);

			Wait.OnProgressCallback callback = h =>
			{
				// Unity's equality treats a destroyed component as null, so the running wait is
				// stopped once this view is gone instead of writing to destroyed UI.
				if( this == null )
				{
					Wait.Stop(h);
					return;
				}
				
				// Each tick passes the Wait progress through ScoreFunc, then feeds that result to
				// barValueFunc for the fill and to scoreColorFunc for the palette index. The index
				// it returns must be between 0 and the palette size minus one.
				float progress = p.ScoreFunc(h.Progress);
				float barValue = p.barValueFunc(progress);
				int scoreColor = p.scoreColorFunc(progress);

				// スコアゲージ数値.
				scoreGauge.Value = barValue;

				// スコアゲージ色.
				ApplyColor(scoreGauge, gaugeColorPalette[scoreColor]);
			};

			// A positive delay runs a plain wait first, and its callback starts the progress wait
			// only if the view still exists. A zero or negative delay starts the progress wait at
			// once.
			if( 0f < p.timeDelay )
			{
				Wait.Active(p.timeDelay, false, h =>
				            {
					if(this != null)
					{
						Wait.ActiveWithProgress(p.timeLength, false, callback);
					}
				});
			}
			else
			{
				Wait.ActiveWithProgress(p.timeLength, false, callback);
			}
		}

		/// <summary>
		/// エナジーゲージを更新.
		/// </summary>
		void UpdateEnergyGauge(Params p, int deltaEnergy = 0)
		{
			// The energy gauge never shows a tail or decoration. RC cards get an empty gauge in
			// palette entry 1, and other cards fill from maxCardEnergy and energy in entry 0,
			// whatever scoreColor is.
			energyGauge.RiseBar.fillAmount = 0;
			energyGauge.HideTail();
			energyGauge.StopDecoration();

			if( p.isRCard )
			{
				energyGauge.Value = 0f;
				ApplyColor(energyGauge, gaugeColorPalette[1]);
			}
			else
			{
				energyGauge.ApplyGauge(p.maxCardEnergy, p.energy, deltaEnergy);
				ApplyColor(energyGauge, gaugeColorPalette[0]);
			}
		}

		/// <summary>
		/// ゲージ色を適用.
		/// </summary>
		/// <param name="view">ゲージビュー.</param>
		/// <param name="c">適用するゲージ色.</param>
		void ApplyColor(CardStatGaugeView view, GaugeColor c)
		{
			// Passes the three colors in back, rise, bar order.
			view.ApplyColor(c.backColor, c.riseColor, c.barColor);
		}
	}
}
