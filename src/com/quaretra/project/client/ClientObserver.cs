/*
 * Keeps an ordered list of callbacks for each key and calls them with a value. regist appends a
 * listener and creates the key's list on first use. unregist removes one listener, notify calls
 * one key's listeners, and notifyAll calls the listeners of every key. The lists sit in a
 * non-generic Hashtable, so each read casts the entry back to LinkedList<Action<V>>. unregist
 * drops a key once its list is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.quaretra.project.client {
	public class ClientObserver<K, V> {
		private Hashtable table = new Hashtable ();

		public ClientObserver ()
		{
		}

		/// <summary>
		/// The same listener may be added twice under one key. It then runs twice per notify, and
		/// each unregist removes only one copy.
		/// </summary>
		public void regist (K key, Action<V> listener) 
		{
			if (!table.ContainsKey (key)) {
				table.Add (key, new LinkedList<Action<V>>());
			}

			LinkedList<Action<V>> list = table [key] as LinkedList<Action<V>>;
			list.AddLast (listener);
		}

		public bool unregist (K key, Action<V> listener)
		{
			if (!table.ContainsKey (key))
				return false;

			LinkedList<Action<V>> list = table [key] as LinkedList<Action<V>>;

			for (LinkedListNode<Action<V>> node = list.First; node != null; node = node.Next) {
				// Uses delegate value equality, so a listener equal to the registered one matches.
				if (node.Value == listener) {
					list.Remove (node);
					if (list.Count == 0) {
						table.Remove (key);
					}
					return true;
				}
			}

			return false;
		}

		public bool unregistAllByKey (K key)
		{
			if (!table.ContainsKey (key))
				return false;	
			
			table.Remove (key);
			return true;
		}

		public void unregistAll ()
		{
			table.Clear ();
		}

		public void notify (K key, V value)
		{
			if (table.ContainsKey (key)) {
				LinkedList<Action<V>> list = table [key] as LinkedList<Action<V>>;
				foreach(Action<V> action in list)
					action (value);
			}
		}

		public void notifyAll (V value)
		{
			// Keys are visited in Hashtable order, not in registration order. Within a key,
			// listeners run in the order they were added.
			ICollection values = table.Values;
			foreach ( object ll in values ) {
				LinkedList<Action<V>> list = ll as LinkedList<Action<V>>;
				foreach(Action<V> action in list)
					action (value);
			}
		}
	}
}
