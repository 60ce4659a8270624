/*
 * Adds a Contains that searches only the first Count items with the type's default equality;
 * construction starts with Count zero.
 */
using System;

namespace Ext.Collection.AntiGC
{
	/////////////////////////////////////////////////////////////////////////////
	// FastValueArray: FastArray of value types
	/////////////////////////////////////////////////////////////////////////////
	public class FastValueArray<T> : FastArray<T> where T : struct
	{
		public FastValueArray(int capacity) : base(capacity)
		{
		}

		public bool Contains(T item)
		{
			return 0 <= Array.IndexOf(items, item, 0, Count);
		}
	}
}
