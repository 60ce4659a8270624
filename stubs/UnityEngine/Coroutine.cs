// Stand-in for the Unity engine: Coroutine and the yield instructions (WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			// Only 0 or 1 here; Unity also reports the steps between, and a scene load held back
			// by allowSceneActivation stops at 0.9.
			get { return done ? 1f : 0f; }
		}

		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		enum Wait { Frame, Seconds, EndOfFrame, Condition }

		internal readonly MonoBehaviour owner;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly IEnumerator Root;
		Wait wait;
		int resumeFrame;
		float resumeTime;
		Func<bool> condition;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			Root = routine;
			stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			switch (wait)
			{
				case Wait.EndOfFrame: return endOfFrame && PlayerLoop.frame >= resumeFrame;
				case Wait.Frame: return !endOfFrame && PlayerLoop.frame >= resumeFrame;
				case Wait.Seconds: return !endOfFrame && Time.time >= resumeTime;
				default: return !endOfFrame && condition();
			}
		}

		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
					return;
				}
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				SetWait(y);
				return;
			}
		}

		void SetWait(object y)
		{
			condition = null;
			if (y is WaitForEndOfFrame)
			{
				wait = Wait.EndOfFrame;
				resumeFrame = PlayerLoop.inEndOfFrame ? PlayerLoop.frame + 1 : PlayerLoop.frame;
			}
			else if (y is WaitForSeconds)
			{
				wait = Wait.Seconds;
				resumeTime = Time.time + ((WaitForSeconds)y).seconds;
			}
			else if (y is AsyncOperation)
			{
				AsyncOperation op = (AsyncOperation)y;
				wait = Wait.Condition;
				condition = () => op.isDone;
			}
			else if (y is WWW)
			{
				WWW www = (WWW)y;
				wait = Wait.Condition;
				condition = () => www.isDone;
			}
			else if (y is Coroutine)
			{
				Coroutine other = (Coroutine)y;
				wait = Wait.Condition;
				condition = () => other.done;
			}
			else
			{
				wait = Wait.Frame;
				resumeFrame = PlayerLoop.inFrame ? PlayerLoop.frame + 1 : PlayerLoop.frame;
			}
		}
	}
}
