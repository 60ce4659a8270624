/*
 * Title scene view with five independently shown layers: intro emblem, terms agreement, loading
 * with three label variants, main start screen and version text. Start hides all of them, and the
 * caller then shows layers through the Show and Hide methods. The terms checkbox swaps between two
 * sprites and enables the agree button, and each button handler raises an EVENT through DoEvent
 * for the caller to act on. The loading gauge only moves forward between StartLoadingGauge calls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using Ext.Unity3D.Cdn;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.scene
{
    public class TitleView : SceneView
    {
        /// <summary>
        /// Raised through DoEvent; OnCheck sends CheckTerms or UncheckTerms to match the new box
        /// state.
        /// </summary>
        public enum EVENT
        {
            LinkTerms = 0,
            CheckTerms = 1,
            UncheckTerms = 2,
            AgreeTerms = 3,
            NewGame = 4,
            Login = 5,
        }

        /// <summary>
        /// Chooses which label group ShowLoading activates; only Download and Updating have percent
        /// labels.
        /// </summary>
        public enum LOADING_TYPE
        {
            Download,
            Updating,
            Loading,
        }

        [SerializeField]
        private GameObject introBase = null;
        [SerializeField]
        private Animation introAnim = null;
        [SerializeField]
        private TitleEmblemView introEmblem = null;

        [SerializeField]
        private GameObject termsBase = null;
        [SerializeField]
        private Button btnTerms = null;
        [SerializeField]
        private Image termsCheck = null;
        [SerializeField]
        private SpritesComponent termsTextSprites = null;
        [SerializeField]
        private Image terms = null;
        [SerializeField]
        private ButtonCache btnAgree = null;

        [SerializeField]
        private GameObject loadingBase = null;
        [SerializeField]
        private TipView tip = null;
        [SerializeField]
        private Image loadingGauge = null;

        [SerializeField]
        private GameObject downloadTypeBase = null;
        [SerializeField]
        private Text downloadWaitText = null;
        [SerializeField]
        private Text downloadText = null;
        [SerializeField]
        private Text downloadPercent = null;

        [SerializeField]
        private GameObject updatingTypeBase = null;
        [SerializeField]
        private Text updatingText = null;
        [SerializeField]
        private Text updatingPercent = null;

        [SerializeField]
        private GameObject loadingTypeBase = null;
        [SerializeField]
        private Text loadingText = null;

        [SerializeField]
        private GameObject mainBase = null;
        [SerializeField]
        private Button btnLogin = null;

        [SerializeField]
        private Text touchToStart = null;
        [SerializeField]
        private Text version = null;

        private bool isTermCheck = false;
        /// <summary>
        /// Sprite names given to ShowTerms and reused by OnCheck to swap the terms image.
        /// </summary>
        private string termsCheckedSpriteName = null;
        private string termsUnchekedSpriteName = null;

        /// <summary>
        /// Highest progress shown since StartLoadingGauge; UpdateLoadingGauge ignores any value
        /// that is not above it.
        /// </summary>
        private float curProgress = 0.0f;

        public bool IsShowTitleIntro { get { return this.introBase.gameObject.activeSelf; } }
        public bool IsIntroAnimCompleted { get { return !this.introAnim.isPlaying; } }
        public TitleEmblemView IntroEmblem { get { return this.introEmblem; } }
        
        public TipView Tip { get { return this.tip; } }

        public Text DownloadWaitText { get { return this.downloadWaitText; } }
        public Text DownloadText { get { return this.downloadText; } }
        public Text UpdatingText { get { return this.updatingText; } }
        public Text LoadingText { get { return this.loadingText; } }
        public Button BtnLogin { get { return this.btnLogin; } }

        public bool IsShowVersion { get { return this.version.gameObject.activeSelf; } }

        void Start()
        {
            HideIntro();
            HideTerms();
            HideLoading();
            HideMain();
            HideVersion();
        }

        /// <summary>
        /// The emblem is set from pathParams only while IsSetup is false, so later calls with other
        /// paths leave it unchanged.
        /// </summary>
        public void ShowIntro(List<WWWFile.DownloadPath> pathParams = null)
        {
            introBase.SetActive(true);

            // 이미 설정되어있다면 재설정 하지 않음
            if(false == introEmblem.IsSetup && null != pathParams)
            {
                introEmblem.SetEmblem(pathParams);
            }
        }

        public void HideIntro()
        {
            introBase.SetActive(false);
        }

        /// <summary>
        /// Resets the terms layer to unchecked: check mark hidden, terms button enabled, agree
        /// disabled until OnCheck, and the unchecked sprite drawn at its native size.
        /// </summary>
        public void ShowTerms(string btnAgreeText, string termsCheckedSpriteName, string termsUnchekedSpriteName)
        {
            termsBase.SetActive(true);

            this.termsCheckedSpriteName = termsCheckedSpriteName;
            this.termsUnchekedSpriteName = termsUnchekedSpriteName;

            isTermCheck = false;

            termsCheck.gameObject.SetActive(false);
            btnTerms.interactable = true;
            btnAgree.Interactable = false;
            btnAgree.Text = btnAgreeText;

            terms.sprite = termsTextSprites.GetSprite(this.termsUnchekedSpriteName);
            terms.SetNativeSize();
        }

        public void HideTerms()
        {
            termsBase.SetActive(false);
        }

        /// <summary>
        /// Shows the loading layer with exactly one of the three type groups active.
        /// </summary>
        public void ShowLoading(LOADING_TYPE loadingType)
        {
            loadingBase.SetActive(true);

            downloadTypeBase.SetActive(LOADING_TYPE.Download == loadingType);
            updatingTypeBase.SetActive(LOADING_TYPE.Updating == loadingType);
            loadingTypeBase.SetActive(LOADING_TYPE.Loading == loadingType);
        }

        public void HideLoading()
        {
            loadingBase.SetActive(false);
        }

        public void StartLoadingGauge()
        {
            loadingGauge.fillAmount = 0.0f;

            // Starts below any clamped value, so the first update, even 0, passes the increase
            // check and writes the label.
            curProgress = -1;
        }

        /// <summary>
        /// Clamps to 0..1 and acts only on an increase. For Download or Updating it writes the
        /// percent with one optional decimal, such as 0.456 as 45.6%. It then centers label and
        /// percent together around x 0: widths 200 and 60 put the label at -130 and the percent at
        /// 70. The Loading type only fills the gauge.
        /// </summary>
        public void UpdateLoadingGauge(float progress)
        {
            progress = Mathf.Clamp01(progress);

            // 진행률이 증가하는 경우에만!
            if (curProgress < progress)
            {
                loadingGauge.fillAmount = progress;
                curProgress = progress;

                Text percent = null;
                Text text = null;

                if (downloadTypeBase.activeSelf)
                {
                    percent = downloadPercent;
                    text = downloadText;
                }
                else if (updatingTypeBase.activeSelf)
                {
                    percent = updatingPercent;
                    text = updatingText;
                }

                if (null != percent)
                {
                    percent.text = curProgress.ToString("0.#%");

                    float textWidth = text.preferredWidth;
                    float percentWidth = percent ? percent.preferredWidth : 0;
                    float totalWidth = textWidth + percentWidth;

                    Vector3 textVec = text.transform.localPosition;
                    textVec.x = -(totalWidth / 2);
                    text.transform.localPosition = textVec;

                    Vector3 percentVec = percent.transform.localPosition;
                    percentVec.x = textVec.x + textWidth;
                    percent.transform.localPosition = percentVec;
                }
            }
        }

        public void ShowMain()
        {
            mainBase.SetActive(true);
        }

        public void HideMain()
        {
            mainBase.SetActive(false);
        }

        public void ShowVersion(string text)
        {
            version.text = text;
            version.gameObject.SetActive(true);
        }

        public void HideVersion()
        {
            version.gameObject.SetActive(false);
        }

        public void OnLink()
        {
            DoEvent<EVENT>(EVENT.LinkTerms, null);
        }

        /// <summary>
        /// Toggles the check: while it is checked, the terms button is disabled and agree is
        /// enabled. The image switches to the matching sprite at native size before the event is
        /// raised.
        /// </summary>
        public void OnCheck()
        {
            isTermCheck = !isTermCheck;

            termsCheck.gameObject.SetActive(isTermCheck);
            btnTerms.interactable = !isTermCheck;
            btnAgree.Interactable = isTermCheck;

            terms.sprite = termsTextSprites.GetSprite(isTermCheck ? termsCheckedSpriteName : termsUnchekedSpriteName);
            terms.SetNativeSize();

            DoEvent<EVENT>(isTermCheck ? EVENT.CheckTerms : EVENT.UncheckTerms, null);
        }

        public void OnAgree()
        {
            DoEvent<EVENT>(EVENT.AgreeTerms, null);
        }

        public void OnNewGame()
        {
            DoEvent<EVENT>(EVENT.NewGame, null);
        }

        public void OnLogin()
        {
            DoEvent<EVENT>(EVENT.Login, null);
        }
    }
}
