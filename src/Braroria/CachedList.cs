using System;

namespace Braroria
{
	/// <summary>
	/// A list that keeps its storage when cleared, so the mesher can refill it every calculation
	/// without allocating again.
	/// </summary>
	public class CachedList<T>
	{
		private T[] items = new T[16];
		private int count;

		public int Count
		{
			get { return count; }
		}

		public T this[int index]
		{
			get
			{
				if (index < 0 || index >= count)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				return items[index];
			}
		}

		public void Add(T item)
		{
			if (count == items.Length)
			{
				Array.Resize(ref items, items.Length * 2);
			}
			items[count] = item;
			count++;
		}

		public void Clear()
		{
			// The storage is kept; old references are dropped so they can be collected.
			Array.Clear(items, 0, count);
			count = 0;
		}

		public T[] ToArray()
		{
			T[] array = new T[count];
			Array.Copy(items, array, count);
			return array;
		}
	}
}
