// Replacement for NGUI's BetterList<T> (third-party): a list with a public size, as NGUI code uses it.
using System.Collections.Generic;

public class BetterList<T>
{
	readonly List<T> items = new List<T>();

	/// <summary>
	/// Here size is read-only. In NGUI's non-Flash build it is a public field, which code may set,
	/// beside a public buffer array.
	/// </summary>
	public int size
	{
		get { return items.Count; }
	}

	public T this[int i]
	{
		get { return items[i]; }
		set { items[i] = value; }
	}

	public void Add(T item)
	{
		items.Add(item);
	}

	public void Clear()
	{
		items.Clear();
	}
}
