// Stand-in for NGUI's UIPanel (the maker's build adds rect culling: rectCulling, AddCullingObject, ResetRectCulling,
// and ResetRoot). Nothing is drawn, so there is no geometry to rebuild; the culling list and padding are kept as state.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public class RectCulling
	{
		/// <summary>Extra room around the clip area before an object counts as outside.</summary>
		public Vector2 Padding;
		/// <summary>The objects culled against the clip area, each with the flag it was added with.</summary>
		public readonly List<KeyValuePair<GameObject, bool>> Objects = new List<KeyValuePair<GameObject, bool>>();
	}

	readonly RectCulling mCulling = new RectCulling();

	public RectCulling rectCulling { get { return mCulling; } }

	public void AddCullingObject(GameObject go, bool flag)
	{
		mCulling.Objects.Add(new KeyValuePair<GameObject, bool>(go, flag));
	}

	/// <summary>Forgets every culling object and the padding.</summary>
	public void ResetRectCulling()
	{
		mCulling.Objects.Clear();
		mCulling.Padding = new Vector2(0f, 0f);
	}

	/// <summary>Rebuilds the panel's draw calls; the stand-in draws nothing, so there is nothing to rebuild.</summary>
	public void Refresh() { }

	/// <summary>Re-reads the panel's root after a reparent; the stand-in keeps no draw order, so nothing depends on it.</summary>
	public void ResetRoot() { }
}
