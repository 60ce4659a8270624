/*
 * Draws the play field of a rhythm game through NGUI-style components. It positions and batches
 * notes and long-note lines, and drives guides, hit bursts, judgement and combo text, touch-track
 * flashes, fever layers with fading backgrounds and particles, the score roll, gauges, side
 * decorations and card tier colors. Awake and Collect prepare the cached UI objects once, Clear
 * resets them for a new run, and Start anchors the side-ball timers. Each frame the caller runs
 * BeginRender, then UpdateNotePosition before any Render method that reads a note's positions,
 * then EndRender; LateUpdate closes particle batches only in frames that began one. FeverLevel and
 * FeverFxSelected are shared state read by note, line, gauge and particle drawing.
 */
using UnityEngine;
using System;
using Ext.Collection.AntiGC;
using Ext.Unity3D;
using com.quaretra.project.ngui;
using com.quaretra.project.app.view.scene;

namespace com.quaretra.project.app.view.ingame
{
	/// <summary>
	/// Arrays such as Guides, NoteCoolbombs and TouchTracks are indexed by channel or track number,
	/// so their lengths must cover every channel id or track index the caller passes in.
	/// </summary>
	public class IngameRenderer : MonoBehaviour
	{
		/// <summary>
		/// RenderNote skips a note while its Pos01 is below this value; with the default a note is
		/// drawn only once Pos01 reaches 0.5.
		/// </summary>
		public float NoteCutOut = 0.5f;
		/// <summary>
		/// Same cut for RenderLongLine, tested against the starting note's Pos01.
		/// </summary>
		public float LineCutOut = 0.5f;
		/// <summary>
		/// Fraction of a note's 2D height used as the long line's thickness at that note's end.
		/// </summary>
		public const float LineHeightScale = 0.4f;
		
		/// <summary>
		/// Tint for missed long notes and for long lines drawn in the miss state; White is the
		/// semi-transparent normal line tint.
		/// </summary>
		public static readonly Color DarkGray = new Color(0.2f, 0.2f, 0.2f, 0.25f);
		public static readonly Color White = new Color(1f, 1f, 1f, 0.2f);
		
		public UIPanel MainPanel;
		public UIAtlas ObjectAtlas;
		public UICache HudBase;
		public UIAtlas HudAtlas;
		public UITexture BG;
		
		public UIBatchSpriteSorter NoteBatchSorter;
		public UIBatchSprite NoteBatchSprite;
		public UIBatchPolySprite LineBatchPolySprite;
		/// <summary>
		/// Range of sprite slots in NoteBatchSprite for one special note type: StartIndex is the
		/// first slot and MaxNum the count, and SetupSpecialNoteAnimations fills twelve slots from
		/// StartIndex.
		/// </summary>
		[Serializable]
		public class SpecialNoteResourceData
		{
			public int StartIndex;
			public int MaxNum;
			public SpecialNoteResourceData(int s, int m){ this.StartIndex = s; this.MaxNum = m; }
		}
		public SpecialNoteResourceData[] SpecialNoteResources;
		public UIBatchSpriteSorter ParticleBatchSorter;
		
		/// <summary>
		/// Full 2D note size, reached when PosAccel01 is 1 because UpdateNotePosition multiplies it
		/// by that value.
		/// </summary>
		public Vector3 NoteScaleMaximum;
		public Vector3 LongNoteScaleMaximum;
		public Perspective2dSettings Perspective2dSetting;
		public UICache[] NoteCoolbombs;
		public UICache TargetBarAnimObj;
		
		[Serializable]
		public class GemUIData
		{
			public UICache Base;
			public UICache SpriteAnimBase;
			public UICache Sprite;
			public UICache WaveAnimBase;
			public UISprite WaveColor1;
			public UISprite WaveColor2;
			public UICache RainbowAnimBase;
		}
		public enum GEM_EFFECT_TYPE : int
		{
			None = 0,
			Wave = 1,
			Rainbow = 2,
		}
		[Serializable]
		public class JudgeFx
		{
			public UICache Text;
			public UICache Combo;
			public UINumber ComboNum;
		}
		public JudgeFx[] Judges;
		public UINumber ComboSuperNum;
		public UICache JudgeCardFxBase;
		public AnimationClip[] JudgeCardFxAnim;
		/// <summary>
		/// Filled in Awake from JudgeCardFxBase, one state per clip in JudgeCardFxAnim at the same
		/// index.
		/// </summary>
		private AnimationState[] JudgeCardFxAnimState;
		public UICache[] JudgeCardFxs;
		
		public Transform MissShakeAnimTrans;
		public float MissShakeAnimPower = 10f;
		public float MissShakeAnimAccel = 2f;
		public float MissShakeAnimSec = 0.5f;
		/// <summary>
		/// Remaining seconds of the miss shake; the shake counts as playing while this is above
		/// zero, and RenderMissShake counts it down by frame time.
		/// </summary>
		public float MissShakeAnimSecRemain;
		public bool IsMissShakeAnimPlaying{
			get{ return (0f < this.MissShakeAnimSecRemain); }
		}
		
		public UICache GaugeSiren;
		
		/// <summary>
		/// With force set, or with no action component, the value goes straight to the gauge and
		/// the action is resynced to it. Otherwise the action is asked to play toward the value
		/// from the current time, and if Play returns false the gauge takes the action's current
		/// value at once.
		/// </summary>
		public static void SetGauge(UIFrameAnimationGauge gauge, UIGaugeNormalizedAction gaugeAction, float value, bool force)
		{
			if(force || !gaugeAction){ gauge.Value = value; if(gaugeAction){ gaugeAction.Set(value); } return; }
			
			float curTime = Time.time;
			if(!gaugeAction.Play(value, curTime)){ gauge.Value = gaugeAction.Value; }
		}
		/// <summary>
		/// Called each frame from RenderGauges: advances an action that is not stopped and copies
		/// its value to the gauge, then lets the gauge animate whether or not an action ran.
		/// </summary>
		public static void UpdateGauge(UIFrameAnimationGauge gauge, UIGaugeNormalizedAction gaugeAction)
		{
			if(null != gaugeAction && gaugeAction.State != UIGaugeNormalizedAction.ACTION_STATE.STOP)
			{
				gaugeAction.Update_(Time.time);
				gauge.Value = gaugeAction.Value;
			}
			gauge.Animate();
		}
		
		[Serializable]
		public class CardBonusData
		{
			public UICache Obj;
			public UINumber Num;
			public UISpriteColor Color;
		}
		public CardBonusData CardBonus;
		
		public UICache CardBase;
		[HideInInspector] public UIAtlas.Sprite[] CardStarSprites;
		public IngameCardObject CardFront;
		public IngameCardObject CardRear;
		public IngameCardObject CardTemp;
		/// <summary>
		/// Each palette holds five colors indexed by card tier plus one (tiers -1 to 3) in
		/// SetCardTierColor, which stores its picks in the CurrentTierColor fields.
		/// </summary>
		public Color[] CardTierColors = new Color[] {
			new Color(0.333f, 0.333f, 0.333f, 1f),
			new Color(0f, 0f, 1f),
			new Color(0f, 1f, 0f),
			new Color(1f, 0f, 0f),
			new Color(1f, 0f, 1f),
		};
		public Color[] CardTierColorsEff = new Color[] {
			new Color(0.333f, 0.333f, 0.333f, 1f),
			new Color(0f, 0f, 1f),
			new Color(0f, 1f, 0f),
			new Color(1f, 0f, 0f),
			new Color(1f, 0f, 1f),
		};
		public Color[] CardTierColorsDark = new Color[] {
			new Color(0.333f, 0.333f, 0.333f, 1f),
			new Color(0f, 0f, 1f),
			new Color(0f, 1f, 0f),
			new Color(1f, 0f, 0f),
			new Color(1f, 0f, 1f),
		};
		public Color[] CardTierColorsFont = new Color[] {
			new Color(0.333f, 0.333f, 0.333f, 1f),
			new Color(0f, 0f, 1f),
			new Color(0f, 1f, 0f),
			new Color(1f, 0f, 0f),
			new Color(1f, 0f, 1f),
		};
		public Color[] CardTierColorsGlow = new Color[] {
			new Color(0.333f, 0.333f, 0.333f, 1f),
			new Color(0f, 0f, 1f),
			new Color(0f, 1f, 0f),
			new Color(1f, 0f, 0f),
			new Color(1f, 0f, 1f),
		};
		[HideInInspector] public Color CurrentTierColor;
		[HideInInspector] public Color CurrentTierColorEff;
		[HideInInspector] public Color CurrentTierColorDark;
		[HideInInspector] public Color CurrentTierColorFont;
		[HideInInspector] public Color CurrentTierColorGlow;
		public UIAtlas CardAtlas;
		public Texture2D CardAtlasTexture;
		/// <summary>
		/// Filled either by LoadCardSprites and LoadTierSprites or by the FromLoadedData setters.
		/// </summary>
		[HideInInspector] public FastArray<UIAtlas.Sprite> CardAtlasSprites;
		[HideInInspector] public FastArray<UIAtlas.Sprite> TierAtlasSprites;
		
		public UICache CardBottomGold;
		public UICache CardBottomPlatinum;
		public UICache BottomBar;
		public UICache BottomBarEff;
		public UISpriteColor BottomBarEffColor;
		
		public UICache TrackGlowL;
		public UICache TrackGlowR;
		public UICache[] TouchTracks;
		public UISpriteColor[] TouchTrackColors;
		public AnimationClip TouchTrackOut;
		private AnimationState[] TouchTrackOutAnimState;
		
		public UICache[] Sides;
		public UICache[] SideEffs;
		public UISpriteColor[] SideEffsColor;
		public Perspective2dSettings Side2dSetting;
		
		public UICache SideBallLeft;
		public UICache SideBallRight;
		public Transform SideBallLeftTrans;
		public Transform SideBallRightTrans;
		/// <summary>
		/// Seconds per full out-and-back cycle of the left and right side balls.
		/// </summary>
		public const float SideBallAnimTime_L = 10f;
		public const float SideBallAnimTime_R = 15f;
		private float SideBallAnimStartTime_L;
		/// <summary>
		/// Start adds Time.time to both start times, so the right ball begins 9 seconds into its
		/// 15-second cycle, at phase 0.6, while the left begins at 0.
		/// </summary>
		private float SideBallAnimStartTime_R = -9f;
		public UIAtlas SideBallAtlas;
		public FastArray<UIAtlas.Sprite> SideBallSprites;
		public string[] SideBallSprNames = new string[]
		{
			"Main_side light_EM", "Main_side light_C", "Main_side light_B", "Main_side light_A", "Main_side light_S", "Main_side light_R",
		};
		
		public UICache[] Guides;
		/// <summary>
		/// Guide opacity over PosAccel01: not updated below 0.3, rising linearly to full at 0.8
		/// (0.3 plus the 0.5 length), full up to 1.0, hidden above it.
		/// </summary>
		private const float GUIDE_ALPHA_START = 0.3f;
		private const float GUIDE_ALPHA_LAST = 0.8f;
		private const float GUIDE_ALPHA_LENTH = 0.5f;
		private const float GUIDE_ALPHA_END = 1f;
		private UIAtlas.Sprite GuideSprite;
		private UIAtlas.Sprite GuideGemSprite;
		
		public UICache TopScoreBase;
		public UICache TopScoreText;
		public UINumber TopScore;
		/// <summary>
		/// Score roll state: RenderTopView records the shown value and the target, and
		/// RenderTopScores interpolates between them over TopScoreAnimDelayTime seconds.
		/// </summary>
		[HideInInspector] public float TopScoreAnimStart;
		[HideInInspector] public int TopScoreOrigin;
		[HideInInspector] public int TopScoreTarget;
		[HideInInspector] public bool TopScoreAnim;
		public float TopScoreAnimDelayTime = 0.25f;
		public UICache TopScoreRaveBonusBase;
		public UINumber TopScoreRaveBonus;
		public UICache TopMissionBase;
		public UINumber TopMission;
		public Animation TopRaveTextLoopAnim;
		[HideInInspector] public AnimationState TopRaveTextLoopAnimState;
		public UICache TopRaveBonusBase;
		public UINumber TopRaveBonus;
		public UICache TopRaveBonusEffect;
		public AnimationClip TopRaveBonusAppear;
		public AnimationClip TopRaveBonusDisappear;
		private AnimationState TopRaveBonusAppearState;
		private AnimationState TopRaveBonusDisappearState;
		[HideInInspector] public bool IsShowTopRaveBonus;

		/// <summary>
		/// Visuals for one fever level, whose index in FeverFxs is the level number. The Index
		/// fields pick sprite rows for notes and lines while this level is selected, and the Fade
		/// fields drive a timed alpha change of ColorBgs, the particles and, on fade-in, the shared
		/// FeverBg.
		/// </summary>
		[Serializable]
		public class FeverFx
		{
			public Color PressBeamColor;
			public float BgAlpha;
			public UIFrameAnimationGauge Gauge;
			public UIGaugeNormalizedAction GaugeAction;
			public UICache ColorBgs;
			public UISpriteColor ColorBgsColor;
			public Perspective2dParticle Particle;
			public string TextSpriteName;
			public float TextAnimSpeed;
			public GameObject TopRaveBonusText;
			
			/// <summary>
			/// First sprite indices for tap notes, long starts, other long-note pieces and the
			/// three long-line UV sets, read while this level is FeverFxSelected.
			/// </summary>
			public int NoteIndex;
			public int LongStartIndex;
			public int LongNoteIndex;
			public int LongLineIndex;
			
			/// <summary>
			/// A running fade is stored as a start alpha and the distance to move, plus a start
			/// time and a duration; FeverBg moves between the two DarkBg values during a fade-in.
			/// </summary>
			private float FadeAlphaStart;
			private float FadeAlphaLength;
			private float FadeTimeStart;
			private float FadeTimeLength;
			private bool IsFadeOut;
			private float FadeDarkBgAlphaStart;
			private float FadeDarkBgAlphaEnd;
			
			public bool IsFocused{ get; private set; }
			public UIAtlas.Sprite TextSprite{ get; private set; }
			
			/// <summary>
			/// Clears focus and any fade, hides the color background and particles at zero alpha,
			/// resolves TextSprite from FeverText's atlas, and sets the gauge at once; Clear passes
			/// 1 for level 0 and 0 for the others.
			/// </summary>
			public void Init(IngameRenderer renderer, float firstGaugeValue)
			{
				this.IsFocused = false;
				
				this.FadeTimeStart = this.FadeTimeLength = 0f;
				if(this.ColorBgs.gameObject)
				{
					this.ColorBgs.Rebuild(false);
					this.ColorBgsColor.Alpha = this.ColorBgsColor.ForceAlpha = 0f;
				}
				if(this.Particle){ this.Particle.ForceAlpha = 0f; }
				
				UICache feverText = renderer.FeverText;
				if(feverText && feverText.sprite && !string.IsNullOrEmpty(this.TextSpriteName))
				{ this.TextSprite = feverText.sprite.atlas.GetSprite(this.TextSpriteName); }
				
				IngameRenderer.SetGauge(this.Gauge, this.GaugeAction, firstGaugeValue, true);
			}
			/// <summary>
			/// A fade is running while FadeTimeStart is nonzero; Fade zeroes both time fields when
			/// the fade completes.
			/// </summary>
			public bool IsFade{ get{ return (0f != this.FadeTimeStart); } }
			
			/// <summary>
			/// Gaining focus starts a fade-in and shows the bonus text. Every call also sets
			/// FeverBg alpha directly unless a fade runs, swaps the fever text sprite, and retints
			/// the first 13 touch tracks with PressBeamColor while keeping each track's own alpha.
			/// It then calls Gauge.Play(0) and sets the rave text loop to its midpoint at this
			/// level's speed.
			/// </summary>
			public void SetFocus(IngameRenderer renderer, float fadeTime)
			{
				if(!this.IsFocused)
				{
					this.IsFocused = true;
					this.SetFadeIn(fadeTime, renderer);
					if(this.TopRaveBonusText){ this.TopRaveBonusText.SetActive(true); }
				}
				if(!this.IsFade)
				{ renderer.FeverBg.sprite.alpha = this.BgAlpha; }
				renderer.FeverText.sprite.sprite = this.TextSprite;
				renderer.FeverText.sprite.isChanged = true;
				{
					Color linecolor = this.PressBeamColor;
					for(int trackI = 0; 13 != trackI; ++trackI)
					{
						UISpriteColor track = renderer.TouchTrackColors[trackI];
						linecolor.a = track.Color.a;
						renderer.TouchTrackColors[trackI].ForceUpdate(linecolor);
					}
				}
				this.Gauge.Play(0);
				renderer.TopRaveTextLoopAnimState.normalizedTime = 0.5f;
				renderer.TopRaveTextLoopAnimState.speed = this.TextAnimSpeed;
			}
			/// <summary>
			/// Used for a level that is passed on the way up: it loses focus with a fade-out and
			/// its gauge is forced full. Hide does the same but forces the gauge to 0 and stops it.
			/// </summary>
			public void Up(float fadeTime)
			{
				if(this.IsFocused)
				{
					this.IsFocused = false;
					this.SetFadeOut(fadeTime);
					if(this.TopRaveBonusText){ this.TopRaveBonusText.SetActive(false); }
				}
				IngameRenderer.SetGauge(this.Gauge, this.GaugeAction, 1f, true);
			}
			public void Hide(float fadeTime)
			{
				if(this.IsFocused)
				{
					this.IsFocused = false;
					this.SetFadeOut(fadeTime);
					if(this.TopRaveBonusText){ this.TopRaveBonusText.SetActive(false); }
				}
				IngameRenderer.SetGauge(this.Gauge, this.GaugeAction, 0f, true);
				this.Gauge.Stop();
			}
			/// <summary>
			/// Activates the background and restarts particles when rave particles are enabled. The
			/// fade time is scaled by the alpha still to cover: from 0.4 with fadeTime 1.5 the fade
			/// covers 0.6 in 0.9 seconds. With zero time or alpha already at 1, no fade is started.
			/// </summary>
			private void SetFadeIn(float fadeTime, IngameRenderer renderer)
			{
				if(this.ColorBgs.gameObject)
				{
					this.ColorBgs.gameObject.SetActive(true);
					if(IngameView.EnableRaveParticle
						&& this.Particle)
					{
						this.Particle.Clear();
						this.Particle.StartRandom(Time.time, 100f, 100f);
					}
					if(0f < fadeTime)
					{
						float curAlpha = this.ColorBgsColor.ForceAlpha;
						if(1f > curAlpha)
						{
							this.FadeAlphaStart = curAlpha;
							this.FadeAlphaLength = 1f - curAlpha;
							fadeTime *= this.FadeAlphaLength;
							this.FadeTimeStart = Time.time;
							this.FadeTimeLength = fadeTime;
							this.FadeDarkBgAlphaStart = renderer.FeverBg.sprite.alpha;
							this.FadeDarkBgAlphaEnd = this.BgAlpha;
							this.IsFadeOut = false;
						}
					}
				}
			}
			/// <summary>
			/// Scales the time by the current alpha, so from 0.5 a 1.5-second setting takes 0.75
			/// seconds. With no time, or alpha already 0, the background is deactivated at once.
			/// </summary>
			private void SetFadeOut(float fadeTime)
			{
				if(this.ColorBgs.gameObject)
				{
					if(0f < fadeTime)
					{
						float curAlpha = this.ColorBgsColor.ForceAlpha;
						if(0f < curAlpha)
						{
							this.FadeAlphaStart = curAlpha;
							this.FadeAlphaLength = curAlpha;
							fadeTime *= this.FadeAlphaLength;
							this.FadeTimeStart = Time.time;
							this.FadeTimeLength = fadeTime;
							this.IsFadeOut = true;
						}else{ this.ColorBgs.gameObject.SetActive(false); }
					}else{ this.ColorBgs.gameObject.SetActive(false); }
				}
			}
			/// <summary>
			/// Called from LateUpdate while IsFade is true, and progress is clamped to 1, which
			/// ends the fade. Fading in from 0.4 over 0.9 s, after 0.45 s fade01 is 0.5 and alpha
			/// is 0.4 + 0.3 = 0.7. A completed fade-out deactivates the background; a fade-in also
			/// lerps FeverBg alpha.
			/// </summary>
			public void Fade(IngameRenderer renderer)
			{
				float diff = Time.time - this.FadeTimeStart;
				float fade01 = diff / this.FadeTimeLength;
				if(1f <= fade01){ fade01 = 1f; this.FadeTimeStart = this.FadeTimeLength = 0f; }
				float changeAlpha = fade01 * this.FadeAlphaLength;
				float curAlpha = (this.IsFadeOut ? (this.FadeAlphaStart - changeAlpha) : (this.FadeAlphaStart + changeAlpha));
				this.ColorBgsColor.ForceAlpha = curAlpha;
				if(IngameView.EnableRaveParticle
					&& this.Particle)
				{
					this.Particle.ForceAlpha = curAlpha;
				}
				if(this.IsFadeOut)
				{
					if(1f == fade01)
					{
						this.ColorBgs.gameObject.SetActive(false);
					}
				}else{
					renderer.FeverBg.sprite.alpha = Mathf.Lerp(this.FadeDarkBgAlphaStart, this.FadeDarkBgAlphaEnd, fade01);
				}
			}
		}
		public FeverFx[] FeverFxs;
		[HideInInspector] public FeverFx FeverFxSelected;
		[HideInInspector] public int FeverLevel;
		public UICache FeverBg;
		public UICache FeverText;
		public float FeverFadeOutTime = 1.5f;
		public float FeverFadeInTime = 1.5f;
		
		public UIFrameAnimationGauge LifeGaugeEraseBack;
		public UIGaugeNormalizedAction LifeGaugeEraseBackAction;
		
		#region [MonoBehaviour]
		/// <summary>
		/// Set by BeginRender and cleared by LateUpdate, so particle batches are closed only in
		/// frames that opened them.
		/// </summary>
		private bool IsBeginRender = false;
		
		/// <summary>
		/// Splits a value into its integer part and two truncated decimals, so 30.5 shows as 30 and
		/// 50.
		/// </summary>
		[Serializable]
		[UnityEngine.SerializeField]
		public sealed class FPSUtil
		{
			public UINumber High;
			public UINumber Low;
			
			public void Set(float v)
			{
				uint h = (uint)v;
				uint l = (uint)((v - h) * 100f);
				this.High.Value = h;
				this.Low.Value = l;
			}
		}
		
		public FPSUtil Fps;
		public FPSUtil FpsMax;
		public FPSUtil FpsMin;
		public FPSUtil FpsAve;
		public UICache FpsBase;
		
		/// <summary>
		/// One-time setup, skipped when the component is disabled. Collect runs first so the caches
		/// exist before alphas and animations are touched. Animation states are cached by clip
		/// name. UI components in children, inactive ones included, are initialised if not done
		/// yet, and a garbage collection is forced at the end.
		/// </summary>
		private void Awake()
		{
			if(!enabled){ return; }
			
			this.Collect();
			
			for(int i = 0; this.Guides.Length != i; ++i){ this.Guides[i].sprite.alpha = 0f; }
			this.GuideSprite = this.ObjectAtlas.GetSprite("note_guide 01");
			this.GuideGemSprite = this.ObjectAtlas.GetSprite("gem_guide 01");
			
			this.CardStarSprites = new UIAtlas.Sprite[5];
			this.CardStarSprites[0] = this.CardAtlas.GetSprite("Small_C");
			this.CardStarSprites[1] = this.CardAtlas.GetSprite("Small_B");
			this.CardStarSprites[2] = this.CardAtlas.GetSprite("Small_A");
			this.CardStarSprites[3] = this.CardAtlas.GetSprite("Small_S");
			this.CardStarSprites[4] = this.CardAtlas.GetSprite("star_royal");
			
			this.TouchTrackOutAnimState = new AnimationState[this.TouchTracks.Length];
			for(int i = 0, i_max = this.TouchTracks.Length; i != i_max; ++i)
			{
				this.TouchTrackOutAnimState[i] = this.TouchTracks[i].animation[this.TouchTrackOut.name];
				// Each track's out animation runs at speed SideBallAnimTime_L, that is 10.
				this.TouchTrackOutAnimState[i].speed = SideBallAnimTime_L;
			}
			this.SideBallSprites = new FastArray<UIAtlas.Sprite>(this.SideBallSprNames.Length);
			for(int i = 0; this.SideBallSprNames.Length != i; ++i)
			{ this.SideBallSprites.Add(this.SideBallAtlas.GetSprite(this.SideBallSprNames[i])); }
			
			if(null != this.TopRaveTextLoopAnim)
			{
				this.TopRaveTextLoopAnimState = this.TopRaveTextLoopAnim[this.TopRaveTextLoopAnim.clip.name];
			}
			
			this.HudBase.gameObject.SetActive(IngameView.EnableHud);
			
			this.TopRaveBonusAppearState = this.TopRaveBonusBase.animation[this.TopRaveBonusAppear.name];
			this.TopRaveBonusDisappearState = this.TopRaveBonusBase.animation[this.TopRaveBonusDisappear.name];
			
			this.JudgeCardFxAnimState = new AnimationState[this.JudgeCardFxAnim.Length];
			for(int i = 0; this.JudgeCardFxAnim.Length != i; ++i)
			{
				AnimationClip clip = this.JudgeCardFxAnim[i];
				this.JudgeCardFxAnimState[i] = this.JudgeCardFxBase.animation[clip.name];
			}
			
			UINumber[] numbers = this.GetComponentsInChildren<UINumber>(true);
			for(int i = 0; numbers.Length != i; ++i)
			{ if(numbers[i] && !numbers[i].IsInit){ numbers[i].Init(); } }
			UIPanel[] panels = this.GetComponentsInChildren<UIPanel>(true);
			for(int i = 0; panels.Length != i; ++i)
			{ if(panels[i]){ panels[i].Refresh(); } }
			UISpriteColor[] spriteColors = this.GetComponentsInChildren<UISpriteColor>(true);
			for(int i = 0; spriteColors.Length != i; ++i)
			{ if(spriteColors[i] && !spriteColors[i].IsInited){ spriteColors[i].Init(); } }
			UISpriteColorGroup[] spriteColorGroups = this.GetComponentsInChildren<UISpriteColorGroup>(true);
			for(int i = 0; spriteColorGroups.Length != i; ++i)
			{ if(spriteColorGroups[i] && !spriteColorGroups[i].IsInited){ spriteColorGroups[i].Init(); } }
			UISpriteFrame[] spriteFrames = this.GetComponentsInChildren<UISpriteFrame>(true);
			for(int i = 0; spriteFrames.Length != i; ++i)
			{ if(spriteFrames[i] && !spriteFrames[i].IsInited){ spriteFrames[i].Init(); } }
			
			System.GC.Collect();
		}
		/// <summary>
		/// Rebuilds every cached UI object once, and the bool passed sets its starting visibility.
		/// It is true for the bottom bar, sides, side balls, fever background and text, and false
		/// for the short-lived effects. Combo, mission and rave bonus objects are rebuilt only when
		/// their object is assigned.
		/// </summary>
		private void Collect()
		{
			this.RebuildArr(this.NoteCoolbombs, false);
			this.TargetBarAnimObj.Rebuild(this.TargetBarAnimObj.gameObject, false);
			for(int i = 0; this.Judges.Length != i; ++i)
			{
				JudgeFx fx = this.Judges[i];
				fx.Text.Rebuild(fx.Text.gameObject, false);
				if(null != fx.Combo.gameObject)
				{ fx.Combo.Rebuild(fx.Combo.gameObject, false); }
			}
			for(int i = 0; this.JudgeCardFxs.Length != i; ++i){ this.JudgeCardFxs[i].Rebuild(this.JudgeCardFxs[i].gameObject, false); }
			this.JudgeCardFxBase.Rebuild(this.JudgeCardFxBase.gameObject, false);
			this.RebuildArr(this.TouchTracks, false);
			
			this.BottomBar.Rebuild(this.BottomBar.gameObject, true);
			this.BottomBarEff.Rebuild(this.BottomBarEff.gameObject, true);
			this.RebuildArr(this.Sides, true);
			this.RebuildArr(this.SideEffs, true);
			this.SideBallLeft.Rebuild(this.SideBallLeft.gameObject, true);
			this.SideBallRight.Rebuild(this.SideBallRight.gameObject, true);
			
			this.CardBottomGold.Rebuild(this.CardBottomGold.gameObject, false);
			this.CardBottomPlatinum.Rebuild(this.CardBottomPlatinum.gameObject, false);
			
			this.RebuildArr(this.Guides, false);
			
			this.GaugeSiren.Rebuild(false);
			
			CardBonusData cardBonus = this.CardBonus;
			cardBonus.Obj.Rebuild(false);
			
			if(null != this.TopMissionBase.gameObject)
			{ this.TopMissionBase.Rebuild(this.TopMissionBase.gameObject, false); }
			
			if(null != this.TopRaveBonusBase.gameObject)
			{ this.TopRaveBonusBase.Rebuild(this.TopRaveBonusBase.gameObject, false); }
			if(null != this.TopRaveBonusEffect.gameObject)
			{ this.TopRaveBonusEffect.Rebuild(this.TopRaveBonusEffect.gameObject, true); }
			
			this.FeverBg.Rebuild(true);
			this.FeverText.Rebuild(true);
			
			this.CardBase.Rebuild(this.CardBase.gameObject != null);
			this.CardFront.Rebuild();
			this.CardRear.Rebuild();
			this.CardTemp.Rebuild();
		}
		/// <summary>
		/// Returns everything to its idle state for a new run. Fever levels are re-initialised,
		/// effects hidden, guides set to zero alpha, and score and rave bonus zeroed. The gauges
		/// are set to the starting fever state, and a card change still playing is stopped.
		/// </summary>
		public void Clear()
		{
			for(int i = 0; this.FeverFxs.Length != i; ++i)
			{ this.FeverFxs[i].Init(this, 0 == i ? 1f : 0f); }
			this.HideArr(this.NoteCoolbombs, true);
			this.TargetBarAnimObj.AnimationPlayAndShow(false, true);
			for(int i = 0; this.Judges.Length != i; ++i)
			{
				JudgeFx fx = this.Judges[i];
				fx.Text.AnimationPlayAndShow(false, true);
				if(null != fx.Combo.gameObject)
				{ fx.Combo.AnimationPlayAndShow(false, true); }
			}
			for(int i = 0; this.JudgeCardFxs.Length != i; ++i)
			{ this.JudgeCardFxs[i].gameObject.SetActive(false); }
			this.JudgeCardFxBase.AnimationPlayAndShow(false, true);
			this.HideArr(this.TouchTracks, true);
			this.HideArr(this.Guides, false);
			for(int i = 0; this.Guides.Length != i; ++i){ this.Guides[i].sprite.alpha = 0f; }
			if(null != this.TopScore){ this.TopScore.Value = 0; }
			if(null != this.TopRaveBonus){ this.TopRaveBonus.Value = 0; }
			this.RenderFeverAndLifeGaugeFirst();
			
			if(null != this.TopScoreRaveBonusBase.gameObject){ this.TopScoreRaveBonusBase.AnimationPlayAndShow(false, true); }
			
			this.MainPanel.Refresh();
			
			if(!IsPlayCardChangeEnd())
			{ this.StopCardChange(); }
		}
		
		/// <summary>
		/// Writes twelve sprite names into NoteBatchSprite.SpriteNames from the slot's StartIndex,
		/// and ApplySpecialNoteAnimations then passes them to the batch. Twelve matches the 0-to-11
		/// frame range RenderNote derives from beat01.
		/// </summary>
		public void SetupSpecialNoteAnimations(int slot,
				string f0, string f1, string f2, string f3, string f4, string f5,
				string f6, string f7, string f8, string f9, string f10, string f11)
		{
			SpecialNoteResourceData r = SpecialNoteResources[slot];
			string[] names = NoteBatchSprite.SpriteNames;
			names[r.StartIndex + 0] = f0;
			names[r.StartIndex + 1] = f1;
			names[r.StartIndex + 2] = f2;
			names[r.StartIndex + 3] = f3;
			names[r.StartIndex + 4] = f4;
			names[r.StartIndex + 5] = f5;
			names[r.StartIndex + 6] = f6;
			names[r.StartIndex + 7] = f7;
			names[r.StartIndex + 8] = f8;
			names[r.StartIndex + 9] = f9;
			names[r.StartIndex + 10] = f10;
			names[r.StartIndex + 11] = f11;
		}
		public void ApplySpecialNoteAnimations()
		{ NoteBatchSprite.ChangeSpriteNames(); }
		
		public bool IsStarted { get; private set; }
		/// <summary>
		/// The side-ball start times hold offsets until here; adding Time.time anchors them to the
		/// moment the component starts.
		/// </summary>
		private void Start()
		{
			this.MainPanel.Refresh();
			this.IsStarted = true;
			this.SideBallAnimStartTime_L += Time.time;
			this.SideBallAnimStartTime_R += Time.time;
		}
		#endregion
		
		#region [renderer method]
		/// <summary>
		/// Computes positions for both the drawn tick and the calibrated tick: viewTopTickReal
		/// 1000, Tick 600 and viewDuration 800 give Pos01 0.5. Each 01 value goes through the
		/// perspective acceleration curve and then to a 2D point on the note's channel, and sizes
		/// scale with the accelerated value. The touch rectangle uses the calibrated position.
		/// </summary>
		public void UpdateNotePosition(Note note, float viewTopTickReal, int viewDuration)
		{
			note.Pos01 = (viewTopTickReal - note.Tick) / viewDuration;
			note.PosCali01 = (viewTopTickReal - note.TickCali) / viewDuration;
			
			note.PosAccel01 = this.Perspective2dSetting.ToAcceleration(note.Pos01);
			note.PosCaliAccel01 = this.Perspective2dSetting.ToAcceleration(note.PosCali01);
			
			note.Pos2d = this.Perspective2dSetting.SampleTopToBottomCen(note.ChannelId, note.PosAccel01);
			note.PosCali2d = this.Perspective2dSetting.SampleTopToBottomCen(note.ChannelId, note.PosCaliAccel01);
			
			// Long-note pieces other than the start use LongNoteScaleMaximum, and special notes
			// are drawn 10 percent larger, while Rect2d keeps the unscaled Size2d.
			note.Size2d = this.NoteScaleMaximum * note.PosAccel01;
			note.RenderSize2d = (!note.IsLongNote || note.IsLongStart) ? note.Size2d : (this.LongNoteScaleMaximum * note.PosAccel01).xy();
			if(note.IsSpecial){ note.RenderSize2d *= 1.1f; }
			float halfWid = note.Size2d.x * 0.5f;
			float halfHgt = note.Size2d.y * 0.5f;
			note.Rect2d = new Rect(note.Pos2d.x - halfWid, note.Pos2d.y - halfHgt, note.Size2d.x, note.Size2d.y);
			{
				// The touch area is 10 percent wider than the note, and 2.5 times taller for long
				// end and middle pieces or 2 times for the rest.
				Vector2 scaleMax;
				if(note.IsLongEnd)
				{
					scaleMax = this.NoteScaleMaximum * note.PosCaliAccel01;
					scaleMax.x *= 1.1f;
					scaleMax.y *= 2.5f;
					halfWid = scaleMax.x * 0.5f;
					halfHgt = scaleMax.y * 0.5f;
				}else if(note.IsLongMiddle)
				{
					scaleMax = this.NoteScaleMaximum * note.PosCaliAccel01;
					scaleMax.x *= 1.1f;
					scaleMax.y *= 2.5f;
					halfWid = scaleMax.x * 0.5f;
					halfHgt = scaleMax.y * 0.5f;
				}else{
					scaleMax = this.NoteScaleMaximum * note.PosCaliAccel01;
					scaleMax.x *= 1.1f;
					scaleMax.y *= 2f;
					halfWid = scaleMax.x * 0.5f;
					halfHgt = scaleMax.y * 0.5f;
				}
				note.TouchSize2d = scaleMax;
				note.TouchRect2d = new Rect(note.PosCali2d.x - halfWid, note.PosCali2d.y - halfHgt, note.TouchSize2d.x, note.TouchSize2d.y);
			}
		}
		/// <summary>
		/// Render order falls by 100 per note Id from 20,000,000, so Id 3 gets 19,999,700; lines
		/// use the same scheme from 10,000,000. The frame is the start index plus floor(11.99 *
		/// beat01): beat01 0.5 gives frame 5, and beat01 up to 1 stays at 11 or below. UVs are
		/// reloaded only when the cached frame differs.
		/// </summary>
		public void RenderNote(Note note, double beat01)
		{
			if(this.NoteCutOut > note.Pos01) return;
			
			int renderOrder = 20000000 - note.Id * 100;
			
			int startSpriteIdx;
			int spriteCount = 0;
			if(!note.IsSpecial)
			{
				// Normal notes take their sprite row from the selected fever level, so their look
				// follows the level; special notes use their own resource slot.
				if(note.IsLongNote){ startSpriteIdx = (note.IsLongStart ? this.FeverFxSelected.LongStartIndex : this.FeverFxSelected.LongNoteIndex); }
				else{ startSpriteIdx = this.FeverFxSelected.NoteIndex; }
			}else{
				startSpriteIdx = this.SpecialNoteResources[note.SpecialType].StartIndex;
				spriteCount = this.SpecialNoteResources[note.SpecialType].MaxNum;
			}
			int sprIdx = startSpriteIdx + (int)(11.99f * beat01);
			
			Vector2 scale2d = note.RenderSize2d;

			var noteCache = (UIBatchSprite.DefaultSpriteCache)NoteBatchSprite.RenderSprite(renderOrder);
			noteCache.UpdatePosition(note.Pos2d, scale2d, NoteBatchSprite.SpriteDefaultPivot);
			if(noteCache.sprIdx != sprIdx)
			{
				noteCache.UpdateUV(NoteBatchSprite, sprIdx);
			}
			if(note.IsLongNote)
			{
				// A long note marked as missed is drawn dark only while its own judgement is Miss
				// or None.
				if(note.LongInfo.IsMiss && (note.Judge == Note.JUDGEMENT.Miss || note.Judge == Note.JUDGEMENT.None)){ noteCache.color = DarkGray; }
				else{ noteCache.color = Color.white; }
			}else{
				noteCache.color = Color.white;
			}
		}
		/// <summary>
		/// Draws the line from this note to next as three quads of four vertices each. Vertices 0
		/// and 1 sit at the far end and 2 and 3 at this note. Quads 4-7 and 8-11 repeat the shape
		/// widened by 1 and 2 units in x and use the next two UV sets. If next is not in view, the
		/// far end is the perspective TopPos with thickness 1.
		/// </summary>
		public void RenderLongLine(Note note, Note next, double beat01, bool isMissState)
		{
			if(this.LineCutOut > note.Pos01) return;
			
			int renderOrder = 10000000 - note.Id * 100;
			bool existNext = next.IsView;

			Vector3 pos = note.Pos2d;
			Vector3 nextPos = (existNext ? next.Pos2d : this.Perspective2dSetting.TopPos);
			Vector3 yVec = (nextPos - pos).normalized;
			float ySize = note.Size2d.y * LineHeightScale;
			float nextYSize = (existNext ? next.Size2d.y * LineHeightScale : 1f);
			// Half-thickness offsets along the line's direction; below, their components are
			// swapped and x is stretched by 1.3, so each end edge lies across the line.
			Vector2 prev = yVec * ySize * 0.5f;
			Vector2 current = yVec * nextYSize * 0.5f;

			var polyCache = (UIBatchPolySprite.PolyCache)LineBatchPolySprite.RenderSprite(renderOrder);
			float corrX = current.y * 1.3f;
			polyCache.pos[0].x = nextPos.x + corrX;
			polyCache.pos[4].x = nextPos.x + corrX + 1f;
			polyCache.pos[8].x = nextPos.x + corrX + 2f;
			polyCache.pos[8].y = polyCache.pos[4].y = polyCache.pos[0].y = nextPos.y - current.x;
			polyCache.pos[1].x = nextPos.x - corrX;
			polyCache.pos[5].x = nextPos.x - corrX - 1f;
			polyCache.pos[9].x = nextPos.x - corrX - 2f;
			polyCache.pos[9].y = polyCache.pos[5].y = polyCache.pos[1].y = nextPos.y + current.x;
			corrX = prev.y * 1.3f;
			polyCache.pos[2].x = pos.x - corrX;
			polyCache.pos[6].x = pos.x - corrX - 1f;
			polyCache.pos[10].x = pos.x - corrX - 2f;
			polyCache.pos[10].y = polyCache.pos[6].y = polyCache.pos[2].y = pos.y + prev.x;
			polyCache.pos[3].x = pos.x + corrX;
			polyCache.pos[7].x = pos.x + corrX + 1f;
			polyCache.pos[11].x = pos.x + corrX + 2f;
			polyCache.pos[11].y = polyCache.pos[7].y = polyCache.pos[3].y = pos.y - prev.x;
			
			int startSpr = this.FeverFxSelected.LongLineIndex;
			Rect rect;
			rect = this.LineBatchPolySprite.UVSets[startSpr + 0].UV;
			// Each quad maps its far-end corners to the xMax side of its UV rect and its near-end
			// corners to the xMin side.
			polyCache.uv[0].x = rect.xMax; polyCache.uv[0].y = rect.yMin;
			polyCache.uv[1].x = rect.xMax; polyCache.uv[1].y = rect.yMax;
			polyCache.uv[2].x = rect.xMin; polyCache.uv[2].y = rect.yMax;
			polyCache.uv[3].x = rect.xMin; polyCache.uv[3].y = rect.yMin;
			rect = this.LineBatchPolySprite.UVSets[startSpr + 1].UV;
			polyCache.uv[4].x = rect.xMax; polyCache.uv[4].y = rect.yMin;
			polyCache.uv[5].x = rect.xMax; polyCache.uv[5].y = rect.yMax;
			polyCache.uv[6].x = rect.xMin; polyCache.uv[6].y = rect.yMax;
			polyCache.uv[7].x = rect.xMin; polyCache.uv[7].y = rect.yMin;
			rect = this.LineBatchPolySprite.UVSets[startSpr + 2].UV;
			polyCache.uv[8].x = rect.xMax; polyCache.uv[8].y = rect.yMin;
			polyCache.uv[9].x = rect.xMax; polyCache.uv[9].y = rect.yMax;
			polyCache.uv[10].x = rect.xMin; polyCache.uv[10].y = rect.yMax;
			polyCache.uv[11].x = rect.xMin; polyCache.uv[11].y = rect.yMin;
			polyCache.start = 0;
			polyCache.count = 3;
			polyCache.color = (isMissState ? DarkGray : IngameRenderer.White);
		}
		/// <summary>
		/// PosAccel01 0.55 gives fade (0.55 - 0.3) / 0.5 = 0.5 and alpha 0.5, and from 0.8 up to 1
		/// the alpha is 1. An active guide's alpha is only raised here, with its sprite switched to
		/// the gem or normal guide at that moment. It falls only through the zero branch,
		/// HideNoteGuide or Clear.
		/// </summary>
		public void RenderNoteGuide(Note note)
		{
			if(IngameRenderer.GUIDE_ALPHA_START > note.PosAccel01) return;
			float alpha = 0f;
			if(note.PosAccel01 <= GUIDE_ALPHA_END)
			{
				float fade = (Mathf.Min(note.PosAccel01, GUIDE_ALPHA_LAST) - GUIDE_ALPHA_START) / GUIDE_ALPHA_LENTH;
				alpha = Mathf.Lerp(0f, GUIDE_ALPHA_END, fade);
			}
			
			UICache guide = this.Guides[note.ChannelId];
			if(0f < alpha)
			{
				guide.gameObject.SetActive(true);
				if(guide.sprite.alpha < alpha)
				{
					guide.sprite.alpha = alpha;
					UIAtlas.Sprite sprite = guide.sprite.sprite;
					UIAtlas.Sprite newSprite = (note.IsSpecial ? this.GuideGemSprite : this.GuideSprite);
					if(sprite != newSprite)
					{ guide.sprite.sprite = newSprite; }
				}
			}else{
				guide.gameObject.SetActive(false);
				guide.sprite.alpha = 0f;
			}
		}
		public void HideNoteGuide(Note note)
		{
			UICache guide = this.Guides[note.ChannelId];
			guide.sprite.alpha = 0f;
			guide.gameObject.SetActive(false);
		}
		/// <summary>
		/// For notes with a judgement above zero, long notes replay the burst only on the first
		/// hit, taps play the normal animation and special notes the star animation.
		/// </summary>
		public void RenderCoolbomb(Note note, bool isFirst)
		{
			if(0 < note.Judge)
			{
				if(note.IsLongNote)
				{
					if(isFirst)
					{ this.NoteCoolbombs[note.ChannelId].AnimationPlayAndShow(true, true); }
				}else if(!note.IsSpecial){ this.NoteCoolbombs[note.ChannelId].PlayAnimation("NoteCoolbomb"); }
				else{ this.NoteCoolbombs[note.ChannelId].PlayAnimation("NoteCoolbomb_Star"); }
			}
		}
		/// <summary>
		/// The target bar animation is toggled only when its playing state differs from on. l and r
		/// are channel ids, where -1 means none.
		/// </summary>
		public void RenderLongCoolbomb(bool on, int l, int r)
		{
			if(this.TargetBarAnimObj.animation.isPlaying != on)
			{ this.TargetBarAnimObj.AnimationPlayAndShow(on, true); }
			
			this.RenderLongCoolbombTouch(l);
			this.RenderLongCoolbombTouch(r);
		}
		private void RenderLongCoolbombTouch(int channelId)
		{
			if(-1 == channelId){ return; }
			UICache co = this.NoteCoolbombs[channelId];
			// Restarts a channel's burst when it is idle or past 0.3 of its animation, so calling
			// this every frame keeps restarting it.
			if(!co.animation.isPlaying || IngameRenderer.GUIDE_ALPHA_START < co.defaultAnimState.normalizedTime)
			{ co.AnimationPlayAndShow(true, true); }
		}
		/// <summary>
		/// Hides every judgement text and combo, then shows the one at index (int)note.Judge with
		/// the combo count, which is also copied to ComboSuperNum for SuperPerfect. Judgement 0
		/// stops the card effect. Other judgements play it on the first hit only while CardFront's
		/// parent is at full x scale, choosing effect and clip cardTier + 1 and deactivating the
		/// other effects.
		/// </summary>
		public void RenderJudgement(Note note, uint combo, bool isFirst)
		{
			if(Note.JUDGEMENT.None == note.Judge){ return; }
			for(int i = 0; this.Judges.Length != i; ++i)
			{
				JudgeFx fx = this.Judges[i];
				fx.Text.AnimationPlayAndShow(false, true);
				if(null != fx.Combo.gameObject)
				{ fx.Combo.AnimationPlayAndShow(false, true); }
			}
			
			JudgeFx judge = this.Judges[(int)note.Judge];
			judge.Text.AnimationPlayAndShow(true, true);
			if(null != judge.Combo.gameObject)
			{
				judge.Combo.AnimationPlayAndShow(true, true);
				judge.ComboNum.Value = combo;
				if(note.Judge == Note.JUDGEMENT.SuperPerfect)
				{ this.ComboSuperNum.Value = combo; }
			}
			if(0 == note.Judge)
			{ this.JudgeCardFxBase.AnimationPlayAndShow(false, true); }
			else
			{

				if(isFirst){
                    int cardTier = IngameView.CurrentCardTier;

                    if(this.CardFront.Parent.transform.localScale.x == 1f)
                    {

                        int i = cardTier + 1;
                        UICache effect = this.JudgeCardFxs[i];
                        effect.gameObject.SetActive(true);
                        for(int index = 0; this.JudgeCardFxs.Length != index; ++index)
                        {
                            if(this.JudgeCardFxs[index].gameObject != effect.gameObject)
                            { this.JudgeCardFxs[index].gameObject.SetActive(false); }
                        }
                        this.JudgeCardFxBase.ChangeAnimByClipAndState(this.JudgeCardFxAnim[i], this.JudgeCardFxAnimState[i]);
                        this.JudgeCardFxBase.AnimationPlayAndShow(true, true);
                    }
				}
			}
		}
		
		public void RenderCardBonus(Note note, uint cardBonus)
		{
			CardBonusData fx = this.CardBonus;
			fx.Num.Value = cardBonus;
			fx.Color.ForceUpdate(this.CurrentTierColorFont);
			fx.Obj.AnimationPlayAndShow(true, true);
		}
		/// <summary>
		/// Starts the roll from the value currently shown, so a new score during a roll continues
		/// from there.
		/// </summary>
		public void RenderTopView(int score)
		{
			if(this.TopScore)
			{
				this.TopScoreAnimStart = Time.time;
				this.TopScoreOrigin = (int)this.TopScore.Value;
				this.TopScoreTarget = score;
				this.TopScoreAnim = true;
			}
		}
		/// <summary>
		/// A negative bonus is shown as 0.
		/// </summary>
		public void PlayRaveComplete(int raveBonus)
		{
			uint raveBonusToUint = (uint)((0 < raveBonus) ? raveBonus : 0);
			if(this.TopScoreBase.gameObject)
			{
				this.TopScoreBase.animation.ForcePlay(true);
			}
			if(this.TopScoreRaveBonusBase.gameObject)
			{
				this.TopScoreRaveBonusBase.AnimationPlayAndShow(true, true);
				if(this.TopScoreRaveBonus)
				{
					this.TopScoreRaveBonus.Value = raveBonusToUint;
				}
			}
		}
		
		/// <summary>
		/// Side effects and side-ball sprites follow the beat, and ball positions follow a triangle
		/// wave over time. Phase 0.25 or 0.75 gives pos 0.5, which maps to 0.45 + 0.5 * 0.55 =
		/// 0.725 along the side path before the acceleration curve. Scale runs from 0.5 to 1 with
		/// the accelerated value.
		/// </summary>
		public void RenderSide(float beat01)
		{
			for(int i = 0, i_max = this.SideEffs.Length; i != i_max; ++i)
			{ this.SideEffs[i].defaultAnimState.normalizedTime = beat01; }
			
			this.SideBallLeft.defaultAnimState.normalizedTime = beat01;
			this.SideBallRight.defaultAnimState.normalizedTime = beat01;
			float curTime = Time.time;
			float phase_L = ((curTime - this.SideBallAnimStartTime_L) / SideBallAnimTime_L) % 1f;
			float phase_R = ((curTime - this.SideBallAnimStartTime_R) / SideBallAnimTime_R) % 1f;
			float pos_L = (0.5f > phase_L) ? (phase_L * 2f) : ( 1f - (phase_L - 0.5f) * 2f );
			float pos_R = (0.5f > phase_R) ? (phase_R * 2f) : ( 1f - (phase_R - 0.5f) * 2f );
			float pos01_L = 0.45f + (pos_L * 0.55f);
			float pos01_R = 0.45f + (pos_R * 0.55f);
			float acc01_L = this.Side2dSetting.ToAcceleration(pos01_L);
			float acc01_R = this.Side2dSetting.ToAcceleration(pos01_R);
			Vector2 pos2D_L = this.Side2dSetting.SampleTopToBottom(0, acc01_L);
			Vector2 pos2D_R = this.Side2dSetting.SampleTopToBottom(1, acc01_R);
			this.SideBallLeftTrans.localPosition = pos2D_L;
			this.SideBallRightTrans.localPosition = pos2D_R;
			float scale_L = 0.5f + (acc01_L * 0.5f);
			float scale_R = 0.5f + (acc01_R * 0.5f);
			this.SideBallLeftTrans.localScale = new Vector3(scale_L, scale_L);
			this.SideBallRightTrans.localScale = new Vector3(scale_R, scale_R);
		}
		
		/// <summary>
		/// On a level change, a drop hides every level above the new one. A rise focuses each
		/// passed level instantly and pushes it up with a full gauge. The new level is then
		/// selected and focused with a fade-in, which is skipped when forced. Level 2 or more shows
		/// the rave bonus panel, and FeverFxs needs an entry for every level passed in.
		/// </summary>
		public void RenderFeverAndLifeGauge(int feverLevel, float gaugeValue, bool force)
		{
			if( feverLevel != this.FeverLevel || null == this.FeverFxSelected )
			{
				if(feverLevel < this.FeverLevel)
				{
					for(int i = this.FeverLevel; feverLevel < i; --i)
					{ this.FeverFxs[i].Hide(force ? 0f : this.FeverFadeOutTime); }
				}else{
					for(int i = this.FeverLevel; i < feverLevel; ++i)
					{
						FeverFx fever = this.FeverFxs[i];
						if(!fever.IsFocused) fever.SetFocus(this, 0f);
						fever.Up(force ? 0f : this.FeverFadeOutTime);
					}
				}
				if(2 <= feverLevel)
				{ this.ShowTopRaveBonus(); }
				else
				{ this.HideTopRaveBonus(false); }
				this.FeverLevel = feverLevel;
				this.FeverFxSelected = this.FeverFxs[feverLevel];
				this.FeverFxSelected.SetFocus(this, force ? 0f : this.FeverFadeInTime);
			}
			IngameRenderer.SetGauge(this.FeverFxSelected.Gauge, this.FeverFxSelected.GaugeAction, gaugeValue, force);
			// At level 0 the erase-back gauge follows the value; at higher levels it is forced
			// full whenever it is not.
			if(0 == feverLevel)
			{
				IngameRenderer.SetGauge(this.LifeGaugeEraseBack, this.LifeGaugeEraseBackAction, gaugeValue, force);
			}else if(1f > this.LifeGaugeEraseBack.Value || 1f > this.LifeGaugeEraseBackAction.Value){
				IngameRenderer.SetGauge(this.LifeGaugeEraseBack, this.LifeGaugeEraseBackAction, 1f, true);
			}
			// The siren plays while the life gauge is below about one third.
			this.RenderGaugeSiren(0.3334f > IngameView.CurrentLifeGaugeNormalized);
		}
		/// <summary>
		/// Sets the starting state: levels from 1 up are hidden and level 1 is selected with gauge
		/// 0. Level 0 sits full behind it, and the rave bonus panel is hidden without animation.
		/// </summary>
		public void RenderFeverAndLifeGaugeFirst()
		{
			for(int i = 1, i_max = this.FeverFxs.Length; i != i_max; ++i)
			{ this.FeverFxs[i].Hide(0f); }
			this.RenderFeverAndLifeGauge(1, 0f, true);
			this.FeverFxs[0].Up(0f);
			this.FeverFxs[1].SetFocus(this, 0f);
			
			this.HideTopRaveBonus(true);
		}
		#endregion
		
		#region [util render method]
		public void CheckVisible(UICache co)
		{
			co.AnimationAutoHide();
		}
		public void RebuildArr(UICache[] arr, bool visible)
		{
			for(int i = 0, i_max = arr.Length; i != i_max; ++i){ arr[i].Rebuild(visible); }
		}
		public void HideArr(UICache[] arr, bool isAnimation)
		{
			for(int i = 0, i_max = arr.Length; i != i_max; ++i)
			{
				if(isAnimation){ arr[i].AnimationPlayAndShow(false, true); }
				else{ arr[i].gameObject.SetActive(false); }
			}
		}
		
		/// <summary>
		/// Opens the batches for the frame. Particle batches are opened only when rave particles
		/// are enabled, for the selected level and any other level still fading; EndRender and
		/// LateUpdate close them.
		/// </summary>
		public void BeginRender()
		{
			this.IsBeginRender = true;
			this.NoteBatchSorter.BeginUpdate();
			this.NoteBatchSprite.BeginUpdate();
			this.LineBatchPolySprite.BeginUpdate();
			if(IngameView.EnableRaveParticle)
			{
				this.ParticleBatchSorter.BeginUpdate();
				if(this.FeverFxSelected.Particle) this.FeverFxSelected.Particle.PolySprite.BeginUpdate();
				for(int i = 0; this.FeverFxs.Length != i; ++i)
				{ FeverFx fever = this.FeverFxs[i]; if(fever.IsFade && fever != this.FeverFxSelected && fever.Particle){ fever.Particle.PolySprite.BeginUpdate(); } }
			}
		}
		/// <summary>
		/// Line and note batches are closed with the same sorted member list from NoteBatchSorter
		/// before the sorter itself is closed. Short-lived effects then auto-hide, and combos hide
		/// once judgement texts 1 to 3 are all inactive. Tracks, gauges, score and shake are
		/// updated last.
		/// </summary>
		public void EndRender(IngameView.TrackInfo[] useChannels)
		{
			BetterList<UIBatchSprite.IBatchSpritable> sortedMember = this.NoteBatchSorter.UpdateRenderingOrder();
			this.LineBatchPolySprite.EndUpdate(sortedMember);
			this.NoteBatchSprite.EndUpdate(sortedMember);
			this.NoteBatchSorter.EndUpdate();
			
			for(int i = 0, i_max = this.NoteCoolbombs.Length; i != i_max; ++i)
			{ this.NoteCoolbombs[i].AnimationAutoHide(); }
			for(int i = 0, i_max = this.Judges.Length; i != i_max; ++i)
			{
				JudgeFx fx = this.Judges[i];
				fx.Text.AnimationAutoHide();
			}
			this.JudgeCardFxBase.AnimationAutoHide();
			if(!this.Judges[1].Text.gameObject.activeSelf
				&& !this.Judges[2].Text.gameObject.activeSelf
				&& !this.Judges[3].Text.gameObject.activeSelf)
			{
				for(int i = 0, i_max = this.Judges.Length; i != i_max; ++i)
				{
					JudgeFx fx = this.Judges[i];
					if(null != fx.Combo.gameObject)
					{ fx.Combo.AnimationPlayAndShow(false, true); }
				}
			}
			this.CardBonus.Obj.AnimationAutoHide();
			
			this.RenderTrack(useChannels);
			
			this.RenderGauges();
			
			this.RenderTopScores();
			
			this.RenderMissShake();
		}
		/// <summary>
		/// Track i drives TouchTracks[i]. In Pressing, End or Lost state, an active track at full
		/// alpha starts its animation and a fading one is auto-hidden. Any other non-None state
		/// shows the track at full alpha with its animation stopped.
		/// </summary>
		private void RenderTrack(IngameView.TrackInfo[] useChannels)
		{
			for(int i = 0, i_max = useChannels.Length; i != i_max; ++i)
			{
				IngameView.TrackInfo.TRACK_STATE state = useChannels[i].State;
				if(IngameView.TrackInfo.TRACK_STATE.None == state) continue;
				
				UICache co = this.TouchTracks[i];
				
				if(IngameView.TrackInfo.TRACK_STATE.Pressing == state || IngameView.TrackInfo.TRACK_STATE.End == state || IngameView.TrackInfo.TRACK_STATE.Lost == state)
				{
					if(co.gameObject.activeSelf)
					{
						if(co.sprite.alpha == 1f)
						{ co.AnimationPlayAndShow(true, true); }
						else
						{ co.AnimationAutoHide(); }
					}
				}else{
					if(!co.gameObject.activeSelf || co.sprite.alpha != 1f)
					{
						co.animation.ForceStop(false);
						co.gameObject.SetActive(true);
						co.sprite.alpha = 1f;
					}
				}
			}
		}
		/// <summary>
		/// Updates the gauges of levels 0 through FeverLevel, then the erase-back gauge.
		/// </summary>
		private void RenderGauges()
		{
			for(int i = 0, i_max = this.FeverLevel + 1; i != i_max; ++i)
			{ IngameRenderer.UpdateGauge( this.FeverFxs[i].Gauge, this.FeverFxs[i].GaugeAction ); }
			IngameRenderer.UpdateGauge( this.LifeGaugeEraseBack, this.LifeGaugeEraseBackAction );
		}
		/// <summary>
		/// Rolling from 1000 to 2000 over 0.25 s, after 0.1 s the fraction is 0.4 and 1400 is
		/// shown; the roll ends when the clamped fraction reaches 1.
		/// </summary>
		private void RenderTopScores()
		{
			if(this.TopScoreAnim)
			{
				float curDiff = Time.time - this.TopScoreAnimStart;
				float curFrac = curDiff / this.TopScoreAnimDelayTime;
				float curFrac01 = Mathf.Clamp01(curFrac);
				uint curValue = (uint)(this.TopScoreOrigin + (this.TopScoreTarget - this.TopScoreOrigin) * curFrac01);
				this.TopScore.Value = curValue;
				if(1f == curFrac01)
				{
					this.TopScoreAnim = false;
				}
			}
		}
		
		/// <summary>
		/// Runs its work once per BeginRender. Fading levels other than the selected one update,
		/// draw and close their own particle batch. The selected level's particles come last,
		/// followed by the particle sorter.
		/// </summary>
		private void LateUpdate()
		{
			if(!this.IsBeginRender){ return; }
			this.IsBeginRender = false;
			for(int i = 0; this.FeverFxs.Length != i; ++i)
			{
				FeverFx fever = this.FeverFxs[i];
				if(fever.IsFade)
				{
					fever.Fade(this);
					if(IngameView.EnableRaveParticle
						&& fever != this.FeverFxSelected && fever.Particle)
					{
						fever.Particle.UpdateParticles(Time.time, true);
						fever.Particle.RenderParticles();
						fever.Particle.PolySprite.EndUpdate(this.ParticleBatchSorter.UpdateRenderingOrder());
					}
				}
			}
			if(IngameView.EnableRaveParticle)
			{
				if(this.FeverFxSelected.Particle)
				{
					this.FeverFxSelected.Particle.UpdateParticles(Time.time, true);
					this.FeverFxSelected.Particle.RenderParticles();
					this.FeverFxSelected.Particle.PolySprite.EndUpdate(this.ParticleBatchSorter.UpdateRenderingOrder());
				}
				this.ParticleBatchSorter.EndUpdate();
			}
		}
		#endregion
		
		/// <summary>
		/// Plays the appear clip once; IsShowTopRaveBonus blocks replays until the panel is hidden.
		/// </summary>
		private void ShowTopRaveBonus()
		{
			if(null == this.TopRaveBonusBase.gameObject){ return; }
			if(!this.IsShowTopRaveBonus)
			{
				this.TopRaveBonusBase.ChangeAnimByClipAndState(this.TopRaveBonusAppear, this.TopRaveBonusAppearState);
				this.TopRaveBonusBase.AnimationPlayAndShow(true, true);
				this.IsShowTopRaveBonus = true;
			}
		}
		/// <summary>
		/// With force the panel is deactivated at once even if it was not shown; otherwise the
		/// disappear clip plays only if it was shown.
		/// </summary>
		public void HideTopRaveBonus(bool force)
		{
			if(null == this.TopRaveBonusBase.gameObject){ return; }
			if(this.IsShowTopRaveBonus || force)
			{
				this.IsShowTopRaveBonus = false;
				if(force)
				{
					this.TopRaveBonusBase.gameObject.SetActive(false);
				}else{
					this.TopRaveBonusBase.ChangeAnimByClipAndState(this.TopRaveBonusDisappear, this.TopRaveBonusDisappearState);
					this.TopRaveBonusBase.AnimationPlayAndShow(true, true);
				}
			}
		}
		
		public void SetTopRaveBonus(uint bonus)
		{
			if(null == this.TopRaveBonus){ return; }
			this.TopRaveBonus.Value = bonus;
			if(null != this.TopRaveBonusEffect.gameObject)
			{ this.TopRaveBonusEffect.animation.ForcePlay(true); }
		}
		/// <summary>
		/// A value of 0 hides the mission panel; the score text is activated either way.
		/// </summary>
		public void SetTopMission(uint value)
		{
			if(null == this.TopMissionBase.gameObject){ return; }
			bool visible = 0 < value;
			if(visible)
			{
				this.TopScoreText.gameObject.SetActive(true);
				this.TopMissionBase.gameObject.SetActive(true);
				if(null != this.TopMission)
				{
					this.TopMission.Value = value;
				}
			}else{
				this.TopScoreText.gameObject.SetActive(true);
				this.TopMissionBase.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// A shake that is already running is not restarted.
		/// </summary>
		public void PlayMissShake()
		{
			if(!this.IsMissShakeAnimPlaying)
			this.MissShakeAnimSecRemain = this.MissShakeAnimSec;
		}
		private void StopMissShake()
		{
			this.MissShakeAnimSecRemain = 0f;
			this.MissShakeAnimTrans.localPosition = Vector3.zero;
		}
		/// <summary>
		/// Each frame moves x to the opposite side at an amplitude that decays with the remaining
		/// time. At 0.25 s left of 0.5 s, with accel 2 and power 10, 0.5 squared times 10 gives
		/// 2.5.
		/// </summary>
		private void RenderMissShake()
		{
			if(!this.IsMissShakeAnimPlaying){ return; }
			float fadeTime = this.MissShakeAnimSecRemain / this.MissShakeAnimSec; //[1f:0f]
			float alpha = Mathf.Pow( fadeTime, this.MissShakeAnimAccel );
			float range = alpha * this.MissShakeAnimPower;
			Vector3 trans = this.MissShakeAnimTrans.localPosition;
			trans.x = ( 0f <= trans.x ) ? -range : range;
			this.MissShakeAnimTrans.localPosition = trans;
			this.MissShakeAnimSecRemain -= Time.deltaTime;
			if(0f > this.MissShakeAnimSecRemain){ this.MissShakeAnimSecRemain = 0f; }
		}
		
		/// <summary>
		/// Toggles only on a change, so calling it every frame does not restart the animation.
		/// </summary>
		public void RenderGaugeSiren(bool on)
		{
			if(this.GaugeSiren.animation.isPlaying != on)
			{ this.GaugeSiren.AnimationPlayAndShow(on, true); }
		}
		
		/// <summary>
		/// Looks up sprites named c0, c1 and so on, reusing one builder cut back to its prefix; D1
		/// gives at least one digit, so 12 yields c12. LoadTierSprites does the same with the
		/// prefix g.
		/// </summary>
		public void LoadCardSprites(int cardCount)
		{
			System.Text.StringBuilder name = new System.Text.StringBuilder(16);
			name.Append('c');
			this.CardAtlasSprites = new FastArray<UIAtlas.Sprite>(cardCount);
			for(int i = 0; cardCount != i; ++i)
			{
				name.Length = 1;
				name.Append(i.ToString("D1"));
				this.CardAtlasSprites.Add( this.CardAtlas.GetSprite(name.ToString()) );
			}
		}
		public void LoadTierSprites(int cardCount)
		{
			System.Text.StringBuilder name = new System.Text.StringBuilder(16);
			name.Append('g');
			this.TierAtlasSprites = new FastArray<UIAtlas.Sprite>(cardCount);
			for(int i = 0; cardCount != i; ++i)
			{
				name.Length = 1;
				name.Append(i.ToString("D1"));
				this.TierAtlasSprites.Add( this.CardAtlas.GetSprite(name.ToString()) );
			}
		}
		public void LoadCardSprites_FromLoadedData(FastArray<UIAtlas.Sprite> list)
		{
			this.CardAtlasSprites = list;
		}
		public void LoadTierSprites_FromLoadedData(FastArray<UIAtlas.Sprite> list)
		{
			this.TierAtlasSprites = list;
		}
		
		/// <summary>
		/// Stops any card change first, so the front, rear and temp cards are refreshed outside the
		/// animation.
		/// </summary>
		public void ResetCardImage(
			int front, int frontTier, int frontStar
			,int rear, int rearTier, int rearStar
			,int temp, int tempTier, int tempStar
		)
		{
			this.StopCardChange();
			this.CardFront.Refresh(this, front, frontTier, frontStar);
			this.CardRear.Refresh(this, rear, rearTier, rearStar);
			this.CardTemp.Refresh(this, temp, tempTier, tempStar);
		}
		public void PlayCardChange()
		{
			this.CardBase.animation.ForcePlay(false);
		}
		public void StopCardChange()
		{
			this.CardBase.animation.ForceStop(true);
		}
		public bool IsPlayCardChangeEnd()
		{
			return !this.CardBase.animation.isPlaying;
		}
		/// <summary>
		/// The index is frontTier + 1, so tiers -1 to 3 fit the five-color palettes, while
		/// SideBallSprites has six entries. Effect colors keep each sprite's current alpha, and the
		/// gold bottom is shown only for index 4, that is tier 3.
		/// </summary>
		public void SetCardTierColor(int frontTier)
		{
			int index = frontTier + 1;
			this.CurrentTierColor = this.CardTierColors[index];
			this.CurrentTierColorEff = this.CardTierColorsEff[index];
			this.CurrentTierColorDark = this.CardTierColorsDark[index];
			this.CurrentTierColorFont = this.CardTierColorsFont[index];
			this.CurrentTierColorGlow = this.CardTierColorsGlow[index];
			
			this.BottomBar.sprite.color = this.CurrentTierColor;
			Color glow = this.CurrentTierColorGlow;
			this.TrackGlowL.sprite.color = glow;
			this.TrackGlowR.sprite.color = glow;
			Color bottomEff = this.CurrentTierColorEff;
			bottomEff.a = this.BottomBarEff.sprite.alpha;
			this.BottomBarEff.sprite.color = bottomEff;
			this.BottomBarEffColor.Color = bottomEff;
			for(int i = 0, i_max = this.Sides.Length; i != i_max; ++i)
			{
				this.Sides[i].sprite.color = this.CurrentTierColorDark;
				Color col = this.CurrentTierColorEff;
				col.a = this.SideEffs[i].sprite.alpha;
				this.SideEffs[i].sprite.color = col;
				this.SideEffsColor[i].Color = col;
			}
			this.CardBottomGold.gameObject.SetActive(4 == index);
			this.SideBallLeft.sprite.sprite = this.SideBallSprites[index];
			this.SideBallRight.sprite.sprite = this.SideBallSprites[index];
		}
	}
}
