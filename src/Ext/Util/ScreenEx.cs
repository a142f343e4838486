using UnityEngine;

/// <summary>
/// The virtual (UI layout) screen size: the layout height of NGUIPosition.Setup is fixed, the width
/// follows the device aspect. ratio is device pixels per virtual unit.
/// </summary>
public static class ScreenEx
{
	public static float heightUnreal { get { return Base(); } }

	public static float widthUnreal { get { return Base() * Screen.width / Screen.height; } }

	public static float ratio { get { return Screen.height / Base(); } }

	static float Base()
	{
		if (NGUI.NGUIPosition.Height <= 0f) {
			throw new System.InvalidOperationException("NGUIPosition.Setup has not been called");
		}
		return NGUI.NGUIPosition.Height;
	}
}
