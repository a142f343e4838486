using System;
using System.Collections.Generic;
using System.Linq;

namespace com.quaretra.superstar.client.storage
{
	/// <summary>
	/// One static keyed table per (K, V): master data or account rows, kept in insertion order.
	/// Open registers a handle under the dispose tag in DisposeMap; disposing that tag closes the
	/// table (IsOpened false, rows dropped).
	/// </summary>
	public static class Storage<K, V> where V : class
	{
		public delegate K GetKeyCallback(V v);

		static Dictionary<K, LinkedListNode<KeyValuePair<K, V>>> Map;
		static LinkedList<KeyValuePair<K, V>> List;
		static Handle Current;

		sealed class Handle : IDisposable
		{
			public string Tag;

			public void Dispose()
			{
				if (Current == this) {
					Close();
				}
			}
		}

		/// <summary>Reopens with new rows, keeping the dispose tag the table was opened with.</summary>
		public static void Open(V[] items, GetKeyCallback getKey)
		{
			Open(items, getKey, Current != null ? Current.Tag : null);
		}

		/// <summary>
		/// Replaces any open table. items may be null for an empty table; of rows with the same key
		/// the last one is kept (in the place of the first). A null tag registers nothing.
		/// </summary>
		public static void Open(V[] items, GetKeyCallback getKey, string disposeTag)
		{
			Close();
			Map = new Dictionary<K, LinkedListNode<KeyValuePair<K, V>>>(items != null ? items.Length : 0);
			List = new LinkedList<KeyValuePair<K, V>>();
			if (items != null) {
				foreach (V v in items) {
					Add(getKey(v), v);
				}
			}
			Current = new Handle { Tag = disposeTag };
			if (disposeTag != null) {
				DisposeMap.AddObject(disposeTag, Current);
			}
		}

		static void Close()
		{
			if (Current != null) {
				Handle h = Current;
				Current = null;
				if (h.Tag != null) {
					DisposeMap.RemoveObject(h.Tag, h);
				}
			}
			Map = null;
			List = null;
		}

		public static bool IsOpened { get { return Current != null; } }

		public static int Count { get { return List != null ? List.Count : 0; } }

		public static V Find(K key)
		{
			LinkedListNode<KeyValuePair<K, V>> node;
			return Map != null && Map.TryGetValue(key, out node) ? node.Value.Value : null;
		}

		public static bool Contains(K key)
		{
			return Map != null && Map.ContainsKey(key);
		}

		/// <summary>Adds a row, or replaces the value of an existing key in place.</summary>
		public static void Add(K key, V value)
		{
			if (Map == null) {
				throw new InvalidOperationException("Storage<" + typeof(K).Name + "," + typeof(V).Name + "> is not opened");
			}
			LinkedListNode<KeyValuePair<K, V>> node;
			if (Map.TryGetValue(key, out node)) {
				node.Value = new KeyValuePair<K, V>(key, value);
			} else {
				Map.Add(key, List.AddLast(new KeyValuePair<K, V>(key, value)));
			}
		}

		public static bool Remove(K key)
		{
			LinkedListNode<KeyValuePair<K, V>> node;
			if (Map == null || !Map.TryGetValue(key, out node)) {
				return false;
			}
			Map.Remove(key);
			List.Remove(node);
			return true;
		}

		/// <summary>Removes every row; the table stays open.</summary>
		public static void Clear()
		{
			if (Map != null) {
				Map.Clear();
				List.Clear();
			}
		}

		public static IEnumerable<KeyValuePair<K, V>> KeyValues
		{
			get { return List ?? Enumerable.Empty<KeyValuePair<K, V>>(); }
		}

		public static IEnumerable<V> Values
		{
			get { return KeyValues.Select(kv => kv.Value); }
		}

		public static LinkedListNode<KeyValuePair<K, V>> First
		{
			get { return List != null ? List.First : null; }
		}
	}
}
