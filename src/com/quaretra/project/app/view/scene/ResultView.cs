/*
 * Runs the post-play result screen and holds its music, score, note-count and card-score panels
 * along with the timing values read by other code. The bottom area switches between the card score
 * list and the note counts, and each state shows the button that leads to the other. A touch-lock
 * overlay is paired with TopViewControl's own touch lock, so ShowTouchLock and HideTouchLock must
 * be called as a pair. Button taps are forwarded to DoEvent with an EVENT value.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.scene
{
	public class ResultView : SceneView
	{
		public enum EVENT
		{
			Card,
			Note,
			Menu,
			Next,
		}

		#region InspectorVariables

		[SerializeField]
		private ResultMusicView musicView = null;

		[SerializeField]
		private ResultScoreView scoreView = null;

		[SerializeField]
		private UICache noteBase = null;

		[SerializeField]
		private NoteCount[] noteCounts = null;

		[SerializeField]
		private ResultCardScoreView cardScoreView = null;

		[SerializeField]
		private UICache btnCard = null;

		[SerializeField]
		private UICache btnNote = null;

		[SerializeField]
		private ButtonCache btnMenu = null;

		[SerializeField]
		private ButtonCache btnNext = null;

		[SerializeField]
		private UICache touchLock = null;

		/// <summary>
		/// Timing values exposed read-only for other code; defaults are 2, 3 and 4 unless the
		/// inspector overrides them.
		/// </summary>
		[SerializeField]
		private float scoreAnimTime = 2.0f;

		[SerializeField]
		private float totalAnimTime = 3.0f;

		[SerializeField]
		private float successAnimTime = 4.0f;
		#endregion InspectorVariables

		#region PublishVariables

		public ResultMusicView MusicView
		{
			get { return musicView; }
		}

		public ResultScoreView ScoreView
		{
			get { return scoreView; }
		}

		public UICache NoteBase
		{
			get { return noteBase; }
		}

		public NoteCount[] NoteCounts
		{
			get { return noteCounts; }
		}

		public ResultCardScoreView CardScoreView
		{
			get { return cardScoreView; }
		}

		public ButtonCache BtnMenu
		{
			get { return btnMenu; }
		}

		public ButtonCache BtnNext
		{
			get { return btnNext; }
		}

		/// <summary>
		/// Uses activeSelf, so it reports the overlay's own flag even when a parent object is
		/// inactive.
		/// </summary>
		public bool IsTouchLockActive
		{
			get { return touchLock.gameObject.activeSelf; }
		}

		public float ScoreAnimTime
		{
			get { return scoreAnimTime; }
		}

		public float TotalAnimTime
		{
			get { return totalAnimTime; }
		}

		public float SuccessAnimTime
		{
			get { return successAnimTime; }
		}

		#endregion PublishVariables

		#region PublishMethods
		
		/// <summary>
		/// Same pattern as the other scenes: re-invokes colorCallback on the next button's box with
		/// its current color and 0, only when a callback is set.
		/// </summary>
		public override void Refresh()
		{
			if(colorCallback != null)
			{
				colorCallback(btnNext.Box, btnNext.Box.color, 0);
			}
		}

		/// <summary>
		/// Shows the card list and hides the note counts; btnCard is hidden and btnNote shown so
		/// the user can switch back.
		/// </summary>
		public void ShowCardList()
		{
			cardScoreView.Active();

			btnCard.gameObject.SetActive(false);
			noteBase.gameObject.SetActive(false);
			btnNote.gameObject.SetActive(true);
		}

		/// <summary>
		/// Exact inverse of ShowCardList: note counts and btnCard on, card list and btnNote off.
		/// </summary>
		public void ShowNoteCount()
		{
			cardScoreView.Inactive();

			btnCard.gameObject.SetActive(true);
			noteBase.gameObject.SetActive(true);
			btnNote.gameObject.SetActive(false);
		}

		/// <summary>
		/// Turns on both the local overlay and the global lock; leaving out HideTouchLock would
		/// keep the global lock enabled.
		/// </summary>
		public void ShowTouchLock()
		{
			touchLock.gameObject.SetActive(true);
			control.TopViewControl.Instance.TouchLockEnable(true);
		}

		public void HideTouchLock()
		{
			touchLock.gameObject.SetActive(false);
			control.TopViewControl.Instance.TouchLockEnable(false);
		}

		#endregion PublishMethods

		#region EventMethods

		public void OnCard(GameObject go)
		{
			DoEvent(EVENT.Card, go);
		}

		public void OnNote(GameObject go)
		{
			DoEvent(EVENT.Note, go);
		}

		public void OnMenu(GameObject go)
		{
			DoEvent(EVENT.Menu, go);
		}

		public void OnNext(GameObject go)
		{
			DoEvent(EVENT.Next, go);
		}

		#endregion EventMethods
	}
}
