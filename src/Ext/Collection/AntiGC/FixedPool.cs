/*
 * Holds objects in an array that never grows; Alloc hands out the next slot, building its object
 * with the factory on first use, and RemoveAt keeps the removed object for reuse.
 */
using System;

namespace Ext.Collection.AntiGC
{
	/////////////////////////////////////////////////////////////////////////////
	// FixedPool: fixed number of objects; the first Count are in use
	/////////////////////////////////////////////////////////////////////////////
	public class FixedPool<T>
	{
		T[] items;
		Func<int, T> factory;

		public FixedPool(int capacity, int reserve, Func<int, T> factory)
		{
			items = new T[capacity];
			this.factory = factory;
			for (int i = 0; i < reserve && i < capacity; ++i)
				items[i] = factory(i);
		}

		public int Count { get; private set; }

		public int FreeCount
		{
			get { return items.Length - Count; }
		}

		public T this[int index]
		{
			get { return items[index]; }
		}

		public T Alloc()
		{
			// Call only while FreeCount is above zero.
			if (null == items[Count])
				items[Count] = factory(Count);
			return items[Count++];
		}

		public void RemoveAt(int index)
		{
			T removed = items[index];
			--Count;
			Array.Copy(items, index + 1, items, index, Count - index);
			// Example: [A,B,C,D] with Count 3, RemoveAt(0) gives [B,C,A,D] and Count 2.
			items[Count] = removed;
		}
	}
}
