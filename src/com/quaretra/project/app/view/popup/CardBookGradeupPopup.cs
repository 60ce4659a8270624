/*
 * Steps through a list of grade-up results, showing each emblem and grade sprite with an
 * animation. Each click advances index and replays the animation, until the last entry is reached.
 * While an animation runs, the OK button is disabled and the back button is locked, and both are
 * restored when it ends.
 */
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.sub;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace com.quaretra.project.app.view.popup
{
	public class CardBookGradeupPopup : Popup
	{
		#region Variable
		public class Params : Popup.Params
		{
			public List<WWWFile.DownloadPath>		emblemPathList;
			public List<int>	gradeList;
		}

		[SerializeField]
		private AnimationClips	anim;
		[SerializeField]
		private Emblem			emblem;
		[SerializeField]
		private SpritesComponent	gradeSprites;
		[SerializeField]
		private Image				grade;
		#endregion

		#region implements Popup
		protected override void OnBuild()
		{
			base.OnBuild();

			index = 0;

			SetupStatus();
		}

		protected override bool OnClickOverride(GameObject go)
		{
			Params param = (Params)paramBuffer;
			// Returns false after advancing, and true only once the last entry is shown.
			// emblemPathList must not be empty, and gradeList needs at least as many entries.
			if(index < param.emblemPathList.Count - 1)
			{
				index++;

				SetupStatus();

				return false;
			}

			return true;
		}
		#endregion

		private int			index;

		private void SetupStatus()
		{
			Params param = (Params)paramBuffer;

			emblem.UpdateEmblem(param.emblemPathList[index], Emblem.DIRECTION.Center);
			grade.sprite = gradeSprites.GetSprite(param.gradeList[index]);

			// The signal cancels the task once the popup object is destroyed, because Unity's
			// overloaded == then reports it as null.
			var signal = new CancellableSignal(() => this == null);
			CoroutineTaskManager.AddTask(OnTask(signal));
		}

		private IEnumerator OnTask(CancellableSignal signal)
		{
			var wfef = new WaitForEndOfFrame();

			BtnOkEnable = false;
			paramBuffer.backBtnLock = true;

			anim.Ani.ForcePlay(true);

			do
			{
				// The loop always waits at least one frame before checking isPlaying. On cancel,
				// it exits without restoring the buttons.
				yield return wfef;
				if(CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}while(anim.Ani.isPlaying);

			BtnOkEnable = true;
			paramBuffer.backBtnLock = false;
		}
	}
}
