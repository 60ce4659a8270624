/*
 * Starts coroutines on one hidden runner object that is kept across scene loads and made again on
 * first use after it is destroyed.
 */
using System.Collections;
using UnityEngine;

namespace com.quaretra.project
{
	/////////////////////////////////////////////////////////////////////////////
	// CoroutineTaskManager: runs coroutines on a hidden object that lives across scenes
	/////////////////////////////////////////////////////////////////////////////
	public static class CoroutineTaskManager
	{
		class Runner : MonoBehaviour
		{
		}

		static Runner runner;

		static Runner Instance
		{
			get
			{
				if (!runner)
				{
					var go = new GameObject("CoroutineTaskManager");
					Object.DontDestroyOnLoad(go);
					runner = go.AddComponent<Runner>();
				}
				return runner;
			}
		}

		public static Coroutine AddTask(IEnumerator task)
		{
			return Instance.StartCoroutine(task);
		}

		public static void RemoveTask(Coroutine task)
		{
			// Does nothing for a null task or when no runner exists, and does not create one.
			if (null != task && runner)
				runner.StopCoroutine(task);
		}
	}
}
