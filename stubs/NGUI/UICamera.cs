// Stand-in for NGUI's UICamera, the source of UI events (the maker's build adds the static EnableProcessTouch and
// EnableProcessOthers switches). There is no screen and no ray cast: the host program and tests act as the device with
// these calls of the stand-in's own:
//   bool UICamera.Click(GameObject go)              a tap on go: OnPress(true), OnPress(false), OnClick() by SendMessage;
//                                                  the tap also moves the keyboard focus to go's UIInput (or clears it)
//   bool UICamera.Type(GameObject go, string keys)  taps go first unless its UIInput has the focus, then types keys into
//                                                  it: '\b' erases, '\n' submits (onSubmit), any other char is added
//   bool UICamera.Drag(GameObject go, Vector2 delta) a swipe on go: OnPress(true), OnDrag(delta), OnPress(false), no click
// They return false and send nothing when EnableProcessTouch is off (Type: also EnableProcessOthers, the keyboard), when
// go is not active in its hierarchy, or when go's collider or UIButton is disabled (Type: when go has no UIInput).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static bool EnableProcessTouch = true;
	public static bool EnableProcessOthers = true;

	public bool allowMultiTouch = true;

	public static bool Click(GameObject go)
	{
		if (!EnableProcessTouch || !Touchable(go)) return false;
		UIInput[] inputs = go.GetComponents<UIInput>();
		if (inputs.Length > 0) inputs[0].selected = true;
		else UIInput.ClearFocus();
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static bool Drag(GameObject go, Vector2 delta)
	{
		if (!EnableProcessTouch || !Touchable(go)) return false;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static bool Type(GameObject go, string keys)
	{
		if (!EnableProcessOthers || go == null) return false;
		UIInput[] inputs = go.GetComponents<UIInput>();
		if (inputs.Length == 0 || (!inputs[0].selected && !Click(go))) return false;
		foreach (char c in keys ?? string.Empty) inputs[0].Key(c);
		return true;
	}

	static bool Touchable(GameObject go)
	{
		if (go == null) return false;
		if (!UIHierarchy.Active(go)) return false;
		foreach (Collider c in go.GetComponents<Collider>())
			if (!c.enabled) return false;
		foreach (UIButton b in go.GetComponents<UIButton>())
			if (!b.isEnabled) return false;
		return true;
	}
}
