// Replacement for EnhancedUI's SmallList<T> (third-party asset): a small growable list.
using System.Collections.Generic;

namespace EnhancedUI
{
	public class SmallList<T>
	{
		readonly List<T> data = new List<T>();

		public T this[int i]
		{
			get { return data[i]; }
			set { data[i] = value; }
		}

		public int Count
		{
			get { return data.Count; }
		}

		public void Add(T item)
		{
			data.Add(item);
		}

		public void Clear()
		{
			data.Clear();
		}
	}
}
