/*
 * Runs one fade at a time as a coroutine that writes Alpha. Each Out, In or Close bumps
 * generation, and a running coroutine that sees a newer generation stops. The newest call
 * therefore wins and an older callback never fires. SetActive broadcasts the fade screen lock only
 * when it changes.
 */
using System;
using System.Collections;
using Ext.Event;
using Ext.Unity3D;
using UnityEngine;
using com.quaretra.project.app.control.to;

namespace com.quaretra.project.app.view
{
	/// <summary>
	/// The full-screen fade: Out covers the screen with a colour, In uncovers it, Close drops it at once. It locks the screen while on.
	/// </summary>
	public static class Fade
	{
		static int generation;

		public static Color Color { get; private set; }
		/// <summary> 0: clear, 1: covered. </summary>
		public static float Alpha { get; private set; }
		public static bool IsActive { get; private set; }

		public static void Out(Color color, float time, Action callback, float delay = 0f)
		{
			Start(color, 0f, 1f, time, delay, callback, false);
		}

		public static void In(Color color, float time, Action callback)
		{
			// Starts from the current Alpha, so a half-done Out is reversed from where it stands.
			Start(color, Alpha, 0f, time, 0f, callback, true);
		}

		public static void Close()
		{
			++generation;
			Alpha = 0f;
			SetActive(false);
		}

		static void Start(Color color, float from, float to, float time, float delay, Action callback, bool closeAtEnd)
		{
			int gen = ++generation;
			Color = color;
			Alpha = from;
			SetActive(true);
			CoroutineTaskManager.AddTask(Run(gen, from, to, time, delay, callback, closeAtEnd));
		}

		static IEnumerator Run(int gen, float from, float to, float time, float delay, Action callback, bool closeAtEnd)
		{
			for (float wait = 0f; wait < delay; wait += Time.deltaTime)
			{
				yield return null;
				if (gen != generation)
				{
					yield break;
				}
			}
			for (float elapsed = 0f; elapsed < time; elapsed += Time.deltaTime)
			{
				// For example, going 0 to 1 over 0.5 s, elapsed 0.25 gives Alpha 0.5. A time of 0
				// skips the loop and sets the target at once.
				Alpha = Mathf.Lerp(from, to, elapsed / time);
				yield return null;
				if (gen != generation)
				{
					yield break;
				}
			}
			Alpha = to;
			// Out leaves the screen covered and locked after it ends; only In or Close unlocks it.
			if (closeAtEnd)
			{
				SetActive(false);
			}
			if (callback != null)
			{
				callback();
			}
		}

		static void SetActive(bool on)
		{
			if (IsActive != on)
			{
				IsActive = on;
				BroadcastTunnel<int, bool>.Notify((int)TunnelEvent.SCREEN_LOCK_FADE, on);
			}
		}
	}
}
