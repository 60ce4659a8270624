using System.Collections;
using System.Collections.Generic;
using Ext.Async;
using Ext.Event;
using Ext.Unity3D.Cdn;
using com.quaretra.project.app.control.to;

namespace com.quaretra.project.app.view
{
	/// <summary>
	/// The global loading spinner: counted, on while anyone waits; it locks the screen while on.
	/// </summary>
	public static class LoadingIndicator
	{
		static int count;
		static int countTwo;

		public static bool IsActive { get { return 0 < count || 0 < countTwo; } }
		/// <summary> Exactly one caller holds the spinner. </summary>
		public static bool IsOne { get { return 1 == count; } }

		public static void Active()
		{
			bool was = IsActive;
			++count;
			Notify(was);
		}

		public static void Complete()
		{
			bool was = IsActive;
			if (0 < count)
			{
				--count;
			}
			Notify(was);
		}

		/// <summary> The second spinner (time resync), apart from the counted one. </summary>
		public static void ActiveTwo()
		{
			bool was = IsActive;
			++countTwo;
			Notify(was);
		}

		public static void CompleteTwo()
		{
			bool was = IsActive;
			if (0 < countTwo)
			{
				--countTwo;
			}
			Notify(was);
		}

		/// <summary> Loads the emblem images the spinner shows, one by one. </summary>
		public static IEnumerator OnLoadEmblems(CancellableSignal signal, List<EmblemInfo> emblems)
		{
			for (int i = 0; emblems != null && i < emblems.Count; ++i)
			{
				WWWFile.DownloadPath path = emblems[i].DownloadPath;
				WWWFile.Result ret = WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.texture2d, WWWFile_DownloadPathExternalInterface.FilePath(path), WWWFile_DownloadPathExternalInterface.Version(path), WWWFile_DownloadPathExternalInterface.Locations(path), (uint)WWWFile.OPTION.USE_RAM_CACHE);
				while (!ret.Value.IsDone)
				{
					yield return null;
					if (CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				if (!ret.Value.IsSucceed)
				{
					UnityEngine.Debug.LogWarning("EMBLEM_LOAD_FAILED:" + ret.Value.Error);
				}
			}
		}

		static void Notify(bool was)
		{
			if (was != IsActive)
			{
				BroadcastTunnel<int, bool>.Notify((int)TunnelEvent.SCREEN_LOCK_LOAD, IsActive);
			}
		}
	}
}
