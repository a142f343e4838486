// Stand-in for NGUI's UIWidget, the base of every drawn UI element (NGUI is not on this machine; nothing is drawn).
// Not abstract here, so a blank UIWidget can sit on a placeholder object.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	Transform mTrans;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot = Pivot.Center;
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// <summary>Size in local units before the transform's scale: 1 x 1 for sprites and textures, the text size for labels.</summary>
	public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }

	/// <summary>Puts the widget on whole pixels; sprites and textures also take their pixel size as scale.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), p.z);
	}
}
