/*
 * Carries a cancel state for a running task: a null signal is never canceled, Cancel sets a flag,
 * and IsCanceled also asks the optional function given at construction.
 */
using System;

namespace Ext.Async
{
	/////////////////////////////////////////////////////////////////////////////
	// CancellableSignal: cancellation signal of a coroutine task
	/////////////////////////////////////////////////////////////////////////////
	public class CancellableSignal
	{
		public delegate bool BooleanFunction();

		Func<bool> isCanceled;
		object tag;
		int depth;
		bool canceled;

		public CancellableSignal()
		{
		}

		public CancellableSignal(Func<bool> isCanceled, object tag = null, int depth = 0)
		{
			this.isCanceled = isCanceled;
			this.tag = tag;
			this.depth = depth;
		}

		public static bool IsCanceled(CancellableSignal signal)
		{
			if (null == signal)
				return false;

			if (signal.canceled)
				return true;

			// Latches the result, so once the function returns true it is not called again and the
			// signal stays canceled.
			if (null != signal.isCanceled && signal.isCanceled())
				signal.canceled = true;

			return signal.canceled;
		}

		public static void Cancel(CancellableSignal signal)
		{
			if (null != signal)
				signal.canceled = true;
		}
	}
}
