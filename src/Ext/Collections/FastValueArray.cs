namespace System.Collections.Generic
{
	/// <summary>
	/// Value-type twin of FastArray: a growable array of structs with a Contains that does not box.
	/// </summary>
	public class FastValueArray<T> where T : struct
	{
		T[] items;
		int count;

		public FastValueArray(int capacity)
		{
			items = new T[Math.Max(1, capacity)];
		}

		public int Count { get { return count; } }

		public T this[int index]
		{
			get {
				if ((uint)index >= (uint)count) {
					throw new ArgumentOutOfRangeException("index");
				}
				return items[index];
			}
		}

		public void Add(T item)
		{
			if (count == items.Length) {
				Array.Resize(ref items, items.Length * 2);
			}
			items[count++] = item;
		}

		public bool Contains(T item)
		{
			EqualityComparer<T> eq = EqualityComparer<T>.Default;
			for (int i = 0; i < count; ++i) {
				if (eq.Equals(items[i], item)) {
					return true;
				}
			}
			return false;
		}
	}
}
