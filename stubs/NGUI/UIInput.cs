// Stand-in for NGUI's UIInput, a text field (the maker's build adds onUpdateLabel, onUpdateText and
// ForceSetDefaultTextAndClear). Keys come from UICamera.Type. Every assignment of text (by code or by typing) shows it on
// the label (the default text while empty and not selected) and then calls onUpdateText and onUpdateLabel.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);
	public delegate void OnUpdateLabel(UILabel label);
	public delegate void OnUpdateText(string text);

	/// <summary>The field that has the keyboard focus (one at a time).</summary>
	static UIInput current;

	/// <summary>Called with the text when the field is submitted.</summary>
	public OnSubmit onSubmit;
	public OnUpdateLabel onUpdateLabel;
	public OnUpdateText onUpdateText;

	/// <summary>The label that shows the text. When none is set, the first one on this object or below it is taken
	/// (else a new one here) on Awake or first use; its text then becomes the default text.</summary>
	public UILabel label;

	[SerializeField] string mText = string.Empty;
	[SerializeField] string mDefaultText = string.Empty;

	public string text
	{
		get { return mText; }
		set { mText = value ?? string.Empty; UpdateLabel(); }
	}

	public bool selected
	{
		get { return current == this; }
		set
		{
			if (value == selected) return;
			UIInput old = current;
			current = value ? this : null;
			if (old != null && old != this) old.ShowText();
			ShowText();
		}
	}

	/// <summary>Makes the given text the default (placeholder) text and empties the field.</summary>
	public void ForceSetDefaultTextAndClear(string defaultText)
	{
		FindLabel();
		mDefaultText = defaultText ?? string.Empty;
		text = string.Empty;
	}

	internal static void ClearFocus()
	{
		if (current != null) current.selected = false;
	}

	/// <summary>Typing: '\b' erases the last character, '\n' or '\r' submits, anything else is appended.</summary>
	internal void Key(char c)
	{
		if (c == '\n' || c == '\r')
		{
			if (onSubmit != null) onSubmit(mText);
		}
		else if (c == '\b')
		{
			if (mText.Length > 0) text = mText.Substring(0, mText.Length - 1);
		}
		else text = mText + c;
	}

	void Awake() { FindLabel(); }

	void FindLabel()
	{
		if (label != null) return;
		List<UILabel> found = UIHierarchy.Below<UILabel>(transform, true);
		label = (found.Count > 0) ? found[0] : gameObject.AddComponent<UILabel>();
		mDefaultText = label.text;
	}

	void ShowText()
	{
		FindLabel();
		label.text = (mText.Length == 0 && !selected) ? mDefaultText : mText;
	}

	void UpdateLabel()
	{
		ShowText();
		if (onUpdateText != null) onUpdateText(mText);
		if (onUpdateLabel != null) onUpdateLabel(label);
	}

	void OnDestroy()
	{
		if (current == this) current = null;
	}
}
