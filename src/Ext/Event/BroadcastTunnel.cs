/*
 * Static multicast handlers per key, with a separate map for each pair of type arguments; Notify
 * calls a key's handlers synchronously and does nothing for an unknown key.
 */
using System;
using System.Collections.Generic;

namespace Ext.Event
{
	/////////////////////////////////////////////////////////////////////////////
	// BroadcastTunnel: static event bus, one per key and argument type
	/////////////////////////////////////////////////////////////////////////////
	public static class BroadcastTunnel<TKey, TArg>
	{
		static Dictionary<TKey, Action<TArg>> map = new Dictionary<TKey, Action<TArg>>();

		public static void Add(TKey key, Action<TArg> handler)
		{
			Action<TArg> handlers;
			map.TryGetValue(key, out handlers);
			// A missing key leaves handlers null, and null plus a handler is that handler; adding
			// the same handler twice calls it twice.
			map[key] = handlers + handler;
		}

		public static void Remove(TKey key, Action<TArg> handler)
		{
			Action<TArg> handlers;
			if (!map.TryGetValue(key, out handlers))
				return;

			handlers -= handler;
			if (null == handlers)
				map.Remove(key);
			else
				map[key] = handlers;
		}

		public static void Notify(TKey key, TArg arg = default(TArg))
		{
			Action<TArg> handlers;
			if (map.TryGetValue(key, out handlers))
				handlers(arg);
		}
	}
}
