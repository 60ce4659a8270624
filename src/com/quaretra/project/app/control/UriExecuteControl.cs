using System;
using System.Collections;
using Ext.Unity3D;
using UnityEngine;

namespace com.quaretra.project.app.control
{
	/// <summary> Opens web or app URIs outside the game, one at a time. </summary>
	public static class UriExecuteControl
	{
		static bool isOpening;

		/// <summary> Opens the url after the delay; taps while one is pending are ignored. </summary>
		public static void OpenUrlSafe(string url, float delay)
		{
			if (isOpening || string.IsNullOrEmpty(url))
			{
				return;
			}
			isOpening = true;
			CoroutineTaskManager.AddTask(OpenLater(url, delay));
		}

		public static void OpenUri(Uri uri)
		{
			if (uri != null)
			{
				Application.OpenURL(uri.AbsoluteUri);
			}
		}

		static IEnumerator OpenLater(string url, float delay)
		{
			for (float elapsed = 0f; elapsed < delay; elapsed += Time.deltaTime)
			{
				yield return null;
			}
			isOpening = false;
			Application.OpenURL(url);
		}
	}
}
