// Stand-in for NGUI's UIButtonColor: tints tweenTarget's widget while pressed. Nothing is drawn; the tint is not kept.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
}
