/*
 * Shows a popup that lays out the current in-game cards and marks the theme level, then plays a
 * chain of animations. Open fills the layout from IngameView and resets State to Build, and Play
 * starts the intro. After that, Update polls each stage's animation and moves to the next one when
 * it stops. With ThemeLevel above zero the chain is intro, then the card scale, then three loop
 * passes on the rave-bonus cards, then the outro, which also sets the matching fever state on
 * IngameView. With ThemeLevel at zero it goes straight from the intro to the no-theme outro.
 * Either outro ends by closing the popup.
 */
using UnityEngine;

using Ext.Unity3D;
using Ext.Collection.AntiGC;

using com.quaretra.project.app.view.scene;

namespace com.quaretra.project.app.view.ingame
{
    public class IngameThemeBonus : NView
    {
        #region Instance
        public UIPanel PopupPanel;
        public ngui.UICache PopupPanelObj;
        public ngui.UICache Base;
        public AnimationClip AnimIntro;
        public AnimationClip AnimOutro;
        public AnimationClip AnimOutroNoTheme;
        public AnimationClip AnimThemeCardScale;
        public AnimationClip AnimThemeCardLoop;
        AnimationState AnimIntroState;
        AnimationState AnimOutroState;
        AnimationState AnimOutroNoThemeState;
        FastArray<AnimationState> AnimThemeCardScaleState;
        FastArray<AnimationState> AnimThemeCardLoopState;
        #endregion

        #region Factors
        /// <summary>
        /// Tracks Base's own active flag, so Open makes it true and Close makes it false.
        /// </summary>
        public bool IsOpened { get { return Base.gameObject.activeSelf; } }
        [HideInInspector]
        public STATE State = STATE.Build;

        public enum STATE
        {
            /// <summary>
            /// Update has no case for Build or Done, so nothing advances in those states until Play
            /// is called.
            /// </summary>
            Build, Intro, ThemeCardScale, ThemeCardLoop1, ThemeCardLoop2, ThemeCardLoop3, Outro, OutroNoTheme, Done,
        }
        #endregion

        #region Layouts
        /// <summary>
        /// Indexed by card count minus one, so one card uses Layouts[0]. The chosen layout's
        /// Transes needs a slot for every card.
        /// </summary>
        public Layout[] Layouts;

        [System.Serializable]
        public class Layout
        {
            public GameObject Base;
            public Transform[] Transes;
        }
        #endregion

        #region Cards
        /// <summary>
        /// Card objects reused in slot order. It needs at least as many entries as IngameView has
        /// cards.
        /// </summary>
        public IngameCardObject[] CardBuffer;
        public FastArray<IngameCardObject> Cards;
        /// <summary>
        /// Holds only the cards flagged IsRaveBonusEffect. Entry i pairs with entry i of
        /// AnimThemeCardScaleState and AnimThemeCardLoopState.
        /// </summary>
        public FastArray<IngameCardObject> ThemeFxs;
        #endregion

        #region Themes
        public ngui.UICache NoTheme;
        public ngui.UICache Theme;
        /// <summary>
        /// Levels and Raves are indexed by ThemeLevel minus one, and only that entry is shown.
        /// </summary>
        public ngui.UICache[] Levels;
        public ngui.UICache[] Raves;
        [HideInInspector]
        public int ThemeLevel;
        #endregion

        #region Unity
        public bool IsFirst = true;
        /// <summary>
        /// Caches the Base animation states once, so later clip switches can pass the matching
        /// state. Each clip must already be on Base's Animation.
        /// </summary>
        void Awake()
        {
            AnimIntroState = Base.animation[AnimIntro.name];
            AnimOutroState = Base.animation[AnimOutro.name];
            AnimOutroNoThemeState = Base.animation[AnimOutroNoTheme.name];
        }
        #endregion

        #region Etc
        /// <summary>
        /// Call Open before Play. Resetting State to Build here is what lets Play start the intro
        /// again on a reused popup.
        /// </summary>
        public void Open(int themeLevel)
        {
            State = STATE.Build;

            ThemeLevel = themeLevel;

            IsFirst = false;

            // 레이아웃 셋팅
            BuildLayout();

            // 팝업을 연다
            PopupPanelObj.gameObject.SetActive(true);
            Base.gameObject.SetActive(true);
        }
        public void Close()
        {
            Base.gameObject.SetActive(false);
            PopupPanelObj.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns without changes when there is no IngameView, which leaves the previous cards and
        /// states in place. ThemeLevel 0 gives idx -1: NoTheme is shown and every Levels and Raves
        /// entry is hidden. ThemeLevel 2 gives idx 1: Theme, Levels[1] and Raves[1] are shown.
        /// </summary>
        void BuildLayout()
        {
            var ingame = IngameView.Instance;
            if (null == ingame)
            {
                return;
            }

            var idx = ThemeLevel - 1;
            NoTheme.gameObject.SetActive(-1 == idx);
            Theme.gameObject.SetActive(-1 != idx);
            for (int i = 0; i < Levels.Length; ++i)
            {
                Levels[i].gameObject.SetActive(i == idx);
            }
            for (int i = 0; i < Raves.Length; ++i)
            {
                Raves[i].gameObject.SetActive(i == idx);
            }

            // 카드 준비
            var layout = Layouts[ingame.Cards.Count - 1];
            // These arrays are rebuilt on each call, with capacity equal to the card count, so
            // nothing carries over from an earlier Open.
            this.Cards = new FastArray<IngameCardObject>(ingame.Cards.Count);
            this.ThemeFxs = new FastArray<IngameCardObject>(ingame.Cards.Count);

            AnimThemeCardScaleState = new FastArray<AnimationState>(ingame.Cards.Count);
            AnimThemeCardLoopState = new FastArray<AnimationState>(ingame.Cards.Count);
            // Cards are placed at 90% size on x and y, and z is kept at 1.
            var scale = new Vector3(0.9f, 0.9f, 1.0f);

            // 레이아웃 숨김
            for (int i = 0; i < this.Layouts.Length; ++i)
            {
                this.Layouts[i].Base.SetActive(false);
            }
            
            // 현재 레이아웃 활성
            layout.Base.SetActive(true);

            // 카드 내용 셋팅
            for (int i = 0; i < ingame.Cards.Count; ++i)
            {
                var idxCard = this.CardBuffer[i];
                this.Cards.Add(idxCard);

                // 카드 레이아웃 설정
                idxCard.Parent.transform.parent = layout.Transes[i];
                idxCard.Parent.transform.localPosition = Vector3.zero;
                idxCard.Parent.transform.localScale = scale;

                // CardRandomList maps display slot i to an index into ingame.Cards. An empty entry
                // is refreshed with grade and level -1.
                var rndIdx = ingame.CardRandomList[i];
                var card = ingame.Cards[rndIdx];

                var grade = (null != card ? card.Grade : -1);
                var lv = (null != card ? card.Level : -1);
                idxCard.Refresh(ingame.Renderer, rndIdx, grade, lv);

                if (null != card && card.IsRaveBonusEffect)
                {
                    this.ThemeFxs.Add(idxCard);

                    this.AnimThemeCardScaleState.Add(idxCard.Parent.animation[this.AnimThemeCardScale.name]);
                    this.AnimThemeCardLoopState.Add(idxCard.Parent.animation[this.AnimThemeCardLoop.name]);
                }
            }

            // The intro clip is loaded and then force-stopped, so it sits ready but only runs when
            // PlayIntro calls AnimationPlayAndShow.
            Base.ChangeAnimByClipAndState(AnimIntro, AnimIntroState);
            UnityExtension.ForceStop(Base.animation, true);
        }

        /// <summary>
        /// Acts only from Build, so repeated calls while the chain is running are ignored.
        /// </summary>
        public void Play()
        {
            if (STATE.Build == this.State)
            {
                PlayIntro();
            }
        }
        void PlayIntro()
        {
            State = STATE.Intro;
            Base.AnimationPlayAndShow(true, true);
        }
        void PlayThemeCardScale()
        {
            State = STATE.ThemeCardScale;
            for (int i = 0; i < this.ThemeFxs.Count; ++i)
            {
                this.ThemeFxs[i].Parent.ChangeAnimByClipAndState(this.AnimThemeCardScale, this.AnimThemeCardScaleState[i]);
                this.ThemeFxs[i].Parent.animation.ForcePlay(true);
            }
        }

        /// <summary>
        /// Switches each effect card to the loop clip. Loop2 and Loop3 replay the same clip without
        /// switching, so the loop runs three times.
        /// </summary>
        void PlayThemeCardLoop1()
        {
            State = STATE.ThemeCardLoop1;
            for (int i = 0; i < this.ThemeFxs.Count; ++i)
            {
                this.ThemeFxs[i].Parent.ChangeAnimByClipAndState(this.AnimThemeCardLoop, this.AnimThemeCardLoopState[i]);
                this.ThemeFxs[i].Parent.animation.ForcePlay(true);
            }
        }
        void PlayThemeCardLoop2()
        {
            State = STATE.ThemeCardLoop2;
            for (int i = 0; i < this.ThemeFxs.Count; ++i)
            {
                this.ThemeFxs[i].Parent.animation.ForcePlay(true);
            }
        }
        void PlayThemeCardLoop3()
        {
            State = STATE.ThemeCardLoop3;
            for (int i = 0; i < this.ThemeFxs.Count; ++i)
            {
                this.ThemeFxs[i].Parent.animation.ForcePlay(true);
            }
        }

        /// <summary>
        /// ThemeLevel 1, 2 and 3 set FeverEx, FeverEx2 and FeverFinal. Any other level sets no
        /// fever state.
        /// </summary>
        void PlayOutro()
        {
            State = STATE.Outro;
            Base.ChangeAnimByClipAndState(AnimOutro, AnimOutroState);
            Base.AnimationPlayAndShow(true, true);

            var ingame = IngameView.Instance;
            if (!!ingame)
            {
                switch (this.ThemeLevel)
                {
                    case 1: ingame.SetFeverState(IngameView.FEVER.FeverEx, true); break;
                    case 2: ingame.SetFeverState(IngameView.FEVER.FeverEx2, true); break;
                    case 3: ingame.SetFeverState(IngameView.FEVER.FeverFinal, true); break;
                }
            }

            if (IngameView.EnableRaveAndGauge)
            {
                ingame.Renderer.RenderFeverAndLifeGauge(IngameView.CurrentFeverIndex, IngameView.CurrentGaugeNormalized, false);
            }                
        }
        void PlayOutroNoTheme()
        {
            State = STATE.OutroNoTheme;
            Base.ChangeAnimByClipAndState(AnimOutroNoTheme, AnimOutroNoThemeState);
            Base.AnimationPlayAndShow(true, true);
        }
        /// <summary>
        /// Each stage advances on the first frame its animation is no longer playing. The card
        /// stages time themselves on ThemeFxs[0] alone, so the first effect card paces all of them.
        /// </summary>
        void Update()
        {
            switch (this.State)
            {
                case STATE.Intro:
                    {
                        if (!Base.animation.isPlaying)
                        {
                            if (0 < this.ThemeLevel)
                            {
                                PlayThemeCardScale();
                            }
                            else
                            {
                                PlayOutroNoTheme();
                            }
                        }
                    }
                    break;
                case STATE.ThemeCardScale:
                    {
                        if (!this.ThemeFxs[0].Parent.animation.isPlaying)
                        {
                            PlayThemeCardLoop1();
                        }
                    }
                    break;
                case STATE.ThemeCardLoop1:
                    {
                        if (!this.ThemeFxs[0].Parent.animation.isPlaying)
                        {
                            PlayThemeCardLoop2();
                        }
                    }
                    break;
                case STATE.ThemeCardLoop2:
                    {
                        if (!this.ThemeFxs[0].Parent.animation.isPlaying)
                        {
                            PlayThemeCardLoop3();
                        }
                    }
                    break;
                case STATE.ThemeCardLoop3:
                    {
                        if (!this.ThemeFxs[0].Parent.animation.isPlaying)
                        {
                            PlayOutro();
                        }
                    }
                    break;
                case STATE.Outro:
                    {
                        // After Close the State stays at Outro or OutroNoTheme. Only Open sets it
                        // back to Build.
                        if (!Base.animation.isPlaying)
                        {
                            Close();
                        }
                    }
                    break;
                case STATE.OutroNoTheme:
                    {
                        if (!Base.animation.isPlaying)
                        {
                            Close();
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
