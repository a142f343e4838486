using System;
using System.Collections.Generic;

/// <summary>
/// Static typed event bus: handlers subscribe to a key and Notify calls every handler of that key
/// with the value, in subscription order.
/// </summary>
public static class BroadcastTunnel<K, V>
{
	static readonly Dictionary<K, Action<V>> Map = new Dictionary<K, Action<V>>();

	public static void Add(K key, Action<V> handler)
	{
		Action<V> cur;
		Map.TryGetValue(key, out cur);
		Map[key] = cur + handler;
	}

	public static void Remove(K key, Action<V> handler)
	{
		Action<V> cur;
		if (Map.TryGetValue(key, out cur)) {
			cur -= handler;
			if (cur == null) {
				Map.Remove(key);
			} else {
				Map[key] = cur;
			}
		}
	}

	public static void Notify(K key, V value)
	{
		Action<V> cur;
		if (Map.TryGetValue(key, out cur)) {
			cur(value);
		}
	}
}
