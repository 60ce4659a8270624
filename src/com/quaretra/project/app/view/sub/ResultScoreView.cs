/*
 * Fills the result score panel in stages. Init hides the mission texts, total score and stage
 * badge and sets the total-score header; the other methods only switch elements on, so Init has to
 * come first on each use. SetMission chooses which mission texts to show, SetTotalScore writes
 * either a fraction of the score or the full score for a count-up, and SetSuccess shows and plays
 * the cleared or failed badge.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	public class ResultScoreView : View
	{
		public enum StageType
		{
			CLEARED,
			FAILED,
		}

		#region InspectorVariables

		[SerializeField]
		private Text missionHeader = null;

		[SerializeField]
		private Text missionText = null;

		[SerializeField]
		private Text noMissionText = null;

		[SerializeField]
		private Text missionScoreText = null;

		[SerializeField]
		private Text totalScoreHeader = null;

		[SerializeField]
		private Text totalScoreText = null;

		[SerializeField]
		private UICache stageBase = null;

		[SerializeField]
		private Image imageStage = null;

		[SerializeField]
		private SpritesComponent stageSprites = null;

		#endregion InspectorVariables

		#region PublishVariables

		public UICache StageBase
		{
			get { return stageBase; }
		}

		#endregion PublishVariables

		#region PublishMethods
		
		public void Init(string totalScoreHeaderText)
		{
			missionHeader.gameObject.SetActive(false);
			missionText.gameObject.SetActive(false);
			noMissionText.gameObject.SetActive(false);
			missionScoreText.gameObject.SetActive(false);
			
			totalScoreHeader.text = totalScoreHeaderText;
			totalScoreText.text = "0";
			totalScoreText.gameObject.SetActive(false);

			stageBase.gameObject.SetActive(false);
		}

		public void SetTotalScoreActive()
		{
			totalScoreText.gameObject.SetActive(true);
		}

		public void SetMission(string header, string text, int missionValue)
		{
			// -1 shows only noMissionText; -2 shows the header and missionText; any other value
			// shows the header and missionScoreText, and the value itself is never displayed.
			switch(missionValue)
			{
			case -1:
				noMissionText.gameObject.SetActive(true);
				noMissionText.text = text;
				break;
			case -2:
				missionHeader.gameObject.SetActive(true);
				missionHeader.text = header;
				missionText.gameObject.SetActive(true);
				missionText.text = text;
				break;
			default:
				missionHeader.gameObject.SetActive(true);
				missionHeader.text = header;
				missionScoreText.gameObject.SetActive(true);
				missionScoreText.text = text;
				break;
			}
		}

		public void SetTotalScore(int totalScore, float progress = 1f)
		{
			// Shows the truncated fraction, e.g. 12345 at progress 0.5 gives 6172; any progress of
			// 1 or more shows the full score, so overshoot never exceeds it.
			if(progress < 1f)
			{
				var tempScore = (int)(totalScore * progress);
				totalScoreText.text = tempScore.ToCommaSeparatedStringI(3);
			}
			else
			{
				totalScoreText.text = totalScore.ToCommaSeparatedStringI(3);
			}
		}

		public void SetSuccess(StageType stageType)
		{
			// The enum value is used as the sprite index: CLEARED is 0 and FAILED is 1;
			// SetNativeSize then resizes the image to that sprite.
			imageStage.sprite = stageSprites.GetSprite((int)stageType);
			imageStage.SetNativeSize();
			stageBase.gameObject.SetActive(true);
			stageBase.animation.ForcePlay(true);
		}

		#endregion PublishMethods
	}
}
