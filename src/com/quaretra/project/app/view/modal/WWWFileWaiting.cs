/*
 * Collects CDN load results. After Start, a coroutine polls IsDone each frame and calls Callback
 * once, unless Cancel came first; Cancel also closes every result.
 */
using System;
using System.Collections.Generic;

using Ext.Unity3D.Cdn;

namespace com.quaretra.project.app.view.modal
{
	/////////////////////////////////////////////////////////////////////////////
	// WWWFileWaiting: waits for a group of WWWFile loads
	/////////////////////////////////////////////////////////////////////////////
	public class WWWFileWaiting
	{
		List<WWWFile.Result> results = new List<WWWFile.Result>();
		bool started;
		bool canceled;
		bool notified;

		public Action<WWWFileWaiting> Callback { get; set; }

		public void Add(WWWFile.Result result)
		{
			results.Add(result);
		}

		public void Start()
		{
			started = true;
			CoroutineTaskManager.AddTask(OnWait());
		}

		public void Cancel()
		{
			canceled = true;
			foreach (var r in results)
				r.Close();
		}

		// started, and every load done (or canceled)
		public bool IsDone
		{
			get
			{
				if (!started)
					return false;
				// A Cancel before Start still reads false here until Start is called.
				if (canceled)
					return true;

				foreach (var r in results)
				{
					// A result with no Value counts as done, and it counts as full progress below.
					if (null != r.Value && !r.Value.IsDone)
						return false;
				}
				return true;
			}
		}

		public float Progress
		{
			get
			{
				// With no results this is 0 before Start and 1 after.
				if (0 == results.Count)
					return IsDone ? 1f : 0f;

				float sum = 0;
				foreach (var r in results)
					sum += null == r.Value ? 1f : r.Value.Progress;
				// Average of the loads: three loads at 1, 0.5 and 0 give 0.5.
				return sum / results.Count;
			}
		}

		System.Collections.IEnumerator OnWait()
		{
			while (!IsDone)
				yield return null;

			if (!notified && !canceled && null != Callback)
			{
				notified = true;
				Callback(this);
			}
		}
	}
}
