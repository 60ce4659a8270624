/*
 * Wraps a LinkedList so that nodes taken out by Remove go onto a stack and AddLast reuses them
 * instead of allocating a new node for each add.
 */
using System.Collections.Generic;

namespace Ext.Collection.AntiGC
{
	/////////////////////////////////////////////////////////////////////////////
	// CachedList: linked list that reuses its removed nodes
	/////////////////////////////////////////////////////////////////////////////
	public class CachedList<T>
	{
		LinkedList<T> list = new LinkedList<T>();
		Stack<LinkedListNode<T>> cache;

		public CachedList(int capacity)
		{
			// The capacity only presizes the stack; the list itself has no limit.
			cache = new Stack<LinkedListNode<T>>(capacity);
		}

		public int Count
		{
			get { return list.Count; }
		}

		public LinkedListNode<T> First
		{
			get { return list.First; }
		}

		public LinkedListNode<T> AddLast(T value)
		{
			if (0 == cache.Count)
				return list.AddLast(value);

			var node = cache.Pop();
			node.Value = value;
			list.AddLast(node);
			return node;
		}

		public void Remove(LinkedListNode<T> node)
		{
			list.Remove(node);
			// Clears the value so the cached node keeps no reference to the removed item.
			node.Value = default(T);
			cache.Push(node);
		}

		public void Clear()
		{
			while (null != list.First)
				Remove(list.First);
		}
	}
}
