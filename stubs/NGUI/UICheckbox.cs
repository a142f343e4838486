// Stand-in for NGUI's UICheckbox (the maker's build reports changes with a FLAG). A tap (UICamera.Click) toggles
// isChecked; in a radio group (checkboxes sharing radioButtonRoot) a tap on the checked one changes nothing, and checking
// one unchecks the others. Each change calls eventReceiver's functionName with FLAG_SELECT when checked (0 when
// unchecked); each tap then calls it again with FLAG_CLICK added, so a handler that wants one call per change skips
// calls carrying FLAG_CLICK.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	[System.Flags]
	public enum FLAG { FLAG_SELECT = 1, FLAG_CLICK = 2 }

	public GameObject eventReceiver;
	public string functionName;
	public Transform radioButtonRoot;

	[SerializeField] bool mChecked;

	public bool isChecked { get { return mChecked; } set { Set(value); } }

	void Set(bool state)
	{
		if (state == mChecked) return;
		mChecked = state;
		if (state && radioButtonRoot != null)
		{
			foreach (UICheckbox cb in UIHierarchy.Below<UICheckbox>(radioButtonRoot, true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
		}
		Notify(0);
	}

	void OnClick()
	{
		if (!enabled) return;
		if (!(mChecked && radioButtonRoot != null)) Set(!mChecked);
		Notify(FLAG.FLAG_CLICK);
	}

	void Notify(FLAG extra)
	{
		if (eventReceiver == null || string.IsNullOrEmpty(functionName)) return;
		FLAG flag = extra | (mChecked ? FLAG.FLAG_SELECT : 0);
		eventReceiver.SendMessage(functionName, flag, SendMessageOptions.DontRequireReceiver);
	}
}
