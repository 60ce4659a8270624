/*
 * Static registry shared by all callers: Add files a disposable under a tag, and DisposeAllByTag
 * disposes that tag's items in the order added.
 */
using System;
using System.Collections.Generic;

namespace Ext
{
	/////////////////////////////////////////////////////////////////////////////
	// DisposeMap: disposables grouped by a tag, disposed together
	/////////////////////////////////////////////////////////////////////////////
	public static class DisposeMap
	{
		static Dictionary<string, List<IDisposable>> map = new Dictionary<string, List<IDisposable>>();

		public static void Add(string tag, IDisposable disposable)
		{
			List<IDisposable> list;
			if (!map.TryGetValue(tag, out list))
				map[tag] = list = new List<IDisposable>();
			list.Add(disposable);
		}

		public static void DisposeAllByTag(string tag)
		{
			List<IDisposable> list;
			if (!map.TryGetValue(tag, out list))
				return;

			// Removed first, so a disposable added under this tag during Dispose goes into a new
			// list and is kept.
			map.Remove(tag);
			foreach (var d in list)
				d.Dispose();
		}
	}
}
