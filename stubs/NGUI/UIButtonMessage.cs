// Stand-in for NGUI's UIButtonMessage: on its trigger it sends functionName to target (its own object when target is
// null) with the touched GameObject as argument. One object may carry several, each with its own trigger.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnHover(bool isOver)
	{
		if (trigger == (isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut)) Send();
	}

	void OnPress(bool isPressed)
	{
		if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
	}

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject to = (target != null) ? target : gameObject;
		to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
