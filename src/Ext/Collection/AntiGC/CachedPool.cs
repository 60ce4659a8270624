/*
 * Keeps pooled objects on two linked lists, in use and free; AllocLast moves the front free node
 * to the end of the used list and Remove moves it back, so the allocator runs only when no free
 * object is left, and objects keep their state between uses.
 */
using System;
using System.Collections.Generic;

namespace Ext.Collection.AntiGC
{
	/////////////////////////////////////////////////////////////////////////////
	// CachedPool: linked list of pooled objects made once by an allocator
	/////////////////////////////////////////////////////////////////////////////
	public class CachedPool<T>
	{
		LinkedList<T> list = new LinkedList<T>();
		LinkedList<T> cache = new LinkedList<T>();
		Func<CachedPool<T>, T> allocate;

		public CachedPool(int capacity, Func<CachedPool<T>, T> allocate)
		{
			// The allocator must be set before Reserve, which calls it with this pool.
			this.allocate = allocate;
			Reserve(capacity);
		}

		public int Count
		{
			get { return list.Count; }
		}

		public int Capacity
		{
			get { return list.Count + cache.Count; }
		}

		public LinkedListNode<T> First
		{
			get { return list.First; }
		}

		// the free objects, waiting to be allocated
		public LinkedList<T> AccessCache
		{
			get { return cache; }
		}

		public void Reserve(int capacity)
		{
			while (Capacity < capacity)
				cache.AddLast(allocate(this));
		}

		public LinkedListNode<T> AllocLast()
		{
			// Example: built with capacity 2, the third AllocLast call with nothing removed
			// allocates a new object.
			if (0 == cache.Count)
				cache.AddLast(allocate(this));

			var node = cache.First;
			cache.RemoveFirst();
			list.AddLast(node);
			return node;
		}

		public void Remove(LinkedListNode<T> node)
		{
			list.Remove(node);
			cache.AddLast(node);
		}

		public void Clear()
		{
			while (null != list.First)
				Remove(list.First);
		}
	}
}
