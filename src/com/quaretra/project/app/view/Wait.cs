using System;
using System.Collections;
using System.Collections.Generic;
using Ext.Event;
using Ext.Unity3D;
using UnityEngine;
using com.quaretra.project.app.control.to;

namespace com.quaretra.project.app.view
{
	/// <summary>
	/// Timed waits: a callback after a delay, or a callback each frame with the progress; a locking wait locks the screen.
	/// </summary>
	public static class Wait
	{
		public delegate void OnProgressCallback(Data data);

		public class Data
		{
			public float Length { get; internal set; }
			public float Elapsed { get; internal set; }
			public bool IsLock { get; internal set; }
			public bool IsStopped { get; internal set; }

			public float Progress
			{
				get { return Length <= 0f ? 1f : Mathf.Clamp01(Elapsed / Length); }
			}
		}

		static readonly List<Data> locks = new List<Data>();

		public static bool IsActive { get { return 0 < locks.Count; } }

		/// <summary> Calls back once after the time. </summary>
		public static Data Active(float time, bool isLock, Action<Data> callback)
		{
			Data data = Begin(time, isLock);
			CoroutineTaskManager.AddTask(Run(data, null, callback));
			return data;
		}

		/// <summary> Calls back every frame with the progress until the time is over or Stop. </summary>
		public static Data ActiveWithProgress(float time, bool isLock, OnProgressCallback callback)
		{
			Data data = Begin(time, isLock);
			CoroutineTaskManager.AddTask(Run(data, callback, null));
			return data;
		}

		public static void Stop(Data data)
		{
			if (data != null && data.IsStopped == false)
			{
				data.IsStopped = true;
				End(data);
			}
		}

		/// <summary> Ends the wait as if its time were over (the callback after the time still runs). </summary>
		public static void Complete(Data data)
		{
			data.Elapsed = data.Length;
		}

		static Data Begin(float time, bool isLock)
		{
			Data data = new Data();
			data.Length = time;
			data.IsLock = isLock;
			if (isLock)
			{
				locks.Add(data);
				if (locks.Count == 1)
				{
					BroadcastTunnel<int, bool>.Notify((int)TunnelEvent.SCREEN_LOCK_WAIT, true);
				}
			}
			return data;
		}

		static void End(Data data)
		{
			if (locks.Remove(data) && locks.Count == 0)
			{
				BroadcastTunnel<int, bool>.Notify((int)TunnelEvent.SCREEN_LOCK_WAIT, false);
			}
		}

		static IEnumerator Run(Data data, OnProgressCallback progress, Action<Data> done)
		{
			while (data.IsStopped == false)
			{
				if (progress != null)
				{
					progress(data);
					if (data.IsStopped)
					{
						break;
					}
				}
				if (data.Length <= data.Elapsed)
				{
					break;
				}
				yield return null;
				data.Elapsed += Time.deltaTime;
			}
			bool stopped = data.IsStopped;
			Stop(data);
			if (stopped == false && done != null)
			{
				done(data);
			}
		}
	}
}
