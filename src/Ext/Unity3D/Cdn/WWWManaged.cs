/*
 * Loads a texture for a DownloadPath on the shared coroutine runner and sets it on a RawImage,
 * reporting the outcome through an optional callback called either at once or frames later.
 */
using System;
using System.Collections;
using UnityEngine;
using com.quaretra.project;
using UnityEngine.UI;
using Ext.Async;

namespace Ext.Unity3D.Cdn
{
	/////////////////////////////////////////////////////////////////////////////
	// WWWManaged: puts a texture loaded by WWWFile on a RawImage
	/////////////////////////////////////////////////////////////////////////////
	public static class WWWManaged
	{
		// the placeholder shows until the texture is there; checkConnect fails at once
		// when the network is off and the file is not cached
		public static void SetCdnTexture(this RawImage target, WWWFile.DownloadPath path, Texture2D placeholder = null, Action<bool> complete = null, bool isNativeSize = false, bool checkConnect = false, CancellableSignal signal = null)
		{
			if (placeholder)
				target.texture = placeholder;

			// A null path, or the offline check failing, reports false at once without starting a
			// load.
			if (null == path || (checkConnect && !path.IsBuiltIn() && NetworkReachability.NotReachable == Application.internetReachability && !WWWFile.DownloadPathExists(path)))
			{
				if (null != complete)
					complete(false);
				return;
			}

			CoroutineTaskManager.AddTask(OnLoad(target, path, isNativeSize, complete, signal));
		}

		static IEnumerator OnLoad(RawImage target, WWWFile.DownloadPath path, bool isNativeSize, Action<bool> complete, CancellableSignal signal)
		{
			var ret = WWWFile.LoadFrom_Ram_or_File_or_Location(WWWFile.TYPE.TEXTURE, path.Url(), path.FilePath(), path.Version(), path.Locations());
			while (!ret.Value.IsDone)
			{
				yield return null;
				// Checked only after a frame has passed; when canceled the request is closed and
				// complete is never called.
				if (CancellableSignal.IsCanceled(signal))
				{
					ret.Close();
					yield break;
				}
			}

			// The image may have been destroyed while loading, which counts as a failure.
			bool succeed = ret.Value.IsSucceed && target;
			if (succeed)
			{
				target.texture = ret.Value.Texture;
				if (isNativeSize)
					target.SetNativeSize();
			}
			// Closed on every path that finishes.
			ret.Close();

			if (null != complete)
				complete(succeed);
		}
	}
}
