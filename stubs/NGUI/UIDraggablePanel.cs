// Stand-in for NGUI's UIDraggablePanel (the maker's build adds ResetFirstPosition). Scrolling moves this transform;
// bounds is the box of the active widgets below it, in its local space (rotation ignored).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	UIPanel mPanel;
	Vector3 mFirst;
	bool mHasFirst;
	Bounds mBounds;
	bool mHasBounds;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = gameObject.GetComponent<UIPanel>();
			if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			return mPanel;
		}
	}

	public Bounds bounds { get { if (!mHasBounds) Measure(); return mBounds; } }

	void Awake() { Remember(); }

	void Remember()
	{
		if (mHasFirst) return;
		mFirst = transform.localPosition;
		mHasFirst = true;
	}

	/// <summary>Measures the content again and scrolls back to the start.</summary>
	public void ResetPosition()
	{
		Measure();
		ResetFirstPosition();
	}

	/// <summary>Scrolls back to the position the panel had when it woke.</summary>
	public void ResetFirstPosition()
	{
		Remember();
		transform.localPosition = mFirst;
	}

	void Measure()
	{
		float[] min = { float.MaxValue, float.MaxValue, float.MaxValue }, max = { float.MinValue, float.MinValue, float.MinValue };
		foreach (UIWidget w in UIHierarchy.Below<UIWidget>(transform, false))
		{
			Vector2 size = w.relativeSize;
			int px = (int)w.pivot % 3, py = (int)w.pivot / 3;   // pivot column (left, centre, right) and row (top, middle, bottom)
			float left = -size.x * px * 0.5f, bottom = -size.y * (2 - py) * 0.5f;
			float[] a = { left, bottom, 0f }, b = { left + size.x, bottom + size.y, 0f };
			for (Transform t = w.transform; t != null && t != transform; t = t.parent)
			{
				Vector3 p = t.localPosition, s = t.localScale;
				float[] tp = { p.x, p.y, p.z }, ts = { s.x, s.y, s.z };
				for (int i = 0; i < 3; ++i) { a[i] = tp[i] + ts[i] * a[i]; b[i] = tp[i] + ts[i] * b[i]; }
			}
			for (int i = 0; i < 3; ++i)
			{
				min[i] = System.Math.Min(min[i], System.Math.Min(a[i], b[i]));
				max[i] = System.Math.Max(max[i], System.Math.Max(a[i], b[i]));
			}
		}
		if (min[0] > max[0]) { min = new float[3]; max = new float[3]; }
		mBounds = new Bounds(new Vector3((min[0] + max[0]) * 0.5f, (min[1] + max[1]) * 0.5f, (min[2] + max[2]) * 0.5f),
			new Vector3(max[0] - min[0], max[1] - min[1], max[2] - min[2]));
		mHasBounds = true;
	}
}
