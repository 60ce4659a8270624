/*
 * Drives a loading screen that switches among four mutually exclusive layouts and runs a fill
 * gauge for load progress. Each Show*Layout call turns on one base object and turns off the other
 * three, so a caller picks a layout by calling just one of them. The gauge is hidden at Start,
 * reset and shown by StartProgress, advanced by UpdateProgress and hidden by HideProgress. Record
 * views, clear and reward texts and their containers are handed out for other code to fill, and
 * IsDone lets waiters hold until the normal music top's album is enabled again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.scene
{
	public class IngameLoadingView : SceneView, IWaitable
	{
		[SerializeField]
		private GameObject normalBase;
		[SerializeField]
		private GameObject fenmevanBase;
		[SerializeField]
		public LoadingMusicTop normalMusicTop;
		[SerializeField]
		public LoadingMusicTop fenmevanMusicTop;
		
		[SerializeField]
		private Image middleBox;
		[SerializeField]
		private sub.IngameLoadingRecordView workdRecord;
		[SerializeField]
		private sub.IngameLoadingRecordView myRecord;
		/// <summary>
		/// These accessors only hand out the serialized references; this class never writes to the
		/// records or texts itself.
		/// </summary>
		public sub.IngameLoadingRecordView WorldRecord { get { return workdRecord; } }
		public sub.IngameLoadingRecordView MyRecord { get { return myRecord; } }

		[SerializeField]
		private Image bottomBox;
		public Image BottomBox { get { return bottomBox; } }
		[SerializeField]
		private Text clearHeader;
		public Text ClearHeader { get { return clearHeader; } }

		[SerializeField]
		private GameObject clearMissionBase;
		public GameObject ClearMissionBase { get { return clearMissionBase; } }
		[SerializeField]
		private Text clearMission;
		public Text ClearMission { get { return clearMission; } }

		[SerializeField]
		private GameObject clearChallengeBase;
		public GameObject ClearChallengeBase { get { return clearChallengeBase; } }
		[SerializeField]
		private Text clearChallenge;
		public Text ClearChallenge { get { return clearChallenge; } }
		[SerializeField]
		private Text clearChallengeFooter;
		public Text ClearChallengeFooter { get { return clearChallengeFooter; } }

		[SerializeField]
		private GameObject rewardMissionBase;
		public GameObject RewardMissionBase { get { return rewardMissionBase; } }
		[SerializeField]
		private Text rewardMissionHeader;
		public Text RewardMissionHeader { get { return rewardMissionHeader; } }

		[SerializeField]
		private GameObject rewardChallengeBase;
		public GameObject RewardChallengeBase { get { return rewardChallengeBase; } }
		[SerializeField]
		private Text rewardChallengeHeader;
		public Text RewardChallengeHeader { get { return rewardChallengeHeader; } }

		[SerializeField]
		private GameObject syncBase;
		[SerializeField]
		private GameObject syncTutorial;
		[SerializeField]
		private GameObject syncCheckYour;
		[SerializeField]
		private GameObject hiddenBase;
		[SerializeField]
		private RawImage hidden;

		[SerializeField]
		private Image loadingGauge;
		/// <summary>
		/// Highest progress shown since StartProgress; UpdateProgress compares against it so the
		/// gauge never moves backward.
		/// </summary>
		protected float progressPrev;

		private void Start()
		{
			loadingGauge.fillAmount = 0f;
			loadingGauge.gameObject.SetActive(false);
		}

		/// <summary>
		/// Hands the gauge, its current color and 0 to the inherited colorCallback when one is set.
		/// </summary>
		public override void Refresh()
		{
			if (colorCallback != null)
			{
				colorCallback(loadingGauge, loadingGauge.color, 0);
			}
		}

		public void ShowNormalLayout()
		{
			normalBase.SetActive(true);
			fenmevanBase.SetActive(false);
			syncBase.SetActive(false);
			hiddenBase.SetActive(false);
		}

		public void ShowFenmevanLayout()
		{
			normalBase.SetActive(false);
			fenmevanBase.SetActive(true);
			syncBase.SetActive(false);
			hiddenBase.SetActive(false);
		}

		/// <summary>
		/// The tutorial and check-your objects are set opposite to each other, so exactly one of
		/// them shows inside the sync base.
		/// </summary>
		public void ShowSyncLayout(bool isTutorial)
		{
			normalBase.SetActive(false);
			fenmevanBase.SetActive(false);
			syncBase.SetActive(true);
			hiddenBase.SetActive(false);
			syncTutorial.SetActive(isTutorial);
			syncCheckYour.SetActive(!isTutorial);
		}

		/// <summary>
		/// After the layout switch, the hidden RawImage gets its texture from the given CDN path.
		/// </summary>
		public void ShowHiddenLayout(Ext.Unity3D.Cdn.WWWFile.DownloadPath imagePath)
		{
			normalBase.SetActive(false);
			fenmevanBase.SetActive(false);
			syncBase.SetActive(false);
			hiddenBase.SetActive(true);
			Ext.Unity3D.Cdn.WWWManaged.SetCdnTexture(hidden, imagePath, null, null, true, true, null);
		}

		/// <summary>
		/// Run this before each new load, or a higher progressPrev left from the previous load
		/// would swallow its smaller values.
		/// </summary>
		public void StartProgress()
		{
			loadingGauge.fillAmount = 0f;
			progressPrev = 0f;
			loadingGauge.gameObject.SetActive(true);
		}

		public void HideProgress()
		{
			loadingGauge.gameObject.SetActive(false);
		}

		/// <summary>
		/// Clamped to [0, 1] and applied only when larger than before: 0.4 then 0.3 leaves the
		/// gauge at 0.4, and 1.5 fills it to 1.
		/// </summary>
		public void UpdateProgress(float progress)
		{
			progress = Mathf.Clamp01(progress);
			if (progressPrev < progress)
			{
				progressPrev = progress;
				loadingGauge.fillAmount = progress;
			}
		}

		public bool IsDone
		{
			get
			{
				// Unity's object truth test makes a destroyed view, an inactive GameObject or a
				// missing album count as done; only a live, active view whose album exists and is
				// disabled returns false.
				return (this && gameObject && gameObject.activeSelf && normalMusicTop.album && !normalMusicTop.album.enabled) ? false : true;
			}
		}
	}
}
