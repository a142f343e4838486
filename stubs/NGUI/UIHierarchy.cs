// Part of the NGUI stand-in (not an NGUI type): finds components below a transform without the engine stand-in's
// habit of adding a blank one to a placeholder object when none is found.
using System.Collections.Generic;
using UnityEngine;

internal static class UIHierarchy
{
	/// <summary>The T components on root's object and below it (only active objects unless includeInactive).</summary>
	internal static List<T> Below<T>(Transform root, bool includeInactive)
	{
		List<T> list = new List<T>();
		if (includeInactive || Active(root.gameObject)) Collect(root, includeInactive, list);
		return list;
	}

	/// <summary>Whether go and all its parents are active.</summary>
	internal static bool Active(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			if (!t.gameObject.activeSelf) return false;
		return true;
	}

	static void Collect<T>(Transform t, bool includeInactive, List<T> list)
	{
		if (!includeInactive && !t.gameObject.activeSelf) return;
		list.AddRange(t.gameObject.GetComponents<T>());
		for (int i = 0; i < t.childCount; ++i) Collect(t.GetChild(i), includeInactive, list);
	}
}
