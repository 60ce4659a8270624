/*
 * Keyless observer: one linked list of listeners, which notifyAll calls in registration order.
 * unregist removes only the first matching entry and returns false if none matches.
 */
using System;
using System.Collections.Generic;

namespace com.quaretra.project.client {
	//Key가 필요없이 간단하게 등록/실행 할수 있게 만들어진 방식 
	public class ClientObserverSimple<V> {
		private LinkedList<Action<V>> list = new LinkedList<Action<V>>();

		public ClientObserverSimple ()
		{
		}

		public void regist (Action<V> listener) 
		{
			list.AddLast (listener);
		}

		public bool unregist (Action<V> listener)
		{
			return list.Remove (listener);
		}

		public void unregistAll ()
		{
			list.Clear ();
		}

		public void notifyAll (V value)
		{
			foreach(Action<V> action in list)
				action (value);
		}
	}
}
