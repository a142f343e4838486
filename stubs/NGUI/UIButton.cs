// Stand-in for NGUI's UIButton: a button that is enabled while its collider is (a flag of its own when it has none).
// UICamera.Click does not reach a disabled button.
using UnityEngine;

public class UIButton : UIButtonColor
{
	[SerializeField] bool mEnabled = true;

	public bool isEnabled
	{
		get { Collider c = FirstCollider(); return (c != null) ? c.enabled : mEnabled; }
		set { Collider c = FirstCollider(); if (c != null) c.enabled = value; mEnabled = value; }
	}

	Collider FirstCollider()
	{
		Collider[] cs = gameObject.GetComponents<Collider>();
		return (cs.Length > 0) ? cs[0] : null;
	}
}
