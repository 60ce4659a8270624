/*
 * Array with a count, where only the first Count slots are in use; slots past Count are reset to
 * default so the buffer holds no stale items, and the buffer grows but never shrinks.
 */
using System;
using System.Collections.Generic;

namespace Ext.Collection.AntiGC
{
	/////////////////////////////////////////////////////////////////////////////
	// FastArray: growable array that keeps its buffer between uses
	/////////////////////////////////////////////////////////////////////////////
	public class FastArray<T>
	{
		protected T[] items;

		public FastArray(int capacity, int count = 0)
		{
			items = new T[Math.Max(capacity, count)];
			Count = count;
		}

		public int Count { get; protected set; }

		public int Capacity
		{
			get { return items.Length; }
		}

		/// <summary>
		/// Bounded by the buffer length, not by Count.
		/// </summary>
		public T this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Reserve(int capacity)
		{
			if (items.Length < capacity)
				Array.Resize(ref items, capacity);
		}

		public void Resize(int count)
		{
			Reserve(count);
			if (count < Count)
				Array.Clear(items, count, Count - count);
			Count = count;
		}

		public void Add(T item)
		{
			if (Count == items.Length)
				Reserve(Math.Max(4, items.Length * 2));
			items[Count++] = item;
		}

		public bool Remove(T item)
		{
			int index = Array.IndexOf(items, item, 0, Count);
			if (index < 0)
				return false;

			RemoveAt(index);
			return true;
		}

		public void RemoveAt(int index)
		{
			--Count;
			// Example: Count 5, RemoveAt(1) makes Count 4, copies slots 2 to 4 down to 1 to 3,
			// then clears slot 4.
			Array.Copy(items, index + 1, items, index, Count - index);
			items[Count] = default(T);
		}

		public void Clear()
		{
			Array.Clear(items, 0, Count);
			Count = 0;
		}

		public void Sort(Comparison<T> comparison)
		{
			Array.Sort(items, 0, Count, Comparer<T>.Create(comparison));
		}

		public T[] ToArray()
		{
			T[] array = new T[Count];
			Array.Copy(items, array, Count);
			return array;
		}
	}
}
