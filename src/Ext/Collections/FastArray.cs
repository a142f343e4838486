namespace System.Collections.Generic
{
	/// <summary>
	/// List with a settable indexer that keeps its backing array between Clear calls (no garbage
	/// per frame). Grows by doubling when Add passes the capacity.
	/// </summary>
	public class FastArray<T>
	{
		T[] items;
		int count;

		public FastArray(int capacity)
		{
			items = new T[Math.Max(1, capacity)];
		}

		/// <summary>Starts with count default slots, to be filled by index.</summary>
		public FastArray(int capacity, int count) : this(Math.Max(capacity, count))
		{
			this.count = count;
		}

		/// <summary>Starts with a copy of source.</summary>
		public FastArray(int capacity, T[] source) : this(Math.Max(capacity, source.Length))
		{
			Array.Copy(source, items, source.Length);
			count = source.Length;
		}

		public int Count { get { return count; } }

		public int Capacity { get { return items.Length; } }

		public T this[int index]
		{
			get { Check(index); return items[index]; }
			set { Check(index); items[index] = value; }
		}

		public void Add(T item)
		{
			if (count == items.Length) {
				Array.Resize(ref items, items.Length * 2);
			}
			items[count++] = item;
		}

		/// <summary>Removes the first item equal to item; false when there is none.</summary>
		public bool Remove(T item)
		{
			int i = Array.IndexOf(items, item, 0, count);
			if (i < 0) {
				return false;
			}
			Array.Copy(items, i + 1, items, i, count - i - 1);
			items[--count] = default(T);
			return true;
		}

		/// <summary>Sets Count: new slots hold default values, dropped ones are cleared.</summary>
		public void Resize(int newCount)
		{
			if (newCount > items.Length) {
				Array.Resize(ref items, Math.Max(newCount, items.Length * 2));
			} else if (newCount < count) {
				Array.Clear(items, newCount, count - newCount);
			}
			count = newCount;
		}

		public void Clear()
		{
			Array.Clear(items, 0, count);
			count = 0;
		}

		/// <summary>
		/// Stable merge sort; it stays in bounds even with an inconsistent (e.g. random) comparison.
		/// </summary>
		public void Sort(Comparison<T> comparison)
		{
			if (count < 2) {
				return;
			}
			T[] tmp = new T[count];
			for (int width = 1; width < count; width *= 2) {
				for (int lo = 0; lo < count; lo += width * 2) {
					int mid = Math.Min(lo + width, count), hi = Math.Min(lo + width * 2, count);
					int a = lo, b = mid, k = lo;
					while (a < mid && b < hi) {
						tmp[k++] = comparison(items[b], items[a]) < 0 ? items[b++] : items[a++];
					}
					while (a < mid) tmp[k++] = items[a++];
					while (b < hi) tmp[k++] = items[b++];
				}
				Array.Copy(tmp, items, count);
			}
		}

		public T[] ToArray()
		{
			return Trim(0, count);
		}

		/// <summary>Copies count items from start into a new array.</summary>
		public T[] Trim(int start, int count)
		{
			if (start < 0 || count < 0 || start + count > this.count) {
				throw new ArgumentOutOfRangeException("count");
			}
			T[] ret = new T[count];
			Array.Copy(items, start, ret, 0, count);
			return ret;
		}

		void Check(int index)
		{
			if ((uint)index >= (uint)count) {
				throw new ArgumentOutOfRangeException("index");
			}
		}
	}
}
